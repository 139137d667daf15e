/*
 * Configures and controls a monitoring service from a WinForms window with a tray icon. Saved
 * settings are read in the constructor, and after the install check in OnLoad they are copied into
 * the form's controls. Start validates and saves the form's values before a worker thread starts
 * the service, while Stop goes straight to a worker thread that stops it. Each worker reports a
 * ServiceStatus back through ActionInvokeMethod, which runs ServiceActionResult on the UI thread
 * to switch buttons, menu items, group boxes, status text and the balloon tip. Closing asks the
 * user, and answering No keeps the app alive minimized in the tray.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.RuntimeHostMonitoring.Configuration;
using Ralvatix.SCADA.RuntimeHostMonitoring.Resources;
using Ralvatix.SCADA.RuntimeClient;
using Microsoft.Win32;
using FormClosingEventArgs = System.Windows.Forms.FormClosingEventArgs;

namespace Ralvatix.SCADA.RuntimeHostMonitoring.Design
{
	public partial class RuntimeHostMonitoringForm : Form
	{
		/// <summary>
		/// Matched as a substring of each uninstall entry's DisplayName, so any entry whose name
		/// contains it counts as a match.
		/// </summary>
		private const string BaseAppVersionName = "DataRate 5.1";
		private const string HelpTopicId = "ServiceMonitoring";

		/// <summary>
		/// Loaded before InitializeComponent and possibly null; the Upload methods fall back to
		/// unchecked, disabled sections when it or its parts are null.
		/// </summary>
		private ApplicationSettings m_applicationSettings;

		/// <summary>
		/// Lets ActionInvokeMethod marshal ServiceActionResult onto the UI thread through
		/// Control.Invoke.
		/// </summary>
		private delegate void ServiceActionResultInvoker(object arg);

		public RuntimeHostMonitoringForm()
		{
			// Only reads the settings; they reach the controls in OnLoad, after the install check
			// has disabled sections that cannot run.
			GetApplicationListFromConfig();

			InitializeComponent();

			openFileDialog.Filter = Strings.OpenFileDialogFilter + @" (*.krproj)|*.krproj";

			// Events traced through HostMonitoringLog show up in the listener's control, which is
			// hosted inside the events log group box.
			HostMonitoringLog.Trace.Listeners.Add(RuntimeHostMonitoringProgram.TraceListener);
			var viewControl = RuntimeHostMonitoringProgram.TraceListener.Control;
			gbxEventsLog.Controls.Add(viewControl);
		}

		/// <summary>
		/// Disables each section whose executable is missing; returns false only when both are
		/// missing, after telling the user.
		/// </summary>
		private bool ApplicationsInstalled()
		{
			CheckIntalledApplications(out var isInstalledDataRate, out var isInstalledDataRateClientHost);
			if (!isInstalledDataRate)
			{
				RuntimeHostChangeState(false);
				cbRuntimeHost.Enabled = false;
			}
			if (!isInstalledDataRateClientHost)
			{
				RuntimeClientHostChangeState(false);
				cbRuntimeClientHost.Enabled = false;
			}

			if (!isInstalledDataRateClientHost && !isInstalledDataRate)
			{
				MessageBox.Show(Strings.NotInstalledAppsForMonitoring);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Scans the uninstall entries under HKLM and stops at the first entry whose DisplayName
		/// contains BaseAppVersionName and whose InstallLocation is non-empty and passes
		/// PathUtilities.IsValidPath. Each flag is then true only if its executable exists in that
		/// location's bin folder; with no matching entry both stay false.
		/// </summary>
		private void CheckIntalledApplications(out bool runtimeHostInstall, out bool runtimeHostClientInstall)
		{
			bool is64BitOperatingSystem = false;
			if (Environment.Is64BitOperatingSystem)
			{
				is64BitOperatingSystem = true;
			}
			else
			{
				is64BitOperatingSystem = false;
			}
			string regUninstallPath = string.Empty;
			if (is64BitOperatingSystem)
			{
				regUninstallPath = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
			}
			else
			{
				regUninstallPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
			}

			runtimeHostInstall = false;
			runtimeHostClientInstall = false;

			string appInstallDir = string.Empty;

			using (RegistryKey regUninstall = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
			{
				using (RegistryKey appsKey = regUninstall.OpenSubKey(regUninstallPath))
				{
					if (appsKey != null)
					{
						foreach (string appKeyName in appsKey.GetSubKeyNames())
						{
							using (RegistryKey appKey = appsKey.OpenSubKey(appKeyName))
							{
								if (appKey != null)
								{
									object appValue = appKey.GetValue(@"DisplayName");
									if ((appValue != null) && (appValue.ToString().Contains(BaseAppVersionName)))
									{
										string installLocation = appKey.GetValue(@"InstallLocation")?.ToString();

										if (!string.IsNullOrEmpty(installLocation))
										{
											if (PathUtilities.IsValidPath(installLocation))
											{
												appInstallDir = installLocation;
												break;
											}
										}
									}
								}
							}
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(appInstallDir))
			{
				runtimeHostInstall = File.Exists(appInstallDir + @"\bin\Ralvatix.SCADA.RuntimeHost.exe");
				runtimeHostClientInstall = File.Exists(appInstallDir + @"\bin\Ralvatix.SCADA.RuntimeClientHost.exe");
			}
		}

		private void GetApplicationListFromConfig()
		{
			m_applicationSettings = ConfigUtility.GetApplicationListFromConfig();
		}

		/// <summary>
		/// Checks run in order: at least one section checked, a non-empty trimmed host project path
		/// if the host is checked, then a selected client project if the client is checked. Nothing
		/// is saved when any check fails, and false then stops StartServiceProcess. Host settings
		/// are built even when the host is unchecked, and the client name falls back to an empty
		/// string when nothing is selected.
		/// </summary>
		private bool SaveApplicationList()
		{
			if (!cbRuntimeHost.Checked && !cbRuntimeClientHost.Checked)
			{
				MessageBox.Show(Strings.AddMonitoringApplication, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			if (cbRuntimeHost.Checked && string.IsNullOrEmpty(tbRuntimeHostProjectName.Text.Trim()))
			{
				MessageBox.Show(Strings.EmptyProjectNameError, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			var runtimeHostAppSettings = new RuntimeHostAppSettings(cbRuntimeHost.Checked, (int) portUpDown.Value, tbRuntimeHostProjectName.Text,
				(int) projectOpeningTimeoutUpDown.Value, (int) projectClosingTimeoutUpDown.Value,
				(int) maxCountRestartUpDown.Value, (int) restartTimeoutUpDown.Value);

			if (cbRuntimeClientHost.Checked)
			{
				if (cbRuntimeClientHostProjectName.Items.Count == 0 || cbRuntimeClientHostProjectName.SelectedIndex == -1)
				{
					MessageBox.Show(Strings.EmptyProjectNameError, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
			}

			var runtimeClientHostAppSettings = new RuntimeClientHostAppSettings(cbRuntimeClientHost.Checked, cbRuntimeClientHostProjectName.SelectedItem?.ToString() ?? string.Empty);

			if (ConfigUtility.SaveApplicationList(new ApplicationSettings {RuntimeHostAppSettings = runtimeHostAppSettings,
				RuntimeClientHostAppSettings = runtimeClientHostAppSettings}))
			{
				return true;
			}

			MessageBox.Show(Strings.ErrorSavingApplicationList, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		private void MainFormResize()
		{
			// Hiding the window from the taskbar while minimized leaves the tray icon as the only
			// way back; double-clicking it restores Normal and this handler shows it again.
			ShowInTaskbar = (WindowState != FormWindowState.Minimized);
		}

		private void UploadListApplications()
		{
			UploadRuntimeHost();
			UploadRuntimeClientHost();
		}

		private void UploadRuntimeHost()
		{
			if (m_applicationSettings == null || m_applicationSettings.RuntimeHostAppSettings == null)
			{
				cbRuntimeHost.Checked    = false;
				RuntimeHostChangeState(false);
				return;
			}

			// Enabled is false when ApplicationsInstalled found no host executable, so a saved
			// Enable flag cannot check a section that cannot run.
			var runtimeHostEnable = cbRuntimeHost.Enabled && m_applicationSettings.RuntimeHostAppSettings.Enable;
			cbRuntimeHost.Checked = runtimeHostEnable;
			RuntimeHostChangeState(runtimeHostEnable);
			tbRuntimeHostProjectName.Text = m_applicationSettings.RuntimeHostAppSettings.ProjectName;
			// NumericUpDown throws ArgumentOutOfRangeException outside its range, so saved
			// timeouts must be 1 to 30 and the restart timeout 1 to 300; for example, an
			// OpeningTimeout of 40 would throw here.
			projectOpeningTimeoutUpDown.Value = m_applicationSettings.RuntimeHostAppSettings.OpeningTimeout;
			projectClosingTimeoutUpDown.Value = m_applicationSettings.RuntimeHostAppSettings.ClosingTimeout;
			// A saved port of zero or less keeps the designer default, while a positive one must
			// not exceed the 10000 maximum.
			if (m_applicationSettings.RuntimeHostAppSettings.Port > 0)
			{
				portUpDown.Value = m_applicationSettings.RuntimeHostAppSettings.Port;
			}
			// maxCountRestartUpDown sets no Maximum, so the NumericUpDown default of 100 applies.
			maxCountRestartUpDown.Value = m_applicationSettings.RuntimeHostAppSettings.MaxCountRestart;
			restartTimeoutUpDown.Value = m_applicationSettings.RuntimeHostAppSettings.RestartTimeout;
		}


		private void RuntimeHostChangeState(bool state)
		{
			tbRuntimeHostProjectName.Enabled           = state;
			btnRuntimeHostProjectNameSelect.Enabled    = state;
			projectOpeningTimeoutUpDown.Enabled = state;
			projectClosingTimeoutUpDown.Enabled = state;
			portUpDown.Enabled = state;
			maxCountRestartUpDown.Enabled = state;
			restartTimeoutUpDown.Enabled = state;
		}

		private void UploadRuntimeClientHost()
		{
			try
			{
				// A FileNotFoundException from the project list is only logged, leaving the combo
				// box empty so a checked client section fails validation on save.
				UploadRuntimeClientNetProjects();
			}
			catch (FileNotFoundException exc)
			{
				HostMonitoringLog.Trace.TraceData(TraceEventType.Error, 0, exc.Message);
			}
			if (m_applicationSettings == null || m_applicationSettings.RuntimeClientHostAppSettings == null)
			{
				cbRuntimeClientHost.Checked    = false;
				RuntimeClientHostChangeState(false);
				return;
			}

			var runtimeClientHostEnable = cbRuntimeClientHost.Enabled && m_applicationSettings.RuntimeClientHostAppSettings.Enable;
			cbRuntimeClientHost.Checked = runtimeClientHostEnable;
			RuntimeClientHostChangeState(runtimeClientHostEnable);
		}

		private void RuntimeClientHostChangeState(bool state)
		{
			cbRuntimeClientHostProjectName.Enabled           = state;
		}

		private void UploadRuntimeClientNetProjects()
		{
			// Each returned project name is appended to the combo box; a null result leaves it
			// unchanged.
			var preferedProjectsCollection = Utilities.GetConnectionSettingsFromRemoteProjectList(@"Ralvatix.SCADA.RuntimeClientHost.exe");
			if (preferedProjectsCollection != null)
			{
				foreach (var connectionSettings in preferedProjectsCollection)
				{
					cbRuntimeClientHostProjectName.Items.Add(connectionSettings.ProjectName);
				}

				// Auto-select when there is exactly one project; otherwise the saved project is
				// reselected if listed, else the operator must pick one before saving.
				if (preferedProjectsCollection.Count == 1)
				{
					cbRuntimeClientHostProjectName.SelectedIndex = 0;
				}
				else if (m_applicationSettings?.RuntimeClientHostAppSettings != null)
				{
					var savedIndex = cbRuntimeClientHostProjectName.Items.IndexOf(m_applicationSettings.RuntimeClientHostAppSettings.RemoteProjectName);
					if (savedIndex >= 0)
					{
						cbRuntimeClientHostProjectName.SelectedIndex = savedIndex;
					}
				}
			}
		}

		private void IconMenuClose()
		{
			systemTrayIcon.Visible = false;
			systemTrayIcon.Dispose();
		}

		/// <summary>
		/// Button and menu item stay disabled until ServiceActionResult re-enables them, so a
		/// second click cannot start another worker while one runs.
		/// </summary>
		private void StartServiceProcess()
		{
			if (!SaveApplicationList()) return;
			btnStartService.Enabled = false;
			startToolStripMenuItem.Enabled = false;
			var s = new System.Threading.Thread(StartMonitoring);
			s.Start();
		}

		private void StopServiceProcess()
		{
			btnStopService.Enabled = false;
			stopToolStripMenuItem.Enabled = false;
			var s = new System.Threading.Thread(StopMonitoring);
			s.Start();
		}

		/// <summary>
		/// Runs on a worker thread; a failure with an empty error string is reported as the service
		/// being already started rather than as an error.
		/// </summary>
		private void StartMonitoring()
		{
			string error;
			if (ServiceUtility.StartService(ConfigUtility.ServiceName, out error))
			{
				ActionInvokeMethod(ServiceStatus.Started);
			}
			else
			{
				ActionInvokeMethod(ServiceStatus.Fault);
				if (string.IsNullOrEmpty(error))
				{
					MessageBox.Show(Strings.MonitoringServiceAlreadyStarted, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				MessageBox.Show(error, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void StopMonitoring()
		{
			string error;
			if (ServiceUtility.StopService(ConfigUtility.ServiceName, out error))
			{
				ActionInvokeMethod(ServiceStatus.Stopped);
			}
			else
			{
				ActionInvokeMethod(ServiceStatus.Fault);
				if (string.IsNullOrEmpty(error))
				{
					MessageBox.Show(Strings.MonitoringServiceAlreadyStopped, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}
				MessageBox.Show(error, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Fault re-enables all four start and stop controls and leaves group boxes, status text
		/// and balloon unchanged. Started disables Start, enables Stop and locks both settings
		/// group boxes so they cannot be edited while monitoring runs; Stopped reverses these.
		/// </summary>
		private void ServiceActionResult(object arg)
		{
			var status = (ServiceStatus)arg;
			if (status == ServiceStatus.Fault)
			{
				btnStartService.Enabled       = true;
				btnStopService.Enabled        = true;
				startToolStripMenuItem.Enabled = true;
				stopToolStripMenuItem.Enabled  = true;
				return;
			}
			btnStartService.Enabled       = status != ServiceStatus.Started;
			btnStopService.Enabled        = status == ServiceStatus.Started;
			startToolStripMenuItem.Enabled = status != ServiceStatus.Started;
			stopToolStripMenuItem.Enabled  = status == ServiceStatus.Started;
			gbRuntimeHost.Enabled                = status != ServiceStatus.Started;
			gbRuntimeClientHost.Enabled          = status != ServiceStatus.Started;
			var txtStatus = (status == ServiceStatus.Started) ? Strings.MonitoringServiceStartedComplete : Strings.MonitoringServiceStoppedComplete;
			statusToolStripLabel.Text      = txtStatus;
			systemTrayIcon.BalloonTipTitle = (status == ServiceStatus.Started) ? Strings.MonitoringServiceStartedComplete : Strings.MonitoringServiceStoppedComplete;
			systemTrayIcon.BalloonTipText  = Strings.DataRateApplicationRestart;
			systemTrayIcon.ShowBalloonTip(2000);
			
		}

		/// <summary>
		/// Called from worker threads and also from the UI thread during closing, so it invokes
		/// only when required.
		/// </summary>
		private void ActionInvokeMethod(ServiceStatus status)
		{
			if (InvokeRequired)
			{
				Invoke(new ServiceActionResultInvoker(ServiceActionResult), new object[] { status });
				return;
			}

			ServiceActionResult(status);
		}

		private void OnLoad(object sender, EventArgs e)
		{
			if (!ApplicationsInstalled())
			{
				btnStartService.Enabled = false;
				btnStopService.Enabled = false;
				return;
			}

			UploadListApplications();
			// The running state decides the initial controls the same way ServiceActionResult does
			// after a start or stop.
			var res = ServiceUtility.ServiceIsRunning(ConfigUtility.ServiceName);

			btnStartService.Enabled = !res;
			btnStopService.Enabled = res;
			startToolStripMenuItem.Enabled = !res;
			stopToolStripMenuItem.Enabled = res;
			gbRuntimeHost.Enabled = !res;
			gbRuntimeClientHost.Enabled = !res;
			statusToolStripLabel.Text = res ? Strings.MonitoringServiceStartedComplete : Strings.MonitoringServiceStoppedComplete;
		}

		private void OnMainFormResize(object sender, EventArgs e)
		{
			MainFormResize();
		}

		private void OnSystemTrayIconMouseDoubleClick(object sender, MouseEventArgs e)
		{
			WindowState = FormWindowState.Normal;
		}

		private void OnStartService(object sender, EventArgs e)
		{
			StartServiceProcess();
		}

		private void OnStopService(object sender, EventArgs e)
		{
			StopServiceProcess();
		}

		private void OnExitToolStripMenuItemClick(object sender, EventArgs e)
		{
			Close();
		}

		private void OnMainFormClosing(object sender, FormClosingEventArgs e)
		{
			// Yes with the service running stops it synchronously on the UI thread and removes the
			// tray icon before closing; Yes with it stopped just closes. No cancels the close and
			// minimizes, which the resize handler turns into tray-only mode.
			var res = MessageBox.Show(Strings.AskQuestionToClose, Strings.CloseAppCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);

			if (res == DialogResult.Yes && ServiceUtility.ServiceIsRunning(ConfigUtility.ServiceName))
			{
				StopMonitoring();
				IconMenuClose();
			}
			if (res == DialogResult.No)
			{
				WindowState = FormWindowState.Minimized;
				e.Cancel = true;
			}
		}

       private void OnRuntimeHostProjectNameSelect(object sender, EventArgs e)
		{
			// Cancel leaves the current path untouched; any other result copies the chosen .krproj
			// path into the text box.
			if (openFileDialog.ShowDialog() == DialogResult.Cancel) return;

			tbRuntimeHostProjectName.Text = openFileDialog.FileName;
		}

		private void OnRuntimeHostCheckedChanged(object sender, EventArgs e)
		{
			RuntimeHostChangeState(cbRuntimeHost.Checked);
		}

		private void OnRuntimeHostClientCheckedChanged(object sender, EventArgs e)
		{
			RuntimeClientHostChangeState(cbRuntimeClientHost.Checked);
		}

	    private void OnHelpClick(object sender, CancelEventArgs e)
	    {
		    var dir = Environment.CurrentDirectory;
			// Drops the last path segment, so a current directory of C:\App\bin becomes C:\App and
			// the file resolves to C:\App\Help\ru-RU\DataRate.chm. The directory must contain a
			// backslash, because an index of -1 would make Substring throw.
			var _index = dir.LastIndexOf("\\");
			dir = dir.Substring(0, _index);
			dir = Path.Combine(dir, @"Help\ru-RU\DataRate.chm");
			
			HelpUtilities.ShowTopic(this, dir, HelpTopicId);
	    }
	}
}
