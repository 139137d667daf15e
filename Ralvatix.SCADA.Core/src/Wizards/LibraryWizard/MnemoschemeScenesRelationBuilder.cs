/*
 * Converts a scenes relation between a host mnemoscheme and the mnemoschemes of a transform node
 * into an editable list of named, checkable items, and back again. The constructor removes the
 * host from the candidate dictionary, then fills a RelationInfo with one unchecked item per
 * remaining entry and checks the names found in the relation's bands. ToRelation goes the other
 * way: it looks up each checked name under the transform node and builds a fresh relation with one
 * band per name that has matches. RelationInfoConverter lets a property display show a
 * RelationInfo as its semicolon-joined checked names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core.Wizards.LibraryWizard
{
	public class MnemoschemeScenesRelationBuilder
	{
		// Construction
		public MnemoschemeScenesRelationBuilder(MnemoSchemePresentation hostMnemoscheme, TaggedObjectHolderTreeNode transformNode, IDictionary<string, MnemoSchemePresentation> transformNodeMnemos) :
			this(new MnemoschemeScenesRelation(hostMnemoscheme), transformNode, transformNodeMnemos)
		{
		}

		public MnemoschemeScenesRelationBuilder(MnemoschemeScenesRelation relation, TaggedObjectHolderTreeNode transformNode, IDictionary<string, MnemoSchemePresentation> transformNodeMnemos)
		{
			Constraints.CheckNotNull(relation, "relation");
			Constraints.CheckNotNull(relation.HostMnemoscheme, "relation.HostMnemoscheme");
			Constraints.CheckNotNull(transformNode, "transformNode");
			Constraints.CheckNotNull(transformNodeMnemos, "transformNodeMnemos");

			m_hostMnemoscheme = relation.HostMnemoscheme;
			m_transformNode = transformNode;
			m_relation = relation;
			m_dictTransformNodeMnemos = transformNodeMnemos;

			// The caller's dictionary is changed in place. Only the first entry whose value equals
			// the host is removed, so the host is never offered as its own related scene. With no
			// match, FirstOrDefault returns a default pair whose Key is null, which the check
			// below skips.
			var key = m_dictTransformNodeMnemos.FirstOrDefault(kv => kv.Value.Equals(m_hostMnemoscheme)).Key;
			if (!string.IsNullOrEmpty(key))
				m_dictTransformNodeMnemos.Remove(key);

			Init();
		}

		//Interface
		public MnemoSchemePresentation HostMnemoscheme { get { return m_hostMnemoscheme; } }
		public string HostMnemoschemeName { get { return m_hostMnemoscheme.Name; } }

		public RelationInfo Info
		{
			get { return m_relationinfo; }
			set { m_relationinfo = value; }
		}

		//Implementation
		private void Init()
		{
			// Options are cloned, so editing them through Info leaves the source relation's
			// options untouched.
			m_relationinfo = new RelationInfo((CreatePrimitivesOptions)m_relation.Options.Clone());
			foreach (var w in m_dictTransformNodeMnemos)
			{
				// The presentation itself is passed as the item's preview, and every item starts
				// unchecked until ConvertRelationToInfo runs.
				m_relationinfo.Add(w.Key, w.Value);
			}

			ConvertRelationToInfo();
		}

		private void ConvertRelationToInfo()
		{
			var selectedList = new List<string>();
			foreach (var band in m_relation)
			{
				// Only the first mnemoscheme of each band is examined, because of the
				// unconditional break below. For example, in a band [A, B] where A is stored under
				// "a", "a" is selected and B is ignored.
				foreach (MnemoSchemePresentation mnpres in band)
				{
					foreach (var curItem in m_dictTransformNodeMnemos.Where(elem => elem.Value.Equals(mnpres)))
					{
						selectedList.Add(curItem.Key);
						break;
					}
					break;
				}
			}

			// The setter checks every item whose name is in the list and unchecks all the others.
			m_relationinfo.SelectedItems = selectedList;
		}

		public MnemoschemeScenesRelation ToRelation()
		{
			var res = new MnemoschemeScenesRelation(m_hostMnemoscheme) { Options = (CreatePrimitivesOptions)m_relationinfo.Options.Clone() };

			// Name lookups are limited to the single transform node given at construction.
			var transformNodes = new List<TaggedObjectHolderTreeNode> { m_transformNode };
			foreach (string name in m_relationinfo.SelectedItems)
			{
				IList<MnemoSchemePresentation> relatedMnemos = TransformMnemoschemeHelper.GetTransformMnemoschemesByName(name, transformNodes);
				// A checked name with no matching mnemoschemes adds no band, so the result can
				// have fewer bands than there are checked names.
				if ((relatedMnemos != null) && (relatedMnemos.Count > 0))
				{
					res.AddBand(new MnemoschemePresentationCollection(relatedMnemos));
				}
			}

			return res;
		}

		private readonly MnemoSchemePresentation m_hostMnemoscheme;
		private readonly TaggedObjectHolderTreeNode m_transformNode;
		private readonly IDictionary<string, MnemoSchemePresentation> m_dictTransformNodeMnemos;
		private readonly MnemoschemeScenesRelation m_relation;
		private RelationInfo m_relationinfo;
	}

	public class RelationItem : ICloneable
	{
		public string Name { get; private set; }
		public bool IsChecked { get; set; }

		/// <summary>
		/// A public field. A memberwise Clone copies this reference, so the copy and the original
		/// share one preview object.
		/// </summary>
		public IThumbnailPreview ImageViewer;

		public RelationItem(string name, IThumbnailPreview viewer)
			: this(name, viewer, false)
		{
		}

		public RelationItem(string name, IThumbnailPreview viewer, bool ischecked)
		{
			Name = name;
			ImageViewer = viewer;
			IsChecked = ischecked;
		}

		public override string ToString()
		{
			return Name;
		}

		#region ICloneable Members

		/// <summary>
		/// Создает новый объект, являющийся копией текущего экземпляра.
		/// </summary>
		/// <returns>
		/// Новый объект, являющийся копией этого экземпляра.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public object Clone()
		{
			var cloneObj = (RelationItem)MemberwiseClone();
			return cloneObj;
		}

		#endregion
	}

	[TypeConverter(typeof(RelationInfoConverter))]
	public class RelationInfo : ICloneable
	{
		public RelationInfo()
			: this(new CreatePrimitivesOptions())
		{ }

		public RelationInfo(CreatePrimitivesOptions option)
		{
			Options = option;
		}

		public CreatePrimitivesOptions Options { get; set; }

		public IList<RelationItem> Items { get { return m_items; } }

		private IList<RelationItem> m_items = new List<RelationItem>();

		public IList<string> SelectedItems
		{
			// A new list is built on every get, so adding to or removing from it does not change
			// the items.
			get { return m_items.Where(i => i.IsChecked).Select(j => j.Name).ToList(); }

			// Names are matched by exact string equality, and any name not present among the items
			// is ignored.
			set { m_items.ToList().ForEach(ri => ri.IsChecked = (value.FirstOrDefault(nm => nm.Equals(ri.Name)) != null)); }
		}

		public void Add(string relativemnemoname, IThumbnailPreview mnemoviewer)
		{
			m_items.Add(new RelationItem(relativemnemoname, mnemoviewer, false));
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			foreach (string item in SelectedItems)
			{
				sb.Append(item + ";");
			}

			// For example, checked "a" and "b" give "a;b", and no checked items give an empty
			// string.
			return sb.ToString().TrimEnd(';');
		}

		public string ToolTipString()
		{
			var sb = new StringBuilder();
			foreach (string item in SelectedItems)
			{
				sb.AppendLine(item);
			}

			// Puts one checked name per line and trims the final line break.
			return sb.ToString().TrimEnd('\r', '\n');
		}

		public object Clone()
		{
			// A memberwise copy alone would share Options and the item list with the source, so
			// both are replaced with copies below.
			var cloneObj = (RelationInfo)MemberwiseClone();
			cloneObj.Options = (CreatePrimitivesOptions)Options.Clone();
			cloneObj.m_items = ArrayUtilities.DeepClone(m_items);
			return cloneObj;
		}

	}

	public class RelationInfoConverter : TypeConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Any other destination type, or a value that is not a RelationInfo, falls through to
			// the base conversion.
			if (destinationType == typeof(string))
			{
				var rinfo = value as RelationInfo;
				if (rinfo != null)
					return rinfo.ToString();
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
