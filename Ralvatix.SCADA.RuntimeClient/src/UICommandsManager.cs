/*
 * Routes a raised UI command to the matching handler on its owner. OnCommand first compares the
 * command's group GUID with the File, View and Help groups, then compares the command's own GUID
 * within that group, using the ids that UICommandsRegistrator registers with the shell. A match
 * calls one owner method and returns true. An unknown group, or an unknown command inside a known
 * group, returns false so the caller knows the command was not handled.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.RuntimeClient
{
    sealed class UICommandsManager
    {
        /// <summary>
        /// The owner is checked with Constraints.CheckNotNull before it is stored, since every
        /// handled command is forwarded to it.
        /// </summary>
        public UICommandsManager(UICommandsHandler owner)
        {
            Constraints.CheckNotNull(owner, "owner");
            m_owner = owner;
        }

        /// <summary>
        /// For example, a command in ViewGroupId with ViewShowDebugViewCommandId calls
        /// OnShowDebugView and returns true. The method reads raisedCommand.GroupCommand, so
        /// neither the command nor its group may be null.
        /// </summary>
        public bool OnCommand(Command raisedCommand)
        {
            if (UICommandsRegistrator.FileGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.FileLoginUserCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnLoginUser(raisedCommand);
                    return true;
                }
                else if (UICommandsRegistrator.FileLogoffUserCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnLogoffUser(raisedCommand);
                    return true;
                }
                return false;
            }
            else if (UICommandsRegistrator.ViewGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.ViewShowSettingsEditorFormCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnShowSettingsEditorForm(raisedCommand);
                    return true;
                }
                else if (UICommandsRegistrator.ViewShowDebugViewCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnShowDebugView(raisedCommand);
                    return true;
                }
                return false;
            }
            else if (UICommandsRegistrator.HelpGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.HelpShowHelpContentsCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnShowHelpContents(raisedCommand);
                    return true;
                }
                else if (UICommandsRegistrator.HelpShowHelpIndexCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnShowHelpIndex(raisedCommand);
                    return true;
                }
                else if (UICommandsRegistrator.HelpShowAboutCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCreateLibraryEditorShowAbout(raisedCommand);
                    return true;
                }
                return false;
            }
            return false;
        }

        readonly UICommandsHandler m_owner;
    }
}
