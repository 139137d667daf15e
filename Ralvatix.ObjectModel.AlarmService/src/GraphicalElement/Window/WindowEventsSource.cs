/*
 * Presents the alarm events between StartDateTime and EndDateTime as one list addressed by index,
 * where index 0 is the event last appended to a circular buffer of recent events. Open gets a
 * reader and asynchronously loads up to BufferSize events into that buffer. When the buffer comes
 * back full, timestamps of older events are read in ReadBlockSize blocks into a cache, and a timer
 * polls for events newer than the buffer. GetEvent serves small indexes from the buffer and larger
 * ones by loading a window of full events around the cached timestamp. UpdateSource clears every
 * store and restarts the load, and m_generation lets callbacks from earlier reads drop their
 * results.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.Wrappers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
	internal sealed class WindowEventsSource : IDisposable
	{
        #region Constants
        /// <summary>
        /// Capacity of the recent-event buffer and of each on-demand visible window; a first read
        /// returning exactly this many is what starts the timestamp-cache load.
        /// </summary>
        private const int BufferSize = 500;
		private const int RefreshTimeout = 1000;
		/// <summary>
		/// Timestamps per block; a block returning exactly this many means more may remain, so
		/// another block is requested.
		/// </summary>
		private const int ReadBlockSize = 5000;
        #endregion

		#region Private Members
		private DateTime m_startDateTime = DateTime.MinValue;
		private DateTime m_endDateTime = DateTime.UtcNow;

		private readonly object m_sync;

		/// <summary>
		/// Buffered events plus cached timestamps, grown by AddCount and set back to zero by
		/// UpdateSource.
		/// </summary>
		private int m_count;

		private readonly IAlarmManager m_manager;
		private TimerThread m_refreshTimer;
		private List<IEventNotification> m_visibleEventsBuffer;
		/// <summary>
		/// GetEvent reads this from the end, so its last element is index 0.
		/// </summary>
		private CircleList<IEventNotification> m_lastEventsBuffer;
		/// <summary>
		/// Timestamps of events past the buffer in GetEvent order: entry i is index bufCount + i.
		/// Polled events that leave the buffer are inserted at the front, and older blocks are
		/// appended at the end.
		/// </summary>
		private List<DateTime> m_eventsTimeStampCache;
		private IEventAsyncReader m_reader;
		private bool m_lastEventsBufferFilled;
		private bool m_updateEventsOperation;
		private bool m_isFreeze;
		/// <summary>
		/// Each async read captures this; if UpdateSource has bumped it before completion, the
		/// callback only ends the read and discards the result.
		/// </summary>
		private volatile int m_generation;
		private readonly List<IEventNotificationFilter> m_filters;

        #endregion

		#region Public Members
		public event EventHandler<CountChangedEventArgs> CountChanged;
		public event EventHandler BeginFill;
		public event EventHandler EndFill;
		public int Count
		{
			get { lock (m_sync) return m_count; }
			// CountChanged is raised only on a real change, and outside the lock.
			private set
			{
				int newCount;
				lock (m_sync)
				{
					if (m_count == value) return;
					m_count = value;
					newCount = m_count;
				}

				OnEventsCountChanged(newCount);
			}
		}
		/// <summary>
		/// A copy taken under the lock, so each read is issued with a fixed set of filters.
		/// </summary>
		public IEventNotificationFilter[] Filters { get { lock(m_filters) return m_filters.ToArray(); } }
		public DateTime StartDateTime { get { return m_startDateTime; } set { m_startDateTime = value; } }
		/// <summary>
		/// While UseDateTimeNow is true (the default), every read returns the current UTC time, so
		/// each poll reaches up to now.
		/// </summary>
		public DateTime EndDateTime { get { return (m_useDateTimeNow) ? DateTime.UtcNow : m_endDateTime; } set { m_endDateTime = value; } }
		private bool m_useDateTimeNow = true;
		public bool UseDateTimeNow { get { return m_useDateTimeNow; } set { m_useDateTimeNow = value; } }
        #endregion

		#region Constructors
		public WindowEventsSource(IAlarmManager manager)
		{
            Constraints.ParameterNotNull(manager, "manager");
			m_manager = manager;
            m_sync = new object();
            m_visibleEventsBuffer = new List<IEventNotification>();
            m_lastEventsBuffer = new CircleList<IEventNotification>(BufferSize);
            m_eventsTimeStampCache = new List<DateTime>();
            m_filters = new List<IEventNotificationFilter>();
            m_lastEventsBufferFilled = false;
            m_updateEventsOperation = false;
            m_isFreeze = false;
            m_count = 0;
        }
		#endregion

		#region Methods
		/// <summary>
		/// Returns false with both dictionaries null if getting the reader or the dictionaries
		/// throws; in that case no timer is started.
		/// </summary>
		public bool Open(out ITypesDictionary typesDictionary, out ISeverityDictionary severityDictionary)
		{
			try
			{
				// Wraps the synchronous reader when the manager returns no asynchronous one.
				m_reader = m_manager.GetEventAsyncReader() ?? new AsyncReaderWrapper(m_manager.GetEventSyncReader());
				typesDictionary = m_manager.TypesDictionary;
				severityDictionary = m_manager.SeverityDictionary;
			}
			catch (Exception ex)
			{
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                typesDictionary = null;
				severityDictionary = null;
				return false;
			}

			// UpdateEvents ignores timer ticks until this first load has completed.
			FillLastEventsBuffer();
			
            m_refreshTimer = new TimerThread(0, RefreshTimeout, "WindowEventsSource.RefreshTimer");
			m_refreshTimer.Tick += UpdateEvents;
			m_refreshTimer.Start();
			return true;
		}

		/// <summary> Метод присваивает параметру <see cref="m_isFreeze"/> значение истинна </summary>
		public void Freeze()
		{
			m_isFreeze = true;
		}

		/// <summary> Метод присваивает параметру <see cref="m_isFreeze"/> значение ложь </summary>
		public void UnFreeze()
		{
			m_isFreeze = false;
			// Unfreezing discards all loaded data and reloads from scratch instead of resuming.
			UpdateSource();
		}

		public void AddFilter(IEventNotificationFilter filter)
		{
			lock (m_filters)
				m_filters.Add(filter);
			UpdateSource();
		}

        public void AddRangeFilters(IEventNotificationFilter[] filters)
        {
            lock (m_filters)
                m_filters.AddRange(filters);
            UpdateSource();
        }

        public void RemoveFilter(IEventNotificationFilter filter)
		{
			bool remove;
			lock (m_filters)
				remove = m_filters.Remove(filter);
			// Only a removal that actually changed the list triggers a reload.
			if (remove) UpdateSource();
		}

		public void ResetFilters()
		{
			ResetFilters(true);
		}

		public void ResetFilters(bool update)
		{
			bool res = false;
			lock (m_filters)
				if (m_filters.Count > 0)
				{
					m_filters.Clear();
					res = true;
				}
			// Reloads only if there were filters to clear and update is true.
			if (res & update) UpdateSource();
		}

		private void FillLastEventsBuffer()
		{
			m_lastEventsBufferFilled = false;
			OnSourceFillBegin();
			var generation = m_generation;
			// EndDateTime is passed as the start and StartDateTime as the end, with at most
			// BufferSize events requested.
			BeginReadEvents(m_reader, EndDateTime, StartDateTime, BufferSize, false, Filters, ar => { if (generation == m_generation) LastEventsReadComplete(ar); else EndReadEvents(m_reader, ar); }, null);
		}

		private void LastEventsReadComplete(IAsyncResult ar)
		{
			var lastEvents = EndReadEvents(m_reader, ar);
			// Reversed before storing, so the first event the reader returned ends up last in the
			// buffer, which is index 0 for GetEvent.
			lastEvents.Reverse();

			m_lastEventsBuffer = new CircleList<IEventNotification>(BufferSize);
			m_lastEventsBuffer.AddRange(lastEvents);
			Count = m_lastEventsBuffer.Count;

			DateTime? startTime = null;
			if (m_lastEventsBuffer.Count > 0)
				startTime = ((ITimed)m_lastEventsBuffer[0]).TimeStamp;

			m_lastEventsBufferFilled = true;

			// A full buffer may hide older events, so their timestamps are read starting from the
			// buffer's first element. Otherwise the fill is finished here.
			if (startTime != null && m_lastEventsBuffer.Count == BufferSize)
				ReadBlockForTimeStampCache(startTime.Value);
			else
				OnSourceFillEnd();
		}

		private void UpdateEvents(object sender, EventArgs e)
		{
			// Skips the tick until the first load is done, while a poll is still running, or while
			// frozen.
			if (m_lastEventsBufferFilled==false || m_updateEventsOperation || m_isFreeze == true)
				return;
			m_updateEventsOperation = true;

			// Polls from the timestamp of the last buffered event, or from StartDateTime when the
			// buffer is empty, up to EndDateTime, with 0 passed as the count.
			var start = (m_lastEventsBuffer.Count > 0) ?
				((ITimed) m_lastEventsBuffer[m_lastEventsBuffer.Count - 1]).TimeStamp : StartDateTime;

			var generation = m_generation;
			var reader = m_reader;
			try
			{
				if (reader != null)
					reader.BeginReadEvents(EndDateTime, start, 0, false, Filters, ar => { if (generation == m_generation) UpdateEventsComplete(ar); else EndReadEvents(reader, ar); }, null);
			}
			catch (Exception ex)
			{
				AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
				m_updateEventsOperation = false;
			}
		}

		/// <summary>
		/// Merges polled events. Example with a full buffer o0..o499 and 20 new events:
		/// countFromOld is 500 + 20 - 500 = 20. o0..o19 are moved to the front of the cache as
		/// o19..o0, and the new events are appended reversed. With 520 new events, the whole buffer
		/// and the reversed tail n500..n519 go to the cache, and only n0..n499 enter the buffer.
		/// </summary>
		private void UpdateEventsComplete(IAsyncResult ar)
		{
			var newEvents = new List<IEventNotification>(EndReadEvents(m_reader, ar));

			if (newEvents.Count < 1)
			{
				m_updateEventsOperation = false;
				return;
			}

			var needInEvents = new List<IEventNotification>(0);
			List<IEventNotification> remains;
			if (newEvents.Count > BufferSize)
			{
				needInEvents = new List<IEventNotification>(m_lastEventsBuffer);
				var overflow = newEvents.GetRange(BufferSize, newEvents.Count - BufferSize);
				overflow.Reverse();
				needInEvents.AddRange(overflow);
				remains = newEvents.GetRange(0, BufferSize);
			}
			else
			{
				var countFromOld = (m_lastEventsBuffer.Count + newEvents.Count) - BufferSize;
				if (countFromOld > 0)
					needInEvents = new List<IEventNotification>(m_lastEventsBuffer.GetRange(0, countFromOld));
				remains = newEvents;
			}

			needInEvents.Reverse();
			// Inserting at 0 keeps the cache in index order, because displaced events sit just
			// past the buffer, ahead of everything already cached.
			lock (m_eventsTimeStampCache)
				m_eventsTimeStampCache.InsertRange(0, needInEvents.ConvertAll((item) => ((ITimed)item).TimeStamp));

			remains.Reverse();
			lock (m_lastEventsBuffer)
				m_lastEventsBuffer.AddRange(remains);
			// Count grows by every new event, whether it ended up in the buffer or in the cache.
			AddCount(newEvents.Count);

			m_updateEventsOperation = false;
		}

		private void ReadBlockForTimeStampCache(DateTime startTime)
		{
			// While frozen the block chain stops at this point.
			if (m_isFreeze == true)
				return;
			var generation = m_generation;
			// Reads from startTime toward StartDateTime with bounds excluded, so the boundary
			// event already held is not read twice.
			BeginReadEventTimeStamps(m_reader, startTime, StartDateTime, ReadBlockSize, false, Filters, ar => { if (generation == m_generation) EndReadEventsBlock(ar); else EndReadEventTimeStamps(m_reader, ar); }, null);
		}

		private static void BeginReadEventTimeStamps(IEventAsyncReader reader, DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, object state)
		{
			if (reader == null)
				return;
			try
			{
				reader.BeginReadEventTimeStamps(startTime, endTime, count, includeBounds, filters, callback, state);
            }
			catch (Exception ex)
			{
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
			}
		}

		private static IEnumerable<DateTime> EndReadEventTimeStamps(IEventAsyncReader reader, IAsyncResult ar)
		{
			var res = new List<DateTime>(0);
			if (reader == null)
				return res;
			try
			{
				res = new List<DateTime>(reader.EndReadEventTimeStamps(ar));
			}
			catch (Exception ex)
			{
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            return res;
		}

		private void EndReadEventsBlock(IAsyncResult ar)
		{
			var timeStamps = new List<DateTime>(EndReadEventTimeStamps(m_reader, ar));
			lock (m_eventsTimeStampCache)
				m_eventsTimeStampCache.AddRange(timeStamps);
			AddCount(timeStamps.Count);

			// A full block means more may remain, so the next block continues from its last
			// timestamp.
			if (timeStamps.Count == ReadBlockSize)
				ReadBlockForTimeStampCache(timeStamps[timeStamps.Count - 1]);
			else
				OnSourceFillEnd();
		}

		/// <summary>
		/// Picks a window of up to BufferSize cache entries centred on index and clamped at both
		/// ends. Example with 2000 entries: index 1000 gives [1250] and [750]; index 1990 gives
		/// [1999] and [1500]; index 100 gives [499] and [0].
		/// </summary>
		private void GetNewIntervalForVisibleEventsBuffer(int index, out DateTime startTime, out DateTime endTime)
		{
			var count = Math.Min(BufferSize, m_eventsTimeStampCache.Count);

			if (index + (count / 2) > m_eventsTimeStampCache.Count - 1)
			{
				startTime = m_eventsTimeStampCache[m_eventsTimeStampCache.Count - 1];
				endTime = m_eventsTimeStampCache[m_eventsTimeStampCache.Count - count];
			}
			else if (index - (count / 2) < 0)
			{
				startTime = m_eventsTimeStampCache[count - 1];
				endTime = m_eventsTimeStampCache[0];
			}
			else
			{
				startTime = m_eventsTimeStampCache[index + (count / 2)];
				endTime = m_eventsTimeStampCache[index - (count / 2)];
			}
		}

		private bool FillVisibleEventsBuffer(DateTime startTime, DateTime endTime)
		{
			var reader = m_reader;
			if (reader == null) return false;
			try
			{
				// Begin with a null callback followed at once by End makes this read synchronous.
				// includeBounds is true, so both edges of the window are included.
				var ar = reader.BeginReadEvents(startTime, endTime, BufferSize, true, Filters, null, null);
				m_visibleEventsBuffer = new List<IEventNotification>(reader.EndReadEvents(ar));
				return true;
			}
			catch (Exception ex)
			{
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                return false;
			}
		}

        private static IEventNotification FindEventInList(List<IEventNotification> eventsList, DateTime time)
        {
            // ConvertAll keeps the order, so the index found in the wrapped list addresses
            // eventsList directly.
            var find = HistoryDataListHelper.FindNearestPoint(eventsList.ConvertAll(item => new HistoryEvent(item)), time, false, out int index);

            return find == false ? null : eventsList[index];
        }

        /// <summary>
        /// Example with 500 buffered events: index 0 returns buffer[499], and index 503 looks up
        /// cache[3], then fetches the window around it if the current visible buffer does not
        /// contain it.
        /// </summary>
        public IEventNotification GetEvent(int index)
		{
			var count = Count;
			if (index >= count)
				return null;

			int bufCount;
			lock (m_lastEventsBuffer)
			{
				bufCount = m_lastEventsBuffer.Count;
				if (index < bufCount)
					return m_lastEventsBuffer[bufCount - 1 - index];
			}

			DateTime requestTime;
			DateTime start, end;
			lock (m_eventsTimeStampCache)
			{
				requestTime = m_eventsTimeStampCache[index - bufCount];

				// A hit in the current window avoids another read.
				var find = FindEventInList(m_visibleEventsBuffer, requestTime); 
				if (find != null)
					return find;

				GetNewIntervalForVisibleEventsBuffer(index - bufCount, out start, out end);
			}

			// The window is read outside the cache lock.
			if (FillVisibleEventsBuffer(start, end) == false) 
				return null;
			return FindEventInList(m_visibleEventsBuffer, requestTime);
		}
        #endregion

		#region Dispose
		/// <summary>
		/// The timer is disposed first so no new poll starts. After m_reader is null, the static
		/// helpers return at once or return empty lists.
		/// </summary>
		public void Dispose()
		{
			if (m_refreshTimer != null)
			{
				m_refreshTimer.Dispose();
				m_refreshTimer = null;
			}

			if (m_reader != null)
			{
				m_reader.Dispose();
				m_reader = null;
			}
		}
		#endregion

		#region Private Helper Methods
		private static void BeginReadEvents(IEventAsyncReader reader, DateTime startTime, DateTime endTime, 
			int count, bool includeBounds, IEventNotificationFilter[] filters, AsyncCallback callback, object state)
		{
			if (reader == null)
				return;
            try
            {
				reader.BeginReadEvents(startTime, endTime, count, includeBounds, filters, callback, state);
            }
            catch (Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

		/// <summary>
		/// Returns an empty list when the reader is null or the call fails, so callbacks continue
		/// with no events.
		/// </summary>
		private static List<IEventNotification> EndReadEvents(IEventAsyncReader reader, IAsyncResult ar)
		{
			var res = new List<IEventNotification>(0);
			if (reader == null)
				return res;
			try
			{
				res = new List<IEventNotification>(reader.EndReadEvents(ar));
			}
			catch (Exception ex)
			{
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            return res;
		}

		private void OnSourceFillEnd()
		{
			var handler = EndFill;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnSourceFillBegin()
		{
			var handler = BeginFill;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void AddCount(int delta)
		{
			int newCount;
			lock (m_sync)
			{
				// A zero delta raises no CountChanged.
				if (delta == 0) return;
				m_count += delta;
				newCount = m_count;
			}

			OnEventsCountChanged(newCount);
		}

		private void OnEventsCountChanged(int count)
		{
			var handler = CountChanged;
			if (handler != null) handler(this, new CountChangedEventArgs(count));
		}

		public void UpdateSource()
		{
			// The generation is bumped before anything is cleared, so reads already in flight
			// discard their results instead of filling the new, empty stores.
			m_generation++;
			Count = 0;
			lock (m_lastEventsBuffer)
				m_lastEventsBuffer = new CircleList<IEventNotification>(BufferSize);
			lock (m_eventsTimeStampCache)
				m_eventsTimeStampCache = new List<DateTime>();
			m_visibleEventsBuffer = new List<IEventNotification>();
			m_lastEventsBufferFilled = false;
			m_updateEventsOperation = false;
			FillLastEventsBuffer();
		}
		#endregion
	}
}
