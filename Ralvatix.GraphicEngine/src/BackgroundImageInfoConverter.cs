/*
 * Lets a property grid expand a background image value into its sub-properties while leaving the
 * collapsed row's text empty. GetProperties reads the sub-properties through
 * CustomTypeDescriptorWrapper and, when the owning property is read-only, wraps each one in a
 * MyPropertyDescriptor forced read-only.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.GraphicEngine
{
	public class BackgroundImageInfoConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string)) 
			{
				// An empty string leaves the collapsed row blank; any other target type goes to
				// the base converter.
				return "";
			}          
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			ICustomTypeDescriptor visitor = new CustomTypeDescriptorWrapper(value);
			PropertyDescriptorCollection baseDescriptors = visitor.GetProperties(attributes);
			// The copies keep the sub-rows from being edited under a locked parent row; an
			// editable parent returns the wrapper's descriptors unchanged.
			if(context.PropertyDescriptor.IsReadOnly == true)
			{
				PropertyDescriptorCollection descriptors = new PropertyDescriptorCollection(null);
				for(int i=0; i< baseDescriptors.Count; i++) 
				{
					MyPropertyDescriptor pd = new MyPropertyDescriptor(baseDescriptors[i]);
					pd.ReadOnly(true);
					descriptors.Add(pd);
				}
				return descriptors;
			}
			return baseDescriptors;
		}
	}
}
