/*
 * Hooks the report features into the host framework when the assembly is initialized. Initialize
 * first registers the UI commands and attaches a handler to the view command group's sender, then
 * registers the report license. After that it runs a series of static helpers. Each helper hands
 * report types and their companion objects to a static registry of the host: wizards, view
 * controllers, verification rules, designer command handlers, find and script entries, and a load
 * factory. The class stores nothing itself, so all of its effects live in those registries.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.FindServices;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Security;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Reports.VerificationService;
using Ralvatix.ObjectModel.Reports.ViewControllers;
using Ralvatix.ObjectModel.Reports.Trees.Design;
using Ralvatix.Reporting.Designer.Designer;
using Ralvatix.Reporting.Designer;
using Ralvatix.ObjectModel.Reports.Wizards;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Reports.Server;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.Reports
{
    [InitializerAttribute]
    public class AssemblyInitializer : IInitializable
    {
        #region IInitializable Members
        public void Initialize()
        {
            // Command registration comes before the lookup of the view group by ViewGroupId on the
            // next line. The UICommandsHandler advised there listens on that group's
            // CommandSender.
            UICommandsRegistrator.Register();
            Shell.Instance.GetGroupCommand(UICommandsRegistrator.ViewGroupId).CommandSender.Advise(new UICommandsHandler());

            /// Register Ralvatix.ObjectModel.Reports license
            LicenseManager.RegisterLicense(new ReportLicense());

            // The helpers below are independent static calls, and each adds one kind of entry to a
            // host registry. The verification rules they add are the rule classes that follow this
            // initializer.
            RegisterWizards();
            RegisterLocalProjectItemServices();
            RegisterViewControllers();
            RegisterTreeNodeActions();
            RegisterRemoteServices();
            RegisterProjectServerServices();
            RegisterPresentationProxies();
            RegisterVerificationVisitors();
            RegisterVerificationRules();
            RegisterDesignerCommandHandlers();
            RegisterFindTypes();
            RegisterScriptClients();
            RegisterSerializationFactories();
            RegisterFindValidContextStrategies();
        }
        #endregion

        #region Registration
        /// <summary>
        /// Both ReportPresentation and ReportPresentationProxy map to the
        /// IDataSourcesAndParametersRuntimeProvider target, each with its own instance of the same
        /// strategy class. A lookup starting from either type is therefore handled by the same
        /// strategy logic.
        /// </summary>
        static void RegisterFindValidContextStrategies()
        {
            Locator.RegisterFindValidContextStrategy(typeof(ReportPresentation), typeof(IDataSourcesAndParametersRuntimeProvider), 
                                                     new FindValidContexFromReportPresentationToRuntimeProviderStrategy(), true);
            Locator.RegisterFindValidContextStrategy(typeof(ReportPresentationProxy), typeof(IDataSourcesAndParametersRuntimeProvider), 
                                                     new FindValidContexFromReportPresentationToRuntimeProviderStrategy(), true);
        }

        static void RegisterScriptClients()
        {
            ScriptClientRegistrator.RegisterType(typeof(ReportPresentation), new ReportPresentationShowHelper());
        }
        static void RegisterFindTypes()
        {
            FindObjectRegistrator.RegisterType(typeof(ReportPresentation), FindTypeGroup.Scripts);
        }
        static void RegisterVerificationVisitors()
        {
            VerificationVisitor.RegisterExtention(typeof(ReportPresentation), new ReportPresentationVerificationVisitorExtention());
        }
        static void RegisterWizards()
        {
            WizardBase.Register("NewPresentationWizard", new NewReportPresentationWizard());
        }
        /// <summary>
        /// Local project items get ReportManager by id and type here, while remote project items
        /// get it through the ReportManagerFactory added in RegisterRemoteServices.
        /// </summary>
        static void RegisterLocalProjectItemServices()
        {
            LocalProjectItem.AddCustomServiceType(ReportManager.Id, typeof(ReportManager), ProjectItemTypes.Normal);
        }
        static void RegisterViewControllers()
        {
            // Prototype instances are registered per type: one controller for ReportManager and
            // one for ReportPresentation.
            ViewController.RegisterPrototype(typeof(ReportManager), new ReportManagerViewController());
            ViewController.RegisterPrototype(typeof(ReportPresentation), new ReportPresentationViewController());
        }
        static void RegisterTreeNodeActions()
        {
            ProjectTreeBuilder.RegisterProjectTreeBuilderProjectItemRootNodeControl(new ProjectItemTreeControlReportmManagerNodeBuilder());
        }
        static void RegisterRemoteServices()
        {
            RemoteProjectItem.AddCustomServiceFactory(new ReportManagerFactory());
        }
        static void RegisterProjectServerServices()
        {
            // A single ReportServer instance, created here, is registered under its own type.
            ProjectServer.RegisterService(typeof(ReportServer), new ReportServer());
        }
        static void RegisterPresentationProxies()
        {
            // Pairs ReportPresentation with ReportPresentationProxy as its proxy type.
            // RegisterFindValidContextStrategies covers both types of this pair.
            PresentationProxy.RegisterProxyType(typeof(ReportPresentation), typeof(ReportPresentationProxy));
        }
        static void RegisterVerificationRules()
        {
            // All five rules target ReportPresentation, and each rule class throws
            // InvalidArgumentVerificationException for any other argument type. The trouble
            // factory entry is keyed by the string "DataSourceTrouble" and builds instances
            // through the DataSourceTrouble.Create delegate.
            VerificationManager.RegisterRule(typeof(ReportPresentation), new ScheduleLocatorShouldBeValidRule());
            VerificationManager.RegisterRule(typeof(ReportPresentation), new ReportPresentationScriptMustCompileRule());
            VerificationManager.RegisterRule(typeof(ReportPresentation), new ReportPresentationScriptArgumentsValidRule());
            VerificationManager.RegisterRule(typeof(ReportPresentation), new ReportPresentationEmailParametersValidRule());
            VerificationManager.RegisterRule(typeof(ReportPresentation), new ReportPresentationMustBeValidRule());
            Trouble.Factory.Register("DataSourceTrouble", typeof(DataSourceTrouble), 
                                     new TroubleFactory.CreateTroubleDelegate(DataSourceTrouble.Create));
        }
        static void RegisterDesignerCommandHandlers()
        {
            // The ShowPropertiesWindow handler is an anonymous delegate, so Shell.Instance is read
            // each time the command runs.
            DesignerCommandHandlersRegistrator.Register(DesignerCommand.ShowPropertiesWindow, delegate
            {
                Shell.Instance.PropertyWindow.ShowWindow(true);
            });
            // Creating the SimpleAction from DataSourcesView.Instance.Show reads Instance now, at
            // registration, and binds the delegate to that object. ShowParameters below is a
            // static method and needs no instance.
            DesignerCommandHandlersRegistrator.Register(DesignerCommand.OpenDataSourcesWindow, 
                                                        new SimpleAction(DataSourcesView.Instance.Show));
            DesignerCommandHandlersRegistrator.Register(DesignerCommand.OpenParametersWindow, 
                                                        new SimpleAction(ReportPresentationViewController.ShowParameters));
        }
        static void RegisterSerializationFactories()
        {
            // ReportPresentation.Load is registered with the ObjectFactory of the CustomSerialize
            // namespace as the method that builds ReportPresentation objects.
            ObjectFactory.Register(typeof(ReportPresentation), ReportPresentation.Load);
        }
        #endregion
    }
}
