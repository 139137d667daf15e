using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using System.Globalization;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Design
{
	/// <summary>
	/// Конвертер для задания параметров отображения предела в свойствах примитива.
	/// </summary>
	internal class PenLimitBindingInfoConverter: TypeConverter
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
			// Every request for a string is handled here, even for objects that are not a
			// PenLimitBindingInfo; those get the "none" text.
			if(destinationType == typeof(string))
			{
				PenLimitBindingInfo bindingPropertiesSet = value as PenLimitBindingInfo;
				if(bindingPropertiesSet == null)
				{
					return Strings.toStringNone;
				}

				switch(bindingPropertiesSet.BindingType)
				{
					// None and Attribute leave the collapsed row empty. Only a constant binding
					// has a value to show there.
					case PenLimitBindingType.None:
						return string.Empty;

					// The constant is formatted with the current locale, not with the culture
					// argument.
					case PenLimitBindingType.Constant:
						//задание значения через константу
						return bindingPropertiesSet.BindingToConstant.Value.AsStringCurrentLocale;

					case PenLimitBindingType.Attribute:
						//привязка к атрибуту
						return string.Empty;

					default:
						return string.Empty;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		#endregion
	}
}
