/*
 * Routes a raised UI command to its owner handler. Only the print command in the print group is
 * handled. The returned bool tells the caller whether the command was consumed.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Core
{
    internal sealed class UICommandsManager
    {
        private readonly UICommandsHandler m_owner;

        public UICommandsManager(UICommandsHandler owner)
        {
            Constraints.CheckNotNull(owner, @"owner");
            m_owner = owner;
        }

        #region Public Methods

        public bool OnCommand(Command raisedCommand)
        {
            // The group is checked before the command id, so a command with the print id in
            // another group is not treated as print. Every unmatched command returns false.
            if (UICommandsRegistrator.PrintGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.PrintPrintCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnPrint(raisedCommand);
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion Public Methods
    }
}
