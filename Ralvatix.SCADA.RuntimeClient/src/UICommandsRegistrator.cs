/*
 * Registers the client's menu and toolbar commands with the shell and publishes the GUIDs that
 * identify them. Register builds three groups, File, View and Help; it creates each group through
 * Shell.Instance.CreateGroupCommand and then adds that group's commands, seven commands in all.
 * Every command gets an icon from LR, plus localized text, tooltip and description, and is flagged
 * as a menu item with push-button style. UICommandsManager compares incoming commands with these
 * same static GUID fields, so a command registered here is acted on only if the manager has a
 * branch for its group and command id.
 */
using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.SCADA.RuntimeClient.Resources;

namespace Ralvatix.SCADA.RuntimeClient
{
    public static class UICommandsRegistrator
    {
        /// <summary>
        /// Needs Shell.Instance to be available. Each group must be created before its commands,
        /// because CreateCommand takes the GroupCommand returned for that group. Calling this again
        /// repeats the whole registration with the same GUIDs.
        /// </summary>
        public static void Register()
        {
            GroupCommandInfo file = new GroupCommandInfo();
            file.GUID = FileGroupId;
            file.Name = Strings.File_command_group_name;
            file.Description = Strings.File_command_group_desc;
            file.RadioCheck = false;
            GroupCommand fileGroup = Shell.Instance.CreateGroupCommand(file);
            // File group: the login and logoff commands, which UICommandsManager forwards to
            // OnLoginUser and OnLogoffUser.
            CommandInfo login = new CommandInfo();
            login.GUID = FileLoginUserCommandId;
            login.Icon = LR.GetIcon("LoginUser.ico");
            login.Text = Strings.User_register;
            login.ToolTipText = Strings.User_register_tooltip;
            login.Description = Strings.User_register_desc;
            login.IsMenuItem = true;
            login.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(fileGroup, login);
            CommandInfo logoff = new CommandInfo();
            logoff.GUID = FileLogoffUserCommandId;
            logoff.Icon = LR.GetIcon("LogoffUser.ico");
            logoff.Text = Strings.User_unregister;
            logoff.ToolTipText = Strings.User_unregister_tooltip;
            logoff.Description = Strings.User_unregister_desc;
            logoff.IsMenuItem = true;
            logoff.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(fileGroup, logoff);

            // View group: the settings editor and debug view commands, which are forwarded to
            // OnShowSettingsEditorForm and OnShowDebugView.
            GroupCommandInfo view = new GroupCommandInfo();
            view.GUID = ViewGroupId;
            view.Name = Strings.View_command_group_name;
            view.Description = Strings.View_command_group_desc;
            view.RadioCheck = false;
            GroupCommand viewGroup = Shell.Instance.CreateGroupCommand(view);
            CommandInfo editSettings = new CommandInfo();
            editSettings.GUID = ViewShowSettingsEditorFormCommandId;
            editSettings.Icon = LR.GetIcon("Settings.ico");
            editSettings.Text = Strings.ShowSettingsEditorForm;
            editSettings.ToolTipText = Strings.ShowSettingsEditorForm_tooltip;
            editSettings.Description = Strings.ShowSettingsEditorForm_desc;
            editSettings.IsMenuItem = true;
            editSettings.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(viewGroup, editSettings);
            CommandInfo showDebugWindow = new CommandInfo();
            showDebugWindow.GUID = ViewShowDebugViewCommandId;
            showDebugWindow.Icon = LR.GetIcon("Output.ico");
            showDebugWindow.Text = Strings.ShowDebugView;
            showDebugWindow.ToolTipText = Strings.ShowDebugViewTooltip;
            showDebugWindow.Description = Strings.ShowDebugViewDesc;
            showDebugWindow.IsMenuItem = true;
            showDebugWindow.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(viewGroup, showDebugWindow);

            // Help group with three commands: help contents, help index and about, the last of
            // which is forwarded to OnCreateLibraryEditorShowAbout.
            GroupCommandInfo help = new GroupCommandInfo();
            help.GUID = HelpGroupId;
            help.Name = Strings.Help_command_group_name;
            help.Description = Strings.Help_command_group_desc;
            help.RadioCheck = false;
            GroupCommand helpGroup = Shell.Instance.CreateGroupCommand(help);

            CommandInfo showHelpContents = new CommandInfo();
            showHelpContents.GUID = HelpShowHelpContentsCommandId;
            showHelpContents.Icon = LR.GetIcon("Help.ico");
            showHelpContents.Text = Strings.Show_Help_Contents;
            showHelpContents.ToolTipText = Strings.Show_Help_Contents_tooltip;
            showHelpContents.Description = Strings.Show_Help_Contents_desc;
            showHelpContents.IsMenuItem = true;
            showHelpContents.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(helpGroup, showHelpContents);
            CommandInfo showHelpIndex = new CommandInfo();
            showHelpIndex.GUID = HelpShowHelpIndexCommandId;
            showHelpIndex.Icon = LR.GetIcon("HelpIndex.ico");
            showHelpIndex.Text = Strings.Show_Help_Index;
            showHelpIndex.ToolTipText = Strings.Show_Help_Index_tooltip;
            showHelpIndex.Description = Strings.Show_Help_Index_desc;
            showHelpIndex.IsMenuItem = true;
            showHelpIndex.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(helpGroup, showHelpIndex);
            CommandInfo showAbout = new CommandInfo();
            showAbout.GUID = HelpShowAboutCommandId;
            showAbout.Icon = LR.GetIcon("About.ico");
            showAbout.Text = Strings.Show_About;
            showAbout.ToolTipText = Strings.Show_About_tooltip;
            showAbout.Description = Strings.Show_About_desc;
            showAbout.IsMenuItem = true;
            showAbout.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(helpGroup, showAbout);
        }

        /// <summary>
        /// Fixed ids shared with UICommandsManager, so editing a value here changes both the
        /// registered command and the id the manager matches. Command ids within one group must
        /// differ, because OnCommand takes the first branch that matches.
        /// </summary>
        public static readonly Guid FileGroupId = new Guid("A82BF59A-6EE7-4BC4-93AA-0BC836900978");
        public static readonly Guid FileLoginUserCommandId = new Guid("CF8F5D77-C427-4605-B460-AC6BD92E9D71");
        public static readonly Guid FileLogoffUserCommandId = new Guid("468E7FFE-61BC-4BD1-B3DF-087756FAA51A");

        /// <summary>
        /// ViewGroupId must differ from FileGroupId and HelpGroupId, because OnCommand tests the
        /// groups in File, View, Help order and stops at the first match.
        /// </summary>
        public static readonly Guid ViewGroupId = new Guid("0122FA9B-8B5B-4824-8147-2E452FEB7917");
        public static readonly Guid ViewShowSettingsEditorFormCommandId = new Guid("FE615488-BB47-4D01-8FFB-1532C933BFA7");
        public static readonly Guid ViewShowDebugViewCommandId = new Guid("7F4B62C1-12DA-4877-9243-8ED1B94D38CF");

        /// <summary>
        /// The Help ids are checked last in OnCommand, after the File and View groups.
        /// </summary>
        public static readonly Guid HelpGroupId = new Guid("DAF00617-5A2F-4F87-BDA5-AE36EBA1452E");
        public static readonly Guid HelpShowHelpContentsCommandId = new Guid("15AE95EE-950A-4332-945B-74C5FE88F883");
        public static readonly Guid HelpShowHelpIndexCommandId = new Guid("5E272C21-604B-41FF-89EF-E35CE61BC386");
        public static readonly Guid HelpShowAboutCommandId = new Guid("F480EA30-E8DA-4080-A1B0-D189340CC304");
    }
}
