/*
 * Holds a report style's border width as five parametrizeable dimensions in one array: a default
 * plus left, right, top and bottom, each exposed as a validated, undoable property-grid property.
 * Each setter range-checks fixed values, opens an undo transaction, marks the item dirty and asks
 * the owning StyleDescriptor to refresh. XML serialization always writes Default and writes a side
 * only when CheckSerializeSegment says so, which depends on both that side and Default.
 * BorderWidthConverter turns instances into list-separated text and back for the grid, attaching
 * the widget's style as owner when it parses text for a ReportWidget, and produces an
 * InstanceDescriptor for code serialization.
 */
using System;
using System.Reflection;
using System.Xml;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Ralvatix.Tools.PropertyGridCustomize;
using System.Drawing.Design;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using System.Xml.Schema;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    /// <summary>
    /// The converter named here is what a property grid and designer serializers use to show the
    /// whole border width as one line of text and to expand it into its five sub-properties.
    /// </summary>
    [TypeConverter(typeof(BorderWidthConverter))]
    public sealed class BorderWidth : ModelItem
    {
        #region Members

        /// <summary>
        /// One slot per segment, indexed by casting BorderSegmentEnum to int. Default and the four
        /// sides all live here, so the getters, SetSegment, Equals and GetHashCode all read the
        /// same array. A slot that is never assigned keeps the element type's default value.
        /// </summary>
        readonly ParametrizeableValue<Dimension>[] m_segments = new ParametrizeableValue<Dimension>[5];
        /// <summary>
        /// The style that holds this border width. It supplies ExternalServices and receives
        /// refresh notices, and it stays null on a fresh or cloned instance until a caller sets it.
        /// </summary>
        StyleDescriptor m_owner;

        #endregion

        #region Construction

        /// <summary>
        /// Only registers the XML members. No segment is assigned, so Default keeps the array's
        /// default value and never passes through the Default setter's non-empty check.
        /// </summary>
        public BorderWidth()
        {
            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// Assigns through the Default property, so even during construction the width is
        /// range-checked, goes through the undo transaction code and leaves IsDirty true.
        /// </summary>
        internal BorderWidth(Dimension defaultWidth)
            : this()
        {
            Default = new ParametrizeableValue<Dimension>(defaultWidth);
        }

        /// <summary>
        /// The text is handed to ParametrizeableValue. If it yields neither a fixed value nor an
        /// expression, the Default setter throws ArgumentException.
        /// </summary>
        internal BorderWidth(String defaultWidth)
            : this()
        {
            Default = new ParametrizeableValue<Dimension>(defaultWidth);
        }

        /// <summary>
        /// Used by Clone and by the InstanceDescriptor that BorderWidthConverter builds, which
        /// finds this constructor by reflection from its five parameter types. The parameter order
        /// is Default, Left, Right, Top, Bottom, and it must match the argument order used there.
        /// </summary>
        internal BorderWidth(ParametrizeableValue<Dimension> defaultWidth, ParametrizeableValue<Dimension> left, ParametrizeableValue<Dimension> right, ParametrizeableValue<Dimension> top, ParametrizeableValue<Dimension> bottom)
            : this()
        {
            // Default is assigned first. Each side setter returns early when the value equals what
            // the slot already holds, so a side equal to the unassigned slot value is neither
            // stored nor marked dirty here.
            Default = defaultWidth;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>
        /// BorderWidthConverter.ConvertFrom calls this with the trimmed parts of a split string.
        /// Sides that were missing from the text arrive as null strings.
        /// </summary>
        internal BorderWidth(String defaultWidth, String left, String right, String top, String bottom)
            : this()
        {
            Default = new ParametrizeableValue<Dimension>(defaultWidth);
            Left = new ParametrizeableValue<Dimension>(left);
            Right = new ParametrizeableValue<Dimension>(right);
            Top = new ParametrizeableValue<Dimension>(top);
            Bottom = new ParametrizeableValue<Dimension>(bottom);
        }

        /// <summary>
        /// Default is registered with a persistent descriptor and the four sides with conditional
        /// ones. Every reader delegate assigns through the public property, so loaded values are
        /// range-checked like grid edits, and a loaded Default with no value and no expression
        /// throws.
        /// </summary>
        void RegisterXmlSerializableMembers()
        {
            RegisterXmlSerializableMember(new PersistentXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
                    "Default",
                    delegate { return Default; },
                    delegate(XmlReader reader) { Default = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader); } 
                )
            );
            // The predicate ignores the value it is given and checks the stored slot through
            // CheckSerializeSegment. Whether Left is written therefore depends both on Left and on
            // Default.
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
                    "Left",
                    delegate { return Left; },
                    delegate(XmlReader reader) { Left = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader); },
                    delegate(ParametrizeableValue<Dimension> c) { return CheckSerializeSegment(BorderSegmentEnum.Left); }
                )
            );
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
                    "Right",
                    delegate { return Right; },
                    delegate(XmlReader reader) { Right = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader); },
                    delegate(ParametrizeableValue<Dimension> c) { return CheckSerializeSegment(BorderSegmentEnum.Right); }
                )
            );
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
                    "Top",
                    delegate { return Top; },
                    delegate(XmlReader reader) { Top = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader); },
                    delegate(ParametrizeableValue<Dimension> c) { return CheckSerializeSegment(BorderSegmentEnum.Top); }
                )
            );
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ParametrizeableValue<Dimension>>(
                    "Bottom",
                    delegate { return Bottom; },
                    delegate(XmlReader reader) { Bottom = XmlDeserializationUtils.DeserializeXmlSerializableMember<ParametrizeableValue<Dimension>>(reader); },
                    delegate(ParametrizeableValue<Dimension> c) { return CheckSerializeSegment(BorderSegmentEnum.Bottom); }
                )
            );
        }

        /// <summary>
        /// IsOverridden also uses this test. For example, if Default and Left both equal
        /// DefaultBorderWidth, the result for Left is false. If Default instead holds only an
        /// expression, a Left equal to DefaultBorderWidth is written.
        /// </summary>
        private bool CheckSerializeSegment(BorderSegmentEnum segment)
        {
            // The return below relies on && binding tighter than ||, so it reads as (fixed value
            // and (side differs or Default differs)) or (no fixed value and not empty). Value is a
            // nullable Dimension, so the lifted Default.Value != DefaultBorderWidth is also true
            // when Default has no fixed value.
            int segmentIndex = (int)segment;
            // A fixed segment is written only when it differs from the default border width. An
            // expression segment (no fixed value) is written whenever it is not empty. A segment
            // equal to the default width is therefore left out of the XML unless Default differs from it.
            return m_segments[segmentIndex].Value.HasValue && (m_segments[segmentIndex].Value.Value != ReportLayoutConstants.DefaultBorderWidth || Default.Value != ReportLayoutConstants.DefaultBorderWidth) ||
                   !m_segments[segmentIndex].Value.HasValue && !m_segments[segmentIndex].IsEmpty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the property grid. Setting it raises no notice and sets nothing else; it
        /// only decides where ExternalServices and refresh notices go.
        /// </summary>
        [Browsable(false)]
        public StyleDescriptor Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        /// <summary>
        /// Services come only through the owner, so a detached instance, such as a fresh clone,
        /// reports null.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get
            {
                if (m_owner == null)
                    return null;
                return m_owner.ExternalServices;
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Builds the copy through the five-argument constructor, so every segment runs through the
        /// setters again, with range checks, and IsDirty is set on the copy. If the source's
        /// Default has neither a fixed value nor an expression, Clone throws ArgumentException.
        /// </summary>
        public override Object Clone()
        {
            BorderWidth obj = new BorderWidth(Default, Left, Right, Top, Bottom);
            //the cloned object is no longer part of the document containing this property
            obj.Owner = null;
            return obj;
        }

        #endregion

        /// <summary>
        /// Compares every slot with Object.Equals and ignores Owner, so the same widths held by two
        /// different styles count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            BorderWidth bw = obj as BorderWidth;
            if (bw == null)
                return false;
            // Segments are compared one by one by value, and GetHashCode combines them the same way.
            for (int i=0; i<(int)BorderSegmentEnum.NumSegments; i++)
            {
                if (!Object.Equals(bw.m_segments[i], m_segments[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Folds the slots in a fixed order with a multiply-by-31-and-add step starting from 17.
        /// For example, two slots hashing to 1 and 2 give (17*31+1)*31+2 = 16370. The unchecked
        /// block makes overflow wrap instead of throwing in a checked build. Equal instances hash
        /// alike as long as ParametrizeableValue's own Equals and GetHashCode agree.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 17;
            for (int i = 0; i < (int)BorderSegmentEnum.NumSegments; i++)
                hash = unchecked(hash * 31 + m_segments[i].GetHashCode());
            return hash;
        }

        /// <summary>
        /// Writes the slot with no validation, no undo entry, no dirty flag and no notice. The
        /// property setters call it only after their own checks, and internal callers can use it to
        /// place a value quietly.
        /// </summary>
        internal void SetSegment(BorderSegmentEnum segment, ParametrizeableValue<Dimension> value)
        {
            int segmentIndex = (int)segment;
            m_segments[segmentIndex] = value;
        }

        /// <summary>
        /// Forwards the property name to the owner. With no owner the change still takes effect,
        /// but nobody is told.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (Owner != null)
                Owner.OnPropertiesRefreshNeeded(propertyName);
        }

        #region Bindable Properties

        /// <summary>
        /// SortIndex 1 through 5 orders the grid rows Default, Left, Right, Top, Bottom. Each of
        /// the five properties uses the same converter and editor pair.
        /// </summary>
        [LDisplayName("StyleBorderWidthDefault")]
        [LDescription("StyleBorderWidthDefaultDesc")]
        [SortIndex(1)]
        [TypeConverter(typeof (ParametrizedDimensionTypeConverter))]
        [Editor(typeof (ExpressionTypeEditor), typeof (UITypeEditor))]
        public ParametrizeableValue<Dimension> Default
        {
            get { return m_segments[(int)BorderSegmentEnum.Default]; }
            // A fixed value is rejected when it is above MaxBorderWidth or below MinBorderWidth,
            // except that ZeroDimension is always accepted. The error message gives both bounds in
            // points, millimetres, centimetres and inches. Unlike the side setters, this setter
            // has no early return for an unchanged value, so reassigning the same Default still
            // records a change.
            set
            {
                // Only Default must be non-empty. An expression with no fixed value passes this
                // check, while a side may be cleared to empty.
                if (!value.Value.HasValue && String.IsNullOrEmpty(value.Expression))
                {
                    // If other editors can be added that would allow expressions with no value it would be fine, but for the current tooling -
                    // it is an error.
                    throw new ArgumentException(Strings.EmptyValueIsNotAcceptedHere);
                }

                // In case of expression we don't validate the value since we don't know its actual value.
                if (value.Value.HasValue && (value.Value.Value > ReportLayoutConstants.MaxBorderWidth || value.Value.Value < ReportLayoutConstants.MinBorderWidth) && value.Value.Value != ReportLayoutConstants.ZeroDimension)
                    throw new ArgumentOutOfRangeException("value", 
                        String.Format(Strings.StyleValueNotInToleranceRange, ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Inch),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Inch)));

                // The current Default is evaluated as an argument before SetSegment runs, so the
                // transaction receives the old value. Commit happens only when tr is non-null and
                // the body completes. With a null tr the new value is still applied, just not
                // committed as an undo step, and an exception from OnPropertyChanged disposes tr
                // without Commit.
                using (var tr = PropertyCommand<ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy, Strings.BorderWidthChanged, this, "Default", Default))
                {
                    SetSegment(BorderSegmentEnum.Default, value);
                    // The dirty flag is raised before the owner is notified, so whatever the
                    // refresh triggers already sees the item as modified.
                    IsDirty = true;
                    OnPropertyChanged("Default");
                    if (tr != null)
                        tr.Commit();
                }
            }
        }

        [LDisplayName("StyleBorderWidthLeft")]
        [LDescription("StyleBorderWidthLeftDesc")]
        [SortIndex(2)]
        [TypeConverter(typeof (ParametrizedDimensionTypeConverter))]
        [Editor(typeof (ExpressionTypeEditor), typeof (UITypeEditor))]
        public ParametrizeableValue<Dimension> Left
        {
            get { return m_segments[(int)BorderSegmentEnum.Left]; }
            // The equality check comes first, so assigning the current value skips validation,
            // undo and notification entirely. An empty value is accepted here;
            // CheckSerializeSegment then leaves Left out of the XML.
            set
            {
                if (value == Left)
                    return;

                // In case of expression we don't validate the value since we don't know its actual value.
                if (value.Value.HasValue && (value.Value.Value > ReportLayoutConstants.MaxBorderWidth || value.Value.Value < ReportLayoutConstants.MinBorderWidth) && value.Value.Value != ReportLayoutConstants.ZeroDimension)
                    throw new ArgumentOutOfRangeException("value",
                        String.Format(Strings.StyleValueNotInToleranceRange, ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Inch),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Inch)));
                // Same transaction pattern as Default: the old Left is captured as an argument
                // before the slot is overwritten.
                using (var tr = PropertyCommand<ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy, Strings.BorderWidthChanged, this, "Left", Left))
                {
                    SetSegment(BorderSegmentEnum.Left, value);
                    IsDirty = true;
                    OnPropertyChanged("Left");
                    if (tr != null)
                        tr.Commit();
                }
            }
        }

        [LDisplayName("StyleBorderWidthRight")]
        [LDescription("StyleBorderWidthRightDesc")]
        [SortIndex(3)]
        [TypeConverter(typeof (ParametrizedDimensionTypeConverter))]
        [Editor(typeof (ExpressionTypeEditor), typeof (UITypeEditor))]
        public ParametrizeableValue<Dimension> Right
        {
            get { return m_segments[(int)BorderSegmentEnum.Right]; }
            // Mirrors Left for the right edge. Equal values return early, fixed values are
            // range-checked with zero allowed, and expressions pass unchecked.
            set
            {
                if (value == Right)
                    return;

                // In case of expression we don't validate the value since we don't know its actual value.
                if (value.Value.HasValue && (value.Value.Value > ReportLayoutConstants.MaxBorderWidth || value.Value.Value < ReportLayoutConstants.MinBorderWidth) && value.Value.Value != ReportLayoutConstants.ZeroDimension)
                    throw new ArgumentOutOfRangeException("value",
                        String.Format(Strings.StyleValueNotInToleranceRange, ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Inch),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Inch)));

                // The old Right is passed to the transaction before SetSegment changes the slot.
                using (var tr = PropertyCommand<ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy, Strings.BorderWidthChanged, this, "Right", Right))
                {
                    SetSegment(BorderSegmentEnum.Right, value);
                    IsDirty = true;
                    OnPropertyChanged("Right");
                    if (tr != null)
                        tr.Commit();
                }
            }
        }

        [LDisplayName("StyleBorderWidthTop")]
        [LDescription("StyleBorderWidthTopDesc")]
        [SortIndex(4)]
        [TypeConverter(typeof (ParametrizedDimensionTypeConverter))]
        [Editor(typeof (ExpressionTypeEditor), typeof (UITypeEditor))]
        public ParametrizeableValue<Dimension> Top
        {
            get { return m_segments[(int)BorderSegmentEnum.Top]; }
            // Mirrors Left for the top edge, with the same early return, range rule and
            // transaction order.
            set
            {
                if (value == Top)
                    return;

                // In case of expression we don't validate the value since we don't know its actual value.
                if (value.Value.HasValue && (value.Value.Value > ReportLayoutConstants.MaxBorderWidth || value.Value.Value < ReportLayoutConstants.MinBorderWidth) && value.Value.Value != ReportLayoutConstants.ZeroDimension)
                    throw new ArgumentOutOfRangeException("value",
                        String.Format(Strings.StyleValueNotInToleranceRange, ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Inch),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Inch)));

                // The old Top is captured for undo before the new value is stored.
                using (var tr = PropertyCommand<ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy, Strings.BorderWidthChanged, this, "Top", Top))
                {
                    SetSegment(BorderSegmentEnum.Top, value);
                    IsDirty = true;
                    OnPropertyChanged("Top");
                    if (tr != null)
                        tr.Commit();
                }
            }
        }

        [LDisplayName("StyleBorderWidthBottom")]
        [LDescription("StyleBorderWidthBottomDesc")]
        [SortIndex(5)]
        [TypeConverter(typeof (ParametrizedDimensionTypeConverter))]
        [Editor(typeof (ExpressionTypeEditor), typeof (UITypeEditor))]
        public ParametrizeableValue<Dimension> Bottom
        {
            get { return m_segments[(int)BorderSegmentEnum.Bottom]; }
            // Mirrors Left for the bottom edge, with the same early return, range rule and
            // transaction order.
            set
            {
                if (value == Bottom)
                    return;

                // In case of expression we don't validate the value since we don't know its actual value.
                if (value.Value.HasValue && (value.Value.Value > ReportLayoutConstants.MaxBorderWidth || value.Value.Value < ReportLayoutConstants.MinBorderWidth) && value.Value.Value != ReportLayoutConstants.ZeroDimension)
                    throw new ArgumentOutOfRangeException("value",
                        String.Format(Strings.StyleValueNotInToleranceRange, ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Point),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Mm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Cm),
                                                                              ReportLayoutConstants.MinBorderWidth.ToString(DimensionUnit.Inch),
                                                                              ReportLayoutConstants.MaxBorderWidth.ToString(DimensionUnit.Inch)));

                // The old Bottom is captured for undo before the new value is stored.
                using (var tr = PropertyCommand<ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy, Strings.BorderWidthChanged, this, "Bottom", Bottom))
                {
                    SetSegment(BorderSegmentEnum.Bottom, value);
                    IsDirty = true;
                    OnPropertyChanged("Bottom");
                    if (tr != null)
                        tr.Commit();
                }
            }
        }

        /// <summary>
        /// Hidden from the grid. It reports whether this border width departs from the built-in
        /// default anywhere.
        /// </summary>
        [Browsable(false)]
        public Boolean IsOverridden
        {
            get
            {
                // True when Default is non-empty and not DefaultBorderWidth, or when any side
                // would be serialized. For example, a Default holding only an expression is
                // non-empty with a null Value, so the lifted != makes this true. A Default at
                // DefaultBorderWidth with all sides empty gives false.
                return (!Default.IsEmpty && Default.Value != ReportLayoutConstants.DefaultBorderWidth) || 
                        CheckSerializeSegment(BorderSegmentEnum.Left) || CheckSerializeSegment(BorderSegmentEnum.Right) || CheckSerializeSegment(BorderSegmentEnum.Top) || CheckSerializeSegment(BorderSegmentEnum.Bottom);
            }
        }

        #endregion
    }

    /// <summary>
    /// Being expandable, the grid shows Default, Left, Right, Top and Bottom as child rows under
    /// the one-line text.
    /// </summary>
    sealed class BorderWidthConverter : ExpandablePropertiesConverter
    {
        /// <summary>
        /// Turns each segment into text for ConvertTo. One instance is reused for all five
        /// segments.
        /// </summary>
        readonly DimensionConverter m_dimensionConverter = new DimensionConverter();

        /// <summary>
        /// Plain text is the only extra source type. Anything else is left to the base converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(String) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Adds InstanceDescriptor so designer code serialization can emit a constructor call.
        /// String output is handled in ConvertTo.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Splits text on the culture's list separator into at most five parts. The parts map in
        /// order to Default, Left, Right, Top and Bottom, and the result is attached to the edited
        /// widget's style when there is one.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null value yields an instance with no segment assigned at all.
            if (value == null)
                return new BorderWidth();
            if (!(value is String))
                return base.ConvertFrom(context, culture, value);
            // Whitespace-only text is rejected rather than treated as empty.
            if (String.IsNullOrEmpty(value.ToString().Trim()))
                throw new ArgumentException(Strings.StyleTextParseFailedFormat);
            string text = ((string)value).Trim();
            if (text.Length == 0)
                return new BorderWidth();
            if (culture == null)
                culture = CultureInfo.CurrentCulture;
            // Only the first character of the culture's list separator is used, for example ','
            // under en-US or ';' under de-DE. A null culture falls back to the current culture.
            char separator = culture.TextInfo.ListSeparator[0];
            // The split is done by StyleUtils.ReportExpressionSplit rather than String.Split.
            string[] strarray = StyleUtils.ReportExpressionSplit(text, separator);
            // Between one part and NumSegments parts are accepted. The error message appends the
            // raw text.
            if (strarray.Length == 0 || strarray.Length > (int)BorderSegmentEnum.NumSegments)
                throw new ArgumentException(Strings.StyleTextParseFailedFormat + text);

            // When the grid passes a CustomTypeDescriptorWrapper around a ReportWidget, the new
            // value is owned by the widget's style; otherwise it gets no owner, and its changes
            // raise no refresh.
            CustomTypeDescriptorWrapper wrapper = context != null ? context.Instance as CustomTypeDescriptorWrapper : null;
            ReportWidget rw = wrapper != null ? wrapper.Unwrap as ReportWidget : null;
            StyleDescriptor sd = null; 
            if (rw != null)
            {
                sd = rw.ReportStyle;
            }

            // For example, "a, b, c" gives Default a, Left b and Right c, while Top and Bottom
            // receive null strings. Owner is set by the object initializer only after the
            // constructor has run, so the setter calls made during construction send no refresh
            // notice.
            return new BorderWidth(strarray[0].Trim(),
                                   strarray.Length > 1 ? strarray[1].Trim() : null,
                                   strarray.Length > 2 ? strarray[2].Trim() : null,
                                   strarray.Length > 3 ? strarray[3].Trim() : null,
                                   strarray.Length > 4 ? strarray[4].Trim() : null) 
                                   { 
                                     Owner = sd
                                   };
        }

        /// <summary>
        /// String output lists all five segments only when a side has text. InstanceDescriptor
        /// output calls the five-argument constructor, and every other case goes to the base
        /// converter.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null target type is rejected before any type test.
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");
            if (destinationType == typeof(string) && value is BorderWidth)
            {
                var b = (BorderWidth)value;
                if (culture == null)
                    culture = CultureInfo.CurrentCulture;

                // The separator is the culture's list separator followed by a space, for example
                // ", " under en-US.
                string separator = culture.TextInfo.ListSeparator + " ";

                // Each ParametrizeableValue is rendered by DimensionConverter in the order
                // Default, Left, Right, Top, Bottom, matching the order ConvertFrom reads the
                // parts back.
                string[] strarray = {
                    (string)m_dimensionConverter.ConvertTo(context, culture, b.Default, destinationType),
                    (string)m_dimensionConverter.ConvertTo(context, culture, b.Left, destinationType),
                    (string)m_dimensionConverter.ConvertTo(context, culture, b.Right, destinationType),
                    (string)m_dimensionConverter.ConvertTo(context, culture, b.Top, destinationType),
                    (string)m_dimensionConverter.ConvertTo(context, culture, b.Bottom, destinationType),
                };

                // If any side renders to text, all five parts are joined, including empty ones.
                // For example, a Default rendering as "1pt" and only Top as "2pt" gives "1pt, , ,
                // 2pt, ". Otherwise only the Default text is returned.
                if (!String.IsNullOrEmpty(strarray[1]) ||
                    !String.IsNullOrEmpty(strarray[2]) ||
                    !String.IsNullOrEmpty(strarray[3]) ||
                    !String.IsNullOrEmpty(strarray[4]))
                {
                    return String.Join(separator, strarray);
                }

                return strarray[0];
            }
            // Builds a constructor call for designer code generation, passing the five current
            // segment values.
            if (destinationType == typeof(InstanceDescriptor) && value is BorderWidth)
            {
                // BindingFlags.NonPublic is needed because the matching five-argument constructor
                // is internal.
                BorderWidth b = (BorderWidth)value;
                // Looks for a constructor taking five ParametrizeableValue<Dimension> arguments; when none exists the
                // descriptor is skipped and the base conversion is used.
                ConstructorInfo constructorInfo = typeof(BorderWidth).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] {
                    typeof (ParametrizeableValue<Dimension>),
                    typeof (ParametrizeableValue<Dimension>),
                    typeof (ParametrizeableValue<Dimension>),
                    typeof (ParametrizeableValue<Dimension>),
                    typeof (ParametrizeableValue<Dimension>)
                }, null);

                if (constructorInfo != null)
                {
                    // The argument order Default, Left, Right, Top, Bottom matches the
                    // constructor's parameters, so each value lands in its own slot.
                    return new InstanceDescriptor(constructorInfo, new object[] {
                        b.Default,
                        b.Left,
                        b.Right,
                        b.Top,
                        b.Bottom
                    });
                }
            }
            // Reached for other destination types, for values that are not a BorderWidth, and when
            // no matching constructor was found.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Rebuilds an instance from the grid's dictionary of child values. All five keys must be
        /// present with non-null entries, because each one is turned into text with ToString and
        /// parsed again by ParametrizeableValue.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            return new BorderWidth(
                                new ParametrizeableValue<Dimension>(propertyValues["Default"].ToString()), 
                                new ParametrizeableValue<Dimension>(propertyValues["Left"].ToString()), 
                                new ParametrizeableValue<Dimension>(propertyValues["Right"].ToString()), 
                                new ParametrizeableValue<Dimension>(propertyValues["Top"].ToString()), 
                                new ParametrizeableValue<Dimension>(propertyValues["Bottom"].ToString()));
        }

        /// <summary>
        /// Returning false tells the property grid not to rebuild the object through CreateInstance
        /// after a child row changes. Edits go through the child properties' setters on the
        /// existing instance instead.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return false;
        }

    }
}
