/*
 * Defines fixed GUIDs for three command groups and their commands, and registers them with the
 * shell singleton. Each group is created first, and the object it returns is the parent for that
 * group's commands. Every command gets an icon through LR.GetIcon, localized text, a tooltip and a
 * description from Strings, and is set up as a menu item with a push-button style.
 * UICommandsManager compares raised commands against these same fields to pick a handler.
 */
using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.SCADA.Runtime.Resources;
using Shell = Ralvatix.InterfaceProvider.Shell;

namespace Ralvatix.SCADA.Runtime
{
    public static class UICommandsRegistrator
    {
        /// <summary>
        /// Each command GUID below is registered under the group GUID named by its prefix; twelve
        /// GUIDs in all, three groups and nine commands.
        /// </summary>
        public static readonly Guid FileGroupId = new Guid("A82BF59A-6EE7-4BC4-93AA-0BC836900978");
        public static readonly Guid FileEditUsersCommandId = new Guid("C5DCDF29-9BC3-4772-A294-F07831F3A08F");
        public static readonly Guid FileLoginUserCommandId = new Guid("CF8F5D77-C427-4605-B460-AC6BD92E9D71");
        public static readonly Guid FileLogoffUserCommandId = new Guid("468E7FFE-61BC-4BD1-B3DF-087756FAA51A");
        public static readonly Guid FileExitCommandId = new Guid("85879A38-3A26-41C5-BCEC-E92951CD5BF1");
        public static readonly Guid ViewGroupId = new Guid("0122FA9B-8B5B-4824-8147-2E452FEB7917");
        public static readonly Guid ViewShowSettingsEditorFormCommandId = new Guid("FE615488-BB47-4D01-8FFB-1532C933BFA7");
        public static readonly Guid ViewShowDebugViewCommandId = new Guid("7F4B62C1-12DA-4877-9243-8ED1B94D38CF");
        public static readonly Guid HelpGroupId = new Guid("DAF00617-5A2F-4F87-BDA5-AE36EBA1452E");
        public static readonly Guid HelpShowHelpContentsCommandId = new Guid("15AE95EE-950A-4332-945B-74C5FE88F883");
        public static readonly Guid HelpShowHelpIndexCommandId = new Guid("5E272C21-604B-41FF-89EF-E35CE61BC386");
        public static readonly Guid HelpShowAboutCommandId = new Guid("F480EA30-E8DA-4080-A1B0-D189340CC304");

        /// <summary>
        /// Builds the File, View and Help groups in that order, adding each group's commands right
        /// after the group, so within a group the commands reach the shell in the order written
        /// here.
        /// </summary>
        public static void Register()
        {
            // RadioCheck is false for every group here; the GUID set on the group info is what
            // later identifies the group on a raised command.
            var gcFileInfo = new GroupCommandInfo();
            gcFileInfo.GUID = FileGroupId;
            gcFileInfo.Name = Strings.File_command_group_name;
            gcFileInfo.Description = Strings.File_command_group_desc;
            gcFileInfo.RadioCheck = false;

            // The returned group is the parent passed to CreateCommand for each File command
            // below, so the group has to be created before its commands.
            var gcFile = Shell.Instance.CreateGroupCommand(gcFileInfo);

            var cEditUsersInfo = new CommandInfo();
            cEditUsersInfo.GUID = FileEditUsersCommandId;
            // Per LR's naming rule this reads the manifest resource
            // Ralvatix.SCADA.Runtime.Resources.Icons.UserRegister.ico, through the weak-reference
            // icon cache.
            cEditUsersInfo.Icon = LR.GetIcon("UserRegister.ico");
            // Strings reads these with Strings.Culture, or with the current UI culture when that
            // is unset, so the texts follow whichever culture is in effect when Register runs.
            cEditUsersInfo.Text = Strings.EditUsersRuntime;
            cEditUsersInfo.ToolTipText = Strings.EditUsersRuntime_tooltip;
            cEditUsersInfo.Description = Strings.EditUsersRuntime_desc;
            cEditUsersInfo.IsMenuItem = true;
            // Every command registered here uses this same pair of settings: a menu item plus a
            // push-style toolbar button, with no toggle style.
            cEditUsersInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcFile, cEditUsersInfo);

            // Login and logoff have separate GUIDs, so UICommandsManager sends each to its own
            // handler.
            var cLoginUserInfo = new CommandInfo();
            cLoginUserInfo.GUID = FileLoginUserCommandId;
            cLoginUserInfo.Icon = LR.GetIcon("LoginUser.ico");
            cLoginUserInfo.Text = Strings.User_register;
            cLoginUserInfo.ToolTipText = Strings.User_register_tooltip;
            cLoginUserInfo.Description = Strings.User_register_desc;
            cLoginUserInfo.IsMenuItem = true;
            cLoginUserInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcFile, cLoginUserInfo);

            var cLogoffUserInfo = new CommandInfo();
            cLogoffUserInfo.GUID = FileLogoffUserCommandId;
            cLogoffUserInfo.Icon = LR.GetIcon("LogoffUser.ico");
            cLogoffUserInfo.Text = Strings.User_unregister;
            cLogoffUserInfo.ToolTipText = Strings.User_unregister_tooltip;
            cLogoffUserInfo.Description = Strings.User_unregister_desc;
            cLogoffUserInfo.IsMenuItem = true;
            cLogoffUserInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcFile, cLogoffUserInfo);

            // Exit is the last command added to the File group.
            var cExitInfo = new CommandInfo();
            cExitInfo.GUID = FileExitCommandId;
            cExitInfo.Icon = LR.GetIcon("Exit.ico");
            cExitInfo.Text = Strings.Exit;
            cExitInfo.ToolTipText = Strings.Exit_tooltip;
            cExitInfo.Description = Strings.Exit_desc;
            cExitInfo.IsMenuItem = true;
            cExitInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcFile, cExitInfo);

            // The View group follows the same pattern with its own GUID and two commands.
            var gcViewInfo = new GroupCommandInfo();
            gcViewInfo.GUID = ViewGroupId;
            gcViewInfo.Name = Strings.View_command_group_name;
            gcViewInfo.Description = Strings.View_command_group_desc;
            gcViewInfo.RadioCheck = false;

            // gcView is the parent of the settings-editor and output commands below.
            var gcView = Shell.Instance.CreateGroupCommand(gcViewInfo);

            var cShowSettingsEditorFormInfo = new CommandInfo();
            cShowSettingsEditorFormInfo.GUID = ViewShowSettingsEditorFormCommandId;
            cShowSettingsEditorFormInfo.Icon = LR.GetIcon("Settings.ico");
            cShowSettingsEditorFormInfo.Text = Strings.ShowSettingsEditorForm;
            cShowSettingsEditorFormInfo.ToolTipText = Strings.ShowSettingsEditorForm_tooltip;
            cShowSettingsEditorFormInfo.Description = Strings.ShowSettingsEditorForm_desc;
            cShowSettingsEditorFormInfo.IsMenuItem = true;
            cShowSettingsEditorFormInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcView, cShowSettingsEditorFormInfo);

            var cShowDebugViewInfo = new CommandInfo();
            cShowDebugViewInfo.GUID = ViewShowDebugViewCommandId;
            // The debug-view command's tooltip and description keys end in Tooltip and Desc
            // without an underscore, unlike the other commands' keys.
            cShowDebugViewInfo.Icon = LR.GetIcon("Output.ico");
            cShowDebugViewInfo.Text = Strings.ShowDebugView;
            cShowDebugViewInfo.ToolTipText = Strings.ShowDebugViewTooltip;
            cShowDebugViewInfo.Description = Strings.ShowDebugViewDesc;
            cShowDebugViewInfo.IsMenuItem = true;
            cShowDebugViewInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcView, cShowDebugViewInfo);

            // The Help group holds contents, index and about, added in that order.
            var gcHelpInfo = new GroupCommandInfo();
            gcHelpInfo.GUID = HelpGroupId;
            gcHelpInfo.Name = Strings.Help_command_group_name;
            gcHelpInfo.Description = Strings.Help_command_group_desc;
            gcHelpInfo.RadioCheck = false;

            var gcHelp = Shell.Instance.CreateGroupCommand(gcHelpInfo);

            var cShowHelpContentsInfo = new CommandInfo();
            cShowHelpContentsInfo.GUID = HelpShowHelpContentsCommandId;
            cShowHelpContentsInfo.Icon = LR.GetIcon("Help.ico");
            cShowHelpContentsInfo.Text = Strings.Show_Help_Contents;
            cShowHelpContentsInfo.ToolTipText = Strings.Show_Help_Contents_tooltip;
            cShowHelpContentsInfo.Description = Strings.Show_Help_Contents_desc;
            cShowHelpContentsInfo.IsMenuItem = true;
            cShowHelpContentsInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcHelp, cShowHelpContentsInfo);

            var cShowHelpIndexInfo = new CommandInfo();
            cShowHelpIndexInfo.GUID = HelpShowHelpIndexCommandId;
            cShowHelpIndexInfo.Icon = LR.GetIcon("HelpIndex.ico");
            cShowHelpIndexInfo.Text = Strings.Show_Help_Index;
            cShowHelpIndexInfo.ToolTipText = Strings.Show_Help_Index_tooltip;
            cShowHelpIndexInfo.Description = Strings.Show_Help_Index_desc;
            cShowHelpIndexInfo.IsMenuItem = true;
            cShowHelpIndexInfo.Style = ToolBarButtonStyle.PushButton;

            Shell.Instance.CreateCommand(gcHelp, cShowHelpIndexInfo);

            var cShowAboutInfo = new CommandInfo();
            cShowAboutInfo.GUID = HelpShowAboutCommandId;
            cShowAboutInfo.Icon = LR.GetIcon("About.ico");
            cShowAboutInfo.Text = Strings.Show_About;
            cShowAboutInfo.ToolTipText = Strings.Show_About_tooltip;
            cShowAboutInfo.Description = Strings.Show_About_desc;
            cShowAboutInfo.IsMenuItem = true;
            cShowAboutInfo.Style = ToolBarButtonStyle.PushButton;

            // After this call every group and command GUID declared above has been passed to the
            // shell.
            Shell.Instance.CreateCommand(gcHelp, cShowAboutInfo);
        }
    }
}
