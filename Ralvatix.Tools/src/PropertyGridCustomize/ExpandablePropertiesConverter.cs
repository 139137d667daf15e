/*
 * Lets a property grid expand a value into child rows while leaving its collapsed row without
 * text.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    public class ExpandablePropertiesConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // Any string conversion returns empty text, so the row shows no summary; other target
            // types go to the base converter.
            if (destinationType == typeof (string))
            {
                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The child rows come from CustomTypeDescriptorWrapper around the value, filtered by
            // the given attributes; the context is not used.
            ICustomTypeDescriptor descriptor = new CustomTypeDescriptorWrapper(value);

            PropertyDescriptorCollection pdc = descriptor.GetProperties(attributes);
            return pdc;
        }
    }
}
