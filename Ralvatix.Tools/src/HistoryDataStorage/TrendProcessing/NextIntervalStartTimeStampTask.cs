/*
 * Runs one storage query for interval start timestamps as a queued task and keeps its outcome for
 * a later reader. A gateway enqueues the task, waits on its handle, then reads
 * NextStartPointTimestamp. ExecuteInternal stores either the list returned by storage or the
 * exception it raised, and the getter rethrows that exception instead of returning a list.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools.HistoryDataStorage.TrendProcessing.Tasks;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;

namespace Ralvatix.Tools.HistoryDataStorage.TrendProcessing
{
    internal sealed class NextIntervalStartTimeStampTask<T> : StorageTask<T>
        where T : struct, ITimed
    {
        /// <summary>
        /// Empty until ExecuteInternal replaces it with the list from storage, so a read before
        /// execution gets an empty list.
        /// </summary>
        private List<DateTime> m_nextStartPointTimestamp;
        private readonly DateTime m_startTime;
        private readonly DateTime m_endTime;
        private readonly bool m_includeBounds;
        private readonly int m_count;
        private Exception m_error;

        public NextIntervalStartTimeStampTask(IHistoryDataStorage<T> storage, DateTime startTime, DateTime endTime, int count, bool includeBounds)
            : base(storage)
        {
            m_startTime = startTime;
            m_endTime = endTime;
            m_count = count;
            m_includeBounds = includeBounds;
            m_nextStartPointTimestamp = new List<DateTime>();
            m_error = null;
        }

        /// <summary>
        /// Reported as false whatever the query returns.
        /// </summary>
        public override Boolean IsChanged
        {
            get { return false; }
        }

        public List<DateTime> NextStartPointTimestamp
        {
            get
            {
                // A storage error is kept and rethrown here, so it reaches the caller who reads the result.
                if (m_error != null)
                {
                    throw m_error;
                }
                return m_nextStartPointTimestamp;
            }
        }

        protected override void ExecuteInternal()
        {
            try
            {
                m_nextStartPointTimestamp = m_storage.GetNextIntervalStartTimeStamp(m_startTime, m_endTime, m_count, m_includeBounds);
            }
            catch (Exception e)
            {
                m_error = e;
            }
        }
    }
}
