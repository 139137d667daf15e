/*
 * Loads the service configuration in two steps. First, app.config settings override the defaults
 * for the file name, service name and monitoring interval. Then the JSON file named there is read
 * from the application's base directory and deserialized into ApplicationSettings. Every failure
 * is logged and turned into a null result rather than an exception, so callers must handle null.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using Ralvatix.SCADA.RuntimeHostWdtService.Service;
using Newtonsoft.Json;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Configuration
{
    internal static class ConfigUtility
    {
        public static string ConfigurationFileName { get; set; } = "HostMonitoringConfiguration.json";
        public static string ServiceName { get; set; } = "DataRateServiceMonitoring";
        public static int MonitoringInterval { get; set; } = 15000;

        private const int MaxInterval = 10000;
        private const int MinInterval = 3000;

        public static ApplicationSettings GetApplicationListFromConfig()
        {
            // Must run first, because it may replace the ConfigurationFileName used to build the
            // path below.
            ReadAppConfiguration();
            try
            {
                string configurationFileNamePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationFileName);
                if (!File.Exists(configurationFileNamePath))
                {
                    WdtServiceLog.Trace.TraceData(TraceEventType.Error, 0, "File " + configurationFileNamePath + " not exist");
                    return null;
                }
                string configJsonText;
                // The file is read with Encoding.Default, the system code page on .NET Framework,
                // unless it starts with a byte order mark.
                using (StreamReader sr = new StreamReader(configurationFileNamePath, Encoding.Default))
                {
                    configJsonText = sr.ReadToEnd();
                }
                return JsonConvert.DeserializeObject<ApplicationSettings>(configJsonText);
            }
            catch (Exception ex)
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex.Message);
                return null;
            }
        }

        private static void ReadAppConfiguration()
        {
            try
            {
                // A missing key keeps the current value.
                ConfigurationFileName = ConfigurationManager.AppSettings["ConfigurationFileName"] ?? ConfigurationFileName;
                ServiceName = ConfigurationManager.AppSettings["ServiceName"] ?? ServiceName;
                // A missing or non-numeric interval is ignored without a log entry; only a parsed
                // value is range-checked.
                if (int.TryParse(ConfigurationManager.AppSettings["MonitoringInterval"], out int interval))
                {
                    // The bounds are inclusive: 3000 and 10000 are accepted, while 2999 or 10001
                    // are logged and the current value is kept.
                    if (interval >= MinInterval && interval <= MaxInterval)
                    {
                        MonitoringInterval = interval;
                    }
                    else
                    {
                        WdtServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Time limits [" + MinInterval + ", " + MaxInterval + "] exceded. MonitoringInterval set to default " + MonitoringInterval);
                    }
                }
            }
            catch (Exception ex)
            {
                WdtServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex.Message);
            }
        }
    }
}
