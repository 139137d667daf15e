/*
 * Models a chart legend for the designer: visibility, position, layout, an inside-plot-area flag
 * and a nested StyleDescriptor. Each property setter skips assignments that change nothing, wraps
 * the change in an undo transaction, marks the legend dirty and raises that property's own changed
 * event before committing. Design mode and dirty state pass to and from Style. Clone gives the
 * copy its own Style and newly registered serializers.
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
	/// The legend of a chart (RDL Legend).
	/// </summary>
	[TypeConverter(typeof(ExpandablePropertiesConverter))]
	public class Legend : ModelItem, IOwnedObject<ModelItem>
	{
		private bool _Visible;
		private LegendPosition _Position;
		private LegendLayout _Layout;
		private bool _InsidePlotArea;
		private ModelItem _owner;

		public Legend()
		{
			// Style must exist before members are registered, because the Style serializer closes
			// over this property.
			Style = new StyleDescriptor { Owner = this };
			RegisterXmlSerializableMembers();
		}

		public event PropertyChangedEventHandler VisibleChanged;

		[LCategory("Appearance")]
		[LDisplayName("LegendVisible")]
		[LDescription("LegendVisibleDesc")]
		public bool Visible
		{
			get { return _Visible; }
			set
			{
				// An unchanged value returns here, so it produces no undo step, no dirty flag and
				// no VisibleChanged event; the other three setters follow the same order.
				if (Equals(_Visible, value))
					return;
				// The transaction is created before the assignment, so it receives the old value.
				using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.VisibleSet, "Visible", _Visible))
				{
					_Visible = value;
					IsDirty = true;
					// The handler is copied to a local first, so an unsubscription between the
					// null check and the call cannot leave a null delegate to invoke.
					PropertyChangedEventHandler ev = VisibleChanged;
					if (ev != null)
						ev(this, new PropertyChangedEventArgs("Visible"));
					// Listeners run before Commit, inside the open transaction. A null transaction
					// only skips the commit.
					if (trans != null)
						trans.Commit();
				}
			}
		}

		public event PropertyChangedEventHandler PositionChanged;

		[LCategory("Appearance")]
		[LDisplayName("LegendPosition")]
		[LDescription("LegendPositionDesc")]
		public LegendPosition Position
		{
			get { return _Position; }
			set
			{
				if (Equals(_Position, value))
					return;
				using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.PositionSet, "Position", _Position))
				{
					_Position = value;
					IsDirty = true;
					PropertyChangedEventHandler ev = PositionChanged;
					if (ev != null)
						ev(this, new PropertyChangedEventArgs("Position"));
					if (trans != null)
						trans.Commit();
				}
			}
		}

		public event PropertyChangedEventHandler LayoutChanged;

		[LCategory("Appearance")]
		[LDisplayName("LegendLayout")]
		[LDescription("LegendLayoutDesc")]
		public LegendLayout Layout
		{
			get { return _Layout; }
			set
			{
				if (Equals(_Layout, value))
					return;
				using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.LayoutSet, "Layout", _Layout))
				{
					_Layout = value;
					IsDirty = true;
					PropertyChangedEventHandler ev = LayoutChanged;
					if (ev != null)
						ev(this, new PropertyChangedEventArgs("Layout"));
					if (trans != null)
						trans.Commit();
				}
			}
		}

		public event PropertyChangedEventHandler InsidePlotAreaChanged;

		[LCategory("Appearance")]
		[LDisplayName("LegendInsidePlotArea")]
		[LDescription("LegendInsidePlotAreaDesc")]
		public bool InsidePlotArea
		{
			get { return _InsidePlotArea; }
			set
			{
				if (Equals(_InsidePlotArea, value))
					return;
				using (Transaction trans = CreatePropertyChangeUndoTransaction(Strings.InsidePlotAreaSet, "InsidePlotArea", _InsidePlotArea))
				{
					_InsidePlotArea = value;
					IsDirty = true;
					PropertyChangedEventHandler ev = InsidePlotAreaChanged;
					if (ev != null)
						ev(this, new PropertyChangedEventArgs("InsidePlotArea"));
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
			// Example: Visible false, Position and Layout at their enum's zero value,
			// InsidePlotArea false and a non-overridden Style give false. Setting Visible to true,
			// or Position to any non-zero value, makes it true.
			get { return _Visible || _Position != default(LegendPosition) || _Layout != default(LegendLayout) || _InsidePlotArea || Style.IsOverridden; }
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
				// Design mode is pushed down so that Style always follows the legend's mode.
				base.IsDesignMode = value;
				Style.IsDesignMode = value;
			}
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || Style.IsDirty; }
			// Assigning false clears only the legend's own flag, so a dirty Style keeps this true
			// until ResetDirty.
			set { base.IsDirty = value; }
		}

		public override void ResetDirty()
		{
			base.ResetDirty();
			Style.ResetDirty();
		}

		public override object Clone()
		{
			var ret = (Legend)base.Clone();
			ret._owner = null;
			// The clone gets its own Style, owned by the clone, and no owner of its own.
			// Registering members again makes the serializers read and write the clone's fields.
			ret.Style = (StyleDescriptor)Style.Clone();
			ret.Style.Owner = ret;
			ret.RegisterXmlSerializableMembers();
			return ret;
		}

		private void RegisterXmlSerializableMembers()
		{
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("Visible",
				() => _Visible,
				reader => _Visible = XmlDeserializationUtils.DeserializeBoolMember(reader)));
			// Only Style has a write predicate; the four simple members are registered without
			// one.
			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<LegendPosition>("Position",
				() => _Position,
				reader => _Position = XmlDeserializationUtils.DeserializeEnumMember<LegendPosition>(reader)));
			RegisterXmlSerializableMember(new EnumXmlSerializableMemberDescriptor<LegendLayout>("Layout",
				() => _Layout,
				reader => _Layout = XmlDeserializationUtils.DeserializeEnumMember<LegendLayout>(reader)));
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("InsidePlotArea",
				() => _InsidePlotArea,
				reader => _InsidePlotArea = XmlDeserializationUtils.DeserializeBoolMember(reader)));
			RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>("Style",
				() => Style,
				reader => XmlDeserializationUtils.ReadXmlSerializableMember(reader, Style),
				value => value.IsOverridden));
		}
	}
}
