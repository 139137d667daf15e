using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// Keeps the events whose AckRequired matches the mask.
    /// </summary>
    [Serializable]
    public class AckRequiredFilterCondition : ValueFilterCondition
    {
        protected override ColumnType ColumnType
        {
            get { return ColumnType.AckRequired; }
        }
    }
}
