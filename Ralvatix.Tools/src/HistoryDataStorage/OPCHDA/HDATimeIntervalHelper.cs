using System;
using System.Collections.Generic;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;

namespace Ralvatix.Tools.HistoryDataStorage.OPCHDA
{
    /// <summary>
    /// Selects the points of an OPC HDA raw read: the points between the start and end time, with
    /// the bounding points just outside them when asked, at most <c>count</c> of them (0 for all).
    /// A start later than the end asks for the newest points first.
    /// </summary>
    public static class HDATimeIntervalHelper
    {
        /// <summary>
        /// The points of the request from a list ordered by time, in the requested order.
        /// </summary>
        public static IList<T> GetRange<T>(IList<T> points, DateTime startTime, DateTime endTime, int count, bool includeBounds)
            where T : ITimed
        {
            int fromPos, length;
            if (!GetInterval(i => points[i].TimeStamp, points.Count, startTime, endTime, includeBounds, count, out fromPos, out length))
                return new List<T>(0);

            List<T> result = new List<T>(HistoryDataListHelper.GetRange(points, fromPos, length));
            if (startTime > endTime)
                result.Reverse();
            return result;
        }

        /// <summary>
        /// Position of the first point of the request in a list ordered by time and the number of
        /// points to take from there (ascending time); false when no point answers it.
        /// </summary>
        public static bool GetInterval<T>(IList<T> points, DateTime startTime, DateTime endTime, bool includeBounds, int count,
            out int fromPos, out int length)
            where T : ITimed
        {
            return GetInterval(i => points[i].TimeStamp, points.Count, startTime, endTime, includeBounds, count, out fromPos, out length);
        }

        /// <summary>
        /// Position of the first point of the request in the stream and the number of points to read
        /// from there (ascending time); false when no point answers it.
        /// </summary>
        public static bool GetInterval<T>(ITrendStream<T> trendStream, DateTime startTime, DateTime endTime, bool includeBounds, int count,
            out int fromPos, out int length)
            where T : struct, ITimed
        {
            return GetInterval(i => trendStream.Read(i).TimeStamp, trendStream.Length, startTime, endTime, includeBounds, count, out fromPos, out length);
        }

        private static bool GetInterval(Func<int, DateTime> timeAt, int pointsCount, DateTime startTime, DateTime endTime, bool includeBounds,
            int count, out int fromPos, out int length)
        {
            fromPos = -1;
            length = 0;
            if (pointsCount == 0)
                return false;

            bool reverse = startTime > endTime;
            DateTime low = reverse ? endTime : startTime;
            DateTime high = reverse ? startTime : endTime;

            // A newest-first read without bounds leaves out its end time (the start time is kept), as OPC HDA does.
            // First point at or after low; with bounds, the point before it when low is not hit.
            int first = !includeBounds && reverse ? UpperBound(timeAt, pointsCount, low) : LowerBound(timeAt, pointsCount, low);
            if (includeBounds && (first == pointsCount || timeAt(first) > low) && first > 0)
                first--;

            // Last point at or before high; with bounds, the point after it when high is not hit.
            int last = UpperBound(timeAt, pointsCount, high) - 1;
            if (includeBounds && (last < 0 || timeAt(last) < high) && last < pointsCount - 1)
                last++;

            if (first > last || first >= pointsCount || last < 0)
                return false;

            length = last - first + 1;
            if (count > 0 && length > count)
            {
                if (reverse)
                    first = last - count + 1;
                length = count;
            }
            fromPos = first;
            return true;
        }

        /// <summary>
        /// Index of the first point not earlier than <paramref name="time"/>.
        /// </summary>
        private static int LowerBound(Func<int, DateTime> timeAt, int pointsCount, DateTime time)
        {
            int lo = 0, hi = pointsCount;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (timeAt(mid) < time)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }

        /// <summary>
        /// Index of the first point later than <paramref name="time"/>.
        /// </summary>
        private static int UpperBound(Func<int, DateTime> timeAt, int pointsCount, DateTime time)
        {
            int lo = 0, hi = pointsCount;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (timeAt(mid) <= time)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            return lo;
        }
    }
}
