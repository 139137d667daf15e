/*
 * The host calls BeginInit, which shows the splash only when UI is enabled, then EndInit, which
 * builds the main frame and its application context, closes the splash and starts the command-line
 * receiver. Run then runs the message loop. When the frame loads, the one command handler is
 * advised to the shell and to five command groups, the project tree is shown and the command line
 * is processed. Closing the frame asks the handler to close the project and is cancelled if it
 * refuses.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.Devenv
{
	/// <summary>
	/// Startup class of the development environment: builds the shell main frame, advises the
	/// command handler to the command groups and opens the project named on the command line, also
	/// when a second start hands its command line over.
	/// </summary>
	public class DevEnvApplication : IApplicationControl, ICommandLineControl
	{
		private const string DevEnvApplicationMutexName = "Ralvatix.SCADA.Devenv";

		/// <summary>
		/// Set by each constructor, so Instance returns the last object created.
		/// </summary>
		private static DevEnvApplication s_instance;
		private readonly UICommandsHandler m_UICommandHandler = new UICommandsHandler();
		private SplashForm m_splash;
		private ApplicationContext m_applicationContext;

		public DevEnvApplication()
		{
			s_instance = this;
		}

		public static DevEnvApplication Instance
		{
			get { return s_instance; }
		}

		public string SingleInstanceName
		{
			get { return DevEnvApplicationMutexName; }
		}

		public IOperationProgressCallback BeginInit()
		{
			if (HostConfiguration.Instance.IsUIEnabled)
			{
				m_splash = new SplashForm();
				m_splash.Show();
				m_splash.Update();
			}
			// Null when UI is disabled, since the splash is never made.
			return m_splash;
		}

		public void EndInit()
		{
			if (HostConfiguration.Instance.IsUIEnabled)
			{
				Shell.Instance.RunTime = false;
				Shell.Instance.CreateMainFrame(HostConfiguration.Instance.Name);
				Shell.Instance.MainFrame.Load += OnMainFrameLoad;
				Shell.Instance.MainFrame.FormClosing += OnMainFrameClosing;
				// Application.Run on this context ends when the main frame closes.
				m_applicationContext = new ApplicationContext(Shell.Instance.MainFrame);

				// m_splash has no null check here, so BeginInit must have run first with UI
				// enabled.
				m_splash.Close();
				m_splash.Dispose();
				m_splash = null;
			}

			// A second start hands its command line to this instance through the receiver.
			CommandLineReceiver.Initialize();
			GlobalConfiguration.RegisterGroupMarker("InterfaceProvider");
			GlobalConfiguration.RegisterGroupMarker("DevEnv");
		}

		public void Run()
		{
			Application.Run(m_applicationContext);
		}

		public void Exit()
		{
			// Closing raises FormClosing, so the project-close check can still cancel the exit.
			Shell.Instance.MainFrame.Close();
		}

		public void SendMessage(string message)
		{
			if (HostConfiguration.Instance.IsUIEnabled)
			{
				MessageBox.Show(Shell.Instance.MainFrame, message, HostConfiguration.Instance.Name,
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			// The message is traced in every case, whether or not a box was shown.
			ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0, message);
		}

		public bool SendCommandLine(string[] commandLine)
		{
			return CommandLineReceiver.SendCommandLine(commandLine);
		}

		/// <summary>
		/// Opens the project file among the arguments (the first element is the program's path).
		/// </summary>
		public void ProcessCommandLine(string[] commandLine)
		{
			// Index 0 is skipped, and only the first argument with the project extension is
			// opened: for "prog", "-x", "a" + ext, "b" + ext, only "a" is opened.
			for (int i = 1; i < commandLine.Length; i++)
			{
				if (string.Equals(Path.GetExtension(commandLine[i]), Project.FileExt, StringComparison.OrdinalIgnoreCase))
				{
					m_UICommandHandler.OpenProject(commandLine[i]);
					return;
				}
			}
		}

		public void Dispose()
		{
			Project project = Project.Instance;
			if (project != null)
			{
				// Only an open project is disposed.
				project.Dispose();
			}
		}

		private void OnMainFrameLoad(object sender, EventArgs e)
		{
			InterfaceProviderConfiguration.Load();

			// Advising waits for the frame's Load, so commands reach the handler only once the
			// frame exists.
			Shell.Instance.Advise(m_UICommandHandler);
			Shell.Instance.GetGroupCommand(UICommandsRegistrator.FileGroupId).CommandSender.Advise(m_UICommandHandler);
			Shell.Instance.GetGroupCommand(UICommandsRegistrator.EditGroupId).CommandSender.Advise(m_UICommandHandler);
			Shell.Instance.GetGroupCommand(UICommandsRegistrator.DebugGroupId).CommandSender.Advise(m_UICommandHandler);
			Shell.Instance.GetGroupCommand(UICommandsRegistrator.ViewGroupId).CommandSender.Advise(m_UICommandHandler);
			Shell.Instance.GetGroupCommand(UICommandsRegistrator.HelpGroupId).CommandSender.Advise(m_UICommandHandler);

			Views.ProjectTreeView.Show();
			// A failure while opening the project is logged with the frame as owner, so the frame
			// still loads.
			try
			{
				ProcessCommandLine(Environment.GetCommandLineArgs());
			}
			catch (Exception ex)
			{
				Log.TraceError(ObjectModelLog.Trace, ex, Shell.Instance.MainFrame);
			}
		}

		private void OnMainFrameClosing(object sender, FormClosingEventArgs e)
		{
			if (!m_UICommandHandler.CloseProject())
				e.Cancel = true;
		}
	}
}
