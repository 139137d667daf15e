/*
 * Turns a LimitType into its localized display name from the Strings resources, for property grids
 * or other TypeDescriptor consumers. Any other conversion falls through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.TypeConverters
{
    public class LimitTypeConverter : TypeConverter
    {

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Both null checks run before the type test, so a null value throws even when the
            // destination is not string.
            if (value == null)
                throw new ArgumentNullException("value");
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");

            if (value is LimitType && destinationType == typeof(string))
            {
                var limitType = (LimitType)value;
                switch (limitType)
                {
                    case LimitType.HighScaleLimit: return Strings.Property_Limit_HighScaleLimit;
                    case LimitType.HighAlarmLimit: return Strings.Property_Limit_HighAlarmLimit;
                    case LimitType.HighWarningLimit: return Strings.Property_Limit_HighWarningLimit;
                    case LimitType.LowWarningLimit: return Strings.Property_Limit_LowWarningLimit;
                    case LimitType.LowAlarmLimit: return Strings.Property_Limit_LowAlarmLimit;
                    case LimitType.LowScaleLimit: return Strings.Property_Limit_LowScaleLimit;
                    // A value with no named case, such as a number cast to LimitType, shows as
                    // Strings.None instead of failing.
                    default: return Strings.None;
                }

            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
