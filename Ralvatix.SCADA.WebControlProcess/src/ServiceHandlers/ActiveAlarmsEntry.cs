/*
 * Holds one client's view of the active alarms of the connected project as a remoting object whose
 * lease never expires. The constructor creates one AlarmsSource and shares it between an
 * AlarmConditionHelper and an AlarmsWebTreeBuilder. The helper acknowledges conditions and the
 * builder produces the alarm tree and tables, so both work on the same source. Callers refresh
 * LastAccess through UpdateLastAccess, so an owner can tell how recently the entry was used.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Security.Permissions;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.SCADA.WebControl.Process.Helpers;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    /// <summary>
    /// Запись активных тревог клиента, подключившегося к проекту.
    /// </summary>
    internal class ActiveAlarmsEntry : MarshalByRefObject, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Ссылка на провайдера служб, содержащего данную запись.
        /// </summary>
        private readonly ApplicationService _owner;

        /// <summary>
        /// Момент последнего обращения к объекту.
        /// </summary>
        private DateTime _lastAccess;

        /// <summary>
        /// Источник сигналов
        /// </summary>
        private readonly AlarmsSource _alarmSource;

        /// <summary>
        /// Acknowledges conditions against the shared alarm source, under the owner's user name as
        /// it was when this entry was built.
        /// </summary>
        private readonly AlarmConditionHelper _alarmHelper;

        /// <summary>
        /// Builds the tree and tables from the same alarm source the helper uses.
        /// </summary>
        private readonly AlarmsWebTreeBuilder _builder;
        #endregion
      
        #region Public properties

        /// <summary>
        /// Имя проекта.
        /// </summary>
        public string ProjectName { get; private set; }
  
        /// <summary>
        /// Имя пользователя.
        /// </summary>
        public string UserName
        {
            // Read from the owner on every call rather than stored, so it reports the owner's
            // current user name.
            get { return _owner.UserName; }
        }

        /// <summary>
        /// Последнее обращение к объекту.
        /// </summary>
        public DateTime LastAccess
        {
            get { return _lastAccess; }
        }

        #endregion

        #region Constructor

        public ActiveAlarmsEntry (ApplicationService owner, string projectName)
        {
            ProjectName = projectName;

            _owner = owner;
            _lastAccess = DateTime.UtcNow;

            _alarmSource = new AlarmsSource();
            _alarmHelper = new AlarmConditionHelper(_alarmSource, _owner.UserName);
            _builder = new AlarmsWebTreeBuilder(_alarmSource);
        }
        #endregion
        #region Methods

        public void Dispose()
        {
        }


        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so its lifetime is not
        /// ended by a lease timeout.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;

        }

        /// <summary>
        /// Обновляет время последнего обращения к объекту.
        /// </summary>
        public void UpdateLastAccess()
        {
            lock (this)
            {
                _lastAccess = DateTime.UtcNow;
            }
        }

        public WebAlarmsTreeNode GetActiveAlarmsTree()
        {
            // Fails with a ServerException before building anything when no project instance is
            // loaded.
            if (Project.Instance == null)
                throw new ServerException(Strings.ErrorWhenConnectToRemoteProject);

            return _builder.BuildTree();
        }

        public DataTable GetActiveAlarmsTable(IEnumerable<WebAlarmsTreeNode> webNodes, IEnumerable<string> columns)
        {
            return _builder.BuildTable(webNodes, columns);
        }

        public DataTable GetActiveAlarmsTable(IEnumerable<string> columns)
        {
            // Passes null in place of a node list, leaving the choice of rows to the builder.
            return _builder.BuildTable(null, columns);
        }

        public void AckConditions(DataTable table, string comment)
        {
            _alarmHelper.AckConditions(table, comment);
        }

        public IEnumerable<string> GetAlarmProperties()
        {
            // Yields the display name of every ActiveAlarmColumnType value, in the same form
            // GetDefaultAlarmProperties uses.
            return TypeUtilities.GetEnumDisplayNames(typeof (ActiveAlarmColumnType));
        }

        public IEnumerable<string> GetDefaultAlarmProperties()
        {
            // Builds a new list on each call with five columns in this order: severity, active
            // flag, last active time, message and condition name.
            var result = new List<string>()
                {
                    TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.SubConditionSeverity, typeof(ActiveAlarmColumnType)),
                    TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.Active, typeof(ActiveAlarmColumnType)),
                    TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.CondLastActive, typeof(ActiveAlarmColumnType)),
                    TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.Message, typeof(ActiveAlarmColumnType)),
                    TypeUtilities.GetEnumValueDisplayName(ActiveAlarmColumnType.ConditionName, typeof(ActiveAlarmColumnType)),
                };

            return result;
        }

        public int GetActiveAlarmsCount()
        {
            // The map is refreshed first so the count reflects current alarms. The total is the
            // sum of the per-project-item counts: items with 2 and 3 alarms give 5, and no items
            // give 0.
            _alarmSource.UpdateActiveAlarmsMap();
            return _alarmSource.GetProjectItems().Sum(projectItem => _alarmSource.GetAlarmsCount(projectItem));
        }

        public bool IsExistActiveAlarm()
        {
            // Unlike GetActiveAlarmsCount, this does not refresh the alarm map first.
            return _alarmSource.IsExistActiveAlarms();
        }

        #endregion
    }
}
