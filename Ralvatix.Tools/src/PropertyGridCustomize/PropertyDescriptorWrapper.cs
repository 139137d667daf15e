/*
 * Wraps a property descriptor, or stands in for one by name alone, and adjusts it for a property
 * grid. It adds overridable category and description, substitutes converters and the colour
 * editor, and works out read-only state from several sources. It sends value access to the owner
 * object when the grid passes something else, and reports every write to
 * PropertyGridTransactionManager. The wrapper is also the ITypeDescriptorContext handed to
 * converters, with the owner as its Instance.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.PropertyGridCustomize
{
    /// <summary>
    /// Built from a descriptor, it forwards nearly everything to that descriptor; built from a name
    /// only, it has no inner descriptor, and value access throws NotImplementedException unless a
    /// subclass overrides it.
    /// </summary>
    public class PropertyDescriptorWrapper : PropertyDescriptor, ITypeDescriptorContext
    {
        private readonly PropertyDescriptor m_property;
        /// <summary>
        /// Set only through SetCategory and SetDescription; when not empty they take precedence
        /// over every other source.
        /// </summary>
        private string m_category;
        private string m_description;
        private readonly object m_owner;
        private readonly bool m_isReadOnly;
        /// <summary>
        /// Invoked with this wrapper as sender after each successful SetValue.
        /// </summary>
        private readonly EventHandler m_handlerOnValueChanged;

        public PropertyDescriptorWrapper(PropertyDescriptor property, object owner)
            : this(property, owner, false, null)
        {
        }

        public PropertyDescriptorWrapper(PropertyDescriptor property, object owner, bool isReadOnly)
            : this(property, owner, isReadOnly, null)
        {
        }

        public PropertyDescriptorWrapper(PropertyDescriptor property, object owner, bool isReadOnly, Attribute[] attributes)
            : this(property, owner, isReadOnly, attributes, null)
        {
        }

        public PropertyDescriptorWrapper(PropertyDescriptor property, object owner, bool isReadOnly, Attribute[] attributes, EventHandler handlerOnValueChanged)
            : base(property, attributes)
        {
            Constraints.CheckNotNull(property, "property");
            m_property = property;
            m_owner = owner;
            m_isReadOnly = isReadOnly;
            m_handlerOnValueChanged = handlerOnValueChanged;
        }

        public PropertyDescriptorWrapper(string name, object owner)
            : this(name, owner, false, null)
        {
        }

        public PropertyDescriptorWrapper(string name, object owner, bool isReadOnly)
            : this(name, owner, isReadOnly, null)
        {
        }

        public PropertyDescriptorWrapper(string name, object owner, bool isReadOnly, Attribute[] attributes)
            : this(name, owner, isReadOnly, attributes, null)
        {
        }

        public PropertyDescriptorWrapper(string name, object owner, bool isReadOnly, Attribute[] attributes, EventHandler handlerOnValueChanged)
            : base(name, attributes)
        {
            // Every member checks this null to fall back to the base descriptor or to throw;
            // IsForOwner is reached only when it is set.
            m_property = null;
            m_owner = owner;
            m_isReadOnly = isReadOnly;
            m_handlerOnValueChanged = handlerOnValueChanged;
        }

        public object Owner
        {
            get { return m_owner; }
        }

        public PropertyDescriptor Property
        {
            get { return m_property; }
        }

        /// <summary>
        /// A type descriptor, or an object the inner descriptor does not belong to, stands for the owner. Mono's grid
        /// hands every property of a collection wrapper the owner of the first one (it keeps that owner in place of
        /// the selected object), so the item's own properties reach the item.
        /// </summary>
        private bool IsForOwner(object component)
        {
            return component is ICustomTypeDescriptor || !m_property.ComponentType.IsInstanceOfType(component);
        }

        public override Type ComponentType
        {
            get
            {
                if (m_property == null)
                {
                    // Without an inner descriptor the owner's runtime type is used, so the owner
                    // must not be null here.
                    return m_owner.GetType();
                }

                return m_property.ComponentType;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                // The base converter is used only for name-based wrappers; otherwise the inner
                // descriptor's converter replaces it.
                TypeConverter converter = base.Converter;
                if (m_property != null)
                {
                    converter = m_property.Converter;
                }

                if (PropertyType == typeof(bool))
                {
                    // GetType is compared exactly, so a converter derived from BooleanConverter is
                    // kept and only the plain one is swapped. The same holds for Color and enums
                    // below. Reading PropertyType here throws for a name-based wrapper.
                    if ((converter == null) || (converter.GetType() == typeof(BooleanConverter)))
                    {
                        return new LBooleanConverter();
                    }
                }

                if (PropertyType == typeof(Color))
                {
                    if ((converter == null) || (converter.GetType() == typeof(ColorConverter)))
                    {
                        return new LColorConverter();
                    }
                }

                if (PropertyType.IsEnum)
                {
                    if ((converter == null) || (converter.GetType() == typeof(EnumConverter)))
                    {
                        return new LEnumTypeConverter(PropertyType);
                    }
                }
                return converter;
            }
        }

        public override string Category
        {
            get
            {
                if (!string.IsNullOrEmpty(m_category))
                {
                    return m_category;
                }
                if (m_property != null && !string.IsNullOrEmpty(m_property.Category))
                {
                    return m_property.Category;
                }

                // Third fallback: the category from this descriptor's own attributes; after that
                // the display name is used.
                string descriptionAttributeCategory = base.Category;
                if (!string.IsNullOrEmpty(descriptionAttributeCategory))
                {
                    return descriptionAttributeCategory;
                }

                return DisplayName;
            }
        }

        public override string Description
        {
            get
            {
                if (!string.IsNullOrEmpty(m_description))
                {
                    return m_description;
                }

                if (m_property != null && !string.IsNullOrEmpty(m_property.Description))
                {
                    return m_property.Description;
                }

                // Third fallback: the base description from this descriptor's attributes; if that
                // is empty too, the display name doubles as the description.
                string descriptionAttributeDescription = base.Description;
                if (!string.IsNullOrEmpty(descriptionAttributeDescription))
                {
                    return descriptionAttributeDescription;
                }

                return DisplayName;
            }
        }

        public override string DisplayName
        {
            get
            {
                // Read from the merged attribute set, so a DisplayNameAttribute from either source
                // beats the inner descriptor's display name; the bare Name is the last resort.
                DisplayNameAttribute displayNameAttribute = Attributes[typeof (DisplayNameAttribute)] as DisplayNameAttribute;
                if (displayNameAttribute != null && !string.IsNullOrEmpty(displayNameAttribute.DisplayName))
                {
                    return displayNameAttribute.DisplayName;
                }

                if (m_property != null && !string.IsNullOrEmpty(m_property.DisplayName))
                {
                    return m_property.DisplayName;
                }

                string descriptionAttributeDisplayName = base.DisplayName;
                if (!string.IsNullOrEmpty(descriptionAttributeDisplayName))
                {
                    return descriptionAttributeDisplayName;
                }

                return Name;
            }
        }

        public override bool IsLocalizable
        {
            get
            {
                if (m_property == null)
                {
                    return base.IsLocalizable;
                }

                return m_property.IsLocalizable;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                if (m_property != null)
                {
                    // A reflected property that is read-only in the framework cannot be made
                    // writable by anything below. The type is matched by full name because it is
                    // internal.
                    if (String.Equals(m_property.GetType().FullName, "System.ComponentModel.ReflectPropertyDescriptor") && m_property.IsReadOnly)
                    {
                        return true;
                    }
                }

                var descriptorWrapper = m_property as PropertyDescriptorWrapper;
                if (descriptorWrapper != null)
                {
                    // A nested wrapper decides alone, ignoring this wrapper's flag and owner.
                    return descriptorWrapper.IsReadOnly;
                }

                var owner = m_owner as IReadOnlyState;
                if (owner != null)
                {
                    // An owner implementing IReadOnlyState overrides the constructor flag per
                    // property name. For example, with isReadOnly true and an owner returning
                    // false for "Width", a settable Width is shown as writable.
                    return owner.GetPropertyReadOnlyState(Name);
                }
                if (m_isReadOnly)
                {
                    return true;
                }
                // Last step: a property counts as read-only only if the inner descriptor says so.
                return m_property != null && m_property.IsReadOnly;
            }
        }

        public override Type PropertyType
        {
            get
            {
                if (m_property != null)
                {
                    return m_property.PropertyType;
                }
                // A name-based wrapper has no type of its own, so a subclass has to supply one.
                throw new NotImplementedException(Strings.Override_property_wrapper_to_valid_type);
            }
        }

        public override void AddValueChanged(object component, EventHandler handler)
        {
            if (m_property != null)
            {
                // Handlers are attached to the owner when the grid passes a type descriptor or an
                // object of the wrong type, matching where GetValue reads.
                if (IsForOwner(component))
                {
                    m_property.AddValueChanged(m_owner, handler);
                }
                else
                {
                    m_property.AddValueChanged(component, handler);
                }
            }
            else
            {
                base.AddValueChanged(component, handler);
            }
        }

        public override bool CanResetValue(object component)
        {
            if (m_property != null)
            {
                if (IsForOwner(component))
                {
                    // Reset is possible only when the inner descriptor allows it; a name-based
                    // wrapper never allows it.
                    return m_property.CanResetValue(m_owner);
                }
                return m_property.CanResetValue(component);
            }
            return false;
        }

        public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
        {
            if (m_property != null)
            {
                if (IsForOwner(instance))
                {
                    return m_property.GetChildProperties(m_owner, filter);
                }
                else
                {
                    return m_property.GetChildProperties(instance, filter);
                }
            }
            return base.GetChildProperties(instance, filter);
        }

        public override object GetEditor(Type editorBaseType)
        {
            if (m_property != null)
            {
                // Color properties always get ColorXEditor, whatever editor base type is asked
                // for; other types use the inner descriptor's editor.
                if (m_property.PropertyType == typeof (Color))
                {
                    return new ColorXEditor();
                }
                return m_property.GetEditor(editorBaseType);
            }
            return base.GetEditor(editorBaseType);
        }

        public override object GetValue(object component)
        {
            if (m_property != null)
            {
                try
                {
                    // The reflected getter wraps its exceptions in TargetInvocationException;
                    // those are logged and turned into a null value. Any other exception
                    // propagates.
                    if (IsForOwner(component))
                    {
                        return m_property.GetValue(m_owner);
                    }
                    return m_property.GetValue(component);
                }
                catch (TargetInvocationException ex)
                {
                    // A COM object that is no longer valid is logged as an error trace with its
                    // exception; any other inner failure goes through TraceError.
                    if (ex.InnerException != null && ex.InnerException is InvalidComObjectException)
                    {
                        Log.TraceException(Log.System, TraceEventType.Error, ex.InnerException, null, false);
                    }
                    else
                    {
                        Log.TraceError(Log.System, ex.InnerException, null);
                    }

                    return null;
                }
            }
            throw new NotImplementedException(Strings.Override_property_wrapper_to_get_value);
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            if (m_property != null)
            {
                if (IsForOwner(component))
                {
                    m_property.RemoveValueChanged(m_owner, handler);
                }
                else
                {
                    m_property.RemoveValueChanged(component, handler);
                }
            }
            else
            {
                base.RemoveValueChanged(component, handler);
            }
        }

        public override void ResetValue(object component)
        {
            IReadOnlyState readOnlyState = component as IReadOnlyState;
            // This checks the component passed in, not the owner; a read-only component is left
            // untouched. A name-based wrapper does nothing.
            if (readOnlyState != null && readOnlyState.IsReadOnly)
            {
                return;
            }
            if (m_property != null)
            {
                if (IsForOwner(component))
                {
                    m_property.ResetValue(m_owner);
                }
                else
                {
                    m_property.ResetValue(component);
                }
            }
        }

        public override void SetValue(object component, object value)
        {
            try
            {
                if (m_property != null)
                {
                    Object newValue = value;
                    if (value != null)
                    {
                        // Conversion uses the inner descriptor's converter, not the substituted
                        // one from Converter, with this wrapper as context. Example: the string
                        // "12" for an int property passes through Int32Converter and becomes 12.
                        if (m_property != null && (m_property.Converter != null &&
                                                   m_property.Converter.CanConvertFrom(value.GetType())))
                        {
                            newValue = m_property.Converter.ConvertFrom(this,
                                System.Globalization.CultureInfo.CurrentCulture,
                                value);
                        }
                        else if (!PropertyType.IsAssignableFrom(value.GetType()))
                        {
                            // Used when the converter cannot take the value's type and the value
                            // is not assignable. Example: the double 3.0 for an int property
                            // becomes 3.
                            newValue = Convert.ChangeType(value, PropertyType);
                        }
                    }
                    // The display name is reported to the transaction manager before the write, so
                    // the DoCommit call happens even if the write then fails.
                    PropertyGridTransactionManager.Transaction(m_property.DisplayName);
                    if (IsForOwner(component))
                    {
                        m_property.SetValue(m_owner, newValue);
                    }
                    else
                    {
                        m_property.SetValue(component, newValue);
                    }
                    if (m_handlerOnValueChanged != null)
                    {
                        m_handlerOnValueChanged(this, EventArgs.Empty);
                    }
                    return;
                }
            }
            catch(Exception ex)
            {
                Log.TraceWarning(Log.System, ex, null);
                PropertyGridTransactionManager.CancelTransaction();
                return;
            }
            // Reached only for a name-based wrapper; this throw is outside the try, so it is not
            // swallowed.
            throw new NotImplementedException(Strings.Override_property_wrapper_to_set_value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            if (m_property != null && component != null)
            {
                if (IsForOwner(component))
                {
                    return m_property.ShouldSerializeValue(m_owner);
                }
                return m_property.ShouldSerializeValue(component);
            }
            // A null component or a name-based wrapper always reports that the value should be
            // serialized.
            return true;
        }

        public void SetCategory(string category)
        {
            m_category = category;
        }

        public void SetDescription(string description)
        {
            m_description = description;
        }

        #region Implementation of IServiceProvider

        public object GetService(Type serviceType)
        {
            // Converters that ask the context for services get them from the owner when it
            // implements IServiceProvider, and null otherwise.
            var serviceProvider = m_owner as IServiceProvider;
            if (serviceProvider == null)
            {
                return null;
            }
            return serviceProvider.GetService(serviceType);
        }

        #endregion

        #region Implementation of ITypeDescriptorContext

        public bool OnComponentChanging()
        {
            // Always approves the change and sends no change notification, so converters cannot
            // veto or track edits through this context.
            return true;
        }

        public void OnComponentChanged()
        {
        }

        public IContainer Container
        {
            get { return null; }
        }

        public object Instance
        {
            // Converters receive the owner as the instance even when the grid edits through a
            // wrapper.
            get { return m_owner; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return this; }
        }

        #endregion
    }
}
