/*
 * Disposable reader of alarm event notifications: opened on an alarm manager, it reads filtered
 * events between two times up to a count and reports the latest timestamp.
 */
using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive.EventReaders
{
    internal interface IEventsReader : IDisposable
    {
        bool Open(IAlarmManager manager);
        IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters);
        DateTime GetLatestEventTimeStamp();
    }
}
