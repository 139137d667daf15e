/*
 * Holds the border color of a report style as five ReportColor slots: one default and one for each
 * side. A bit mask records which slots are non-empty, so an unset side falls back to the default
 * color. Each property setter wraps its change in an undo transaction, marks the object dirty and
 * asks the owning StyleDescriptor to refresh. The nested converter formats a BorderColor as a one-
 * or five-part list for the property grid and parses such a list back. It also builds an
 * InstanceDescriptor for designer code. XML serialization writes the default only when it differs
 * from the layout default, and a side only when it holds a color or expression.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing;
    using System.Globalization;
    using System.Reflection;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
    using Ralvatix.Reporting.Core.Resources;
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.UndoServices;

    /// <summary>
    /// Represents colors of borders.
    /// </summary>
    [TypeConverter(typeof(BorderColorConverter))]
    public class BorderColor : ModelItem, IOwnedObject<StyleDescriptor>
    {
        /// <summary>
        /// Property-grid converter for BorderColor. It parses text of up to five colors, formats a
        /// value back as one or five colors, and produces an InstanceDescriptor that calls the
        /// internal five-color constructor.
        /// </summary>
        internal sealed class BorderColorConverter : ExpandablePropertiesConverter
        {
            /// <summary>
            /// Formats each individual ReportColor slot in ConvertTo; one instance is kept per
            /// converter.
            /// </summary>
            private readonly ReportColorConverter m_colorConverter = new ReportColorConverter();

            /// <summary>
            /// Text is accepted on top of whatever the base converter handles, so the grid can
            /// parse typed values.
            /// </summary>
            public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return (sourceType == typeof(String)) || base.CanConvertFrom(context, sourceType);
            }

            /// <summary>
            /// InstanceDescriptor is added so designer serialization can rebuild the value through
            /// a constructor call.
            /// </summary>
            public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return (destinationType == typeof(InstanceDescriptor)) || base.CanConvertTo(context, destinationType);
            }

            public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
            {
                // A null value yields a fresh BorderColor with no owner and no slot marked in the
                // mask.
                if (value == null)
                {
                    return new BorderColor();
                }
                else if (value is String)
                {
                    // Text that is empty or only whitespace is rejected with an exception rather
                    // than turned into an empty BorderColor.
                    if (String.IsNullOrEmpty(value.ToString().Trim()))
                    {
                        throw new ReportingException(Strings.StyleTextParseFailedFormat);
                    }

                    String colorString = ((String)value).Trim();
                    if (colorString.Length == 0)
                    {
                        return new BorderColor();
                    }

                    // Without a culture, the current culture decides the list separator. The same
                    // text may therefore split differently under different regional settings.
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }

                    // Only the first character of the culture's list separator is used. For a
                    // culture whose separator is a comma, "Red, Blue" splits into two parts.
                    Char listSeparator = culture.TextInfo.ListSeparator[0];
                    String[] parts = StyleUtils.ReportExpressionSplit(colorString, listSeparator);
                    // Between one and five parts are allowed. Six or more throws, with the
                    // offending text appended to the message.
                    if ((parts.Length == 0) || (parts.Length > 5))
                    {
                        throw new ReportingException(Strings.StyleTextParseFailedFormat + colorString);
                    }

                    // When the grid hands over a CustomTypeDescriptorWrapper around a ReportWidget,
                    // the new value is owned by the widget's style; otherwise it gets no owner.
                    var wrapper = context != null ? context.Instance as CustomTypeDescriptorWrapper : null;
                    var unwrapped = wrapper != null ? wrapper.Unwrap as ReportWidget : null;
                    StyleDescriptor d = null;
                    if (unwrapped != null)
                    {
                        d = unwrapped.ReportStyle;
                    }

                    // Parts map in order to Default, Left, Right, Top and Bottom, the same order
                    // ConvertTo writes, so formatted text parses back. For "Red, Blue" the default
                    // is Red and the left side Blue. The missing sides are built from null through
                    // the string constructor.
                    return new BorderColor(
                        parts[0].Trim(),
                        (parts.Length > 1) ? parts[1].Trim() : null,
                        (parts.Length > 2) ? parts[2].Trim() : null,
                        (parts.Length > 3) ? parts[3].Trim() : null,
                        (parts.Length > 4) ? parts[4].Trim() : null) { Owner = d };
                }

                // Any other source type is left to the base converter.
                return base.ConvertFrom(context, culture, value);
            }

            public override Object ConvertTo(
                ITypeDescriptorContext context,
                CultureInfo culture,
                Object value,
                Type destinationType)
            {
                // A null destination type throws before any conversion is tried.
                if (destinationType == null)
                {
                    throw new ArgumentNullException("destinationType");
                }

                // String output is produced only for BorderColor values; anything else falls
                // through to the base converter.
                if ((destinationType == typeof(String)) && (value is BorderColor))
                {
                    var colors = (BorderColor)value;
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }

                    // Bit 0 of the mask is the default slot; if no other bit is set, only the
                    // default color is written. A mask of 1 gives one color. A mask of 5 (slots 0
                    // and 2) writes all five.
                    if ((colors.Specified & ~1) == 0)
                    {
                        return m_colorConverter.ConvertTo(context, culture, colors.Default, destinationType);
                    }

                    // Parts are joined with the list separator plus a space, which ConvertFrom
                    // accepts because it trims every part.
                    String separator = culture.TextInfo.ListSeparator + " ";
                    // Side slots are formatted even when unset, so each side keeps its fixed
                    // position in the list.
                    String[] parts = new String[5]
                        {
                            (String)m_colorConverter.ConvertTo(context, culture, colors.Default, destinationType),
                            (String)m_colorConverter.ConvertTo(context, culture, colors.Left, destinationType),
                            (String)m_colorConverter.ConvertTo(context, culture, colors.Right, destinationType),
                            (String)m_colorConverter.ConvertTo(context, culture, colors.Top, destinationType),
                            (String)m_colorConverter.ConvertTo(context, culture, colors.Bottom, destinationType),
                        };
                    return String.Join(separator, parts);
                }

                if ((destinationType == typeof(InstanceDescriptor)) && (value is BorderColor))
                {
                    var colors = (BorderColor)value;
                    // The five-color constructor is internal, so non-public binding flags are
                    // needed to find it.
                    ConstructorInfo constructor = typeof(BorderColor).GetConstructor(
                        BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                        null,
                        new Type[]
                            {
                                typeof(ReportColor),
                                typeof(ReportColor),
                                typeof(ReportColor),
                                typeof(ReportColor),
                                typeof(ReportColor)
                            },
                        null);
                    if (constructor != null)
                    {
                        // Arguments follow the constructor's parameter order: default, left,
                        // right, top, bottom.
                        return new InstanceDescriptor(
                            constructor,
                            new Object[]
                                {
                                    colors.Default, colors.Left, colors.Right, colors.Top, colors.Bottom
                                });
                    }
                }

                // Reached for other destination types, for other values, or when the constructor
                // lookup returns null.
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        /// <summary>
        /// Style that owns this value, used for property-refresh notices and external services. No
        /// constructor sets it.
        /// </summary>
        private StyleDescriptor m_owner;

        /// <summary>
        /// When false, AllowEmptyValues and ResetDefault put
        /// ReportLayoutConstants.DefaultBorderColor into the default slot.
        /// </summary>
        private Boolean m_allowEmptyValue;

        /// <summary>
        /// Five color slots, read by the properties as 0 Default, 1 Top, 2 Left, 3 Bottom and 4
        /// Right. SetSegment writes the slot given by the numeric value of the BorderSegmentEnum it
        /// receives.
        /// </summary>
        private readonly ReportColor[] m_segments;

        /// <summary>
        /// Bit mask in which bit i is set while slot i holds a non-empty color. EffectiveColor and
        /// the converter read it to tell set sides from unset ones.
        /// </summary>
        private Int32 m_specified;

        /// <summary>
        /// Constructs <see cref="BorderColor"/> instance.
        /// </summary>
        public BorderColor()
        {
            // Every other constructor chains here, so the slot array exists and the XML members
            // are registered before any property setter runs.
            m_segments = new ReportColor[5];
            RegisterXmlSerializableMembers();
        }

        /// <summary>
        /// Sets only the default slot, leaving every side unset so it resolves to the default.
        /// </summary>
        internal BorderColor(ReportColor defaultColor)
            : this()
        {
            Default = defaultColor;
        }

        /// <summary>
        /// Construct <see cref="BorderColor"/> by given default border color.
        /// </summary>
        /// <param name="defaultColor">An expression of the border default color.</param>
        public BorderColor(String defaultColor)
            : this(defaultColor, "", "", "", "")
        {
        }

        /// <summary>
        /// Assigns all five slots through the property setters, so the empty-to-black rule for
        /// Default and the equality short-cut both apply. Clone and the InstanceDescriptor use this
        /// constructor.
        /// </summary>
        internal BorderColor(
            ReportColor defaultColor,
            ReportColor left,
            ReportColor right,
            ReportColor top,
            ReportColor bottom)
            : this()
        {
            Default = defaultColor;
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>
        /// Wraps each string in a new ReportColor before assigning it; null parts from ConvertFrom
        /// arrive here as null strings.
        /// </summary>
        internal BorderColor(
            String defaultColor,
            String left,
            String right,
            String top,
            String bottom)
            : this()
        {
            Default = new ReportColor(defaultColor);
            Left = new ReportColor(left);
            Right = new ReportColor(right);
            Top = new ReportColor(top);
            Bottom = new ReportColor(bottom);
        }

        /// <summary>
        /// Gets the display color of the given border segment.
        /// </summary>
        /// <param name="segment">The border segment.</param>
        /// <returns>An instance of <see cref="System.Drawing.Color"/></returns>
        public Color DisplayColor(BorderSegmentEnum segment)
        {
            // The segment is resolved through EffectiveColor first, so an unset side shows the
            // default color.
            var specifiedColor = this.EffectiveColor(segment);

            if (specifiedColor.IsColorRgb)
            {
                return specifiedColor.ColorRgb;
            }
            else
            {
                // Any color that is not a plain RGB value is displayed as black.
                return Color.Black;
            }
        }

        /// <summary>
        /// Gets effective color of the border.
        /// </summary>
        /// <param name="segment">The border segment.</param>
        /// <returns>Effective color of the border.</returns>
        public ReportColor EffectiveColor(BorderSegmentEnum segment)
        {
            // The enum's numeric value is both the slot index and the bit position in the mask.
            // Example: with only the default set the mask is 1. Asking for segment 3 tests bit
            // value 8, finds it clear and returns slot 0.
            Int32 index = (Int32)segment;
            ReportColor result = m_segments[index];
            if ((m_specified & (1 << index)) == 0)
            {
                result = m_segments[0];
            }

            return result;
        }

        /// <summary>
        /// Tests to see whether an object is equal to the current <see cref="BorderColor"></see>
        /// </summary>
        /// <param name="obj">Some <see cref="Object">object</see> for comparing.
        /// </param>
        /// <returns><b>true</b> if the <see cref="BorderColor"/> is equal to the
        /// current <see cref="BorderColor"></see>; otherwise, <b>false</b>.</returns>
        /// 
        public override Boolean Equals(Object obj)
        {
            // Only the five slots are compared; the owner, AllowEmptyValues and the mask play no
            // part. The mask is derived from the slots anyway.
            var reportBorderColor = obj as BorderColor;
            if (reportBorderColor == null)
            {
                return false;
            }

            for (Int32 i = 0; i < 5; i++)
            {
                if (reportBorderColor.m_segments[i] != m_segments[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a hash code for <see cref="BorderColor"/> instance.
        /// </summary>
        /// <returns>The hash code for the <see cref="BorderColor"/>.</returns>
        /// 
        public override Int32 GetHashCode()
        {
            // Combines the five slot hashes with the multiply-by-31 scheme. Unchecked lets the
            // product wrap on overflow instead of throwing.
            unchecked
            {
                Int32 hash = 17;
                for (Int32 i = 0; i < 5; i++)
                {
                    hash = (hash * 31) + EqualityComparer<ReportColor>.Default.GetHashCode(m_segments[i]);
                }

                return hash;
            }
        }

        /// <summary>
        /// Resets the <see cref="Default"/> value to its default setting.
        /// </summary>
        public void ResetDefault()
        {
            // Goes through the Default setter, so the reset is recorded in an undo transaction and
            // raises a property refresh.
            Default = (!m_allowEmptyValue) ? ReportLayoutConstants.DefaultBorderColor : ReportColor.Empty;
        }

        internal void SetSegment(BorderSegmentEnum segment, ReportColor value)
        {
            // The value goes to ReportColor.DisallowTransparent before the mask or slot is
            // touched, so if that call throws, nothing here changes.
            ReportColor.DisallowTransparent(value);

            var index = (Int32)segment;
            // Example: setting slot 3 to a color ORs 8 into the mask. Setting it to an empty color
            // clears that bit, so the side falls back to the default again.
            if (!value.IsEmpty)
            {
                m_specified |= 1 << index;
            }
            else
            {
                m_specified &= ~(1 << index);
            }

            m_segments[index] = value;
        }

        /// <summary>
        /// Gets or sets the <see cref="StyleDescriptor"></see> owner for this BorderColor.
        /// </summary>
        [Browsable(false)]
        public StyleDescriptor Owner
        {
            get
            {
                return m_owner;
            }

            // Assigning the owner raises no refresh and is not part of an undo transaction.
            set
            {
                m_owner = value;
            }
        }

        /// <summary>
        /// Returns the <see cref="IServiceProvider"/> instance of the owning <see cref="StyleDescriptor"/>.
        /// </summary>
        public override IServiceProvider ExternalServices
        {
            get
            {
                // Without an owner no services are available, and null is returned.
                if (m_owner == null)
                {
                    return null;
                }

                return m_owner.ExternalServices;
            }
        }

        /// <summary>
        /// Clones <see cref="BorderColor"/> instance.
        /// </summary>
        /// <returns>
        /// A new <see cref="BorderColor"/> instance with the values of the current <see cref="BorderColor"/>.
        /// </returns>
        public override Object Clone()
        {
            // The clone gets the five slot values through the internal constructor but no owner,
            // and its AllowEmptyValues starts as false.
            return new BorderColor(Default, Left, Right, Top, Bottom) { Owner = null };
        }

        internal Boolean AllowEmptyValues
        {
            get
            {
                return m_allowEmptyValue;
            }

            set
            {
                // Turning empty values off puts the layout default border color into an empty
                // default slot. Turning them on leaves the slots as they are.
                m_allowEmptyValue = value;
                if (!m_allowEmptyValue)
                {
                    if (Default.IsEmpty)
                    {
                        Default = ReportLayoutConstants.DefaultBorderColor;
                    }
                }
            }
        }

        #region Property Members

        /// <summary>
        /// Gets or sets color of default <see cref="BorderSegmentEnum"/>.
        /// </summary>
        [LDescription("StyleBorderColorDefaultDesc")]
        [LDisplayName("StyleBorderColorDefault")]
        [DefaultValue(typeof(ReportColor), "")]
        [SortIndex(1)]
        public ReportColor Default
        {
            get
            {
                return m_segments[0];
            }

            set
            {
                // An empty value is replaced by black, so this setter never stores an empty
                // default slot.
                if (value.IsEmpty)
                {
                    value = new ReportColor(Color.Black);
                }

                // An equal value returns early, so it produces no undo entry, dirty flag or
                // refresh.
                if (Object.Equals(Default, value))
                {
                    return;
                }

                // The transaction records the current value before it changes, so undo can restore
                // it.
                using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(
                    UndoPolicy,
                    Strings.StyleBorderColorSegmentValueSet,
                    this,
                    "Default",
                    Default))
                {
                    // The slot and mask are updated first, then the object is marked dirty and the
                    // owner is told to refresh, all inside the transaction.
                    this.SetSegment(BorderSegmentEnum.Default, value);
                    IsDirty = true;
                    OnPropertyChanged("Default");
                    // A null transaction means no undo record is kept, but the change has already
                    // been applied.
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets color of <see cref="BorderSegmentEnum.Left"/>.
        /// </summary>
        [LDescription("StyleBorderColorLeftDesc")]
        [LDisplayName("StyleBorderColorLeft")]
        [DefaultValue(typeof(ReportColor), "")]
        [SortIndex(2)]
        public ReportColor Left
        {
            get
            {
                // Left reads slot 2.
                return m_segments[2];
            }

            set
            {
                // Unlike Default, an empty value is stored as is. It clears the side's bit, so the
                // side falls back to the default color.
                if (Object.Equals(Left, value))
                {
                    return;
                }

                // Same transaction steps as the Default setter, with the old Left value recorded
                // for undo.
                using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(
                    UndoPolicy,
                    Strings.StyleBorderColorSegmentValueSet,
                    this,
                    "Left",
                    Left))
                {
                    this.SetSegment(BorderSegmentEnum.Left, value);
                    IsDirty = true;
                    OnPropertyChanged("Left");
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets color of <see cref="BorderSegmentEnum.Right"/>.
        /// </summary>
        [LDescription("StyleBorderColorRightDesc")]
        [LDisplayName("StyleBorderColorRight")]
        [DefaultValue(typeof(ReportColor), "")]
        [SortIndex(3)]
        public ReportColor Right
        {
            get
            {
                // Right reads slot 4.
                return m_segments[4];
            }

            set
            {
                if (Object.Equals(Right, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(
                    UndoPolicy,
                    Strings.StyleBorderColorSegmentValueSet,
                    this,
                    "Right",
                    Right))
                {
                    this.SetSegment(BorderSegmentEnum.Right, value);
                    IsDirty = true;
                    OnPropertyChanged("Right");
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets color of <see cref="BorderSegmentEnum.Top"/>.
        /// </summary>
        [LDescription("StyleBorderColorTopDesc")]
        [LDisplayName("StyleBorderColorTop")]
        [DefaultValue(typeof(ReportColor), "")]
        [SortIndex(4)]
        public ReportColor Top
        {
            get
            {
                // Top reads slot 1.
                return m_segments[1];
            }

            set
            {
                if (Object.Equals(Top, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(
                    UndoPolicy,
                    Strings.StyleBorderColorSegmentValueSet,
                    this,
                    "Top",
                    Top))
                {
                    this.SetSegment(BorderSegmentEnum.Top, value);
                    IsDirty = true;
                    OnPropertyChanged("Top");
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets color of <see cref="BorderSegmentEnum.Bottom"/>.
        /// </summary>
        [LDescription("StyleBorderColorBottomDesc")]
        [LDisplayName("StyleBorderColorBottom")]
        [DefaultValue(typeof(ReportColor), "")]
        [SortIndex(5)]
        public ReportColor Bottom
        {
            get
            {
                // Bottom reads slot 3.
                return m_segments[3];
            }

            set
            {
                if (Object.Equals(Bottom, value))
                {
                    return;
                }

                using (Transaction transaction = PropertyCommand<ReportColor>.CreateTransaction(
                    UndoPolicy,
                    Strings.StyleBorderColorSegmentValueSet,
                    this,
                    "Bottom",
                    Bottom))
                {
                    this.SetSegment(BorderSegmentEnum.Bottom, value);
                    IsDirty = true;
                    OnPropertyChanged("Bottom");
                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the raw slot mask so the converter can tell whether any side is set apart from
        /// the default.
        /// </summary>
        internal Int32 Specified
        {
            get
            {
                return m_specified;
            }
        }

        /// <summary>
        /// Gets value which indicates that at least one segment of the border was set.
        /// </summary>
        [Browsable(false)]
        public Boolean IsOverridden
        {
            get
            {
                // True when the default differs from the layout default, or when any side slot
                // holds an RGB color or an expression. Sides are checked through
                // CheckSerializeSegment, not through the mask.
                return ((Default != ReportLayoutConstants.DefaultBorderColor)
                        || CheckSerializeSegment(BorderSegmentEnum.Bottom)
                        || CheckSerializeSegment(BorderSegmentEnum.Top)
                        || CheckSerializeSegment(BorderSegmentEnum.Right)
                        || CheckSerializeSegment(BorderSegmentEnum.Left));

            }
        }

        private void OnPropertyChanged(String propertyName)
        {
            // With no owner the change is not reported anywhere.
            if (Owner != null)
            {
                Owner.OnPropertiesRefreshNeeded(propertyName);
            }
        }

        #endregion Property Members

        #region Serialization

        private void RegisterXmlSerializableMembers()
        {
            // Members are registered in the order Default, Bottom, Top, Left, Right. Default is
            // written only when it differs from ReportLayoutConstants.DefaultBorderColor. Each
            // reader assigns through its property setter, so loading goes through the same
            // transaction, dirty and refresh steps as an edit.
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
                "Default",
                () => Default,
                (reader) =>
                    {
                        Default = reader.DeserializeXmlSerializableMember<ReportColor>();
                    },
                (value) => value != ReportLayoutConstants.DefaultBorderColor));
            // Each side is written only when CheckSerializeSegment finds a color or expression in
            // its slot; the predicate ignores the value passed to it.
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
                "Bottom",
                () => Bottom,
                (reader) =>
                    {
                        Bottom = reader.DeserializeXmlSerializableMember<ReportColor>();
                    },
                (c) => CheckSerializeSegment(BorderSegmentEnum.Bottom)));
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
                "Top",
                () => Top,
                (reader) =>
                    {
                        Top = reader.DeserializeXmlSerializableMember<ReportColor>();
                    },
                (c) => CheckSerializeSegment(BorderSegmentEnum.Top)));
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
                "Left",
                () => Left,
                (reader) =>
                    {
                        Left = reader.DeserializeXmlSerializableMember<ReportColor>();
                    },
                (c) => CheckSerializeSegment(BorderSegmentEnum.Left)));
            RegisterXmlSerializableMember(new ConditionalXmlSerializableMemberDescriptor<ReportColor>(
                "Right",
                () => Right,
                (reader) =>
                    {
                        Right = reader.DeserializeXmlSerializableMember<ReportColor>();
                    },
                (c) => CheckSerializeSegment(BorderSegmentEnum.Right)));
        }

        private Boolean CheckSerializeSegment(BorderSegmentEnum segment)
        {
            Int32 idx = (Int32)segment;
            // A slot counts as set when its RGB color is not Color.Empty or it carries a non-empty
            // expression. Both tests read the slot directly rather than the mask.
            if ((m_segments[idx].ColorRgb != Color.Empty) || (!String.IsNullOrEmpty(m_segments[idx].ColorExpression)))
            {
                return true;
            }

            return false;
        }

        #endregion Serialization
    }
}
