/*
 * Registers the XAML presentation type and its helpers with the host's shared registries. These
 * are a view controller prototype, a script display helper, a project server service, a
 * presentation proxy, a context-lookup strategy, two verification rules, a verification visitor
 * extension and a deserialization factory. Initialize performs the regular registrations in a
 * fixed order. InitializeHiddenFearures separately registers the new-presentation wizard, so the
 * wizard is added only when the host calls that second method. Each registration passes a type
 * plus either a single shared instance or a second type.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.XamlPresentation.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.ObjectModel.XamlPresentation.ViewControllers;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.XamlPresentation.Binding;
using Ralvatix.ObjectModel.XamlPresentation.Verification;
using Ralvatix.ObjectModel.XamlPresentation.Wizards;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.XamlPresentation
{
	/// <summary>
	/// Инициализатор сборки.
	/// </summary>
	[Initializer]
	public sealed class AssemblyInitializer: IInitializable, IHasHiddenFeatures
	{
		#region --- IInitializable Members ---------

		/// <summary>
		/// Инициализация.
		/// </summary>
		public void Initialize()
		{
            RegisterViewControllers();
            RegisterScriptClients();
            RegisterProjectServerServices();
            RegisterPresentationProxies();
            RegisterFindValidContextStrategies();
            RegisterVerificationRules();
            RegisterVerificationVisitors();
            RegisterSerializationFactories();
		}

        #endregion

		#region --- IHasHiddenFeatures Members -----

		/// <summary>
		/// Инициализация дополнительных скрытых функций.
		/// </summary>
		public void InitializeHiddenFearures()
		{
            // Kept apart from Initialize, so the wizard is registered only when the host invokes
            // this method.
            RegisterWizards();
		}

		#endregion

        #region --- Initialization -----------------

        private static void RegisterWizards()
        {
            WizardBase.Register("NewPresentationWizard", new NewXamlPresentationWizard());
        }

        private static void RegisterViewControllers()
        {
            // One prototype instance is registered for every XamlPresentation; the show helper
            // later asks ViewController.GetViewController for a presentation's controller.
            ViewController.RegisterPrototype(typeof(XamlPresentation), new XamlPresentationViewController());
        }

        private static void RegisterScriptClients()
        {
            // The registered helper casts the client it receives to XamlView and opens the view
            // controller of that view's owner.
            ScriptClientRegistrator.RegisterType(typeof(XamlPresentation), new XamlPresentationShowHelper());
        }

        private static void RegisterProjectServerServices()
        {
            // The service is keyed by XamlProvider's own type rather than by an interface.
            ProjectServer.RegisterService(typeof(XamlProvider), new XamlProvider());
        }

        private static void RegisterPresentationProxies()
        {
            PresentationProxy.RegisterProxyType(typeof(XamlPresentation), typeof(XamlPresentationProxy));
        }

        private static void RegisterFindValidContextStrategies()
        {
            // The first type is where the lookup starts and the second is the context type wanted,
            // matching the strategy's name.
            Locator.RegisterFindValidContextStrategy(
                typeof(XamlView),
                typeof(ObjectTreeNode),
                new FindValidContextFromXamlViewToObjectTreeNodeStrategy());
        }

        private static void RegisterVerificationRules()
        {
            // Both rules are registered under the same type, so a XamlPresentation is checked for
            // compiling and for valid script arguments.
            VerificationManager.RegisterRule(typeof(XamlPresentation), new XamlPresentationScriptMustCompileRule());
            VerificationManager.RegisterRule(typeof(XamlPresentation), new XamlPresentationScriptArgumentsValidRule());
        }

        private static void RegisterVerificationVisitors()
        {
            VerificationVisitor.RegisterExtention(typeof(XamlPresentation), new XamlPresentationVerificationVisitorExtention());
        }

        private static void RegisterSerializationFactories()
        {
            // XamlPresentation.Load reads back what XamlPresentation.Serialize writes: base data,
            // then a version number, then the XamlView.
            ObjectFactory.Register(typeof(XamlPresentation), XamlPresentation.Load);
        }

        #endregion
    }
}
