/*
 * Decides whether a filter array filters at all, and whether one event passes all its non-null
 * filters.
 */
using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmService.Helpers
{
    /// <summary>
    /// Applies event notification filters: an event passes when every filter keeps it.
    /// </summary>
    internal static class EventsListFilterHelper
    {
        public static bool IsFiltered(IEventNotificationFilter[] filters)
        {
            // A null array, an empty one, or one holding only nulls counts as not filtering.
            return filters != null && Array.Exists(filters, filter => filter != null);
        }

        public static bool Passes(IEventNotification notification, IEventNotificationFilter[] filters)
        {
            // A null array lets every event pass; null entries are skipped, so an empty array
            // passes every event too.
            if (filters == null) return true;
            foreach (IEventNotificationFilter filter in filters)
            {
                if (filter != null && !filter.Filter(notification)) return false;
            }
            return true;
        }
    }
}
