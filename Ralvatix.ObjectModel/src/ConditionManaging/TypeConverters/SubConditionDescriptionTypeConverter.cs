/*
 * Converts strings to SubConditionSeverity and SubConditionEventCategory values for property
 * editing. Both converters accept only strings and fall back to the base converter for null, which
 * throws NotSupportedException. Text that is not a valid number becomes a named value.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.ObjectModel.ConditionManaging.TypeConverters
{
    internal sealed class SubConditionSeverityTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(String));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(String));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string strValue = value as string;
            if (strValue != null)
            {
                int valueId;
                if (Int32.TryParse(strValue, out valueId))
                {
                    // Plain numbers must lie in 1..1000. "500" gives severity 500, while "0" or
                    // "1001" throws ArgumentException instead of falling back to text.
                    if (valueId >= 1 && valueId <= 1000)
                    {
                        return new SubConditionSeverity(valueId, true);
                    }
                    else
                    {
                        throw new ArgumentException(string.Format(Resources.Strings.SeverityOutOfRange, valueId, 1, 1000));
                    }
                }
                else if ((strValue.Length > 0) && (strValue[0] == (char)0x2116) && Int32.TryParse(strValue.Substring(1), out valueId) && valueId > -1)
                {
                    // Reached when the text is a specific marker character followed by a
                    // non-negative integer. This form is not range-checked and creates the
                    // severity with false as its second argument.
                    return new SubConditionSeverity(valueId, false);
                }
                else
                {
                    // Anything else, including the empty string, becomes a named severity.
                    return new SubConditionSeverity(strValue);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
    internal sealed class SubConditionEventCategoryTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(String));
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(String));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string strValue = value as string;
            if (strValue != null)
            {
                // Non-negative integers give an id-based category; "-3", "abc" or an empty string
                // give a named one.
                Int32 valueId;
                if (Int32.TryParse(strValue, out valueId) && (valueId > -1))
                {
                    return new SubConditionEventCategory(valueId);
                }
                else
                {
                    return new SubConditionEventCategory(strValue);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
