/*
 * Holds, as a value type, a copy of the sixteen stored fields of an event notification, and turns
 * them back into an EventNotification. The constructor copies those fields in, and
 * ToEventNotification copies the same sixteen fields out. A round trip keeps them and drops
 * everything else. The client handle, attributes, change mask and cookie are not stored; they
 * always read as null, the default or zero.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HistoryDataStorage;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// One stored event: the fields of an event notification that the events store keeps in its
    /// fixed-size records (see EventBinaryFormatter).
    /// </summary>
    [Serializable]
    internal struct HistoryEvent : IEventNotification
    {
        /// <summary>
        /// Chaining to this() zero-fills the struct first, which lets the property setters below be
        /// called on it inside the constructor.
        /// </summary>
        public HistoryEvent(IEventNotification notification)
            : this()
        {
            TimeStamp = notification.TimeStamp;
            EventType = notification.EventType;
            SourceID = notification.SourceID;
            EventCategory = notification.EventCategory;
            Severity = notification.Severity;
            Message = notification.Message;
            EventCategoryName = notification.EventCategoryName;
            ActiveTime = notification.ActiveTime;
            ConditionName = notification.ConditionName;
            SubConditionName = notification.SubConditionName;
            NewState = notification.NewState;
            Quality = notification.Quality;
            AckRequired = notification.AckRequired;
            Time = notification.Time;
            ActorID = notification.ActorID;
            EventGroup = notification.EventGroup;
        }

        public DateTime TimeStamp { get; set; }
        public EventType EventType { get; set; }
        public string SourceID { get; set; }
        public int EventCategory { get; set; }
        public int Severity { get; set; }
        public string Message { get; set; }
        public string EventCategoryName { get; set; }
        public DateTime ActiveTime { get; set; }
        public string ConditionName { get; set; }
        public string SubConditionName { get; set; }
        public NewState NewState { get; set; }
        public int Quality { get; set; }
        public bool AckRequired { get; set; }
        public DateTime Time { get; set; }
        public string ActorID { get; set; }
        public int EventGroup { get; set; }

        /// <summary>
        /// Not stored: a round trip through this struct loses the notification's client handle, and
        /// the same holds for the three members below.
        /// </summary>
        public object ClientHandle
        {
            get { return null; }
        }

        public List<EventAttribute> Attributes
        {
            get { return null; }
        }

        public ChangeMask ChangeMask
        {
            get { return default(ChangeMask); }
        }

        public int Cookie
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns this struct boxed, which is already an independent copy of its fields; the
        /// strings are shared but cannot be changed.
        /// </summary>
        public object Clone()
        {
            return this;
        }

        /// <summary>
        /// Builds a new EventNotification from the stored fields; the events storage helper uses it
        /// to run filters that take an IEventNotification. Attributes, ChangeMask, ClientHandle and
        /// Cookie are left as the new object sets them.
        /// </summary>
        public IEventNotification ToEventNotification()
        {
            return new EventNotification
            {
                TimeStamp = TimeStamp,
                EventType = EventType,
                SourceID = SourceID,
                EventCategory = EventCategory,
                Severity = Severity,
                Message = Message,
                EventCategoryName = EventCategoryName,
                ActiveTime = ActiveTime,
                ConditionName = ConditionName,
                SubConditionName = SubConditionName,
                NewState = NewState,
                Quality = Quality,
                AckRequired = AckRequired,
                Time = Time,
                ActorID = ActorID,
                EventGroup = EventGroup
            };
        }
    }
}
