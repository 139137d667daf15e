/*
 * Registers the print command with the shell. A command group that is not radio-checked is created
 * first. A push-button menu item with an icon and localized texts is then created inside it.
 * UICommandsManager compares raised commands against the two public GUIDs here.
 */
using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.SCADA.Core.Resources;

namespace Ralvatix.SCADA.Core
{
    public static class UICommandsRegistrator
    {
        public static readonly Guid PrintGroupId = new Guid(@"570504C8-BB2A-4613-A4E2-3FC1D75280D8");

        public static readonly Guid PrintPrintCommandId = new Guid(@"BB137493-AEA8-4C97-BEE2-8AA544AA542C");

        #region Public Methods

        public static void Register()
        {
            GroupCommandInfo printGroupInfo = new GroupCommandInfo();
            printGroupInfo.GUID = PrintGroupId;
            printGroupInfo.Name = Strings.Print_command_group;
            printGroupInfo.Description = Strings.Print_command_group_desc;
            printGroupInfo.RadioCheck = false;
            // The group object returned here is required by CreateCommand below, so the group must
            // be created before the command.
            GroupCommand printGroup = Shell.Instance.CreateGroupCommand(printGroupInfo);

            CommandInfo commandInfo = new CommandInfo();
            commandInfo.GUID = PrintPrintCommandId;
            commandInfo.Icon = LR.GetIcon(@"printer.ico");
            commandInfo.Text = Strings.Print;
            commandInfo.ToolTipText = Strings.Print_tooltip;
            commandInfo.Description = Strings.Print_desc;
            commandInfo.IsMenuItem = true;
            // PushButton, unlike the toggle style used for primitives, carries no checked state of
            // its own.
            commandInfo.Style = ToolBarButtonStyle.PushButton;
            Shell.Instance.CreateCommand(printGroup, commandInfo);
        }

        #endregion Public Methods
    }
}
