/*
 * Supplies the display text for LimitType values. ConvertTo maps each of the six named limit kinds
 * to its localized resource string, and any other LimitType value to the shared "none" text. A
 * null value or null target type throws ArgumentNullException before any mapping is done. All
 * other requests go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using System.Globalization;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Design
{
	/// <summary>
	/// Конвертер для задания типа предела.
	/// </summary>
	public class LimitTypeConverter: TypeConverter
	{
		#region Public members

		/// <summary>
		/// Конвертирует значение из одного типа в другой.
		/// </summary>
		/// <param name="context">Контекст форматирования.</param>
		/// <param name="culture">Культура перечисления.</param>
		/// <param name="value">Конвертируемое значение.</param>
		/// <param name="destinationType">Тип, в который происходит конвертирование.</param>
		/// <returns>Конвертированное значение.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}
			if(destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			// Only the LimitType-to-string pair is handled here. For example, LowAlarmLimit with a
			// string target returns Strings.Property_Limit_LowAlarmLimit.
			if((value is LimitType) && (destinationType == typeof(string)))
			{
				LimitType type = (LimitType)value;

				switch(type)
				{
					case LimitType.HighScaleLimit:
						return Strings.Property_Limit_HighScaleLimit;

					case LimitType.HighAlarmLimit:
						return Strings.Property_Limit_HighAlarmLimit;

					case LimitType.HighWarningLimit:
						return Strings.Property_Limit_HighWarningLimit;

					case LimitType.LowWarningLimit:
						return Strings.Property_Limit_LowWarningLimit;

					case LimitType.LowAlarmLimit:
						return Strings.Property_Limit_LowAlarmLimit;

					case LimitType.LowScaleLimit:
						return Strings.Property_Limit_LowScaleLimit;

					// An integer cast to LimitType that matches none of the six cases gets the
					// "none" text instead of an exception.
					default:
						return Strings.toStringNone;
				}
			}
			// The base converter returns the value's ToString text for a string target and throws
			// NotSupportedException for other targets.
			return base.ConvertTo(context, culture, value, destinationType);
		}
		#endregion
	}
}
