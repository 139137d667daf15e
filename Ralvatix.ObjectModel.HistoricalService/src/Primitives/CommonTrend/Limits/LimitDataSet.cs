/*
 * Holds one TLimitData value per limit kind in an array indexed by the LimitType enum. The values
 * can be reached through named properties, through an indexer taking a LimitType, or by
 * enumeration. All three routes share the same array, so a value set through one is seen through
 * the others.
 */
using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits
{
    public class LimitDataSet<TLimitData> : IEnumerable<TLimitData>
    {
        protected TLimitData[] m_limits;

        public LimitDataSet()
        {
            // LimitType.Count sizes the array, so each LimitType below Count has a slot. Unset
            // slots return default(TLimitData), for example null for a reference type.
            m_limits = new TLimitData[(int)LimitType.Count];

            for (int i = 0; i < m_limits.Length; i++)
                m_limits[i] = default(TLimitData);
        }
        public TLimitData HighScaleLimit
        {
            get
            {
                return m_limits[(int)LimitType.HighScaleLimit];
            }
            set
            {
                m_limits[(int)LimitType.HighScaleLimit] = value;
            }
        }
        public TLimitData HighAlarmLimit
        {
            get
            {
                return m_limits[(int)LimitType.HighAlarmLimit];
            }
            set
            {
                m_limits[(int)LimitType.HighAlarmLimit] = value;
            }
        }

        public TLimitData HighWarningLimit
        {
            get
            {
                return m_limits[(int)LimitType.HighWarningLimit];
            }
            set
            {
                m_limits[(int)LimitType.HighWarningLimit] = value;
            }
        }

        public TLimitData LowWarningLimit
        {
            get
            {
                return m_limits[(int)LimitType.LowWarningLimit];
            }
            set
            {
                m_limits[(int)LimitType.LowWarningLimit] = value;
            }
        }

        public TLimitData LowAlarmLimit
        {
            get
            {
                return m_limits[(int)LimitType.LowAlarmLimit];
            }
            set
            {
                m_limits[(int)LimitType.LowAlarmLimit] = value;
            }
        }

        public TLimitData LowScaleLimit
        {
            get
            {
                return m_limits[(int)LimitType.LowScaleLimit];
            }
            set
            {
                m_limits[(int)LimitType.LowScaleLimit] = value;
            }
        }
        IEnumerator<TLimitData> IEnumerable<TLimitData>.GetEnumerator()
        {
            // Yields the slots in LimitType numeric order, Count items in all, including slots
            // that were never set.
            foreach (TLimitData limitData in m_limits)
                yield return limitData;
        }

        /// <summary>
        /// A foreach over a LimitDataSet variable binds to this public non-generic method, so the
        /// items come out as object; go through IEnumerable&lt;TLimitData&gt; to get typed items.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<TLimitData>)this).GetEnumerator();
        }

        public TLimitData this[LimitType limitType]
        {
            get
            {
                return m_limits[(int)limitType];
            }
            set
            {
                // A LimitType outside 0 to Count-1, such as Count itself, throws
                // IndexOutOfRangeException from the array.
                m_limits[(int)limitType] = value;
            }
        }
    }
}
