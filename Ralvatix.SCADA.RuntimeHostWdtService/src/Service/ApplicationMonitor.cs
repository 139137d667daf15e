using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Ralvatix.SCADA.RuntimeHostWdtService.Applications;
using Ralvatix.SCADA.RuntimeHostWdtService.Configuration;
using Ralvatix.Tools.SharedMemory;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.SCADA.RuntimeHostWdtService.Service
{
	/// <summary>
	/// Monitoring loop of the watchdog: every MonitoringInterval ms each enabled program of the
	/// settings is started again when it does not run, or runs and is not active, as long as its
	/// restart limits allow. Each log line also goes to the shared memory WdtServiceLogMap as
	/// "id*text" with a rising id, where the host monitor reads it.
	/// </summary>
	internal class ApplicationMonitor : IDisposable
	{
		private class RestartState
		{
			public int Count;
			public DateTime LastRestart = DateTime.MinValue;
			/// <summary>
			/// The process this loop started last. Under Mono another process's name is the runtime's
			/// (mono-sgen), so the program is also known as running through this process.
			/// </summary>
			public Process Started;
		}

		private readonly SharedMemory m_sharedMemory = new SharedMemory("WdtServiceLogMap", 1024);
		private readonly Dictionary<string, RestartState> m_restarts = new Dictionary<string, RestartState>();
		private bool m_isSharedMemoryOpen;
		private long m_messageId;
		private TimerThread m_timer;

		public void Start()
		{
			// Reads the app settings first, so the interval of the configuration is the timer's.
			ConfigUtility.GetApplicationListFromConfig();
			m_isSharedMemoryOpen = m_sharedMemory.Open();
			m_timer = new TimerThread(0, ConfigUtility.MonitoringInterval, "WdtService.Monitoring");
			m_timer.Tick += (sender, e) => CheckApplications();
			m_timer.Start();
		}

		/// <summary>
		/// One pass of the loop.
		/// </summary>
		public void CheckApplications()
		{
			try
			{
				ApplicationSettings settings = ConfigUtility.GetApplicationListFromConfig();
				if (settings == null)
					return;

				if (settings.RuntimeHostAppSettings != null && settings.RuntimeHostAppSettings.Enable)
					CheckApplication(settings.RuntimeHostAppSettings);
				if (settings.RuntimeClientHostAppSettings != null && settings.RuntimeClientHostAppSettings.Enable)
					CheckApplication(settings.RuntimeClientHostAppSettings);
				if (settings.WebControlAppSettings != null && settings.WebControlAppSettings.Enable)
					CheckApplication(settings.WebControlAppSettings);
			}
			catch (Exception ex)
			{
				WriteLog(TraceEventType.Error, ex.Message);
			}
		}

		private void CheckApplication(IApplication application)
		{
			var manager = new ApplicationManager(application);
			RestartState state;
			if (!m_restarts.TryGetValue(application.AppName, out state))
				m_restarts[application.AppName] = state = new RestartState();

			var processes = new List<Process>(Process.GetProcessesByName(application.AppName));
			if (state.Started != null && !state.Started.HasExited && !processes.Exists(process => process.Id == state.Started.Id))
				processes.Add(state.Started);
			// A program without liveness settings counts as working while it runs.
			if (processes.Count > 0 && (manager.RestartSettings == null || manager.IsActive()))
				return;

			if (!manager.PossibleToRestart(state.Count, state.LastRestart))
				return;

			foreach (Process process in processes)
			{
				WriteLog(TraceEventType.Warning, application.AppName + " is not active and is stopped");
				process.Kill();
			}

			string arguments = manager.GetArgument();
			state.Started = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, application.AppName + ".exe"), arguments);
			state.Count++;
			state.LastRestart = DateTime.Now;
			WriteLog(TraceEventType.Information, application.AppName + " started " + arguments);
		}

		private void WriteLog(TraceEventType eventType, string text)
		{
			WdtServiceLog.Trace.TraceData(eventType, 0, text);
			if (m_isSharedMemoryOpen)
				m_sharedMemory.WriteString(++m_messageId + "*" + text);
		}

		public void Dispose()
		{
			if (m_timer != null)
			{
				m_timer.Dispose();
				m_timer = null;
			}
			if (m_isSharedMemoryOpen)
			{
				m_sharedMemory.Close();
				m_isSharedMemoryOpen = false;
			}
		}
	}
}
