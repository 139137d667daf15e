/*
 * Connects shell command events to the reports view group. The shell asks CheckCommand whether a
 * command belongs here, calls OnUIUpdate to set its enabled state, and calls OnCommand to run it.
 * OnCommand hands the command to a UICommandsManager, which calls back into OnCreateToolsWindow.
 * The load, property and window callbacks do nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.Reports
{
    public class UICommandsHandler : IShellComponent, ICommandSink
    {
        private readonly UICommandsManager m_manager;

        internal UICommandsHandler()
        {
            // The manager keeps a reference back to this handler so that it can call
            // OnCreateToolsWindow.
            m_manager = new UICommandsManager(this);
        }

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

        public void OnUIUpdate(Command cmd)
        {
            Constraints.CheckNotNull(cmd, "cmd");
            var e = Project.Instance;

            if (cmd.GUID.Equals(UICommandsRegistrator.ViewCreateToolsWindowCommandId))
            {
                // The command is enabled only when a project is open, in design mode and not an
                // imitation; other commands keep their state.
                cmd.Enabled = e != null && e.IsDesignMode && !e.IsImitation;
            }
        }

        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            return false;
        }

        public bool CheckCommand(Command cmd)
        {
            Constraints.CheckNotNull(cmd, "cmd");
			
			// Any command in the view group is accepted here, whatever its own id.
			if (cmd.GroupCommand.GUID.Equals(UICommandsRegistrator.ViewGroupId))
            {
                return true;
            }

            return false;
        }

        public void OnCommand(Command cmd)
        {
            // The manager's true or false result is not used.
            m_manager.OnCommand(cmd);
        }

		public void OnCreateToolsWindow(Command command)
		{
			ToolsView.Instance.Show();
		}
	}
}
