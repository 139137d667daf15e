/*
 * Property-grid converter that turns a LimitType value into a localized description for the
 * trend's Limits property. Each of the six high and low scale, alarm and warning limits maps to
 * its own resource string. Any other LimitType value maps to the "none" string. All other values
 * and destination types go to the base TypeConverter.
 */
#region using

using System;
using System.ComponentModel;
using System.Globalization;

using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Resources;

#endregion

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Design.TypeConverters
{
    /// <summary>
    /// Конвертер для отображения описания типа предела в свойстве Limits окна свойств тренда
    /// </summary>
    public class LimitTypeDescriptionConverter : TypeConverter
    {
        #region TypeConverter overrides

        #region ConvertTo override

        /// <summary>
        /// Преобразует тип предела в его описание в окне свойств
        /// </summary>
        /// <param name="context">Контекст окна свойств</param>
        /// <param name="culture">Региональные настройки</param>
        /// <param name="value">Тип предела</param>
        /// <param name="destinationType">string</param>
        /// <returns>Описание типа предела</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value or destination type is rejected here, before the base converter sees
            // it.
            if (value == null) throw new ArgumentNullException("value");
            if (destinationType == null) throw new ArgumentNullException("destinationType");

            // Only a LimitType converted to string is handled here. For example,
            // LimitType.LowAlarmLimit converted to string returns
            // Strings.Description_Limit_LowAlarmLimit.
            if ((value is LimitType) && (destinationType == typeof(string)))
            {
                LimitType limitType = (LimitType)value;
                string val;

                switch (limitType)
                {
                    case LimitType.HighScaleLimit:
                        val = Strings.Description_Limit_HighScaleLimit;
                        break;
                    case LimitType.HighAlarmLimit:
                        val = Strings.Description_Limit_HighAlarmLimit;
                        break;
                    case LimitType.HighWarningLimit:
                        val = Strings.Description_Limit_HighWarningLimit;
                        break;
                    case LimitType.LowWarningLimit:
                        val = Strings.Description_Limit_LowWarningLimit;
                        break;
                    case LimitType.LowAlarmLimit:
                        val = Strings.Description_Limit_LowAlarmLimit;
                        break;
                    case LimitType.LowScaleLimit:
                        val = Strings.Description_Limit_LowScaleLimit;
                        break;
                    // This branch is reached by LimitType members not listed above, or by integers
                    // cast to LimitType that lie outside the enum. These show the "none"
                    // description instead of throwing.
                    default:
                        val = Strings.toStringNone;
                        break;
                }

                return val;
            }

            // Any other pair, such as a LimitType converted to a type other than string, falls
            // back to the default conversion.
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion 

        #endregion
    }
}
