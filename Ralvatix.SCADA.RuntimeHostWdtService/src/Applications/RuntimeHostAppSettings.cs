/*
 * Settings for the Runtime Host application, whose arguments name the project and which is also
 * monitored. IsActive probes the server through CheckRuntimeHostHelper, and PossibleToRestart
 * applies the restart count and spacing limits from these properties.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Applications
{
    internal class RuntimeHostAppSettings : IApplication, IActive
    {
        public string AppName { get; set; }

        public bool Enable { get; set; }

        public string ProjectName { get; set; }

        /// <summary>
        /// Открытие, мин
        /// </summary>
        public int OpeningTimeout { get; set; }

        /// <summary>
        /// Закрытие, мин
        /// </summary>            
        public int ClosingTimeout { get; set; }

        public int Port { get; set; }

        public int MaxCountRestart { get; set; }

        /// <summary>
        /// Таймаут на рестарт в минутах
        /// </summary>
        public int RestartTimeout { get; set; }

        /// <summary>
        /// Server address found by FindIpAddress and cached after the first success; empty until
        /// then.
        /// </summary>
        private string m_ipAddress = string.Empty;

        public RuntimeHostAppSettings(bool enable, int port, string projectName, int openingTimeout, int closingTimeout, int maxCountRestart, int restartTimeout)
        {
            Constraints.CheckNotNullOrEmpty(projectName, nameof(projectName));
            Constraints.CheckNotNull(port, nameof(port));
            Constraints.CheckNotNull(enable, nameof(enable));
            Constraints.CheckNotNull(openingTimeout, nameof(openingTimeout));
            Constraints.CheckNotNull(closingTimeout, nameof(closingTimeout));
            Constraints.CheckNotNull(maxCountRestart, nameof(maxCountRestart));
            Constraints.CheckNotNull(restartTimeout, nameof(restartTimeout));

            Enable = enable;
            Port = port;
            ProjectName = projectName;
            OpeningTimeout = openingTimeout;
            ClosingTimeout = closingTimeout;
            MaxCountRestart = maxCountRestart;
            RestartTimeout = restartTimeout;
        }

        public string GetArguments()
        {
            // Example: project Plant1 gives "/proj:Plant1"; the name is not quoted, unlike the
            // client host's argument.
            return "/proj:" + ProjectName;
        }

        public bool IsActive()
        {
            // The search runs only when nothing is cached and a port is set. A failed search
            // leaves the field empty, so it is retried on the next call, and in the meantime
            // CheckServerStatus sees an empty address and follows its opening-timeout path.
            if (string.IsNullOrEmpty(m_ipAddress) && Port != 0)
            {
                m_ipAddress = CheckRuntimeHostHelper.FindIpAddress(Port);
            }
            return CheckRuntimeHostHelper.CheckServerStatus(OpeningTimeout, ClosingTimeout, Port, m_ipAddress);
        }

        public bool PossibleToRestart(int currentCountRestart, DateTime lastRestartDateTime)
        {
            // A restart needs fewer than MaxCountRestart restarts so far and more than
            // RestartTimeout minutes since the last one.
            return CheckRuntimeHostHelper.CheckPossibleToRestart(MaxCountRestart, RestartTimeout, currentCountRestart, lastRestartDateTime);
        }
    }
}
