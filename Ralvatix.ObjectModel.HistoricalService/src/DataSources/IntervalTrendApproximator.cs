using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	/// <summary>
	/// Алгоритм приближения для задач вывода фиксированного количества точек архива.
	/// </summary>
	internal class IntervalTrendApproximator
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="startTime">UTC время начала интервала</param>
		/// <param name="pointCount">Количество точек, которое надо вывести</param>
		/// <param name="interval">Шаг получения данных и вывода точек</param>
		public IntervalTrendApproximator(DateTime startTime, int pointCount, TimeSpan interval)
		{
			m_pointCount = pointCount;
			m_interval = interval;
			m_startTime = startTime;
		}
		
		/// <summary>
		/// Найти значения, наиболее точно характеризующие картину процесса с использованием всех данных,
		/// заключенных в массиве значений.
		/// </summary>
		/// <param name="values">Массив значений</param>
		/// <returns>Счищенный от лишних данных массив значений</returns>
		/// <remarks>Предполагается, что массив значений упорядочен.</remarks>
		public AttributeValue[] Approximate(AttributeValue[] values)
		{
			// Slot k is at startTime + k * interval. Example: start 10:00, step 1 minute, 3 points
			// give 10:00, 10:01, 10:02.
			long initialTime = m_startTime.Ticks;
			long intervalTicks = m_interval.Ticks;
			// Сэмплинг случай 1: запрошено 0 слотов - ничего не выводим
			if (m_pointCount < 1 || values.Length == 0)
				return new AttributeValue[0];
			// For two slots the second target is start plus one interval, the same as the general
			// loop.
			if (m_pointCount < 2)
				// Сэмплинг случай 2: запрошен 1 слот - выводим точку как можно ближе к стартовому времени
				return new[] { FindNearestPoint(initialTime, values) };
			if (m_pointCount < 3)
				// Сэмплинг случай 3: запрошено 2 слота - выводим точки как можно ближе к стартовому и конечному времени
				return new[] { FindNearestPoint(initialTime, values), FindNearestPoint(initialTime + intervalTicks, values) };
			// Сэмплинг случай 4: оптимизация не проводится, вывод данных проводится до упора
			List<AttributeValue> data = new List<AttributeValue>(m_pointCount);
			// По краям отрезка точки расположены максимально близко к граничным значениям.
			long timestamp = initialTime;
			// One nearest value is output per slot, so one archived point may repeat across
			// neighboring slots when data is sparse.
			for (int i = 0; i < m_pointCount; i++)
			{
				AttributeValue value = FindNearestPoint(timestamp, values);
				data.Add(value);
				timestamp += intervalTicks;
			}
			return data.ToArray();
		}

		/// <summary>
		/// Найти ближайшую с указанному параметру точку со значениями атрибутов.
		/// </summary>
		/// <param name="timestamp">искомый параметр</param>
		/// <returns>найденная точка</returns>
		private static AttributeValue FindNearestPoint(long timestamp, AttributeValue[] values)
		{
			// Requires a non-empty array sorted by change time; an empty array throws
			// IndexOutOfRangeException.
			int beginIndex = 0;
			int endIndex = values.Length - 1;
			// Narrows to two neighbouring indices around the timestamp, stopping early on an exact
			// match.
			while (endIndex - beginIndex > 1)
			{
				int midIndex = (beginIndex + endIndex) / 2;
				long midDiff = values[midIndex].LastChangingTime - timestamp;
				if (midDiff == 0)
					return values[midIndex];
				if (midDiff < 0)
					beginIndex = midIndex;
				else
					endIndex = midIndex;
			}
			// On an equal distance the later point wins. Timestamps outside the data range return
			// the first or last point.
			if (timestamp - values[beginIndex].LastChangingTime < values[endIndex].LastChangingTime - timestamp)
				return values[beginIndex];
			return values[endIndex];
		}

		/// <summary>
		/// Интервал.
		/// </summary>
		private TimeSpan m_interval;

		/// <summary>
		/// Количество точек, которое надо вывести
		/// </summary>
		private readonly int m_pointCount;
		/// <summary>
		/// Время начала интервала
		/// </summary>
		private DateTime m_startTime;
	}
}
