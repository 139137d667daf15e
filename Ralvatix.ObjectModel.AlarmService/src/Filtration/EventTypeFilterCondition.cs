using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// Keeps the events whose EventType matches the mask.
    /// </summary>
    [Serializable]
    public class EventTypeFilterCondition : ValueFilterCondition
    {
        protected override ColumnType ColumnType
        {
            get { return ColumnType.EventType; }
        }
    }
}
