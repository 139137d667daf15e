/*
 * Immutable, serializable snapshot pairing a working-status value with the time it was set. The
 * parameterless constructor gives DateTime.MinValue and Undefined.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    [Serializable]
    public class WorkingStatus : IEquatable<WorkingStatus>
    {
        private DateTime m_lastChangingTime;
        private WorkingStatusEnum m_workingStatus;

        public WorkingStatus(DateTime lastChangingTime, WorkingStatusEnum workingStatus)
        {
            m_lastChangingTime = lastChangingTime;
            m_workingStatus = workingStatus;
        }

        public WorkingStatus()
        {
            m_lastChangingTime = DateTime.MinValue;
            m_workingStatus = WorkingStatusEnum.Undefined;
        }
        public DateTime LastChangingTime
        {
            get { return m_lastChangingTime; }
        }
        public WorkingStatusEnum Value
        {
            get { return m_workingStatus; }
        }
    

        #region IEquatable<WorkingStatus> Members

        public override bool Equals(object obj)
        {
            return (obj is WorkingStatus) ? Equals((WorkingStatus)obj) : false;
        }
        /// <summary>
        /// Two snapshots are equal only when both the time and the value match. A null argument is
        /// never equal, and the object overload maps non-WorkingStatus arguments to false.
        /// </summary>
        public bool Equals(WorkingStatus other)
        {
            if ((object)other == null)
                return false;

            bool equals = this.LastChangingTime.Equals(other.LastChangingTime);

            if (equals)
                return this.Value.Equals(other.Value);
            
            return false;
        }
        public override int GetHashCode()
        {
            // XOR of the value and time hashes. Equal snapshots share both fields and so always
            // hash alike, as Equals requires.
            return this.Value.GetHashCode() ^ this.LastChangingTime.GetHashCode();
        }

    
        #endregion
    }
}
