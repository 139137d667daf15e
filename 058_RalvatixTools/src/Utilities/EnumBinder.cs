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

        public Enum Value { get; private set; }

        public string DisplayValue { get; private set; }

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
    }
}
