/*
 * Forwards every member of a wrapped property descriptor except read-only state, which starts as
 * the wrapped value and can then be switched by the caller. A separate attribute carries a
 * property name and a value string for property filtering.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    public class DynamicPropertyDescriptor :
        PropertyDescriptor
    {
        private readonly PropertyDescriptor m_Property;
        private bool m_IsReadOnly;

        public DynamicPropertyDescriptor(PropertyDescriptor pd)
            : base(pd)
        {
            m_Property = pd;
            // Taken once here; later changes to the wrapped descriptor's read-only state are not
            // seen.
            m_IsReadOnly = m_Property.IsReadOnly;
        }

        public override string DisplayName
        {
            get { return m_Property.DisplayName; }
        }

        #region PropertyDescriptor

        public override Type ComponentType
        {
            get { return m_Property.ComponentType; }
        }

        public override bool CanResetValue(Object component)
        {
            return m_Property.CanResetValue(component);
        }

        public override Object GetValue(Object component)
        {
            return m_Property.GetValue(component);
        }

        public override bool IsReadOnly
        {
            // Only this cached flag is reported, so ReadOnly can make a writable property show as
            // read-only, or the reverse, while SetValue still goes straight to the wrapped
            // descriptor.
            get { return m_IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return m_Property.PropertyType; }
        }

        public override bool ShouldSerializeValue(object component)
        {
            return m_Property.ShouldSerializeValue(component);
        }

        public override void ResetValue(Object component)
        {
            m_Property.ResetValue(component);
        }

        public override void SetValue(Object component, Object value)
        {
            m_Property.SetValue(component, value);
        }

        #endregion

        public void ReadOnly(bool isReadOnly)
        {
            m_IsReadOnly = isReadOnly;
        }
    }

    /// <summary>
    /// Allowed only on properties; it stores the name of another property and the value passed in,
    /// and exposes them unchanged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class DynamicPropertyFilterAttribute : Attribute
    {
        private readonly string _propertyName;
        private readonly string _showOn;

        public DynamicPropertyFilterAttribute(string propertyName, string value)
        {
            _propertyName = propertyName;
            _showOn = value;
        }

        public string PropertyName
        {
            get { return _propertyName; }
        }

        public string ShowOn
        {
            get { return _showOn; }
        }
    }
}
