/*
 * A static registry of metadata for a project's extended properties: name, display name,
 * description and value type. It is filled by RegisterExtendedProperty and read by extension
 * methods. These convert values to and from strings with the registered type's TypeConverter, turn
 * a name-to-value dictionary into ProjectProperty records, and build PropertyDescriptors. The two
 * wrapper classes use those descriptors to show a Project's ExtendedProperties in a property grid.
 * Reads and writes there go straight to that dictionary. Every lookup throws unless the name was
 * registered first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	public static class ExtendedPropertyTypesRegistrator
	{
		/// <summary>
		/// Equality and hash code use Name alone.
		/// </summary>
		private struct PropertyInfo
		{
			public readonly string Name;
			public readonly string DisplayName;
			public readonly string Description;
			public readonly Type Type;
			public PropertyInfo(string name, string displayName, string description, Type type)
			{
				Name = name;
				DisplayName = displayName;
				Description = description;
				Type = type;
			}
			public override bool Equals(object obj)
			{
				if (obj == null || !(obj is PropertyInfo))
				{
					return false;
				}
				return ((PropertyInfo) obj).Name == Name;
			}
			public override int GetHashCode()
			{
				return Name.GetHashCode();
			}
		}

		/// <summary>
		/// Static, so registrations last for the lifetime of the application domain.
		/// </summary>
		private static readonly Dictionary<string, PropertyInfo> m_extendedPropertyInfos = new Dictionary<string, PropertyInfo>();

		public static void RegisterExtendedProperty(string propertyName, string displayName, string description, Type propertyType)
		{
			Constraints.ParameterNotNullOrEmpty(propertyName, "propertyName");
			Constraints.ParameterNotNull(propertyType, "propertyType");
			// Dictionary.Add throws on a name already registered; a name cannot be re-registered
			// with another type.
			m_extendedPropertyInfos.Add(propertyName, new PropertyInfo(propertyName, displayName, description, propertyType));
		}
		/// <summary>
		/// The registration is checked before the null test, so an unknown name throws even for
		/// null. A null value gives an empty string; an int 5 gives "5".
		/// </summary>
		public static string ConvertToString(this object value, string name)
		{
			PropertyInfo pi = GetPropertyInfo(name);
			if(value == null)
			{
				return string.Empty;
			}
			TypeConverter converter = TypeDescriptor.GetConverter(pi.Type);
			if(converter == null)
			{
				return value.ToString();
			}
			return converter.ConvertToString(value);
		}
		/// <summary>
		/// Null or empty text gives null, after the name is checked.
		/// </summary>
		public static object ConvertFromString(this string valueAsString, string name)
		{
			PropertyInfo pi = GetPropertyInfo(name);
			if (string.IsNullOrEmpty(valueAsString))
				return null;
			TypeConverter converter = TypeDescriptor.GetConverter(pi.Type);
			if (converter != null)
			{
				return converter.ConvertFromString(valueAsString);
			}
			return valueAsString;
		}
		/// <summary>
		/// Every key must be registered. Null values become empty strings, because the extension
		/// method handles null.
		/// </summary>
		public static ProjectProperty[] GetProjectProperties(this IDictionary<string, object> dictionary)
		{
			List<ProjectProperty> projectProperties = new List<ProjectProperty>(dictionary.Count);
			foreach (KeyValuePair<string, object> kvp in dictionary)
			{
				projectProperties.Add(new ProjectProperty(kvp.Key, kvp.Value.ConvertToString(kvp.Key)));
			}
			return projectProperties.ToArray();
		}
		public static PropertyDescriptor CreatePropertyDescriptor(this string name, object value)
		{
			PropertyInfo pi = GetPropertyInfo(name);
			// The descriptor is declared on the Project type and grouped under the Special
			// category.
			PropertyDescriptor descriptor = TypeDescriptor.CreateProperty(typeof(Project), pi.Name, pi.Type,
			                                                              new DisplayNameAttribute(pi.DisplayName),
			                                                              new DescriptionAttribute(pi.Description),
			                                                              new CategoryAttribute(Strings.Special));
			descriptor.SetValue(null, value);
			return descriptor;
		}
		private static PropertyInfo GetPropertyInfo(string name)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			PropertyInfo result;
			if(!m_extendedPropertyInfos.TryGetValue(name, out result))
			{
				throw new ArgumentEmptyException();
			}
			return result;
		}
	}

	/// <summary>
	/// Replaces the strategy's property list with one wrapper per extended property of the project.
	/// The cast holds because the base constructor receives a MutablePropertiesStrategy.
	/// </summary>
	internal sealed class ProjectExtendedPropertiesCustomTypeDescriptorWrapper :Tools.PropertyGridCustomize.CustomTypeDescriptorWrapper
	{
		[ReflectionPermission(SecurityAction.LinkDemand, MemberAccess = true)]
		public ProjectExtendedPropertiesCustomTypeDescriptorWrapper(Project editingEntity, bool isReadOnly)
			: base(editingEntity, isReadOnly, new Tools.PropertyGridCustomize.MutablePropertiesStrategy())
		{
			Tools.PropertyGridCustomize.MutablePropertiesStrategy result = (Tools.PropertyGridCustomize.MutablePropertiesStrategy)PropertiesStrategy;
			result.Properties.Clear();
			foreach (KeyValuePair<string, object> kvp in editingEntity.ExtendedProperties)
			{
				PropertyDescriptor extendedProperty = kvp.Key.CreatePropertyDescriptor(kvp.Value);
				result.Properties.Add(new ExtendedPropertyDescriptorWrapper(extendedProperty, editingEntity));
			}
		}
	}

	/// <summary>
	/// Routes grid reads and writes for one extended property to the owner's ExtendedProperties
	/// entry, keyed by the descriptor name.
	/// </summary>
	public sealed class ExtendedPropertyDescriptorWrapper : Tools.PropertyGridCustomize.PropertyDescriptorWrapper
	{
		public ExtendedPropertyDescriptorWrapper(PropertyDescriptor property, Project owner) : base(property, owner, false)
		{
		}
		public override bool IsReadOnly
		{
			get
			{
				Project proj = Instance as Project;
				// Read-only when the instance is not a Project or the project is read-only.
				return proj == null || proj.IsReadOnly;
			}
		}
		public override void SetValue(object component, object value)
		{
			// The base setter runs first, then the dictionary entry is updated, so the project
			// holds the value.
			base.SetValue(component, value);
			((Project) Owner).ExtendedProperties[Name] = value;
		}
		/// <summary>
		/// The component argument is ignored; the value always comes from the owner project.
		/// </summary>
		public override object GetValue(object component)
		{
			return ((Project) Owner).ExtendedProperties[Name];
		}
	}
}
