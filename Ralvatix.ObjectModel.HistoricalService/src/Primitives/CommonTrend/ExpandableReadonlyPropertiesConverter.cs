/*
 * Shows a value's sub-properties as an expandable property grid entry, and makes every child
 * property read-only when the parent property is itself read-only. Otherwise the base converter's
 * collection passes through unchanged.
 */
using System;
using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
    public class ExpandableReadonlyPropertiesConverter : ExpandablePropertiesConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = base.GetProperties(context, value, attributes);

            // The parent descriptor comes from the context, so a null PropertyDescriptor leaves
            // the children exactly as the base converter returned them.
            if (context.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly)
            {
                PropertyDescriptorCollection propertiesReadOnly = new PropertyDescriptorCollection(null);

                for (int i = 0; i < properties.Count; i++)
                {
                    MyPropertyDescriptor propertyReadOnly = new MyPropertyDescriptor(properties[i]);
                    propertyReadOnly.ReadOnly(true);

                    propertiesReadOnly.Add(propertyReadOnly);
                }
                return propertiesReadOnly;
            }
            else
                return properties;
        }

    }
}
