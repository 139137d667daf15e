/*
 * Gives the property-grid text for a pen limit binding. A constant binding shows its constant in
 * current-locale form, and every other binding kind shows an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.TypeConverters
{
    internal class PenLimitBindingInfoConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");

            if (destinationType == typeof(string))
            {
                var bindingInfo = value as PenLimitBindingInfo;
                // With a string destination, a value that is not a PenLimitBindingInfo shows
                // Strings.None instead of reaching the base converter.
                if (bindingInfo == null)
                    return Strings.None;

                switch (bindingInfo.BindingType)
                {
                    case PenLimitBindingType.None: return String.Empty;
                    // The text comes from AsStringCurrentLocale, so the culture argument does not
                    // affect it.
                    case PenLimitBindingType.Constant: return bindingInfo.BindingToConstant.Value.AsStringCurrentLocale;
                    case PenLimitBindingType.Attribute: return String.Empty;
                    default: return String.Empty;
                }

            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
