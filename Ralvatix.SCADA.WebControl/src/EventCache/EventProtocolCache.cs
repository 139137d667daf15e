/*
 * Wraps a TimeStampEventSourceCache so callers can page through event notifications by row index
 * and read their total count. The cache is either wrapped as given or built from a sync reader and
 * notification filters, then configured and started at once. The shorter constructors pass a part
 * size of 200 (unless given), DateTime.MaxValue as start, DateTime.MinValue as end,
 * newest-updating on and capacity 0.
 */
using Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventCache;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.EventCache
{
	internal sealed class EventProtocolCache
	{
		private readonly TimeStampEventSourceCache _cache;

		public EventProtocolCache(TimeStampEventSourceCache cache)
		{
			Constraints.ParameterNotNull(cache, "cache");
			_cache = cache;
		}

		public EventProtocolCache(IEventSyncReader syncReader, IEventNotificationFilter[] notificationFilters)
			: this(syncReader, notificationFilters, 200, DateTime.MaxValue, DateTime.MinValue, true, 0)
		{ }

		public EventProtocolCache(IEventSyncReader syncReader, IEventNotificationFilter[] notificationFilters, int partSize)
			: this(syncReader, notificationFilters, partSize, DateTime.MaxValue, DateTime.MinValue, true, 0)
		{ }

		public EventProtocolCache(IEventSyncReader syncReader, IEventNotificationFilter[] notificationFilters, int partSize, System.DateTime startTime, System.DateTime endTime, bool update, int capacity)
		{
			Constraints.ParameterNotNull(syncReader, "asyncReader");
			Constraints.ParameterNotNull(notificationFilters, "notificationFilters");

			_cache = new TimeStampEventSourceCache(syncReader, partSize, startTime, endTime, notificationFilters, capacity);

			// The flag is assigned before StartUpdate runs, so the cache begins updating with the
			// chosen setting already in place.
			_cache.IsUpdateNewest = update;

			_cache.StartUpdate();
		}

		/// <summary>
		/// Passes the row window straight through; the bounds handling for startIndex and
		/// requestRowsCount belongs to the cache.
		/// </summary>
		public IList<IEventNotification> GetInterval(int startIndex, int requestRowsCount)
		{
			return _cache.GetInterval(startIndex, requestRowsCount);
		}

		public int GetCount()
		{
			return _cache.Count;
		}
	}
}
