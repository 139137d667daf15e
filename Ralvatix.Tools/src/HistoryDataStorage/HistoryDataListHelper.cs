using System;
using System.Collections.Generic;

namespace Ralvatix.Tools.HistoryDataStorage
{
    /// <summary>
    /// Searches in lists of points ordered by ascending time stamps.
    /// </summary>
    public static class HistoryDataListHelper
    {
        /// <summary>
        /// Index of the point nearest to <paramref name="timestamp"/>, as
        /// <see cref="TrendStorage.StreamStorage.TrendStreamHelper.FindNearestPoint{T}"/> does for
        /// streams: true when a point has exactly that time; otherwise the nearest earlier
        /// (<paramref name="isLess"/>) or later point, or -1 when there is none.
        /// </summary>
        public static bool FindNearestPoint<T>(this IList<T> points, DateTime timestamp, bool isLess, out int index)
            where T : ITimed
        {
            if (points.Count == 0)
            {
                index = -1;
                return false;
            }

            int minPos = 0;
            int maxPos = points.Count - 1;
            if (timestamp < points[minPos].TimeStamp)
            {
                index = isLess ? -1 : minPos;
                return false;
            }
            if (timestamp > points[maxPos].TimeStamp)
            {
                index = isLess ? maxPos : -1;
                return false;
            }

            while (minPos <= maxPos)
            {
                int currPos = (minPos + maxPos) / 2;
                int comparison = DateTime.Compare(points[currPos].TimeStamp, timestamp);
                if (comparison == 0)
                {
                    index = currPos;
                    return true;
                }
                if (comparison < 0)
                    minPos = currPos + 1;
                else
                    maxPos = currPos - 1;
            }
            // Here maxPos is the last earlier point and minPos the first later one.
            index = isLess ? maxPos : minPos;
            return false;
        }

        /// <summary>
        /// Index of the point that bounds an interval at <paramref name="time"/>, -1 when there is
        /// none. A start limit takes the point at or before the time when <paramref name="include"/>
        /// (the bounding point), else the first point at or after it; an end limit takes the point at
        /// or after the time when <paramref name="include"/>, else the last point at or before it.
        /// </summary>
        public static int FindNearestPointForLimit<T>(IList<T> points, DateTime time, bool startLimit, bool include)
            where T : ITimed
        {
            int index;
            if (FindNearestPoint(points, time, startLimit == include, out index))
                return index;
            if (index < 0 && include)
                FindNearestPoint(points, time, startLimit != include, out index);
            return index;
        }

        /// <summary>
        /// Copy of <paramref name="count"/> points from <paramref name="index"/>.
        /// </summary>
        public static IList<T> GetRange<T>(IList<T> points, int index, int count)
        {
            var list = points as List<T>;
            if (list != null)
                return list.GetRange(index, count);
            if (index < 0 || count < 0 || index + count > points.Count)
                throw new ArgumentOutOfRangeException("index");
            var result = new List<T>(count);
            for (int i = index; i < index + count; i++)
                result.Add(points[i]);
            return result;
        }
    }
}
