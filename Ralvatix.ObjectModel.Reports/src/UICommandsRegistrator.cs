/*
 * Registers the view command group and its single tools-window command with the shell, using the
 * fixed GUIDs that the handler and manager compare against.
 */
using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Reports.Resources;

namespace Ralvatix.ObjectModel.Reports
{
   public static class UICommandsRegistrator
   {
		/// <summary>
		/// Command routing depends on these ids, so changing one stops the command from being
		/// enabled or dispatched.
		/// </summary>
		public static readonly Guid ViewGroupId = new Guid("0122FA9B-8B5B-4824-8147-2E452FEB7917");
		public static readonly Guid ViewCreateToolsWindowCommandId = new Guid("A79F0F3D-AAEF-4045-BD8C-E64EC0EECC40");

		public static void Register()
        {
			var groupInfo = new GroupCommandInfo
			{
				GUID = ViewGroupId,
				Name = Strings.View_command_group_name,
				Description = Strings.View_command_group_desc,
				RadioCheck = false
			};
			// The group is created first because the command is attached to the returned group
			// object.
			var group = Shell.Instance.CreateGroupCommand(groupInfo);

			var info = new CommandInfo
			{
				GUID = ViewCreateToolsWindowCommandId,
				Icon = LR.GetIcon("ReportItems.ico"),
				Text = Strings.Create_Tools_Window,
				ToolTipText = Strings.Create_Tools_Window_tooltip,
				Description = Strings.Create_Tools_Window_desc,
				IsMenuItem = true,
				Style = ToolBarButtonStyle.PushButton
			};

			Shell.Instance.CreateCommand(group, info);
        }
   }
}
