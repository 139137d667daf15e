/*
 * Describes a named, typed value held inside the descriptor itself, so the component argument of
 * every member is ignored.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    public class GenericPropertyDescriptor<T> :
        PropertyDescriptor
    {
        private T m_value;

        public GenericPropertyDescriptor(string name, Attribute[] attrs) : base(name, attrs)
        {
        }

        public GenericPropertyDescriptor(string name, T value, Attribute[] attrs) : base(name, attrs)
        {
            m_value = value;
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            // Reports the descriptor's own type as the component type, since no outside component
            // owns the value.
            get { return typeof (GenericPropertyDescriptor<T>); }
        }

        public override object GetValue(object component)
        {
            return m_value;
        }

        public override bool IsReadOnly
        {
            // Only a ReadOnlyAttribute whose flag is set makes the property read-only.
            get { return Array.Exists(AttributeArray, attr => attr is ReadOnlyAttribute && ((ReadOnlyAttribute) attr).IsReadOnly); }
        }

        public override Type PropertyType
        {
            get { return typeof (T); }
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            // A null value throws NullReferenceException when T is a value type, and a value of
            // another type throws InvalidCastException.
            m_value = (T) value;
        }

        public override bool ShouldSerializeValue(object component)
        {
            // With CanResetValue always false, ResetValue empty and this false, the value is never
            // reset or serialized through the descriptor.
            return false;
        }
    }
}
