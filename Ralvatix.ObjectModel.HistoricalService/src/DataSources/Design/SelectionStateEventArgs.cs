/*
 * Event data carrying one read-only flag, set once in the constructor, telling handlers whether
 * selection is on.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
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
