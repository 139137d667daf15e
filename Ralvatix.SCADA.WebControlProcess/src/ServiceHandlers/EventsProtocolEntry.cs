/*
 * Serves event-protocol requests for one project of a web session. Each request resolves a project
 * item by Guid from the current Project instance and uses its IAlarmManager to answer counts,
 * paged DataTables and filter descriptors. Counts and tables both go through GetCache. GetCache
 * keys an EventProtocolCache by a hash of the selected filters and the time/count condition. On a
 * miss it builds the cache from the alarm manager's sync reader and tuned filter clones, and on
 * every call it drops caches left unread past their timeout. The cache dictionary is guarded by
 * its own lock, and the last access time by a lock on the entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting;
using System.Security.Permissions;
using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Ralvatix.SCADA.WebControl.Process.EventCache;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using EventType = Ralvatix.ObjectModel.AlarmServiceInterfaces.EventType;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
	/// <summary>
	/// Remoting-visible entry that EventsProtocolManager hands out per project and user name and
	/// keeps until the process ends.
	/// </summary>
	internal class EventsProtocolEntry : MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// Caches keyed by CalcFiltersHashCode, so an identical filter request reuses the cache
		/// built for it instead of reading events again.
		/// </summary>
		private readonly Dictionary<Int32, CacheInfo> _cachDict = new Dictionary<Int32, CacheInfo>();
		private readonly ApplicationService _owner;
		/// <summary>
		/// Set at construction and by UpdateLastAccess; EventsProtocolManager reports it through
		/// OpenedViews.
		/// </summary>
		private DateTime _lastAccess;

		public EventsProtocolEntry(ApplicationService owner, String projectName)
		{
			ProjectName = projectName;
			_owner = owner;
			_lastAccess = DateTime.UtcNow;
		}

		/// <summary>
		/// Pairs a cache with its dictionary key so eviction can remove it by Hash, and tracks when
		/// the cache was last read.
		/// </summary>
		private sealed class CacheInfo
		{
			private EventProtocolCache _cache;

			public CacheInfo(EventProtocolCache cache, Int32 hash)
			{
				Constraints.ParameterNotNull(cache, "cache");
				Cache = cache;
				Hash = hash;
				// Fixed two-minute idle timeout: a cache unread for longer is evicted by the next
				// GetCache call.
				Timeout = new TimeSpan(0, 2, 0);
			}

			internal EventProtocolCache Cache
			{
				get
				{
					// Reading Cache counts as use, so every lookup through GetCache restarts the
					// idle timeout.
					LastAccessTime = DateTime.UtcNow;
					return _cache;
				}
				private set { _cache = value; }
			}

			internal Int32 Hash { get; private set; }
			internal DateTime LastAccessTime { get; private set; }
			internal TimeSpan Timeout { get; private set; }
		}

		public String ProjectName { get; private set; }

		public String UserName
		{
			get { return _owner.UserName; }
		}

		#region IDisposable Members

		/// <summary>
		/// Выполняет определяемые приложением задачи, связанные с удалением, высвобождением или сбросом неуправляемых ресурсов.
		/// </summary>
		/// <filterpriority>2</filterpriority>
		public void Dispose()
		{
		}

		#endregion

		/// <summary>
		/// Obtains a lifetime service object to control the lifetime policy for this instance.
		/// </summary>
		/// <returns>
		/// An object of type <see cref="T:System.Runtime.Remoting.Lifetime.ILease"/> used to control the lifetime policy for this instance. This is the current lifetime service object for this instance if one exists; otherwise, a new lifetime service object initialized to the value of the <see cref="P:System.Runtime.Remoting.Lifetime.LifetimeServices.LeaseManagerPollTime"/> property.
		/// </returns>
		/// <exception cref="T:System.Security.Permissions.SecurityPermission">
		/// The immediate caller does not have infrastructure permission. 
		/// </exception>
		/// <filterpriority>2</filterpriority>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
		public override Object InitializeLifetimeService()
		{
			// A null lease makes the remoting lifetime infinite, so the proxy never expires on its
			// own.
			return null;
		}

		public DateTime LastAccess
		{
			get { return _lastAccess; }
		}

		public void UpdateLastAccess()
		{
			lock (this)
			{
				_lastAccess = DateTime.UtcNow;
			}
		}

		#region Operators

		public IEnumerable<String> GetDefaultEventsColumns()
		{
			// Display names, not enum values, are returned because table columns are later matched
			// back to ColumnType by display name in GetNotificationProperty.
			return new List<String>
			       	{
			       		TypeUtilities.GetEnumValueDisplayName(ColumnType.Time, typeof (ColumnType)),
			       		TypeUtilities.GetEnumValueDisplayName(ColumnType.SourceID, typeof (ColumnType)),
			       		TypeUtilities.GetEnumValueDisplayName(ColumnType.EventCategory, typeof (ColumnType)),
			       		TypeUtilities.GetEnumValueDisplayName(ColumnType.Severity, typeof (ColumnType)),
			       		TypeUtilities.GetEnumValueDisplayName(ColumnType.EventGroup, typeof (ColumnType))
			       	};
		}

		public IEnumerable<String> GetAvailableEventsColumns()
		{
			return TypeUtilities.GetEnumDisplayNames(typeof (ColumnType));
		}

		/// <summary>
		/// Получить количество событий.
		/// </summary>
		/// <param name="projectItemId">Идентификатор объекта модели, который содержит в себе алармы.</param>
		/// <param name="filterNames">Коллекция филтров.</param>
		/// <param name="filter">Фильтр по выборке событий.</param>
		/// <returns>Количество событий.</returns>
		public Int32 GetEventsCount(Guid projectItemId, IEnumerable<EventFilterDescriptor> filterNames, EventFilterConditionDescriptorFromTimeCount filter)
		{
			return GetEventsCountFromCache(projectItemId, filterNames, filter);
		}

		private Int32 GetEventsCountFromCache(Guid projectItemId, IEnumerable<EventFilterDescriptor> filterDescriptors, 
			EventFilterConditionDescriptorFromTimeCount filter)
		{
			var projectItem = GetProjectItem(projectItemId);

			// The count is taken from the shared cache, so a later GetEventsTable call with the
			// same filters pages through the same event set.
			var eventsCache = GetCache(projectItem, filterDescriptors, filter);

			return eventsCache.GetCount();
		}

		private static IProjectItem GetProjectItem(Guid projectItemId)
		{
			var project = Ralvatix.ObjectModel.ProjectManaging.Project.Instance;
			// Without a loaded project no item can be resolved, so a ServerException with a
			// localized message is raised instead.
			if (project == null)
			{
				throw new ServerException(Strings.ErrorWhenConnectToRemoteProject);
			}
			return project.ProjectItems[projectItemId];
		}

		private static IEnumerable<IEventsProtocolFilterOptions> GetActualFilters(IAlarmManager alarmService, 
			IEnumerable<EventFilterDescriptor> filterDescriptors)
		{
			var filters = GetSelectedFiltersByName(alarmService, filterDescriptors);
			var actualFilters = new List<IEventsProtocolFilterOptions>();
			// Time bounds are tuned on the results of Clone, not on the objects FilterSettings
			// returned.
			filters.ForEach(filter => actualFilters.Add((IEventsProtocolFilterOptions)filter.Clone()));
			TuneUpFilters(filterDescriptors, actualFilters);
			return actualFilters;
		}

		private static void TuneUpFilters(IEnumerable<EventFilterDescriptor> filterDescriptors, 
			List<IEventsProtocolFilterOptions> filters)
		{
			filters.ForEach(filter => TuneUpFilter(filter, filterDescriptors.FindDescriptor(filter.Name)));
		}

		private static void TuneUpFilter(IEventsProtocolFilterOptions filterOptions, EventFilterDescriptor filterDescriptor)
		{
			// DesignMode is switched on only while the conditions are edited and switched off
			// afterwards, matching CreateFilterSettings.
			filterOptions.DesignMode = true;
			foreach (IFilterCondition keyFilter in filterOptions.Conditions)
			{
				if (keyFilter.IsInteractive())
				{
					var filterTime = keyFilter as ActiveTimeFilterCondition;
					if (filterTime != null)
					{
						// Descriptor conditions are matched to filter conditions by position, so
						// the descriptor must list its conditions in the same order as the filter,
						// e.g. condition 2 of the filter takes its bounds from descriptor
						// condition 2.
						var timeFilter = (EventFilterConditionDescriptorFromToTime)filterDescriptor.Conditions[filterOptions.Conditions.IndexOf(keyFilter)];
						// Client bounds arrive in local time and are stored as UTC;
						// CreateEventFilterConditionDescriptor converts the other way.
						filterTime.ActiveTimeLowBound = timeFilter.From.ToUniversalTime();
						filterTime.ActiveTimeUpperBound = timeFilter.To.ToUniversalTime();
					}
				}
			}
			filterOptions.DesignMode = false;
		}

		public DataTable GetEventsTable(Guid projectItemId, IEnumerable<String> columns, IEnumerable<EventFilterDescriptor> filterNames, EventFilterConditionDescriptorFromTimeCount filter, Int32 startIndex, Int32 requestRowsCount)
		{
			var projectItem = GetProjectItem(projectItemId);
			// Columns are created from the requested names first, and LoadRow fills each row
			// column by column in that table order.
			var table = EventDataTableHelper.CreateTable(columns);
			var alarmManager = (IAlarmManager)projectItem.GetService(typeof(IAlarmManager));
			var events = GetEventsFromCache(projectItem, filterNames, filter, startIndex, requestRowsCount);
			LoadEventsToTable(table, events, alarmManager, startIndex, requestRowsCount);
			return table;
		}

		private IEventNotification[] GetEventsFromCache(IProjectItem projectItem, IEnumerable<EventFilterDescriptor> filterDescriptors, 
			EventFilterConditionDescriptorFromTimeCount filter, Int32 startIndex, Int32 requestRowsCount)
		{
			var eventsCache = GetCache(projectItem, filterDescriptors, filter);

			var result = eventsCache.GetInterval(startIndex, requestRowsCount);

			// The interval is materialized into an array so LoadEventsToTable can index it and
			// read its length.
			return (new List<IEventNotification>(result)).ToArray();
		}

		public IEnumerable<EventFilterDescriptor> GetFilters(Guid projectItemId)
		{
			var project = Ralvatix.ObjectModel.ProjectManaging.Project.Instance;
			if (project == null)
			{
				throw new ServerException(Strings.ErrorWhenConnectToRemoteProject);
			}
			var alarmManager = (IAlarmManager)project.ProjectItems[projectItemId].GetService(typeof(IAlarmManager));
			return GetFilters(alarmManager);
		}

		private static void LoadEventsToTable(DataTable table, IEventNotification[] events, IAlarmManager alarmManager, Int32 startIndex, Int32 requestRowsCount)
		{
			// The loop stops at whichever is smaller, startIndex plus the requested row count or
			// the number of events returned.
			for (int i = 0, end = Math.Min(startIndex + requestRowsCount, events.Length); i < end; i++)
			{
				var notification = events[i];
				var row = table.NewRow();
				LoadRow(row, notification, alarmManager);
				table.Rows.Add(row);
			}
		}

		private static void LoadRow(DataRow row, IEventNotification ievent, IAlarmManager alarmManager)
		{
			foreach (DataColumn col in row.Table.Columns)
			{
				var index = row.Table.Columns.IndexOf(col.ColumnName);
				row[index] = GetValue(ievent, col, alarmManager);
			}
		}

		private static object GetValue(IEventNotification notification, DataColumn column, IAlarmManager manager)
		{
			// Two color columns are special-cased; every other column name is treated as a
			// ColumnType display name.
			if (column.ColumnName == EventDataTableHelper.BackcolorColumnName)
			{
				return GetBackColor(notification, manager);
			}
			if (column.ColumnName == EventDataTableHelper.ForeColorColumnName)
			{
				return GetForeColor(notification, manager);
			}
			return GetNotificationProperty(notification, column, manager);
		}

		private static object GetNotificationProperty(IEventNotification notification, DataColumn column, IAlarmManager alarmManager)
		{
			// Maps the column's display name back to its ColumnType so the helper can format the
			// matching notification field with the manager's type, severity and group
			// dictionaries.
			var value = (ColumnType)TypeUtilities.GetEnumValueByDisplayName(column.ColumnName, typeof(ColumnType));
			return EventColumnTypeHelper.GetStringValue(notification,
				alarmManager.TypesDictionary,
				alarmManager.SeverityDictionary,
				alarmManager.GroupsDictionary, value);
		}

		private static Object GetForeColor(IEventNotification notification, IAlarmManager alarmManager)
		{
			var eventType = GetEventType(alarmManager, notification);
			// When the event category has no registered type, black text is used; GetBackColor
			// falls back to white in the same way.
			if (eventType != null)
			{
				// Colors are returned as ARGB integers so they can be stored in the DataTable
				// cell.
				return eventType.TextColor.ToArgb();
			}
			return Color.Black.ToArgb();
		}

		private static Int32 GetBackColor(IEventNotification notification, IAlarmManager alarmManager)
		{
			var eventType = GetEventType(alarmManager, notification);
			if (eventType != null)
			{
				return eventType.BackColor.ToArgb();
			}
			return Color.White.ToArgb();
		}

		private static EventType GetEventType(IAlarmManager alarmManager, IEventNotification notification)
		{
			return alarmManager.TypesDictionary.GetType(notification.EventCategory);
		}

		private static List<IEventsProtocolFilterOptions> GetSelectedFiltersByName(IAlarmManager alarmService, IEnumerable<EventFilterDescriptor> filters)
		{
			// Keeps the order of the requested descriptors, one settings object per descriptor
			// name.
			return filters.Select(filter => alarmService.FilterSettings.GetSettings(filter.Name)).ToList();
		}

		private static IEnumerable<EventFilterDescriptor> GetFilters(IAlarmManager alarmManager)
		{
			var filterNames = alarmManager.FilterSettings.GetNames();
			// Builds a descriptor for every filter name the alarm manager knows, for the client to
			// choose from.
			return filterNames.Select(filterName => CreateFilterSettings(alarmManager.FilterSettings.GetSettings(filterName))).ToList();
		}

		private static EventFilterDescriptor CreateFilterSettings(IEventsProtocolFilterOptions filterOptions)
		{
			var result = new EventFilterDescriptor();
			filterOptions.DesignMode = true;
			foreach (IFilterCondition keyFilter in filterOptions.Conditions)
			{
				result.Conditions.Add(CreateEventFilterConditionDescriptor(keyFilter));
			}
			filterOptions.DesignMode = false;
			result.Name = filterOptions.Name;
			result.Description = filterOptions.Description;
			return result;
		}

		private static EventFilterConditionDescriptor CreateEventFilterConditionDescriptor(IFilterCondition filterOption)
		{
			// Only active-time conditions carry editable bounds; every other condition is
			// described by its text and marked false.
			if (filterOption.GetFilterConditionType() != ColumnType.ActiveTime)
			{
				return new EventFilterConditionDescriptor(filterOption.Description, false);
			}
			var activeTimeCondition = filterOption as ActiveTimeFilterCondition;
			if (activeTimeCondition == null)
			{
				return new EventFilterConditionDescriptor(filterOption.Description, false);
			}
			// Bounds go to the client as local time and are marked true; TuneUpFilter later reads
			// them back by position.
			return new EventFilterConditionDescriptorFromToTime(activeTimeCondition.ActiveTimeLowBound.ToLocalTime(), 
				activeTimeCondition.ActiveTimeUpperBound.ToLocalTime(), true);
		}

		#endregion

		#region Work with Cache

		private EventProtocolCache GetCache(IServiceProvider projectItem, IEnumerable<EventFilterDescriptor> filterNames, 
			EventFilterConditionDescriptorFromTimeCount filter)
		{
			// The key is computed outside the lock because it depends only on the arguments.
			var hash = CalcFiltersHashCode(filterNames, filter);
			lock (_cachDict)
			{
				// The Cache getter runs before eviction, so the cache being returned has just been
				// touched and is never removed in the same call.
				var cacheInfo = (_cachDict.ContainsKey(hash) ? _cachDict[hash] : CreateStartNewCache(projectItem, filter, filterNames, hash)).Cache;
				ClearTimeoutExpiredCaches();
				return cacheInfo;
			}
		}

		private void ClearTimeoutExpiredCaches()
		{
			// Expired entries are collected with ToList first, because the dictionary cannot be
			// changed while it is being enumerated.
			_cachDict.Select(cache => cache.Value).Where(IsExpiredCache).ToList().ForEach(cacheInfo => _cachDict.Remove(cacheInfo.Hash));
		}

		private static Boolean IsExpiredCache(CacheInfo cacheInfo)
		{
			// Example: last read at 10:00 with the two-minute timeout, the cache expires once
			// UtcNow passes 10:02.
			return cacheInfo.LastAccessTime + cacheInfo.Timeout < DateTime.UtcNow;
		}

		private CacheInfo CreateStartNewCache(IServiceProvider projectItem, EventFilterConditionDescriptorFromTimeCount filter, 
			IEnumerable<EventFilterDescriptor> filterDescriptors, Int32 hash)
		{
			var alarmManager = GetAlarmManager(projectItem);
			var filters = GetFilters(filterDescriptors, alarmManager);
			var reader = GetReader(alarmManager);
			var startTimeFromFilter = GetStartTimeFromFilter(filter);
			var endTimeFromFilter = GetEndTimeFromFilter(filter);
			var updateToNowFlag = GetUpdateToNowFlag(filter);
			var capacity = GetCapacity(filter);
			// Only called under the _cachDict lock from GetCache, so the Add cannot race with
			// another insert for the same key.
			var cacheInfo = new CacheInfo(new EventProtocolCache(reader, filters, 200, startTimeFromFilter, 
				endTimeFromFilter, updateToNowFlag, capacity), hash);
			_cachDict.Add(hash, cacheInfo);
			return cacheInfo;
		}

		private static Int32 GetCapacity(EventFilterConditionDescriptorFromTimeCount filter)
		{
			// Example: enabled with Count 500 gives capacity 500; disabled, or Count 0, gives
			// Int32.MaxValue, i.e. no count limit.
			if (filter.Enable && filter.Count != 0)
			{
				return filter.Count;
			}
			return Int32.MaxValue;
		}

		private static Boolean GetUpdateToNowFlag(EventFilterConditionDescriptorFromTimeCount filter)
		{
			// True when the time/count condition is disabled or when it asks to use the current
			// time.
			return (!filter.Enable || (filter.Enable && filter.UseNowTime));
		}

		private static DateTime GetEndTimeFromFilter(EventFilterConditionDescriptorFromTimeCount filter)
		{
			// With the condition disabled the end time is DateTime.MinValue; the start time falls
			// back to DateTime.Now instead.
			if (filter.Enable)
			{
				return filter.From;
			}
			return DateTime.MinValue;
		}

		private static DateTime GetStartTimeFromFilter(EventFilterConditionDescriptorFromTimeCount filter)
		{
			if (filter.Enable)
			{
				return filter.To;
			}
			return DateTime.Now;
		}

		private static IEventNotificationFilter[] GetFilters(IEnumerable<EventFilterDescriptor> filterDescriptors, IAlarmManager alarmManager)
		{
			// Flattens the conditions of all selected filters into one array, so the cache applies
			// every condition of every filter.
			return GetActualFilters(alarmManager, filterDescriptors).SelectMany(filterOptions => filterOptions.Conditions).Cast<IEventNotificationFilter>().ToArray();
		}

		private static IAlarmManager GetAlarmManager(IServiceProvider projectItem)
		{
			return (IAlarmManager)projectItem.GetService(typeof(IAlarmManager));
		}

		private static IEventSyncReader GetReader(IAlarmManager alarmManager)
		{
			return alarmManager.GetEventSyncReader();
		}

		private static Int32 CalcFiltersHashCode(IEnumerable<EventFilterDescriptor> filterNames, 
			EventFilterConditionDescriptorFromTimeCount filter)
		{
			// Descriptor hashes are XOR-ed in, so the order in which filters are listed does not
			// change the key.
			int hash = filter.GetHashCode();
			filterNames.ForEach(name => hash ^= name.GetHashCode());
			return hash;
		}

		#endregion
	}
}
