/*
 * Reports on terminal server sessions for the host process. It counts instances of a named process
 * that run in RDP sessions, tells whether the running executable differs from the expected name,
 * and shows message boxes in the current session. Each query makes a new LocalServerHandle and
 * calls NativeMethodsHelper. Failures are logged to Log.System rather than thrown, so callers get
 * null, a list that is not null, or a partial count. IsProcessRenamed writes process and session
 * diagnostics to the log before it compares names. The only state is ProcessName and IdSession,
 * both set in the constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security.TerminalManaging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security
{
	/// <summary>
	/// ProcessName is the expected executable name without extension, and it is compared without
	/// regard to case.
	/// </summary>
	public class TerminalProcessInfo : IProcessTerminalSession, IDisposable
	{
		#region Construction
		/// <summary>
		/// procName must not be null or empty. IdSession falls back to -2 when the session id of
		/// the current process cannot be read.
		/// </summary>
		public TerminalProcessInfo(string procName)
		{
			Constraints.CheckNotNullOrEmpty(procName, "procName");
			ProcessName = procName;
			try
			{
				IdSession = Process.GetCurrentProcess().SessionId;
			}
			catch
			{
				IdSession = -2;
			}
		}
		#endregion

		#region Protected/Private
		/// <summary>
		/// Gives null on failure. NullReferenceException is logged as a warning and any other
		/// exception as an error.
		/// </summary>
		private string ClientComputerName
		{
			get
			{
				ITerminalServerHandle terminalServerHandle = new LocalServerHandle();
				string clientComputerName = null;

				try
				{
					clientComputerName = NativeMethodsHelper.QuerySessionInformationForClientComputerName(terminalServerHandle, Process.GetCurrentProcess().SessionId);
				}
				catch (NullReferenceException e)
				{
					Log.System.TraceData(TraceEventType.Warning, 0, e);
				}
				catch (Exception e)
				{
					Log.System.TraceData(TraceEventType.Error, 0, e);
				}

				return clientComputerName;
			}
		}

		/// <summary>
		/// Gives null on failure, with the same logging as ClientComputerName.
		/// </summary>
		private WtsClientAddress ClientAddress
		{
			get
			{
				ITerminalServerHandle terminalServerHandle = new LocalServerHandle();
				WtsClientAddress clientAddress = null;

				try
				{
					clientAddress = NativeMethodsHelper.QuerySessionInformationForClientAddress(terminalServerHandle, Process.GetCurrentProcess().SessionId);
				}
				catch (NullReferenceException e)
				{
					Log.System.TraceData(TraceEventType.Warning, 0, e);
				}
				catch (Exception e)
				{
					Log.System.TraceData(TraceEventType.Error, 0, e);
				}

				return clientAddress;
			}
		}


		/// <summary>
		/// Maps each native session record to a WtsSession that holds only its state, id and
		/// station name. Errors are logged, and the list is still returned.
		/// </summary>
		public IList<WtsSession> GetSessions()
		{
			ITerminalServerHandle terminalServerHandle = new LocalServerHandle();
			var allSessions = new List<WtsSession>();

			try
			{
				IList<WtsSessionInfoNative> sessionInfoNatives = NativeMethodsHelper.GetSessionInfos(terminalServerHandle);

				allSessions.AddRange
				(
					sessionInfoNatives.Select
					(
						sessionInfo =>
						{
							return new WtsSession
							{
								State = sessionInfo.State,
								SessionId = sessionInfo.SessionId,
								WinStationName = sessionInfo.WinStationName
							};
						}
					)
				);
			}
			catch (Exception e)
			{
				Log.System.TraceData(TraceEventType.Error, 0, e);
			}

			return allSessions;
		}

		/// <summary>
		/// Looks up the domain, user and times for one session id. It gives null on failure, so
		/// callers must check for it.
		/// </summary>
		private WtsSession GetSessionInfo(int id)
		{
			ITerminalServerHandle terminalServerHandle = new LocalServerHandle();
			WtsSession session = null;

			try
			{
				session = NativeMethodsHelper.QuerySessionInformationForSessionInfo(terminalServerHandle, id);
			}
			catch (NullReferenceException e)
			{
				Log.System.TraceData(TraceEventType.Warning, 0, e);
			}
			catch (Exception e)
			{
				Log.System.TraceData(TraceEventType.Error, 0, e);
			}

			return session;
		}

		public int IdSession
		{
			get;
			private set;
		}

		public bool InTerminalSession
		{
			get { return SystemInformation.TerminalServerSession; }
		}

		/// <summary>
		/// Gathers processes under ProcessName, under the short (8.3) form of the host module name,
		/// and under the surrogate rule below. It then counts only those whose session uses the RDP
		/// protocol. For example, three matches with two in RDP sessions and one on the console
		/// give 2.
		/// </summary>
		public virtual int GetSessionsCount()
		{
			ITerminalServerHandle terminalServerHandle = new LocalServerHandle();
			var _allProcesses = Process.GetProcessesByName(ProcessName).ToList();
			var _alias = Process.GetProcessesByName(ShortProcessName);
			_allProcesses.AddRange(_alias);
			// Surrogates are processes not yet collected whose name starts with "Ralvatix" and
			// whose file in the host module's directory expands to ProcessName as its long name.
			var _surogate = from p in Process.GetProcesses()
											where (((!_allProcesses.Exists(lpr => lpr.Id == p.Id))
												   && p.ProcessName.StartsWith("Ralvatix", StringComparison.InvariantCultureIgnoreCase))
												   && GetLongProcessName(p.ProcessName).Equals(ProcessName, StringComparison.InvariantCultureIgnoreCase))
											select p;
			_allProcesses.AddRange(_surogate);

			int processCount = 0;
			foreach (var value in _allProcesses)
			{
				// Built before the native call, so a failure can be logged together with the
				// process it concerns.
				string processNameIdSessionId = string.Format(CultureInfo.CurrentCulture,
																											"Process Name = {0}, Process ID = {1}, Session ID = {2}",
																											value.ProcessName,
																											value.Id,
																											value.SessionId);

				try
				{
					WtsProtocolType protocolType = NativeMethodsHelper.QuerySessionInformationForClientProtocolType(terminalServerHandle, value.SessionId);
					if (protocolType == WtsProtocolType.WtsRDP)
					{
						++processCount;
					}

					Log.System.TraceData(TraceEventType.Information, 0, string.Format(CultureInfo.CurrentCulture,
																																				 "Process Name = {0}, Process ID = {1}, Session ID = {2}, Protocol type = {3}",
																																				 value.ProcessName,
																																				 value.Id,
																																				 value.SessionId,
																																				 protocolType));
				}
				catch (NullReferenceException e)
				{
					// A failure on one process is logged, that process is not counted, and the
					// loop goes on.
					Log.System.TraceData(TraceEventType.Warning, 0, new Exception(processNameIdSessionId, e));
				}
				catch (Exception e)
				{
					Log.System.TraceData(TraceEventType.Error, 0, new Exception(processNameIdSessionId, e));
				}
			}

			return processCount;
		}

		public string ProcessName
		{
			get;
			private set;
		}

		/// <summary>
		/// The host module's file name expanded to its long form, without extension.
		/// </summary>
		private string LongProcessName
		{
			get
			{
				string currentExe = HostConfiguration.GetModuleName();
				return Path.GetFileNameWithoutExtension(NativeMethodsHelper.ToLongPathFileName(currentExe));
			}
		}

		/// <summary>
		/// Looks for processName plus ".exe" in the host module's directory. When that directory is
		/// unknown it returns an empty string, which never equals ProcessName because the
		/// constructor rejects an empty name.
		/// </summary>
		private string GetLongProcessName(string processName)
		{
			string currentDirectory = Path.GetDirectoryName(HostConfiguration.GetModuleName());
			if (string.IsNullOrEmpty(currentDirectory))
			{
				return string.Empty;
			}

			string neededExe = Path.Combine(currentDirectory, processName) + ".exe";
			return Path.GetFileNameWithoutExtension(NativeMethodsHelper.ToLongPathFileName(neededExe));
		}

		/// <summary>
		/// The host module's file name in its short 8.3 form, without extension.
		/// </summary>
		private string ShortProcessName
		{
			get
			{
				string currentExe = HostConfiguration.GetModuleName();
				return Path.GetFileNameWithoutExtension(NativeMethodsHelper.ToShortPathFileName(currentExe));
			}
		}

		/// <summary>
		/// The process list is written only when verbose tracing is on. The sessions, client name,
		/// client address and current session are always attempted, each in its own try, so one
		/// failure does not skip the rest.
		/// </summary>
		private void DumpProcessesData()
		{
			if (Log.System.Switch.ShouldTrace(TraceEventType.Verbose))
			{
				Log.System.TraceData(TraceEventType.Information, 0, string.Format(CultureInfo.CurrentCulture, "CurrentProcess in Terminal Session = {0}", InTerminalSession));
				try
				{
					Process[] processes = Process.GetProcesses();

					using (var sw = new StringWriter(CultureInfo.CurrentCulture))
					{
						using (var xw = new XmlTextWriter(sw))
						{
							xw.Formatting = Formatting.Indented;
							xw.WriteStartDocument();
							xw.WriteStartElement("Processes");
							xw.WriteAttributeString("Count", processes.Length.ToString(CultureInfo.CurrentCulture));

							foreach (Process process in processes)
							{
								xw.WriteStartElement("Process");
								xw.WriteAttributeString("Id", process.Id.ToString(CultureInfo.CurrentCulture));
								xw.WriteAttributeString("SessionId", process.SessionId.ToString(CultureInfo.CurrentCulture));
								xw.WriteAttributeString("ProcessName", process.ProcessName);
								xw.WriteEndElement();
							}

							xw.WriteEndElement();
							xw.WriteEndDocument();
							xw.Flush();
							sw.Flush();

							Log.System.TraceData(TraceEventType.Information, 0, sw.ToString());
						}
					}
				}
				catch (Exception e)
				{
					Log.System.TraceData(TraceEventType.Error, 0, e);
				}
			}

			try
			{
				IList<WtsSession> sessions = GetSessions();
				if (sessions.Count > 0)
				{
					using (var sw = new StringWriter(CultureInfo.CurrentCulture))
					{
						using (var xw = new XmlTextWriter(sw))
						{
							xw.Formatting = Formatting.Indented;
							xw.WriteStartDocument();
							xw.WriteStartElement("Sessions");
							xw.WriteAttributeString("Count", sessions.Count.ToString(CultureInfo.CurrentCulture));

							foreach (WtsSession session in sessions)
							{
								xw.WriteStartElement("Session");
								xw.WriteAttributeString("SessionId", session.SessionId.ToString(CultureInfo.CurrentCulture));
								xw.WriteAttributeString("WinStationName", session.WinStationName);
								xw.WriteAttributeString("State", session.State.ToString());

								// One extra query per session. The domain, user and time
								// attributes are written only when it succeeds.
								WtsSession sessionInfo = GetSessionInfo((int)session.SessionId);
								if (sessionInfo != null)
								{
									xw.WriteAttributeString("Domain", sessionInfo.Domain);
									xw.WriteAttributeString("UserName", sessionInfo.UserName);
									xw.WriteAttributeString("LogonTimeUTC", sessionInfo.LogonTime.ToString(CultureInfo.CurrentCulture));
									xw.WriteAttributeString("ConnectTimeUTC", sessionInfo.ConnectTime.ToString(CultureInfo.CurrentCulture));
								}

								xw.WriteEndElement();
							}

							xw.WriteEndElement();
							xw.WriteEndDocument();
							xw.Flush();
							sw.Flush();

							Log.System.TraceData(TraceEventType.Information, 0, sw.ToString());
						}
					}
				}
			}
			catch (Exception e)
			{
				Log.System.TraceData(TraceEventType.Error, 0, e);
			}

			try
			{
				// ClientComputerName may be null here, and it is formatted as empty.
				Log.System.TraceData(TraceEventType.Information, 0, string.Format(CultureInfo.CurrentCulture, "Environment UserName = {0}, ClientComputerName = {1}", Environment.UserName, ClientComputerName));
			}
			catch (Exception e)
			{
				Log.System.TraceData(TraceEventType.Error, 0, e);
			}

			try
			{
				WtsClientAddress clientAddress = ClientAddress;
				if (clientAddress != null)
				{
					Log.System.TraceData(TraceEventType.Information, 0, string.Format(CultureInfo.CurrentCulture, "ClientAddress: ClientAddressFamily = {0}, ClientAddress = {1}", clientAddress.Family, clientAddress.Address));
				}
			}
			catch (Exception e)
			{
				Log.System.TraceData(TraceEventType.Error, 0, e);
			}

			try
			{
				WtsSession current = GetSessionInfo(Process.GetCurrentProcess().SessionId);
				if (current != null)
				{
					Log.System.TraceData(TraceEventType.Information, 0, string.Format(CultureInfo.CurrentCulture, "Current SessionInfo: SessionId = {0}, WinStationName = {1}, Domain = {2}, UserName = {3}, LogonTimeUTC = {4}, ConnectTimeUTC = {5}", current.SessionId, current.WinStationName, current.Domain, current.UserName, current.LogonTime, current.ConnectTime));
				}
			}
			catch (Exception e)
			{
				Log.System.TraceData(TraceEventType.Error, 0, e);
			}
		}

		#endregion

		#region ITerminalSession Members
		/// <summary>
		/// True only when neither the current process name nor the long host module name equals
		/// ProcessName, ignoring case. For example, with ProcessName "App", a process running from
		/// "App2.exe" gives true. Every read also dumps diagnostics to the log.
		/// </summary>
		public bool IsProcessRenamed
		{
			get
			{
				DumpProcessesData();
				var currentProc = Process.GetCurrentProcess();
				Log.System.TraceData(TraceEventType.Information, 0, string.Format(CultureInfo.CurrentCulture, "Process name = {0}, CurrentProcessName = {1}, CurrentMainModuleNameExe = {2}, CurrentMainModuleOriginalFileNameExe = {3}", ProcessName, currentProc.ProcessName, currentProc.MainModule.ModuleName, currentProc.MainModule.FileVersionInfo.OriginalFilename ?? "Not included"), null, false);
				return (!currentProc.ProcessName.Equals(ProcessName, StringComparison.InvariantCultureIgnoreCase))
						 && (!LongProcessName.Equals(ProcessName, StringComparison.InvariantCultureIgnoreCase));
			}
		}
		#endregion

		#region MessageBox Display
		public static void MessageBox(string text)
		{
			// A null caption, one OK button, no icon, no timeout and no waiting.
			MessageBox(text, null);
		}

		public static void MessageBox(string text, string caption)
		{
			MessageBox(text, caption, RemoteMessageBoxIcon.None, false);
		}

		public static void MessageBox(string text, string caption, RemoteMessageBoxIcon icon, bool synchronous)
		{
			MessageBox(text, caption, RemoteMessageBoxButtons.Ok, icon,
				RemoteMessageBoxDefaultButton.Button1, RemoteMessageBoxOptions.None, TimeSpan.Zero, synchronous);
		}

		/// <summary>
		/// Sends the box to the session of the current process. The style is the bitwise OR of the
		/// button, icon, default-button and option flags.
		/// </summary>
		public static RemoteMessageBoxResult MessageBox(string text, string caption, RemoteMessageBoxButtons buttons, RemoteMessageBoxIcon icon, RemoteMessageBoxDefaultButton defaultButton, RemoteMessageBoxOptions options, TimeSpan timeout, bool synchronous)
		{
			ITerminalServerHandle terminalServerHandle = new LocalServerHandle();

			// Fractions of a second are dropped, so 2.9 s becomes 2, and TimeSpan.Zero gives 0.
			int timeoutSeconds = (int)timeout.TotalSeconds;
			int style = (int)buttons | (int)icon | (int)defaultButton | (int)options;
			RemoteMessageBoxResult response = NativeMethodsHelper.SendMessage(terminalServerHandle, Process.GetCurrentProcess().SessionId, caption, text, style, timeoutSeconds, synchronous);
			// A result of None is reported to the caller as Timeout.
			if (response != RemoteMessageBoxResult.None)
			{
				return response;
			}

			return RemoteMessageBoxResult.Timeout;
		}
		#endregion

		/// <summary>
		/// Gives the same value as InTerminalSession but needs no instance.
		/// </summary>
		public static bool IsCurrentProcessInTerminalSession
		{
			get
			{
				return SystemInformation.TerminalServerSession;
			}
		}

		#region Члены IDisposable

		/// <summary>
		/// Nothing to release, because no handle is kept between calls.
		/// </summary>
		public void Dispose()
		{

		}

		#endregion
	}
}
