/*
 * Carries one selected-or-not flag, fixed when the event data is built.
 */
using System;

namespace Ralvatix.ObjectModel.DataSources
{
    internal class SelectionStateEventArgs : EventArgs
    {
        public readonly bool IsSelected;

        public SelectionStateEventArgs(bool isSelected)
        {
            IsSelected = isSelected;
        }
    }
}
