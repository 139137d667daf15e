using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.TypeConverters
{
    /// <summary>
    /// A class to register and supply all 
    /// <see cref="T:System.ComponentModel.TypeConverter"/> objects.
    /// </summary>
    public static class TypeConverters
    {
        /// <summary>
        /// Gets the <see cref="T:System.ComponentModel.TypeConverter"/>
        /// for the specified <see cref="T:System.Type"/>.
        /// </summary>
        public static TypeConverter GetTypeConverter(Type type)
        {
            TypeConverter converter;

            // Returns null for an unregistered type instead of throwing.
            if (s_typeConverters.TryGetValue(type, out converter)) return converter;
            return null;
        }

        /// <summary>
        /// Registers the specified TypeConverter for the specified
        /// type.
        /// </summary>
        /// <param name="type">The type this TypeConverter will be associated with</param>
        /// <param name="converter">The type converter for the specified type</param>
        public static void RegisterTypeConverter(
            Type type, TypeConverter converter)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type", Strings.ArgumentNull);
            }

            if (converter == null)
            {
                throw new ArgumentNullException("converter", Strings.ArgumentNull);
            }

            // Registering the same type again replaces the earlier converter.
            s_typeConverters[type] = converter;
        }

        /// <summary>
        /// The dictionary has no locking, so registration should finish before other threads read
        /// from it.
        /// </summary>
        private static readonly IDictionary<Type, TypeConverter> s_typeConverters = new Dictionary<Type, TypeConverter>();
    }
}
