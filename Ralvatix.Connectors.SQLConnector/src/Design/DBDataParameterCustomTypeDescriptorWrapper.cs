/*
 * Adapts an IDataParameter for display in a property grid. The constructor rebuilds the property
 * list held by the base wrapper's MutablePropertiesStrategy. It drops IsNullable, Size, Scale and
 * Precision, and wraps each remaining property in a DBDataParameterPropertyDescriptorWrapper that
 * holds this object as its owner. Those wrappers set IsDirty whenever a value is written, so
 * callers can tell whether the parameter was edited.
 */
namespace Ralvatix.Connectors.SQLConnector.Design
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Collections;
	using Ralvatix.Tools.PropertyGridCustomize;

	public class DBDataParameterCustomTypeDescriptorWrapper : CustomTypeDescriptorWrapper
	{
		/// <summary>
		/// Starts false and is set to true by DBDataParameterPropertyDescriptorWrapper.SetValue;
		/// only the public setter can clear it again.
		/// </summary>
		private bool m_isDirty;

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="DBDataParameterCustomTypeDescriptorWrapper"/> class.
		/// <param name="editingEntity">Entity for edit</param>
		/// <param name="isReadOnly">Property can not been modified</param>
		/// </summary>
		public DBDataParameterCustomTypeDescriptorWrapper(IDataParameter editingEntity, bool isReadOnly)
			:base(editingEntity, isReadOnly, new MutablePropertiesStrategy())
		{
			MutablePropertiesStrategy properties = (MutablePropertiesStrategy)PropertiesStrategy;

			// Iterates over a copy because every property is removed from the live list in the
			// loop body; only those passing the name filter are added back as wrappers, so the
			// four excluded properties disappear.
			foreach(PropertyDescriptor prop in new ArrayList(properties.Properties))
			{
				properties.Properties.Remove(prop);
				ArrayList attribs = new ArrayList();
				if(!prop.Name.Equals("IsNullable") && !prop.Name.Equals("Size") && !prop.Name.Equals("Scale") && !prop.Name.Equals("Precision"))
				{
					if(prop.Name.Equals("Direction"))
					{
						// The converter is attached as an attribute here, and the property
						// wrapper's Converter override also returns it for the same name.
						attribs.Add(new TypeConverterAttribute(typeof(Ralvatix.ObjectModel.SQLConnector.TypeConverters.ParameterDirectionTypeConverter)));
					}
					if(prop.Name.Equals("SourceVersion"))
					{
						attribs.Add(new TypeConverterAttribute(typeof(Ralvatix.ObjectModel.SQLConnector.TypeConverters.DataRowVersionTypeConverter)));
					}

					DBDataParameterPropertyDescriptorWrapper newProp = new DBDataParameterPropertyDescriptorWrapper(
						prop, this, isReadOnly, (Attribute[])attribs.ToArray(typeof(Attribute))); 
				 
					if(prop.Name.Equals("Value"))
					{
						// Moves Value into its own category, named by a localized resource string.
						newProp.SetCategory(Ralvatix.Connectors.SQLConnector.Resources.Strings.Value);
					}

					properties.Properties.Add(newProp);
				}
			}
		}

		#endregion Construction
		
		/// <summary>
		/// IsDirty
		/// </summary>
		public bool IsDirty
		{
			get { return m_isDirty; }
			set { m_isDirty = value; }
		}
	}
}
