/*
 * Models the marker of a chart data point for the designer: a marker type, a size and a nested
 * StyleDescriptor. Setters ignore unchanged values and apply changes inside an undo transaction.
 * Design mode, dirty state and cloning are carried through to Style.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
	/// <summary>
	/// The marker of a data point (RDL Marker).
	/// </summary>
	[TypeConverter(typeof(ExpandablePropertiesConverter))]
	public class Marker : ModelItem, IOwnedObject<ModelItem>
	{
		private MarkerType _Type;
		/// <summary>
		/// Size starts at 3.75pt, so a new marker has a size before any is read from XML.
		/// </summary>
		private Dimension _Size = new Dimension("3.75pt");
		private ModelItem _owner;

		public Marker()
		{
			// Style must exist before members are registered, because the Style serializer closes
			// over this property.
			Style = new StyleDescriptor { Owner = this };
			RegisterXmlSerializableMembers();
		}

		[LCategory("Appearance")]
		[LDisplayName("MarkerType")]
		[LDescription("MarkerTypeDesc")]
		public MarkerType Type
		{
			get { return _Type; }
			set
			{
				if (Equals(_Type, value))
					return;
				using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.MarkerTypeSet, "Type", _Type))
				{
					_Type = value;
					IsDirty = true;
					if (trans != null)
						trans.Commit();
				}
			}
		}

		[LCategory("Appearance")]
		[LDisplayName("MarkerSize")]
		[LDescription("MarkerSizeDesc")]
		public Dimension Size
		{
			get { return _Size; }
			set
			{
				// Sizes are compared with Equals, so assigning an equal Dimension records no undo
				// step and leaves the dirty flag alone.
				if (Equals(_Size, value))
					return;
				// The undo transaction is created before the assignment and receives the previous
				// size; with a null transaction the new size is still stored but Commit is
				// skipped.
				using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.MarkerSizeSet, "Size", _Size))
				{
					_Size = value;
					IsDirty = true;
					if (trans != null)
						trans.Commit();
				}
			}
		}

		[LCategory("Appearance")]
		[LDisplayName("Style")]
		[LDescription("StyleDesc")]
		public StyleDescriptor Style { get; private set; }

		/// <summary>
		/// Written to RDL only when something differs from the defaults.
		/// </summary>
		[Browsable(false)]
		public bool IsOverridden
		{
			// Size is not counted here: a marker of type None with a non-overridden Style reports
			// false even when Size has been changed.
			get { return _Type != MarkerType.None || Style.IsOverridden; }
		}

		[Browsable(false)]
		public ModelItem Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public override IServiceProvider ExternalServices
		{
			get { return _owner == null ? null : _owner.ExternalServices; }
		}

		public override bool IsDesignMode
		{
			get { return base.IsDesignMode; }
			set
			{
				base.IsDesignMode = value;
				Style.IsDesignMode = value;
			}
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || Style.IsDirty; }
			set { base.IsDirty = value; }
		}

		public override void ResetDirty()
		{
			base.ResetDirty();
			Style.ResetDirty();
		}

		public override object Clone()
		{
			var ret = (Marker)base.Clone();
			ret._owner = null;
			// The clone gets its own Style, owned by the clone, and new serializer closures bound
			// to the clone.
			ret.Style = (StyleDescriptor)Style.Clone();
			ret.Style.Owner = ret;
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<MarkerType>("Type",
				() => _Type,
				reader => _Type = XmlDeserializationUtils.DeserializeEnumMember<MarkerType>(reader)));
			// Size is read through Dimension's own XML deserialization and is registered without a
			// predicate, unlike Style.
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<Dimension>("Size",
				() => _Size,
				reader => _Size = XmlDeserializationUtils.DeserializeXmlSerializableMember<Dimension>(reader)));
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>("Style",
				() => Style,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, Style),
				value => value.IsOverridden));
		}
	}
}
