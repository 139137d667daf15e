/*
 * Performs the runtime client's setup in a fixed order. It registers UI commands, subscribes the
 * remote license checker, makes sure the reservation log exists, registers two license types, and
 * gives the I/O error form a way to reach the shell's main frame.
 */
using System;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.ObjectModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.RuntimeClient.Security;
using Ralvatix.Tools.Logging;
using Ralvatix.InterfaceProvider;

namespace Ralvatix.SCADA.RuntimeClient
{
    [Initializer]
    public class AssemblyInitializer : IInitializable
    {
        public void Initialize()
        {
            UICommandsRegistrator.Register();
            RemoteLicenseChecker.Subscribe();
            ReservationClientLog.EnsureCreated();
            RegisterLicenses();
            // A lambda is passed instead of the frame itself, so Shell.Instance.MainFrame is read
            // only when the form invokes the callback, not while Initialize runs.
            IOErrorsForm.Initialize(new GetMainFormAction(() => { return Shell.Instance.MainFrame; }));
        }

        private static void RegisterLicenses()
        {
            LicenseManager.RegisterLicense(new RemoteControlLicense());
            LicenseManager.RegisterLicense(new TerminalClientAccessLicense());
        }
    }
}
