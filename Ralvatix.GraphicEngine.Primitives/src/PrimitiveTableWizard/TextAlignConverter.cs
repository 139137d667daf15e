/*
 * Lets a property grid expand a text alignment value into its properties through
 * CustomTypeDescriptorWrapper, while giving the value no editable text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
	public class TextAlignConverter : TypeConverter
	{
		public override bool GetPropertiesSupported( ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties( ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			ICustomTypeDescriptor ctd = new CustomTypeDescriptorWrapper( value );
			PropertyDescriptorCollection newProps = ctd.GetProperties(attributes);

			return newProps;
		}

		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType)
		{
			// String input is refused, so the value cannot be typed in; other source types are
			// left to the base converter.
			if ( sourceType == typeof(string) )
				return false;

			return base.CanConvertFrom( context, sourceType);
		}

		public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// An empty string is returned for display, unlike TableItemConverter, which returns
			// null.
			if ( destinationType == typeof(string) )
				return "";

			return base.ConvertTo (context, culture, value, destinationType);
		}
	}
}
