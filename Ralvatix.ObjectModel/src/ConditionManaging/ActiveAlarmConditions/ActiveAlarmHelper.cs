/*
 * Combines alarm information from every normal item of the current project by asking each item for
 * its IActiveAlarmsManager service. Counts are summed across items, severities take the maximum,
 * and alarm lists are copied into a dictionary the caller supplies. A missing manager is logged as
 * a warning and skipped. An exception from a manager call is logged as an error, and the loop goes
 * on to the next item. Separately, reflection over IAlarmCondition properties exposes their
 * DisplayName attributes as column names, and callers can look up a property's type or value by
 * that name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions
{
	public static class ActiveAlarmHelper
	{
		/// <summary>
		/// Yields the display name of each IAlarmCondition property with a non-empty
		/// DisplayNameAttribute, in reflection order. Reflection reruns on every enumeration
		/// because this is an iterator.
		/// </summary>
		public static IEnumerable<string> ColumnName {
			get {
				Type type = typeof(IAlarmCondition);
				foreach (PropertyInfo prop in type.GetProperties()) {
					string name = GetNameCustomAttribute(prop);
					if (!string.IsNullOrEmpty(name)) {
						yield return name;
					}
				}
			}
		}
		/// <summary>
		/// Each aggregate method below iterates this. With no open project it logs a warning and
		/// yields nothing, so counts come back 0, maximum severities 0 and GetProjectItem null.
		/// Only items of type Normal are yielded.
		/// </summary>
		public static IEnumerable<IProjectItem> ProjectItems {
			get {
				if (Project.Instance == null) {
					Log.TraceWarning(ObjectModelLog.Trace, new Exception(Resources.Strings.ProjectNotFound), Shell.Instance.MainFrame);
					yield break;
				}
				foreach (IProjectItem item in Project.Instance.ProjectItems) {
					if (item.ProjectItemType != ProjectItemType.Normal) {
						continue;
					}
					yield return item;
				}
			}
		}

		/// <summary>
		/// Returns the type of the first IAlarmCondition property whose display name equals the
		/// argument, or null. Properties without a name are skipped, so an empty argument never
		/// matches.
		/// </summary>
		public static Type GetTypeFromName(string nameProperty)
		{
			foreach (var prop in typeof(IAlarmCondition).GetProperties())
			{
				var n = GetNameCustomAttribute(prop);
				if (string.IsNullOrEmpty(n))
					continue;
				if (n == nameProperty)
					return prop.PropertyType;
			}
			return null;
		}
		/// <summary>
		/// Reflects over the object's runtime type rather than the interface. A property matches
		/// only when both the display name and the exact property type match. Any object that is
		/// not an IAlarmCondition, null included, gives null.
		/// </summary>
		public static object GetValueFromObject(string nameProperty, Type typeProperty, object fromObject)
		{
			if (!(fromObject is IAlarmCondition))
				return null;
			IAlarmCondition alarmCondition = fromObject as IAlarmCondition;
			foreach (var prop in alarmCondition.GetType().GetProperties())
			{
				var n = GetNameCustomAttribute(prop);
				if (string.IsNullOrEmpty(n))
					continue;
				if (n == nameProperty && prop.PropertyType.Equals(typeProperty))
					return prop.GetValue(alarmCondition, null);
			}
			return null;
		}


		/// <summary>
		/// Writes an entry for every normal item and overwrites any existing entry for that item.
		/// The count is added to, not reset, so the caller must start it. For example, count 0 and
		/// two items with 3 and 2 alarms ends at 5.
		/// </summary>
		public static void GetActiveAlarms(
			Dictionary<IProjectItem, List<ActiveAlarm>> projectItemToActiveAlarms, ref int count)
		{
			foreach (var item in ProjectItems) {
				// This empty default means an item with no manager, or whose manager throws, is
				// still recorded with zero alarms.
				IList<ActiveAlarm> result = new List<ActiveAlarm>(0);
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
					result = activeAlarmsManager.GetActiveAlarms();
					}
                    catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    }
				}

				// Builds a new list from the result so the dictionary entry is a separate list
				// from the one the manager returned.
				projectItemToActiveAlarms[item] = new List<ActiveAlarm>(result);
				count += result.Count;
			}
		}
		/// <summary>
		/// Sums over all items; a missing or failing manager adds nothing.
		/// </summary>
		public static int GetActiveAlarmsCount()
		{
			var count = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						count += activeAlarmsManager.GetActiveAlarmsCount();
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return count;
		}
		/// <summary>
		/// Same summing, with the tree node passed to each manager to narrow its count.
		/// </summary>
		public static int GetActiveAlarmsCount(ObjectTreeNode objectTreeNode)
		{
			var count = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						count += activeAlarmsManager.GetActiveAlarmsCount(objectTreeNode);
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return count;
		}
		/// <summary>
		/// Same summing, narrowed by both tree node and tag name.
		/// </summary>
		public static int GetActiveAlarmsCount(ObjectTreeNode objectTreeNode, string tagName)
		{
			var count = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						count += activeAlarmsManager.GetActiveAlarmsCount(objectTreeNode, tagName);
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return count;
		}


        /// <summary>
        /// Sums each manager's unacknowledged count for the node; failures add nothing.
        /// </summary>
        public static int GetFullUnAckedAlarmsCount(ObjectTreeNode objectTreeNode)
        {
            var count = 0;
            foreach (var item in ProjectItems)
            {
                IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
                if (activeAlarmsManager != null)
                {
                    try
                    {
                        count += activeAlarmsManager.GetFullUnAckedAlarmsCount(objectTreeNode);
                    }
                    catch (Exception ex)
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Same as above, also narrowed by tag name.
        /// </summary>
        public static int GetFullUnAckedAlarmsCount(ObjectTreeNode objectTreeNode, string tagName)
        {
            var count = 0;
            foreach (var item in ProjectItems)
            {
                IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
                if (activeAlarmsManager != null)
                {
                    try
                    {
                        count += activeAlarmsManager.GetFullUnAckedAlarmsCount(objectTreeNode, tagName);
                    }
                    catch (Exception ex)
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    }
                }
            }
            return count;
        }
        /// <summary>
        /// Unfiltered unacknowledged total across all items.
        /// </summary>
        public static int GetFullUnAckedAlarmsCount()
        {
            var count = 0;
            foreach (var item in ProjectItems)
            {
                IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
                if (activeAlarmsManager != null)
                {
                    try
                    {
                        count += activeAlarmsManager.GetFullUnAckedAlarmsCount();
                    }
                    catch (Exception ex)
                    {
                        ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
                    }
                }
            }
            return count;
        }


		/// <summary>
		/// Severity starts at 0, so the result is never below 0 even if managers report negatives.
		/// Managers returning 2 and 5 give 5.
		/// </summary>
		public static int GetMaxSeverityActiveAlarms()
		{
			var severity = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						severity = Math.Max(severity, activeAlarmsManager.GetMaxSeverityActiveAlarms());
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return severity;
		}
		/// <summary>
		/// Maximum over managers, narrowed by node and tag name, with the same floor of 0.
		/// </summary>
		public static int GetMaxSeverityActiveAlarms(ObjectTreeNode objectTreeNode, string tagName)
		{
			var severity = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						severity = Math.Max(severity, activeAlarmsManager.GetMaxSeverityActiveAlarms(objectTreeNode, tagName));
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return severity;
		}
		/// <summary>
		/// Maximum over managers, narrowed by node, with the same floor of 0.
		/// </summary>
		public static int GetMaxSeverityActiveAlarms(ObjectTreeNode objectTreeNode)
		{
			var severity = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						severity = Math.Max(severity, activeAlarmsManager.GetMaxSeverityActiveAlarms(objectTreeNode));
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return severity;
		}
		/// <summary>
		/// Returns the value from the first item whose manager answers without throwing, and later
		/// items are not consulted. It returns -1 only when no manager answers.
		/// </summary>
		public static int GetMaxSeverityUnActiveUnAckedAlarms()
		{
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						int severity = activeAlarmsManager.GetMaxSeverityUnActiveUnAckedAlarms();
						return severity;
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return -1;
		}


		/// <summary>
		/// Runs two separate passes over the project items, so each manager is queried twice.
		/// </summary>
		public static int GetFullAlarmsCount()
		{
			return GetActiveAlarmsCount() + GetUnActiveAlarmsCount();
		}
		/// <summary>
		/// Sums inactive counts narrowed by node and tag name; failures add nothing.
		/// </summary>
		public static int GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode, string tagName)
		{
			var count = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						count += activeAlarmsManager.GetUnActiveAlarmsCount(objectTreeNode, tagName);
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return count;
		}
		/// <summary>
		/// Sums inactive counts narrowed by node.
		/// </summary>
		public static int GetUnActiveAlarmsCount(ObjectTreeNode objectTreeNode)
		{
			var count = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						count += activeAlarmsManager.GetUnActiveAlarmsCount(objectTreeNode);
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return count;
		}
		/// <summary>
		/// Unfiltered inactive total, also used by GetFullAlarmsCount.
		/// </summary>
		public static int GetUnActiveAlarmsCount()
		{
			var count = 0;
			foreach (var item in ProjectItems) {
				IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(item);
				if (activeAlarmsManager != null) {
					try {
						count += activeAlarmsManager.GetUnActiveAlarmsCount();
					}
					catch (Exception ex) {
						ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, ex);
					}
				}
			}
			return count;
		}


		/// <summary>
		/// Returns the first normal item whose name equals the argument, using case-sensitive
		/// string equality. Returns null when nothing matches.
		/// </summary>
		public static IProjectItem GetProjectItem(string name)
		{
			foreach (var item in ProjectItems) {
				if (item.Name == name)
					return item;
			}
			return null;
		}

		/// <summary>
		/// Returns an empty string instead of null when the attribute is absent, so callers only
		/// test IsNullOrEmpty.
		/// </summary>
		static string GetNameCustomAttribute(PropertyInfo propertyInfo)
		{
			var attribute = Attribute.GetCustomAttribute(propertyInfo, typeof(DisplayNameAttribute)) as DisplayNameAttribute;
			if (attribute == null)
				return string.Empty;
			return attribute.DisplayName;
		}

		/// <summary>
		/// Takes the item as an IServiceProvider. A missing service logs a warning on every call,
		/// so each query logs once per item lacking a manager.
		/// </summary>
		static IActiveAlarmsManager GetActiveAlarmsManager(IServiceProvider item)
		{
			var activeAlarmsManager = item.GetService(typeof(IActiveAlarmsManager)) as IActiveAlarmsManager;
			if (activeAlarmsManager == null)
				ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
					string.Format(Resources.Strings.ServiceNotFound, "IActiveAlarmsManager"));
			return activeAlarmsManager;
		}
	}
}
