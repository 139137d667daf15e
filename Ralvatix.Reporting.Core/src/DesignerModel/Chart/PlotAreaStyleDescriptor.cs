/*
 * Wraps a StyleDescriptor as the plot area style of a chart for the designer and has no settings
 * of its own. Ownership supplies ExternalServices, design mode is passed on to Style and dirty
 * state is read from it, and Clone gives the copy its own Style and serializer.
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
	/// The style of a chart plot area (RDL PlotArea).
	/// </summary>
	[TypeConverter(typeof(ExpandablePropertiesConverter))]
	public class PlotAreaStyleDescriptor : ModelItem, IOwnedObject<ModelItem>
	{
		private ModelItem _owner;

		public PlotAreaStyleDescriptor()
		{
			// Style must exist before members are registered, because the Style serializer closes
			// over this property.
			Style = new StyleDescriptor { Owner = this };
			RegisterXmlSerializableMembers();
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
			// The false term adds nothing, so this equals Style.IsOverridden.
			get { return false || Style.IsOverridden; }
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
			// Assigning false clears only this item's flag; ResetDirty also clears Style.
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
			var ret = (PlotAreaStyleDescriptor)base.Clone();
			ret._owner = null;
			// The cloned Style is re-owned by the clone, and members are registered again so that
			// the Style serializer reads the clone's Style property.
			ret.Style = (StyleDescriptor)Style.Clone();
			ret.Style.Owner = ret;
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		private void RegisterXmlSerializableMembers()
		{
			// Style is the only registered member, and its predicate is Style.IsOverridden.
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>("Style",
				() => Style,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, Style),
				value => value.IsOverridden));
		}
	}
}
