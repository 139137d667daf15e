/*
 * Handles the File, View and Help commands of the runtime shell. CheckCommand accepts commands of
 * those three groups, and OnCommand hands each raised command to a UICommandsManager created with
 * this handler. OnUIUpdate sets each command's Enabled state, using the project's security
 * settings for user editing and its logged-in users for logoff. Editing users requires the edit
 * password. The result is saved to a "settings.users" file next to the project and applied to the
 * running project.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Security.Design;
using Ralvatix.Tools.Security;
using System.IO;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;
using System.Drawing;
using Ralvatix.SCADA.Core.Views;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Desktops;
using System.Linq;

namespace Ralvatix.SCADA.Runtime
{
	internal class UICommandsHandler : IShellComponent, ICommandSink
	{
		#region Fields

		/// <summary>
		/// Created in the constructor with this handler and used for every raised command.
		/// </summary>
		private readonly UICommandsManager m_manager;

		#endregion

        internal UICommandsHandler()
		{
			m_manager = new UICommandsManager(this);
		}

        public void OnExit(Ralvatix.InterfaceProvider.Command command)
		{
            // Application.Exit raises FormClosing on the main frame, so the runtime's exit
            // confirmation still applies to this command.
            System.Windows.Forms.Application.Exit();
		}

		#region Implements ICommandSink

        public void OnShowSettingsEditorForm(Ralvatix.InterfaceProvider.Command command)
		{
			Ralvatix.Tools.HostFramework.GlobalConfiguration.ShowDialog();
		}

        public void OnShowHelpContents(Ralvatix.InterfaceProvider.Command command)
		{
			Ralvatix.Tools.Utilities.HelpUtilities.ShowContents(Ralvatix.InterfaceProvider.Shell.Instance.MainFrame);
		}

        public void OnShowHelpIndex(Ralvatix.InterfaceProvider.Command command)
		{
			Ralvatix.Tools.Utilities.HelpUtilities.ShowIndex(Ralvatix.InterfaceProvider.Shell.Instance.MainFrame);
		}

        public void OnCreateLibraryEditorShowAbout(Ralvatix.InterfaceProvider.Command command)
		{
            using (SCADA.Core.AboutForm aboutForm = new SCADA.Core.AboutForm()) aboutForm.ShowDialog();
		}

		/// <summary>
		/// Runs only with a project open and runtime user editing allowed. The typed password is
		/// hashed and compared with the stored hash; a wrong password or a cancelled password
		/// dialog ends the command.
		/// </summary>
		public void OnEditUsers(Ralvatix.InterfaceProvider.Command command)
        {
		    Project project = Project.Instance;
		    if (project != null)
		    {
                ProjectSecuritySettings pss = (ProjectSecuritySettings)project.GetService(typeof(ProjectSecuritySettings));
                if (pss.IsEditUsersRuntime)
                {
                    using (InputPasswordDialog dlg = new InputPasswordDialog(false, Resources.Strings.InputPasswordForEditUsers))
                    {
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            byte[] userPasswordHash 
                                = SecurityHelper.HashPassword(dlg.Password.ToCharArray());
                            // SequenceEqual compares byte by byte and also fails when the two
                            // lengths differ.
                            if (!pss.EditHashPassword.SequenceEqual(userPasswordHash))
                            {
                                MessageBox.Show(
                                    Resources.Strings.InvalidPassword,
                                    Resources.Strings.InputPassword,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        else return;
                    }

                    ProjectSecuritySettings protectedSettings = (ProjectSecuritySettings) Project.Instance.SecuritySettings.Clone();

                    ProjectSecuritySettings ps = new ProjectSecuritySettings();
                    String projName = Path.GetDirectoryName(Project.Instance.FileName);
                    projName = Path.Combine(projName, "settings");
                    projName = projName + "." + "users";
                    // Starts from the saved users file when it belongs to this project. A file
                    // with another project's id is replaced by empty settings, and with no file
                    // the empty settings are kept.
                    if (PathUtilities.IsValidPath(projName) && File.Exists(projName))
                    {
                        SecuritySettingsHelper.LoadSettingsFromFile(projName, out ps);
                        if (!SecuritySettingsHelper.CheckProjectId(project.Id, ps))
                        {
                            ps = new ProjectSecuritySettings();
                        }
                    }
                    // Roles and role groups are copied from the project over whatever the file
                    // held. The id and edit flag are set so the saved file carries this project's
                    // id.
                    ps.Roles = protectedSettings.Roles;
                    ps.RolesGroups = protectedSettings.RolesGroups;
                    ps.IsEditUsersRuntime = true;
                    ps.ProjectId = project.Id;

                    using (ProjectSecuritySettingsEditor editor = new ProjectSecuritySettingsEditor(ps, false, string.Empty))
                    {
                        DialogResult dialogResult = editor.ShowEditorRuntime();
                        if (dialogResult == DialogResult.OK)
                        {
                            // Changes are kept only when something changed and at least one user
                            // remains. An edit that removes every user is neither saved nor
                            // applied.
                            if (editor.IsDirty && editor.SecuritySettings.Users.Count > 0)
                            {
                                SecuritySettingsHelper.SaveSettingsToFile(editor.SecuritySettings, projName);
                                project.UpdateSecuritySettingsRuntime(editor.SecuritySettings);
                            }
                        }
                        else if (dialogResult == DialogResult.Cancel)
                        {
                            // On cancel with unsaved changes, the operator is asked; a Yes answer
                            // saves only when at least one user remains.
                            if (editor.IsDirty)
                            {
                                DialogResult result = MessageBox.Show(
                                    Resources.Strings.SaveChangesInUsersSettingsQuestion,
                                    Resources.Strings.EditUsersRuntime_tooltip,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (result == DialogResult.Yes && editor.SecuritySettings.Users.Count > 0)
                                {
                                    SecuritySettingsHelper.SaveSettingsToFile(editor.SecuritySettings, projName);
                                    project.UpdateSecuritySettingsRuntime(editor.SecuritySettings);
                                }
                            }
                        }
                    }
                }
                
		    }

		}

		/// <summary>
		/// The checker is bound to the project's client id, read for its current desktop and
		/// disposed. That desktop, if any, is then opened and repainted.
		/// </summary>
		public void OnLoginUser(Ralvatix.InterfaceProvider.Command command)
        {
            DesktopPermissionChecker permission = new DesktopPermissionChecker();
            permission.ClientId = Project.Instance.ClientId;
            Desktop desktop;
            using (permission)
            {
                desktop = permission.CurrentDesktop;
            }

            if (desktop != null)
            {
                // Открыть рабочий стол
                DesktopManager.OpenDesktop(desktop);
                // Принудительная перерисовка рабочего стола
                Shell.Instance.MainFrame.Invalidate(true);
            }
        }

		public void OnLogoffUser(Ralvatix.InterfaceProvider.Command command)
        {
            // Logs the current user off through a checker bound to the project's client id,
            // disposing it afterwards.
            DesktopPermissionChecker permission = new DesktopPermissionChecker();
            permission.ClientId = Project.Instance.ClientId;
            using (permission)
            {
                permission.LogoffUser();
            }
        }

        public void OnShowDebugView(Ralvatix.InterfaceProvider.Command command)
        {
            DebugView.Instance.Show();
        }

		#endregion

		#region Implements IShellComponent

		/// <summary>
		/// The shell notifications in this region need no action in the runtime.
		/// </summary>
		public void OnLoad()
		{
		}

		public void OnDisplayProperty(object o)
		{
		}

        public void OnWndActivated(Ralvatix.InterfaceProvider.Interfaces.IWnd wnd)
		{
		}

        public void OnWndClosed(Ralvatix.InterfaceProvider.Interfaces.IWnd wnd)
		{
		}

		/// <summary>
		/// Обработка события, когда комманде необходимо обновить свойство Enabled
		/// при простое приложения
		/// </summary>
		/// <param name="commandToUpdate">комманда для обновления свойства Enabled</param>
        public void OnUIUpdate(Ralvatix.InterfaceProvider.Command commandToUpdate)
		{
            // Example: with a user service reporting one logged-in user, logoff is enabled (1 is
            // not 0); with none logged in, it is disabled.
            Project project = Project.Instance;
            if (commandToUpdate.GUID.Equals(UICommandsRegistrator.FileEditUsersCommandId) && 
                project != null)
            {
                ProjectSecuritySettings pss = (ProjectSecuritySettings)project.GetService(typeof(ProjectSecuritySettings));
                // Enabled only when runtime editing is allowed and a non-empty password hash is
                // stored, so a project without an edit password cannot open the editor.
                commandToUpdate.Enabled = pss.IsEditUsersRuntime && (pss.EditHashPassword.Length != 0);
            }
            else
            {
                ILoginUser user = null;
                if (project != null)
                {
                    user = (ILoginUser)project.GetService(typeof(ILoginUser));
                }
                else if (commandToUpdate.GUID.Equals(UICommandsRegistrator.FileLoginUserCommandId))
                {
                    commandToUpdate.Enabled = false;
                    return;
                }
                if (commandToUpdate.GUID.Equals(UICommandsRegistrator.FileLoginUserCommandId))
                {
                    commandToUpdate.Enabled = user != null && user.ProjectUsers.Length != 0 && user.LoginUsers.Length < user.ProjectUsers.Length;
                }
                if (commandToUpdate.GUID.Equals(UICommandsRegistrator.FileLogoffUserCommandId))
                {
                    commandToUpdate.Enabled = user != null && user.LoginUsers.Length != 0;
                    return;
                }
                commandToUpdate.Enabled = true;
            }
		}

		public bool OnInitContextMenu(Point point, ContextMenuInfo info)
		{
			return false;
		}

		/// <summary>
		/// A command is accepted exactly when its group is File, View or Help, the same three
		/// groups whose senders RuntimeApplication advises this handler to.
		/// </summary>
		public bool CheckCommand(Command checkingCommand)
		{
			if ( checkingCommand.GroupCommand.GUID.Equals(UICommandsRegistrator.FileGroupId) )
			{
				return true;
			}

			if ( checkingCommand.GroupCommand.GUID.Equals(UICommandsRegistrator.ViewGroupId) )
			{
				return true;
			}

			if ( checkingCommand.GroupCommand.GUID.Equals(UICommandsRegistrator.HelpGroupId) )
			{
				return true;
			}

			return false;
		}

		public void OnCommand(Ralvatix.InterfaceProvider.Command raisedCommand)
		{
			// Every raised command is passed on unchanged to the manager.
			m_manager.OnCommand(raisedCommand);
		}

		#endregion
	}
}
