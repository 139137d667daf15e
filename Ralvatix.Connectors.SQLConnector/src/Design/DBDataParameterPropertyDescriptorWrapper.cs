/*
 * Wraps one parameter property so that every edit marks the owning
 * DBDataParameterCustomTypeDescriptorWrapper dirty, and supplies fixed converters for Direction
 * and SourceVersion.
 */
namespace Ralvatix.Connectors.SQLConnector.Design
{
	using System.ComponentModel;
	using Ralvatix.Tools.PropertyGridCustomize;

	public class DBDataParameterPropertyDescriptorWrapper : PropertyDescriptorWrapper
	{
		public DBDataParameterPropertyDescriptorWrapper(PropertyDescriptor property, DBDataParameterCustomTypeDescriptorWrapper owner, bool isReadOnly, System.Attribute[] attributes)
			: base(property, owner, isReadOnly, attributes)
		{}

	
		public override void SetValue(object component, object value)
		{
			// The base write runs first, so if it throws, the owner is not marked dirty.
			base.SetValue (component, value);
			((DBDataParameterCustomTypeDescriptorWrapper)Owner).IsDirty = true;
		}

		public override TypeConverter Converter
		{
			get
			{
				TypeConverter converter = base.Converter;

				// Each read returns a new converter instance for these two names, while any other
				// property keeps the base converter.
				if(Name.Equals("Direction"))
				{
					return new Ralvatix.ObjectModel.SQLConnector.TypeConverters.ParameterDirectionTypeConverter();
				}
				if(Name.Equals("SourceVersion"))
				{
					return new Ralvatix.ObjectModel.SQLConnector.TypeConverters.DataRowVersionTypeConverter();
				}
				return converter;
			}
		}
	}
}
