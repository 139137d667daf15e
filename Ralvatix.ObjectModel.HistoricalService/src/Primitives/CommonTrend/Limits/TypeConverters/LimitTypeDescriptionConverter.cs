/*
 * Works like LimitTypeConverter but maps each LimitType to its localized description text from the
 * Description_Limit resources instead of its name. Conversions other than LimitType to string go
 * to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits.TypeConverters
{
    public class LimitTypeDescriptionConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (destinationType == null)
                throw new ArgumentNullException("destinationType");

            if (value is LimitType && destinationType == typeof(string))
            {
                var limitType = (LimitType)value;
                switch (limitType)
                {
                    case LimitType.HighScaleLimit: return Strings.Description_Limit_HighScaleLimit;
                    case LimitType.HighAlarmLimit: return Strings.Description_Limit_HighAlarmLimit;
                    case LimitType.HighWarningLimit: return Strings.Description_Limit_HighWarningLimit;
                    case LimitType.LowWarningLimit: return Strings.Description_Limit_LowWarningLimit;
                    case LimitType.LowAlarmLimit: return Strings.Description_Limit_LowAlarmLimit;
                    case LimitType.LowScaleLimit: return Strings.Description_Limit_LowScaleLimit;
                    // Any LimitType value with no case here, for example a number cast to the
                    // enum, yields Strings.None rather than an exception.
                    default: return Strings.None;
                }

            }
            // Values that are not LimitType, and destinations other than string, reach the base
            // TypeConverter. It generally uses ToString for a string destination and throws
            // NotSupportedException otherwise.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
