using System;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.TypeConverters;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Methods that can be used to help work with type data, such as comparing types, assemblies, etc.
    /// </summary>
    public static class TypeUtilities
    {
        /// <summary>
        /// Gets the enum value display name.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="enumType">Type of the enum.</param>
        /// <returns>The value of <see cref="System.ComponentModel.DisplayNameAttribute"/> on the enum member with the specified value or the converted value of the enum to string</returns>
        /// <remarks>The display name is obtained from a <see cref="System.ComponentModel.DisplayNameAttribute"/> applied to the enum value.</remarks>
        public static string GetEnumValueDisplayName(this object value, Type enumType)
        {

            Constraints.CheckNotNull(value, "value");
            Constraints.CheckNotNull(enumType, "enumType");
            // Enum.GetName returns null when the value matches no declared member, for example a
            // combined flags value, so such values fall back to their plain ToString text.
            string enumName = Enum.GetName(enumType, value);
            if (enumName == null)
            {
                return value.ToString();
            }
            FieldInfo field = enumType.GetField(enumName);
            DisplayNameAttribute nameAttribute =
               (DisplayNameAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayNameAttribute));
            // An attribute with an empty display name counts as missing, so the type converter or
            // ToString result is used instead.
            if (nameAttribute != null && !string.IsNullOrEmpty(nameAttribute.DisplayName))
            {
                return nameAttribute.DisplayName;
            }
            else
            {
                // A converter registered for the enum type wins over plain ToString when no
                // display name is present.
                if (TypeConverters.TypeConverters.GetTypeConverter(enumType) != null)
                {
                    return TypeConverters.TypeConverters.GetTypeConverter(enumType).ConvertToString(value);
                }
                return value.ToString();
            }

        }

        /// <summary>
        /// Gets the enum value description.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="enumType">Type of the enum.</param>
        /// <returns>The value of <see cref="System.ComponentModel.DescriptionAttribute"/> on the enum member with the specified value or the converted value of the enum to string</returns>
        /// <remarks>The description is obtained from a <see cref="System.ComponentModel.DescriptionAttribute"/> applied to the enum value.</remarks>
        public static string GetEnumValueDescription(object value, Type enumType)
        {
            Constraints.CheckNotNull(value, "value");
            Constraints.CheckNotNull(enumType, "enumType");
            // Same lookup as for display names; a value that is no declared member returns its
            // ToString text, not an empty string.
            string enumName = Enum.GetName(enumType, value);
            if (enumName == null)
            {
                return value.ToString();
            }
            FieldInfo field = enumType.GetField(enumName);
            DescriptionAttribute descriptionAttribute =
               (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            if (descriptionAttribute != null && !string.IsNullOrEmpty( descriptionAttribute.Description))
            {
                return descriptionAttribute.Description;
            }
            else
            {
                if( TypeConverters.TypeConverters.GetTypeConverter(enumType) != null )
                {
                    return TypeConverters.TypeConverters.GetTypeConverter(enumType).ConvertToString(value);
                }
                return value.ToString();
            }

            
        }


        /// <summary>
        /// Gets the string representation of custom attribute input enum
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="enumType">Type of the enum.</param>
        /// <returns>The string representation of the attribute of type <typeparamref name="T"/> on the enum member with the specified value, or an empty string if the attribute is missing</returns>
        public static string GetEnumValueCustomString<T>(object value, Type enumType) where T : Attribute
        {
            Constraints.CheckNotNull(value, "value");
            Constraints.CheckNotNull(enumType, "enumType");
            // This repeats the enumType check under the name "attrType"; the attribute type comes
            // from T and needs no check.
            Constraints.CheckNotNull(enumType, "attrType");
            string enumName = Enum.GetName(enumType, value);
            if (enumName == null)
            {
                // Unlike a missing attribute, which yields an empty string, an undeclared value
                // yields its ToString text.
                return value.ToString();
            }
            FieldInfo field = enumType.GetField(enumName);
            T currentAttribute = (T)Attribute.GetCustomAttribute(field, typeof(T));
            if (currentAttribute != null)
            {
                // This returns the attribute's ToString, which is its type name unless T overrides
                // ToString.
                return currentAttribute.ToString();
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Gets the enum display name.
        /// </summary>
        /// <param name="enumType">Type of the enum.</param>
        /// <returns>An array of display names.</returns>
        public static string[] GetEnumDisplayNames(Type enumType)
        {
            Constraints.CheckNotNull(enumType, "enumType");
            List<string> items = new List<string>(10);
            // Names come in the order Enum.GetNames gives them, so the result lines up with
            // GetNames and with GetValues.
            string[] names = Enum.GetNames(enumType);
            foreach (string name in names)
            {
                FieldInfo field = enumType.GetField(name);
                DisplayNameAttribute nameAttribute =
                    (DisplayNameAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayNameAttribute));
                if (nameAttribute != null && !string.IsNullOrEmpty(nameAttribute.DisplayName))
                {
                    items.Add(nameAttribute.DisplayName);
                }
                else
                {
                    items.Add(name);
                }
            }
            return items.ToArray();
        }

        /// <summary>
        /// Gets the enum value by display name.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="enumType">Type of the enum.</param>
        /// <returns></returns>
        public static object GetEnumValueByDisplayName(string value, Type enumType)
        {
            Constraints.CheckNotNullOrEmpty(value, "value");
            Constraints.CheckNotNull(enumType, "enumType");
            // Only the input is trimmed; display names are compared exactly and case-sensitively
            // against the trimmed text.
            value = value.Trim();
            foreach (object enumValue in Enum.GetValues(enumType))
            {
                // The first value whose display name matches wins, so two members sharing a
                // display name always map to the earlier one.
                if (value == TypeUtilities.GetEnumValueDisplayName(enumValue, enumType))
                {
                    return enumValue;
                }
            }
            // Null means no match; callers must check before unboxing the result.
            return null;
        }

        /// <summary>
        /// Gets the type of the with member.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns></returns>
        public static Type GetTypeWithMember(object value, string methodName)
        {
            // A value with a custom type descriptor is returned as its own type without searching
            // members, since its visible members may not match reflection.
            if (!(value is ICustomTypeDescriptor))
            {
                return GetTypeWithMember(value.GetType(), methodName);
            }
            return value.GetType();
        }

        /// <summary>
        /// Gets the type of the with method.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <returns></returns>
        public static Type GetTypeWithMember(Type type, string methodName)
        {
            // The walk stops before System.Object, so members declared only on object are never
            // found and null is returned.
            for (Type checkType = type; checkType != null && checkType != typeof(object); checkType = checkType.BaseType)
            {
                MemberInfo[] memberInfos = checkType.GetMember(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // Public and non-public instance members both count; static members do not.
                if (memberInfos != null && memberInfos.Length > 0)
                    return checkType;
            }
            return null;
        }
       
        /// <summary>
        /// Finds the appropriate type in list.
        /// </summary>
        /// <param name="typeToFind">The type to find.</param>
        /// <param name="list">The list.</param>
        /// <returns></returns>
        public static int FindAppropriateTypeInList(Type typeToFind, IList list)
        {
            Constraints.CheckNotNull(typeToFind, "typeToFind");
            Constraints.CheckNotNull(list, "list");
            // Each level of the hierarchy is tried as an exact match first, then through the
            // interfaces it implements, then the base type is tried.
            Type checkType = typeToFind;
            do
            {
                int inlistIx = list.IndexOf(checkType);
                if (inlistIx == -1)
                {
                    Type[] interfaces = checkType.FindInterfaces(new TypeFilter(CheckInterfaceInList), list);
                    foreach (Type interfaceType in interfaces)
                    {
                        // Only the first interface found is returned; the order of FindInterfaces
                        // decides which one when several are in the list.
                        return list.IndexOf(interfaceType);
                    }
                }
                else
                {
                    return inlistIx;
                }
                checkType = checkType.BaseType;
            } while (checkType != null && checkType != typeof(object));
            return -1;
        }

        /// <summary>
        /// Finds all the appropriate types in list.
        /// </summary>
        /// <param name="typeToFind">The type to find.</param>
        /// <param name="list">The list.</param>
        /// <returns></returns>
		public static IList FindAppropriateTypesInList(Type typeToFind, IList list)
		{
			Constraints.CheckNotNull(typeToFind, "typeToFind");
			Constraints.CheckNotNull(list, "list");
			// Indexes are collected from the most derived type upward, and the same index can
			// appear more than once when a base type implements an interface again.
			IList foundIndexes = new ArrayList(list.Count);

            Type checkType = typeToFind;
            do
            {
                int inlistIx = list.IndexOf(checkType);
                if (inlistIx == -1)
                {
                    Type[] interfaces = checkType.FindInterfaces(new TypeFilter(CheckInterfaceInList), list);
                    foreach (Type interfaceType in interfaces)
                    {
                        foundIndexes.Add(list.IndexOf(interfaceType));
                    }
                }
                else
                {
                    foundIndexes.Add(inlistIx);
                }
                checkType = checkType.BaseType;
            } while (checkType != null && checkType != typeof(object));
            return foundIndexes;
        }


        private static bool CheckInterfaceInList(Type typeToCheck, object filterCriteria)
        {
            IList list = (IList)filterCriteria;
            return (list.IndexOf(typeToCheck) != -1);
        }

        /// <summary>
        /// Finds the appropriate type in map.
        /// </summary>
        /// <param name="typeToFind">The type to find.</param>
        /// <param name="map">The map.</param>
        /// <returns></returns>
		public static DictionaryEntry FindAppropriateTypeInMap(Type typeToFind, IDictionary map)
		{
			Constraints.CheckNotNull(typeToFind, "typeToFind");
			Constraints.CheckNotNull(map, "map");

			Type checkType = typeToFind;
			do
			{
				// A key whose value is null is treated as absent, so a null entry never matches.
				object item = map[checkType];
				if (item == null)
				{
					Type[] interfaces = checkType.FindInterfaces(new TypeFilter(CheckInterfaceInMap), map);
					foreach (Type interfaceType in interfaces)
					{
						return new DictionaryEntry(interfaceType, map[interfaceType]);
					}
				}
				else
				{
					return new DictionaryEntry(checkType, item);
				}
				checkType = checkType.BaseType;
			} while (checkType != null && checkType != typeof(object));
			// When nothing matches, the key is the requested type itself and the value is null.
			return new DictionaryEntry(typeToFind, null);            
        }

        /// <summary>
        /// Finds all appropriate types in map.
        /// </summary>
        /// <param name="typeToFind">The type to find.</param>
        /// <param name="map">The map.</param>
        /// <returns></returns>
		public static IDictionary FindAppropriateTypesInMap(Type typeToFind, IDictionary map)
		{
			Constraints.CheckNotNull(typeToFind, "typeToFind");
			Constraints.CheckNotNull(map, "map");

			Hashtable returnValues = new Hashtable();
			Type checkType = typeToFind;
			do
			{
				object item = map[checkType];
				if (item == null)
				{
					Type[] interfaces = checkType.FindInterfaces(new TypeFilter(CheckInterfaceInMap), map);
					foreach (Type interfaceType in interfaces)
					{
						// The indexer keeps a single entry if an interface was already added at a more
						// derived level, since FindInterfaces also returns inherited interfaces.
						returnValues[interfaceType] = map[interfaceType];
					}
				}
				else
				{
					returnValues.Add(checkType, item);
				}
				checkType = checkType.BaseType;
			} while (checkType != null && checkType != typeof(object));

			return returnValues;
		}


		private static bool CheckInterfaceInMap(Type typeToCheck, object filterCriteria)
		{
			IDictionary map = (IDictionary)filterCriteria;
			// For the generic overload this cast relies on the dictionary also implementing
			// IDictionary, as Dictionary does; the indexer returns null for missing keys.
			return (map[typeToCheck] != null);
		}

		/// <summary>
		/// Finds all elements matching the specified type, or any of its base types, or interfaces.
		/// </summary>
		public static IDictionary<Type, TValue> FindAppropriateTypesInMap<TValue>(Type typeToFind, IDictionary<Type, TValue> map) 
			where TValue : class
		{
			Constraints.CheckNotNull(typeToFind, "typeToFind");
			Constraints.CheckNotNull(map, "map");

			Dictionary<Type, TValue> returnValues = new Dictionary<Type, TValue>();
			Type checkType = typeToFind;
			do
			{
				TValue item;
				if (!map.TryGetValue(checkType, out item))
				{
					Type[] interfaces = checkType.FindInterfaces(new TypeFilter(CheckInterfaceInMap), map);
					foreach (Type interfaceType in interfaces)
					{
						// As in the non-generic version, the indexer keeps one entry when an interface
						// already collected for a derived type is found again on a base type.
						returnValues[interfaceType] = map[interfaceType];
					}
				}
				else
				{
					returnValues.Add(checkType, item);
				}
				checkType = checkType.BaseType;
			} while (checkType != null && checkType != typeof(object));

			return returnValues;
		}

		/// <summary>
		/// Return the type T from service provider
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="services"></param>
		/// <returns></returns>
		public static T GetService<T>(this IServiceProvider services) where T : class
		{
			// A missing provider and a missing service raise the same exception, naming the
			// requested type.
			if (services == null)
			{
				throw new ApplicationException(StringUtilities.Format(Strings.ServiceNotFound, typeof(T).FullName));
			}
			T serviceInstance = (T)services.GetService(typeof(T));
			if (serviceInstance == null)
			{
				throw new ApplicationException(StringUtilities.Format(Strings.ServiceNotFound, typeof(T).FullName));
			}
			return serviceInstance;
		}

        /// <summary>
        /// Helper method to return the version of an assembly without the build and revision components.
        /// </summary>
        /// <returns>Major and Minor version components of an <see cref="System.Reflection.Assembly"/>.</returns>
        public static string GetMajorMinorVersion(Assembly assembly)
        {
            string versionString = assembly.GetName().Version.ToString();
            versionString = versionString.Remove(versionString.LastIndexOf("."));
            versionString = versionString.Remove(versionString.LastIndexOf("."));
            return versionString;
        }
    }
    
}
