/*
 * Turns an event notification into one log line: time, type, severity, source and message.
 */
using System.Globalization;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Text form of an event notification for logs.
    /// </summary>
    internal static class EventNotificationHelper
    {
        public static string ConvertToString(IEventNotification notification)
        {
            // With the invariant culture and the round-trip "O" time format, the text is the same
            // on any locale.
            return string.Format(CultureInfo.InvariantCulture, "{0:O} {1} [{2}] {3}: {4}",
                notification.TimeStamp, notification.EventType, notification.Severity,
                notification.SourceID, notification.Message);
        }
    }
}
