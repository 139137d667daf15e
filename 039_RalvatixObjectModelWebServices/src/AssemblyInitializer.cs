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

namespace Ralvatix.ObjectModel.WebServices
{
    /// <summary>
    /// Marks this type for the host framework, which calls Initialize so the web service module's
    /// registrations are in place.
    /// </summary>
    [Ralvatix.Tools.HostFramework.Initializer]
    public class AssemblyInitializer : IInitializable
    {
        #region IInitializable Members

        public void Initialize()
        {
            // Runs before any registration, so the client log exists before the registered items
            // can be used.
            WebServiceClientLog.EnsureCreated();
            // Registers the manager under WebSvcManager.Id as a Managers project item, so projects
            // can hold and create it.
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
        }

        #endregion

        #region Register

        private static void RegisterLocalProjectItemServices()
        {
            // The Id is the key that ties a stored project item to the WebSvcManager type.
            LocalProjectItem.AddCustomServiceType(WebSvcManager.Id, typeof(WebSvcManager), ProjectItemTypes.Managers);
        }

        private static void RegisterViewControllers ()
        {
            // Each prototype is keyed by descriptor type, so the manager, services, bindings and
            // behaviors each get their own view controller.
            ViewController.RegisterPrototype(typeof(WebSvcManager), new WebSvcManagerViewController());
            ViewController.RegisterPrototype(typeof(ServiceDescriptor), new WebSvcServiceViewController());
            ViewController.RegisterPrototype(typeof(BindingDescriptor), new WebSvcBindingConfigurationViewController());
            ViewController.RegisterPrototype(typeof(BehaviorDescriptor), new WebSvcBehaviorConfigurationViewController());
        }

        private static void RegisterFilters()
        {
            Filter.RegisterFilter(typeof(ServiceDescriptor), new WebSvcServiceFilter());
            Filter.RegisterFilter(typeof(BindingDescriptor), new WebSvcBindingFilter());
            Filter.RegisterFilter(typeof(BehaviorDescriptor), new WebSvcBehaviorFilter());
        }

        private static void RegisterSerializationFactories()
        {
            // Lets the serializer build a WebSvcManager through WebSvcManager.Create when it reads
            // one back.
            ObjectFactory.Register(typeof(WebSvcManager), WebSvcManager.Create);
        }

        private static void RegisterFindValidContextStrategies()
        {
            // A locator asked for an IWebSvcManager context from a ServiceDescriptor uses this
            // strategy to reach the owning manager.
            Locator.RegisterFindValidContextStrategy(typeof(ServiceDescriptor), typeof(IWebSvcManagerDescriptor), new FindValidContexFromWebServiceToManagerStrategy());
        }

        private static void RegisterTreeNodeActions()
        {
            ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(new ProjectItemTreeControlWebServicesManagerNodeBuilder());
        }

        /// <summary>
        /// Nothing is registered here yet, so this step has no effect.
        /// </summary>
        private static void RegisterSerializationBindings()
        {
        }

        private static void RegisterVerificationRules()
        {
            VerificationManager.RegisterRule (typeof(ServiceDescriptor), new WebSvcScriptMustCompileRule());
            // Manager-level rules are registered by WebSvcManagerVerificationSupport; only the
            // script compile rule for services is added directly.
            WebSvcManagerVerificationSupport.Register();
        }

        private static void RegisterWebFactories()
        {
            // Behavior and binding factories are keyed by owner type, so manager-level
            // configurations and per-service ones are built by different factories.
            BaseBehaviorFactory.Register(typeof(IWebSvcManager), new BehaviorConfigurationFactory());
            BaseBindingFactory.Register(typeof(IWebSvcManager), new BindingConfigurationFactory());
            BaseBehaviorElementFactory.Register(typeof(ServiceDescriptor), new BehaviorElementFactory());
            BaseBehaviorFactory.Register(typeof(ServiceDescriptor), new BehaviorFactory());
            BaseBindingFactory.Register(typeof(ServiceDescriptor), new BindingFactory());
        }

        private static void RegisterScriptClients()
        {
            ScriptClientRegistrator.RegisterType(typeof(ServiceDescriptor), new WebSvcShowScriptHelper());
        }

        #endregion

    }
}
