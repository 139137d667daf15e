/*
 * Registers the OPC AE connector's parts with the host framework when the assembly is initialized.
 * Initialize first ensures the client log exists and registers the connector license. It then
 * registers the wizard, view controllers, find types and serialization factories, one static
 * helper per kind. The view-controller and serialization registrations cover the same four model
 * types: the connector object, subscription, tag descriptor and system tag descriptor.
 */
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.ObjectModel.OPCAEConnector.TagManaging;
using Ralvatix.ObjectModel.OPCAEConnector.ViewControllers;
using Ralvatix.ObjectModel.OPCAEConnector.Wizards;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.OPCAEConnector
{
    [InitializerAttribute()]
    public class AssemblyInitializer : IInitializable
    {
        // Methods
        public void Initialize()
        {
            // Ensuring the log and registering the license come first, so both are in place before
            // any wizard, view or factory registration runs.
            OPCAEClientLog.EnsureCreated();
            LicenseManager.RegisterLicense(new OPCAEConnectorLicense());
            RegisterWizards();
            RegisterViewControllers();
            RegisterDragDropActions();
            RegisterFindTypes();
            RegisterSerializationFactories();
        }

        private static void RegisterFindTypes()
        {
            FindObjectRegistrator.RegisterType(typeof(OPCAEConnectorObject), FindTypeGroup.Objects);
        }

        private static void RegisterDragDropActions()
        {
        }

        private static void RegisterWizards()
        {
            // The wizard is registered under a string key, so that key is what the wizard registry
            // stores.
            WizardBase.Register("NewTaggedObjectWizard", new OPCAEConnectorWizard());
        }

        private static void RegisterViewControllers()
        {
            // Each registration pairs a model type with one prototype controller instance, so each
            // of the four types gets its own controller.
            ViewController.RegisterPrototype(typeof(OPCAEConnectorObject), new OPCAEConnectorViewController());
            ViewController.RegisterPrototype(typeof(OPCAESystemTagDescriptor), new OPCAECSystemTagDescriptorViewController());
            ViewController.RegisterPrototype(typeof(OPCAESubscription), new OPCAESubscriptionViewController());
            ViewController.RegisterPrototype(typeof(OPCAETagDescriptor), new OPCAETagDescriptorViewController());
        }

        private static void RegisterSerializationFactories()
        {
            // Each type's static Load method is wrapped as its factory delegate, so the factory
            // can rebuild that type when reading serialized data.
            ObjectFactory.Register(typeof(OPCAEConnectorObject), new ObjectFactory.CreateDelegate(OPCAEConnectorObject.Load));
            ObjectFactory.Register(typeof(OPCAESubscription), new ObjectFactory.CreateDelegate(OPCAESubscription.Load));
            ObjectFactory.Register(typeof(OPCAETagDescriptor), new ObjectFactory.CreateDelegate(OPCAETagDescriptor.Load));
            ObjectFactory.Register(typeof(OPCAESystemTagDescriptor), new ObjectFactory.CreateDelegate(OPCAESystemTagDescriptor.Load));
        }
    }
}
