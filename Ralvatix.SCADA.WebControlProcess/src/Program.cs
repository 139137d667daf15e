/*
 * Entry point of the web control process. It parses the command line and opens the host
 * executable's configuration inside a FileSync scope. It reads the maximum log file size and the
 * "WebControlServer" trace level, then builds the ApplicationHost from the arguments. It then
 * creates the log and calls Init before Run. Any exception is traced and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Configuration;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.WebControl.Process
{
    class Program
    {
        [MTAThread]
        static void Main()
        {
            try
            {
                Dictionary<string, string> arguments = ProcessApplication.ParseArguments(Environment.GetCommandLineArgs());
                Configuration configuration;

                // The FileSync is held only while the configuration opens and is released when the
                // using block disposes it.
                using (FileSync fileSync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
                {
                    configuration = HostConfiguration.Instance.OpenAssemblyConfiguration("Ralvatix.SCADA.WebControlHost.exe", ConfigurationUserLevel.PerUserRoamingAndLocal);
                }

                // These defaults stay in effect when there is no config file or no logging
                // section.
                long logFileSize = 1024;
                SourceLevels sourceLevel = SourceLevels.All;
                if (configuration != null && configuration.HasFile)
                {
                    LogGlobalConfigurationItem.LogGlobalConfigurationSection logSection =
                        (LogGlobalConfigurationItem.LogGlobalConfigurationSection)configuration.GetSection("Ralvatix.Tools.Logging");
                    if (logSection != null)
                    {
                        logFileSize = logSection.MaxLogFileSize;
                        foreach (LogGlobalConfigurationItem.TraceSourceConfigurationElement traceSource in logSection.TraceSources)
                        {
                            // The match is case-sensitive and the loop does not stop, so the last
                            // matching entry wins.
                            if (traceSource.Name.Equals("WebControlServer"))
                            {
                                sourceLevel = traceSource.SourceLevels;
                            }
                        }
                    }
                }
                // A missing key throws KeyNotFoundException, which the catch block logs. Flags are
                // true only for the exact text "True"; "true" gives false.
                ApplicationHost host = new ApplicationHost(arguments["RegistrationInfo"], arguments["RegistrationKey"], bool.TrueString == arguments["IsTrial"], 0, 0, string.Empty, bool.TrueString == arguments["IsProtect"], logFileSize);
                WebControlProcessLog.EnsureCreated(sourceLevel);
                host.Init();
                host.Run();
            }
            catch (Exception exc)
            {
                Log.TraceException(WebControlProcessLog.Trace, TraceEventType.Error, exc, null, false);
            }
        }
    }
}
