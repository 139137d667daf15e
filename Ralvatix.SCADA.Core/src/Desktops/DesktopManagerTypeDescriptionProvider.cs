/*
 * Supplies the custom descriptor above for DesktopManager instances and leaves every other
 * instance, including null, to the base provider.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.SCADA.Core.Desktops
{
    public sealed class DesktopManagerTypeDescriptionProvider : TypeDescriptionProvider
    {
        private readonly TypeDescriptionProvider _provider;

        public DesktopManagerTypeDescriptionProvider()
        {
            // Captured when this provider is built, so descriptors wrap whatever provider was
            // registered for DesktopManager at that moment.
            this._provider = TypeDescriptor.GetProvider(typeof(DesktopManager));
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            if (!(instance is DesktopManager))
            {
                return base.GetTypeDescriptor(objectType, instance);
            }

            var defaultDescriptor = new DesktopManagerCustomTypeDescriptor(instance as DesktopManager,
                                                                           this._provider.GetTypeDescriptor(objectType, instance));

            return defaultDescriptor;
        }
    }
}
