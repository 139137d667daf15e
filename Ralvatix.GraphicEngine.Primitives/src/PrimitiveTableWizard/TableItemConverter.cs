/*
 * Lets a property grid expand a table item into its properties, read through
 * CustomTypeDescriptorWrapper, while refusing any conversion from or to other types.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TableItemConverter : TypeConverter
	{

		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType)
		{
			return false;
		}

		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType)
		{
			return false;

		}

		public override bool GetPropertiesSupported( ITypeDescriptorContext context)
		{
			return true;
		}

		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// A string request yields null, so no summary text is produced; other types go to the
			// base converter.
			if (destinationType == typeof(System.String)) 
				return null;
			else
				return base.ConvertTo (context, culture, value, destinationType);
		}

		/// <summary>
		/// Properties are listed through the wrapper, using the attribute filter the grid passes
		/// in.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			ICustomTypeDescriptor ctd = new CustomTypeDescriptorWrapper( value );
			PropertyDescriptorCollection newProps = ctd.GetProperties(attributes);

			return newProps;
		}
		
	}
}
