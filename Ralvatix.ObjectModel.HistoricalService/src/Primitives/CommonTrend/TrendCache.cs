/*
 * Caches a time-ordered list of trend values along with the period they cover, so callers fetch
 * only the parts they are missing. DetermineUpToDateDomains compares a requested period with the
 * cached one and says whether to reload everything through Update or fetch only the left or right
 * gaps through AddLeftUpToDate and AddRightUpToDate. RemoveOutOfDate trims values outside a
 * period. All of these share m_values and m_cachePeriod, and the binary searches only work if
 * m_values stays sorted by time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
	public class TrendCache : ICloneable
    {
        public int PointCount
        {
            get { return m_values.Count; }
        }

        /// <summary>
        /// ToArray hands out a copy, so callers can't change the cached list through this property.
        /// </summary>
        public AttributeValue[] Values
        {
            get { return m_values.ToArray(); }
        }

        public AttributeValue.TypeCode AttributeType
        {
            // The type is read from the first value, so an empty cache reports the enum's default.
            get { return m_values.Count > 0 ? m_values[0].ValueType : default(AttributeValue.TypeCode); }
        }

        /// <summary>
        /// Example: with the cache at [100, 200] and a request for [50, 250], the left gap is [50,
        /// 100] and the right gap starts one tick after 200 and ends at 250.
        /// </summary>
        public void DetermineUpToDateDomains(TimePeriod timePeriod, out bool needFullUpdate,
            out TimePeriod leftUpToDatePeriod, out TimePeriod rightUpToDatePeriod)
        {
            leftUpToDatePeriod = null;
            rightUpToDatePeriod = null;

            // An empty cache has nothing to extend, so the caller must load the whole period.
            if (m_values.Count == 0)
            {
                needFullUpdate = true;
                return;
            }

            if (m_cachePeriod.LowerTime <= timePeriod.LowerTime && timePeriod.UpperTime <= m_cachePeriod.UpperTime)
            {
                needFullUpdate = false;
                return;
            }

            // If the periods don't touch, extending the cache would leave a hole between them, so
            // a full reload is asked for.
            if (timePeriod.UpperTime < m_cachePeriod.LowerTime || m_cachePeriod.UpperTime < timePeriod.LowerTime)
            {
                needFullUpdate = true;
                return;
            }

            needFullUpdate = false;

            if (timePeriod.LowerTime < m_cachePeriod.LowerTime)
                leftUpToDatePeriod = new TimePeriod(timePeriod.LowerTime, m_cachePeriod.LowerTime);

            if (timePeriod.UpperTime > m_cachePeriod.UpperTime)
                rightUpToDatePeriod = new TimePeriod(m_cachePeriod.UpperTime.AddTicks(1), timePeriod.UpperTime);
        }

        public void Update(IEnumerable<AttributeValue> values, TimePeriod timePeriod)
        {
            m_values.Clear();

            m_values.AddRange(values);

            // The period is cloned because AddLeftUpToDate, AddRightUpToDate and RemoveOutOfDate
            // change its bounds in place.
            m_cachePeriod = (TimePeriod)timePeriod.Clone();
        }

        public void AddLeftUpToDate(IEnumerable<AttributeValue> values, DateTime leftTimeBound)
        {
            // A bound that doesn't reach past the cached lower time can't extend the cache, so
            // nothing changes.
            if (leftTimeBound >= m_cachePeriod.LowerTime)
                return;

            var appendList = GetAppendList(m_values, values);

            if (appendList.Count < 1)
                return;

            m_values.InsertRange(0, appendList);

            // The lower bound moves only when values were actually inserted.
            m_cachePeriod.LowerTime = leftTimeBound;
        }

        public void AddRightUpToDate(IEnumerable<AttributeValue> values, DateTime rightTimeBound)
        {
            if (rightTimeBound <= m_cachePeriod.UpperTime)
                return;

            var appendList = GetAppendList(m_values, values);

            if (appendList.Count < 1)
                return;

            m_values.AddRange(appendList);

            m_cachePeriod.UpperTime = rightTimeBound;
        }

        private static List<AttributeValue> GetAppendList(ICollection<AttributeValue> mainList,
            IEnumerable<AttributeValue> newValues)
        {
            // Both lists must be sorted by TimeStamp, and newValues must hold at least one value
            // when mainList isn't empty, because First and Last are called on it.
            if (mainList.Count < 1 || mainList.First().TimeStamp <= newValues.First().TimeStamp &&
                mainList.Last().TimeStamp >= newValues.Last().TimeStamp)
                return new List<AttributeValue>(0); // Main list contains new data in this range

            var appendList = new List<AttributeValue>(newValues);

            if (mainList.First().TimeStamp > appendList.Last().TimeStamp ||
                mainList.Last().TimeStamp < appendList.First().TimeStamp)
                return appendList; // Ranges don't overlap

            // Given the overlap check above, this is true only when the new values start at
            // exactly the main list's last timestamp.
            var increaseIndex = mainList.Last().TimeStamp <= appendList.First().TimeStamp;
            var initialValue = increaseIndex ? mainList.Last() : mainList.First();
            var index = 0;

            // When the edge value is found, the index steps past it, so a timestamp already in the
            // main list isn't added again.
            if (ArrayUtilities.BinarySearch<AttributeValue>(appendList, initialValue, out index, (first, second) =>
                first.TimeStamp.CompareTo(second.TimeStamp)))
            {
                if (increaseIndex)
                    index ++;
                else
                    index --;
            }

            if (index < appendList.Count)
            {
                if (increaseIndex)
                    return appendList.GetRange(index, appendList.Count - index);
                else
                    return appendList.GetRange(0, index + 1);
            }

            return new List<AttributeValue>();
        }

        public void RemoveOutOfDate(TimePeriod timePeriod)
        {
            if (m_values.Count == 0)
                return;

            int index = 0;

            // Trimming keeps the last value before the lower bound. With LastChangingTime values
            // 10, 20, 30, 40 and a lower bound of 25, only 10 is removed, so 20 still gives the
            // value in effect at 25.
            if (m_cachePeriod.LowerTime < timePeriod.LowerTime)
            {
                var time = timePeriod.LowerTime.Ticks;
                int low = 0, high = m_values.Count - 1;

                while (low <= high)
                {
                    int mid = (low + high) >> 1;

                    if (m_values[mid].LastChangingTime == time)
                    {
                        index = mid > 0 ? mid - 1 : mid;

                        break;
                    }
                    if (m_values[mid].LastChangingTime < time)
                        low = mid + 1;
                    else
                        high = mid - 1;
                }

                // Reached only when the search found no exact match. In that case high points at
                // the last value before the bound.
                if (low > high)
                    index = high >= 0 ? high : 0;

                if (index > 0)
                {
                    m_values.RemoveRange(0, index);

                    m_cachePeriod.LowerTime = timePeriod.LowerTime;
                }
            }

            // By default the index points at the last value, so nothing is removed at the upper
            // end unless the bound is inside the cache.
            index = m_values.Count - 1;

            // This search runs on the list as it stands after the lower trim. It keeps the first
            // value after the upper bound: with 10, 20, 30, 40 and a bound of 25, low ends at 2,
            // so 30 stays and 40 goes.
            if (timePeriod.UpperTime < m_cachePeriod.UpperTime)
            {
                var time = timePeriod.UpperTime.Ticks;
                int low = 0, high = m_values.Count - 1;

                while (low <= high)
                {
                    int mid = (low + high) >> 1;

                    if (m_values[mid].LastChangingTime == time)
                    {
                        index = mid < m_values.Count - 1 ? mid + 1 : mid;

                        break;
                    }
                    if (m_values[mid].LastChangingTime < time)
                        low = mid + 1;
                    else
                        high = mid - 1;
                }

                if (low > high)
                    index = low < m_values.Count ? low : m_values.Count - 1;
            }

            if (index < m_values.Count - 1)
            {
                // The edge value at index is kept and everything after it is removed. For
                // example, with 10 values and index 4, values 5 to 9 are removed.
                m_values.RemoveRange(index + 1, m_values.Count - 1 - index);

                m_cachePeriod.UpperTime = timePeriod.UpperTime;
            }
        }

        public void Clear()
        {
            // Only the values are cleared and the period stays as it was. An empty cache still
            // makes DetermineUpToDateDomains ask for a full update.
            if (m_values.Count != 0)
                m_values.Clear();
        }

        private List<AttributeValue> m_values = new List<AttributeValue>();

        private TimePeriod m_cachePeriod = new TimePeriod();

        public AttributeValue this[int index]
        {
            get { return m_values[index]; }
        }

        public object Clone()
        {
            // The clone gets its own list and period, so later changes to either cache don't
            // affect the other's list or bounds.
            var clone = (TrendCache)MemberwiseClone();

            clone.m_values = new List<AttributeValue>(m_values);
            clone.m_cachePeriod = (TimePeriod) m_cachePeriod.Clone();

            return clone;
        }
    }
}
