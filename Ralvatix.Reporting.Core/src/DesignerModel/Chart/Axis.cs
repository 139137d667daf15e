/*
 * Holds the designer-side settings of one chart axis, owned by a ChartReportItem. Each of its
 * scalar properties is set through an undo transaction: the setter passes in the old value, stores
 * the new one, marks the axis dirty and raises that property's own change event. Four child
 * objects (Style, Title, MinorGridLines and MajorGridLines) are created in the constructor and
 * owned by the axis. The axis combines their dirty and design-mode state with its own, and the
 * line and label properties read and write Style directly. The same fields are saved and loaded
 * through XML member descriptors registered in the constructor and registered again on every
 * clone.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
	/// <summary>
	/// Shown in a property grid through ExpandablePropertiesConverter. It implements
	/// IOwnedObject&lt;ChartReportItem&gt; through the Owner property, and it is itself the owner
	/// of its four child objects.
	/// </summary>
	[TypeConverter(typeof(ExpandablePropertiesConverter))]
	public class Axis : ModelItem, IOwnedObject<ChartReportItem>
	{
		/// <summary>
		/// These backing fields are written in two ways: by the public setters, with undo, event
		/// and dirty flag, and by the XML reader lambdas, which assign them directly. Their C#
		/// defaults are false, a zero enum value and null strings, and IsOverridden compares the
		/// fields against exactly these defaults.
		/// </summary>
		private bool _AxisVisible;
		private bool _Margin;

		/// <summary>
		/// Compared with default(TickMarks), the enum's zero value, to decide whether the axis
		/// differs from its defaults.
		/// </summary>
		private TickMarks _MajorTickMarks;
		private TickMarks _MinorTickMarks;

		/// <summary>
		/// The interval, cross, min and max settings are kept as free text, with no parsing or
		/// range check in this class. IsOverridden treats null and empty as equally unset.
		/// </summary>
		private string _MinorInterval;
		private string _MajorInterval;
		private bool _Reverse;
		private string _CrossAt;
		private bool _Interlaced;
		private bool _Scalar;
		private string _Min;
		private string _Max;
		private bool _LogScale;

		
		/// <summary>
		/// Each property has its own event instead of one shared PropertyChanged. Every event
		/// carries the property name in its arguments, so one handler can serve several of them.
		/// </summary>
		public event PropertyChangedEventHandler AxisVisibleChanged;
		private void OnAxisVisibleChanged()
		{
			// The delegate is copied to a local first, so a subscriber that removes itself between
			// the null check and the call cannot cause a null invocation.
			PropertyChangedEventHandler handler = AxisVisibleChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("AxisVisible"));
			}
		}

		public event PropertyChangedEventHandler MarginChanged;
		private void OnMarginChanged()
		{
			PropertyChangedEventHandler handler = MarginChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("Margin"));
			}
		}

		public event PropertyChangedEventHandler MajorTickMarksChanged;
		private void OnMajorTickMarksChanged()
		{
			PropertyChangedEventHandler handler = MajorTickMarksChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("MajorTickMarks"));
			}
		}

		public event PropertyChangedEventHandler MinorTickMarksChanged;
		private void OnMinorTickMarksChanged()
		{
			PropertyChangedEventHandler handler = MinorTickMarksChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("MinorTickMarks"));
			}
		}

		public event PropertyChangedEventHandler MinorIntervalChanged;
		private void OnMinorIntervalChanged()
		{
			PropertyChangedEventHandler handler = MinorIntervalChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("MinorInterval"));
			}
		}

		public event PropertyChangedEventHandler MajorIntervalChanged;
		private void OnMajorIntervalChanged()
		{
			PropertyChangedEventHandler handler = MajorIntervalChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("MajorInterval"));
			}
		}

		public event PropertyChangedEventHandler ReverseChanged;
		private void OnReverseChanged()
		{
			PropertyChangedEventHandler handler = ReverseChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("Reverse"));
			}
		}

		public event PropertyChangedEventHandler CrossAtChanged;
		private void OnCrossAtChanged()
		{
			PropertyChangedEventHandler handler = CrossAtChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("CrossAt"));
			}
		}

		public event PropertyChangedEventHandler InterlacedChanged;
		private void OnInterlacedChanged()
		{
			PropertyChangedEventHandler handler = InterlacedChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("Interlaced"));
			}
		}

		public event PropertyChangedEventHandler ScalarChanged;
		private void OnScalarChanged()
		{
			PropertyChangedEventHandler handler = ScalarChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("Scalar"));
			}
		}

		public event PropertyChangedEventHandler MinChanged;
		private void OnMinChanged()
		{
			PropertyChangedEventHandler handler = MinChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("Min"));
			}
		}

		public event PropertyChangedEventHandler MaxChanged;
		private void OnMaxChanged()
		{
			PropertyChangedEventHandler handler = MaxChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("Max"));
			}
		}

		public event PropertyChangedEventHandler LogScaleChanged;
		private void OnLogScaleChanged()
		{
			PropertyChangedEventHandler handler = LogScaleChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs("LogScale"));
			}
		}


		/// <summary>
		/// All thirteen scalar properties follow this same pattern, and AxisVisible is the one
		/// worked through here. Setting a value equal to the current one returns at once, with no
		/// transaction, event or dirty flag.
		/// </summary>
		[LCategory("Layout")]
		[LDisplayName("ChartAxisVisible")]
		[LDescription("ChartAxisVisibleDesc")]
		public bool AxisVisible
		{
			get { return _AxisVisible; }
			set
			{
				if (Equals(_AxisVisible, value))
				{
					return;
				}

				// The current field value is passed before the field is overwritten, because the
				// transaction has to record the value to return to. Moving the assignment above
				// this call would record the new value twice.
				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.AxisVisibleSet, "AxisVisible", _AxisVisible))
				{
					_AxisVisible = value;
					// This sets only the base flag. The IsDirty getter below also reports dirty
					// children.
					IsDirty = true;
					// Subscribers are notified while the transaction is still open, before it
					// commits.
					OnAxisVisibleChanged();

					// CreatePropertyChangeUndoTransaction may return null, and the using statement
					// accepts a null resource. In that case the value is still changed and the
					// event still raised, but nothing is committed.
					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisMargin")]
		[LDescription("ChartAxisMarginDesc")]
		public bool Margin
		{
			get { return _Margin; }
			set
			{
				if (Equals(_Margin, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.MarginSet, "Margin", _Margin))
				{
					_Margin = value;
					IsDirty = true;
					OnMarginChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisMajorTickMarks")]
		[LDescription("ChartAxisMajorTickMarksDesc")]
		public TickMarks MajorTickMarks
		{
			get { return _MajorTickMarks; }
			set
			{
				// TickMarks values are boxed by the static Equals and compared by enum value.
				// Setting MajorTickMarks to the value it already has is therefore a no-op.
				if (Equals(_MajorTickMarks, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.MajorTickMarksSet, "MajorTickMarks", _MajorTickMarks))
				{
					_MajorTickMarks = value;
					IsDirty = true;
					OnMajorTickMarksChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisMinorTickMarks")]
		[LDescription("ChartAxisMinorTickMarksDesc")]
		public TickMarks MinorTickMarks
		{
			get { return _MinorTickMarks; }
			set
			{
				if (Equals(_MinorTickMarks, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.MinorTickMarksSet, "MinorTickMarks", _MinorTickMarks))
				{
					_MinorTickMarks = value;
					IsDirty = true;
					OnMinorTickMarksChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisMinorInterval")]
		[LDescription("ChartAxisMinorIntervalDesc")]
		public string MinorInterval
		{
			get { return _MinorInterval; }
			set
			{
				// For strings the static Equals compares by content, and two nulls are equal.
				// Setting null to "" still counts as a change: it opens a transaction, marks the
				// axis dirty and raises MinorIntervalChanged, even though IsOverridden treats both
				// values as unset.
				if (Equals(_MinorInterval, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.MinorIntervalSet, "MinorInterval", _MinorInterval))
				{
					_MinorInterval = value;
					IsDirty = true;
					OnMinorIntervalChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisMajorInterval")]
		[LDescription("ChartAxisMajorIntervalDesc")]
		public string MajorInterval
		{
			get { return _MajorInterval; }
			set
			{
				if (Equals(_MajorInterval, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.MajorIntervalSet, "MajorInterval", _MajorInterval))
				{
					_MajorInterval = value;
					IsDirty = true;
					OnMajorIntervalChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisReverse")]
		[LDescription("ChartAxisReverseDesc")]
		public bool Reverse
		{
			get { return _Reverse; }
			set
			{
				if (Equals(_Reverse, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.ReverseSet, "Reverse", _Reverse))
				{
					_Reverse = value;
					IsDirty = true;
					OnReverseChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisCrossAt")]
		[LDescription("ChartAxisCrossAtDesc")]
		public string CrossAt
		{
			get { return _CrossAt; }
			set
			{
				if (Equals(_CrossAt, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.CrossAtSet, "CrossAt", _CrossAt))
				{
					_CrossAt = value;
					IsDirty = true;
					OnCrossAtChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisInterlaced")]
		[LDescription("ChartAxisInterlacedDesc")]
		public bool Interlaced
		{
			get { return _Interlaced; }
			set
			{
				if (Equals(_Interlaced, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.InterlacedSet, "Interlaced", _Interlaced))
				{
					_Interlaced = value;
					IsDirty = true;
					OnInterlacedChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisScalar")]
		[LDescription("ChartAxisScalarDesc")]
		public bool Scalar
		{
			get { return _Scalar; }
			set
			{
				if (Equals(_Scalar, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.ScalarSet, "Scalar", _Scalar))
				{
					_Scalar = value;
					IsDirty = true;
					OnScalarChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisMin")]
		[LDescription("ChartAxisMinDesc")]
		public string Min
		{
			get { return _Min; }
			set
			{
				if (Equals(_Min, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.MinSet, "Min", _Min))
				{
					_Min = value;
					IsDirty = true;
					OnMinChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisMax")]
		[LDescription("ChartAxisMaxDesc")]
		public string Max
		{
			get { return _Max; }
			set
			{
				if (Equals(_Max, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.MaxSet, "Max", _Max))
				{
					_Max = value;
					IsDirty = true;
					OnMaxChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		[LCategory("Layout")]
		[LDisplayName("ChartAxisLogScale")]
		[LDescription("ChartAxisLogScaleDesc")]
		public bool LogScale
		{
			get { return _LogScale; }
			set
			{
				if (Equals(_LogScale, value))
				{
					return;
				}

				using (Transaction transaction = CreatePropertyChangeUndoTransaction(Strings.LogScaleSet, "LogScale", _LogScale))
				{
					_LogScale = value;
					IsDirty = true;
					OnLogScaleChanged();

					if (transaction != null)
					{
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// The children are built with Owner set to this axis before anything else. LineStyle, the
		/// XML descriptors and IsOverridden all go through Style, so it must exist first.
		/// </summary>
		public Axis()
		{
			Style = new StyleDescriptor {Owner = this};
			Title = new Title {Owner = this};
			MinorGridLines = new GridLinesStyle {Owner = this};
			MajorGridLines = new GridLinesStyle {Owner = this};
			// The default line style goes straight into Style.BorderStyle.Default through the
			// LineStyle property. It bypasses the undo and event pattern used by the scalar
			// properties.
			LineStyle = ReportBorderStyleEnum.Solid;

			// The descriptors registered here close over this instance. Clone registers a fresh
			// set for the copy.
			RegisterXmlSerializableMembers();
		}

		/// <summary>
		/// Service lookup is passed on to the owning chart item. An axis with no owner, such as a
		/// fresh clone, returns null instead of throwing.
		/// </summary>
		public override IServiceProvider ExternalServices
		{
			get
			{
				if (Owner == null)
				{
					return null;
				}

				return Owner.ExternalServices;
			}
		}

		[Browsable(false)]
		public bool IsOverridden
		{
			get
			{
				// True as soon as any scalar field differs from its C# default or any child
				// reports itself overridden. For example, a new axis with only Min set to "0"
				// returns true, while one with Min set to "" returns false. The same child checks
				// decide whether Style, Title and the grid lines are written to XML.
				return  _AxisVisible || (_MajorTickMarks != default(TickMarks))
						|| (_MinorTickMarks != default(TickMarks)) || _Margin || MinorGridLines.IsOverridden
						|| MajorGridLines.IsOverridden || _Scalar || _Reverse
						|| !string.IsNullOrEmpty(_CrossAt) || _Interlaced || _LogScale
						|| !string.IsNullOrEmpty(_MajorInterval) || !string.IsNullOrEmpty(_MinorInterval) || _Margin
						|| !string.IsNullOrEmpty(_Max) || !string.IsNullOrEmpty(_Min)
						|| Style.IsOverridden || Title.IsOverridden;
			}
		}

		/// <summary>
		/// A plain auto-property, set from outside. Changing it creates no undo transaction and
		/// raises no event.
		/// </summary>
		[Browsable(false)]
		public ChartReportItem Owner { get; set; }

		/// <summary>
		/// The setter is private, and Style is replaced only in Clone. The line and label
		/// properties below hold no fields of their own and store everything in this object.
		/// </summary>
		[Browsable(false)]
		public StyleDescriptor Style { get; private set; }

		[LDisplayName("ChartAxisTitle")]
		[LDescription("ChartAxisTitleDesc")]
		[LCategory("Appearance")]
		public Title Title { get; private set; }

		[LDisplayName("MinorGridLines")]
		[LDescription("MinorGridLinesDesc")]
		public GridLinesStyle MinorGridLines { get; private set; }

		[LDisplayName("MajorGridLines")]
		[LDescription("MajorGridLinesDesc")]
		public GridLinesStyle MajorGridLines { get; private set; }

		[LDisplayName("ChartAxisLineStyle")]
		[LDescription("ChartAxisLineStyleDesc")]
		[Editor(typeof (ReportBorderStyleItemTypeEditor), typeof (UITypeEditor))]
		[TypeConverter(typeof (ParametrizedBorderStyleTypeConverter))]
		public ParametrizeableValue<ReportBorderStyleEnum> LineStyle
		{
			// The value is the default border style of Style. Undo, events and dirty tracking for
			// this property come only from whatever StyleDescriptor does, because the axis adds
			// none of its own.
			get { return Style.BorderStyle.Default; }
			set { Style.BorderStyle.Default = value; }
		}

		[LDisplayName("ChartAxisLineWidth")]
		[LDescription("ChartAxisLineWidthDesc")]
		[Editor(typeof (ExpressionTypeEditor), typeof (UITypeEditor))]
		[TypeConverter(typeof (ParametrizedDimensionTypeConverter))]
		public ParametrizeableValue<Dimension> LineWidth
		{
			// An expression-based border width is returned as that expression. Otherwise the
			// stored dimension is returned, or ReportLayoutConstants.ZeroDimension when none is
			// stored, so an unset width reads as zero instead of null.
			get { return (Style.BorderWidth.Default.IsExpression) ? (ParametrizeableValue<Dimension>) Style.BorderWidth.Default.Expression : (Style.BorderWidth.Default.Value ?? ReportLayoutConstants.ZeroDimension); }
			set { Style.BorderWidth.Default = value; }
		}

		[LDisplayName("ChartAxisLineColor")]
		[LDescription("ChartAxisLineColorDesc")]
		public ReportColor LineColor
		{
			// Passed to Style.BorderColor.Default. The axis line uses the border colour of its
			// style.
			get { return Style.BorderColor.Default; }
			set { Style.BorderColor.Default = value; }
		}

		/// <summary>
		/// Label format, font, decoration and colour are kept on Style as well. A change to any of
		/// them reaches IsDirty only through Style.IsDirty.
		/// </summary>
		[LDisplayName("ChartAxisLabelFormat")]
		[LDescription("ChartAxisLabelFormatDesc")]
		[Editor(typeof (ExpressionTypeEditor), typeof (UITypeEditor))]
		public string LabelFormat
		{
			get { return Style.Format; }
			set { Style.Format = value; }
		}

		[LDisplayName("ChartAxisLabelFont")]
		[LDescription("ChartAxisLabelFontDesc")]
		public ReportFont LabelFont
		{
			get { return Style.TextFont; }
			set { Style.TextFont = value; }
		}

		[LDisplayName("ChartAxisLabelTextDecoration")]
		[LDescription("ChartAxisLabelTextDecorationDesc")]
		[TypeConverter(typeof (ParametrizedValueTypeConverter<TextDecorationEnum>))]
		[Editor(typeof (TextDecorationTypeEditor), typeof (UITypeEditor))]
		public ParametrizeableValue<TextDecorationEnum> TextDecoration
		{
			get { return Style.TextDecoration; }
			set { Style.TextDecoration = value; }
		}

		[LDisplayName("ChartAxisLabelTextColor")]
		[LDescription("ChartAxisLabelTextColorDesc")]
		public ReportColor TextColor
		{
			get { return Style.TextColor; }
			set { Style.TextColor = value; }
		}

		/// <summary>
		/// Only the setter is overridden, and the getter comes from the base. The flag is passed to
		/// all four children so that they stay in the same mode as the axis.
		/// </summary>
		public override bool IsDesignMode
		{
			set
			{
				base.IsDesignMode = value;
				Style.IsDesignMode = value;
				Title.IsDesignMode = value;
				MinorGridLines.IsDesignMode = value;
				MajorGridLines.IsDesignMode = value;
			}
		}

		public override bool IsDirty
		{
			get
			{
				// The axis counts as dirty when its own flag or any child's flag is set. A change
				// made only inside Title, for example, still makes the axis dirty.
				if (base.IsDirty)
				{
					return true;
				}

				if (Style.IsDirty)
				{
					return true;
				}

				if (Title.IsDirty)
				{
					return true;
				}

				if (MinorGridLines.IsDirty)
				{
					return true;
				}

				if (MajorGridLines.IsDirty)
				{
					return true;
				}

				return false;
			}
			// Setting the flag changes only the base flag and leaves the children untouched. To
			// clear every flag, call ResetDirty.
			set { base.IsDirty = value; }
		}

		public override void ResetDirty()
		{
			// The axis flag and all four children are cleared together. The IsDirty getter would
			// otherwise keep returning true because of a dirty child.
			base.ResetDirty();
			Style.ResetDirty();
			Title.ResetDirty();
			MinorGridLines.ResetDirty();
			MajorGridLines.ResetDirty();
		}

		public override object Clone()
		{
			// Each child is replaced by its own clone, and its Owner is pointed at the copy. After
			// this, the copy shares no child object with the source, and changes to one do not
			// show up in the other.
			var result = (Axis)base.Clone();
			result.Style = (StyleDescriptor)Style.Clone();
			result.Style.Owner = result;
			result.Title = (Title)Title.Clone();
			result.Title.Owner = result;
			result.MinorGridLines = (GridLinesStyle)MinorGridLines.Clone();
			result.MinorGridLines.Owner = result;
			result.MajorGridLines = (GridLinesStyle)MajorGridLines.Clone();
			result.MajorGridLines.Owner = result;
			// The copy starts detached, so ExternalServices returns null until a new owner is
			// assigned.
			result.Owner = null;
			// Every change event on the copy is cleared, so changing the copy does not notify
			// subscribers of the source.
			result.AxisVisibleChanged = null;
			result.CrossAtChanged = null;
			result.InterlacedChanged = null;
			result.LogScaleChanged = null;
			result.MajorIntervalChanged = null;
			result.MajorTickMarksChanged = null;
			result.MarginChanged = null;
			result.MaxChanged = null;
			result.MinChanged = null;
			result.MinorIntervalChanged = null;
			result.MinorTickMarksChanged = null;
			result.MinorTickMarksChanged = null;
			result.ReverseChanged = null;
			result.ScalarChanged = null;
			// A new set of XML descriptors is registered so that the copy's lambdas read and write
			// the copy's own fields and children, not those of the source.
			result.RegisterXmlSerializableMembers();
			return result;
		}

		private void RegisterXmlSerializableMembers()
		{
			// The first argument of each descriptor is the XML member name. For AxisVisible this
			// name is "Visible", so renaming the property leaves the stored format unchanged,
			// while changing the string would change it.
			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<bool>("Visible", () => _AxisVisible,
			                                              reader =>
			                                              {
			                                              	// The reader writes the field directly. Loading
			                                              	// therefore creates no undo transaction, raises no
			                                              	// event and does not set the dirty flag.
			                                              	_AxisVisible = XmlDeserializationUtils.DeserializeBoolMember(reader);
			                                              }));
			// Child objects are read into the existing instance, not replaced. The IsOverridden
			// predicate is supplied as the condition on the descriptor.
			RegisterXmlSerializableMember(
				new ConditionalXmlSerializableMemberDescriptor<StyleDescriptor>("Style", () => Style,
				                                                                reader =>
				                                                                XmlDeserializationUtils.
				                                                                	ReadXmlSerializableMember(reader, Style),
				                                                                value => value.IsOverridden));
			RegisterXmlSerializableMember(
				new ConditionalXmlSerializableMemberDescriptor<Title>("Title", () => Title,
				                                                      reader =>
				                                                      XmlDeserializationUtils.ReadXmlSerializableMember(reader,
				                                                                                                        Title),
				                                                      value => value.IsOverridden));
			RegisterXmlSerializableMember(
				new XmlSerializableMemberDescriptor<bool>("Margin", () => _Margin,
			                                              reader =>
			                                              {
			                                              	_Margin = XmlDeserializationUtils.DeserializeBoolMember(reader);
			                                              }));
			// Tick marks use the enum descriptor and deserializer, typed to TickMarks.
			RegisterXmlSerializableMember(
				new EnumXmlSerializableMemberDescriptor<TickMarks>("MajorTickMarks", () => _MajorTickMarks,
				                                                         reader =>
				                                                         {
				                                                         	_MajorTickMarks =
				                                                         		XmlDeserializationUtils.DeserializeEnumMember<TickMarks>(reader);
				                                                         }));
			RegisterXmlSerializableMember(
				new EnumXmlSerializableMemberDescriptor<TickMarks>("MinorTickMarks", () => _MinorTickMarks,
				                                                         reader =>
				                                                         {
				                                                         	_MinorTickMarks =
				                                                         		XmlDeserializationUtils.DeserializeEnumMember<TickMarks>(reader);
				                                                         }));
			RegisterXmlSerializableMember(
				new ConditionalXmlSerializableMemberDescriptor<GridLinesStyle>("MajorGridLines", () => MajorGridLines,
				                                                            reader =>
				                                                            XmlDeserializationUtils.
				                                                            	ReadXmlSerializableMember(reader, MajorGridLines),
				                                                            value => value.IsOverridden));
			RegisterXmlSerializableMember(
				new ConditionalXmlSerializableMemberDescriptor<GridLinesStyle>("MinorGridLines", () => MinorGridLines,
				                                                            reader =>
				                                                            XmlDeserializationUtils.
				                                                            	ReadXmlSerializableMember(reader, MinorGridLines),
				                                                            value => value.IsOverridden));
			
			// String members are registered the same way as the bools, with plain string read and
			// write.
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("MajorInterval",
			                                                                          () => _MajorInterval,
			                                                                          reader =>
			                                                                          {
			                                                                          	_MajorInterval = XmlDeserializationUtils.
			                                                                          	                 	DeserializeStringMember
			                                                                          	                 	(reader);
			                                                                          }));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("MinorInterval",
			                                                                          () => _MinorInterval,
			                                                                          reader =>
			                                                                          {
			                                                                          	_MinorInterval = XmlDeserializationUtils.
			                                                                          	                 	DeserializeStringMember
			                                                                          	                 	(reader);
			                                                                          }));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("Reverse",
			                                                                        () => _Reverse,
			                                                                        reader =>
			                                                                        {
			                                                                        	_Reverse = XmlDeserializationUtils.
			                                                                        	           	DeserializeBoolMember(
			                                                                        	           		reader);
			                                                                        }));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("CrossAt",
			                                                                          () => _CrossAt,
			                                                                          reader =>
			                                                                          {
			                                                                          	_CrossAt = XmlDeserializationUtils.
			                                                                          	           	DeserializeStringMember(reader);
			                                                                          }));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("Interlaced",
			                                                                        () => _Interlaced,
			                                                                        reader =>
			                                                                        {
			                                                                        	_Interlaced = XmlDeserializationUtils.
			                                                                        	              	DeserializeBoolMember(
			                                                                        	              		reader);
			                                                                        }));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("Scalar",
			                                                                        () => _Scalar,
			                                                                        reader =>
			                                                                        {
			                                                                        	_Scalar = XmlDeserializationUtils.
			                                                                        	          	DeserializeBoolMember(
			                                                                        	          		reader);
			                                                                        }));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("Min",
			                                                                          () => _Min,
			                                                                          reader =>
			                                                                          {
			                                                                          	_Min = XmlDeserializationUtils.
			                                                                          	       	DeserializeStringMember(reader);
			                                                                          }));

			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<string>("Max",
			                                                                          () => _Max,
			                                                                          reader =>
			                                                                          {
			                                                                          	_Max = XmlDeserializationUtils.
			                                                                          	       	DeserializeStringMember(reader);
			                                                                          }));

			// LogScale is registered last here, like the other scalars, and its reader assigns
			// _LogScale directly.
			RegisterXmlSerializableMember(new XmlSerializableMemberDescriptor<bool>("LogScale",
			                                                                        () => _LogScale,
			                                                                        reader =>
			                                                                        {
			                                                                        	_LogScale = XmlDeserializationUtils.
			                                                                        	            	DeserializeBoolMember(
			                                                                        	            		reader);
			                                                                        }));
			
		}
	}
}
