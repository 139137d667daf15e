/*
 * Caches the time stamps of filtered events for a requested range in a TimeIntervalCache, which
 * keeps what was already read across updates and reports through GetQueryInterval which part of a
 * range is still missing. The object holds the reader for its whole lifetime: the reader comes in
 * through the constructor and is disposed only in Dispose, so BeginUpdate can be called
 * repeatedly. A closed range reads only the missing part, backwards in blocks of 5000. An open
 * range starts a one-second timer whose first poll into an empty cache covers at most the last day
 * and then starts the backward history read. Each request carries m_operationId so callbacks from
 * an ended update are dropped, and every request and result is traced.
 */
#region Using directives

using System;
using System.Threading;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using System.Linq;
using System.Diagnostics;

#endregion

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
    internal sealed class SimpleEventsTimeStampsCacheEx : ITimeStampsCache, IDisposable
    {
        #region Private consts

        private const int RefreshTimeout = 1000;
        private const int ReadBlockSize = 5000;

        #endregion

        #region Public events

        public event EventHandler<CountChangedEventArgs> CountChanged;

        #endregion

        #region Private fields

        private readonly TimeIntervalCache m_cacheInterval;
        private IEventAsyncReader m_asyncReader;
        private readonly IEventNotificationFilter[] m_filters;
        /// <summary>
        /// Set by EndUpdate and cleared by BeginUpdate; polls, block reads and their callbacks
        /// check it before issuing a read or touching the cache.
        /// </summary>
        private bool m_updateStopped;

        // Таймер обновления.
        private TimerThread m_refreshTimer;

        // Синхронизация.
        private bool m_readTimeStampsOperation;

        // Идентификатор операции получения вводимых значений из хранилища.
        private int m_operationId;

        #endregion

        #region Public properties

        /// <summary>
        /// Количество значений во внутреннем хранилище.
        /// </summary>
        public int Count
        {
            get
            {
                lock (m_cacheInterval) return m_cacheInterval.GetCount();
            }
        }

        public DateTime? StartTime { get; private set; }
        public DateTime? EndTime { get; private set; }

        #endregion

        #region Constructors

        public SimpleEventsTimeStampsCacheEx(IEventAsyncReader asyncReader, IEventNotificationFilter[] filters)
        {
            Constraints.ParameterNotNull(filters, "filters");
            Constraints.ParameterNotNull(asyncReader, "asyncReader");
            m_asyncReader = asyncReader;
            m_filters = filters;
            m_cacheInterval = new TimeIntervalCache();
            m_updateStopped = true;
            m_operationId = 0;
        }

        #endregion

        #region Public functions

        public void BeginUpdate(DateTime? startTime, DateTime? endTime)
        {
            // EndUpdate stops the timer and invalidates in-flight requests but keeps the reader
            // and the cached stamps, so the new range can reuse what is already stored.
            EndUpdate(); 
            if (startTime.HasValue && endTime.HasValue && startTime == endTime)
            {
                Clear();
                return;
            }

            StartTime = startTime;
            EndTime = endTime;
            m_updateStopped = false;
            // Reports the count already cached before any read, since BeginUpdate does not clear
            // the cache.
            OnCountChanged(Count);

            // Запускаем либо поток обновления значений из реального хранилища,	
            // либо поток чтения данных в историческом интервале.
            if (EndTime == null)
            {
                // An open end is served only by polling; the history below the first poll is
                // requested later from EndReadNewTimeStamps.
                m_refreshTimer = new TimerThread(RefreshTimeout, RefreshTimeout, "WindowEventsSource.RefreshTimer");
                m_refreshTimer.Tick += ReadNewTimeStamps;
                m_refreshTimer.Start();
            }
            else
            {
                lock (m_cacheInterval)
                {
                    // Only the missing part reported by the cache is read, backwards from its end;
                    // a null result leads to no read at all.
                    var interval = m_cacheInterval.GetQueryInterval(GetStartTime(StartTime), GetEndTime(EndTime));
                    if (interval != null) BeginReadBlock(interval.Value.End, interval.Value.Start);
                }
            }
        }

        public void EndUpdate()
        {
            if (m_refreshTimer != null)
            {
                m_refreshTimer.Dispose();
                m_refreshTimer = null;
            }
            m_updateStopped = true;
            // Incrementing the id makes every callback still in flight return on its id check; the
            // reader stays open until Dispose.
            Interlocked.Increment(ref m_operationId);
        }

        /// <summary>
        /// Очищает внутреннее хранилище вводимых значений.
        /// </summary>
        public void Clear()
        {
            EndUpdate();
            lock (m_cacheInterval) m_cacheInterval.Clear();
            OnCountChanged(0);
        }

        /// <summary>
        /// Возвращает значение времени вводимого значения в хранилище.
        /// </summary>
        /// <param name="index">Индекс ввода, начиная с начала кэша.</param>
        /// <returns>Время ввода.</returns>
        public DateTime GetTimeStamp(int index)
        {
            lock (m_cacheInterval)
            {
                int count = m_cacheInterval.GetCount();
                if (index >= count) throw new IndexOutOfRangeException();
                // Index 0 is the newest point, which is the last position in the cache.
                return m_cacheInterval[count - index - 1].TimeStamp;
            }
        }

        /// <summary>
        /// The width is cut to the cache size. A window near the newest end is pinned to the last
        /// actualWidth points, and one near the oldest end to the first ones; otherwise it spans
        /// indexInCache plus and minus width/2. Example: with 3 points and width 10, every
        /// middleIndex gives actualWidth 3 and the range from point 0 to point 2.
        /// </summary>
        public void GetInterval(int middleIndex, int width, out DateTime startTime, out DateTime endTime)
        {
            lock (m_cacheInterval)
            {
                int count = m_cacheInterval.GetCount();
                if (middleIndex < 0 || middleIndex >= count)
                    throw new IndexOutOfRangeException();
                int indexInCache = count - middleIndex - 1;
                int actualWidth = Math.Min(width, count);
                if (indexInCache + actualWidth / 2 > count - 1)
                {
                    startTime = m_cacheInterval[count - actualWidth].TimeStamp;
                    endTime = m_cacheInterval[count - 1].TimeStamp;
                    return;
                }
                if (indexInCache - actualWidth / 2 < 0)
                {
                    startTime = m_cacheInterval[0].TimeStamp;
                    endTime = m_cacheInterval[actualWidth - 1].TimeStamp;
                    return;
                }
                startTime = m_cacheInterval[indexInCache - actualWidth / 2].TimeStamp;
                endTime = m_cacheInterval[indexInCache + actualWidth / 2].TimeStamp;
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Функция обратного вызова, которая опрашивает реальное хранилище вводимых значений.
        /// </summary>
        private void ReadNewTimeStamps(object sender, EventArgs e)
        {
            // Ждем, пока либо сработает событие остановки опроса, либо освободятся объекты синхронизации запросов.
            if (m_readTimeStampsOperation || m_updateStopped) return;

            // Only one poll is in flight at a time; the flag is cleared in the finally of
            // EndReadNewTimeStamps, or when issuing the request throws.
            m_readTimeStampsOperation = true;

            DateTime startTime;
            lock (m_cacheInterval)
            {
                // An empty cache polls back at most one day before the end and never before the
                // range start, so a range that starts two days back first polls only the last day;
                // a filled cache polls from its last covered time.
                startTime = !m_cacheInterval.IsEmpty ? m_cacheInterval.GetEnd() : Max(GetEndTime(EndTime).AddDays(-1), GetStartTime(StartTime));
            }
            DateTime endTime = GetEndTime(EndTime);

            AlarmServiceLog.Trace.TraceData(TraceEventType.Information, 0,
                                            string.Format("начато чтение новых событий: start {0}, end {1}, count {2}",
                                                          endTime, startTime, 0));
            // The read goes from the current end back to startTime, with bounds excluded and a
            // count of 0; the state stores the later bound as StartTime and the earlier one as
            // EndTime, the order EndReadNewTimeStamps relies on.
            BeginReadTimeStamps(endTime, startTime, 0, false, m_filters, EndReadNewTimeStamps,
                                new TimeStampsQueryInfo(endTime, startTime, ReadBlockSize, m_operationId));
        }

        /// <summary>
        /// Returns the later of the two times, or the first when they are equal.
        /// </summary>
        private static DateTime Max(DateTime firstTime, DateTime secondTime)
        {
            if (secondTime > firstTime)
                return secondTime;
            return firstTime;
        }

        private void EndReadNewTimeStamps(IAsyncResult ar)
        {
            try
            {
                var info = (TimeStampsQueryInfo)ar.AsyncState;
                if (m_operationId != info.OperationId) 
                    return;
                if (m_updateStopped)
                    return;

                // The result is ended here rather than through EndReadTimeStamps so that a failed
                // read returns before AddInterval, while an empty successful result is still added
                // with its bounds.
                var reader = m_asyncReader;
                if (reader == null)
                    return;
                List<DateTime> times;
                try
                {
                    times = new List<DateTime>(reader.EndReadEventTimeStamps(ar));
                }
                catch (Exception ex)
                {
                    AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    return;
                }

                AlarmServiceLog.Trace.TraceData(TraceEventType.Information, 0,
                                                string.Format("завершено чтение новых событий: start {0}, end {1}, count {2}",
                                                              info.StartTime, info.EndTime, times.Count));

                times.Reverse();

                int count;
                bool isEmpty;
                lock (m_cacheInterval)
                {
                    // Emptiness is captured before adding, so only the first poll into an empty
                    // cache starts the history read below it.
                    isEmpty = m_cacheInterval.IsEmpty;
                    m_cacheInterval.AddInterval(info.EndTime, info.StartTime, times
                                                                                   .Select(item => new TimedValue(item))
                                                                                   .ToList());
                    count = m_cacheInterval.GetCount();
                }

                OnCountChanged(count);

                if (isEmpty)
                {
                    lock (m_cacheInterval)
                    {
                        // The gap from the range start up to where this poll began is requested
                        // backwards; a null interval requests nothing.
                        var interval = m_cacheInterval.GetQueryInterval(GetStartTime(StartTime), info.EndTime);
                        if (interval != null) BeginReadBlock(interval.Value.End, interval.Value.Start);
                    }
                }
            }
            finally
            {
                // Cleared on every path, including ended, stopped and failed reads, so the next
                // timer tick can poll again.
                m_readTimeStampsOperation = false;
            }
        }

        private static DateTime GetStartTime(DateTime? startTime)
        {
            return startTime ?? DateTime.MinValue;
        }

        private static DateTime GetEndTime(DateTime? endTime)
        {
            return endTime ?? DateTime.UtcNow;
        }

        /// <summary>
        /// The first argument is the later bound the read proceeds back from and the second is the
        /// earliest time to reach; both go into the state in that order.
        /// </summary>
        private void BeginReadBlock(DateTime startTime, DateTime endTime)
        {
            if (m_updateStopped) return;

            AlarmServiceLog.Trace.TraceData(TraceEventType.Information, 0,
                                string.Format("начато чтение событий: start {0}, end {1}, count {2}",
                                              startTime, endTime, ReadBlockSize));
            BeginReadTimeStamps(startTime, endTime, ReadBlockSize, false, m_filters, EndReadBlock, 
                new TimeStampsQueryInfo(startTime, endTime, ReadBlockSize, m_operationId));
        }

        private void EndReadBlock(IAsyncResult ar)
        {
            var info = (TimeStampsQueryInfo)ar.AsyncState;
            if (m_operationId != info.OperationId)
                return;
            if (m_updateStopped)
                return;

            // An empty result ends the chain without touching the cache.
            var times = new List<DateTime>(EndReadTimeStamps(m_asyncReader, ar));
            if (times.Count < 1)
                return;

            AlarmServiceLog.Trace.TraceData(TraceEventType.Information, 0,
                                            string.Format("завершено чтение событий: start {0}, end {1}, count {2}",
                                                          info.StartTime, info.EndTime, times.Count));

            times.Reverse(); //Данные будут упорядочены по времени в обратном порядке.

            // For a full block, the covered range starts one tick below its first stamp after
            // reversal, and the next block reads back from there with bounds excluded, so that
            // stamp is not read again. A partial block, or a count of 0, covers down to
            // info.EndTime. Example: 5000 stamps whose first is T give a covered range from T
            // minus one tick, and the next read starts from T minus one tick.
            var endTime = info.Count == 0 || info.Count != times.Count
                              ? info.EndTime
                              : times.First().AddTicks(-1);
            int count;
            lock (m_cacheInterval)
            {
                m_cacheInterval.AddInterval(endTime, info.StartTime, times.ConvertAll(item => new TimedValue(item)));
                count = m_cacheInterval.GetCount();
            }
            OnCountChanged(count);

            // The callback waits half a second before the next request; only a full block of 5000
            // continues the chain.
            Thread.Sleep(500);
            if (times.Count == ReadBlockSize)
            {
                var startTime = GetStartTime(StartTime);

                AlarmServiceLog.Trace.TraceData(TraceEventType.Information, 0,
                                                String.Format("инициировано чтение блока событий: start {0}, end {1}, count {2}",
                                                              endTime, startTime, ReadBlockSize));

                BeginReadBlock(endTime, startTime);
            }
        }

        /// <summary>
        /// Failures to issue a request are traced, and only a failed poll resets its flag; a null
        /// reader issues nothing.
        /// </summary>
        private void BeginReadTimeStamps(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, object state)
        {
            var reader = m_asyncReader;
            if (reader != null)
            {
                try
                {
                    reader.BeginReadEventTimeStamps(startTime, endTime, count, includeBounds, filters, callback, state);
                }
                catch (Exception e)
                {
                    AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, e);
                    if (callback == (AsyncCallback)EndReadNewTimeStamps)
                        m_readTimeStampsOperation = false;
                }
            }
        }
        
        /// <summary>
        /// Returns an empty list when the reader is null or ending the read throws, so EndReadBlock
        /// treats a failure as an empty block.
        /// </summary>
        private static IEnumerable<DateTime> EndReadTimeStamps(IEventAsyncReader reader, IAsyncResult ar)
        {
            var results = new List<DateTime>(0);
            if (reader == null)
            {
                return results;
            }
            try
            {
                results = new List<DateTime>(reader.EndReadEventTimeStamps(ar));
            }
            catch (Exception e)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }
            return results;
        }

        private void OnCountChanged(int count)
        {
            // Copying the delegate first keeps a concurrent unsubscribe from nulling it between
            // the check and the call; handlers run on whichever thread reports the change.
            var handler = CountChanged;
            if (handler != null)
            {
                handler(this, new CountChangedEventArgs(count));
            }
        }

        /// <summary>
        /// Updates are stopped before the reader is disposed, so no new request is issued on it;
        /// the field is then nulled, which later callbacks treat as no result.
        /// </summary>
        public void Dispose()
        {
            EndUpdate();
            if (m_asyncReader != null)
            {
                m_asyncReader.Dispose();
                m_asyncReader = null;
            }
        }

        #endregion
    }
}
