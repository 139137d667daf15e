using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// Keeps the events whose SubConditionName matches the mask.
    /// </summary>
    [Serializable]
    public class SubConditionNameFilterCondition : ValueFilterCondition
    {
        protected override ColumnType ColumnType
        {
            get { return ColumnType.SubConditionName; }
        }
    }
}
