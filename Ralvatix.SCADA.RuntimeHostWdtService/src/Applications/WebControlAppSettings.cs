/*
 * Builds the command line for the web control process from fixed constants, per-instance fields
 * and two values read from WebControlApplication.Instance at call time.
 */
using System.Text;
using Ralvatix.SCADA.WebControl;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Applications
{
    internal class WebControlAppSettings : IApplication
    {
        private const string ProcessURI = "DataRateWebControlProcess.rem";
        private const int ProcessPort = 49152;
        private const int DataExchangePeriod = 1000;

        private bool IsProtect;

        public string AppName { get; set; }

        public bool Enable { get; set; }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public string ProjectName { get; }

        private string ServerURL = "tcp://192.168.1.151:4314/Ralvatix.ObjectModel.ProjectServer.31rem";
        private bool WebRemoteControlLicenseEnabled = true;
        private string SessionId = "<session-id>";
        private bool IsTrial = true;

        public WebControlAppSettings(string projectName)
        {
            ProjectName = projectName;
        }

        public string GetArguments()
        {
            // Each option is written as a leading space, slash, name, equals sign and quoted
            // value, so the result starts with a space. For example, ProjectName Plant1 gives
            // /ProjectName="Plant1". Booleans appear as True or False.
            var builder = new StringBuilder();
            builder.AppendFormat(" /ProcessURI=\"{0}\"", ProcessURI);
            builder.AppendFormat(" /ProcessPort=\"{0}\"", ProcessPort);
            builder.AppendFormat(" /ServerURL=\"{0}\"", ServerURL);
            builder.AppendFormat(" /DataExchangePeriod=\"{0}\"", DataExchangePeriod);
            // The leasing time is passed in milliseconds, formatted with the current culture; for
            // example, 90 seconds becomes 90000.
            builder.AppendFormat(" /UserSessionLeasingTime=\"{0}\"", WebControlApplication.Instance.UserSessionLeasingTime.TotalMilliseconds);
            builder.AppendFormat(" /WebRemoteControl=\"{0}\"", WebRemoteControlLicenseEnabled);
            builder.AppendFormat(" /ProjectName=\"{0}\"", ProjectName);
            builder.AppendFormat(" /SessionId=\"{0}\"", SessionId);
            builder.AppendFormat(" /CollectUnusedViews=\"{0}\"", WebControlApplication.Instance.CollectUnusedViews);
            builder.AppendFormat(" /RegistrationInfo=\"{0}\"", string.Empty);
            builder.AppendFormat(" /RegistrationKey=\"{0}\"", string.Empty);
            builder.AppendFormat(" /IsProtect=\"{0}\"", IsProtect);
            builder.AppendFormat(" /IsTrial=\"{0}\"", IsTrial);
            return builder.ToString();
        }
    }
}
