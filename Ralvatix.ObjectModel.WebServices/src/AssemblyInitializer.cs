/*
 * Hooks the web-services object model into the host's shared registries. A single public
 * Initialize method calls a fixed series of private static steps, and each step gives a registry
 * class a key and either an instance or a factory method. Most keys are descriptor types such as
 * ServiceDescriptor, BindingDescriptor and BehaviorDescriptor; the rest are the WebSvcManager
 * type, the IWebSvcManager interface, wizard categories and metadata source types. The class has
 * no fields, so everything set up here lives in the registries it calls, and every instance
 * registered is created when Initialize runs.
 */
using Ralvatix.Tools;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.ObjectModel.WebServices.Trees.Design;
using Ralvatix.ObjectModel.WebServices.ViewControllers;
using Ralvatix.ObjectModel.WebServices.VerificationServices;
using Ralvatix.ObjectModel.WebServices.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.WebServicesInterfaces.Registrators;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;
using Ralvatix.ObjectModel.WebServiceBase.Licensing;
using Ralvatix.ObjectModel.WebServiceBase.Runtime;
using Ralvatix.ObjectModel.WebServiceBase.Scripting;
using Ralvatix.ObjectModel.WebServiceBase.Wizards;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.Clients.WebServiceClient.Metadata;
using Ralvatix.Clients.WebServiceClient.Metadata.Import;

namespace Ralvatix.ObjectModel.WebServices
{
    /// <summary>
    /// Marks the class with the host framework's Initializer attribute and implements
    /// IInitializable, whose Initialize method below holds all the setup.
    /// </summary>
    [Ralvatix.Tools.HostFramework.Initializer]
    public class AssemblyInitializer : IInitializable
    {
        #region IInitializable Members

        /// <summary>
        /// Runs the steps one after another in the order written, starting with the client log and
        /// ending with the license registration.
        /// </summary>
        public void Initialize()
        {
            // The client log is ensured before any registration runs.
            WebServiceClientLog.EnsureCreated();
            RegisterLocalProjectItemServices();
            RegisterSerializationFactories();
            RegisterSerializationBindings();
            RegisterFindValidContextStrategies();
            RegisterViewControllers();
            RegisterFilters();
            RegisterTreeNodeActions();
            RegisterVerificationRules();
            RegisterWebFactories();
            RegisterScriptClients();
            RegisterWizards();
            RegisterHelpers();
            RegisterLicenses();
        }

        #endregion

        #region Register

        private static void RegisterLocalProjectItemServices()
        {
            // Adds WebSvcManager as a custom service type for local project items, under its Id
            // and with the Normal project item type.
            LocalProjectItem.AddCustomServiceType(WebSvcManager.Id, typeof(WebSvcManager), ProjectItemTypes.Normal);
        }

        private static void RegisterViewControllers ()
        {
            // Registers one prototype view controller for each of four types: the manager and the
            // service, binding and behavior descriptors.
            ViewController.RegisterPrototype(typeof(WebSvcManager), new WebSvcManagerViewController());
            ViewController.RegisterPrototype(typeof(ServiceDescriptor), new WebSvcServiceViewController());
            ViewController.RegisterPrototype(typeof(BindingDescriptor), new WebSvcBindingConfigurationViewController());
            ViewController.RegisterPrototype(typeof(BehaviorDescriptor), new WebSvcBehaviorConfigurationViewController());
        }

        private static void RegisterFilters()
        {
            // Only the three descriptor types get filters; the manager has a view controller above
            // but no filter.
            Filter.RegisterFilter(typeof(ServiceDescriptor), new WebSvcServiceFilter());
            Filter.RegisterFilter(typeof(BindingDescriptor), new WebSvcBindingFilter());
            Filter.RegisterFilter(typeof(BehaviorDescriptor), new WebSvcBehaviorFilter());
        }

        private static void RegisterSerializationFactories()
        {
            // Each call passes a static method group, which becomes the factory delegate that
            // ObjectFactory.Register takes for that type.
            ObjectFactory.Register(typeof(WebSvcManager), WebSvcManager.Create);
            // The service model of 037 has no initializer of its own: its descriptors, which have
            // no parameterless constructor, are read back through their Create factories.
            ObjectFactory.Register(typeof(ServiceDescriptor), ServiceDescriptor.Create);
            ObjectFactory.Register(typeof(ContractDescriptor), ContractDescriptor.Create);
            ObjectFactory.Register(typeof(OperationDescriptor), OperationDescriptor.Create);
            ObjectFactory.Register(typeof(ParameterDescriptor), ParameterDescriptor.Create);
            ObjectFactory.Register(typeof(EndpointDescriptor), EndpointDescriptor.Create);
            ObjectFactory.Register(typeof(BehaviorDescriptor), BehaviorDescriptor.Create);
            // One factory is registered for each system binding descriptor kind: custom, basic
            // HTTP, WS HTTP and net TCP.
            ObjectFactory.Register(typeof(CustomSystemBindingDescriptor), CustomSystemBindingDescriptor.Create);
            ObjectFactory.Register(typeof(BasicHttpSystemBindingDescriptor), BasicHttpSystemBindingDescriptor.Create);
            ObjectFactory.Register(typeof(WsHttpSystemBindingDescriptor), WsHttpSystemBindingDescriptor.Create);
            ObjectFactory.Register(typeof(NetTcpSystemBindingDescriptor), NetTcpSystemBindingDescriptor.Create);
            // The two script types register their Load methods rather than a Create method.
            ObjectFactory.Register(typeof(WebSvcScriptModule), WebSvcScriptModule.Load);
            ObjectFactory.Register(typeof(WebSvcScriptAssembly), WebSvcScriptAssembly.Load);
        }

        private static void RegisterFindValidContextStrategies()
        {
            // For ServiceDescriptor the strategy casts the locator owner to ServiceDescriptor,
            // takes that descriptor's Owner as System.IServiceProvider and asks it for
            // IWebSvcManager, returning null when either cast fails.
            Locator.RegisterFindValidContextStrategy(typeof(ServiceDescriptor), typeof(IWebSvcManagerDescriptor), new FindValidContexFromWebServiceToManagerStrategy());
        }

        private static void RegisterTreeNodeActions()
        {
            // Registers the node builder that builds the root node of the web-services manager's
            // project item in the project tree.
            ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(new ProjectItemTreeControlWebServicesManagerNodeBuilder());
        }

        private static void RegisterSerializationBindings()
        {
        }

        private static void RegisterVerificationRules()
        {
            // WebSvcScriptMustCompileRule is registered for ServiceDescriptor, while checks tied
            // to the manager are registered separately by
            // WebSvcManagerVerificationSupport.Register.
            VerificationManager.RegisterRule (typeof(ServiceDescriptor), new WebSvcScriptMustCompileRule());
            WebSvcManagerVerificationSupport.Register();
        }

        private static void RegisterWebFactories()
        {
            // The behavior and binding base factories are each registered under two keys:
            // IWebSvcManager gets the configuration factories, and ServiceDescriptor gets the
            // plain ones. Only ServiceDescriptor also gets a behavior element factory.
            BaseBehaviorFactory.Register(typeof(IWebSvcManager), new BehaviorConfigurationFactory());
            BaseBindingFactory.Register(typeof(IWebSvcManager), new BindingConfigurationFactory());
            BaseBehaviorElementFactory.Register(typeof(ServiceDescriptor), new BehaviorElementFactory());
            BaseBehaviorFactory.Register(typeof(ServiceDescriptor), new BehaviorFactory());
            BaseBindingFactory.Register(typeof(ServiceDescriptor), new BindingFactory());
            // The metadata sources the create-service wizard and "Refresh metadata" offer, keyed by the import
            // interface a metadata provider implements.
            WebMetadataBuilderFactory.Register(MetadataSourceType.Uri, typeof(IUriImportSupport), WebServiceUriMetadataBuilder.Create);
            // Each metadata builder is registered by its Create method under a source type and an
            // import interface, and Uri and ProxyFile are the two sources set up here.
            WebMetadataBuilderFactory.Register(MetadataSourceType.ProxyFile, typeof(IProxyFileImportSupport), WebServiceProxyFileMetadataBuilder.Create);
        }

        private static void RegisterScriptClients()
        {
            // Registers WebSvcShowScriptHelper as the script client for ServiceDescriptor.
            ScriptClientRegistrator.RegisterType(typeof(ServiceDescriptor), new WebSvcShowScriptHelper());
        }

        /// <summary>
        /// The wizards of 037 that the "Create web service" verb and the common bindings and
        /// behaviors editors offer, under the categories they are looked up by.
        /// </summary>
        private static void RegisterWizards()
        {
            WizardBase.Register(NewWebItemWizard.WizardServiceCategory, new NewWebServiceWizard());
            // The binding category gets three wizards, one each for basic HTTP, WS HTTP and net
            // TCP; the custom binding kind has a factory above but no wizard here.
            WizardBase.Register(NewWebItemWizard.WizardBindingCategory, new NewWebBasicHttpBindingWizard());
            WizardBase.Register(NewWebItemWizard.WizardBindingCategory, new NewWebWsHttpBindingWizard());
            WizardBase.Register(NewWebItemWizard.WizardBindingCategory, new NewWebNetTcpBindingWizard());
            // The behavior category gets the single custom behavior wizard.
            WizardBase.Register(NewWebItemWizard.WizardBehaviorCategory, new NewWebCustomBehaviorWizard());
        }

        /// <summary>
        /// The script API (040 WebServiceRuntimeHelper) finds its implementation here.
        /// </summary>
        private static void RegisterHelpers()
        {
            // Keys the helper by the WebServiceRuntimeHelper type and registers a
            // WebServiceRuntimeHelperImpl instance for it.
            WebSvcHelpers.Register(typeof(WebServiceRuntimeHelper), new WebServiceRuntimeHelperImpl());
        }

        private static void RegisterLicenses()
        {
            // Registers a WebSvcLicense instance with the license manager as the last step of
            // Initialize.
            LicenseManager.RegisterLicense(new WebSvcLicense());
        }

        #endregion

    }
}
