/*
 * Holds the active-alarm state that one user sees for one project. The constructor gives each
 * entry its own AlarmsSource, which it shares with an AlarmConditionHelper for acknowledgements
 * and an AlarmsWebTreeBuilder for tree and table views, so every read and ack on the entry goes
 * through the same source. Callers get entries from ActiveAlarmsManager, which refreshes
 * LastAccess on each lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.WebControl.Helpers;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>
    /// Derives from MarshalByRefObject, so callers across a remoting boundary get a proxy to this
    /// instance rather than a copy.
    /// </summary>
    class ActiveAlarmsEntry : MarshalByRefObject, IDisposable
    {
        private readonly UserSession _owner;
        private DateTime _lastAccess;
        private readonly AlarmsSource _alarmSource;
        private readonly AlarmConditionHelper _alarmHelper;
        private readonly AlarmsWebTreeBuilder _builder;

        public string ProjectName
        {
            get; private set;
        }
        public string UserName
        {
            get
            {
                return _owner.UserName;
            }
        }
        public DateTime LastAccess
        {
            get
            {
                return this._lastAccess;
            }
        }

        /// <summary>
        /// owner must not be null, because its UserName is read while the helper is being built.
        /// </summary>
        public ActiveAlarmsEntry(UserSession owner,
            string projectName)
        {
            ProjectName = projectName;
            this._owner = owner;
            _lastAccess = DateTime.UtcNow;
            _alarmSource = new AlarmsSource();
            _alarmHelper = new AlarmConditionHelper(_alarmSource, _owner.UserName);
            _builder = new AlarmsWebTreeBuilder(_alarmSource);
        }
        #region IDisposable
        public void Dispose()
        {
        }
        #endregion //IDisposable
        /// <summary>
        /// Returning null gives an infinite lease, so remoting never expires this object by lease
        /// timeout.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        public void UpdateLastAccess()
        { lock (this) _lastAccess = DateTime.UtcNow; }

        /// <summary>
        /// Throws ServerException when no project is loaded, before any tree is built.
        /// </summary>
        public WebAlarmsTreeNode GetActiveAlarmsTree()
        {
            if (Project.Instance == null)
                throw new ServerException(Properties.Resources.ErrorWhenConnectToRemoteProject);
            return _builder.BuildTree();
        }

        public DataTable GetActiveAlarmsTable(IEnumerable<WebAlarmsTreeNode> webNodes, IEnumerable<string> columns)
        {
            return _builder.BuildTable(webNodes,columns);
        }

        /// <summary>
        /// Works like the overload above but passes null in place of the node list.
        /// </summary>
        public DataTable GetActiveAlarmsTable(IEnumerable<string> columns)
        {
            return _builder.BuildTable(null, columns);
        }
        public void AckConditions(DataTable table, string comment)
        {
            _alarmHelper.AckConditions(table, comment);
        }
        public IEnumerable<string> GetAlarmProperties()
        {
            return TypeUtilities.GetEnumDisplayNames(typeof(ActiveAlarmColumnType));
        }
        public IEnumerable<string> GetDefaultAlarmProperties()
        {
            // Default columns, in this order: Category, Message, Priority, DateTimeDetect, State,
            // each given by its display name.
            return new List<string>() { TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.Category, typeof(ActiveAlarmColumnType)),
                TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.Message, typeof(ActiveAlarmColumnType)),
                TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.Priority, typeof(ActiveAlarmColumnType)),
                TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.DateTimeDetect, typeof(ActiveAlarmColumnType)),
                TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.State, typeof(ActiveAlarmColumnType))};
        }

        public int GetActiveAlarmsCount()
        {
            int count = 0;
            // Refreshes the source's alarm map before counting. The total is summed over project
            // items: items with 3 and 0 alarms give 3, and no items give 0.
            _alarmSource.UpdateActiveAlarmsMap();
            foreach (var item in _alarmSource.GetProjectItems())
            {
                count += _alarmSource.GetAlarmsCount(item);
            }
            return count;
        }

        public bool IsExistActiveAlarm()
        {
            // Asks the source directly, without the UpdateActiveAlarmsMap call that
            // GetActiveAlarmsCount makes first.
            return _alarmSource.IsExistActiveAlarms();
        }
    }
}
