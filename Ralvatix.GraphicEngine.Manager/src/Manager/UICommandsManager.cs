/*
 * Filters UI commands raised by the interface provider and passes the recognized ones on to the
 * owning Manager. OnCommand first matches the command's group identifier against the groups
 * declared in UICommandsRegistrator, then matches the command's own identifier within that group.
 * Every recognized command is forwarded to the owner's OnCommand, except Edit/Delete, which goes
 * to OnDelete, and the method then returns true. Any other command, including one whose group is
 * unknown, is left untouched and yields false, so the caller can route it elsewhere. The only
 * state is the owner reference set once in the constructor.
 */
using Ralvatix.InterfaceProvider;
using System;

namespace Ralvatix.GraphicEngine.Manager
{
    /// <summary>
    /// Manager UI-событий
    /// </summary>
    internal sealed class UICommandsManager
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="owner">Владелец</param>
        public UICommandsManager(Manager owner)
        {
            // The owner is checked before it is stored, because every recognized command is later
            // sent to it without any further null check.
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(owner, "owner");

            // Set once and never reassigned, since the field is readonly, so all commands go to
            // the same Manager for the life of this object.
            m_owner = owner;
        }

        /// <summary>
        /// Обработать команду
        /// </summary>
        /// <param name="raisedCommand">Вызванная команда</param>
        public bool OnCommand(Ralvatix.InterfaceProvider.Command raisedCommand)
        {
            // Both raisedCommand and its GroupCommand are dereferenced here without checks, so
            // callers must pass a command that belongs to a group. The group is tested before the
            // command itself, so a command identifier only counts when it arrives under its own
            // group.
            if (UICommandsRegistrator.ViewGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                // View commands (zoom in, zoom out, original size, auto scale) need no handling
                // here; each is forwarded unchanged and reported as handled, so the caller stops
                // routing it.
                if (UICommandsRegistrator.ViewZoomInCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    // Returning true right after forwarding means the caller treats the command as
                    // consumed, whatever the owner did with it.
                    return true;
                }
                if (UICommandsRegistrator.ViewZoomOutCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ViewZoomOriginalCommandId.Equals(raisedCommand.GUID)) 
                { 
                    m_owner.OnCommand(raisedCommand); 
                    return true; 
                }

                if (UICommandsRegistrator.ViewAutoScaleCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                // An unknown command in a known group ends the search here with false; later
                // groups are not tried, since the group identifier has already matched this one.
                return false;
            }

            // Edit-mode commands pick between scaling, rotating and form editing; the choice is
            // passed to the owner's OnCommand like the view commands.
            if (UICommandsRegistrator.EditModeGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.EditModeScaleCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.EditModeRotateCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.EditModeEditFormCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                return false;
            }

            // Clipboard-style commands of the Edit group, plus Delete.
            if (UICommandsRegistrator.EditGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.EditCutCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.EditCopyCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.EditPasteCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.EditDeleteCommandId.Equals(raisedCommand.GUID))
                {
                    // Delete is the only command sent to OnDelete instead of OnCommand; cut, copy
                    // and paste all share OnCommand.
                    m_owner.OnDelete(raisedCommand);
                    return true;
                }

                return false;
            }

            // The Action group holds the largest set: grouping, z-order, alignment, size matching,
            // rotation, reflection, copying and cleaning reactions, and moving into the visible
            // area. Checks run in order and the first match wins, so two equal identifiers in
            // UICommandsRegistrator would only ever reach the earlier branch.
            if (UICommandsRegistrator.ActionGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.ActionGroupCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionUngroupCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionBringToFrontCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionSendToBackCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionForwardCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionBackwardCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionAlignLeftCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionAlignRightCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionAlignTopCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionAlignBottomCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionAlignCenterHorizontalCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionAlignCenterVerticalCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionAlignWidthCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionAlignHeightCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionHorizontAlignCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionVerticalAlignCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionLeftRotateCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.ActionRightRotateCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionReflectHorizontalCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionReflectVerticalCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionCopyReactionsCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionCleanReactionsAnimationsCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }
                if (UICommandsRegistrator.ActionMoveToAreaVisiblityCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                // A new Action command needs its own branch above this line; otherwise it falls
                // through to false even though its group matched.
                return false;
            }

            // Phase display commands: showing all phases, or only one of phases 1 to 4.
            if (UICommandsRegistrator.PhasesGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                // Each one-line branch behaves like the longer ones above: it forwards to
                // OnCommand, then reports the command as handled.
                if (UICommandsRegistrator.PhasesShowAllPhasesCommandId.Equals(raisedCommand.GUID)) { m_owner.OnCommand(raisedCommand); return true; }
                if (UICommandsRegistrator.PhasesShowPhase1CommandId.Equals(raisedCommand.GUID)) { m_owner.OnCommand(raisedCommand); return true; }
                if (UICommandsRegistrator.PhasesShowPhase2CommandId.Equals(raisedCommand.GUID)) { m_owner.OnCommand(raisedCommand); return true; }
                if (UICommandsRegistrator.PhasesShowPhase3CommandId.Equals(raisedCommand.GUID)) { m_owner.OnCommand(raisedCommand); return true; }
                if (UICommandsRegistrator.PhasesShowPhase4CommandId.Equals(raisedCommand.GUID)) { m_owner.OnCommand(raisedCommand); return true; }

                return false;
            }

            // Debug play and stop commands are forwarded like the rest.
            if (UICommandsRegistrator.DebugGroupId.Equals(raisedCommand.GroupCommand.GUID))
            {
                if (UICommandsRegistrator.DebugPlayCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                if (UICommandsRegistrator.DebugStopCommandId.Equals(raisedCommand.GUID))
                {
                    m_owner.OnCommand(raisedCommand);
                    return true;
                }

                return false;
            }

            // Reached when the group matches none of the six known groups; false tells the caller
            // the command was not consumed here.
            return false;
        }

        /// <summary>
        /// Менеджер
        /// </summary>
        private readonly Manager m_owner;
    }
}
