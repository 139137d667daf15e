/*
 * Holds the four font settings of a report style: family, size, style and weight. Each setter
 * skips unchanged values, records the old value in an undo transaction, marks the item dirty and
 * asks the owning StyleDescriptor to refresh the named property. ReportFontTypeConverter reads and
 * writes a font as one line of four items joined by the culture's list separator, handing each
 * item to its own converter. It also gives designer serialization an InstanceDescriptor for the
 * internal four-argument constructor. Equality and hashing use only the four values, never the
 * owner.
 */
using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Transaction = Ralvatix.Tools.UndoServices.Transaction;


namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    /// <summary>
    /// The attribute routes every TypeDescriptor conversion of this type through
    /// ReportFontTypeConverter.
    /// </summary>
    [TypeConverter(typeof(ReportFontTypeConverter))]
    public sealed class ReportFont : ModelItem, IOwnedObject<StyleDescriptor>
    {
        #region Fields

        private string m_fontFamily;
        private ParametrizeableValue<Dimension> m_fontSize;
        private string m_fontStyle;
        private string m_fontWeight;
        /// <summary>
        /// The style told about changes; while it is null, change notifications go nowhere.
        /// </summary>
        private StyleDescriptor m_owner;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves both string fields null, the size at its default and the owner unset.
        /// </summary>
        public ReportFont()
        {
        }

        /// <summary>
        /// Values go through the property setters. They are therefore checked, undo-recorded and
        /// marked dirty, and FontSize throws when out of range. Owner is still null here, so
        /// nothing is notified.
        /// </summary>
        internal ReportFont(string fontStyle, string fontFamily, ParametrizeableValue<Dimension> fontSize, string fontWeight)
            : this()
        {
            this.FontStyle = fontStyle;
            this.FontFamily = fontFamily;
            this.FontSize = fontSize;
            this.FontWeight = fontWeight;
        }

        internal ReportFont(string fontStyle, string fontFamily, string fontSize, string fontWeight)
            : this()
        {
            this.FontStyle = fontStyle;
            this.FontFamily = fontFamily;
            // The text is parsed by Dimension's constructor, and the Dimension is then converted
            // to the setter's ParametrizeableValue type.
            this.FontSize = new Dimension(fontSize);
            this.FontWeight = fontWeight;
        }
        #endregion

        #region Methods

        public override object Clone()
        {
            // Values pass through the setters again. The copy has no owner, so its edits never
            // refresh the original's style.
            ReportFont t = new ReportFont(m_fontStyle, m_fontFamily, m_fontSize, m_fontWeight);
            t.Owner = null;
            return t;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        /// <remarks>Two fonts are equal if they have the same family, size, style and weight.</remarks>
        public override bool Equals(object obj)
        {
            // Null and objects of other types compare unequal.
            if (!(obj is ReportFont))
            {
                return false;
            }

            // Size is compared with ParametrizeableValue's == operator, and strings by value.
            // Owner plays no part, so a clone equals its source.
            return (((ReportFont)obj).m_fontFamily == m_fontFamily &&
                ((ReportFont)obj).m_fontSize == m_fontSize &&
                ((ReportFont)obj).m_fontStyle == m_fontStyle &&
                ((ReportFont)obj).m_fontWeight == m_fontWeight);
        }

        /// <summary>
        /// Returns a hash code for this object based on the family, style, size and weight.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // XOR of the four parts, where a null string contributes 0.
            return (m_fontFamily != null ? m_fontFamily.GetHashCode() : 0) ^
                (m_fontStyle != null ? m_fontStyle.GetHashCode() : 0) ^
                m_fontSize.GetHashCode() ^
                (m_fontWeight != null ? m_fontWeight.GetHashCode() : 0);
        }

        /// <summary>
        /// Only forwards to the owner; without one the change is still applied but not announced.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (Owner != null)
            {
                Owner.OnPropertiesRefreshNeeded(propertyName);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether this font differs from the default font.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is overridden; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool IsOverridden
        {
            get
            {
                // True as soon as any one of the four values differs from the layout defaults; the
                // default size is cast so that both sides compare as ParametrizeableValue.
                return (FontFamily != ReportLayoutConstants.DefaultFontFamily ||
                    FontSize != (ParametrizeableValue<Dimension>)ReportLayoutConstants.DefaultFontSize ||
                    FontWeight != ReportLayoutConstants.DefaultFontWeight ||
                    FontStyle != ReportLayoutConstants.DefaultFontStyle);
            }
        }

        #region ModelItem

        public override IServiceProvider ExternalServices
        {
            get
            {
                // A font without an owner exposes no external services.
                if (m_owner == null)
                    return (IServiceProvider)null;
                return m_owner.ExternalServices;
            }
        }

        #endregion

        #region FontFamily

        /// <summary>
        /// Gets or sets the font family.
        /// </summary>
        /// <value>The font family.</value>
        [LDisplayName("StyleFontFamily")]
        [LDescription("StyleFontFamilyDesc")]
        [System.ComponentModel.TypeConverter(typeof(FontFamilyTypeConverter))]
        [SortIndex(1)]
        [Editor(typeof(FontFamilyTypeEditor), typeof(UITypeEditor))]
        public string FontFamily
        {
            get { return m_fontFamily; }
            set
            {
                // object.Equals also treats two nulls as equal, so clearing an already-null family
                // is a no-op.
                if (object.Equals(m_fontFamily, value))
                {
                    return;
                }

                // CreateTransaction gets the old value before assignment so undo can restore it.
                // It may return null, in which case the change is applied without a commit. Commit
                // happens only after the field, dirty flag and refresh are done.
                using (Transaction t = PropertyCommand<string>.CreateTransaction(UndoPolicy, Resources.Strings.StyleFontFamilyValueSet, this, "FontFamily", m_fontFamily))
                {
                    m_fontFamily = value;
                    IsDirty = true;
                    OnPropertyChanged("FontFamily");
                    if (t != null)
                    {
                        t.Commit();
                    }
                }
            }
        }

        #endregion

        #region FontSize

        /// <summary>
        /// Gets or sets the size of the font.
        /// </summary>
        /// <value>The size of the font.</value>
        /// <exception cref="ArgumentOutOfRangeException">The value is outside the allowed font size range.</exception>
        [LDisplayName("StyleFontSize")]
        [LDescription("StyleFontSizeDesc")]
        [System.ComponentModel.TypeConverter(typeof(ParametrizedDimensionTypeConverter))]
        [SortIndex(2)]
        [Editor(typeof(ExpressionTypeEditor), typeof(UITypeEditor))]
        public ParametrizeableValue<Dimension> FontSize
        {
            get { return m_fontSize; }
            set
            {
                // Unchanged values return silently, and so do values whose Value has no concrete
                // dimension; neither case raises an error.
                if (value == m_fontSize || !value.Value.HasValue)
                {
                    return;
                }

                // Both bounds are inclusive. The message lists the minimum and maximum in points,
                // millimetres, centimetres and inches.
                if (value.Value.HasValue && (value.Value.Value > ReportLayoutConstants.MaxFontSize || value.Value.Value < ReportLayoutConstants.MinFontSize))
                {
                    throw new ArgumentOutOfRangeException("value",
                        string.Format(Resources.Strings.StyleValueNotInToleranceRangeofFontSize,
                        ReportLayoutConstants.MinFontSize.ToString(DimensionUnit.Point),
                        ReportLayoutConstants.MaxFontSize.ToString(DimensionUnit.Point),
                        ReportLayoutConstants.MinFontSize.ToString(DimensionUnit.Mm),
                        ReportLayoutConstants.MaxFontSize.ToString(DimensionUnit.Mm),
                        ReportLayoutConstants.MinFontSize.ToString(DimensionUnit.Cm),
                        ReportLayoutConstants.MaxFontSize.ToString(DimensionUnit.Cm),
                        ReportLayoutConstants.MinFontSize.ToString(DimensionUnit.Inch),
                        ReportLayoutConstants.MaxFontSize.ToString(DimensionUnit.Inch)));
                }

                // Same transaction pattern as FontFamily, with the old size recorded for undo.
                using (Transaction t = PropertyCommand<ParametrizeableValue<Dimension>>.CreateTransaction(UndoPolicy, Resources.Strings.FontSizeChanged, this, "FontSize", m_fontSize))
                {
                    m_fontSize = value;
                    IsDirty = true;
                    OnPropertyChanged("FontSize");
                    if (t != null)
                    {
                        t.Commit();
                    }
                }
            }
        }

        #endregion

        #region FontStyle

        /// <summary>
        /// Gets or sets the style of the font.
        /// </summary>
        /// <value>The style of the font.</value>
        [LDisplayName("StyleFontStyle")]
        [LDescription("StyleFontStyleDesc")]
        [System.ComponentModel.TypeConverter(typeof(FontStyleTypeConverter))]
        [SortIndex(3)]
        [Editor(typeof(FontStyleTypeEditor), typeof(UITypeEditor))]
        public string FontStyle
        {
            get { return m_fontStyle; }
            set
            {
                // String == compares by value and treats null == null as equal, like the
                // FontFamily check.
                if (value == m_fontStyle)
                {
                    return;
                }

                // The old style string is recorded before assignment so the transaction can undo
                // it.
                using (Transaction t = PropertyCommand<string>.CreateTransaction(UndoPolicy, Resources.Strings.FontStyleChanged, this, "FontStyle", m_fontStyle))
                {
                    m_fontStyle = value;
                    IsDirty = true;
                    OnPropertyChanged("FontStyle");
                    if (t != null)
                    {
                        t.Commit();
                    }
                }
            }
        }

        #endregion

        #region FontWeight

        /// <summary>
        /// Gets or sets the weight of the font.
        /// </summary>
        /// <value>The weight of the font.</value>
        [LDisplayName("StyleFontWeight")]
        [LDescription("StyleFontWeightDesc")]
        [SortIndex(4)]
        [System.ComponentModel.TypeConverter(typeof(FontWeightTypeConverter))]
        [Editor(typeof(FontWeightTypeEditor), typeof(UITypeEditor))]
        public string FontWeight
        {
            get { return m_fontWeight; }
            set
            {
                if (value == m_fontWeight)
                {
                    return;
                }

                // The old weight is recorded in the same way before it is overwritten.
                using (Transaction t = PropertyCommand<string>.CreateTransaction(UndoPolicy, Resources.Strings.FontWeightChanged, this, "FontWeight", m_fontWeight))
                {
                    m_fontWeight = value;
                    IsDirty = true;
                    OnPropertyChanged("FontWeight");
                    if (t != null)
                    {
                        t.Commit();
                    }
                }
            }
        }

        #endregion

        #region IsEmpty

        /// <summary>
        /// Gets a value indicating whether this <see cref="ReportFont"/> is empty (all items are empty or have default value).
        /// </summary>
        /// <value><c>true</c> if is empty; otherwise, <c>false</c>.</value>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsEmpty
        {
            get
            {
                // Empty means all three strings are null or "" and the size equals
                // ReportLayoutConstants.ZeroDimension.
                return string.IsNullOrEmpty(m_fontFamily) && string.IsNullOrEmpty(m_fontStyle) &&
                       m_fontSize == (ParametrizeableValue<Dimension>)ReportLayoutConstants.ZeroDimension && string.IsNullOrEmpty(m_fontWeight);
            }
        }
        #endregion

        #region Owner

        /// <summary>
        /// Gets the owner of this font .
        /// </summary>
        /// <value>The owner.</value>
        [Browsable(false)]
        public StyleDescriptor Owner
        {
            get
            {
                return m_owner;
            }
            // Assigning the owner records no undo step, does not mark the item dirty and sends no
            // notification.
            set
            {
                m_owner = value;
            }
        }

        #endregion

        #endregion
    }

    internal sealed class ReportFontTypeConverter : ExpandablePropertiesConverter
    {
        /// <summary>
        /// Per-item converters are created once per converter instance and reused for every parse
        /// and format.
        /// </summary>
        private readonly FontFamilyTypeConverter m_fontFamilyConverter = new FontFamilyTypeConverter();
        private readonly DimensionConverter m_fontFontSizeConverter = new DimensionConverter();
        private readonly FontWeightTypeConverter m_fontFontWeightConverter = new FontWeightTypeConverter();
        private readonly FontStyleTypeConverter m_fontStyleConverter = new FontStyleTypeConverter();

        /// <summary>
        /// Strings are accepted in addition to whatever the base converter supports.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor support lets designer serialization rebuild a font through its
            // constructor.
            return (destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                // Null converts to a font with no values and no owner.
                return new ReportFont();
            }
            else
            {
                if (!(value is string))
                {
                    return base.ConvertFrom(context, culture, value);
                }

                // Empty or whitespace text throws rather than producing an empty font.
                if (string.IsNullOrEmpty(value.ToString().Trim()))
                {
                    throw new ArgumentException(Resources.Strings.StyleTextParseFailedFormat);
                }

                string data = ((string)value).Trim();
                if (data.Length == 0)
                {
                    return new ReportFont();
                }

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                // Only the first character of the culture's list separator is used: ',' for en-US,
                // ';' for cultures such as de-DE.
                char cultureListSeparator = culture.TextInfo.ListSeparator[0];

                // StyleUtils.ReportExpressionSplit breaks the text on that separator.
                string[] items = StyleUtils.ReportExpressionSplit(data, cultureListSeparator);
                if (items.Length == 0)
                {
                    return new ReportFont();
                }

                // Exactly four items are required, in the order family, style, size, weight. Any
                // other count throws with the offending text appended to the message.
                if (items.Length == 4)
                {
                    // When context.Instance is a CustomTypeDescriptorWrapper around a widget, the
                    // new font is owned by the widget's style, so later edits refresh that style.
                    CustomTypeDescriptorWrapper wrapper = context != null ? context.Instance as CustomTypeDescriptorWrapper : null;
                    // The owning widget is found only when context.Instance is a
                    // CustomTypeDescriptorWrapper whose Unwrap is a ReportWidget; otherwise
                    // parentStyle stays null.
                    ReportWidget parentWidget = wrapper != null ? wrapper.Unwrap as ReportWidget : null;
                    StyleDescriptor parentStyle = null;
                    if (parentWidget != null)
                        parentStyle = parentWidget.ReportStyle;

                    // Each item is trimmed and parsed by its own converter, and a converter
                    // exception propagates to the caller.
                    string fontFamily = (string)m_fontFamilyConverter.ConvertFrom(context, culture, items[0].Trim());
                    string fontStyle = (string)m_fontStyleConverter.ConvertFrom(context, culture, items[1].Trim());
                    Dimension fontSizeValue = (Dimension)m_fontFontSizeConverter.ConvertFrom(context, culture, items[2].Trim());
                    string fontWeight = (string)m_fontFontWeightConverter.ConvertFrom(context, culture, items[3].Trim());
                    // Owner is assigned after construction, so the setters run inside the
                    // constructor without notifying the style.
                    return new ReportFont(fontStyle, fontFamily, fontSizeValue, fontWeight) { Owner = parentStyle };
                }
                throw new ArgumentException(Resources.Strings.StyleTextParseFailedFormat + data);
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // Items are written in the order ConvertFrom reads them. With en-US they are joined as
            // "family, style, size, weight", with a space after each separator that the trims in
            // ConvertFrom drop again.
            if (destinationType == typeof(string) && value is ReportFont)
            {
                var style = (ReportFont)value;

                // An empty font is written as "".
                if (style.IsEmpty)
                    return "";

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                string separator = culture.TextInfo.ListSeparator + " ";

                var items = new string[4];

                items[0] = (string)m_fontFamilyConverter.ConvertTo(context, culture, style.FontFamily, destinationType);
                items[1] = (string)m_fontStyleConverter.ConvertTo(context, culture, style.FontStyle, destinationType);
                items[2] = (string)m_fontFontSizeConverter.ConvertTo(context, culture, style.FontSize, destinationType);
                items[3] = (string)m_fontFontWeightConverter.ConvertTo(context, culture, style.FontWeight, destinationType);

                return string.Join(separator, items);
            }

            // The constructor lookup includes non-public members because the four-argument
            // constructor is internal. The arguments follow its order (style, family, size,
            // weight), which differs from the text order.
            if (destinationType == typeof(InstanceDescriptor) && value is ReportFont)
            {
                ReportFont style = (ReportFont)value;
                ConstructorInfo ci = typeof(ReportFont).GetConstructor(
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                    null,
                    new Type[] { typeof(string), typeof(string), typeof(ParametrizeableValue<Dimension>), typeof(string) },
                    null);

                // If the constructor is not found, the request falls through to the base
                // converter.
                if (ci != null)
                {
                    return new InstanceDescriptor(ci, new object[] { style.FontStyle, style.FontFamily, style.FontSize, style.FontWeight });
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Rebuilds a font from a property-name dictionary. The size goes through ToString and
            // ParametrizeableValue's string constructor, so a missing FontSize entry throws
            // NullReferenceException.
            return new ReportFont((string)propertyValues["FontStyle"], (string)propertyValues["FontFamily"], new ParametrizeableValue<Dimension>(propertyValues["FontSize"].ToString()), (string)propertyValues["FontWeight"]);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning false tells callers such as the property grid not to rebuild the font
            // through CreateInstance when a sub-property changes.
            return false;
        }
    }
}
