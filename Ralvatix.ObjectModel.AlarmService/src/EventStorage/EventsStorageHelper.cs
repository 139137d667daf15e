/*
 * Collects the events from a history reader that pass the given filters, reading the interval in
 * parts of a fixed size, and can return just their time stamps.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;

namespace Ralvatix.ObjectModel.AlarmService.EventStorage
{
    /// <summary>
    /// Reads stored events through filters, part by part, until the requested count is found or
    /// the interval is read through (start after end reads backwards).
    /// </summary>
    internal sealed class EventsStorageHelper
    {
        public IList<HistoryEvent> ReadFilteredEvents(IHDASyncRead<HistoryEvent> reader, DateTime startTime, DateTime endTime,
            int count, bool includeBounds, IEventNotificationFilter[] filters, int partSize)
        {
            var result = new List<HistoryEvent>();
            DateTime partStart = startTime;
            bool bounds = includeBounds;
            // A count of zero or less means no limit: reading goes on until a part comes back
            // short.
            while (count <= 0 || result.Count < count)
            {
                IList<HistoryEvent> part = reader.ReadRaw(partStart, endTime, partSize, bounds);
                foreach (HistoryEvent item in part)
                {
                    if (EventsListFilterHelper.Passes(item.ToEventNotification(), filters))
                    {
                        result.Add(item);
                        // This break leaves only the foreach. The while condition then fails,
                        // because result.Count equals count.
                        if (count > 0 && result.Count == count) break;
                    }
                }
                // A part with fewer than partSize items means the reader has nothing more in the
                // interval. For example, with count 10 and partSize 100, a first part of 100 items
                // with 4 matches leads to a second read; if that read gives 60 items, reading
                // stops after them with whatever matched.
                if (part.Count < partSize) break;
                // The next part starts at the last item's time stamp, and bounds are turned off
                // for every part after the first.
                partStart = part[part.Count - 1].TimeStamp;
                bounds = false;
            }
            return result;
        }

        public IEnumerable<DateTime> ReadFilteredEventTimeStamps(IHDASyncRead<HistoryEvent> reader, DateTime startTime, DateTime endTime,
            int count, bool includeBounds, IEventNotificationFilter[] filters, int partSize)
        {
            // The events are read in full first, and only their time stamps are returned.
            return new List<HistoryEvent>(ReadFilteredEvents(reader, startTime, endTime, count, includeBounds, filters, partSize))
                .ConvertAll(item => item.TimeStamp);
        }
    }
}
