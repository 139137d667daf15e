/*
 * Licenses terminal client sessions under a fixed component key, marks the license public, allows
 * one session in demo mode, and counts the sessions in use from the running client application
 * when there is one.
 */
using System.Globalization;
using Ralvatix.Tools.Security;
using Ralvatix.SCADA.RuntimeClient.Resources;

namespace Ralvatix.SCADA.RuntimeClient.Security
{
    class TerminalClientAccessLicense : LicenseBase 
    {
        const string c_Key = "Terminal.ClientSessions";
        const int c_MaximumInDemo = 1;

        public override string ComponentName => c_Key;
        public override string Description => Strings.TerminalClientLicenseDescription;
        public override bool IsPublic => true;
        public override string MaximumInDemo => c_MaximumInDemo.ToString(CultureInfo.CurrentUICulture);

        /// <summary>
        /// Uses the live session count while RuntimeClientApplication.Instance exists, and
        /// otherwise falls back to LicenseBase's own count.
        /// </summary>
        protected override int Count()
        {
            RuntimeClientApplication app = RuntimeClientApplication.Instance;
            if (app != null)
                return app.TerminalClientSessionsCount;
            return base.Count();
        }
    }
}
