/*
 * Reports the terminal-server sessions license component to LicenseBase: its key, localized
 * description, public flag, a demo maximum of one, and a count read from the running application.
 */
using System.Globalization;
using Ralvatix.Tools.Security;
using Resources = Ralvatix.SCADA.Runtime.Resources;

namespace Ralvatix.SCADA.Runtime.Security
{
    internal class TerminalServerAccessLicense: LicenseBase
    {
        const string c_Key = "Terminal.ServerSessions";
        const int c_MaximumInDemo = 1;

        public override string ComponentName
        {
            get { return c_Key; }
        }

        public override string Description
        {
            get { return Resources.Strings.TerminalServerLicenseDescription; }
        }

        public override bool IsPublic
        {
            get { return true; }
        }

        /// <summary>
        /// Formatted with the UI culture, so the demo limit 1 is reported as the string "1".
        /// </summary>
        public override string MaximumInDemo
        {
            get { return c_MaximumInDemo.ToString(CultureInfo.CurrentUICulture); }
        }

        /// <summary>
        /// Uses the live session count while RuntimeApplication.Instance exists, and LicenseBase's
        /// own count when it is null.
        /// </summary>
        protected override int Count()
        {
            var instance = RuntimeApplication.Instance;
            if (instance != null)
                return instance.TerminalServerSessionsCount;
            return base.Count();
        }
    }
}
