/*
 * Caches the time stamps of events that match a set of filters over a requested time range, filled
 * asynchronously from an IEventAsyncReader. BeginUpdate fixes the range in the shared
 * TimedValuesInterval, reads the part it reports as still needed backwards in blocks of 5000
 * through the BeginReadBlock and EndReadBlock chain, and for an open end starts a one-second timer
 * whose ticks poll for stamps newer than the cache. EndUpdate advances m_operationId, and every
 * request carries the id in its TimeStampsQueryInfo, so callbacks from an ended update are
 * discarded. All access to the interval locks on it, and each change is reported through
 * CountChanged.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
    /// <summary>
    /// Carries the point count of the cache after a change; Clear raises it with 0.
    /// </summary>
    internal sealed class CountChangedEventArgs : EventArgs
    {
		public int Count;

		public CountChangedEventArgs(int count)
		{
			Count = count;
		}
    }

	/// <summary>
	/// Wraps one DateTime so that bare time stamps satisfy the ITimed constraint of the interval
	/// types; it carries nothing else.
	/// </summary>
	internal struct TimedValue : ITimed
	{
		private DateTime timeStamp;

		public TimedValue(DateTime timeStamp)
		{
			this.timeStamp = timeStamp;
		}
		public DateTime TimeStamp
		{
			get { return this.timeStamp; }
			set { this.timeStamp = value; }
		}
	}

	/// <summary>
	/// Async state of each read request: the bounds it was issued with, the requested block size
	/// used to tell a full block from a partial one, and the operation id used to recognise
	/// callbacks from an ended update.
	/// </summary>
	internal struct TimeStampsQueryInfo
	{
		public readonly DateTime StartTime;
		public readonly DateTime EndTime;
		public readonly int Count;
		public readonly int OperationId;

		public TimeStampsQueryInfo(DateTime startTime, DateTime endTime, int count, int operationId)
		{
			this.StartTime = startTime;
			this.EndTime = endTime;
			this.Count = count;
			this.OperationId = operationId;
		}
	}

    internal sealed class SimpleEventsTimeStampsCache
    {
		#region Private consts

		private const int RefreshTimeout = 1000;
		private const int ReadBlockSize = 5000;

		#endregion

        #region Public events

        public event EventHandler<CountChangedEventArgs> CountChanged;

		#endregion

        #region Private fields

        private readonly TimedValuesInterval<TimedValue> m_cacheInterval;
		/// <summary>
		/// Replaced by BeginUpdate and taken out atomically by EndUpdate, which disposes it;
		/// callbacks that then find it null get an empty result.
		/// </summary>
		private IEventAsyncReader m_asyncReader;
		private readonly IEventNotificationFilter[] m_filters;
		private bool m_updateStopped;
		/// <summary>
		/// Holds polling back until the first history block has returned; it is set at once when
		/// BeginUpdate has no history to read.
		/// </summary>
		private bool m_canReadNew;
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
				lock (m_cacheInterval)
					return m_cacheInterval.PointCount;
			}
		}

		public DateTime? StartTime { get; private set; }

		public DateTime? EndTime { get; private set; }

		#endregion

		#region Constructors
		
		public SimpleEventsTimeStampsCache(IEventNotificationFilter[] filters)
		{
			Constraints.ParameterNotNull(filters, "filters");

			m_filters = filters;
		   
			m_cacheInterval = new TimedValuesInterval<TimedValue>(1);
			m_updateStopped = true;
			m_canReadNew = false;
			m_operationId = 0;
		}

		#endregion

		#region Public functions

        public void BeginUpdate(IEventAsyncReader asyncReader, DateTime? startTime, DateTime? endTime)
        {
            // Ending first disposes any previous timer and reader and advances the operation id,
            // so callbacks from the previous range can no longer write into the cache.
            EndUpdate();
            Constraints.ParameterNotNull(asyncReader, "asyncReader");
            m_asyncReader = asyncReader;
            // Equal bounds denote an empty range, so the cache is emptied and neither a read nor a
            // timer is started.
            if (startTime.HasValue && endTime.HasValue && startTime == endTime)
            {
                Clear();
                return;
            }

            StartTime = startTime;
            EndTime = endTime;
            m_updateStopped = false;
            bool hasReadData;
            DateTime start;
            DateTime end;
            int count;
            lock (m_cacheInterval)
            {
                hasReadData = m_cacheInterval.SetInterval(GetStartTime(startTime), GetEndTime(endTime));
                // When NeedTwoInterval reports true after the new range is applied, the cached
                // points are dropped and the range is applied again to an empty cache.
                if (m_cacheInterval.NeedTwoInterval)
                {
                    m_cacheInterval.Clear();
                    m_cacheInterval.SetInterval(GetStartTime(startTime), GetEndTime(endTime));
                }
                // UpdateStartTime and UpdateEndTime are taken inside the lock and later passed to
                // BeginReadBlock later bound first, since that method reads backwards from its
                // first argument.
                count = m_cacheInterval.PointCount;
                start = m_cacheInterval.UpdateStartTime;
                end = m_cacheInterval.UpdateEndTime;
            }

            OnCountChanged(count);
			
			// With history to read, polling waits until the first block returns; without it, the
			// first timer tick may poll.
			m_canReadNew = !hasReadData;

			// Запускаем либо поток обновления значений из реального хранилища,
			// либо поток чтения данных в историческом интервале.
			if (hasReadData)
				BeginReadBlock(end, start);

			// Only an open end needs the polling timer; a closed range is complete once its
			// history blocks are read.
			if (EndTime == null)
			{
				m_refreshTimer = new TimerThread(RefreshTimeout, RefreshTimeout, "WindowEventsSource.RefreshTimer");
				m_refreshTimer.Tick += ReadNewTimeStamps;
				m_refreshTimer.Start();
			}
        }

		public void EndUpdate()
		{
			if (m_refreshTimer != null)
			{
				m_refreshTimer.Dispose();
				m_refreshTimer = null;
			}
            m_canReadNew = false;
			m_updateStopped = true;
			// Incrementing the id invalidates every request already in flight, because each
			// callback compares the id stored in its state with this field and returns on a
			// mismatch.
			Interlocked.Increment(ref m_operationId);

            // Exchange takes the reader and nulls the field in one step, so only one caller
            // disposes it and later callbacks see null.
            IEventAsyncReader temp = Interlocked.Exchange(ref m_asyncReader, null);
            if (temp != null)
            {
                temp.Dispose();
            }
		}

		/// <summary>
		/// Очищает внутреннее хранилище вводимых значений.
		/// </summary>
		public void Clear()
		{
			EndUpdate();
			lock (m_cacheInterval)
				m_cacheInterval.Clear();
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
				if (index >= m_cacheInterval.PointCount)
					throw new IndexOutOfRangeException();
				// Indexes count from the newest end: index 0 is the last item of IntervalValues.
				return m_cacheInterval.IntervalValues[m_cacheInterval.PointCount - index - 1].TimeStamp;
			}
		}

		/// <summary>
		/// Returns the time range of a window of about width points centred on middleIndex, indexed
		/// from the newest end like GetTimeStamp and shifted to stay inside the cache. Example with
		/// 10 points and width 4: middleIndex 1 gives cache index 8, and 8 + 2 &gt; 9, so items 6
		/// to 9; middleIndex 8 gives index 1, and 1 - 2 &lt; 0, so items 0 to 3; middleIndex 5
		/// gives index 4 and items 2 to 6.
		/// </summary>
		public void GetInterval(int middleIndex, int width, out DateTime startTime, out DateTime endTime)
		{
			lock (m_cacheInterval)
			{
				int count = m_cacheInterval.PointCount;
				IList<TimedValue> items = m_cacheInterval.IntervalValues;
				if (middleIndex < 0 || middleIndex >= count)
					throw new IndexOutOfRangeException();
				int indexInCache = count - middleIndex - 1;
				// A width larger than the cache is cut to the whole cache, which keeps both edge
				// cases inside the list bounds.
				int actualWidth = Math.Min(width, count);
                if (indexInCache + actualWidth/2 > count - 1)
				{
					startTime = items[count - actualWidth].TimeStamp;
					endTime = items.Last().TimeStamp;
					return;
				}
                if (indexInCache - actualWidth/2 < 0)
				{
					startTime = items.First().TimeStamp;
					endTime = items[actualWidth - 1].TimeStamp;
					return;
				}
				startTime = items[indexInCache - actualWidth/2].TimeStamp;
				endTime = items[indexInCache + actualWidth/2].TimeStamp;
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
			if (!m_canReadNew || m_readTimeStampsOperation || m_updateStopped)
				return;

			// The flag keeps one poll in flight at a time; it is cleared in the finally of
			// EndReadNewTimeStamps, or by BeginReadTimeStamps when the request could not be
			// issued.
			m_readTimeStampsOperation = true;

			DateTime startTime;
			lock (m_cacheInterval)
			{
			    // An empty cache polls from the range start (DateTime.MinValue when that is open);
			    // otherwise polling starts from the end of the cached interval.
			    startTime = m_cacheInterval.PointCount > 0 ? m_cacheInterval.IntervalEndTime : GetStartTime(StartTime);
			}
			DateTime endTime = GetEndTime(EndTime);

			// The reader gets the later bound first and a count of 0, while the state keeps the
			// bounds in time order, because EndReadNewTimeStamps uses info.EndTime as the new end
			// of the interval.
			BeginReadTimeStamps(endTime, startTime, 0, true, m_filters, EndReadNewTimeStamps,
                new TimeStampsQueryInfo(startTime, endTime, ReadBlockSize, m_operationId));
		}

		private void EndReadNewTimeStamps(IAsyncResult ar)
		{
            try
            {
                var info = (TimeStampsQueryInfo) ar.AsyncState;
                // Callbacks from an ended or stopped update return here; the finally still clears
                // the poll flag so that the next tick can run.
                if (m_operationId != info.OperationId) 
					return;
				if (m_updateStopped)
					return;

                var times = new List<DateTime>(EndReadTimeStamps(m_asyncReader, ar));
                if (times.Count < 1)
                    return;
                times.Reverse();

                int count;
                lock (m_cacheInterval)
				{
					// The interval is first extended to the polled upper bound; the new stamps are
					// then added from the update start, or from the update end when
					// NeedTwoInterval is set, up to that bound.
					m_cacheInterval.SetInterval(GetStartTime(StartTime), info.EndTime);
                    m_cacheInterval.AddInterval(
						times.Select(item => new TimedValue(item)).ToList(), 
						m_cacheInterval.NeedTwoInterval
                          ? m_cacheInterval.UpdateEndTime 
                          : m_cacheInterval.UpdateStartTime, 
						info.EndTime);
					count = m_cacheInterval.PointCount;
                }
                OnCountChanged(count);
            }
            finally
            {
                m_readTimeStampsOperation = false;
            }
        }

        /// <summary>
        /// A missing start reads back to DateTime.MinValue, and a missing end (GetEndTime) means
        /// the current UTC time, taken afresh at each call.
        /// </summary>
        private static DateTime GetStartTime(DateTime? startTime)
        {
            return startTime ?? DateTime.MinValue;
        }

        private static DateTime GetEndTime(DateTime? endTime)
        {
            return endTime ?? DateTime.UtcNow;
        }

		/// <summary>
		/// The first argument is the later bound the read walks back from and the second is the
		/// earliest time to reach; the state stores them in the same order.
		/// </summary>
		private void BeginReadBlock(DateTime startTime, DateTime endTime)
		{
			if (m_updateStopped)
				return;

			BeginReadTimeStamps(startTime, endTime, ReadBlockSize, true, m_filters, EndReadBlock, 
				new TimeStampsQueryInfo(startTime, endTime, ReadBlockSize, m_operationId));
		}

		private void EndReadBlock(IAsyncResult ar)
		{
			var info = (TimeStampsQueryInfo)ar.AsyncState;
			if (m_operationId != info.OperationId)
				return;
			if (m_updateStopped)
				return;

			var times = new List<DateTime>(EndReadTimeStamps(m_asyncReader, ar));
		    // Set before the empty check so that polling is unblocked even when the first history
		    // block returns nothing.
		    m_canReadNew = true;
            if (times.Count < 1)
                return;

            times.Reverse(); //Данные будут упорядочены по времени в обратном порядке.

			// A full block (returned count equals the requested 5000) makes the next block start
			// from its first stamp after reversal; a partial block, or a count of 0, means the
			// range down to info.EndTime is covered.
			var endTime = info.Count == 0 || info.Count != times.Count ? info.EndTime : times.First();
			int count;
			lock (m_cacheInterval)
			{
				m_cacheInterval.AddInterval(times.ConvertAll(item => new TimedValue(item)), endTime, info.StartTime);
				count = m_cacheInterval.PointCount;
			}
			OnCountChanged(count);

			// The callback pauses half a second before requesting the next block, and only a full
			// block leads to another request.
			Thread.Sleep(500);
			if (times.Count == ReadBlockSize)
                BeginReadBlock(endTime, GetStartTime(StartTime));
		}

		/// <summary>
		/// Exceptions from issuing the request are traced and not rethrown; a null reader falls
		/// through to the same release step as a failure.
		/// </summary>
		private void BeginReadTimeStamps(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, object state)
		{
			var reader = m_asyncReader;
			if (reader != null)
			{
				try
				{
					reader.BeginReadEventTimeStamps(startTime, endTime, count, includeBounds, filters, callback, state);
					return;
				}
				catch (Exception e)
				{
					AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, e);
				}
			}
			// The callback will not run, so release what waits for it.
			if (callback == new AsyncCallback(EndReadNewTimeStamps))
				m_readTimeStampsOperation = false;
			else
				m_canReadNew = true;
		}

		/// <summary>
		/// Returns an empty list when the reader is gone or EndReadEventTimeStamps throws, so
		/// callers treat a failed read like an empty one.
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
			// the check and the call; handlers run on whichever thread reports the change,
			// including read callbacks.
			var handler = CountChanged;
			if (handler != null)
			{
				handler(this, new CountChangedEventArgs(count));
			}
		} 

		#endregion
    }
}
