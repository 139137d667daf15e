using System;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{
    /// <summary>
    /// Encapsulates an acknowledgement of an event.
    /// </summary>
    [Serializable]
    public class EventAcknowledgement : ICloneable
    {
        #region Public Properties
        public string SourceName { get; set; }
        public string ConditionName { get; set; }

        public DateTime ActiveTime { get; set; }
        public int Cookie { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes the object.
        /// </summary>
        public EventAcknowledgement()
        {
            // MinValue marks an unknown activation time.
            ActiveTime = DateTime.MinValue;
        }

        /// <summary>
        /// Initializes the object from a notification.
        /// </summary>
        /// <param name="notification">The notification to acknowledge</param>
        public EventAcknowledgement(EventNotification notification)
        {
            // notification must not be null. Its SourceID becomes SourceName here.
            SourceName    = notification.SourceID;
            ConditionName = notification.ConditionName;
            ActiveTime    = notification.ActiveTime;
            Cookie        = notification.Cookie;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Makes a copy of the object.
        /// </summary>
        /// <returns>A new object with same set of properties.</returns>
        public virtual object Clone()
        {
            // Every member is a string, a DateTime or an int, so this shallow copy is independent
            // of the original.
            return MemberwiseClone();
        }

        #endregion
    }
}
