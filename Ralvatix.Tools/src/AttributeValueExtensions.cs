using System;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Методы расширения класса <see cref="AttributeValue"/> и <see cref="AttributeValue.TypeCode"/>
	/// </summary>
	public static class AttributeValueExtensions
	{
		/// <summary>
		/// Определяет, является ли тип <see cref="AttributeValue.TypeCode"/> числовым типом значений <see cref="AttributeValue"/>.
		/// </summary>
		/// <param name="type">Тип.</param>
		/// <returns>
		/// Значение <see langword="true"/>, если тип является числовым; в противном случае — значение <see langword="false"/>.
		/// </returns>
		public static Boolean IsNumeric(this AttributeValue.TypeCode type)
		{
			// Boolean, DateTime, String and Object count as non-numeric, even when an Object value
			// happens to hold a number.
			return type == AttributeValue.TypeCode.Single ||
				type == AttributeValue.TypeCode.Int64 ||
				type == AttributeValue.TypeCode.Int32 ||
				type == AttributeValue.TypeCode.Int16 ||
				type == AttributeValue.TypeCode.Double ||
				type == AttributeValue.TypeCode.Decimal ||
				type == AttributeValue.TypeCode.Byte;
		}
		/// <summary>
		/// Determines whether the type of the <paramref name="value"/> is numeric. Thiis method can't not distinguish 
		/// <see cref="AttributeValue.TypeCode.Single"/> and <see cref="AttributeValue.TypeCode.Double"/> or
		/// <see cref="AttributeValue.TypeCode.Int16"/> and <see cref="AttributeValue.TypeCode.Int32"/> data types.
		/// </summary>
		/// <param name="value">The value to determine a type.</param>
		/// <returns><see langword="True"/> value is numeric, <see langword="false"/> - otherwise.</returns>
		public static Boolean IsNumeric(this AttributeValue value)
		{
			Utilities.Constraints.ParameterNotNull(value, "value");
			// Only the declared ValueType is checked, never the stored content, so this always
			// agrees with the TypeCode overload above.
			return value.ValueType.IsNumeric();
		}
	}
}
