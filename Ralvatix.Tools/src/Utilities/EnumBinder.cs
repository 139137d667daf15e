using System;
using System.Collections;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// An enum value with its display name, for binding lists (ValueMember "Value", DisplayMember
    /// "DisplayValue").
    /// </summary>
    public class EnumBinder
    {
        public EnumBinder(Enum value, string displayValue)
        {
            Value = value;
            DisplayValue = displayValue;
        }

        /// <summary>
        /// A binder with the value's display name; equal to any binder of the same value, so a
        /// combo box selects it among the items of GetCollection.
        /// </summary>
        public EnumBinder(Enum value)
            : this(value, TypeUtilities.GetEnumValueDisplayName(value, value.GetType()))
        {
        }

        public Enum Value { get; private set; }

        public string DisplayValue { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as EnumBinder;
            return other != null && Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return Value == null ? 0 : Value.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayValue;
        }

        /// <summary>
        /// One binder for each value of the enum, in declaration order.
        /// </summary>
        public static ArrayList GetCollection(Type enumType)
        {
            var result = new ArrayList();
            foreach (object value in Enum.GetValues(enumType))
                result.Add(new EnumBinder((Enum)value, TypeUtilities.GetEnumValueDisplayName(value, enumType)));
            return result;
        }

        /// <summary>
        /// One binder for each value of <typeparamref name="T"/>, in declaration order.
        /// </summary>
        public static System.Collections.Generic.List<EnumBinder> GetEnumBinders<T>() where T : struct
        {
            var result = new System.Collections.Generic.List<EnumBinder>();
            foreach (EnumBinder binder in GetCollection(typeof(T)))
                result.Add(binder);
            return result;
        }
    }
}
