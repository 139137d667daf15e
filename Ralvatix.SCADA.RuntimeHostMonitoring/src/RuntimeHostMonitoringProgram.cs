using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.SCADA.RuntimeHostMonitoring.Design;
using Ralvatix.SCADA.RuntimeHostMonitoring.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.SharedMemory;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.SCADA.RuntimeHostMonitoring
{
	internal static class RuntimeHostMonitoringProgram
	{
        private static readonly DataGridViewTraceListener m_traceListener = new DataGridViewTraceListener();
        private static TimerThread m_refreshTimer;
        private const int RefreshTimeout = 5000;

        // parse system messages for monitoring status
        private static SharedMemory m_sharedMemory = new SharedMemory("WdtServiceLogMap", 1024);
        private static bool m_isSharedMemoryOpen = false;
        private static Int64 m_lastMessageId = 0;

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
		private static void Main()
		{
            // The assembly's type-library GUID is its Guid attribute (read directly: Mono has no
            // Marshal.GetTypeLibGuidForAssembly).
            var typeGuid = new Guid(((GuidAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(GuidAttribute))).Value);
            var mutexName = typeGuid.ToString();
            // The mutex name comes from the assembly's type library GUID, so every copy of this
            // executable contends for the same named mutex; the using block holds it until the
            // form closes.
            using (var mutex = new Mutex(false, mutexName))
            {
                // A zero timeout tests ownership without blocking; a second copy shows the warning
                // and exits.
                var hasHandle = mutex.WaitOne(0, false);
                if (!hasHandle)
                {
                    MessageBox.Show(Strings.SingleInstanceWarning, Strings.CloseAppCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // Log.Create() runs before the trace source is created, as
                // HostMonitoringLog.EnsureCreated asks.
                Log.Create();

                //Trace
                HostMonitoringLog.EnsureCreated();

                // Таймер для таблицы данных, сдержащей последнее сообщение монитора
                m_refreshTimer = new TimerThread(RefreshTimeout, RefreshTimeout, "RuntimeHostMonitoringProgram.RefreshTimer");
                m_refreshTimer.Tick += ReadNewTimeStamps;
                // The map is first opened here; if it cannot be opened now, each tick tries
                // to open it again.
                m_isSharedMemoryOpen = m_sharedMemory.OpenOnRead();
                m_refreshTimer.Start();
                m_lastMessageId = 0;

                Application.EnableVisualStyles();
                Application.Run(new Design.RuntimeHostMonitoringForm());
                // The timer's thread is a foreground thread: it is stopped once the form's loop has ended, or the
                // process would stay.
                m_refreshTimer.Dispose();
            }
		}

        /// <summary>
        /// Runs on the timer thread every five seconds. The map holds one string "id*text"; for
        /// example "42*Pump started" shows "Pump started" once, and a repeated id 42 or a lower id
        /// shows nothing.
        /// </summary>
        private static void ReadNewTimeStamps(object sender, EventArgs e)
        {
            try
            {
                if (!m_isSharedMemoryOpen)
                    m_isSharedMemoryOpen = m_sharedMemory.OpenOnRead();
                if (m_isSharedMemoryOpen)
                {
                    var logMessage = string.Empty;
                    m_sharedMemory.ReadString(out logMessage);
                    if (!string.IsNullOrEmpty(logMessage))
                    {
                        var svcMessage = logMessage.Split(new[] { '*' }, 2);
                        if (svcMessage.Length > 1 && !string.IsNullOrEmpty(svcMessage[0]))
                        {
                            var messageId = Int64.Parse(svcMessage[0]);
                            if (messageId > m_lastMessageId)
                            {
                                m_lastMessageId = messageId;
                                // TraceEvent, as TraceInformation does: Mono's TraceInformation reaches no listener.
                                HostMonitoringLog.Trace.TraceEvent(TraceEventType.Information, 0, svcMessage[1]);
                            }
                        }
                    }
                }

            }
            catch (Exception error)
            {
                // Any read or parse failure is logged to the system log, and polling just waits
                // for the next tick.
                Log.System.TraceData(TraceEventType.Error, 0, error);
            }
        }

        #region properties

        /// <summary>
        /// Gets text trace listener
        /// </summary>
        internal static DataGridViewTraceListener TraceListener
        {
            get { return m_traceListener; }
        }
        #endregion properties
    }
}
