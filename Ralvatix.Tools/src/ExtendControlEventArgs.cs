/*
 * Event data carrying the text of a selected item.
 */
using System;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools
{
    public class ExtendControlEventArgs : EventArgs
    {
        private readonly string _selectedItemText;

        public ExtendControlEventArgs(string selectedItemText)
        {
            // A null text is rejected here, so SelectedItem is never null.
            Constraints.CheckNotNull(selectedItemText, "selectedItemText");

            _selectedItemText = selectedItemText;
        }

        public object SelectedItem
        {
            get { return _selectedItemText; }
        }
    }
}
