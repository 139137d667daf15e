/*
 * Shell component and command sink that claims commands of the print group and forwards every
 * raised command to its UICommandsManager. The manager is built with this handler as its argument.
 * OnPrint and the shell callbacks are empty, and context-menu initialization always returns false.
 */
using System.Windows.Forms;
namespace Ralvatix.SCADA.Core
{
    using System.Drawing;

	using InterfaceProvider;
	using InterfaceProvider.Interfaces;

	internal class UICommandsHandler : IShellComponent, ICommandSink
	{
		private readonly UICommandsManager m_manager;

		#region Constructors

		internal UICommandsHandler()
		{
			// Readonly and set once, so each handler owns exactly one manager.
			m_manager = new UICommandsManager(this);
		}

		#endregion

		#region ICommandSink members

		public void OnPrint(Command command)
		{

		}

		#endregion

		#region IShellComponent members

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

		public void OnUIUpdate(Command commandToUpdate)
		{
		}

		/// <summary>
		/// Callers holding an ICommandSink reach this explicit version; calls through the class
		/// type reach the public method below.
		/// </summary>
		bool ICommandSink.OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
		{
			return false;
		}

		public bool OnInitContextMenu(Point point, ContextMenuInfo info)
		{
			return false;
		}

        #endregion

        /// <summary>
        /// True only when the command's group GUID equals UICommandsRegistrator.PrintGroupId; a
        /// null command or GroupCommand throws.
        /// </summary>
        public bool CheckCommand(Command checkingCommand)
        {
            if (checkingCommand.GroupCommand.GUID.Equals(UICommandsRegistrator.PrintGroupId))
                return true;
            return false;
        }

        /// <summary>
        /// Forwards without checking CheckCommand first.
        /// </summary>
        public void OnCommand(Command raisedCommand)
		{
			m_manager.OnCommand(raisedCommand);
		}
	}
}
