/*
 * Keeps a per-project-item snapshot of active alarms, read from each item's IActiveAlarmsManager
 * service, and answers lookups against that snapshot. UpdateActiveAlarmsMap must run first; until
 * then the map is empty and every getter sees no items. Each refresh overwrites the stored list
 * for every item in Project.Instance.ProjectItems. IsExistActiveAlarms instead asks the live
 * managers of the already mapped items whether a new alarm has appeared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.ObjectModel.ProjectManaging;


namespace Ralvatix.SCADA.WebControl.Helpers
{
    public class AlarmsSource
    {
        /// <summary>
        /// Entries are only added or overwritten, never removed, so an item stays mapped after the
        /// refresh that added it.
        /// </summary>
        private readonly Dictionary<IProjectItem, List<ActiveAlarm>> _projectItemToActiveAlarms = new Dictionary<IProjectItem, List<ActiveAlarm>>();


        public IEnumerable<IProjectItem> GetProjectItems()
        {
            return _projectItemToActiveAlarms.Keys;
        }

        public IEnumerable<ActiveAlarm> GetAlarms(IProjectItem projectItem)
        {
            Constraints.ParameterNotNull(projectItem, "projectItem");

            // An unknown item yields an empty array rather than an exception, so callers can
            // iterate without checking first.
            if (!_projectItemToActiveAlarms.ContainsKey(projectItem)) return new ActiveAlarm[0];
            
            return _projectItemToActiveAlarms[projectItem];
        }


        public int GetAlarmsCount(IProjectItem projectItem)
        {
            return new List<ActiveAlarm>(GetAlarms(projectItem)).Count;
        }

        public void UpdateActiveAlarmsMap()
        {
            foreach (IProjectItem item in Project.Instance.ProjectItems)
            {
                IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);

                // Starts empty so that when reading fails the item is mapped to no alarms instead
                // of keeping the alarms of the previous refresh.
                List<ActiveAlarm> alarms = new List<ActiveAlarm>(0);

                try
                {
                    alarms = new List<ActiveAlarm>(activeAlarmsManager.GetActiveAlarms());
                }
                catch (Exception ex)
                {
                    WebControlLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                }

                // The map holds a list of its own, separate from the one built from the manager's
                // result.
                _projectItemToActiveAlarms[item] = new List<ActiveAlarm>(alarms);
            }
        }

        public bool IsExistActiveAlarms()
        {
            foreach (var item in _projectItemToActiveAlarms.Keys)
            {
                IActiveAlarmsManager activeAlarmsManager=GetActiveAlarmsManager(item);
                
                // Items without the service are skipped here; GetActiveAlarmsManager has already
                // traced a warning for them.
                if(activeAlarmsManager != null)
                {
                    if (activeAlarmsManager.NewActiveAlarm) { return true; }
                }

            }

            return false;
        }

        private static IActiveAlarmsManager GetActiveAlarmsManager(IServiceProvider item)
        {
            // Project items act as service providers; a missing service gives null, which is
            // returned after the warning.
            IActiveAlarmsManager result = (IActiveAlarmsManager)item.GetService(typeof(IActiveAlarmsManager));

            if (result == null)
            {
                WebControlLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format(Strings.ServiceNotFound, "IActiveAlarmsManager"));
            }

            return result;
        }

        public ActiveAlarm GetAlarm(string projectItemName, int alarmIndex)
        {
            // Matches by Name; with duplicate names the first key in the dictionary's enumeration
            // order wins.
            IProjectItem item = new List<IProjectItem>(_projectItemToActiveAlarms.Keys).Find((delegate(IProjectItem item1)
                                                                         {
                                                                             return item1.Name == projectItemName;
                                                                         }));

            if (item == null) return null;

            List<ActiveAlarm> activeAlarms =_projectItemToActiveAlarms[item];

            // An index equal to or past the count gives null: with 3 alarms, index 3 returns null
            // and index 2 the last alarm.
            if (activeAlarms.Count <= alarmIndex) return null;

            return activeAlarms[alarmIndex];
        }

        /// <summary>
        /// Counts mapped project items, not alarms.
        /// </summary>
        public int Count
        {
            get { return _projectItemToActiveAlarms.Keys.Count; }
        }
    }
}
