/*
 * Keeps a list of event time stamps read in parts from an IEventSyncReader, so that a paged view
 * can fetch full events for a row range starting at the time stamp cached for its first row.
 * StartUpdate marks loading as in progress and starts an EventCacheDispatcher built on this
 * instance. Batches enter the cache through AddEventTimeStampsToEnd or AddEventsToBegin, and
 * UpdateComplete is raised when a batch is empty or short, or when an appended full batch pushes
 * the cache past Capacity. Every list change and every reader call runs under the Sync lock.
 * Changing filters or the interval stops the update, clears the cache and starts it again.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventCache
{
	/// <summary>
	/// Cache of event time stamps read from an IEventSyncReader
	/// </summary>
	public sealed class TimeStampEventSourceCache
	{
		/// <summary>
		/// Guards the time stamp list and serializes reader calls, so a page read never overlaps a
		/// batch being added.
		/// </summary>
		private readonly object Sync = new object();
		/// <summary>
		/// Row index in a page request maps directly to an index in this list.
		/// </summary>
		private readonly System.Collections.Generic.List<DateTime> m_eventsTimeStampCache;
		private readonly IEventSyncReader m_reader;
		private DateTime m_startTime;
		private DateTime m_endTime;
		private bool m_stopUpdate;
		private bool m_isUpdateProgress;
		private IEventNotificationFilter[] m_filters;
		private readonly EventCacheDispatcher _updater;

		public TimeStampEventSourceCache(IEventSyncReader reader, int updatePartSize)
		{
			Constraints.ParameterNotNull(reader, "reader");
			// Part size has a floor of 100; for example, 20 becomes 100, while 500 stays 500.
			PartSize = updatePartSize < 100 ? 100 : updatePartSize;
			m_reader = reader;
			m_eventsTimeStampCache = new System.Collections.Generic.List<DateTime>();
			m_filters = new IEventNotificationFilter[0];
			_updater = new EventCacheDispatcher(this);
		}

		public TimeStampEventSourceCache(IEventSyncReader reader, int updatePartSize, DateTime startTime, DateTime endTime,
			IEventNotificationFilter[] filters, int capacity)
			: this(reader, updatePartSize)
		{
			Constraints.ParameterNotNull(filters, "filters");
			Capacity = capacity;
			SetStartTime(startTime);
			SetEndTime(endTime);
			m_filters = filters;
		}

		public int Count
		{
			get { lock(Sync) return m_eventsTimeStampCache.Count; }
		}

		public bool IsUpdateProgress
		{
			get { return m_isUpdateProgress; }
		}

		public int PartSize { get; private set; }

		public bool IsUpdateNewest { get; set; }

		public int Capacity { get; set; }

		public DateTime StartTime
		{
			get { return m_startTime; }
		}

		public DateTime EndTime
		{
			get { return m_endTime; }
		}

		public bool IsStopUpdate
		{
			get { return m_stopUpdate; }
		}

		/// <summary>
		/// Return collection from startIndex to count rows
		/// if some rows is not loaded in cache then get it from store
		/// </summary>
		/// <param name="startIndex"></param>
		/// <param name="requestRowsCount"></param>
		/// <returns></returns>
		public System.Collections.Generic.IList<IEventNotification> GetInterval(int startIndex, int requestRowsCount)
		{
			Constraints.CheckBounds(startIndex, 0, startIndex + requestRowsCount, "startIndex");
			Constraints.CheckBounds(startIndex, 0, Count, "startIndex");
            System.Collections.Generic.IList<IEventNotification> eventNotifications;
			// Rows available from startIndex, capped by the request; for example, with Count 250,
			// startIndex 200 and a request of 100, 50 rows are read starting at the time stamp
			// cached at index 200.
			int count = Math.Min(Count - startIndex, requestRowsCount);
			// Nothing is cached at this position yet but loading is still running, so the full
			// request is read directly from StartTime.
			if (count == 0 && m_isUpdateProgress) {
				eventNotifications = TryGetEvents(requestRowsCount);
			}
			else if (startIndex < Count)
				eventNotifications = SyncReadBlock(m_eventsTimeStampCache[startIndex].ToUniversalTime(), DateTime.MinValue, count);
			else if (Count == 0)
				eventNotifications = SyncReadBlock(StartTime.ToUniversalTime(), DateTime.MinValue, count);
			else
				// Loading has ended and the page starts past the last cached row: no rows there.
				eventNotifications = new System.Collections.Generic.List<IEventNotification>(0);
			return eventNotifications;
		}

		public void StartUpdate()
		{
			m_isUpdateProgress = true;
			_updater.Start();
		}

		public void StopUpdate()
		{
			m_stopUpdate = true;
			_updater.Stop();
		}

		public void SetFilters(IEventNotificationFilter[] filters)
		{
			StopUpdate();
			Clear();
			m_filters = filters;
			StartUpdate();
		}

		public void SetInterval(DateTime startTime, DateTime endTime)
		{
			// The interval runs backward in time: the start time is the later bound, so start
			// 12:00 and end 11:00 is accepted and the reverse throws.
			if (endTime > startTime)
				throw new ArgumentException("StartTime must great than EndTime");
			StopUpdate();
			Clear();

			SetStartTime(startTime);
			SetEndTime(endTime);

			StartUpdate();
		}

		public void Clear()
		{
			lock (Sync) m_eventsTimeStampCache.Clear();
		}

		private System.Collections.Generic.IList<IEventNotification> TryGetEvents(int requestRowsCount)
		{
			return SyncReadBlock(StartTime, DateTime.MinValue, requestRowsCount);
		}

		/// <summary>
		/// Add events timestamps to cache snd then check Capacity parameter
		/// </summary>
		/// <param name="timeStamps"></param>
		internal void AddEventTimeStampsToEnd(System.Collections.Generic.IEnumerable<DateTime> timeStamps)
		{
			lock (Sync)
			{
				// The batch is enumerated again below, once for AddRange.
				int count = timeStamps.Count();
				if (count == 0)
				{	OnUpdateComplete();
					return;
				}
				// A batch shorter than PartSize is taken as the last one, so loading is complete
				// after it is stored.
				if (count < PartSize)
				{
					m_eventsTimeStampCache.AddRange(timeStamps);
					CropCache();
					OnUpdateComplete();
					return;
				}
				// A full batch means more may follow, so completion is signalled only if Capacity
				// is now exceeded; for example, with PartSize 100 and Capacity 250, the third full
				// batch brings 300 entries, which are cropped to 250 before UpdateComplete is
				// raised.
				m_eventsTimeStampCache.AddRange(timeStamps);
				if (Capacity != 0 && m_eventsTimeStampCache.Count > Capacity)
				{	CropCache();
					OnUpdateComplete();
				}
			}
		}
		/// <summary>
		/// Insert events timestamps on top of cache snd then check Capacity parameter
		/// </summary>
		/// <param name="timeStamps"></param>
		internal void AddEventsToBegin(System.Collections.Generic.IEnumerable<DateTime> timeStamps)
		{
			lock (Sync)
			{
				// Front insertion can push the list past Capacity, in which case the entries at
				// the tail are dropped.
				m_eventsTimeStampCache.InsertRange(0, timeStamps);
				CropCache();
			}
		}

		/// <summary>
		/// Read data form store
		/// </summary>
		/// <param name="startTime"></param>
		/// <param name="endTime"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		internal System.Collections.Generic.IList<IEventNotification> SyncReadBlock(DateTime startTime, DateTime endTime, int count)
		{
			lock(Sync)
			{
				try
				{
					// Holding the lock across the reader call keeps m_filters and the list stable
					// for the whole read.
					return m_reader.ReadEvents(startTime, endTime, count, false, m_filters);
				}
				catch (Exception e)
				{
					// Failures are logged and turned into an empty result, so callers get no rows
					// rather than an exception.
					AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, e);
					return new System.Collections.Generic.List<IEventNotification>(0);
				}
			}
		}

		/// <summary>
		/// Read data form store
		/// </summary>
		/// <param name="startTime"></param>
		/// <param name="endTime"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public System.Collections.Generic.IList<DateTime> SyncReadTimeStampsBlock(DateTime startTime, DateTime endTime, int count)
		{
			lock (Sync)
			{
				try
				{
					return m_reader.ReadEventTimeStamps(startTime, endTime, count, false, m_filters);
				}
				catch (Exception e)
				{
					AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, e);
					return new System.Collections.Generic.List<DateTime>(0);
				}
			}
		}

		private void CropCache()
		{
			// Capacity 0 means no limit; otherwise everything from index Capacity on is removed
			// and the front entries are kept.
			if (Capacity != 0 && m_eventsTimeStampCache.Count > Capacity)
				m_eventsTimeStampCache.RemoveRange(Capacity, m_eventsTimeStampCache.Count - Capacity);
		}

		private void OnUpdateComplete()
		{
			m_isUpdateProgress = false;
			EventUtilities.Raise(UpdateComplete, this);
		}

		internal void SetStartTime(DateTime? startTime)
		{
			// A missing start time means now, in UTC; given values are converted to UTC.
			m_startTime = startTime.HasValue ? startTime.Value.ToUniversalTime() : DateTime.UtcNow;
		}

		private void SetEndTime(DateTime? endTime)
		{
			// A missing end time means DateTime.MinValue, which leaves no lower bound on the read.
			m_endTime = endTime.HasValue ? endTime.Value.ToUniversalTime() : DateTime.MinValue;
		}

		internal DateTime EndPointTime
		{
			get
			{
				// The last cached time stamp is the point reached so far; with an empty cache,
				// reading starts from StartTime.
				if (Count > 0)
					return m_eventsTimeStampCache[m_eventsTimeStampCache.Count - 1];
				return StartTime;
			}
		}


		/// <summary>
		/// Raised through EventUtilities.Raise with this cache as sender, after IsUpdateProgress
		/// has been cleared.
		/// </summary>
		public System.EventHandler UpdateComplete;
	}
}
