/*
 * Converts pen limit binding types to and from their localized display strings in the Strings
 * resources, for TypeDescriptor-based consumers. ConvertTo maps each of the three enum members to
 * its own resource string and anything else to Strings.None. ConvertFrom reverses the mapping by
 * exact string comparison, with None as the fallback for any text that matches neither the
 * Constant nor the CurrentValue string. The Attribute member is shown with the CurrentValue text,
 * so both directions must change together.
 */
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.TypeConverters
{
    internal class PenLimitBindingTypeConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string))
            {
                // A value that is not a binding type still gets the generic None text when a
                // string is requested, rather than going to the base converter.
                if (!(value is PenLimitBindingType))
                {
                    return Strings.None;
                }

                var valueType = (PenLimitBindingType)value;
                string resultString = null;
                switch (valueType)
                {
                    case PenLimitBindingType.None:
                        {
                            resultString = Strings.PenLimitBindingType_None;
                        }
                        break;
                    case PenLimitBindingType.Constant:
                        {
                            resultString = Strings.PenLimitBindingType_Constant;
                        }
                        break;
                    case PenLimitBindingType.Attribute:
                        {
                            resultString = Strings.PenLimitBindingType_CurrentValue;
                        }
                        break;
                    // Values outside the three named members, such as an integer cast to the enum,
                    // also show the generic None text rather than the binding-specific None text.
                    default:
                        {
                            resultString = Strings.None;
                        }
                        break;
                }

                return resultString;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) ||
                base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Only exact string instances are handled here; every other source type goes to the
            // base converter.
            if (value.GetType() == typeof(string))
            {
                var valueString = (string)value;

                PenLimitBindingType resultValue;
                // String.Equals is ordinal and case-sensitive, so the text must match the resource
                // text exactly; the PenLimitBindingType_None text and any unknown text both fall
                // to the else branch.
                if (valueString.Equals(Strings.PenLimitBindingType_Constant))
                {
                    resultValue = PenLimitBindingType.Constant;
                }
                else if (valueString.Equals(Strings.PenLimitBindingType_CurrentValue))
                {
                    resultValue = PenLimitBindingType.Attribute;
                }
                else
                {
                    resultValue = PenLimitBindingType.None;
                }

                return resultValue;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
