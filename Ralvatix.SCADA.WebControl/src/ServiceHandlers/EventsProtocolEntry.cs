/*
 * Serves one user's event-log view of a project. It offers column names and filter descriptors,
 * and returns event counts and pages of events as a DataTable built from the project item's
 * IAlarmManager. Counts and pages both go through GetCache, which hashes the requested filter
 * descriptors and time/count filter into a key and reuses or builds an EventProtocolCache for it.
 * A new cache reads from the alarm manager's sync reader and uses clones of the named filter
 * settings, whose interactive active-time bounds are overwritten from the client's descriptors.
 * Caches idle for more than two minutes are dropped on a later GetCache call, and the remoted
 * entry itself is kept alive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.EventCache;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Ralvatix.SCADA.WebControl.Properties;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>
    /// Deriving from MarshalByRefObject means callers in another application domain get a proxy to
    /// this entry rather than a copy.
    /// </summary>
    internal class EventsProtocolEntry : MarshalByRefObject, IDisposable
    {
        readonly UserSession _owner;
        /// <summary>
        /// Maps the key from CalcFiltersHashCode to the cache built for that filter combination; it
        /// is only read or changed under its own lock.
        /// </summary>
        readonly Dictionary<int, CacheInfo> _cachDict = new Dictionary<int, CacheInfo>();
        /// <summary>
        /// Written under lock(this) in UpdateLastAccess; EventsProtocolManager reports it as the
        /// view's last access time.
        /// </summary>
        DateTime _lastAccess;

        public EventsProtocolEntry(UserSession owner, string projectName)
        {
            ProjectName = projectName;

            _owner = owner;
            _lastAccess = DateTime.UtcNow;
        }

        public string ProjectName { get; private set; }

        public string UserName => _owner.UserName;

        public DateTime LastAccess => _lastAccess;

        #region IDisposable Members

        public void Dispose()
        {
        }
        #endregion

        /// <summary>
        /// Returning null gives the remoted object no lease, so remoting keeps it alive until its
        /// application domain unloads instead of releasing it after the default lease time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region IEventsProtocolEntry

        public void UpdateLastAccess()
        {
            lock (this)
            {
                _lastAccess = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Returns display names of six ColumnType values in the order time, category, tag,
        /// description, params, originator; GetNotificationProperty later maps each name back to
        /// its ColumnType.
        /// </summary>
        public IEnumerable<string> GetDefaultEventsColumns()
        {
            var list = new List<string>()
                       {
                           TypeUtilities.GetEnumValueDisplayName(ColumnType.Time, typeof(ColumnType)),
                           TypeUtilities.GetEnumValueDisplayName(ColumnType.EventCategoryName, typeof(ColumnType)),
                           TypeUtilities.GetEnumValueDisplayName(ColumnType.TagName, typeof(ColumnType)),
                           TypeUtilities.GetEnumValueDisplayName(ColumnType.Description, typeof(ColumnType)),
                           TypeUtilities.GetEnumValueDisplayName(ColumnType.Params, typeof(ColumnType)),
                           TypeUtilities.GetEnumValueDisplayName(ColumnType.Originator, typeof(ColumnType))
                       };
            return list;
        }

        /// <summary>
        /// These are the display names of every ColumnType value, and each can be passed as a
        /// column name to GetEventsTable.
        /// </summary>
        public IEnumerable<string> GetAvailableEventsColumns()
        {
            return TypeUtilities.GetEnumDisplayNames(typeof(ColumnType));
        }

        public int GetEventsCount(Guid projectItemId, IEnumerable<EventFilterDescriptor> filterNames,
                                  EventFilterConditionDescriptorFromTimeCount filter)
        {
            return GetEventsCountFromCache(projectItemId, filterNames, filter);
        }

        /// <summary>
        /// A cache for the same filters is shared with GetEventsTable, so counting first and then
        /// paging reads the same cache.
        /// </summary>
        int GetEventsCountFromCache(Guid projectItemId, IEnumerable<EventFilterDescriptor> filterDescriptors, EventFilterConditionDescriptorFromTimeCount filter)
        {
            var projectItem = GetProjectItem(projectItemId);

            return GetCache(projectItem, filterDescriptors, filter).GetCount();
        }

        /// <summary>
        /// Throws ServerException when there is no Project.Instance; otherwise the item comes from
        /// the project's ProjectItems indexer.
        /// </summary>
        static IProjectItem GetProjectItem(Guid projectItemId)
        {
            var project = Project.Instance;
            if (project == null)
            {
                throw new ServerException(Resources.ErrorWhenConnectToRemoteProject);
            }
            return project.ProjectItems[projectItemId];
        }

        /// <summary>
        /// Tuning is applied to clones, not to the objects FilterSettings.GetSettings returned, so
        /// one request's time bounds stay in its own copies. Each stored filter must implement
        /// ICloneable and its clone IEventsProtocolFilterOptions, or the casts throw
        /// InvalidCastException.
        /// </summary>
        static List<IEventsProtocolFilterOptions> GetActualFilters(IAlarmManager alarmService, IEnumerable<EventFilterDescriptor> filterDescriptors)
        {
            var filters = GetSelectedFiltersByName(alarmService, filterDescriptors);
            var actualFilters = new List<IEventsProtocolFilterOptions>();
            filters.ForEach(filter => actualFilters.Add((IEventsProtocolFilterOptions)((ICloneable)filter).Clone()));
            TuneUpFilters(filterDescriptors, actualFilters);
            return actualFilters;
        }

        static void TuneUpFilters(IEnumerable<EventFilterDescriptor> filterDescriptors, List<IEventsProtocolFilterOptions> filters)
        {
            filters.ForEach(filter => TuneUpFilter(filter, filterDescriptors.FindDescriptor(filter.Name)));
        }

        /// <summary>
        /// Only interactive ActiveTimeFilterCondition conditions are changed, and the edits happen
        /// between setting DesignMode to true and back to false.
        /// </summary>
        static void TuneUpFilter(IEventsProtocolFilterOptions filterOptions, EventFilterDescriptor filterDescriptor)
        {
            filterOptions.DesignMode = true;
            foreach (var condition in filterOptions.Conditions)
            {
                if (condition.IsInteractive())
                {
                    if (condition is ActiveTimeFilterCondition)
                    {
                        var activeTimeFilterCondition = (ActiveTimeFilterCondition)condition;
                        // The descriptor condition is picked by the condition's position in
                        // filterOptions.Conditions. This relies on the descriptor listing one
                        // condition per filter condition in the same order, as
                        // CreateFilterSettings produces. That entry must be an
                        // EventFilterConditionDescriptorFromToTime or the cast throws.
                        var filterConditionDescriptor = (EventFilterConditionDescriptorFromToTime)filterDescriptor.Conditions[filterOptions.Conditions.IndexOf(condition)];
                        // The descriptor's From goes into the low bound and its To into the upper
                        // bound, matching CreateEventFilterConditionDescriptor, so a From/To
                        // pair survives a round trip through the client.
                        activeTimeFilterCondition.ActiveTimeLowBound = filterConditionDescriptor.From.ToUniversalTime();
                        // ToUniversalTime reverses the ToLocalTime applied in
                        // CreateEventFilterConditionDescriptor, so the bounds are stored back in
                        // UTC.
                        activeTimeFilterCondition.ActiveTimeUpperBound = filterConditionDescriptor.To.ToUniversalTime();
                    }
                }
            }
            filterOptions.DesignMode = false;
        }

        /// <summary>
        /// Builds columns from the requested names, takes the requested slice of cached events and
        /// fills one row per event; the two color columns come from the event's type in the alarm
        /// manager.
        /// </summary>
        public DataTable GetEventsTable(Guid projectItemId, IEnumerable<string> columns,
                                        IEnumerable<EventFilterDescriptor> filterNames,
                                        EventFilterConditionDescriptorFromTimeCount filter, int startIndex,
                                        int requestRowsCount)
        {
            var projectItem = GetProjectItem(projectItemId);

            var dataTable = EventDataTableHelper.CreateTable(columns);

            var alarmManager = (IAlarmManager)projectItem.GetService(typeof(IAlarmManager));

            var events = GetEventsFromCache(projectItem, filterNames, filter, startIndex, requestRowsCount);

            LoadEventsToTable(dataTable, events, alarmManager, startIndex, requestRowsCount);

            return dataTable;
        }

        IEventNotification[] GetEventsFromCache(
            IProjectItem projectItem,
            IEnumerable<EventFilterDescriptor> filterDescriptors,
            EventFilterConditionDescriptorFromTimeCount filter,
            int startIndex,
            int requestRowsCount)
        {
            return new List<IEventNotification>(GetCache(projectItem, filterDescriptors, filter).GetInterval(startIndex, requestRowsCount)).ToArray();
        }

        /// <summary>
        /// Lists every named filter of the project item's alarm manager as a descriptor; clients
        /// send these descriptors back to choose and tune filters in the other calls.
        /// </summary>
        public IEnumerable<EventFilterDescriptor> GetFilters(Guid projectItemId)
        {
            var project = Project.Instance;
            if (project == null)
            {
                throw new ServerException(Resources.ErrorWhenConnectToRemoteProject);
            }

            return GetFilters((IAlarmManager)project.ProjectItems[projectItemId].GetService(typeof(IAlarmManager)));
        }

        #endregion IEventsProtocolEntry

        static void LoadEventsToTable(
            DataTable table, IEventNotification[] events,
            IAlarmManager alarmManager,
            int startIndex, int requestRowsCount)
        {
            // Example: startIndex 40, requestRowsCount 20 and an array of 25 events give endIndex
            // min(60, 25) = 25, so all 25 rows are added, starting from index 0 of the array.
            var endIndex = Math.Min((startIndex + requestRowsCount), events.Length);

            for (int i = 0; i < endIndex; i++)
            {
                var ievent = events[i];
                var row = table.NewRow();
                LoadRow(row, ievent, alarmManager);
                table.Rows.Add(row);
            }
        }

        static void LoadRow(DataRow row, IEventNotification ievent, IAlarmManager alarmManager)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                // IndexOf by name yields the column's own position, so each cell gets the value
                // computed for its column.
                var columnIndex = row.Table.Columns.IndexOf(column.ColumnName);
                row[columnIndex] = GetValue(ievent, column, alarmManager);
            }
        }


        /// <summary>
        /// Two reserved column names carry colors as ARGB integers; any other column name must be a
        /// ColumnType display name.
        /// </summary>
        static object GetValue(IEventNotification notification, DataColumn column,
                               IAlarmManager manager)
        {
            if (column.ColumnName == "BackcolorColumnName")
            {
                return GetBackColor(notification, manager);
            }
            if (column.ColumnName == "ForeColorColumnName")
            {
                return GetForeColor(notification, manager);
            }
            return GetNotificationProperty(notification, column, manager);
        }

        static object GetNotificationProperty(IEventNotification notification, DataColumn column, IAlarmManager alarmManager)
        {
            // The column name is turned back into a ColumnType through its display name, the
            // inverse of the names the column lists offer.
            var columnType = TypeUtilities.GetEnumValueByDisplayName(column.ColumnName, typeof(ColumnType));
            var value = EventColumnTypeHelper.GetStringValue(notification, alarmManager.TypesDictionary,
                                                             alarmManager.SeverityDictionary, alarmManager.GroupsDictionary,
                                                                (ColumnType)columnType);
            return value;
        }

        static object GetForeColor(IEventNotification notification,
                                   IAlarmManager alarmManager)
        {
            // When the event's category has no type in TypesDictionary, black text is used.
            var eventType = GetEventType(alarmManager, notification);
            return eventType == null ? Color.Black.ToArgb() : eventType.TextColor.ToArgb();
        }

        static int GetBackColor(IEventNotification notification,
                                IAlarmManager alarmManager)
        {
            // When the event's category has no type in TypesDictionary, a white background is
            // used.
            var eventType = GetEventType(alarmManager, notification);
            return eventType == null ? Color.White.ToArgb() : eventType.BackColor.ToArgb();
        }

        static EventType GetEventType(IAlarmManager alarmManager, IEventNotification notification)
        {
            return alarmManager.TypesDictionary.GetType(notification.EventCategory);
        }

        /// <summary>
        /// Looks up each descriptor's Name in FilterSettings, giving one settings object per
        /// descriptor in input order, with duplicates kept.
        /// </summary>
        static List<IEventsProtocolFilterOptions> GetSelectedFiltersByName(IAlarmManager alarmService, IEnumerable<EventFilterDescriptor> filters)
        {
            var selectedFilters = new List<IEventsProtocolFilterOptions>();
            foreach (var filterName in filters)
            {
                selectedFilters.Add(alarmService.FilterSettings.GetSettings(filterName.Name));
            }

            return selectedFilters;
        }

        static IEnumerable<EventFilterDescriptor> GetFilters(IAlarmManager alarmManager)
        {
            IList<EventFilterDescriptor> filtersDescriptors = new List<EventFilterDescriptor>();
            foreach (var filterName in alarmManager.FilterSettings.GetNames())
            {
                filtersDescriptors.Add(CreateFilterSettings(alarmManager.FilterSettings.GetSettings(filterName)));
            }

            return filtersDescriptors;
        }

        /// <summary>
        /// Produces one condition descriptor per filter condition, in condition order, which is the
        /// order TuneUpFilter relies on when it indexes the descriptor's conditions.
        /// </summary>
        static EventFilterDescriptor CreateFilterSettings(IEventsProtocolFilterOptions filterOptions)
        {
            var filterDescriptor = new EventFilterDescriptor();
            filterOptions.DesignMode = true;
            foreach (var filterOption in filterOptions.Conditions)
            {
                filterDescriptor.Conditions.Add(CreateEventFilterConditionDescriptor(filterOption));
            }
            filterOptions.DesignMode = false;
            filterDescriptor.Name = filterOptions.Name;
            filterDescriptor.Description = filterOptions.Description;

            return filterDescriptor;
        }

        /// <summary>
        /// An ActiveTime condition that is an ActiveTimeFilterCondition becomes a From/To
        /// descriptor with its bounds converted to local time and the flag set to true. Any other
        /// condition becomes a descriptor carrying only its Description, with the flag set to
        /// false.
        /// </summary>
        static EventFilterConditionDescriptor CreateEventFilterConditionDescriptor(IFilterCondition filterOption)
        {
            if (filterOption.GetFilterConditionType() == ColumnType.ActiveTime)
            {
                var condition = filterOption as ActiveTimeFilterCondition;
                if (condition != null)
                {
                    return new EventFilterConditionDescriptorFromToTime(condition.ActiveTimeLowBound.ToLocalTime(), condition.ActiveTimeUpperBound.ToLocalTime(), true);
                }
            }
            return new EventFilterConditionDescriptor(filterOption.Description, false);
        }

        #region cache

        EventProtocolCache GetCache(IServiceProvider projectItem, IEnumerable<EventFilterDescriptor> filterNames, EventFilterConditionDescriptorFromTimeCount filter)
        {
            var hash = CalcFiltersHashCode(filterNames, filter);
            // The key is only a hash, so two different filter sets with colliding hashes would
            // share one cache. The dictionary is locked so concurrent calls on one entry do not
            // race here.
            lock (_cachDict)
            {
                var info = !_cachDict.ContainsKey(hash) ? CreateStartNewCache(projectItem, filter, filterNames, hash) : _cachDict[hash];
                // Reading Cache stamps LastAccessTime with the current time before expired entries
                // are cleared, so the cache being returned is not evicted by this same call.
                var result = info.Cache;
                ClearTimeoutExpiredCaches();
                return result;
            }
        }

        /// <summary>
        /// Expiry is checked only here, so idle caches stay until some later GetCache call on this
        /// entry. Entries are collected first and removed after the loop, because removing from a
        /// Dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        void ClearTimeoutExpiredCaches()
        {
            var removeQueue = new List<CacheInfo>();

            foreach (var kvp in _cachDict)
            {
                var cacheInfo = kvp.Value;
                if (IsExpiredCache(cacheInfo))
                {
                    // remove from dict
                    removeQueue.Add(cacheInfo);
                }
            }
            removeQueue.ForEach(cacheInfo => _cachDict.Remove(cacheInfo.Hash));
        }

        static bool IsExpiredCache(CacheInfo cacheInfo)
        {
            // Example: with a last access at 10:00:00 and the two-minute timeout, the cache
            // expires once UtcNow passes 10:02:00, and a check at exactly 10:02:00 keeps it.
            return (cacheInfo.LastAccessTime + cacheInfo.Timeout < DateTime.UtcNow);
        }

        /// <summary>
        /// Called only from GetCache under the _cachDict lock, which also guards the Add; Add
        /// throws if the key is already present.
        /// </summary>
        CacheInfo CreateStartNewCache(IServiceProvider projectItem, EventFilterConditionDescriptorFromTimeCount filter,
            IEnumerable<EventFilterDescriptor> filterDescriptors, int hash)
        {
            var alarmManager = GetAlarmManager(projectItem);
            var filters = GetFilters(filterDescriptors, alarmManager);
            var reader = GetReader(alarmManager);
            // The cache's start takes the descriptor's To and its end takes From. With the filter
            // disabled, start is the current local time and end is DateTime.MinValue.
            var start = GetStartTimeFromFilter(filter);
            var end = GetEndTimeFromFilter(filter);
            var keepUpdatedToNow = GetUpdateToNowFlag(filter);
            var capacity = GetCapacity(filter);
            var newInfo = new CacheInfo(new EventProtocolCache(reader, filters, 200, start, end, keepUpdatedToNow, capacity), hash);
            _cachDict.Add(hash, newInfo);
            return newInfo;
        }

        static int GetCapacity(EventFilterConditionDescriptorFromTimeCount filter)
        {
            // Example: an enabled filter with Count 500 limits the cache to 500 events, while
            // Count 0 or a disabled filter gives int.MaxValue.
            return (filter.Enable && filter.Count != 0) ? filter.Count : int.MaxValue;
        }

        /// <summary>
        /// True when the filter is disabled, or enabled with UseNowTime; only an enabled filter
        /// without UseNowTime yields false.
        /// </summary>
        static bool GetUpdateToNowFlag(EventFilterConditionDescriptorFromTimeCount filter)
        {
            if (filter.Enable == false)
            {
                return true;
            }
            else if (filter.Enable && filter.UseNowTime)
            {
                return true;
            }
            else 
            {
                return false;
            }
        }

        static DateTime GetEndTimeFromFilter(EventFilterConditionDescriptorFromTimeCount filter)
        {
            return filter.Enable == false ? DateTime.MinValue : filter.From;
        }

        static DateTime GetStartTimeFromFilter(EventFilterConditionDescriptorFromTimeCount filter)
        {
            return filter.Enable == false ? DateTime.Now : filter.To;
        }

        /// <summary>
        /// Flattens the conditions of all selected filters into one array; each condition must
        /// implement IEventNotificationFilter or the cast throws.
        /// </summary>
        static IEventNotificationFilter[] GetFilters(IEnumerable<EventFilterDescriptor> filterDescriptors, IAlarmManager alarmManager)
        {
            var resultFilter = new List<IEventNotificationFilter>();
            var filters = GetActualFilters(alarmManager, filterDescriptors);
            foreach (var filterOptions in filters)
            {
                foreach (var condition in filterOptions.Conditions)
                {
                    resultFilter.Add((IEventNotificationFilter)condition);
                }
            }
            return resultFilter.ToArray();
        }

        static IAlarmManager GetAlarmManager(IServiceProvider projectItem)
        {
            return (IAlarmManager)projectItem.GetService(typeof(IAlarmManager));
        }

        static IEventSyncReader GetReader(IAlarmManager alarmManager)
        {
            return alarmManager.GetEventSyncReader();
        }

        /// <summary>
        /// XOR makes the key independent of descriptor order, and a descriptor listed twice cancels
        /// out: filter hash h with descriptors a, a gives h ^ a ^ a = h, the same key as no
        /// descriptors. The key depends on the GetHashCode that these types provide.
        /// </summary>
        static int CalcFiltersHashCode(IEnumerable<EventFilterDescriptor> filterNames, EventFilterConditionDescriptorFromTimeCount filter)
        {
            var hash = filter.GetHashCode();
            filterNames.ForEach(name => hash ^= name.GetHashCode());
            return hash;
        }

        /// <summary>
        /// Pairs a cache with its key and records when it was last handed out, which drives the
        /// two-minute expiry.
        /// </summary>
        sealed class CacheInfo
        {
            EventProtocolCache _cache;

            public CacheInfo(EventProtocolCache cache, int hash)
            {
                Constraints.ParameterNotNull(cache, "cache");
                // The constructor assigns through the private setter, not the getter, so
                // LastAccessTime stays DateTime.MinValue until Cache is first read; GetCache reads
                // it right after creation.
                Cache = cache;
                Hash = hash;
                Timeout = new TimeSpan(0, 2, 0);
            }

            internal EventProtocolCache Cache
            {
                // Every read of Cache counts as an access and pushes the expiry back.
                get { LastAccessTime = DateTime.UtcNow; return _cache; }
                private set { _cache = value; }
            }
            internal int Hash { get; private set; }
            internal DateTime LastAccessTime { get; private set; }
            internal TimeSpan Timeout { get; private set; }
        }
        #endregion
    }
}
