/*
 * A named group that holds owned lists of group expressions and filters, plus an optional parent
 * expression. Dirty state is combined: the group counts as dirty if it or either list is dirty,
 * and ResetDirty clears all three. Serialization goes through member descriptors registered in the
 * constructor and again in Clone. Clone first gives the copy its own deep-cloned lists, because
 * the registered delegates read the fields of the instance that created them.
 */
using System.Collections.Generic;
using System.Xml;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// A named group: its expressions, filters and parent group (RDL Grouping).
	/// </summary>
	public class GroupingDescriptor : ModelItem, Utils.IOwnedObject<ModelItem>, INamed
	{
		private string _name;
		private string _parent;
		private GroupExpressionsCollection _groupExpressions;
		private FiltersCollection _filters;
		private ModelItem _owner;

		public GroupingDescriptor()
		{
			_groupExpressions = new GroupExpressionsCollection(this);
			_filters = new FiltersCollection(this);
			RegisterXmlSerializableMembers();
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the lists and descriptors exist before the
		/// name is set. The name goes straight to the field, which skips the setter's IsDirty =
		/// true.
		/// </summary>
		public GroupingDescriptor(string name)
			: this()
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; IsDirty = true; }
		}

		public string FullName
		{
			get { return Name; }
		}

		public bool IsVisibleName
		{
			get { return true; }
		}

		/// <summary>
		/// The expression of the parent group (recursive hierarchies); empty for none.
		/// </summary>
		public string Parent
		{
			get { return _parent; }
			set { _parent = value; IsDirty = true; }
		}

		public IList<GroupExpression> GroupExpressions
		{
			get { return _groupExpressions; }
		}

		public IList<FilterDescriptor> Filters
		{
			get { return _filters; }
		}

		/// <summary>
		/// Written to RDL only when it groups by something.
		/// </summary>
		public bool IsOverridden
		{
			get { return _groupExpressions.Count > 0; }
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || _groupExpressions.IsDirty || _filters.IsDirty; }
			// Setting changes only this item's own flag; the lists keep their own state until
			// ResetDirty.
			set { base.IsDirty = value; }
		}

		public override void ResetDirty()
		{
			base.ResetDirty();
			_groupExpressions.ResetDirty();
			_filters.ResetDirty();
		}

		public override System.IServiceProvider ExternalServices
		{
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public ModelItem Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public override object Clone()
		{
			var ret = (GroupingDescriptor)base.Clone();
			ret._owner = null;
			ret._groupExpressions = new GroupExpressionsCollection(ret, Ralvatix.Tools.Utilities.ArrayUtilities.DeepClone<GroupExpression>(_groupExpressions));
			// Filters are deep-cloned and then given the copy as owner through the Owner property
			// rather than the constructor.
			ret._filters = new FiltersCollection(Ralvatix.Tools.Utilities.ArrayUtilities.DeepClone<FilterDescriptor>(_filters)) { Owner = ret };
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor(
				"GroupExpressions",
				() => _groupExpressions,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _groupExpressions)));
			RegisterXmlSerializableMember(new CollectionXmlSerializableMemberDescriptor(
				"Filters",
				() => _filters,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, _filters)));
			// Parent is written only when it is non-empty, so a null or empty Parent is left out
			// of the RDL.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<string>(
				"Parent",
				() => _parent,
				reader => _parent = XmlDeserializationUtils.DeserializeStringMember(reader),
				value => !string.IsNullOrEmpty(value)));
		}
	}
}
