/*
 * Serves alarm data for project items over .NET Remoting. Callers name a project item by Guid, and
 * the server resolves that item's IAlarmManager to return its dictionaries and settings, read
 * stored events, or register new ones. Reads and registrations go through per-item entries cached
 * in two dictionaries under lock(this). Each entry is reference-counted, starting at one for the
 * dictionary's own reference, and disposes its underlying reader or registrator when the count
 * reaches zero. A read entry is removed from its dictionary as each read finishes and is disposed
 * once its last caller lets go, while registrator entries stay cached until the leasing timer
 * releases idle or inactive ones. The latest event timestamp per item is cached and re-read at
 * most every few seconds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Permissions;
using System.Threading;
using System.Threading.Tasks;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Timer = System.Timers.Timer;

namespace Ralvatix.ObjectModel.AlarmService.RemotingWork
{
    /// <summary>
    /// Derives from MarshalByRefObject, so remote clients call it by reference through a proxy.
    /// </summary>
    public class AlarmServer : MarshalByRefObject
    {
        /// <summary>
        /// Idle limit for cached entries and the leasing timer's period: with 30, the timer fires
        /// every 30000 ms and releases entries not touched for more than 30 seconds.
        /// </summary>
        private const int LEASING_TIME_SECONDS = 30;
        private readonly Timer m_leasingTimer;
        private readonly Timer m_lastEventTimer;
        /// <summary>
        /// Sync reader entries keyed by project item id, guarded by lock(this) in the read paths;
        /// each entry holds one reference for the dictionary itself.
        /// </summary>
        private readonly Dictionary<Guid, EventsSyncReaderEntry> _syncReaderEntries;
        /// <summary>
        /// Registrator entries keyed by project item id; unlike read entries, they stay here across
        /// calls until OnLeasingTimer releases them.
        /// </summary>
        private readonly Dictionary<Guid, EventsRegistratorEntry> _eventRegistratorEntries;
        List<Guid> m_projItemsList = new List<Guid>();
        /// <summary>
        /// Per project item, Key is the local time of the last refresh and Value is the latest
        /// event timestamp read then. Access is under a lock on this dictionary, which is separate
        /// from lock(this).
        /// </summary>
        Dictionary<Guid, KeyValuePair<DateTime, DateTime>> m_lastEventTimeStampFoProjItem = new Dictionary<Guid, KeyValuePair<DateTime,DateTime>>();
        /// <summary>
        /// Number of seconds a cached latest timestamp is served before the reader is asked again.
        /// </summary>
        private const int UpdateLastEventTimeout = 3;

        public AlarmServer()
        {
            _syncReaderEntries = new Dictionary<Guid, EventsSyncReaderEntry>();
            _eventRegistratorEntries = new Dictionary<Guid, EventsRegistratorEntry>();

            m_leasingTimer = new Timer();
            m_leasingTimer.Interval = LEASING_TIME_SECONDS*1000;
            m_leasingTimer.Elapsed += OnLeasingTimer;

            m_lastEventTimer = new Timer();
            m_lastEventTimer.Interval = 5000;
            m_lastEventTimer.Elapsed += OnLastEventTimer;

            this.m_projItemsList = new List<Guid>();
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoted object no lease, so Remoting does not disconnect it
            // when a lease period ends; it lives as long as its application domain.
            return null;
        }

        #region sync reader
        public IEventsDictionary GetEventsDictionary(Guid projectItemId)
        {
            // Each remote entry point first applies the host's configured language to the calling
            // thread, since each Remoting call may arrive on a different thread.
            HostConfiguration.Instance.ApplyLanguageToThread();
            // GetService throws ObjectModelServerException if the item offers no IAlarmManager;
            // otherwise the dictionary is returned as the manager exposes it.
            IAlarmManager manager = GetService(projectItemId);
            return manager.EventsDictionary;
        }

        public ISeverityDictionary GetSeverityDictionary(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            IAlarmManager manager = GetService(projectItemId);
            return manager.SeverityDictionary;
        }

        public IGroupsDictionary GetGroupsDictionary(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            IAlarmManager manager = GetService(projectItemId);
            return manager.GroupsDictionary;
        }

        public IEventsPrintSettingsDictionary GetEventsPrintSettings(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            IAlarmManager manager = GetService(projectItemId);
            return manager.EventsPrintSettings;
        }

        public IEventsFileExportSettingsDictionary GetEventsFileExportSettings(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            IAlarmManager manager = GetService(projectItemId);
            return manager.EventsFileExportSettings;
        }

        public IFilterSettingsDictionary GetEventsFilterSettings(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            IAlarmManager manager = GetService(projectItemId);
            IFilterSettingsDictionary filterSettings = manager.FilterSettings;

            //generate copy of filters
            Dictionary<string, IEventsProtocolFilterOptions> dict = new Dictionary<string, IEventsProtocolFilterOptions>();
            // Each named filter is cloned through ICloneable into a new dictionary, so the result
            // holds the clones rather than the manager's own filter objects. A filter that does
            // not implement ICloneable fails the cast with InvalidCastException.
            foreach (string filterName in filterSettings.GetNames())
            {
                IEventsProtocolFilterOptions origFilter = filterSettings.GetSettings(filterName);
                IEventsProtocolFilterOptions newFilter = (IEventsProtocolFilterOptions)((ICloneable)origFilter).Clone();
                dict.Add(filterName, newFilter);
            }

            return new FilterSettingsDictionary(dict);
        }

        public List<IEventsProtocolFilterOptions> SetParametersToFilterOptions(Guid projectItemId, IList<FilterParametersInfo> filterParameters, Ralvatix.Tools.Parameters.ParameterValue[] paramValues, out bool result)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            IAlarmManager manager = GetService(projectItemId);
            // Passes the filter parameters and values unchanged to the manager, which also sets
            // the out result.
            return manager.SetParametersToFilterOptions(filterParameters, paramValues, out result);
        }

        public ITypesDictionary GetTypesDictionary(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            IAlarmManager manager = GetService(projectItemId);
            return manager.TypesDictionary;
        }

        public byte[] ReadEvents(Guid projectItemId, DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            EventsSyncReaderEntry entry = null;
            try
            {
                // Lookup, creation and AddReference happen in one lock, so a caller finishing in
                // ReleaseSyncReaderEntry cannot remove and dispose the entry between finding it
                // and counting this call. Example: a new entry starts at 1 for the dictionary and
                // goes to 2 here.
                lock (this)
                {
                    if (!_syncReaderEntries.TryGetValue(projectItemId, out entry))
                    {
                        entry = new EventsSyncReaderEntry(projectItemId);
                        _syncReaderEntries.Add(projectItemId, entry);
                    }
                    entry.AddReference();
                }

                // The read itself runs outside the lock, so it does not hold up other callers
                // waiting on lock(this).
                IEventNotification[]  notificationRes = entry.ReadEvents(startTime, endTime, count, includeBounds, filters);
                // Notifications are serialized to bytes for the Remoting reply; the client side
                // turns them back with EventsConversionHelper.BytesArrayToUserEvents.
                return EventsConversionHelper.UserEventsToBytesArray(notificationRes);
            }
            finally
            {
                // entry is still null only if creating it threw, and in that case no reference was
                // taken that needs giving back.
                if(entry != null)
                {
                    // Trace for a lone caller: this call's release takes the count from 2 to 1,
                    // then removing the id drops the dictionary's reference from 1 to 0, and the
                    // reader is disposed.
                    ReleaseSyncReaderEntry(projectItemId, entry);
                }
            }
        }

        /// <summary>
        /// Releases the reference taken for one call. The id is then removed under the lock, with the
        /// dictionary's own reference, only if it still maps to this entry; callers that still hold it
        /// release it when they finish.
        /// </summary>
        void ReleaseSyncReaderEntry(Guid projectItemId, EventsSyncReaderEntry entry)
        {
            lock (this)
            {
                entry.Release();
                EventsSyncReaderEntry current;
                // The current == entry test stops this call from releasing a newer entry created
                // for the same id after this one was removed. Requiring Remove to succeed stops
                // the dictionary's reference from being released twice.
                if (_syncReaderEntries.TryGetValue(projectItemId, out current) && current == entry && _syncReaderEntries.Remove(projectItemId))
                    entry.Release();
            }
        }

        /// <summary>
        /// Same reference handling as ReadEvents, but the timestamps are returned directly instead
        /// of being packed into bytes.
        /// </summary>
        public DateTime[] ReadEventTimeStamps(Guid projectItemId, DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            EventsSyncReaderEntry entry = null;
            try
            {
                lock (this)
                {
                    if (!_syncReaderEntries.TryGetValue(projectItemId, out entry))
                    {
                        entry = new EventsSyncReaderEntry(projectItemId);
                        _syncReaderEntries.Add(projectItemId, entry);
                    }
                    entry.AddReference();
                }

                DateTime[] notificationRes = entry.ReadEventTimeStamps(startTime, endTime, count, includeBounds, filters);
                return notificationRes;
            }
            finally
            {
                if (entry != null)
                {
                    ReleaseSyncReaderEntry(projectItemId, entry);
                }
            }
        }

        /// <summary>
        /// Получение последнего найденного временной метки события по проекту 
        /// </summary>
        public DateTime GetLatestEventTimeStampAsync(Guid projectItemId)
        {
            // Runs GetLatestEventTimeStamp on a separate task and waits at most 1000 ms for it.
            CancellationTokenSource ts = new CancellationTokenSource();
            Task<DateTime> resTask = null;
            // resTask is set from inside the task; if it is still null when the wait ends, the
            // method falls through to DateTime.MinValue.
            Task task = new Task(() => 
            {
                try
                {

                    resTask = GetLatestEventTimeStamp(projectItemId);
                }
                catch (Exception ex)
                {
                    AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }

                return;
            }, ts.Token);
            task.Start();

            // Cancelling after Start only signals the token; the lambda does not check it, so work
            // already running is not interrupted.
            if (task.Wait(1000) != true)
            {
                ts.Cancel();
            }
            if (resTask != null)
            {
                try
                {
                    // Result blocks until the task completes and wraps a failure in
                    // AggregateException, which is logged before falling back to MinValue.
                    return resTask.Result;
                }
                catch (AggregateException ex)
                {
                    AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }
            }
            return DateTime.MinValue;
        }

        public async Task<DateTime> GetLatestEventTimeStamp(Guid projectItemId)
        {
            AlarmServiceLog.Trace.TraceData(TraceEventType.Information, 0, "GetLatestEventTimeStamp" + projectItemId);

            // An empty id skips the lookup and returns DateTime.MinValue.
            if (projectItemId != Guid.Empty)
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                // GetLatestEventTimeStampInternal contains no await, so it runs to completion
                // synchronously before the cache is read.
                await GetLatestEventTimeStampInternal(projectItemId);                

                lock (m_lastEventTimeStampFoProjItem)
                {
                    // The cache can still lack the id when the entry was inactive at every refresh
                    // attempt, which also yields MinValue.
                    if (m_lastEventTimeStampFoProjItem.Keys.Contains(projectItemId))
                    {
                        return m_lastEventTimeStampFoProjItem[projectItemId].Value;
                    }
                }
            }
            return DateTime.MinValue;
        }

        private async Task GetLatestEventTimeStampInternal(Guid projectItemId)
        {
            // Local time stamps the cache, while entries track access in UTC; each is compared
            // only with values of its own kind.
            DateTime curTime = System.DateTime.Now;

            DateTime lastEventTime = new DateTime();
            TimeSpan diff = new TimeSpan();

            KeyValuePair<DateTime, DateTime> storedValue;
            bool hasStored;
            lock (m_lastEventTimeStampFoProjItem)
                hasStored = m_lastEventTimeStampFoProjItem.TryGetValue(projectItemId, out storedValue);
            // A stored value is re-read only when it is older than UpdateLastEventTimeout.
            // Example: refreshed at 10:00:00, a call at 10:00:02 gives 2 s and reuses the cache; a
            // call at 10:00:04 gives 4 s, which exceeds 3, so the reader is asked again.
            if (hasStored)
            {

                lastEventTime = storedValue.Key;
                diff = curTime - lastEventTime;

                if (diff.TotalSeconds > UpdateLastEventTimeout)
                {
                    EventsSyncReaderEntry entry = null;
                    lock (this)
                    {
                        if (_syncReaderEntries != null)
                        {
                            if (!_syncReaderEntries.TryGetValue(projectItemId, out entry))
                            {
                                entry = new EventsSyncReaderEntry(projectItemId);
                                _syncReaderEntries.Add(projectItemId, entry);
                            }
                            // This takes a reference for this call, released once the timestamp
                            // has been read.
                            entry.AddReference();
                        }
                    }

                    if (entry != null)
                    {
                        // A disposed entry has no reader; the cache is then left as it was, and
                        // the caller gets the previous value, or MinValue when none was stored.
                        if (entry.IsActive)
                        {
                            DateTime eventDateTime = entry.GetLatestEventTimeStamp();
                            lock (m_lastEventTimeStampFoProjItem)
                                m_lastEventTimeStampFoProjItem[projectItemId] = new KeyValuePair<DateTime, DateTime>(curTime, eventDateTime);
                        }
                        // Only this call's reference is released and the id is not removed, so the
                        // entry stays cached with its dictionary reference until OnLeasingTimer
                        // releases it.
                        entry.Release();

                    }
                }
            }
            else
            {
                // With no cached value the reader is consulted unconditionally, using the same
                // reference handling as the refresh branch.
                EventsSyncReaderEntry entry = null;

                lock (this)
                {
                    if (_syncReaderEntries != null)
                    {
                        if (!_syncReaderEntries.TryGetValue(projectItemId, out entry))
                        {
                            entry = new EventsSyncReaderEntry(projectItemId);
                            _syncReaderEntries.Add(projectItemId, entry);
                        }
                        entry.AddReference();
                    }
                }

                if (entry != null)
                {
                    if (entry.IsActive)
                    {
                        DateTime eventDateTime = entry.GetLatestEventTimeStamp();
                        lock (m_lastEventTimeStampFoProjItem)
                            m_lastEventTimeStampFoProjItem[projectItemId] = new KeyValuePair<DateTime, DateTime>(curTime, eventDateTime);
                    }
                    entry.Release();
                }
            }

        }


        #endregion

        #region events registrator

        public void RegisterEvent(Guid projectItemId, IEventNotification eventNotification)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            EventsRegistratorEntry registrator = null;
            try
            {
                // The entry comes back with an extra reference that the finally block releases.
                // Only this call's reference is dropped, so the entry stays cached for later
                // calls.
                registrator = GetEventsRegistratorEntry(projectItemId);
                registrator.RegisterEvent(eventNotification);
            }
            finally
            {
                // null means GetEventsRegistratorEntry threw before returning, so no reference was
                // taken for this call.
                if(registrator != null)
                {
                    registrator.Release();
                }
            }
        }

        public void InsertEvents(Guid projectItemId, IEventNotification[] eventNotifications)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            EventsRegistratorEntry registrator = null;
            try
            {
                registrator = GetEventsRegistratorEntry(projectItemId);
                // Same reference handling as RegisterEvent; the whole array goes to the
                // registrator in one call.
                registrator.InsertEvents(eventNotifications);
            }
            finally
            {
                if (registrator != null)
                {
                    registrator.Release();
                }
            }
        }

        #endregion

        #region private

        private void OnLastEventTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            DateTime curTime = System.DateTime.UtcNow;
        }

        private EventsRegistratorEntry GetEventsRegistratorEntry(Guid projectItemId)
        {
            EventsRegistratorEntry registrator;
            // Same lookup, create and AddReference sequence as the read path, under lock(this);
            // the caller owns the added reference and must Release it.
            lock (this)
            {
                if (!_eventRegistratorEntries.TryGetValue(projectItemId, out registrator))
                {
                    registrator = new EventsRegistratorEntry(projectItemId);
                    _eventRegistratorEntries.Add(projectItemId, registrator);
                }
                registrator.AddReference();
            }
            return registrator;
        }

        /// <summary>
        /// Base for cached per-item entries: it resolves the item's IAlarmManager, tracks last
        /// access for the leasing timer, and counts references so that Dispose runs when the last
        /// holder releases.
        /// </summary>
        private abstract class RemoteEntry : IDisposable
        {
            protected readonly IAlarmManager m_manager;
            protected DateTime m_lastAccessTime;
            /// <summary>
            /// Starts at 1, the reference owned by the dictionary that stores the entry; each call
            /// adds and releases its own.
            /// </summary>
            int m_referenceCounter = 1;

            protected RemoteEntry(Guid projectItemId)
            {
                // Construction throws ObjectModelServerException when the item provides no
                // IAlarmManager, so no entry exists without a manager.
                IProjectItem projectItem = ProjectStructure.GetProjectItem(projectItemId);
                m_manager = projectItem.GetService(typeof(IAlarmManager)) as IAlarmManager;
                if (m_manager == null)
                    throw new ObjectModelServerException(Strings.AlarmManagerNotSupported);
                m_lastAccessTime = DateTime.UtcNow;
            }

            #region IDisposable implementation
            public abstract void Dispose();
            #endregion

            public DateTime LastAccessTime
            {
                get
                {
                    // Read under the entry's own lock, the same lock the derived classes take when
                    // they stamp m_lastAccessTime.
                    lock (this)
                    {
                        return m_lastAccessTime;
                    }
                }
            }

            public void AddReference()
            {
                Interlocked.Increment(ref m_referenceCounter);
            }

            public void Release()
            {
                // The value returned by the atomic decrement is tested, so exactly one caller sees
                // zero and disposes the entry.
                if (Interlocked.Decrement(ref m_referenceCounter) == 0)
                    Dispose();
            }
        }

        #region events sync reader entry

        private sealed class EventsSyncReaderEntry : RemoteEntry, IEventSyncReader
        {
            /// <summary>
            /// volatile, so a null written by Dispose is seen by other threads. Each method copies
            /// it to a local before the null check, so the value cannot change between the check
            /// and the call.
            /// </summary>
            private volatile IEventSyncReader m_reader;

            public EventsSyncReaderEntry(Guid projectItemId)
                :
                    base(projectItemId)
            {
                // Construction fails if the manager hands out no reader, so a new entry starts
                // active.
                m_reader = m_manager.GetEventSyncReader();
                if (m_reader == null)
                    throw new ObjectModelServerException(Strings.ErrorGettingEventSyncReader);
            }

            public bool IsActive
            {
                get
                { return m_reader != null; }
            }

            public IEventNotification[] ReadEvents(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                lock (this)
                {
                    m_lastAccessTime = DateTime.UtcNow;
                }
                IEventSyncReader reader = m_reader;
                if (reader != null)
                    return reader.ReadEvents(startTime, endTime, count, includeBounds, filters);
                // After Dispose the reader is gone, and an empty result is returned instead of an
                // error.
                return new IEventNotification[0];
            }

            public DateTime[] ReadEventTimeStamps(DateTime startTime, DateTime endTime, int count, bool includeBounds, IEventNotificationFilter[] filters)
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                lock (this)
                {
                    m_lastAccessTime = DateTime.UtcNow;
                }
                IEventSyncReader reader = m_reader;
                if (reader != null)
                    return reader.ReadEventTimeStamps(startTime, endTime, count, includeBounds, filters);
                return new DateTime[0];
            }

            public DateTime GetLatestEventTimeStamp()
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                lock (this)
                {
                    m_lastAccessTime = DateTime.UtcNow;
                }
                IEventSyncReader reader = m_reader;
                if (reader != null)
                    return reader.GetLatestEventTimeStamp();
                // new DateTime() equals DateTime.MinValue, the same fallback the server uses when
                // it has no timestamp.
                return new DateTime();
            }

            #region IDisposable implementation
            public override void Dispose()
            {
                IEventSyncReader reader = m_reader;
                if (reader != null)
                    reader.Dispose();
                // Nulling the field makes IsActive false, which OnLeasingTimer treats as obsolete
                // regardless of age.
                m_reader = null;
            }
            #endregion

        }
        #endregion

        #region events registrator entry

        private sealed class EventsRegistratorEntry : RemoteEntry, IEventRegistrator
        {
            private volatile IEventRegistrator m_registrator;

            public EventsRegistratorEntry(Guid projectItemId)
                :
                    base(projectItemId)
            {
                // As with the reader, construction fails if the manager hands out no registrator.
                m_registrator = m_manager.GetEventRegistrator();
                if (m_registrator == null)
                    throw new ObjectModelServerException(Strings.ErrorGettingEventRegistrator);
            }

            public bool IsActive
            { get { return m_registrator != null; } }

            #region IDisposable implementation
            public override void Dispose()
            {
                IEventRegistrator registrator = m_registrator;
                if (registrator != null)
                    registrator.Dispose();
                m_registrator = null;
            }
            #endregion

            #region IEventRegistrator implementation
            /// <summary>
            /// Only RegisterEvent and InsertEvents are forwarded; the three specific Register
            /// methods throw NotSupportedException.
            /// </summary>
            public void RegisterSimpleEvent(string source, DateTime time, int eventCategory, int severity, string message)
            {
                throw new NotSupportedException();
            }

            public void RegisterTrackingEvent(string source, DateTime time, int eventCategory, int severity, string message, string actorID)
            {
                throw new NotSupportedException();
            }

            public void RegisterConditionEvent(string source, DateTime time, int eventCategory, int severity, int groupId, string message, string conditionName, string subConditionName, ChangeMask mask, NewState newState,
                                               int quality, bool ackRequired, DateTime activeTime, int cookie, string actorID)
            {
                throw new NotSupportedException();
            }

            public void RegisterEvent(IEventNotification eventNotification)
            {
                GetEventRegistrator().RegisterEvent(eventNotification);
            }

            public void InsertEvents(IEventNotification[] eventNotifications)
            {
                GetEventRegistrator().InsertEvents(eventNotifications);
            }
            #endregion

            private IEventRegistrator GetEventRegistrator()
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                lock (this)
                {
                    // Stamping the access time here keeps a registrator in active use from being
                    // aged out by OnLeasingTimer.
                    m_lastAccessTime = DateTime.UtcNow;
                }
                IEventRegistrator registrator = m_registrator;
                // Checks the snapshot taken above, which is null once Dispose has run.
                Constraints.ParameterNotNull(registrator, "registrator");
                return registrator;
            }
        }
        #endregion

        private void OnLeasingTimer(object sender, EventArgs e)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();
            DateTime curTime = DateTime.UtcNow;
            // Keys are collected first and removed after the loop, because removing entries from a
            // Dictionary while enumerating it breaks the enumeration.
            List<Guid> obsoleteEntriesKeys = new List<Guid>();
            foreach (KeyValuePair<Guid, EventsSyncReaderEntry> pair in _syncReaderEntries)
            {
                EventsSyncReaderEntry entry = pair.Value;
                TimeSpan delta = curTime - entry.LastAccessTime;
                // Example: last access at 10:00:00 UTC and a tick at 10:00:31 gives 31 s, which
                // exceeds 30, so the entry goes. An inactive entry goes regardless of age.
                if (delta.TotalSeconds > LEASING_TIME_SECONDS || !entry.IsActive)
                {
                    // This releases only the dictionary's reference; an entry still held by a
                    // running call is disposed when that call releases it.
                    entry.Release();
                    obsoleteEntriesKeys.Add(pair.Key);
                }
            }
            // remove obsolete entries
            obsoleteEntriesKeys.ForEach(delegate(Guid id)
                {
                    _syncReaderEntries.Remove(id);
                });

            List<Guid> obsoleteRegistrators = new List<Guid>();
            foreach (KeyValuePair<Guid, EventsRegistratorEntry> pair in _eventRegistratorEntries)
            {
                EventsRegistratorEntry entry = pair.Value;
                TimeSpan delta = curTime - entry.LastAccessTime;
                if (delta.TotalSeconds > LEASING_TIME_SECONDS || !entry.IsActive)
                {
                    entry.Release();
                    obsoleteRegistrators.Add(pair.Key);
                }
            }
            // remove obsolete entries
            obsoleteRegistrators.ForEach(delegate(Guid id)
                {
                    _eventRegistratorEntries.Remove(id);
                });
        }

        private static IAlarmManager GetService(Guid projectItemId)
        {
            IProjectItem projectItem = ProjectStructure.GetProjectItem(projectItemId);
            IAlarmManager manager;
            // The item object is locked around GetService, which serializes the lookup with any
            // other code that locks the same item.
            lock (projectItem)
                manager = projectItem.GetService(typeof(IAlarmManager)) as IAlarmManager;
            if (manager == null)
                throw new ObjectModelServerException(string.Format(Strings.ServerNotSupported));
            return manager;
        }
        #endregion
    }
}
