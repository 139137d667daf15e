/*
 * Sets up the runtime library when Initialize is called. It registers the UI commands, then
 * registers the remote-access and terminal-server licenses with the license manager, and finally
 * gives the I/O errors form a way to reach the main window.
 */
using Ralvatix.Tools.HostFramework;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.Runtime
{
	[Initializer()]
	public class AssemblyInitializer : Ralvatix.Tools.IInitializable
    {
		#region IInitializable Members

        /// <summary>
        /// Инициализация библиотеки компонентов
        /// </summary>
		public void Initialize()
        {
            UICommandsRegistrator.Register();

            RegisterLicenses();

            // The delegate reads Shell.Instance.MainFrame each time it is called, so the form gets
            // whatever main frame exists at that moment rather than a value captured now.
            IOErrorsForm.Initialize(delegate() { return Shell.Instance.MainFrame; });
        }

		#endregion

        private static void RegisterLicenses()
        {
            Ralvatix.Tools.Security.LicenseManager.RegisterLicense(new RemoteAccessLicense());
            Ralvatix.Tools.Security.LicenseManager.RegisterLicense(new Security.TerminalServerAccessLicense());
        }
    }
}
