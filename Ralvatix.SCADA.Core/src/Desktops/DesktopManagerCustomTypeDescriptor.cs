/*
 * Hides the IdleTimeout property of a DesktopManager from property lists while its
 * ScreenSaverDesktop value is null, so tools that read properties through the type descriptor
 * offer the timeout only once a screen saver desktop is set. The unfiltered list comes from the
 * wrapped descriptor. The attribute-filtered overload reads the instance's properties again
 * through TypeDescriptor and keeps those carrying all requested attributes.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Ralvatix.SCADA.Core.Desktops
{
    public sealed class DesktopManagerCustomTypeDescriptor : System.ComponentModel.CustomTypeDescriptor
    {
        private readonly DesktopManager _instance;
        public DesktopManagerCustomTypeDescriptor(DesktopManager desktopManager, ICustomTypeDescriptor typeDescriptor) : base(typeDescriptor)
        {
            this._instance = desktopManager;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
            PropertyDescriptorCollection baseProperties = base.GetProperties();

            // nothing to change, return base:
            if (_instance == null)
            {
                return baseProperties;
            }

            var modifiedProperties = new List<PropertyDescriptor>(baseProperties.Count);

            foreach (PropertyDescriptor propDescriptor in baseProperties)
            {
                modifiedProperties.Add(propDescriptor);
            }

            // SingleOrDefault returns null when the property is absent and throws if two
            // properties share the name.
            PropertyDescriptor _ScreenSaverDesktop = modifiedProperties.SingleOrDefault(p => p.Name == "ScreenSaverDesktop");
            if (_ScreenSaverDesktop != null && _ScreenSaverDesktop.GetValue(_instance) == null)
            {
                PropertyDescriptor _IdleTimeout = modifiedProperties.SingleOrDefault(p => p.Name == "IdleTimeout");
                if (_IdleTimeout != null)
                    modifiedProperties.Remove(_IdleTimeout);
            }

            return new PropertyDescriptorCollection(modifiedProperties.ToArray());
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (_instance == null)
            {
                return base.GetProperties(attributes);
            }

            // A null attribute array keeps every property; otherwise a property stays only if its
            // attribute collection contains each requested attribute.
            return new PropertyDescriptorCollection(TypeDescriptor.GetProperties(_instance).Cast<PropertyDescriptor>()
                .Where(p => attributes == null || attributes.All(a => p.Attributes.Contains(a))).ToArray());
        }
    }
}
