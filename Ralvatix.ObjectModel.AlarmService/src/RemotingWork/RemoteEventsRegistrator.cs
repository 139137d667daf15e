/*
 * Builds EventNotification objects from typed event calls and sends them, singly or in batches, to
 * the alarm server for the manager's project item. Each Register* method fills a notification with
 * the matching EventType and passes it to RegisterEvent, which calls AlarmServer.RegisterEvent
 * with the project item id. InsertEvents sends a whole array the same way. The manager reference
 * set in the constructor is the only state kept, and no call order is required.
 */
using System;
using Ralvatix.Tools.Alarms;
using EventType = Ralvatix.Tools.Alarms.EventType;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Server;

namespace Ralvatix.ObjectModel.AlarmService.RemotingWork
{
    /// <summary>
    /// Client-side registrator: it turns typed events into notifications and forwards them through
    /// the remote AlarmServer for this project.
    /// </summary>
    internal sealed class RemoteEventsRegistrator : IEventRegistrator
    {
        private readonly RemoteAlarmManager m_manager;

        public RemoteEventsRegistrator(RemoteAlarmManager manager)
        {
            // The manager is checked once here, so later calls use it without a null test; each
            // call reads its AlarmServer and ProjectItem again.
            Constraints.CheckNotNull(manager, "manager");
            m_manager = manager;
        }

        #region IDisposable Members

        /// <summary>
        /// Nothing is held locally; the server-side registrator is released per call.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region IEventRegistrator Members

        public void RegisterSimpleEvent(String source, DateTime time, Int32 eventCategory, Int32 severity, String message)
        {
            // Zero means no group is assigned, and the notification keeps its default group.
            Int32 groupForSimpleEvent = 0;

            // A null or empty groups dictionary skips the lookup, so groupForSimpleEvent stays 0.
            if (m_manager.GroupsDictionary != null && m_manager.GroupsDictionary.Count > 0)
            {
                IGroupsDictionary groupsDictionary = m_manager.GroupsDictionary;
                // Group 4 is used for simple events only when that group exists and is defined for
                // SimpleEvent; in any other case the event stays without a group.
                if (groupsDictionary.EventGroups.ContainsKey(4) && (EventType)groupsDictionary.EventGroups[4].EventType == EventType.Simple)
                {
                    groupForSimpleEvent = 4;
                }
            }

            EventNotification notification = new EventNotification
                                                 {
                                                     EventType = EventType.Simple,
                                                     SourceID = source,
                                                     TimeStamp = time,
                                                     EventCategory = eventCategory,
                                                     Severity = severity,
                                                     Message = message
                                                 };
            // For example, when group 4 exists and is defined as Simple, EventGroup becomes 4;
            // when group 4 has another event type, EventGroup is not set.
            if (groupForSimpleEvent > 0)
            {
                notification.EventGroup = groupForSimpleEvent;
            }

            RegisterEvent(notification);
        }

        public void RegisterTrackingEvent(string source, DateTime time, int eventCategory, int severity, string message, string actorID)
        {
            // Tracking events carry the actor id but no group, so EventGroup keeps its default.
            EventNotification notification = new EventNotification
            {
                EventType = EventType.Tracking,
                SourceID = source,
                TimeStamp = time,
                EventCategory = eventCategory,
                Severity = severity,
                Message = message,
                ActorID = actorID
            };
            RegisterEvent(notification);
        }

        public void RegisterConditionEvent(String source, DateTime time, Int32 eventCategory, Int32 severity, Int32 groupId, String message, String conditionName,
                                           String subConditionName, ChangeMask mask, NewState newState, Int32 quality, Boolean ackRequired, DateTime activeTime,
                                           Int32 cookie, String actorID)
        {
            // Condition events take the caller's groupId as given, without the existence check
            // used for simple events.
            EventNotification notification = new EventNotification
            {
                EventType = EventType.Condition,
                SourceID = source,
                TimeStamp = time,
                EventCategory = eventCategory,
                Severity = severity,
                EventGroup = groupId,
                Message = message,
                ConditionName = conditionName,
                SubConditionName = subConditionName,
                ChangeMask = mask,
                NewState = newState,
                Quality = quality,
                AckRequired = ackRequired,
                ActiveTime = activeTime,
                Cookie = cookie,
                ActorID = actorID
            };
            RegisterEvent(notification);
        }

        public void RegisterEvent(IEventNotification eventNotification)
        {
            try
            {
                // The server applies the host language, takes a pooled registrator for this
                // project id and releases it when the call ends, even if it throws.
                m_manager.AlarmServer.RegisterEvent(m_manager.ProjectItem.Id, eventNotification);
            }
            catch(Exception ex)
            {
                // Failures are published for the UI and then rethrown, so the caller still sees
                // the error.
                RemoteErrorPublisher.Publish(this, ex);
                // A bare throw keeps the original stack trace of the remoting failure.
                throw;
            }
        }

        public void InsertEvents(IEventNotification[] eventNotifications)
        {
            try
            {
                // The array goes to the server in one remote call and is passed there unchanged to
                // the project's registrator.
                m_manager.AlarmServer.InsertEvents(m_manager.ProjectItem.Id, eventNotifications);
            }
            catch(Exception ex)
            {
                RemoteErrorPublisher.Publish(this, ex);
                throw;
            }
        }

        #endregion
    }
}
