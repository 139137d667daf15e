/*
 * Carries one event notification: the source, time, message, category, severity and condition
 * details, plus a list of attribute values. It implements both IEventNotification and ITimed, and
 * ITimed.TimeStamp is simply another name for Time. The constructor sets defaults for severity,
 * event type and active time, and leaves the other fields for the caller to fill in. Clone copies
 * the notification and gives the copy its own attribute list.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
    /// <summary>
    /// Encapsulates an event notification.
    /// </summary>
    [Serializable]
    public class EventNotification : Ralvatix.Tools.Alarms.IEventNotification, ICloneable, ITimed
    {
        /// <summary>
        /// Defaults: severity 1, the Condition event type, and ActiveTime at DateTime.MinValue. All
        /// other fields keep their type defaults until the caller sets them.
        /// </summary>
        public EventNotification()
        {
            Severity = 1;
            EventType = Ralvatix.Tools.Alarms.EventType.Condition;
            ActiveTime = DateTime.MinValue;
        }

        #region Public Properties

        public object ClientHandle
        {
            get;
            set;
        }

        public string SourceID
        {
            set;
            get;
        }

        public DateTime Time
        {
            set;
            get;
        }

        public string Message
        {
            set;
            get;
        }

        public Ralvatix.Tools.Alarms.EventType EventType
        {
            set;
            get;
        }

        public int EventCategory
        {
            set;
            get;
        }

        public string EventCategoryName
        {
            set;
            get;
        }

        public int Severity
        {
            set;
            get;
        }

        public string ConditionName
        {
            set;
            get;
        }

        public string SubConditionName
        {
            set;
            get;
        }

        public List<EventAttribute> Attributes
        {
            get
            {
                // There is no setter, so attributes are added to this live list, which is created
                // along with the object.
                return this.m_attributes;
            }
        }

        public ChangeMask ChangeMask
        {
            set;
            get;
        }

        public NewState NewState
        {
            set;
            get;
        }

        public int Quality
        {
            set;
            get;
        }

        public bool AckRequired
        {
            set;
            get;
        }

        public DateTime ActiveTime
        {
            set;
            get;
        }

        public int Cookie
        {
            set;
            get;
        }

        public string ActorID
        {
            set;
            get;
        }

        public int EventGroup
        {
            set;
            get;
        }

        private List<EventAttribute> m_attributes = new List<EventAttribute>();

        public virtual object Clone()
        {
            EventNotification notification = (EventNotification)this.MemberwiseClone();
            // MemberwiseClone would leave both objects sharing a single attribute list, so the
            // copy's list is replaced with the result of ArrayUtilities.DeepClone.
            notification.m_attributes = ArrayUtilities.DeepClone<EventAttribute>(this.m_attributes);
            return notification;
        }

        #endregion

        #region ITimed Members

        public DateTime TimeStamp
        {
            get
            {
                // Reads and writes the same value as Time, so setting either property changes
                // both.
                return this.Time;
            }
            set
            {
                this.Time = value;
            }
        }

        #endregion
    }
}
