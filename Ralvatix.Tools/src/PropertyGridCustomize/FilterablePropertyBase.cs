/*
 * Supplies the property list that a property grid reads through ICustomTypeDescriptor.
 * GetProperties takes the type's own properties and drops each one whose
 * DynamicPropertyFilterAttribute conditions fail for the current values. It then sorts the rest
 * with PropertiesSortComparer. The filter runs on every call, so a grid that asks again after a
 * value change shows or hides the dependent properties. The other ICustomTypeDescriptor members
 * hand off to TypeDescriptor with noCustomTypeDescriptor set to true, so they describe the object
 * by reflection rather than through this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    /// <summary>
    /// Base of the property objects shown in a property grid whose properties come and go: a
    /// property marked <see cref="DynamicPropertyFilterAttribute"/> is shown only while the named
    /// property's value reads as its ShowOn text; the rest are ordered by
    /// <see cref="SortIndexAttribute"/>.
    /// </summary>
    [Serializable]
    public abstract class FilterablePropertyBase : ICustomTypeDescriptor
    {
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // The third argument, true, makes TypeDescriptor use the plain reflection description
            // instead of calling back into this GetProperties, which would recurse with no end.
            PropertyDescriptorCollection all = TypeDescriptor.GetProperties(this, attributes, true);
            var shown = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor property in all)
            {
                if (IsShown(property))
                {
                    shown.Add(property);
                }
            }
            // Sorting comes after filtering, so the comparer only ever sees shown properties.
            shown.Sort(new PropertiesSortComparer());
            return new PropertyDescriptorCollection(shown.ToArray());
        }

        public PropertyDescriptorCollection GetProperties()
        {
            // Passing null applies no attribute filter, leaving only the dynamic filter.
            return GetProperties(null);
        }

        private bool IsShown(PropertyDescriptor property)
        {
            // Every filter attribute on the property must match. A property with several filters
            // is shown only when all of them hold, and a property with none is always shown.
            foreach (Attribute attribute in property.Attributes)
            {
                var filter = attribute as DynamicPropertyFilterAttribute;
                if (filter == null)
                {
                    continue;
                }

                // The property the filter names is read even when it is not browsable.
                PropertyDescriptor source = TypeDescriptor.GetProperties(this, true)[filter.PropertyName];
                object value = source != null ? source.GetValue(this) : null;
                // The match is ordinal on the value's ToString(). For example, a bool source shows
                // the property only when ShowOn is "True", because bool.ToString gives "True" and
                // "true" never matches. A source property that doesn't exist, or a null value,
                // hides the property.
                if (value == null || !string.Equals(value.ToString(), filter.ShowOn, StringComparison.Ordinal))
                {
                    return false;
                }
            }
            return true;
        }

        #region ICustomTypeDescriptor

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Returning this makes the grid read and write every property on this instance.
            return this;
        }

        #endregion
    }
}
