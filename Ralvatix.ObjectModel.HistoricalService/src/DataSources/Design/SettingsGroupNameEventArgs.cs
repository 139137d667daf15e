/*
 * Event data carrying one read-only validity flag, set once in the constructor and then only read
 * by handlers.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    internal class SettingsGroupNameEventArgs : EventArgs
    {
        public readonly bool IsValid;

        public SettingsGroupNameEventArgs(bool isValid)
        {
            IsValid = isValid;
        }

    }
}
