using System;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.Filtration
{
    /// <summary>
    /// Keeps the events whose Severity matches the mask.
    /// </summary>
    [Serializable]
    public class SeverityFilterCondition : ValueFilterCondition
    {
        protected override ColumnType ColumnType
        {
            get { return ColumnType.Severity; }
        }
    }
}
