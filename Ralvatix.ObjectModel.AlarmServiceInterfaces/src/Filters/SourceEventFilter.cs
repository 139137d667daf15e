/*
 * Passes events whose source equals a fixed string, with the same ordinal, case-insensitive test
 * for user events (by Sender) and notifications (by SourceID).
 */
using System;

using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces.Filters
{
    /// <summary>
    /// Passes the events of one source (the path of the object that raised them).
    /// </summary>
    [Serializable]
    public class SourceEventFilter : EventFilter
    {
        private readonly string m_source;

        public SourceEventFilter(string source)
        {
            // A null argument is stored as empty, so the filter value itself is never null.
            m_source = source ?? string.Empty;
        }

        #region EventFilter Overrides
        public override bool Filter(UserEvent userEvent)
        {
            // Ordinal ignore-case, so "Tank1" and "TANK1" match without culture rules.
            return string.Equals(userEvent.Sender, m_source, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Filter(IEventNotification eventNotification)
        {
            return string.Equals(eventNotification.SourceID, m_source, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
