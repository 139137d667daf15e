/*
 * Queries over current alarms: active alarms come back as ActiveAlarm items, and inactive but
 * unacknowledged ones as AlarmLogItem records, with counts and highest severities. Most queries
 * come in overloads that narrow the scope from everything, to one ObjectTreeNode, to one node and
 * tag name.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.Trees;


namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions
{
  #region IActiveAlarmsManager interface

  public interface IActiveAlarmsManager
  {
    bool NewActiveAlarm { get; set; }
    Int32 ActiveCount { get; }
    bool ShowActiveAlarms { get; }
    IList<ActiveAlarm> GetActiveAlarms();
    Int32 GetActiveAlarmsCount();
    Int32 GetFullUnAckedAlarmsCount();
    Int32 GetFullUnAckedAlarmsCount( ObjectTreeNode objectTreeNode );
    Int32 GetFullUnAckedAlarmsCount( ObjectTreeNode objectTreeNode, string tagName );
    Int32 GetMaxSeverityActiveAlarms();
    Int32 GetMaxSeverityActiveAlarms( ObjectTreeNode objectTreeNode );
    Int32 GetMaxSeverityActiveAlarms( ObjectTreeNode objectTreeNode ,string tagName);
    /// <summary>
    /// Unlike the active-alarm severity query, this one has no node or tag overload.
    /// </summary>
    Int32 GetMaxSeverityUnActiveUnAckedAlarms();
    IList<ActiveAlarm>GetActiveAlarms( ObjectTreeNode objectTreeNode );
    int GetActiveAlarmsCount( ObjectTreeNode objectTreeNode );
    IList<ActiveAlarm> GetActiveAlarms( ObjectTreeNode objectTreeNode, string tagName );
    int GetActiveAlarmsCount( ObjectTreeNode objectTreeNode, string tagName );
    IList<AlarmLogItem> GetUnActiveUnAckedAlarms();
    int GetUnActiveAlarmsCount();
    int GetUnActiveAlarmsCount( ObjectTreeNode objectTreeNode, string tagName );
    int GetUnActiveAlarmsCount( ObjectTreeNode objectTreeNode );
  }
  #endregion
}
