/*
 * Wraps a TimeStampEventSourceCache and exposes paged reads of its event notifications plus their
 * total count. One constructor takes a ready cache as is. The others build the cache from a sync
 * reader and notification filters, set whether the newest events keep being updated, and call
 * StartUpdate before returning. The shorter overloads pass fixed defaults through to the full
 * constructor.
 */
namespace Ralvatix.SCADA.WebControl.Process.EventCache
{
    using Ralvatix.ObjectModel.AlarmService.GraphicalElement.EventCache;
    using Ralvatix.ObjectModel.AlarmServiceInterfaces;
    using Tools.Alarms;
    using System;
    using System.Collections.Generic;
    using Resources;
    using Tools.Logging;
    using Tools.Utilities;

    internal sealed class EventProtocolCache
    {
        #region Fields
        private readonly TimeStampEventSourceCache _cache;
        #endregion

        #region Ctor
        /// <summary>
        /// Uses the given cache without calling StartUpdate, so whoever created it decides whether
        /// it is already updating.
        /// </summary>
        public EventProtocolCache(TimeStampEventSourceCache cache)
        {
            Constraints.ParameterNotNull(cache, "cache");
            
            _cache = cache;
        }

        /// <summary>
        /// Uses a part size of 200, start and end times of DateTime.MaxValue and DateTime.MinValue,
        /// newest-event updating on and a capacity of 0.
        /// </summary>
        public EventProtocolCache(IEventSyncReader syncReader, IEventNotificationFilter[] notificationFilters)
            : this(syncReader, notificationFilters, 200, DateTime.MaxValue, DateTime.MinValue, true, 0)
        {
        }

        /// <summary>
        /// Same defaults as the two-argument overload, except that the caller chooses the part
        /// size.
        /// </summary>
        public EventProtocolCache(IEventSyncReader syncReader, IEventNotificationFilter[] notificationFilters, int partSize)
            : this(syncReader, notificationFilters, partSize, DateTime.MaxValue, DateTime.MinValue, true, 0)
        {
        }

        public EventProtocolCache(IEventSyncReader syncReader, IEventNotificationFilter[] notificationFilters, int partSize, DateTime startTime,
                           DateTime endTime, bool update, int capacity)
        {
            Constraints.ParameterNotNull(syncReader, "asyncReader");
            Constraints.ParameterNotNull(notificationFilters, "notificationFilters");

            // The filters array is handed to the cache as is, and the cache reads events through
            // syncReader in parts of partSize.
            _cache = new TimeStampEventSourceCache(syncReader, partSize, startTime, endTime, notificationFilters, capacity);
            _cache.IsUpdateNewest = update;
            // Updating starts inside the constructor, so the object is live as soon as it is
            // created.
            _cache.StartUpdate();
        }
        #endregion
        
        #region

        #region Public

        /// <summary>
        /// Passes the row window straight to the cache, so paging and bounds handling are entirely
        /// the cache's.
        /// </summary>
        public IList<IEventNotification> GetInterval(int startIndex, int requestRowsCount)
        {
            return _cache.GetInterval(startIndex, requestRowsCount);
        }

        public int GetCount()
        {
            return _cache.Count;
        }
        #endregion

        #endregion
    }
}
