/*
 * Turns the AlarmsSource snapshot into a tree of web nodes and into DataTable rows for the alarm
 * view. BuildTree refreshes the snapshot and files each alarm under a path that runs project item,
 * object tree nodes, tag, alarm. Nodes with the same name under one parent are merged into a
 * single node. Each alarm leaf records its project item name and its position in that item's alarm
 * list. BuildTable uses those two values to pick rows for selected nodes, and AlarmConditionHelper
 * later reads them back from the ProjectItemName and AlarmIndex columns. Both public builders
 * refresh the snapshot first, so indexes taken from a tree stay valid only while the alarm lists
 * are unchanged.
 */
namespace Ralvatix.SCADA.WebControl.Process.Helpers
{
    using global::System;
    using Lib.HierarchicalDataSource;
    using Ralvatix.ObjectModel.ConditionManaging;
    using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
    using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.SCADA.WebControl.Lib.Alarms;
    using Ralvatix.Tools.Alarms;
    using Ralvatix.Tools.Utilities;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;

    public sealed class AlarmsWebTreeBuilder
    {
        private readonly AlarmsSource _helper;

        public AlarmsWebTreeBuilder(AlarmsSource alarmHelper)
        {
            Constraints.ParameterNotNull(alarmHelper, "alarmHelper");

            _helper = alarmHelper;
        }

        #region Public methods
        
        public WebAlarmsTreeNode BuildTree()
        {
            // Only returned when there is nothing to show; otherwise a separate, captioned root is
            // built and returned instead.
            var webRootNode = new WebAlarmsTreeNode(string.Empty, null, AlarmNodeType.Project);

            _helper.UpdateActiveAlarmsMap();

            // Count is the number of project items, so this shortcut applies only when the project
            // has none; items without alarms still pass through and simply add no nodes.
            if (_helper.Count == 0)
            {
                return webRootNode;
            }

            var webProjectRootNode = new WebAlarmsTreeNode("Проект", null, AlarmNodeType.Project);

            foreach (var projectItem in _helper.GetProjectItems())
            {               
                BuildTreeNodeRecursive(webProjectRootNode, projectItem);
            }
            
            return webProjectRootNode;
        }

        /// <summary>
        /// Files every alarm of one project item under projectNode; alarmIndex increases in the
        /// same order that GetAlarms returns them, which is what AlarmsSource.GetAlarm expects.
        /// </summary>
        private void BuildTreeNodeRecursive(WebAlarmsTreeNode projectNode, IProjectItem projectItem)
        {
            var activeAlarms = new List<ActiveAlarm>(_helper.GetAlarms(projectItem));
            var alarmIndex = 0;
            foreach (var activeAlarm in activeAlarms)
            {
                var parentWebNode = projectNode;
                var info = GetAlarmNodePath(activeAlarm, projectItem.Name, alarmIndex++);

                // The path is stored leaf first, so it is walked backwards. For example, alarm Hi
                // on tag T1, owned by node Pump under Station, in item P1, gives [Hi, T1, Pump,
                // Station, P1], and that is inserted as P1 > Station > Pump > T1 > Hi.
                for (var i = info.Count - 1; i >= 0; i--)
                {
                    var pathInfo = info[i];
                    // Matching is by name only, whatever the node type, and the first match is
                    // used.
                    var findedNodes = parentWebNode.Childs.FindAll(node => node.Name == pathInfo.Name);
                    WebAlarmsTreeNode webNode;
                    if (findedNodes.Count < 1)
                    {
                        webNode = new WebAlarmsTreeNode(pathInfo.Name, parentWebNode, pathInfo.NodeType);
                        parentWebNode.Childs.Add(webNode);
                    }
                    else
                    {
                        webNode = findedNodes[0];
                    }
                    // The info is overwritten every time a path passes through a node, so a shared
                    // node keeps the info from the last alarm routed through it. If two alarms
                    // with the same name sit under the same tag, they share one leaf, which ends
                    // up pointing at the later one.
                    webNode.NodeInfo = pathInfo;
                    parentWebNode = webNode;
                }

            }
        }
        
        /// <summary>
        /// Only the alarm entry carries the project item name and index; every other entry has null
        /// and -1, so only alarm leaves can be turned into table rows.
        /// </summary>
        private static List<AlarmNodeInfo> GetAlarmNodePath(ActiveAlarm alarm, string projectItemName, int index)
        {
            var nodePath = new List<AlarmNodeInfo>
                               {
                                   new AlarmNodeInfo(projectItemName, index, alarm.Alarm.Name, AlarmNodeType.Alarm),
                                   new AlarmNodeInfo(null, -1,alarm.TagName, AlarmNodeType.Tag)
                               };

            for (var node = alarm.OwnedNode; node != null; node = node.Parent)
            {
                // Nodes named "RootNode" are left out of the path.
                if (node.Name != "RootNode")
                {
                    nodePath.Add(new AlarmNodeInfo(null, -1, node.Name, AlarmNodeType.ObjectTreeNode));
                }
            }
            
            // Casts the owned node to ProjectItemBoundObject, so an alarm whose owner is not bound
            // to a project item throws InvalidCastException here.
            nodePath.Add(new AlarmNodeInfo(null, -1, (((ProjectItemBoundObject)alarm.OwnedNode).ProjectItem).Name, AlarmNodeType.ProjectItem));
         
            return nodePath;
        }

        /// <summary>
        /// A null webNodes means every active alarm. Otherwise there is one row per selected alarm
        /// leaf, and nodes that are not alarm leaves add nothing.
        /// </summary>
        public DataTable BuildTable(IEnumerable<WebAlarmsTreeNode> webNodes, IEnumerable<String> columns)
        {
            var table = AlarmTableHelper.CreateAlarmTable();

            BuildTableColumns(table, columns);

            _helper.UpdateActiveAlarmsMap();

            // When there are no project items, the table still comes back with its full column set
            // but no rows.
            if (_helper.Count <= 0)
            {
                return table;
            }

            BuildTable(table, webNodes);

            return table;
        }

        private void BuildTable(DataTable table, IEnumerable<WebAlarmsTreeNode> webNodes)
        {
            if (webNodes == null)
            {
                // Walks Project.Instance directly rather than the snapshot keys; items missing
                // from the snapshot get an empty list from GetAlarms.
                foreach (IProjectItem projectItem in Project.Instance.ProjectItems)
                {
                    var activeAlarms = new List<ActiveAlarm>(_helper.GetAlarms(projectItem));
                    
                    if (activeAlarms.Count > 0)
                    {
                        foreach (var alarm in activeAlarms)
                        {
                            var dataRow = table.NewRow();
                            // The row is added to the table before it is filled; BuildRow reaches
                            // the columns through dataRow.Table, which is the table the row was
                            // created from.
                            table.Rows.Add(dataRow);
                            BuildRow(dataRow, alarm);     
                        }
                    }
                }

                return;
            }
            
            foreach (var webNode in webNodes)
            {
                // Non-alarm nodes have a null project item name, which matches no item unless one
                // is itself named null, so they are skipped.
                var projectItem = GetProjectItem(webNode.NodeInfo.ProjectItemName);
               
                if (projectItem != null)
                {
                    var activeAlarms = new List<ActiveAlarm>(_helper.GetAlarms(projectItem));

                    if (activeAlarms.Count > 0)
                    {
                        // The index is checked against the list from this method's own refresh; if
                        // alarms changed since the tree was built, the row may show a different
                        // alarm, and an index past the end is dropped.
                        if (webNode.NodeInfo.AlarmIndex < activeAlarms.Count)
                        {
                            var newRow = table.NewRow();
                            table.Rows.Add(newRow);
                            BuildRow(newRow, activeAlarms[webNode.NodeInfo.AlarmIndex]);
                        }
                    }
                }
            }
        }

        private void BuildRow(DataRow dataRow, ActiveAlarm alarm)
        {
            foreach (DataColumn column in dataRow.Table.Columns)
            {
                // Key is the only column left unset.
                if (column.ColumnName == "Key")
                {
                    continue;
                }

                var index = dataRow.Table.Columns.IndexOf(column);
                dataRow[index] = GetCellValue(alarm, column);
            }
        }

        /// <summary>
        /// Four columns are computed here; every other column name is treated as an
        /// ActiveAlarmColumnType member name.
        /// </summary>
        private object GetCellValue(ActiveAlarm alarm, DataColumn column)
        {
            var condition = alarm.Alarm;

            switch (column.ColumnName)
            {
                case "AlarmType":
                    return GetAlarmType(condition);
                case "Selected":
                    return false;
                case "ProjectItemName":
                    return GetProjectItemName(alarm);
                case "AlarmIndex":
                    return GetAlarmIndex(alarm);
                default:
                    return GetAlarmValueByPropertyName(alarm, column, condition);
            }
        }

        /// <summary>
        /// Gives the alarm's position in the list of the project item that contains it, which is
        /// the same position that GetAlarm resolves. A warning is logged when no item contains the
        /// alarm.
        /// </summary>
        private object GetAlarmIndex(ActiveAlarm alarm)
        {
            var projectItem = GetProjectItem(alarm);
            if (projectItem == null)
            {
                WebControlProcessLog.Trace.TraceData(TraceEventType.Warning, 0, "projectItem is null");
            }
            return new List<ActiveAlarm>(_helper.GetAlarms(projectItem)).IndexOf(alarm);
        }

        private object GetProjectItemName(ActiveAlarm alarm)
        {
            // Assumes the alarm is in the snapshot; if no item contains it, the null result is
            // dereferenced here.
            return GetProjectItem(alarm).Name;
        }

        /// <summary>
        /// Scans every item's list without stopping early, so if several lists contain the alarm,
        /// the last item scanned wins; Contains compares with Equals.
        /// </summary>
        private IProjectItem GetProjectItem(ActiveAlarm alarm)
        {
            IProjectItem projectItem = null;

            foreach (var item in _helper.GetProjectItems())
            {
                var activeAlarms = new List<ActiveAlarm>(_helper.GetAlarms(item));

                if (activeAlarms.Contains(alarm))
                {
                    projectItem = item;
                }
            }
            return projectItem;
        }

        private static object GetAlarmValueByPropertyName(ActiveAlarm alarm, DataColumn column, IAlarmCondition condition)
        {
            // The condition name column shows the active alarm's own (full) name rather than the condition's.
            if (column.ColumnName == ActiveAlarmColumnType.ConditionName.ToString())
            {
                return alarm.Name;
            }

            try
            {
                // Column names that do not parse as an ActiveAlarmColumnType member are logged as
                // a warning, and the cell gets null.
                var type = Enum.Parse(typeof(ActiveAlarmColumnType), column.ColumnName);
                return ActiveAlarmColumnTypeHelper.GetStringValue(condition, (ActiveAlarmColumnType)type);
            }
            catch (Exception e)
            {
               WebControlProcessLog.Trace.TraceData(TraceEventType.Warning, 0, e);
            }

            return null;
        }

        private static object GetAlarmType(IAlarmCondition condition)
        {
            // Three states: active and acknowledged, active, and inactive; an inactive alarm
            // counts as inactive whether or not it was acknowledged.
            if (condition.Active)
            {
                return condition.Acked ? "ActiveAckedAlarm" : "ActiveAlarm";
            }

            return "InactiveAlarm";
        }

        private IProjectItem GetProjectItem(string name)
        {
            // Searches only the snapshot keys and takes the first exact name match.
            return _helper.GetProjectItems().FirstOrDefault(item => item.Name == name);
        }

        /// <summary>
        /// Lazily yields the project items whose ProjectItemType equals the enum's default value.
        /// </summary>
        public static IEnumerable<IProjectItem> GetProjectItems(Project project)
        {
            foreach (IProjectItem projectItem in project.ProjectItems)
            {
                if (projectItem.ProjectItemType == default(ProjectItemType))
                {
                    yield return projectItem;
                }
            }
        }

        private static void BuildTableColumns(DataTable table, IEnumerable<string> columns)
        {
            // Each display name is mapped to its enum member. The column is named with the member
            // name, so that GetAlarmValueByPropertyName can parse it back, and captioned with the
            // display name. A name that appears twice, or that clashes with a column from
            // CreateAlarmTable, makes Columns.Add throw DuplicateNameException.
            var columnTypes = columns.Select(columnName => (ActiveAlarmColumnType) TypeUtilities.GetEnumValueByDisplayName(columnName, typeof(ActiveAlarmColumnType)))
                .Select(columnTypeObj => columnTypeObj is ActiveAlarmColumnType ? columnTypeObj : default(ActiveAlarmColumnType));

            foreach (var columnType in columnTypes)
            {
                table.Columns.Add(new DataColumn(columnType.ToString(), typeof(string))
                                      {
                                          Caption = ActiveAlarmColumnTypeHelper.GetDisplayName(columnType)
                                      }
                );
            }
        }
        #endregion
    }
}
