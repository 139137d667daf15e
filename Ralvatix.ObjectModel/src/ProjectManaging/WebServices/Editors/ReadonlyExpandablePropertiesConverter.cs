/*
 * Property-grid converters that lock or hide the nested properties of an expanded value. The
 * read-only converter takes the base converter's child descriptors and, when the property being
 * expanded is itself read-only, wraps each one in a MyPropertyDescriptor with ReadOnly(true);
 * otherwise it passes them through unchanged. The manager variant first resolves the property's
 * owner, unwrapping a CustomTypeDescriptorWrapper. It returns an empty collection for project
 * items and defers to the read-only logic for any other owner.
 */
using System;
using System.ComponentModel;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
    /// <summary>
    /// Конвертер, который реализует деактивацию свойств в EPropertyGrid'е для объекта и для дочерних объектов
    /// </summary>
    public class ReadonlyExpandablePropertiesConverter : ExpandablePropertiesConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection defaultDescriptors = base.GetProperties(context, value, attributes);
 
            PropertyDescriptorCollection customProperties;

            // A null PropertyDescriptor counts as editable, just like a writable one.
            if (context.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly == true)
                customProperties = new PropertyDescriptorCollection(null);
            else
            {
                return defaultDescriptors;
            }
 
            // Child descriptors are wrapped one by one, keeping the base collection's count and
            // order.
            for (int i = 0; i < defaultDescriptors.Count; i++)
            {
                MyPropertyDescriptor myPropDesc = new MyPropertyDescriptor(defaultDescriptors[i]); 
                myPropDesc.ReadOnly(true);
 
                customProperties.Add(myPropDesc);
            }
 
            return customProperties;
        }
    }
 
    /// <summary>
    /// Класс, переопределяющий IsReadOnly
    /// </summary>
    public class ManagerReadonlyExpandablePropertiesConverter : ReadonlyExpandablePropertiesConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            object owner = TypeDescriptorContextHelpers.GetPropertyOwner(context);
            if (owner is CustomTypeDescriptorWrapper)
            {
                // Unwrapping lets the IProjectItem test below see the wrapped object instead of
                // the wrapper.
                owner = ObjectWrapperHelpers.GetUnwrappedObject(owner, typeof(IProjectItem));
            }

            IProjectItem selectedObj =  owner as IProjectItem;

            // For a project item no nested properties are shown at all; other owners fall back to
            // the read-only logic.
            if (selectedObj != null)
                return new PropertyDescriptorCollection(null);
            // else run parent class GetProperties
            return base.GetProperties(context, value, attributes);
        }
    }
}
