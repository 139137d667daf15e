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
    }
}
