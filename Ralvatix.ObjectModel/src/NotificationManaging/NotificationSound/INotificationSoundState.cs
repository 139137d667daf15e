/*
 * Exposes the alarm condition and change details of a server sound notification, which
 * NotificationUpdater compares and forwards to client proxies.
 */
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationSound
{
    public interface INotificationSoundState
    {
        IAlarmCondition AlarmCondition { get; }

        string ChangedObjectFullName { get; }

        string Tag { get; }

        string Condition { get; }

        ChangeMask ChangeMask { get; }
    }
}
