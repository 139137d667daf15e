/*
 * Property-grid converters that show bools, colours and enum values as localized text and parse
 * that text back. Each one tries its localized form first and hands anything else to the stock
 * converter it extends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.TypeConverters
{
    /// <summary>
    /// Shows a bool as the localized "Yes" or "No".
    /// </summary>
    public class LBooleanConverter : BooleanConverter
    {
        public static string ToString(bool value)
        {
            return value ? Strings.ButtonYes : Strings.ButtonNo;
        }

        /// <summary>
        /// Localized words are compared exactly; any other text goes to bool.Parse, so "True" or
        /// "false" still parse and anything else throws FormatException.
        /// </summary>
        public static bool FromString(string value)
        {
            if (value == Strings.ButtonYes)
                return true;
            if (value == Strings.ButtonNo)
                return false;
            return bool.Parse(value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is bool && destinationType == typeof(string))
                return ToString((bool)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            // The text is trimmed so that padding typed in the grid still matches the exact
            // comparisons in FromString.
            if (text != null)
                return FromString(text.Trim());
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Shows a known colour by its localized name where the resources hold one.
    /// </summary>
    public class LColorConverter : ColorConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is Color && destinationType == typeof(string))
            {
                var color = (Color)value;
                // Only named colours have a resource key; a colour built from ARGB values, or a
                // named one without a resource entry, gets the base converter's text.
                if (color.IsNamedColor)
                {
                    string name = LR.GetString(color.Name);
                    if (name != null)
                        return name;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                // Every KnownColor is tried in declaration order, and the first whose localized
                // name equals the trimmed text wins; unmatched text reaches the base converter,
                // which parses English names and numeric forms.
                foreach (KnownColor known in Enum.GetValues(typeof(KnownColor)))
                {
                    if (text.Trim() == LR.GetString(known.ToString()))
                        return Color.FromKnownColor(known);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// Shows enum values by their display names (<see cref="TypeUtilities.GetEnumValueDisplayName"/>).
    /// </summary>
    public class LEnumTypeConverter : EnumConverter
    {
        public LEnumTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The instance check sends values of other types, such as a plain integer, to the base
            // converter.
            if (value != null && destinationType == typeof(string) && EnumType.IsInstanceOfType(value))
                return TypeUtilities.GetEnumValueDisplayName(value, EnumType);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (!string.IsNullOrEmpty(text))
            {
                // A null result means no display name matched, and the base converter then tries
                // the enum member names.
                object result = TypeUtilities.GetEnumValueByDisplayName(text, EnumType);
                if (result != null)
                    return result;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
