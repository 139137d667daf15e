using System;
using System.Collections.Generic;

using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.TrendIO
{
	/// <summary>
	/// Содержит расширяющие функции классов трендов для удобства отладки.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	internal static class TrendStreamHelper
	{
		/// <summary>
		/// Выполняет поиск в коллекции <paramref name="trends"/> тренда, время установки которого равно <paramref name="timestamp"/> и
		/// возвращает его индекс. Если тренд найден, то <paramref name="timestamp"/> указывает на искомый тренд с погрешностью,
		/// заданной константой <see cref="DateTimeHelper.CoordinatedPrecision"/>. В противном случае результат работы метода есть
		/// результат бинарного инвертирования индекса тренда, в котором следует вставить тренд для сохранения сортированности
		/// коллекции.
		/// </summary>
		/// <param name="trends">Коллекция трендов.</param>
		/// <param name="timestamp">Представляет искомое время установки тренда.</param>
		/// <returns>Целочисленный индекс тренда в коллекции <paramref name="trends"/>.</returns>
		/// <seealso cref="DateTimeHelper.CoordinatedPrecision"/>
		public static int FindTrendAtTime(IList<AttributeValue> trends, DateTime timestamp)
		{
			int lowerIndex = 0;
			int upperIndex = trends.Count - 1;

			while (lowerIndex <= upperIndex)
			{
				// The midpoint is written this way so that the sum of the two indices cannot
				// overflow.
				int middleIndex = lowerIndex + ((upperIndex - lowerIndex) >> 1);
				DateTime trendTimestamp = DateTimeHelper.AttributeLastChangingTime(trends[middleIndex].LastChangingTime);
				// Comparison is to within DateTimeHelper.CoordinatedPrecision, so a timestamp
				// close to a stored one counts as equal to it.
				int comparisonResult = DateTimeHelper.CoordinatedCompare(trendTimestamp, timestamp);
				if (comparisonResult == 0)
				{
					return middleIndex;
				}
				else if (comparisonResult < 0)
				{
					lowerIndex = middleIndex + 1;
				}
				else
				{
					upperIndex = middleIndex - 1;
				}
			}

			// Like Array.BinarySearch, a miss returns the complement of the insertion point, which
			// is always negative, including ~0 = -1 for an empty list.
			return ~lowerIndex;
		}
	}
}
