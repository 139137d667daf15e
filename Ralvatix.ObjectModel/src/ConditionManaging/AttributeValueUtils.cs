namespace Ralvatix.ObjectModel.ConditionManaging
{
	using System;
	using System.Reflection;

	using AttributeValue = Ralvatix.Tools.AttributeValue;

	using Ralvatix.Tools.Utilities;
	using Ralvatix.ObjectModel.TagManaging;

	internal static class AttributeValueUtils
	{
		/// <summary>
		/// Only Byte, Int16, Int32, Int64, Single and Double count as numeric; every other type
		/// code returns false.
		/// </summary>
		public static bool IsNumeric(this AttributeValue.TypeCode type)
		{
			return type == AttributeValue.TypeCode.Byte ||
				type == AttributeValue.TypeCode.Double ||
				type == AttributeValue.TypeCode.Single ||
				type == AttributeValue.TypeCode.Int32 ||
				type == AttributeValue.TypeCode.Int64 ||
				type == AttributeValue.TypeCode.Int16;
		}

		public static bool IsNumeric(this AttributeValue value)
		{
			Constraints.CheckNotNull(value, "value");

			return IsNumeric(value.ValueType);
		}

		/// <summary>
		/// Maps an AlarmCondition public property name to its value type code. The name is resolved
		/// by reflection with case-sensitive matching, and an unknown name yields Undefined.
		/// </summary>
		public static AttributeValue.TypeCode GetPropertyType(string property)
		{
			//	Костыль для определения актуального подусловия
			if (property == "ActiveSubCondition")
				return AttributeValue.TypeCode.Object;

			Type t = typeof(AlarmCondition);
			PropertyInfo pi = t.GetProperty(property);
			if (pi == null)
				return AttributeValue.TypeCode.Undefined;

			return AttributeValue.GetValueTypeAsTypeCode(pi.PropertyType);
		}
	}
}
