/*
 * Keeps the alarm event history: it takes event notifications from the model, writes them into a
 * main trend and, when one is configured, into a reserve trend, and reads them back synchronously
 * or asynchronously with optional filtering. Each trend writes through a TrendStorageQueueGateway
 * that joins its own storage with its own task queue. Registration gives each event a timestamp
 * later than the previous one, using m_lastEventTimestamp under a lock; the constructors seed that
 * timestamp from the stored history. Flush checks free disk space for each storage before flushing
 * it, and registers an event only when the no-space state changes. Dispose nulls the trend fields,
 * so any later call finds a null trend and returns early, returns false or throws
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Ralvatix.ObjectModel.AlarmService.EventStorage;
using Ralvatix.ObjectModel.AlarmService.Helpers;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools.Alarms;
using EventType = Ralvatix.Tools.Alarms.EventType;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.Tools.HistoryDataStorage.OPCHDA;
using Ralvatix.Tools.HistoryDataStorage.TrendProcessing;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Serves both as event registrator and as sync and async reader. Every public method copies
    /// m_eventsTrend into a local first and works only on that copy, so a concurrent Dispose that
    /// nulls the field cannot null it mid-call.
    /// </summary>
    internal sealed class EventHistorySourceRuntime : IEventRegistrator, IDisposable, IEventSyncReader, IEventAsyncReader
    {
        /// <summary>
        /// The four flags hold the no-free-space state of each storage for the current and the
        /// previous Flush. Flush compares them so it reports only transitions, not every pass while
        /// space is short.
        /// </summary>
        private bool _flCurrentNoFreeSpaceForMainStorage = false;
        private bool _flOldNoFreeSpaceForMainStorage = false;
        private bool _flOldNoFreeSpaceForReservedStorage = false;
        private bool _flCurrentNoFreeSpaceForReservedStorage = false;

        /// <summary>
        /// The main storage, queue and trend are always created; the reserve ones are set only by
        /// the four-argument constructor and otherwise stay null.
        /// </summary>
        IHistoryDataStorage<HistoryEvent> m_storage;
        private IHistoryDataStorage<HistoryEvent> m_reserveStorage;
        HistoryDataTrend<HistoryEvent> m_eventsTrend;
        private HistoryDataTrend<HistoryEvent> m_reserveEventsTrend;
        private readonly AlarmManager m_manager;

        TrendStorageTasksQueue m_tasksQueue;
        private TrendStorageTasksQueue m_reserveTasksQueue;

        /// <summary>
        /// Default chunk size for filtered reads. The async and sync event readers replace it
        /// according to MaxEventsCount, while the sync timestamp reader always uses it as is.
        /// </summary>
        private const int FilteredPartSize = 10000;
        /// <summary>
        /// Timestamp of the last registered event, kept strictly increasing by RegisterEvent.
        /// MinValue means no event has been seen yet.
        /// </summary>
        DateTime m_lastEventTimestamp;
        /// <summary>
        /// Guards m_lastEventTimestamp and the appends, so the timestamp adjustment and the writes
        /// happen as one step.
        /// </summary>
        readonly object sync;

        /// <summary>
        /// Tears down the main set and then the reserve set, each in the order trend, queue,
        /// storage.
        /// </summary>
        public void Dispose()
        {
            // Interlocked.Exchange takes the trend and nulls the field atomically. Only one caller
            // gets a non-null reference to dispose, and readers that start after this see null.
            HistoryDataTrend<HistoryEvent> tempEventsTrend = Interlocked.Exchange(ref m_eventsTrend, null);
            if (tempEventsTrend != null) tempEventsTrend.Dispose();

            // Storage and queue are disposed after the trend, since the trend writes through them;
            // the queue first, so the writes still queued reach the open storage.
            if (m_tasksQueue != null) m_tasksQueue.Dispose();
            if (m_storage != null) m_storage.Dispose();
            m_eventsTrend = null;
            m_storage = null;
            m_tasksQueue = null;

            HistoryDataTrend<HistoryEvent> tempReserveEventsTrend = Interlocked.Exchange(ref m_reserveEventsTrend, null);
            if (tempReserveEventsTrend != null) tempReserveEventsTrend.Dispose();

            if (m_reserveTasksQueue != null) m_reserveTasksQueue.Dispose();
            if (m_reserveStorage != null) m_reserveStorage.Dispose();
            m_reserveEventsTrend = null;
            m_reserveStorage = null;
            m_reserveTasksQueue = null;
        }
      
        /// <summary>
        /// Builds a simple event without an explicit group. Group 4 is assigned only when the
        /// manager's groups dictionary is non-empty, contains key 4 and that group's event type is
        /// Simple. Otherwise EventGroup is left unset.
        /// </summary>
        public void RegisterSimpleEvent(
            string source,
            DateTime time,
            int eventCategory,
            int severity,
            string message)
        {
            int groupId = 0;
            if (m_manager.GroupsDictionary != null && m_manager.GroupsDictionary.Count > 0)
            {
                IGroupsDictionary dictionary = m_manager.GroupsDictionary;
                if (dictionary.EventGroups.ContainsKey(4) == true && (EventType)dictionary.EventGroups[4].EventType == EventType.Simple)
                {
                    groupId = 4;
                }
            }

            EventNotification ntf = new EventNotification
            {
                EventType = EventType.Simple,
                SourceID = source,
                TimeStamp = time,
                EventCategory = eventCategory,
                Severity = severity,
                Message = message
            };
            // groupId stays 0 unless both checks above passed, so EventGroup is only set when
            // group 4 qualifies.
            if (groupId > 0) ntf.EventGroup = groupId;

            RegisterEvent(ntf);
        }

        /// <summary>
        /// Same as the overload above, except the caller's groupId is always copied into the
        /// notification without any check against the dictionary.
        /// </summary>
        public void RegisterSimpleEvent(
          string source,
          DateTime time,
          int eventCategory,
          int severity,
          int groupId,
          string message)
        {
            EventNotification ntf = new EventNotification
            {
                EventType = EventType.Simple,
                SourceID = source,
                TimeStamp = time,
                EventCategory = eventCategory,
                Severity = severity,
                EventGroup = groupId,
                Message = message
            };
            RegisterEvent(ntf);
        }

        /// <summary>
        /// Tracking events carry ActorID and no EventGroup.
        /// </summary>
        public void RegisterTrackingEvent(
            string source,
            DateTime time,
            int eventCategory,
            int severity,
            string message,
            string actorID)
        {
            EventNotification ntf = new EventNotification
            {
                EventType = EventType.Tracking,
                SourceID = source,
                TimeStamp = time,
                EventCategory = eventCategory,
                Severity = severity,
                Message = message,
                ActorID = actorID
            };
            RegisterEvent(ntf);
        }

        /// <summary>
        /// Copies every condition field into a new notification and passes it to RegisterEvent,
        /// which may still move TimeStamp forward to keep it unique.
        /// </summary>
        public void RegisterConditionEvent(
            string source,
            DateTime time,
            int eventCategory,
            int severity,
            int groupId,
            string message,
            string conditionName,
            string subConditionName,
            ChangeMask changeMask,
            NewState newState,
            int quality,
            bool ackRequired,
            DateTime activeTime,
            int cookie,
            string actorID)
        {
            EventNotification ntf = new EventNotification
            {
                EventType = EventType.Condition,
                SourceID = source,
                TimeStamp = time,
                EventCategory = eventCategory,
                Severity = severity,
                EventGroup = groupId,
                Message = message,
                ConditionName = conditionName,
                SubConditionName = subConditionName,
                ChangeMask = changeMask,
                NewState = newState,
                Quality = quality,
                AckRequired = ackRequired,
                ActiveTime = activeTime,
                Cookie = cookie,
                ActorID = actorID
            };
            RegisterEvent(ntf);
        }

        /// <summary>
        /// Appends one event to the main trend and, if present, to the reserve trend. A null
        /// argument fails the CheckNotNull precondition, and after Dispose the call silently does
        /// nothing.
        /// </summary>
        public void RegisterEvent(IEventNotification eventNotification)
        {
            Constraints.CheckNotNull(eventNotification, "eventNotification");
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
                return;

            // The reserve trend is read before the lock. If it is null, only the main trend
            // receives the event.
            var tempReserveEventsTrend = m_reserveEventsTrend;
            //метод будет вызываться прямо из модели, поэтому время должно быть уникальным
            lock (sync)
            {
                // Any timestamp not later than the last one is moved to one tick after it.
                // Example: last is 12:00:00.0000000 and two events both arrive stamped
                // 12:00:00.0000000; the first becomes 12:00:00.0000001 and the second
                // 12:00:00.0000002. An older timestamp is also pushed forward this way.
                if(eventNotification.TimeStamp<=m_lastEventTimestamp)
                    eventNotification.TimeStamp = m_lastEventTimestamp.AddTicks(1);

                // Updated before the write is attempted, so even a failed append advances the last
                // timestamp.
                m_lastEventTimestamp = eventNotification.TimeStamp;
                
                try
                {
                    // One HistoryEvent instance is built and passed to both trends.
                    var histEvent = new HistoryEvent(eventNotification);
                    tempEventsTrend.Append(histEvent);
                    if (tempReserveEventsTrend!=null)
                    {
                        tempReserveEventsTrend.Append(histEvent);
                    }
                }
                catch (IOException e)
                {
                    m_manager.RaiseEventsIOError(e, DataAccessAction.Write);
                    IOErrorPublisher.Publish(this, e);
                }
                catch (Exception ex)
                {
                    m_manager.RaiseEventsIOError(ex, DataAccessAction.Write);
                    AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
            }
        }

        /// <summary>
        /// Inserts a batch directly. Unlike RegisterEvent, it takes no lock, does not adjust
        /// timestamps and does not update m_lastEventTimestamp.
        /// </summary>
        public void InsertEvents(IEventNotification[] eventNotifications)
        {
            Constraints.CheckNotNull(eventNotifications, "eventNotification");

            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
                return;

            var tempReserveEventsTrend = m_reserveEventsTrend;

            try
            {
                // Each trend gets its own list of HistoryEvent objects converted from the same
                // notifications. If the main insert throws, the reserve insert is skipped.
                tempEventsTrend.InsertRange(new List<IEventNotification>(eventNotifications).ConvertAll(
                    item => new HistoryEvent(item)));
                if (tempReserveEventsTrend != null)
                {
                    tempReserveEventsTrend.InsertRange(new List<IEventNotification>(eventNotifications).ConvertAll(
                    item => new HistoryEvent(item)));
                }
            }
            catch (IOException e)
            {
                m_manager.RaiseEventsIOError(e, DataAccessAction.Write);
                IOErrorPublisher.Publish(this, e);
            }
            catch (Exception ex)
            {
                m_manager.RaiseEventsIOError(ex, DataAccessAction.Write);
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        /// <summary>
        /// Reads events between startTime and endTime, up to count. With active filters it reads in
        /// chunks through EventsStorageHelper; without them it reads raw. After Dispose it throws.
        /// Read errors are reported and yield an empty array, so callers cannot tell a failure
        /// apart from no data.
        /// </summary>
        public IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
        {
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
            {
                throw new ObjectDisposedException("EventHistorySourceRuntime");
            }

            IList<HistoryEvent> historyEvents;
            try
            {
                if (filters != null && EventsListFilterHelper.IsFiltered(filters))
                {
                    // Chunk size follows MaxEventsCount: under 1000 it is 100, 1000–99999 gives
                    // 10000, 100000–999999 gives 25000, and 1000000 or more gives 50000. Example:
                    // MaxEventsCount 250000 reads filtered events 25000 at a time.
                    int filteredPartSize = FilteredPartSize;
                    int historyEventsCountVisible = m_manager.EventsHistorySettings.MaxEventsCount;
                    if (historyEventsCountVisible < 1000) filteredPartSize = 100;
                    if (historyEventsCountVisible >= 1000 && historyEventsCountVisible < 100000) filteredPartSize = FilteredPartSize;
                    if (historyEventsCountVisible >= 100000 && historyEventsCountVisible < 1000000) filteredPartSize = 25000;
                    if (historyEventsCountVisible >= 1000000) filteredPartSize = 50000;
                    EventsStorageHelper helper = new EventsStorageHelper();
                    historyEvents = helper.ReadFilteredEvents(tempEventsTrend, startTime, endTime, count,
                                                              includeBounds, filters, filteredPartSize);
                }
                else
                {
                    historyEvents = tempEventsTrend.ReadRaw(startTime, endTime, count, includeBounds);
                }
            }
            catch (IOException e)
            {
                m_manager.RaiseEventsIOError(e, DataAccessAction.Read);
                IOErrorPublisher.Publish(this, e);
                return new IEventNotification[0];
            }
            catch (Exception ex)
            {
                m_manager.RaiseEventsIOError(ex, DataAccessAction.Read);
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                return new IEventNotification[0];
            }
            // Conversion to notifications happens outside the try block, so a failure here reaches
            // the caller.
            return ConverToEvents(historyEvents);
        }

        /// <summary>
        /// Same flow as ReadEvents, returning only timestamps. The filtered branch always uses the
        /// fixed FilteredPartSize regardless of MaxEventsCount.
        /// </summary>
        public DateTime[] ReadEventTimeStamps(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
        {
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
            {
                throw new ObjectDisposedException("EventHistorySourceRuntime");
            }

            try
            {
                if (EventsListFilterHelper.IsFiltered(filters))
                {
                    const int partSize = EventHistorySourceRuntime.FilteredPartSize;
                    EventsStorageHelper helper = new EventsStorageHelper();

                    return new List<DateTime>(helper.ReadFilteredEventTimeStamps(tempEventsTrend, startTime, endTime, count,
                                                                      includeBounds, filters, partSize)).ToArray();
                }
                // The unfiltered path reads full events and keeps only their TimeStamp values.
                return new List<HistoryEvent>(tempEventsTrend.ReadRaw(startTime, endTime, count, includeBounds)).ConvertAll(
                    item => item.TimeStamp).ToArray();
            }
            catch (IOException e)
            {
                m_manager.RaiseEventsIOError(e, DataAccessAction.Read);
                IOErrorPublisher.Publish(this, e);
                return new DateTime[0];
            }
            catch (Exception ex)
            {
                m_manager.RaiseEventsIOError(ex, DataAccessAction.Read);
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                return new DateTime[0];
            }
        }

        /// <summary>
        /// Returns the in-memory last timestamp seeded by the constructor and advanced by
        /// RegisterEvent, with no storage access. It is MinValue when no event exists.
        /// </summary>
        public DateTime GetLatestEventTimeStamp()
        {
            if (m_lastEventTimestamp != DateTime.MinValue)
            {
                return m_lastEventTimestamp;
            }
                
            return DateTime.MinValue;
        }

        /// <summary>
        /// Starts an async read. Filtered requests run through a ReadEventsAsyncResulte created in
        /// events mode; unfiltered ones go to the trend's BeginReadRaw. EndReadEvents tells the two
        /// apart by the type of the returned IAsyncResult, so pair each Begin only with its
        /// matching End.
        /// </summary>
        public IAsyncResult BeginReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds,
            IEventNotificationFilter[] filters,
            AsyncCallback callback, object state)
        {
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
            {
                throw new ObjectDisposedException("EventHistorySourceRuntime");
            }

            if (Ralvatix.ObjectModel.AlarmService.Helpers.EventsListFilterHelper.IsFiltered(filters))
            {
                int historyEventsCountVisible = m_manager.EventsHistorySettings.MaxEventsCount;

                var resulte = new ReadEventsAsyncResulte(tempEventsTrend, true);
                resulte.ReadDataInvoke(startTime, endTime, count, includeBounds, filters, callback, state, historyEventsCountVisible);
                return resulte;
            }
            return tempEventsTrend.BeginReadRaw(startTime, endTime, count, includeBounds, callback, state);
        }

        /// <summary>
        /// Completes either kind of result from BeginReadEvents. CompleteReadData blocks until the
        /// background read ends and rethrows any error it captured; that error is then reported
        /// here and an empty list is returned instead.
        /// </summary>
        public IList<IEventNotification> EndReadEvents(IAsyncResult result)
        {
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
            {
                throw new ObjectDisposedException("EventHistorySourceRuntime");
            }

            try
            {
                var reader = result as ReadEventsAsyncResulte;
                return reader != null
                           ? ConverToEvents((IList<HistoryEvent>)reader.CompleteReadData())
                           : ConverToEvents(tempEventsTrend.EndReadRaw(result));
            }
            catch (IOException e)
            {
                m_manager.RaiseEventsIOError(e, DataAccessAction.Read);
                IOErrorPublisher.Publish(this, e);
            }
            catch (Exception ex)
            {
                m_manager.RaiseEventsIOError(ex, DataAccessAction.Read);
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            return new List<IEventNotification>(0);
        }

        /// <summary>
        /// Same split as BeginReadEvents, but the filtered reader is created in timestamp mode. The
        /// unfiltered path still reads full events; EndReadEventTimeStamps reduces them to
        /// timestamps.
        /// </summary>
        public IAsyncResult BeginReadEventTimeStamps(DateTime startTime, DateTime endTime, int count,
            bool includeBounds,
            IEventNotificationFilter[] filters,
            AsyncCallback callback, object state)
        {
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
            {
                throw new ObjectDisposedException("EventHistorySourceRuntime");
            }

            if (EventsListFilterHelper.IsFiltered(filters))
            {
                int historyEventsCountVisible = m_manager.EventsHistorySettings.MaxEventsCount;
                var resulte = new ReadEventsAsyncResulte(tempEventsTrend, false);
                resulte.ReadDataInvoke(startTime, endTime, count, includeBounds, filters, callback, state, historyEventsCountVisible);
                return resulte;
            }
            return tempEventsTrend.BeginReadRaw(startTime, endTime, count, includeBounds, callback, state);
        }

        public IList<DateTime> EndReadEventTimeStamps(IAsyncResult result)
        {
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
            {
                throw new ObjectDisposedException("EventHistorySourceRuntime");
            }

            try
            {
                var reader = result as ReadEventsAsyncResulte;
                return reader != null
                           ? (IList<DateTime>)reader.CompleteReadData()
                           : new List<HistoryEvent>(tempEventsTrend.EndReadRaw(result)).ConvertAll(
                               item => item.TimeStamp);
            }
            catch (IOException e)
            {
                m_manager.RaiseEventsIOError(e, DataAccessAction.Read);
                IOErrorPublisher.Publish(this, e);
            }
            catch (Exception ex)
            {
                m_manager.RaiseEventsIOError(ex, DataAccessAction.Read);
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }
            return new List<DateTime>(0);
        }

        /// <summary>
        /// IAsyncResult for filtered reads. It runs the chunked filtered read on a delegate's async
        /// invocation, stores the result or the exception, and returns them from CompleteReadData.
        /// m_isEvents selects whether full events or only timestamps are read.
        /// </summary>
        private sealed class ReadEventsAsyncResulte : IAsyncResult
        {
            private readonly IHDASyncRead<HistoryEvent> m_eventsReader;
            private IAsyncResult m_resulte;
            private Exception m_exception;
            private readonly bool m_isEvents;

            public ReadEventsAsyncResulte(IHDASyncRead<HistoryEvent> eventsReader, bool isEvents)
            {
                Constraints.CheckNotNull(eventsReader, "eventsReader");

                m_eventsReader = eventsReader;
                m_isEvents = isEvents;
            }

            /// <summary>
            /// Holds the read result as object. Its runtime type depends on m_isEvents, and it
            /// stays null if the read failed.
            /// </summary>
            private object Data
            {
                get; set;
            }

            /// <summary>
            /// Stores the caller's callback and state and chooses the chunk size by the same
            /// thresholds as ReadEvents. It then starts the read through Action.BeginInvoke, with
            /// EndReadEvents as the completion callback.
            /// </summary>
            public void ReadDataInvoke(DateTime startTime, DateTime endTime, int count, bool includeBounds,
                IEventNotificationFilter[] filters, AsyncCallback callback, object state, int maxEventsCount)
            {
                UserCallback = callback;
                AsyncState = state;
                int filteredPartSize = FilteredPartSize;
                if (maxEventsCount < 1000) filteredPartSize = 100;
                if (maxEventsCount >= 1000 && maxEventsCount < 100000) filteredPartSize = FilteredPartSize;
                if (maxEventsCount >= 100000 && maxEventsCount < 1000000) filteredPartSize = 25000;
                if (maxEventsCount >= 1000000) filteredPartSize = 50000;
                EventsStorageHelper helper = new EventsStorageHelper();
                 m_resulte = new Action(() =>
                {
                    try
                    {
                        // The read runs on the worker. Exceptions are kept instead of being lost
                        // there, and CompleteReadData throws them on the caller's thread.
                        Data = m_isEvents
                                   ? (object)helper.ReadFilteredEvents(m_eventsReader, startTime, endTime,
                                                                         count, includeBounds, filters,
                                                                         filteredPartSize)
                                   : helper.ReadFilteredEventTimeStamps(m_eventsReader, startTime,
                                                                                    endTime, count, includeBounds,
                                                                                    filters, filteredPartSize);
                    }
                    catch (ObjectDisposedException ex)
                    {
                        // A storage closed during the read is reported as
                        // InvalidOperationException, with the original exception kept as the inner
                        // exception.
                        m_exception =
                            new InvalidOperationException("Ошибка асинхронной операции чтения. Хранилище уже закрыто.", ex);
                    }
                    catch (Exception ex)
                    {
                        m_exception = ex;
                    }
                }).BeginInvoke(EndReadEvents, null);
            }

            /// <summary>
            /// Waits on the inner delegate's wait handle unless the read has already finished.
            /// After that it throws the captured exception, or returns Data.
            /// </summary>
            public object CompleteReadData()
            {
                if (!IsCompleted)
                {
                    using (WaitHandle handle = AsyncWaitHandle)
                    {
                        handle.WaitOne();
                    }
                }
                if (m_exception != null)
                {
                    throw m_exception;
                }
                return Data;
            }

            /// <summary>
            /// Runs when the worker finishes. It starts the user's callback asynchronously and
            /// passes this object as the result, so the callback's End call reaches the filtered
            /// branch.
            /// </summary>
            private void EndReadEvents(IAsyncResult ar)
            {
                if (UserCallback != null)
                {
                    UserCallback.BeginInvoke(this, null, null);
                }
            }

            private AsyncCallback UserCallback
            {
                get; set;
            }

            public object AsyncState
            {
                get; private set;
            }

            public bool IsCompleted
            {
                // Reports completed while m_resulte is still null, that is, before ReadDataInvoke
                // has started a read.
                get { return m_resulte == null || m_resulte.IsCompleted; }
            }

            public WaitHandle AsyncWaitHandle
            {
                // Comes from the inner delegate invocation, so it is available only after
                // ReadDataInvoke.
                get { return m_resulte.AsyncWaitHandle; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Builds the main queue, gateway and trend over storage with the given buffer size, with
        /// no reserve. It then reads the stored history once to seed m_lastEventTimestamp, so
        /// timestamps stay increasing across restarts.
        /// </summary>
        public EventHistorySourceRuntime(AlarmManager manager, IHistoryDataStorage<HistoryEvent> storage, int bufferSize)
        {
            m_manager = manager;
            m_storage = storage;
            m_tasksQueue = new TrendStorageTasksQueue(AlarmServiceLog.Trace, manager.ProjectItem.Name + "_AlarmManager");
            TrendStorageQueueGateway<HistoryEvent> gateway = new TrendStorageQueueGateway<HistoryEvent>(m_storage, m_tasksQueue);

            m_eventsTrend = new HistoryDataTrend<HistoryEvent>(gateway, bufferSize);
            sync = new object();
            // Reads one event with start DateTime.MaxValue and end DateTime.MinValue. An empty
            // result leaves MinValue, so the first new event keeps its own time unless it is
            // itself MinValue, which would become MinValue plus one tick.
            IList<HistoryEvent> latest=m_eventsTrend.ReadRaw(DateTime.MaxValue, DateTime.MinValue, 1, true);
            m_lastEventTimestamp = latest.Count > 0 ? latest[0].TimeStamp : DateTime.MinValue;
        }

        /// <summary>
        /// Same as the constructor above, plus a second queue, gateway and trend over
        /// reserveStorage, with a queue name of its own. The timestamp is seeded from the main
        /// trend only.
        /// </summary>
        public EventHistorySourceRuntime(AlarmManager manager, IHistoryDataStorage<HistoryEvent> storage, IHistoryDataStorage<HistoryEvent> reserveStorage, int bufferSize)
        {
            m_manager = manager;
            m_storage = storage;
            m_reserveStorage = reserveStorage;
            m_tasksQueue = new TrendStorageTasksQueue(AlarmServiceLog.Trace, manager.ProjectItem.Name + "_AlarmManager");
            TrendStorageQueueGateway<HistoryEvent> gateway = new TrendStorageQueueGateway<HistoryEvent>(m_storage, m_tasksQueue);

            m_eventsTrend = new HistoryDataTrend<HistoryEvent>(gateway, bufferSize);

            m_reserveTasksQueue = new TrendStorageTasksQueue(AlarmServiceLog.Trace, manager.ProjectItem.Name + "_ReserveAlarmManager");
            TrendStorageQueueGateway<HistoryEvent> reserveGateway = new TrendStorageQueueGateway<HistoryEvent>(m_reserveStorage, m_reserveTasksQueue);
            m_reserveEventsTrend = new HistoryDataTrend<HistoryEvent>(reserveGateway, bufferSize);

            sync = new object();
            IList<HistoryEvent> latest = m_eventsTrend.ReadRaw(DateTime.MaxValue, DateTime.MinValue, 1, true);
            m_lastEventTimestamp = latest.Count > 0 ? latest[0].TimeStamp : DateTime.MinValue;
        }

        /// <summary>
        /// Flushes the main trend and then, when reservation is enabled in the settings, the
        /// reserve trend. Each flush runs only if TryFreeSpace succeeds for its folder. Returns
        /// false after Dispose, and also when reservation is enabled but no reserve trend exists,
        /// in which case the main trend has already been flushed.
        /// </summary>
        public bool Flush()
        {
            HistoryDataTrend<HistoryEvent> tempEventsTrend = m_eventsTrend;

            if (tempEventsTrend == null)
                return false;

            string eventsHistoryFolderPath = m_manager.EventsHistorySettings.FilePath;
            _flCurrentNoFreeSpaceForMainStorage = !FreeSpaceForEventSourceHelper.TryFreeSpace(eventsHistoryFolderPath, m_manager);
            // While space is missing, the main trend is not flushed, so events accumulate in the
            // trend until a later Flush finds space.
            if (!_flCurrentNoFreeSpaceForMainStorage)
            {
                tempEventsTrend.Flush();
                // Reports recovery only on the pass where space comes back after a pass without
                // it, not on every successful flush.
                if (_flOldNoFreeSpaceForMainStorage && !_flCurrentNoFreeSpaceForMainStorage)
                {
                    AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, Ralvatix.ObjectModel.AlarmService.Resources.Strings.MainFlushSuccessfullOnDrive);
                    this.RegisterSimpleEvent(m_manager.ProjectItem.Name, DateTime.Now, 1, 500, Ralvatix.ObjectModel.AlarmService.Resources.Strings.MainFlushSuccessfullOnDrive);
                }
            }
            else if (!_flOldNoFreeSpaceForMainStorage && _flCurrentNoFreeSpaceForMainStorage)
            {
                // The drive shown is the first character of FilePath, or the whole path if it is
                // shorter than two characters. Example: D:\Events gives D.
                string drive = m_manager.EventsHistorySettings.FilePath.Length < 2 ? m_manager.EventsHistorySettings.FilePath : m_manager.EventsHistorySettings.FilePath.Substring(0, 1);
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Ralvatix.ObjectModel.AlarmService.Resources.Strings.NotFreeSpaceOnDrive, drive));
                // The no-space notice is logged and also registered as a simple event in this same
                // history, with category 1 and severity 500.
                this.RegisterSimpleEvent(m_manager.ProjectItem.Name, DateTime.Now, 1, 500, string.Format(Ralvatix.ObjectModel.AlarmService.Resources.Strings.NotFreeSpaceOnDrive, drive));
            }

            // Saved for the next Flush, which compares against it to detect transitions.
            _flOldNoFreeSpaceForMainStorage = _flCurrentNoFreeSpaceForMainStorage;

            if (m_manager.EventsHistorySettings.UseReservationForEventsHistory)
            {
                HistoryDataTrend<HistoryEvent> tempReserveEventsTrend = m_reserveEventsTrend;

                if (tempReserveEventsTrend == null)
                    return false;

                // Same transition logic as for the main storage, applied to the reserve folder and
                // its own pair of flags.
                var reservedEventsHistoryFolderPath = m_manager.EventsHistorySettings.ReservedEventsHistoryFolder;
                _flCurrentNoFreeSpaceForReservedStorage = !FreeSpaceForEventSourceHelper.TryFreeSpace(reservedEventsHistoryFolderPath, m_manager);
                if (!_flCurrentNoFreeSpaceForReservedStorage)
                {
                    tempReserveEventsTrend.Flush();
                    if (_flOldNoFreeSpaceForReservedStorage && !_flCurrentNoFreeSpaceForReservedStorage)
                    {
                        AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, Ralvatix.ObjectModel.AlarmService.Resources.Strings.RreservedFlushSuccessfullOnDrive);
                        this.RegisterSimpleEvent(m_manager.ProjectItem.Name, DateTime.Now, 1, 500, Ralvatix.ObjectModel.AlarmService.Resources.Strings.RreservedFlushSuccessfullOnDrive);
                    }
                }
                else if (!_flOldNoFreeSpaceForReservedStorage && _flCurrentNoFreeSpaceForReservedStorage)
                {
                    // Drive is derived from ReservedEventsHistoryFolder in the same way as for the
                    // main path.
                    string drive = m_manager.EventsHistorySettings.ReservedEventsHistoryFolder.Length < 2 ? m_manager.EventsHistorySettings.ReservedEventsHistoryFolder : m_manager.EventsHistorySettings.ReservedEventsHistoryFolder.Substring(0, 1);
                    this.RegisterSimpleEvent(m_manager.ProjectItem.Name, DateTime.Now, 1, 500, string.Format(Ralvatix.ObjectModel.AlarmService.Resources.Strings.NotFreeSpaceOnDrive, drive));
                    AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Ralvatix.ObjectModel.AlarmService.Resources.Strings.NotFreeSpaceOnDrive, drive));
                }

                _flOldNoFreeSpaceForReservedStorage = _flCurrentNoFreeSpaceForReservedStorage;
            }

            return true;
        }

        /// <summary>
        /// Copies the sequence into a list, then converts each HistoryEvent to its notification
        /// form with ToEventNotification, in the same order.
        /// </summary>
        private static IEventNotification[] ConverToEvents(IEnumerable<HistoryEvent> values)
        {
            List<HistoryEvent> historyEvents = new List<HistoryEvent>(values);
            return historyEvents.ConvertAll(val => val.ToEventNotification()).ToArray();
        }
    }
}
