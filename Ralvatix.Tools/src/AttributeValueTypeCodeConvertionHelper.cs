/*
 * Decides whether a value of one AttributeValue type code may be converted to another, keyed on
 * the target code. Every target listed in the switch accepts its own code plus a fixed set of
 * source codes. Object accepts any source. A target code that the switch does not list rejects
 * every source. The method keeps no state and is a pure lookup.
 */
using System;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Мета-программный помощник для определения возможности преобразования одного типа в другой.
	/// </summary>
	public static class AttributeValueTypeCodeConvertionHelper
	{
		/// <summary>
		/// Проверяет, можно ли данные типа <see cref="AttributeValue.TypeCode"/> <paramref name="fromType"/> преобразовать в тип <paramref name="toType"/>.
		/// </summary>
		/// <param name="fromType">Тип источника.</param>
		/// <param name="toType">Целевой тип преобразования.</param>
		/// <returns><b>True</b> - если данные исходного типа можно преобразовать в целевой тип, в противном случае <b>false</b>.</returns>
		public static Boolean CanConvertType(AttributeValue.TypeCode fromType, AttributeValue.TypeCode toType)
		{

			// Among the integer targets, the accepted sources grow with the target's width. For
			// example, Byte is accepted by Int16, Int32, Int64, Decimal, Single and Double, but
			// Byte itself accepts only Byte.
			switch (toType)
			{
				case AttributeValue.TypeCode.Byte:
					return fromType == AttributeValue.TypeCode.Byte;
				case AttributeValue.TypeCode.Int16:
					return fromType == AttributeValue.TypeCode.Int16 ||
						   fromType == AttributeValue.TypeCode.Byte; 
				case AttributeValue.TypeCode.Int32:
					return fromType == AttributeValue.TypeCode.Int32 ||
						   fromType == AttributeValue.TypeCode.Int16 ||
						   fromType == AttributeValue.TypeCode.Byte;
				case AttributeValue.TypeCode.Int64:
					return fromType == AttributeValue.TypeCode.Int64 ||
						   fromType == AttributeValue.TypeCode.Int32 ||
						   fromType == AttributeValue.TypeCode.Int16 ||
						   fromType == AttributeValue.TypeCode.Byte;
				// Single accepts Byte and Int16 but not Int32 or Int64. So CanConvertType(Int32,
				// Single) is false, while CanConvertType(Int32, Double) is true.
				case AttributeValue.TypeCode.Single:
					return fromType == AttributeValue.TypeCode.Single ||
						   fromType == AttributeValue.TypeCode.Int16 ||
						   fromType == AttributeValue.TypeCode.Byte;
				case AttributeValue.TypeCode.Double:
					return fromType == AttributeValue.TypeCode.Double ||
						   fromType == AttributeValue.TypeCode.Single ||
						   fromType == AttributeValue.TypeCode.Int32 ||
						   fromType == AttributeValue.TypeCode.Int16 ||
						   fromType == AttributeValue.TypeCode.Byte;
				case AttributeValue.TypeCode.Boolean:
					return fromType == AttributeValue.TypeCode.Boolean;
				// Decimal accepts every integer code, including Int64, but no floating code, so
				// CanConvertType(Single, Decimal) returns false.
				case AttributeValue.TypeCode.Decimal:
					return fromType == AttributeValue.TypeCode.Decimal ||
						   fromType == AttributeValue.TypeCode.Int64 ||
						   fromType == AttributeValue.TypeCode.Int32 ||
						   fromType == AttributeValue.TypeCode.Int16 ||
						   fromType == AttributeValue.TypeCode.Byte;
				// DateTime and String accept each other in both directions, and no numeric or
				// Boolean source reaches either of them.
				case AttributeValue.TypeCode.DateTime:
					return fromType == AttributeValue.TypeCode.DateTime ||
						   fromType == AttributeValue.TypeCode.String;
				case AttributeValue.TypeCode.String:
					return fromType == AttributeValue.TypeCode.String || fromType == AttributeValue.TypeCode.DateTime;
				// Object accepts every source, even codes that would fall into the default branch
				// as targets.
				case AttributeValue.TypeCode.Object:
					return true;
				// Any target code not listed above returns false whatever the source is.
				default:
					return false;
			}
		}
	}
}
