/*
 * Routes the File, Edit, Debug, View and Help commands of the development environment and keeps
 * their enabled state in line with the open project. CheckCommand claims a command by its group,
 * OnCommand passes it to a UICommandsManager built around this handler, and OnUIUpdate enables or
 * disables it from Project.Instance and its design mode. Opening a project first closes the
 * current one through CloseProject, then opens the file, records it as the recent project in the
 * per-user configuration, and shows the project tree. Project.Instance and Shell.Instance are the
 * shared state that every handler reads.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging.Design;
using Ralvatix.SCADA.Core.Views;
using Ralvatix.SCADA.Devenv.Resources;
using Ralvatix.SCADA.Devenv.Settings;
using Ralvatix.SCADA.Devenv.Views;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Devenv
{
	/// <summary>
	/// Handles the commands of the File, Edit, Debug, View and Help groups of the development
	/// environment, sends them to UICommandsManager, and updates their Enabled state.
	/// </summary>
	internal class UICommandsHandler : IShellComponent, ICommandSink
	{
		/// <summary>
		/// Assembly whose per-user roaming and local configuration holds the recent-project and
		/// auto-backup sections.
		/// </summary>
		private const string DevEnvAssemblyFileName = "Ralvatix.SCADA.DevEnv.dll";
		/// <summary>
		/// Key for the FileSync held around the configuration read, change and save in
		/// SetRecentProject.
		/// </summary>
		private const string ConfigurationMutexId = "{FA63EFAF-288C-43e5-BE29-C0125CAC2982}";
		/// <summary>
		/// Executable started from the application's code location folder by OnControlDebugger.
		/// </summary>
		private const string ScriptDebuggerFileName = "Ralvatix.Debugger.ScriptDebugger.exe";

		private readonly UICommandsManager m_manager;

		internal UICommandsHandler()
		{
			// The manager is given this handler, and OnCommand forwards every claimed command to
			// it.
			m_manager = new UICommandsManager(this);
		}

		#region Project

		/// <summary>
		/// Opens the project file, closing the open project first, and records it as the most
		/// recent project.
		/// </summary>
		public void OpenProject(string fileName)
		{
			// A cancelled close leaves the current project open and opens nothing; with no project
			// open CloseProject returns true at once.
			if (!CloseProject())
				return;

			// The file is opened before SetRecentProject runs, because that method may start
			// auto-backup on Project.Instance.
			Project.Open(fileName);
			SetRecentProject(fileName);
			ProjectTreeView.Show();
		}

		/// <summary>
		/// Closes the open project after the project's own prompts (stop a running project, save
		/// changes). False when the user cancels.
		/// </summary>
		public bool CloseProject()
		{
			Project project = Project.Instance;
			if (project == null)
				return true;
			// The project's prompts run here; false means the user cancelled, so the project is
			// not disposed.
			if (!PromptHelpers.IsCloseProject())
				return false;

			project.Dispose();
			return true;
		}

		private static void SetRecentProject(string fileName)
		{
			// The lock stays held from opening the configuration until after Save, so the whole
			// read, change and save happens under it.
			using (new FileSync(ConfigurationMutexId))
			{
				Configuration config = HostConfiguration.Instance.OpenAssemblyConfiguration(
					DevEnvAssemblyFileName, ConfigurationUserLevel.PerUserRoamingAndLocal);
				var section = (LastOpenedProjectFolder)config.Sections[LastOpenedProjectFolder.SectionName];
				// On first use the section does not exist yet, so it is created and added before
				// the recent project is set.
				if (section == null)
				{
					section = new LastOpenedProjectFolder();
					config.Sections.Add(LastOpenedProjectFolder.SectionName, section);
				}
				section.SetRecentProject(fileName);
				// The project just opened or made starts its auto-backup when the settings ask for it.
				var autoBackup = (AutoBackupProjectConfigurationSection)config.Sections[AutoBackupProjectConfigurationSection.SectionName];
				// Auto-backup starts only when the section exists and IsAutosave parses as a
				// boolean true, for example "True"; a value such as "yes" fails TryParse and
				// leaves it off. SavingPeriod is read as an integer.
				if (autoBackup != null && bool.TryParse(autoBackup.IsAutosave, out bool isAutosave) && isAutosave)
					Project.Instance.InitAutobackup(int.Parse(autoBackup.SavingPeriod));
				// A failed save is logged and ignored, so the project stays open even when the
				// recent-project entry is not stored.
				try
				{
					config.Save();
				}
				catch (Exception ex)
				{
					Log.TraceError(ObjectModelLog.Trace, ex, null);
				}
			}
		}

		/// <summary>
		/// When addToProject is true, or the dialog is cancelled, or no project exists afterwards,
		/// neither the recent project nor the tree is touched.
		/// </summary>
		private static void ShowAddNewProjectForm(bool addToProject, string wizardCategory)
		{
			using (AddNewProjectForm form = new AddNewProjectForm())
			{
				if (wizardCategory != null)
					form.SelectWizard(wizardCategory);
				if (form.ShowDialog(Shell.Instance.MainFrame) == DialogResult.OK && !addToProject && Project.Instance != null)
				{
					SetRecentProject(Project.Instance.FileName);
					ProjectTreeView.Show();
				}
			}
		}

		#endregion

		#region File

		public void OnCreateElement(Command command)
		{
			// With a project open this adds an item to it; without one it creates a new project.
			ShowAddNewProjectForm(Project.Instance != null, null);
		}

		public void OnCreateBlankProject(Command command)
		{
			ShowAddNewProjectForm(false, null);
		}

		public void OnCreateProjectItem(Command command)
		{
			ShowAddNewProjectForm(true, null);
		}

		public void OnCreateLibraryProjectItem(Command command)
		{
			ShowAddNewProjectForm(true, Ralvatix.ObjectModel.Wizards.NewLibraryProjectItemWizard.NewLibraryProjectItemWizardCategory);
		}

		public void OnOpenFile(Command command)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				// The same pattern serves as the filter's description and its pattern, built from
				// Project.FileExt.
				dialog.Filter = "*" + Project.FileExt + "|*" + Project.FileExt;
				if (dialog.ShowDialog(Shell.Instance.MainFrame) == DialogResult.OK)
					OpenProject(dialog.FileName);
			}
		}

		public void OnUserLogin(Command command)
		{
			// Needs an open project that provides ILoginUser; OnUIUpdate enables this command only
			// in that case.
			ILoginUser login = (ILoginUser)Project.Instance.GetService(typeof(ILoginUser));
			using (LoginUserForm form = new LoginUserForm(login, true, login.ClientId))
				form.ShowDialog(Shell.Instance.MainFrame);
		}

		public void OnUserLogoff(Command command)
		{
			ILoginUser login = (ILoginUser)Project.Instance.GetService(typeof(ILoginUser));
			using (LogoffUserForm form = new LogoffUserForm(login, true, login.ClientId))
				form.ShowDialog(Shell.Instance.MainFrame);
		}

		public void OnSaveAll(Command command)
		{
			// Open editors are saved before the project itself, the same order OnSaveProjectAs
			// uses.
			Shell.Instance.EditorManager.SaveEditors();
			Project.Instance.Save();
		}

		public void OnSaveProjectAs(Command command)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(Shell.Instance.MainFrame) != DialogResult.OK)
					return;

				Project project = Project.Instance;
				Shell.Instance.EditorManager.SaveEditors();
				project.Save();
				// The copy keeps the project's file name in the chosen folder, for example a
				// project named Plant with folder D:\Work gives D:\Work\Plant plus
				// Project.FileExt.
				string fileName = Path.Combine(dialog.SelectedPath, Path.GetFileName(project.FileName));
				project.CopyProjectTo(fileName);
				// OpenProject closes the original project, running its prompts, and then opens the
				// copy.
				OpenProject(fileName);
			}
		}

		public void OnRestoreBackUp(Command command)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = Strings.BackupProject_filter + "|" + Strings.BackupProject_filter;
				if (dialog.ShowDialog(Shell.Instance.MainFrame) != DialogResult.OK)
					return;
				// The backup file is chosen first; if the user then cancels the close, nothing is
				// restored.
				if (!CloseProject())
					return;

				BackUpHelper.RestoreBackUp(dialog.FileName);
				// The restored project is opened under the backup file's name with the backup
				// extension removed.
				OpenProject(BackUpHelper.RemoveBackupExtention(dialog.FileName));
			}
		}

		public void OnClose(Command command)
		{
			// The result is ignored; a cancelled close simply keeps the project open.
			CloseProject();
		}

		public void OnExit(Command command)
		{
			DevEnvApplication.Instance.Exit();
		}

		#endregion

		#region Edit

		// The active editor receives each Edit command before its group (ShellImp.OnCommand) and
		// does the work on its own selection; nothing else is cut, copied or pasted here.

		public void OnCut(Command command)
		{
		}

		public void OnCopy(Command command)
		{
		}

		public void OnPaste(Command command)
		{
		}

		public void OnDelete(Command command)
		{
		}

		public void OnPluralPast(Command command)
		{
		}

		public void OnFindObject(Command command)
		{
		}

		#endregion

		#region Debug

		public void OnPlay(Command command)
		{
			// Leaving design mode runs the project; OnStop sets design mode again.
			Project.Instance.IsDesignMode = false;
		}

		public void OnPlayWithDebug(Command command)
		{
			// The debugger process is started before the project leaves design mode.
			OnControlDebugger(command);
			OnPlay(command);
		}

		public void OnStop(Command command)
		{
			Project.Instance.IsDesignMode = true;
		}

		public void OnControlDebugger(Command command)
		{
			Process.Start(Path.Combine(ApplicationHost.Instance.CodeLocationFolder, ScriptDebuggerFileName));
		}

		#endregion

		#region View

		public void OnPropertyWindow(Command command)
		{
			Shell.Instance.PropertyWindow.ShowWindow(true);
		}

		public void OnCreateProjectEditor(Command command)
		{
			ProjectTreeView.Show();
		}

		public void OnCreateLibraryEditor(Command command)
		{
			LibrariesTreeView.Show();
		}

		public void OnCreateDebugWindow(Command command)
		{
			DebugView.Instance.Show();
		}

		public void OnCreateVerificationWindow(Command command)
		{
			VerificationView.Instance.Show();
		}

		public void OnCreateArgumentWindow(Command command)
		{
			Ralvatix.ObjectModel.Views.ArgumentsView.Instance.Show();
		}

		public void OnShowMnemoschemeTreeView(Command command)
		{
			MnemoschemeTreeView.Instance.ShowView();
		}

		public void OnShowMnemoschemeSelectedGraphicalElements(Command command)
		{
			MnemoschemeSelectedGraphicElementsView.Instance.ShowView();
		}

		/// <summary>
		/// Shows the scripts of the open project's script modules in a window.
		/// </summary>
		public void OnShowScriptBrowser(Command command)
		{
			Project project = Project.Instance;
			var scripts = new List<ScriptName>();
			// The visitor collects every ScriptModule in the project tree; modules without scripts
			// add nothing.
			var visitor = new SimpleTreeWalkerVisitor(visited => visited is ScriptModule);
			project.AcceptVisitor(visitor);
			foreach (ScriptModule module in visitor.TreeElements.OfType<ScriptModule>())
			{
				if (module.HaveScripts())
					scripts.AddRange(module.GetScriptsName());
			}

			var control = new ScriptsBrowserControl(scripts, project.Name) { Dock = DockStyle.Fill };
			// The browser opens as a floating window docked to the right.
			Shell.Instance.CreateWnd(new WindowInfo
			{
				Text = Strings.ShowScriptBrowser,
				Control = control,
				WindowType = WindowType.Float,
				DockState = DockState.DockRight
			}).Show();
		}

		public void OnShowSettingsEditorForm(Command command)
		{
			GlobalConfiguration.ShowDialog();
		}

		public void OnResetWindowLayout(Command command)
		{
			// Only a flag is set on the shell; this method does no layout work itself.
			Shell.Instance.IsResetWindowLayout = true;
		}

		public void OnCreateMacroExplorerWindow(Command command)
		{
			MacroExplorerView.Instance.Show();
		}

		public void OnShowImageLibraryViewer(Command command)
		{
			ImageLibraryView.Instance.Show();
		}

		#endregion

		#region Help

		public void OnShowHelpContents(Command command)
		{
			HelpUtilities.ShowContents(Shell.Instance.MainFrame);
		}

		public void OnShowHelpIndex(Command command)
		{
			HelpUtilities.ShowIndex(Shell.Instance.MainFrame);
		}

		public void OnCreateLibraryEditorShowAbout(Command command)
		{
			// The About form is shown modally without the main frame as owner, unlike the other
			// dialogs here.
			using (var aboutForm = new SCADA.Core.AboutForm()) aboutForm.ShowDialog();
		}

		#endregion

		#region IShellComponent

		/// <summary>
		/// The remaining IShellComponent callbacks do nothing for this handler.
		/// </summary>
		public void OnLoad()
		{
		}

		public void OnDisplayProperty(object o)
		{
		}

		public void OnWndActivated(IWnd wnd)
		{
		}

		public void OnWndClosed(IWnd wnd)
		{
		}

		/// <summary>
		/// Project commands need an open project; Play needs design mode and Stop run mode, and
		/// every command that changes the project needs design mode.
		/// </summary>
		public void OnUIUpdate(Command commandToUpdate)
		{
			Project project = Project.Instance;
			Guid id = commandToUpdate.GUID;

			// Stop is checked first and needs an open project that is running.
			if (id.Equals(UICommandsRegistrator.DebugStopCommandId))
			{
				commandToUpdate.Enabled = project != null && !project.IsDesignMode;
				return;
			}

			// These commands need an open project in design mode, so while the project runs Play,
			// Save All, Save As, Close and item creation are disabled.
			if (id.Equals(UICommandsRegistrator.DebugPlayCommandId) || id.Equals(UICommandsRegistrator.DebugPlayWithDebugCommandId) ||
				id.Equals(UICommandsRegistrator.FileSaveAllCommandId) || id.Equals(UICommandsRegistrator.FileSaveProjectAsCommandId) ||
				id.Equals(UICommandsRegistrator.FileCreateProjectItemCommandId) || id.Equals(UICommandsRegistrator.FileCreateLibraryProjectItemCommandId) ||
				id.Equals(UICommandsRegistrator.FileCloseCommandId))
			{
				commandToUpdate.Enabled = project != null && project.IsDesignMode;
				return;
			}

			if (id.Equals(UICommandsRegistrator.FileLoginUserCommandId) || id.Equals(UICommandsRegistrator.FileLogoffUserCommandId))
			{
				ILoginUser user = project == null ? null : (ILoginUser)project.GetService(typeof(ILoginUser));
				// Login is enabled while some project users are not logged in: with 3 project
				// users and 2 logged in it is on, with all 3 logged in it is off. Logoff needs at
				// least one logged-in user.
				if (id.Equals(UICommandsRegistrator.FileLoginUserCommandId))
					commandToUpdate.Enabled = user != null && user.ProjectUsers.Length != 0 && user.LoginUsers.Length < user.ProjectUsers.Length;
				else
					commandToUpdate.Enabled = user != null && user.LoginUsers.Length != 0;
				return;
			}

			// Every other command, including Edit, Open and Exit, is left enabled whatever the
			// project state.
			commandToUpdate.Enabled = true;
		}

		public bool OnInitContextMenu(Point point, ContextMenuInfo info)
		{
			// Adds nothing to the context menu and returns false.
			return false;
		}

		/// <summary>
		/// Claims every command of the five groups and no others.
		/// </summary>
		public bool CheckCommand(Command checkingCommand)
		{
			Guid group = checkingCommand.GroupCommand.GUID;
			// Only the group of the command is compared, so any command in these five groups is
			// claimed.
			return group.Equals(UICommandsRegistrator.FileGroupId) || group.Equals(UICommandsRegistrator.EditGroupId) ||
				group.Equals(UICommandsRegistrator.DebugGroupId) || group.Equals(UICommandsRegistrator.ViewGroupId) ||
				group.Equals(UICommandsRegistrator.HelpGroupId);
		}

		public void OnCommand(Command raisedCommand)
		{
			m_manager.OnCommand(raisedCommand);
		}

		#endregion
	}
}
