using System;

namespace Ralvatix.Tools.SortFilterSelect
{
    /// <summary>
    /// Data of an action's change: the action that changed.
    /// </summary>
    public class ActionEventArgs : EventArgs
    {
        public ActionEventArgs(IAction action)
        {
            Action = action;
        }

        public IAction Action { get; private set; }

        /// <summary>
        /// Whether the action is active after the change.
        /// </summary>
        public bool ActionState
        {
            get { return Action != null && Action.Active; }
        }
    }
}
