/*
 * Keeps a per-project-item snapshot of alarms that still need acknowledgement. After Open the
 * snapshot is rebuilt by a repeating timer, and UpdateSource rebuilds it on demand. Each rebuild
 * asks every normal project item's IActiveAlarmsManager for its active alarms that require
 * acknowledgement and its inactive unacknowledged ones, turns them into AlarmLogItem records,
 * applies the optional filter and sort actions and the StartDateTime/EndDateTime window, and
 * stores the result in the shared dictionary. That dictionary is also the lock object, so Open
 * must run before any reader or rebuild. After each rebuild CountChanged fires if the total
 * changed, and AlarmsUpdated fires every time.
 */
namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions
{
	#region Namespaces

	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using DataBase;
	using Ralvatix.InterfaceProvider;
	using Ralvatix.ObjectModel.AlarmServiceInterfaces;
	using Ralvatix.ObjectModel.ProjectManaging;
	using Ralvatix.ObjectModel.Resources;
	using Ralvatix.Tools.Alarms;
	using Ralvatix.Tools.Logging;
	using Ralvatix.Tools.SortFilterSelect;
	using Ralvatix.Tools.Synchronization;
	using Design;

	#endregion

	/// <summary>
	/// Readers and the timer rebuild run on different threads, so every access to the snapshot
	/// dictionary is made under a lock on that dictionary.
	/// </summary>
	public sealed class AlarmsUnitedSource : IDisposable
	{
		/// <summary>
		/// Passed as the second TimerThread argument when Open creates the refresh timer.
		/// </summary>
		private const int RefreshTimeout = 1000;
		public event EventHandler<CountChangedEventArgs> CountChanged;
		/// <summary>
		/// A public delegate field, not an event, so outside code can also assign or clear it
		/// directly; OnActiveAlarmsUpdated calls it after every rebuild.
		/// </summary>
		public EventHandler AlarmsUpdated;
		/// <summary>
		/// Guards m_count and the UnAckedAlarmsCount read; the snapshot dictionary uses its own
		/// lock.
		/// </summary>
		private readonly object m_sync;

		private int m_count;
		private TimerThread m_refreshTimer;
		/// <summary>
		/// Stays null until Open creates it, and locking on null throws, so every method that locks
		/// on it depends on Open having run first.
		/// </summary>
		private Dictionary<IProjectItem, List<AlarmLogItem>> m_projectItemToActiveAlarms;
		/// <summary>
		/// Reset by UpdateActiveAlarmsMap and summed across items during a rebuild; GetAlarms
		/// overwrites it with the count of its own result.
		/// </summary>
		private int m_unAckedAlarmsCount;
		/// <summary>
		/// Cached by Open for the project item it opened; CheckAckConditionsByIndex fetches one
		/// only when this is still null.
		/// </summary>
		private IActiveAlarmsManager m_activeAlarmManager;
		private FilterAction m_filterAction;
		private ActionBase m_sortAction;

		/// <summary>
		/// Can be called more than once, because the field is nulled after the first call; after
		/// Dispose, Freeze and UnFreeze would dereference null.
		/// </summary>
		public void Dispose()
		{
			if (m_refreshTimer != null)
			{
				m_refreshTimer.Dispose();
				m_refreshTimer = null;
			}
		}

		#region Parameters of Search

		private DateTime m_startDateTime = DateTime.MinValue;
		/// <summary>
		/// Set once at construction and only used when UseDateTimeNow is false.
		/// </summary>
		private DateTime m_endDateTime = DateTime.UtcNow;
		private bool m_useDateTimeNow = true;

		#endregion//Parameters of Search

		public AlarmsUnitedSource()
		{
			m_sync = new object();
			m_count = 0;
		}

		public int UnAckedAlarmsCount
		{
			get
			{
				lock (m_sync)
				{
					return m_unAckedAlarmsCount;
				}
			}
		}

		public int ActiveAlarmsCount
		{
			get
			{
				lock (m_sync)
				{
					return m_count;
				}
			}
			// The event is raised outside the lock so handlers that read the count again cannot
			// deadlock; setting the same value raises nothing.
			private set
			{
				int count;
				lock (m_sync)
				{
					if (m_count == value)
					{
						return;
					}
					m_count = value;
					count = m_count;
				}
				OnActiveAlarmsCountChanged(count);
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
				// With UseDateTimeNow on, each read returns a fresh UtcNow, so the upper edge of
				// the window moves forward on every rebuild.
				return m_useDateTimeNow ? DateTime.UtcNow : m_endDateTime;
			}
			set
			{
				m_endDateTime = value;
			}
		}

		public bool UseDateTimeNow
		{
			get
			{
				return m_useDateTimeNow;
			}
			set
			{
				m_useDateTimeNow = value;
			}
		}

		public static IEnumerable<IProjectItem> ProjectItems
		{
			get
			{
				// Only normal items are yielded; with no project a warning is logged and the
				// sequence is empty.
				var project = Project.Instance;
				if(project == null)
				{
					Log.TraceWarning(ObjectModelLog.Trace, new Exception(Strings.ProjectNotFound), Shell.Instance.MainFrame);
					yield break;
				}
				foreach (IProjectItem item in project.ProjectItems)
				{
					if (item.ProjectItemType != ProjectItemType.Normal)
					{
						continue;
					}
					yield return item;
				}
			}
		}

		/// <summary>
		/// Returns false, with the error logged, if any step throws. If no item matches projItemId,
		/// GetActiveAlarmsManager receives null and throws, so the timer is never started, although
		/// the snapshot has already been filled.
		/// </summary>
		public bool Open(Guid projItemId)
		{
			try
			{
				// The dictionary must exist before UpdateActiveAlarmsMap, which locks on it.
				m_projectItemToActiveAlarms = new Dictionary<IProjectItem, List<AlarmLogItem>>();
				ActiveAlarmsCount = UpdateActiveAlarmsMap();

				IProjectItem projectItem = null;
				foreach (var item in ProjectItems)
				{
					if (projItemId == item.Id)
					{
						projectItem = item;
						break;
					}
				}
				m_activeAlarmManager = GetActiveAlarmsManager(projectItem);

				m_refreshTimer = new TimerThread(0, RefreshTimeout, "AlarmsUnitedSource.RefreshTimer");
				// Each tick runs a full rebuild and raises both notifications, the same as
				// UpdateSource.
				m_refreshTimer.Tick += UpdateAlarms;
				m_refreshTimer.Start();
				return true;
			}
			catch (Exception e)
			{
				AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, e);
				return false;
			}
		}

		/// <summary>
		/// Ids are valid only against the current snapshot: active alarms get a new Guid on every
		/// rebuild, so an id taken before a refresh may no longer match.
		/// </summary>
		public AlarmLogItem GetAlarmById(Guid id)
		{
			lock (m_projectItemToActiveAlarms)
			{
				foreach (var pair in m_projectItemToActiveAlarms)
				{
					List<AlarmLogItem> logItems = pair.Value;
					foreach (AlarmLogItem item in logItems)
					{
						if (item.Id.Equals(id))
						{
							return item;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns a new flat list, so later rebuilds do not change what the caller holds.
		/// </summary>
		public IList<AlarmLogItem> GetActiveAlarms()
		{
			var activeAlarms = new List<AlarmLogItem>();
			lock (m_projectItemToActiveAlarms)
			{
				foreach (var pair in m_projectItemToActiveAlarms)
				{
					activeAlarms.AddRange(pair.Value);
				}
			}
			return activeAlarms;
		}

		/// <summary>
		/// Throws KeyNotFoundException for an item that no rebuild has stored. The stored list
		/// object itself is returned; a rebuild replaces it with a new list rather than changing
		/// it.
		/// </summary>
		public List<AlarmLogItem> GetActiveAlarms(IProjectItem projectItem)
		{
			lock (m_projectItemToActiveAlarms)
			{
				return m_projectItemToActiveAlarms[projectItem];
			}
		}
		
		public void SetFilteringAction(FilterAction filter)
		{
			m_filterAction = filter;
		}

		public void SetSortAction(ActionBase sortAction)
		{
			m_sortAction = sortAction;
		}

		public AlarmLogItem GetActiveAlarm(string projectItemName, int index)
		{
			IProjectItem projectItem = ActiveAlarmHelper.GetProjectItem(projectItemName);
			if (projectItem == null)
			{
				return null;
			}
			var projectItemToActiveAlarms = GetActiveAlarms(projectItem);
			// For example, with 3 alarms index 2 returns the last one, and index 3 returns null.
			return index < projectItemToActiveAlarms.Count ? projectItemToActiveAlarms[index] : null;
		}

		public void UpdateSource()
		{
			UpdateAlarms(this, null);
		}

		/// <summary>
		/// Stopping the timer keeps the snapshot unchanged until UnFreeze or UpdateSource.
		/// </summary>
		public void Freeze()
		{
			m_refreshTimer.Stop();
		}
		
		public void UnFreeze()
		{
			m_refreshTimer.Start();
		}

		/// <summary>
		/// Overwrites the entry for each normal project item and adds that item's kept alarms to
		/// count. Worked example: item A keeps 3 alarms with 1 unacked and item B keeps 2 with 2
		/// unacked, so count rises by 5 and m_unAckedAlarmsCount by 3.
		/// </summary>
		public void GetActiveAlarms(Dictionary<IProjectItem, List<AlarmLogItem>> projectItemToActiveAlarms, ref int count)
		{
			foreach (var item in ProjectItems)
			{
				var activeAlarms = new List<AlarmLogItem>(0);
				IActiveAlarmsManager manager = GetActiveAlarmsManager(item);
				if (manager != null)
				{
					try
					{
						// Only conditions flagged AcknowledgeRequired are kept; the
						// inactive-but-unacked list below is taken as the manager returns it.
						IList<ActiveAlarm> alarmList = manager.GetActiveAlarms();
						foreach (var alarm in alarmList)
						{
							IAlarmCondition key = alarm.Alarm;
							if (key.AcknowledgeRequired)
							{
								activeAlarms.Add(ConvertAlarmConditionToAlarmLogItem(alarm.TagName, key));
							}
						}


						IList<AlarmLogItem> unActiveUnAckedAlarms = manager.GetUnActiveUnAckedAlarms();
						foreach (AlarmLogItem logItem in unActiveUnAckedAlarms)
						{
							activeAlarms.Add(ConvertToAlarmLogItem(logItem.TagName, logItem));
						}
					}
					catch (Exception e)
					{
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, e);
					}
				}

				var filteredActiveAlarms = new List<AlarmLogItem>();
				if (m_filterAction != null)
				{
					foreach (var item1 in activeAlarms)
					{
						if (m_filterAction.Match(item1))
						{
							filteredActiveAlarms.Add(item1);
						}
					}
				}
				else
				{
					filteredActiveAlarms = activeAlarms;
				}

				if (m_sortAction != null)
				{
					// ArrayList.Sort accepts the action as an IComparer, and it is copied back
					// into a typed list afterwards.
					var arrayList = new System.Collections.ArrayList(filteredActiveAlarms);
					arrayList.Sort(m_sortAction);

					var sortedActiveAlarms = new List<AlarmLogItem>();
					foreach (AlarmLogItem item1 in arrayList)
						sortedActiveAlarms.Add(item1);

					// Filtering and sorting run before the StartDateTime/EndDateTime window is
					// applied.
					var intervalAlarms = ExcludeByInterval(sortedActiveAlarms);
					projectItemToActiveAlarms[item] = new List<AlarmLogItem>(intervalAlarms);
					// count and m_unAckedAlarmsCount are summed over the file items.
					count += intervalAlarms.Count;
					m_unAckedAlarmsCount += CountUnAckedAlarms(intervalAlarms);
				}
				else
				{
					AlarmLogItemComparer alarmlogComparer = new AlarmLogItemComparer();
					filteredActiveAlarms.Sort(alarmlogComparer);

					var activeAlarmContainer = new List<AlarmLogItem>();
					foreach (AlarmLogItem item1 in filteredActiveAlarms)
						activeAlarmContainer.Add(item1);

					var intervalAlarms = ExcludeByInterval(activeAlarmContainer);
					projectItemToActiveAlarms[item] = new List<AlarmLogItem>(intervalAlarms);
					count += intervalAlarms.Count;
					m_unAckedAlarmsCount += CountUnAckedAlarms(intervalAlarms);
				}
			}
		}

		/// <summary>
		/// Serves one item for an explicit range, not the stored snapshot and not the
		/// StartDateTime/EndDateTime window. Both ends are inclusive after conversion to UTC, and
		/// reversed bounds are swapped: 10:00 to 09:00 becomes 09:00 to 10:00.
		/// </summary>
		public List<AlarmLogItem> GetAlarms(IProjectItem projectItem, DateTime startTime, DateTime endTime)
		{
			List<AlarmLogItem> unSortedActiveAlarms = new List<AlarmLogItem>(0);
			if (startTime > endTime)
			{
				var buff = endTime;
				endTime = startTime;
				startTime = buff;
			}
			DateTime fromTime = GetTime(startTime);
			DateTime toTime = GetTime(endTime);

			IActiveAlarmsManager manager = GetActiveAlarmsManager(projectItem);
			if (manager != null)
			{
				try
				{
					IEnumerable<ActiveAlarm> alarmList = manager.GetActiveAlarms();
					foreach (var alarm in alarmList)
					{
						IAlarmCondition key = alarm.Alarm;
						if (key.AcknowledgeRequired)
						{
							var item = ConvertAlarmConditionToAlarmLogItem(alarm.TagName, key);
							if (item.LastChangingTime >= fromTime && item.LastChangingTime <= toTime)
							{
								unSortedActiveAlarms.Add(item);
							}
						}
					}


					IEnumerable<AlarmLogItem> unActiveUnAckedAlarms = manager.GetUnActiveUnAckedAlarms();
					foreach (var logItem in unActiveUnAckedAlarms)
					{
						AlarmLogItem alarmLogItem = ConvertToAlarmLogItem(logItem.TagName, logItem);
						if (alarmLogItem.LastChangingTime >= fromTime && alarmLogItem.LastChangingTime <= toTime)
						{
							unSortedActiveAlarms.Add(alarmLogItem);
						}
					}
				}
				catch (Exception e)
				{
					ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, e);
				}
			}

			var filteredActiveAlarms = new List<AlarmLogItem>();
			if (m_filterAction != null)
			{
				foreach (var item in unSortedActiveAlarms)
				{
					if (m_filterAction.Match(item))
					{
						filteredActiveAlarms.Add(item);
					}
				}
			}
			else
			{
				filteredActiveAlarms = unSortedActiveAlarms;
			}

			List<AlarmLogItem> sortedActiveAlarms;
			if (m_sortAction != null)
			{
				var alarmsArrayList = new System.Collections.ArrayList(filteredActiveAlarms);
				alarmsArrayList.Sort(m_sortAction);
				sortedActiveAlarms = alarmsArrayList.OfType<AlarmLogItem>().ToList();
			}
			else
			{
				// With no sort action the newest change comes first.
				sortedActiveAlarms = filteredActiveAlarms.OrderByDescending(a => a.LastChangingTime).ToList();
			}

			// Replaces the rebuild total with this single item's unacked count until the next
			// rebuild resets it.
			m_unAckedAlarmsCount = CountUnAckedAlarms(sortedActiveAlarms);
			return sortedActiveAlarms;
		}

		/// <summary>
		/// Takes the newest count alarms changed up to startTime, when no sort action reorders
		/// them.
		/// </summary>
		public List<AlarmLogItem> GetAlarms(IProjectItem projectItem, DateTime startTime, int count)
		{
			var unSortedActiveAlarms = GetAlarms(projectItem, DateTime.MinValue, startTime);
			return unSortedActiveAlarms.Take(count).ToList();
		}

		/// <summary>
		/// Both outputs are null when no normal project item has projItemId. Ids are matched
		/// against the stored snapshot, so they must come from the current rebuild.
		/// </summary>
		public void CheckAckConditionsByIndex(Guid projItemId, List<Guid> ids, out List<ActiveAlarm> alarmToAck, out List<AlarmLogItem> unActiveUnAckedAlarmsToAck)
		{
			IProjectItem projectItem = null;
			foreach (var item in ProjectItems)
			{
				if (projItemId == item.Id)
				{
					projectItem = item;
					break;
				}
			}

			if (projectItem != null)
			{
				var activeAlarms = m_projectItemToActiveAlarms[projectItem];
				if (m_activeAlarmManager == null)
				{
					m_activeAlarmManager = GetActiveAlarmsManager(projectItem);
				}
				IList<ActiveAlarm> alarmList = m_activeAlarmManager.GetActiveAlarms();
				List<ActiveAlarm> alarmsToAck = new List<ActiveAlarm>();
				List<AlarmLogItem> itemsToAck = new List<AlarmLogItem>();
				
				foreach (var id in ids)
				{
					foreach (var itemActiveAlarm in activeAlarms)
					{
						if(id.Equals(itemActiveAlarm.Id))
						{
							AlarmLogItem activeAlarm = itemActiveAlarm;
							//для квитирования активной неквитир тревоги
							if (!activeAlarm.Acked && activeAlarm.Active)
							{
								foreach (var item in alarmList)
								{
									// Converted active alarms carry fresh Guids, so the live
									// condition is found again by tag name and LastChangingTime.
									if (item.TagName == activeAlarm.TagName && item.Alarm.LastChangingTime == activeAlarm.LastChangingTime && item.Alarm.AcknowledgeRequired)
									{
										alarmsToAck.Add(item);
									}
								}
							}
							//для квитирования неактивной неквитированной тревоги
							if(!activeAlarm.Acked && !activeAlarm.Active)
							{
								itemsToAck.Add(activeAlarm);
							}
						}
					}
				}
				alarmToAck = alarmsToAck;
				unActiveUnAckedAlarmsToAck = itemsToAck;
				return;
			}

			alarmToAck = null;
			unActiveUnAckedAlarmsToAck = null;
		}

		private void UpdateAlarms(object sender, EventArgs e)
		{
			ActiveAlarmsCount = UpdateActiveAlarmsMap();
			OnActiveAlarmsUpdated();
		}
		
		/// <summary>
		/// Returns 0 without touching the snapshot when there is no project; otherwise the unacked
		/// total is reset under the same lock that guards the rebuild.
		/// </summary>
		private int UpdateActiveAlarmsMap()
		{
			Project project = Project.Instance;
			if (project == null)
			{
				return 0;
			}
			int buffCount = 0;
			lock (m_projectItemToActiveAlarms)
			{
				m_unAckedAlarmsCount = 0;
				GetActiveAlarms(m_projectItemToActiveAlarms, ref buffCount);
			}
			return buffCount;
		}

		private int CountUnAckedAlarms(IEnumerable<AlarmLogItem> intervalAlarms)
		{
			int unAckedAlarms = 0;
			foreach (var alarmItem in intervalAlarms)
			{
				if(!alarmItem.Acked)
					unAckedAlarms++;
			}
			return unAckedAlarms;
		}

		private DateTime GetTime(DateTime date)
		{
			return date.ToUniversalTime();
		}

		/// <summary>
		/// Keeps alarms whose UTC change time is strictly after StartDateTime and at or before
		/// EndDateTime. With the default StartDateTime of MinValue and UseDateTimeNow on, every
		/// alarm changed up to the moment of the call is kept.
		/// </summary>
		private List<AlarmLogItem> ExcludeByInterval(IEnumerable<AlarmLogItem> alarms)
		{
			var excludedByIntervalAlarms = new List<AlarmLogItem>();

			var now = StartDateTime;
			var afterNow = EndDateTime;

			foreach (var alarm in alarms)
			{
				DateTime startDateTime = alarm.LastChangingTime;
				// An Unspecified-kind time is treated as local by ToUniversalTime; StartDateTime
				// is compared as stored.
				startDateTime = startDateTime.ToUniversalTime();
				if (startDateTime > now && startDateTime <= afterNow)
				{
					excludedByIntervalAlarms.Add(alarm);
				}
			}

			return excludedByIntervalAlarms;
		}

		private List<AlarmLogItem> ExcludeByInterval(IEnumerable<AlarmLogItem> alarms, DateTime startDateTime, DateTime endDateTime)
		{
			var excludedByIntervalAlarms = new List<AlarmLogItem>();

			// Here the bounds are converted to UTC but each alarm's time is compared as stored,
			// and both edges are inclusive.
			var now = GetTime(startDateTime);
			var afterNow = GetTime(endDateTime);

			foreach (var alarm in alarms)
			{
				DateTime date = alarm.LastChangingTime;
				if (date >= now && date <= afterNow)
				{
					excludedByIntervalAlarms.Add(alarm);
				}
			}

			return excludedByIntervalAlarms;
		}

        private static AlarmLogItem ConvertAlarmConditionToAlarmLogItem(string tagName, IAlarmCondition condition)
        {
            // Every cast to IAlarmLogExtention throws InvalidCastException if the condition does
            // not implement it.
            AlarmLogItem item = new AlarmLogItem
                                    {
                                        TagName = tagName,
                                        LastChangingTime = condition.LastChangingTime,
                                        SourceId = ((IAlarmLogExtention)condition).SourceId,

                                        Message = condition.ActiveSubCondition.Description,

                                        Active = condition.Active,
                                        Acked = condition.Acked,
                                        Category = ((IAlarmLogExtention)condition).CategoryId,
                                        GroupId = ((IAlarmLogExtention)condition).GroupId,
                                        AlarmParameterValue = ((IAlarmLogExtention)condition).AlarmParameterValue,
                                        Id = Guid.NewGuid(),

                                        ActiveSubCondition = condition.ActiveSubCondition.Name,
                                        ConditionTypeName = ((IAlarmLogExtention)condition).ConditionTypeName
                                    };

            if (item.Acked)
            {
                item.AcknowledgerId = condition.AcknowledgerID;
                item.LastAckTime = condition.LastAckTime;
                item.Comment = condition.Comment;
            }
            else
            {
                item.AcknowledgerId = String.Empty;
                item.Comment = String.Empty;
                item.LastAckTime = new DateTime();
            }

            return item;
        }

		/// <summary>
		/// Copies the fields into a new object, keeping the source Id and TreeNodeId, which the
		/// condition conversion does not set.
		/// </summary>
		private static AlarmLogItem ConvertToAlarmLogItem(string tagName, AlarmLogItem alarmLogItem)
		{
			AlarmLogItem item = new AlarmLogItem
									{
										TagName = tagName,
										TreeNodeId = alarmLogItem.TreeNodeId,
										LastChangingTime = alarmLogItem.LastChangingTime,
										LastAckTime = alarmLogItem.LastAckTime,
										SourceId = alarmLogItem.SourceId,

										Message = alarmLogItem.Message,

										Active = alarmLogItem.Active,
										Acked = alarmLogItem.Acked,
										Category = alarmLogItem.Category,
										GroupId = alarmLogItem.GroupId,
										AlarmParameterValue = alarmLogItem.AlarmParameterValue,
										AcknowledgerId = alarmLogItem.AcknowledgerId,
										Comment = alarmLogItem.Comment,
										Id = alarmLogItem.Id,

										ActiveSubCondition = alarmLogItem.ActiveSubCondition,
										ConditionTypeName = alarmLogItem.ConditionTypeName
									};

			return item;
		}

		/// <summary>
		/// Project items are passed here as providers. A null provider throws, and a missing
		/// service is only logged, with null returned.
		/// </summary>
		private static IActiveAlarmsManager GetActiveAlarmsManager(IServiceProvider provider)
		{
			var manager = (IActiveAlarmsManager)provider.GetService(typeof (IActiveAlarmsManager));
			if (manager == null)
			{
				ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Strings.ServiceNotFound, "IActiveAlarmsManager"));
			}
			return manager;
		}
		
		public bool IsFilteringActions()
		{
			return m_filterAction != null;
		}

		private void OnActiveAlarmsUpdated()
		{
			// Copying to a local first means a handler removed by another thread between the check
			// and the call is not invoked through null.
			var handler = AlarmsUpdated;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void OnActiveAlarmsCountChanged(int count)
		{
			var handler = CountChanged;
			if (handler != null) handler(this, new CountChangedEventArgs(count));
		}
	}
}
