/*
 * Supplies a window with alarm events by index without loading the whole history. It pulls readers
 * and dictionaries from an IAlarmManager, and a time stamps cache counts the matching events and
 * maps an index to a timestamp. Events are read in blocks into a visible buffer when an index is
 * requested. Open must run first, because the cache it creates backs Count, GetEvent, Freeze,
 * UnFreeze and UpdateSource. Changing the filters rebuilds the cache, while UnFreeze and
 * UpdateSource restart it with the same filters. The cache's count changes are re-raised as
 * CountChanged with this object as sender.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.Wrappers;

#endregion

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window
{
	internal sealed class WindowEventsSourceEx : IDisposable
	{
		public event EventHandler<CountChangedEventArgs> CountChanged;

		/// <summary>
		/// Passed with the requested index to the cache's GetInterval to choose the time range read
		/// into the visible buffer.
		/// </summary>
		private const int BufferSize = 500;		

		// members

		private readonly IAlarmManager m_manager;
		/// <summary>
		/// Only used when UseDateTimeNow is false; until EndDateTime is set it holds the
		/// construction time.
		/// </summary>
		private DateTime m_endDateTime = DateTime.UtcNow;
		private DateTime m_startDateTime = DateTime.MinValue;
		
		/// <summary>
		/// While true, the cache is started with no end time and EndDateTime reports the current
		/// UTC time on every read.
		/// </summary>
		private bool m_useDateTimeNow = true;		
		
		private List<IEventNotification> m_visibleEventsBuffer;
		
		private readonly List<IEventNotificationFilter> m_filters;
		
		private IEventAsyncReader m_reader;
		/// <summary>
		/// Created by Open or by a filter change; until then Count returns 0, and the methods that
		/// use the cache without a null check fail.
		/// </summary>
		private ITimeStampsCache m_timeStampsCache;
		

		//  constructor
		public WindowEventsSourceEx(IAlarmManager manager)
		{
			Constraints.ParameterNotNull(manager, "manager");
			m_manager = manager;			
			m_visibleEventsBuffer = new List<IEventNotification>();
			m_filters = new List<IEventNotificationFilter>();
		}

		// properties	



		public int Count
		{
			get
			{
				if (m_timeStampsCache == null)
					return 0;

				return m_timeStampsCache.Count;
			}
		}
		
		/// <summary>
		/// Returns a copy taken under the lock, so the cache and the reader get a snapshot that
		/// later filter changes do not alter.
		/// </summary>
		public IEventNotificationFilter[] Filters
		{
			get
			{
				lock (m_filters)
					return m_filters.ToArray();
			}
		}

		public DateTime StartDateTime
		{
			get
			{
				return m_startDateTime;
			}
			set
			{
				m_startDateTime = value;				
			}
		}
		
		public DateTime EndDateTime 
		{
			get
			{
				if (m_useDateTimeNow)
					return DateTime.UtcNow;
				else
					return m_endDateTime;
			}
			set
			{
				m_endDateTime = value;
			}
		}

		public bool UseDateTimeNow
		{
			get { return m_useDateTimeNow; }
			set { m_useDateTimeNow = value; }
		}
		
		// public methods	

		/// <summary>
		/// Opens reader for historical events 
		/// </summary>
		/// <param name="typesDictionary">Eventtype dictionary object</param>
		/// <param name="severityDictionary">Severity dictionary object</param>
		/// <param name="groupsDictionary">Groups dictionary object</param>
		/// <returns>True if success</returns>
		public bool Open(out ITypesDictionary typesDictionary, out ISeverityDictionary severityDictionary, out IGroupsDictionary groupsDictionary)
		{
			try
			{
				m_reader = CreateReader();

				typesDictionary = m_manager.TypesDictionary;
				severityDictionary = m_manager.SeverityDictionary;
				groupsDictionary = m_manager.GroupsDictionary;
			}
			catch (Exception exception)
			{
				AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exception);
				typesDictionary = null;
				severityDictionary = null;
				groupsDictionary = null;
				return false;
			}
			// The old cache is unsubscribed before it is stopped and disposed, so it can no longer
			// raise CountChanged through this object.
			if (m_timeStampsCache != null)
			{
				m_timeStampsCache.CountChanged -= new EventHandler<CountChangedEventArgs>(OnEventsCountChanged);
				m_timeStampsCache.EndUpdate();
				m_timeStampsCache.Dispose();
			}
			// The cache gets its own reader from CreateReader, separate from m_reader, which only
			// fills the visible buffer.
			m_timeStampsCache = CreateTimeStampsCache(Filters);

			m_timeStampsCache.BeginUpdate(StartDateTime, (UseDateTimeNow) ? (DateTime?)null : (DateTime?)EndDateTime);
			return true;
		}

		public bool Open(out ITypesDictionary typesDictionary, out ISeverityDictionary severityDictionary)
		{
			try
			{
				m_reader = CreateReader();

				typesDictionary = m_manager.TypesDictionary;
				severityDictionary = m_manager.SeverityDictionary;
			}
			catch (Exception exception)
			{
				AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exception);
				typesDictionary = null;
				severityDictionary = null;
				return false;
			}
			if (m_timeStampsCache != null)
			{
				m_timeStampsCache.CountChanged -= new EventHandler<CountChangedEventArgs>(OnEventsCountChanged);
				m_timeStampsCache.EndUpdate();
				m_timeStampsCache.Dispose();
			}
			m_timeStampsCache = CreateTimeStampsCache(Filters);

			m_timeStampsCache.BeginUpdate(StartDateTime, (UseDateTimeNow) ? (DateTime?)null : (DateTime?)EndDateTime);
			return true;
		}

		/// <summary>
		/// Freeze events source and unsubcribes for any notification from reader
		/// </summary>
		public void Freeze()
		{
			// Stops the cache's updating and keeps the current count; it throws if Open has not
			// created a cache.
			m_timeStampsCache.EndUpdate();
		}

		/// <summary>
		/// UnFreeze events source and subscribes for new notifications from reader
		/// </summary>
		public void UnFreeze()
		{
			UpdateSourceInternal(false);
		}

		/// <summary>
		/// Adds event filter to filters list
		/// </summary>
		/// <param name="filter">Event filter object</param>
		public void AddFilter(IEventNotificationFilter filter)
		{
			lock (m_filters)
				m_filters.Add(filter);

			// Rebuilding the cache is needed because the existing one counts events under the old
			// filter set.
			UpdateSourceInternal(true);
		}


		public void AddRangeFilters(IEventNotificationFilter[] filters)
		{
			lock (m_filters)
				m_filters.AddRange(filters);

			UpdateSourceInternal(true);
		}

		/// <summary>
		/// Removes event filter from filters list
		/// </summary>
		/// <param name="filter">Event filter object to remove</param>
		public void RemoveFilter(IEventNotificationFilter filter)
		{
			bool isRemoved;
			lock (m_filters)
				isRemoved = m_filters.Remove(filter);

			// Removing a filter that is not in the list leaves the cache untouched.
			if (isRemoved)
				UpdateSourceInternal(true);
		}

		/// <summary>
		/// Resets all filters
		/// </summary>
		public void ResetFilters()
		{
			ResetFilters(true);
		}

		/// <summary>
		/// Resets all filters
		/// </summary>
		public void ResetFilters(bool update)
		{
			bool isFilterChanged = false;

			lock (m_filters)
			{
				if (m_filters.Count > 0)
				{
					m_filters.Clear();
					isFilterChanged = true;
				}
			}
			
			// With update false the list is cleared but the current cache keeps counting with the
			// old filters until the next rebuild.
			if (isFilterChanged && update)
				UpdateSourceInternal(true);
		}
	
		/// <summary>
		/// Gets event by specified index
		/// </summary>
		/// <param name="index">Event index in history</param>				
		/// <returns>Event by index</returns>
		public IEventNotification GetEvent(int index)
		{
			// The visible buffer is checked first, so indexes near recently read ones need no new
			// read.
			DateTime timeStamp = m_timeStampsCache.GetTimeStamp(index);

			IEventNotification eventObj = FindEventInList(m_visibleEventsBuffer, timeStamp);
			if (eventObj != null)
				return eventObj;

			DateTime startTime;
			DateTime endTime;
			// On a miss, the cache converts the index and BufferSize into a time range, and that
			// block replaces the buffer.
			m_timeStampsCache.GetInterval(index, BufferSize, out startTime, out endTime);

			if (FillVisibleEventsBuffer(startTime, endTime))
			{
				eventObj = FindEventInList(m_visibleEventsBuffer, timeStamp);
				if (eventObj != null)
					return eventObj;
			}
			// Null when the read fails or the timestamp is still not found in the newly read
			// block.
			return null;
		}

		/// <summary>
		/// Updates all events source
		/// </summary>
		public void UpdateSource()
		{
			UpdateSourceInternal(false);
		}

		/// <summary>
		/// Disposes window events source object
		/// </summary>
		public void Dispose()
		{
			// Fields are set to null, so a second Dispose does nothing.
			if (m_timeStampsCache != null)
			{
				m_timeStampsCache.Dispose();
				m_timeStampsCache = null;
			}
			if (m_reader != null)
			{
				m_reader.Dispose();
				m_reader = null;
			}
		}

		// private methods

		/// <summary>
		/// Updates all event source data
		/// </summary>
		/// <param name="isFiltersChanged">Is filter changed</param>
		private void UpdateSourceInternal(bool isFiltersChanged)
		{
			// A filter change needs a new cache built with the current filters; otherwise the
			// existing cache is cleared and restarted, which requires Open to have run.
			if (isFiltersChanged)
			{
				if (m_timeStampsCache != null)
				{
					m_timeStampsCache.CountChanged -= new EventHandler<CountChangedEventArgs>(OnEventsCountChanged);
					m_timeStampsCache.EndUpdate();
					m_timeStampsCache.Dispose();
				}
				m_timeStampsCache = CreateTimeStampsCache(Filters);
			}
			else
			{
				m_timeStampsCache.Clear();
			}

			{
				// A null end time makes the cache follow new events; a fixed EndDateTime bounds
				// the range.
				m_timeStampsCache.BeginUpdate(StartDateTime, (UseDateTimeNow) ? (DateTime?)null : (DateTime?)EndDateTime);
			}

			// The buffer is dropped because it was read under the old range or filters and could
			// hold events that no longer belong.
			m_visibleEventsBuffer = new List<IEventNotification>();
		}
		/// <summary>
		/// Fills visible events buffer
		/// </summary>
		private bool FillVisibleEventsBuffer(DateTime startTime, DateTime endTime)
		{
			// The local copy makes the null check and the read use the same reader even if Dispose
			// clears the field meanwhile.
			IEventAsyncReader reader = m_reader;
			if (reader == null)
				return false;

			try
			{
				// EndReadEvents is called right away, so this blocks until the read completes.
				IAsyncResult asyncResult = reader.BeginReadEvents(startTime, endTime, 0, true, Filters, null, null);

				m_visibleEventsBuffer = new List<IEventNotification>(reader.EndReadEvents(asyncResult));

				// Sorted by TimeStamp so the nearest-point search in FindEventInList works on
				// ascending times.
				m_visibleEventsBuffer.Sort(delegate(IEventNotification item1, IEventNotification item2)
				{
					return DateTime.Compare(item1.TimeStamp, item2.TimeStamp);
				});

				return true;
			}
			catch (Exception exception)
			{
				// On failure the previous buffer contents stay in place and GetEvent returns null.
				AlarmServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exception);
				return false;
			}
		}
		/// <summary>
		/// Finds event in list by time
		/// </summary>
		private static IEventNotification FindEventInList(List<IEventNotification> eventsList, DateTime time)
		{
			int index;
			
			// ConvertAll keeps the element order, so the index found in the HistoryEvent list also
			// points at the matching event in eventsList.
			if (eventsList.ConvertAll<HistoryEvent>(delegate(IEventNotification item) { return new HistoryEvent(item); }).FindNearestPoint(time, false, out index))
				return eventsList[index];

			return null;
		}

		// construction / dereferencing
		private IEventAsyncReader CreateReader()
		{
			// A manager without an async reader gets its sync reader wrapped so the rest of the
			// class can use one reader interface.
			return m_manager.GetEventAsyncReader() ?? new AsyncReaderWrapper(m_manager.GetEventSyncReader());			
		}

		private void OnEventsCountChanged(object sender, CountChangedEventArgs args)
		{
			// The handler is copied once so an unsubscribe between the null check and the call
			// cannot leave a null delegate.
			var handler = CountChanged;

			if (handler == null)
				return;

			handler(this, args);
		}

		private ITimeStampsCache CreateTimeStampsCache(IEventNotificationFilter[] filters)
		{
			// Subscribing here ensures every cache created through this method reports count
			// changes, and each cache is unsubscribed before it is replaced.
			var timeStampCache = new SimpleEventsTimeStampsCacheEx(CreateReader(), filters);
			timeStampCache.CountChanged += OnEventsCountChanged;

			return timeStampCache;
		}

	}



}
