/*
 * Sends a raised shell command to the matching handler method on the UICommandsHandler given at
 * construction. The command's group GUID picks the File, View or Help branch, then the command's
 * own GUID picks the handler. Both GUIDs are the fields UICommandsRegistrator uses when it
 * registers the commands, and this is what ties registration to handling. OnCommand returns true
 * only when a handler ran, so the caller can tell handled commands from others.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.Runtime
{
    internal sealed class UICommandsManager
    {
        /// <summary>
        /// Receives every handled command; it is set once and checked for null in the constructor.
        /// </summary>
        private readonly UICommandsHandler m_owner;

        public UICommandsManager(UICommandsHandler owner)
        {
            Constraints.CheckNotNull(owner, "owner");

            m_owner = owner;
        }

        /// <summary>
        /// Returns false for an unknown group, or for a known group with a command GUID not listed
        /// under it. Because the group is checked first, a command GUID matches only under the
        /// group it was registered in. A new command needs a branch here as well as its
        /// registration.
        /// </summary>
        public bool OnCommand(Command raisedCommand)
        {
            if (UICommandsRegistrator.FileGroupId.Equals(raisedCommand.GroupCommand.GUID)) {
                if (UICommandsRegistrator.FileEditUsersCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnEditUsers(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.FileLoginUserCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnLoginUser(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.FileLogoffUserCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnLogoffUser(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.FileExitCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnExit(raisedCommand);
                    return true;
                }
                return false;
            }
            if (UICommandsRegistrator.ViewGroupId.Equals(raisedCommand.GroupCommand.GUID)) {
                if (UICommandsRegistrator.ViewShowSettingsEditorFormCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnShowSettingsEditorForm(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ViewShowDebugViewCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnShowDebugView(raisedCommand);
                    return true;
                }
                return false;
            }
            if (UICommandsRegistrator.HelpGroupId.Equals(raisedCommand.GroupCommand.GUID)) {
                if (UICommandsRegistrator.HelpShowHelpContentsCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnShowHelpContents(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.HelpShowHelpIndexCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnShowHelpIndex(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.HelpShowAboutCommandId.Equals(raisedCommand.GUID)) {
                    m_owner.OnCreateLibraryEditorShowAbout(raisedCommand);
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
