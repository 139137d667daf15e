/*
 * Holds a snapshot of one alarm condition's state, built from a NewState bit mask plus timestamps,
 * acknowledgement details, sub-conditions and attribute values. The constructor turns the mask
 * into the Acked, Active and Enabled flags and stamps LastChangingTime. Callers then fill in the
 * other properties and edit the two lists in place. Clone gives a copy that gets its own lists and
 * its own active sub-condition object.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCAEClient.AEAPI
{ 
    /// <summary>
    /// Represents the current state of a condition. 
    /// </summary>
    [Serializable]
    public class Condition : Ralvatix.Tools.Alarms.IAlarmCondition, ICloneable
    {
        /// <summary>
        /// Each flag is true only when its own bit is set in the mask; for example, a state of
        /// ACKED | ACTIVE gives Acked and Active true and Enabled false. Name and
        /// ActiveSubCondition start as null.
        /// </summary>
        public Condition(NewState state)
        {
            Quality = 0;
            // The time fields start at DateTime.MinValue. LastInactive is not set here, but its
            // default value is also DateTime.MinValue.
            LastAckTime = DateTime.MinValue;
            SubCondLastActive = DateTime.MinValue;
            CondLastActive = DateTime.MinValue;
            CondLastInactive = DateTime.MinValue;
            AcknowledgerID = string.Empty;
            Comment = string.Empty;
            // Message has a private setter, and within this class it is assigned only here.
            Message = string.Empty;
            Acked = (state & NewState.OPC_CONDITION_ACKED) == NewState.OPC_CONDITION_ACKED;
            Active = (state & NewState.OPC_CONDITION_ACTIVE) == NewState.OPC_CONDITION_ACTIVE;
            Enabled = (state & NewState.OPC_CONDITION_ENABLED) == NewState.OPC_CONDITION_ENABLED;
            
            // The time of construction in UTC; the private setter means only this constructor sets
            // it within the class.
            LastChangingTime = DateTime.UtcNow;
        }

        #region Public Properties
        public string Name
        {
            get;
            set;
        }

        public bool Active
        {
            get;
            set;

        }

        public bool Enabled
        {
            get;
            set;
        }

        public bool Acked
        {
            get;
            set;
        }

        public IAlarmSubCondition ActiveSubCondition
        {
            get;
            set;
        }

        public int Quality
        {
            get;
            set;
        }

        public DateTime LastAckTime
        {
            get;
            set;
        }

        public DateTime LastInactive
        {
            get;
            set;
        }

        public DateTime SubCondLastActive
        {
            get;
            set;
        }

        public DateTime CondLastActive
        {
            get;
            set;
        }

        public DateTime CondLastInactive
        {
            get;
            set;
        }

        public string AcknowledgerID
        {
            get;
            set;
        }

        public string Comment
        {
            get;
            set;
        }

        public string Message
        {
            get;
            private set;
        }

        public DateTime LastChangingTime
        {
            get;
            private set;
        }

        public int ActiveSubCondSeverity
        {
            get
            {
                // -1 stands for "no active sub-condition", so a newly built condition reports -1
                // until ActiveSubCondition is assigned.
                if (ActiveSubCondition == null)
                {
                    return -1;
                }
                return ActiveSubCondition.Severity;
            }
        }

        private List<SubCondition> m_subconditions = new List<SubCondition>();
        private List<EventAttributeValue> m_attributes = new List<EventAttributeValue>();
        #endregion

        public void AckCondition(string acknowledgerID)
        {
            throw new NotSupportedException();
        }

        public void AckCondition(string acknowledgerID, string comment)
        {
            throw new NotSupportedException();
        }

        public bool AcknowledgeRequired
        {
            get
            {
                // Returns true for every condition, whatever its state.
                return true;
            }
        }

        public List<SubCondition> SubConditions
        {
            get
            {
                // Returns the live list, not a copy, so callers add and remove sub-conditions by
                // changing it directly.
                return this.m_subconditions;
            }
        }

        public List<EventAttributeValue> Attributes
        {
            get
            {
                return this.m_attributes;
            }
        }
        
        public virtual object Clone()
        {
            // MemberwiseClone copies the references to the lists and the sub-condition, so the
            // next lines replace each of them to keep the copy from sharing these objects with the
            // original.
            Condition condition = (Condition)this.MemberwiseClone();
            // The cast needs the active sub-condition to implement ICloneable and its clone to be
            // a SubCondition; any other implementation throws InvalidCastException.
            condition.ActiveSubCondition = ActiveSubCondition != null ? (SubCondition)((ICloneable)ActiveSubCondition).Clone() : null;
            condition.m_subconditions = ArrayUtilities.DeepClone<SubCondition>(this.m_subconditions);
            condition.m_attributes = ArrayUtilities.DeepClone<EventAttributeValue>(this.m_attributes);
            return condition;
        }
    }
}
