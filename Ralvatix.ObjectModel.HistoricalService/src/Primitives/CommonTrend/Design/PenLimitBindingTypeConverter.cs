using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;

using System.Globalization;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Design
{
	/// <summary>
	/// Конвертер для задания способа получения значения предела в свойствах примитива.
	/// </summary>
	internal class PenLimitBindingTypeConverter: TypeConverter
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
			// The display texts here must match the comparisons in ConvertFrom exactly, or a
			// choice made in the grid will not map back to the same binding type.
			if(destinationType == typeof(string))
			{
				if(!(value is PenLimitBindingType))
				{
					return Strings.toStringNone;
				}

				PenLimitBindingType type = (PenLimitBindingType)value;
				switch(type)
				{
					case PenLimitBindingType.None:
						return Strings.PenLimitBindingType_None;

					case PenLimitBindingType.Constant:
						//задание значения через константу
						return Strings.PenLimitBindingType_Constant;

					// Attribute is shown with the "current value" text, and ConvertFrom maps that
					// same text back to Attribute.
					case PenLimitBindingType.Attribute:
						//привязка к атрибуту
						return Strings.PenLimitBindingType_CurrentValue;

					default:
						return Strings.toStringNone;
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Определяет, возможно ли конвертировать значение из строки.
		/// </summary>
		/// <param name="context">Контекст форматирования.</param>
		/// <param name="sourceType">Тип, из которого происходит конвертирование.</param>
		/// <returns>true если происходит конвертирование из строки, иначе false.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Accepting strings lets the grid send the edited text back through ConvertFrom.
			if(sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Конвертирует значение из строки.
		/// </summary>
		/// <param name="context">Контекст форматирования.</param>
		/// <param name="culture">Культура перечисления.</param>
		/// <param name="value">Конвертируемое значение.</param>
		/// <returns>Конвертированное значение.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}
			if(value.GetType() == typeof(string))
			{
				string stringValue = (string)value;

				// string.Equals is an ordinal, case-sensitive comparison against the resource
				// strings of the current UI language, so text in another language or another case
				// does not match.
				if(stringValue.Equals(Strings.PenLimitBindingType_Constant))
				{
					return PenLimitBindingType.Constant;
				}
				if(stringValue.Equals(Strings.PenLimitBindingType_CurrentValue))
				{
					return PenLimitBindingType.Attribute;
				}
				// Any other string becomes None instead of raising an error, including the None
				// text itself and an empty string.
				return PenLimitBindingType.None;
			}
			return base.ConvertFrom(context, culture, value);
		}

		#endregion
	}
}
