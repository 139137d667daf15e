using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// Keeps the events whose ActiveTime matches the mask.
    /// </summary>
    [Serializable]
    public class ActiveTimeFilterCondition : ValueFilterCondition
    {
        protected override ColumnType ColumnType
        {
            get { return ColumnType.ActiveTime; }
        }

        /// <summary>Lower bound (UTC) of the active time; with the upper bound it replaces the mask.</summary>
        public DateTime ActiveTimeLowBound { get; set; }

        /// <summary>Upper bound (UTC) of the active time.</summary>
        public DateTime ActiveTimeUpperBound { get; set; }

        /// <summary>
        /// Keeps the events whose ActiveTime lies between the bounds once both are set, else
        /// matches the mask.
        /// </summary>
        public override bool Filter(IEventNotification eventNotification)
        {
            if (ActiveTimeLowBound == default(DateTime) || ActiveTimeUpperBound == default(DateTime))
                return base.Filter(eventNotification);
            DateTime activeTime = eventNotification.ActiveTime.ToUniversalTime();
            return activeTime >= ActiveTimeLowBound && activeTime <= ActiveTimeUpperBound;
        }
    }
}
