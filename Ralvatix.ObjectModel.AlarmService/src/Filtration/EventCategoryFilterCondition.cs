using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// Keeps the events whose EventCategory matches the mask.
    /// </summary>
    [Serializable]
    public class EventCategoryFilterCondition : ValueFilterCondition
    {
        protected override ColumnType ColumnType
        {
            get { return ColumnType.EventCategory; }
        }
    }
}
