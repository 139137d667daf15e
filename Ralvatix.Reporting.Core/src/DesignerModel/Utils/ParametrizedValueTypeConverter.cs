/*
 * Turns text or plain T values into ParametrizeableValue<T> and back for property grids. Text that
 * is empty or starts with '=' is kept as an expression, and other text is parsed by one value
 * converter picked per instance. The drop-down values come from that converter but are never
 * exclusive, so the user can still type an expression. The Dimension subclass turns the list off.
 */
#region using directives

using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.TypeConverters;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Converts a ParametrizeableValue of T from and to text: a value of T through T's converter
	/// (localized names for enums), any other text starting with '=' as an expression.
	/// </summary>
	internal class ParametrizedValueTypeConverter<T> : TypeConverter where T : struct
	{
		/// <summary>
		/// Enums use LEnumTypeConverter for localized names; every other T uses the converter that
		/// TypeDescriptor has registered for it.
		/// </summary>
		private readonly TypeConverter m_valueConverter = typeof(T).IsEnum
			? new LEnumTypeConverter(typeof(T))
			: TypeDescriptor.GetConverter(typeof(T));

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || sourceType == typeof(T);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || destinationType == typeof(T);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string stringValue = value as string;
			if (stringValue != null)
			{
				// Empty text is never parsed as T. It goes to the string constructor, the same as
				// an expression.
				if (stringValue.Length == 0 || stringValue[0] == '=')
				{
					return new ParametrizeableValue<T>(stringValue);
				}
				// For example, "True" with T = bool is parsed to true and wrapped as a plain
				// value.
				return new ParametrizeableValue<T>((T)m_valueConverter.ConvertFrom(context, culture, stringValue));
			}
			if (value is T)
			{
				return new ParametrizeableValue<T>((T)value);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is ParametrizeableValue<T>)
			{
				var parametrized = (ParametrizeableValue<T>)value;
				if (parametrized.IsExpression)
				{
					// An expression converts only to text; asking for T falls through to the base
					// converter.
					return destinationType == typeof(string) ? parametrized.Expression : base.ConvertTo(context, culture, value, destinationType);
				}
				// A plain value is unwrapped to its T, so the branch below can return it or format
				// it.
				value = parametrized.Value.Value;
			}
			if (value is T)
			{
				return destinationType == typeof(T) ? value : m_valueConverter.ConvertTo(context, culture, value, destinationType);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return m_valueConverter.GetStandardValuesSupported(context);
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return m_valueConverter.GetStandardValues(context);
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// The list is not exclusive, so typed values are accepted alongside the listed ones.
			return false;
		}
	}

	/// <summary>
	/// A boolean that may be an expression (e.g. Hidden).
	/// </summary>
	internal class ParametrizedBooleanTypeConverter : ParametrizedValueTypeConverter<bool>
	{
	}

	/// <summary>
	/// A Dimension that may be an expression (sizes, paddings).
	/// </summary>
	internal class ParametrizedDimensionTypeConverter : ParametrizedValueTypeConverter<Dimension>
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// No drop-down list is offered for Dimension values.
			return false;
		}
	}
}
