/*
 * Sends a raised command to the owning handler by matching the group id first and then the command
 * id.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Reports
{
    internal sealed class UICommandsManager
    {
        private readonly UICommandsHandler m_owner;

        public UICommandsManager(UICommandsHandler owner)
        {
            Constraints.CheckNotNull(owner, "owner");

            m_owner = owner;
        }

        public bool OnCommand(Command raisedCommand)
        {
			// Commands from other groups, and unknown ids inside the view group, both return
			// false.
			if (UICommandsRegistrator.ViewGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
				if (UICommandsRegistrator.ViewCreateToolsWindowCommandId.Equals(raisedCommand.GUID))
                {
					m_owner.OnCreateToolsWindow(raisedCommand);
					return true;
				}
		
				return false;
            }

            return false;
        }
    }
}
