/*
 * Holds a snapshot of the active alarms for each project item, filled by UpdateActiveAlarmsMap
 * from every item's IActiveAlarmsManager service. The tree builder and the acknowledgement helper
 * refer to alarms by project item and by position in that snapshot list, so a position keeps
 * meaning the same alarm only until the next refresh. IsExistActiveAlarms is the exception: it
 * asks the managers directly for their NewActiveAlarm flag instead of reading the snapshot. Every
 * read except IsExistActiveAlarms sees an empty map until the first refresh.
 */
namespace Ralvatix.SCADA.WebControl.Process.Helpers
{
    using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
    using Ralvatix.ObjectModel.ProjectManaging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Resources;
    using Tools.Logging;
    using Tools.Utilities;

    public class AlarmsSource
    {
        #region Fields
        
        /// <summary>
        /// Entries are only added or replaced, never removed, so an item that leaves the project
        /// keeps its last list.
        /// </summary>
        private readonly Dictionary<IProjectItem, List<ActiveAlarm>> _projectItemToActiveAlarms = new Dictionary<IProjectItem, List<ActiveAlarm>>();
        #endregion

        #region

        #region Public
        public IEnumerable<IProjectItem> GetProjectItems()
        {
            return _projectItemToActiveAlarms.Keys;
        }
        
        public IEnumerable<ActiveAlarm> GetAlarms(IProjectItem projectItem)
        {
            Constraints.ParameterNotNull(projectItem, "projectItem");
            
            if (!_projectItemToActiveAlarms.ContainsKey(projectItem))
            {
                // Returns an empty array for an unknown item rather than null, so callers can
                // enumerate without checking.
                return new ActiveAlarm[0];
            }

            // Returns the stored list itself; callers in this code copy it before use.
            return _projectItemToActiveAlarms[projectItem];
        }

        public int GetAlarmsCount(IProjectItem projectItem)
        {
            return new List<ActiveAlarm>(GetAlarms(projectItem)).Count;
        }

        /// <summary>
        /// Each project item's list is replaced on its own, so a failure on one item leaves the
        /// other items' lists correct.
        /// </summary>
        public void UpdateActiveAlarmsMap()
        {
            foreach (IProjectItem projectItem in Project.Instance.ProjectItems)
            {
                // May be null when the item has no manager; the call inside the try then throws,
                // the exception is logged as an error and the item maps to an empty list.
                var projectItemAlarmManager = GetActiveAlarmsManager(projectItem);
            
                var activeAlarms = new List<ActiveAlarm>(0);
                
                try
                {
                    activeAlarms = new List<ActiveAlarm>(projectItemAlarmManager.GetActiveAlarms());
                }
                catch (Exception e)
                {
                    WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, e);    
                }

                // Stores a fresh copy, which replaces the previous list for this item and shifts
                // the positions of any alarms that changed.
                _projectItemToActiveAlarms[projectItem] = new List<ActiveAlarm>(activeAlarms);
            }  
        }

        public bool IsExistActiveAlarms()
        {
            // Only considers items from the last refresh, and skips items without a manager;
            // before any refresh there are no keys, so the result is false.
            return _projectItemToActiveAlarms.Keys
                .Select(projectItem => GetActiveAlarmsManager(projectItem))
                .Where(projectItemAlarmManager => projectItemAlarmManager != null)
                .Any(projectItemAlarmManager => projectItemAlarmManager.NewActiveAlarm);
        }

        #endregion
        #region Private

        /// <summary>
        /// Logs a warning naming the missing service type and returns null instead of throwing.
        /// </summary>
        private static IActiveAlarmsManager GetActiveAlarmsManager(IServiceProvider item)
        {
            var projectItemAlarmManager = (IActiveAlarmsManager)item.GetService(typeof(IActiveAlarmsManager));

            if (projectItemAlarmManager == null)
            {
                WebControlProcessLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, string.Format(Strings.ServiceNotFound, typeof(IActiveAlarmsManager).Name));
                return null;
            }

            return projectItemAlarmManager;
        }
        #endregion

        /// <summary>
        /// Takes the first item whose name matches exactly, then the alarm at that position; an
        /// index at or past the end of the list yields null.
        /// </summary>
        public ActiveAlarm GetAlarm(string projectItemName, int alarmIndex)
        {
            var projectItems = new List<IProjectItem>(_projectItemToActiveAlarms.Keys);
            
            var projectItem = projectItems.Find(item => item.Name == projectItemName);

            if (projectItem == null)
            {
                return null;
            }

            var alarms = _projectItemToActiveAlarms[projectItem];

            if (alarms.Count > alarmIndex)
            {
                return alarms[alarmIndex];
            }

            return null;
        }
        #endregion
        
        #region Public Properties
        /// <summary>
        /// Counts project items in the map, not alarms, so it is non-zero after a refresh even when
        /// no alarm is active.
        /// </summary>
        public int Count
        {
            get
            {
                return _projectItemToActiveAlarms.Keys.Count;
            }
        }
    #endregion
    }
}
