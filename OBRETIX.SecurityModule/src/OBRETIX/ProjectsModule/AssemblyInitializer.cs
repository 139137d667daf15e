/*
 * Sets up the projects module when the host framework calls Initialize on this attribute-marked
 * class. Initialize runs five registration steps in a fixed order, and only the view controller
 * step registers anything: three security-related types, each with its own controller.
 */
namespace OBRETIX.ProjectsModule
{
	[Ralvatix.Tools.HostFramework.Initializer]
	public class AssemblyInitializer : Ralvatix.Tools.IInitializable
	{
		public void Initialize()
		{
			RegisterTypeProviders();
			RegisterModelItemProviders();
			RegisterViewControllers();
			RegisterFilters();
            RegisterTreeNodeActions();
		}

        /// <summary>
        /// Регистрация параметров Tree.NodeAction
        /// </summary>
        private static void RegisterTreeNodeActions()
        {
        }

		private static void RegisterTypeProviders()
		{
		}
		private static void RegisterModelItemProviders()
		{
		}

		private static void RegisterViewControllers()
		{
            // Each call pairs a model type with one controller instance, created once here during
            // initialization and registered as that type's prototype.
            Ralvatix.Tools.ViewControllers.ViewController.RegisterPrototype(typeof(OBRETIX.SecurityModule.WTClient.Security), new OBRETIX.SecurityModule.WTClient.ViewControllers.SecurityViewController());
			Ralvatix.Tools.ViewControllers.ViewController.RegisterPrototype(typeof(OBRETIX.SecurityModule.Users), new OBRETIX.SecurityModule.WTClient.ViewControllers.UsersViewController());
			Ralvatix.Tools.ViewControllers.ViewController.RegisterPrototype(typeof(OBRETIX.SecurityModule.WTClient.Groups), new OBRETIX.SecurityModule.WTClient.ViewControllers.GroupsViewController());
		}

        private static void RegisterFilters()
        {
        }
	}
}
