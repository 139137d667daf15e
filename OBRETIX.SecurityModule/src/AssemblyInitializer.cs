/*
 * Registers this module's view controllers when the assembly is initialized. Initialize runs five
 * registration steps in a fixed order, and RegisterViewControllers maps each of the Security,
 * Users and Groups types to one prototype controller object of its own.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.ViewControllers;
using OBRETIX.SecurityModule.WTClient;
using OBRETIX.SecurityModule.WTClient.ViewControllers;

namespace OBRETIX.SecurityModule
{
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        public void Initialize()
        {
            RegisterTypeProviders();
            RegisterModelItemProviders();
            RegisterViewControllers();
            RegisterFilters();
            RegisterTreeNodeActions();
        }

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
            ViewController.RegisterPrototype(typeof(Security), new SecurityViewController());
            ViewController.RegisterPrototype(typeof(Users), new UsersViewController());
            ViewController.RegisterPrototype(typeof(Groups), new GroupsViewController());
        }

        private static void RegisterFilters()
        {
        }
    }
}
