/*
 * Keeps events as a queue trend stream in a stream of a stream service, and caps the number of
 * stored events at Capacity.
 */
using System;
using System.ComponentModel.Design;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage.QueueTrendStream;

namespace Ralvatix.ObjectModel.AlarmService.EventStorage
{
    /// <summary>
    /// Events store over a stream service (an EventsCompoundStorage file): fixed-size records
    /// written by EventBinaryFormatter, at most Capacity events kept.
    /// </summary>
    internal sealed class EventsHistoryDataStorage : HistoryDataStreamStorage<HistoryEvent>, ITrendStreamConstraintsFactory<HistoryEvent>
    {
        public EventsHistoryDataStorage(string streamId, IStreamService storage, int capacity)
            : base(streamId, storage)
        {
            Capacity = capacity;
        }

        public int Capacity { get; set; }

        protected override ITrendStream<HistoryEvent> OpenTrendStream(string streamId)
        {
            // The container is how the queue stream finds its stream service and its constraints
            // factory. Registering this object makes the stream call Create back with itself.
            var services = new ServiceContainer();
            services.AddService(typeof(IStreamService), StreamService);
            services.AddService(typeof(ITrendStreamConstraintsFactory<HistoryEvent>), this);
            return new QueueTrendStream<HistoryEvent>(streamId, new EventsQueueHeader(), new EventBinaryFormatter(), services);
        }

        public QueueTrendStreamConstraints<HistoryEvent> Create(ITrendStream<HistoryEvent> trendStream)
        {
            // The cast holds only for streams made by OpenTrendStream. Capacity is passed by value
            // here, so a later change to it does not reach constraints already made. The size
            // function returns the values count unchanged and ignores the entry size.
            return new TrendStreamDepthAndCapacityConstraints<HistoryEvent>((QueueTrendStream<HistoryEvent>)trendStream,
                Capacity, TimeSpan.Zero, null, AlarmServiceLog.Trace, (entrySize, valuesCount) => valuesCount);
        }
    }
}
