using System;

namespace Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage
{
    /// <summary>
    /// Вспомогательный класс для работы с потоковыми трендами.
    /// </summary>
    public static class TrendStreamHelper
    {
        #region public methods

        /// <summary>
        /// Осуществляет поиск индекса точки, ближайшей по времени к <paramref name="timestamp"/>.
        /// </summary>
        /// <param name="trendStream">Упорядоченный по возрастанию временных меток поток точек.</param>
        /// <param name="timestamp">Искомая временная метка.</param>
        /// <param name="isLess">Требуемая ближайшая точка по времени меньше, либо больше времени искомой точки.</param>
        /// <param name="index">Индекс точки в потоке.</param>
        /// <returns><c>True</c>, если точка найдена, иначе <c>false</c>.</returns>
        /// <remarks>
        /// В случае, если <paramref name="timestamp"/> левее первой или правее последней точки, 
        /// то пытаемся найти ближайшую после или ближайшую перед ней, и возвращаем <c>false</c>, в случае если не можем - возвращаем индекс <c>-1</c>.
        /// В случае если в <paramref name="trendStream"/> нет ни одной точки, возвращаем <c>false</c> и индекс <c>-1</c>.
        /// </remarks>
        public static bool FindNearestPoint<T>(this ITrendStream<T> trendStream,
                                               DateTime timestamp, bool isLess,
                                               out int index)
            where T : struct, ITimed
        {
            //Если поток пуст, возвращаем false и задаем -1 как индекс
            if (trendStream.Length == 0)
            {
                // An empty stream gives no match and index -1.
                index = -1;
                return false;
            }

            // Ищем точку на первой позиции потока

            int firstPos = 0;
            DateTime firstTimeStamp = trendStream.Read(firstPos).TimeStamp;

            //Если значение в первой позиции равно значению искомой временной метки, возвращаем true и задаем адрес позиции, соответствующей точке
            if (timestamp == firstTimeStamp)
            {
                index = firstPos;
                return true;
            }
            //Если значение в первой позиции больше значения искомой временной метки, возвращаем false и задаем -1, если нужна точка меньше искомой, или 0, если больше
            if (timestamp < firstTimeStamp)
            {
                // Before the first point: -1 when the earlier neighbour is wanted, 0 when the
                // later one is.
                index = isLess ? -1 : firstPos;
                return false;
            }

            // Ищем точку в последней позиции потока

            int lastPos = trendStream.Length - 1;
            DateTime lastTimeStamp = trendStream.Read(lastPos).TimeStamp;

            //Если значение в последней позиции равно значению искомой временной метки, возвращаем true и задаем адрес позиции, соответствующей точке
            if (timestamp == lastTimeStamp)
            {
                index = lastPos;
                return true;
            }
            //Если значение в последней позиции меньше значения искомой временной метки, возвращаем false и задаем адрес последней позиции, если нужна точка меньше искомой, или -1, если больше
            if (timestamp > lastTimeStamp)
            {
                // After the last point: last index when the earlier neighbour is wanted, -1 when
                // the later one is.
                index = isLess ? lastPos : -1;
                return false;
            }

            // Reaching here means the timestamp is strictly between the first and last points, so
            // the search bounds are valid.
            return BinarySearch(trendStream, timestamp, isLess, out index);
        }

        #endregion

        #region helper methods

        private static bool BinarySearch<T>(this ITrendStream<T> trendStream, DateTime timestamp, bool isLess, out int index) where T : struct, ITimed
        {
            int minPos = 0;
            int maxPos = trendStream.Length - 1;
            // продираемся к нужой метке бинарным поиском
            while (maxPos - minPos > 1)
            {
                int currPos = (minPos + maxPos) / 2;
                T data = trendStream.Read(currPos);
                DateTime currentTimeStamp = data.TimeStamp;

                int comparisonResult = DateTime.Compare(currentTimeStamp, timestamp);

                if (comparisonResult == 0)
                {// если нашли запись с этим логическим временем возвращаем эту запись
                    index = currPos;
                    return true;
                }

                if (comparisonResult < 0) // если логическое время в записи меньше искомого, то искомое время правее данной записи
                    minPos = currPos;
                else // если больше, то искомое время левее данной записи 
                    maxPos = currPos;
            }

            // Example: timestamps 1, 3, 5 and search for 4 end with minPos 1 and maxPos 2, giving
            // index 1 when the earlier point is wanted, 2 otherwise.
            index = isLess ? minPos : maxPos;
            return false;
        }

        #endregion

    }
}
