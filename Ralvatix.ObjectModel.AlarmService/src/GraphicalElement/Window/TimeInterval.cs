using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
    /// <summary>
    /// Структура описывает интервал времени и ассоциированные с ним в этом интервале 
    /// элементы произвольного типа, отсортированные по времени. 
    /// </summary>
    /// <typeparam name="T">Тип элементов в интервале.</typeparam>
    internal struct TimeInterval<T>
        where T : struct, ITimed
    {
        public readonly DateTime Start;
        public readonly DateTime End;
        public readonly IList<T> Items;

        public TimeInterval(DateTime start, DateTime end)
            : this(start, end, new List<T>(0))
        {
        }

        public TimeInterval(DateTime start, DateTime end, IList<T> items)
        {
            // Start equal to end is allowed and gives a one-instant interval.
            if (start > end)
			{
				throw new ArgumentException("Начальное время должно быть меньше конечного!");
			}
            Constraints.ParameterNotNull(items, "items");
            Start = start;
            End = end;
            Items = items;
        }

        public bool Contains(DateTime time)
        {
            // Both bounds are inclusive.
            return Start <= time && time <= End;
        }
    }
}
