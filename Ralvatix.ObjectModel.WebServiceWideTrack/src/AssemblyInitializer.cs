/*
 * Registers the WideTrack service type with the host's shared registries: a deserialization
 * delegate, a view controller prototype, behavior and binding factories, a creation wizard, two
 * client factory extensions, a context channel extension and a runtime helper. Initialize performs
 * the registrations in a fixed sequence. Each entry is keyed by a type, a wizard name or an
 * extension parameter. Four of them are keyed by typeof(WtServiceDescriptor), so lookups made for
 * that descriptor type resolve to the WideTrack implementations registered here.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;

using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceWideTrack.Factory;
using Ralvatix.ObjectModel.WebServiceWideTrack.Wizards;
using Ralvatix.ObjectModel.WebServiceWideTrack.ViewControllers;
using Ralvatix.ObjectModel.WebServiceWideTrack.Extensions;

using Ralvatix.ObjectModel.WebServicesInterfaces.Registrators;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;

using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;

using Ralvatix.ObjectModel.Wizards;

using Ralvatix.Clients.WebServiceClient.Runtime;
 
using Ralvatix.Tools.CustomSerialize;

using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;

namespace Ralvatix.ObjectModel.WebServiceWideTrack
{
    [InitializerAttribute]
    public class AssemblyInitializer : IInitializable
    {
        #region IInitializable Members

        /// <summary>
        /// Makes each of the seven private registration calls once, in the order listed.
        /// </summary>
        public void Initialize()
        {
            RegisterSerializationFactories();
            RegisterViewControllers();
            RegisterWebFactories();
            RegisterWizards();
            RegisterFactories();
            RegisterChannelFactories();
            RegisterHelpers();
        }

        #endregion

        #region Private Methods

        private static void RegisterWebFactories()
        {
            // WtServiceDescriptor's BehaviorFactory and BindingFactory properties look these up
            // with the same type key, so the key here and there must stay
            // typeof(WtServiceDescriptor).
            BaseBehaviorFactory.Register( typeof( WtServiceDescriptor ), new WtBehaviorFactory() );
            BaseBindingFactory.Register( typeof( WtServiceDescriptor ), new WtBindingFactory() );
        }

        private static void RegisterSerializationFactories()
        {
            // The delegate is WtServiceDescriptor.Create, which builds the descriptor from a
            // custom deserializer and then calls OnDeserialization on it.
            ObjectFactory.Register( typeof ( WtServiceDescriptor ), new ObjectFactory.CreateDelegate(WtServiceDescriptor.Create) );
        }

        private static void RegisterViewControllers()
        {
            ViewController.RegisterPrototype( typeof( WtServiceDescriptor ), new WtWebServiceViewController() );
        }

        private static void RegisterWizards()
        {
            WizardBase.Register( "NewWebServiceWizard", new NewWtWebServiceWizard() );
        }

        private static void RegisterFactories()
        {
            // The same extension type is registered twice, once for the channel factory type and
            // once for the client factory type, with a separate instance for each.
            WebSvcClientChannelFactory.RegisterExtension( typeof(WtWebSvcClientChannelFactory), new WtWebSvcFactoryExtension() );
            WebSvcClientChannelFactory.RegisterExtension( typeof(WtWebSvcClientFactory), new WtWebSvcFactoryExtension() );
        }

        private static void RegisterChannelFactories()
        {
            // A creation delegate is registered here, not an instance, keyed by the
            // ProjectHoldingTime parameter.
            WtExtensionsFactory.RegisterContextChannelExtension( WtExtensionParam.ProjectHoldingTime, WtProjectHoldingTimeExtension.Create );
        }

        private static void RegisterHelpers()
        {
            WebSvcHelpers.Register( typeof(WtWebServiceRuntimeHelper),  new WtWebServiceRuntimeHelperImpl() );
        }
        
        #endregion    
    }
}
