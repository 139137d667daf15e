/*
 * Picks a typed reader for an AttributeValue based on the generic type requested. Supported
 * primitives, string and DateTime get a delegate to the matching typed property. Every other type,
 * including enums, nullable types and unsigned integers, falls back to a cast of AsObject.
 */
using System;

namespace Ralvatix.Tools
{
    /// <summary>
    /// Обертка для методов доступа к значениям атрибутов.
    /// </summary>
    public static class AttributeValueAccessors
    {
        public static AttributeValueAccessor<T> GetValueAccessor<T>()
        {
            // Enums report the TypeCode of their underlying integer, so they are sent to the
            // default case; the integer accessor's generic type would differ from T.
            switch (typeof(T).IsEnum ? TypeCode.Object : Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte:
                    // C# forbids a direct cast from AttributeValueAccessor<byte> to
                    // AttributeValueAccessor<T>, so the delegate is boxed to object first. The
                    // runtime cast succeeds because T is byte in this branch. For example,
                    // GetValueAccessor<int>() lands on Int32 and returns a delegate that reads
                    // value.AsInt32.
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<byte>(ByteValueAccessor);
                case TypeCode.Int16:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<Int16>(Int16ValueAccessor);
                case TypeCode.Int32:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<Int32>(Int32ValueAccessor);
                case TypeCode.Int64:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<Int64>(Int64ValueAccessor);
                case TypeCode.Single:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<Single>(SingleValueAccessor);
                case TypeCode.Double:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<Double>(DoubleValueAccessor);
                case TypeCode.Decimal:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<Decimal>(DecimalValueAccessor);
                case TypeCode.Boolean:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<Boolean>(BooleanValueAccessor);
                case TypeCode.String:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<String>(StringValueAccessor);
                case TypeCode.DateTime:
                    return (AttributeValueAccessor<T>)(object)new AttributeValueAccessor<DateTime>(DateTimeValueAccessor);
                default:
                    // Also reached for SByte, UInt16, UInt32, UInt64, Char and any Object code,
                    // since those cases are not listed above.
                    return new AttributeValueAccessor<T>(DefaultValueAccessor<T>);
            }
        }

        private static Byte ByteValueAccessor(ref AttributeValue value)
        {
            return value.AsByte;
        }

        private static Int16 Int16ValueAccessor(ref AttributeValue value)
        {
            return value.AsInt16;
        }

        private static Int32 Int32ValueAccessor(ref AttributeValue value)
        {
            return value.AsInt32;
        }

        private static Int64 Int64ValueAccessor(ref AttributeValue value)
        {
            return value.AsInt64;
        }

        private static Single SingleValueAccessor(ref AttributeValue value)
        {
            return value.AsSingle;
        }

        private static Double DoubleValueAccessor(ref AttributeValue value)
        {
            return value.AsDouble;
        }

        private static Boolean BooleanValueAccessor(ref AttributeValue value)
        {
            return value.AsBoolean;
        }

        private static Decimal DecimalValueAccessor(ref AttributeValue value)
        {
            return value.AsDecimal;
        }

        private static DateTime DateTimeValueAccessor(ref AttributeValue value)
        {
            return value.AsDateTime;
        }

        private static String StringValueAccessor(ref AttributeValue value)
        {
            return value.AsString;
        }

        /// <summary>
        /// The cast throws InvalidCastException when AsObject holds an incompatible type. It also
        /// fails for a value-type T when AsObject is null.
        /// </summary>
        private static T DefaultValueAccessor<T>(ref AttributeValue value)
        {
            return (T)value.AsObject;
        }

    }
}
