/*
 * Turns the active-alarm snapshot of an AlarmsSource into a WebAlarmsTreeNode tree and into a
 * DataTable of alarm rows. BuildTree and BuildTable both refresh the snapshot first, so each call
 * reflects the alarms at that moment. In the tree, each alarm ends in a node whose NodeInfo stores
 * the project item name and the alarm's index in that item's list; BuildTable uses that pair to
 * find the alarm again, so it matches only while the item's list keeps the same order. Cell values
 * are chosen by column name, mostly read from the alarm condition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.WebControl.Lib.Alarms;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.SCADA.WebControl.Helpers
{
    public sealed class AlarmsWebTreeBuilder
    {
        readonly AlarmsSource _helper;
        public AlarmsWebTreeBuilder(AlarmsSource alarmHelper)
        {
            Constraints.ParameterNotNull(alarmHelper, "alarmHelper");

            _helper = alarmHelper;
        }

        public WebAlarmsTreeNode BuildTree()
        {
            // Returned when no project item is mapped; otherwise a separate node with a fixed
            // caption becomes the root instead.
            WebAlarmsTreeNode rootNode = new WebAlarmsTreeNode(string.Empty, null, AlarmNodeType.None);

            _helper.UpdateActiveAlarmsMap();

            if (_helper.Count == 0) return rootNode;

            WebAlarmsTreeNode projectNode = new WebAlarmsTreeNode("Проект", null, AlarmNodeType.None);

            foreach (IProjectItem item in _helper.GetProjectItems())
            {
                BuildTreeNodeRecursive(projectNode, item);
            }

            return projectNode;
        }

        /// <summary>
        /// Adds one branch per alarm of the item, reusing existing child nodes with the same name
        /// at each level.
        /// </summary>
        void BuildTreeNodeRecursive(WebAlarmsTreeNode projectNode, IProjectItem projectItem)
        {
            List<ActiveAlarm> alarms = new List<ActiveAlarm>(_helper.GetAlarms(projectItem));

            // The position in the list GetAlarms returns, stored in the alarm's NodeInfo as
            // AlarmIndex.
            int index = 0;

            foreach (ActiveAlarm alarm in alarms)
            {
                WebAlarmsTreeNode currentNode = projectNode;

                List<AlarmNodeInfo> pathInfoes = GetAlarmNodePath(alarm, projectItem.Name, index++);

                // The path is built leaf first, so it is walked backwards. Example: an alarm owned
                // by node B under A under RootNode gives [Alarm, Tag, B, A, ProjectItem],
                // descended as ProjectItem, A, B, Tag, Alarm.
                for (int i = pathInfoes.Count - 1; i >= 0; i--)
                {
                    AlarmNodeInfo pathInfo = pathInfoes[i];

                    // Children are matched by Name alone, so alarms sharing a tag or tree node
                    // share those branch nodes.
                    List<WebAlarmsTreeNode> nodes = currentNode.Childs.FindAll((node) => node.Name == pathInfo.Name);

                    WebAlarmsTreeNode node;

                    if (nodes.Count < 1)
                    {
                        node = new WebAlarmsTreeNode(pathInfo.Name, currentNode, pathInfo.NodeType);

                        currentNode.Childs.Add(node);
                    }
                    else
                    {
                        node = nodes[0];
                    }


                    // NodeInfo is overwritten on every visit, so a shared node keeps the info of
                    // the last alarm that passed through it.
                    node.NodeInfo = pathInfo;

                    currentNode = node;
                }
            }
        }

        /// <summary>
        /// Only the alarm entry carries the project item name and index; every other entry has null
        /// and -1.
        /// </summary>
        static List<AlarmNodeInfo> GetAlarmNodePath(ActiveAlarm alarm, string projectItemName, int index)
        {
            var path = new List<AlarmNodeInfo>
                           {new AlarmNodeInfo(projectItemName, index, alarm.Alarm.Name, AlarmNodeType.Alarm), new AlarmNodeInfo(null, -1, alarm.TagName, AlarmNodeType.Tag)};
            for (ObjectTreeNode current = alarm.OwnedNode; current != null; current = current.Parent)
            {
                // A node named "RootNode" is left out of the path.
                if (current.Name != "RootNode")
                {
                    path.Add(new AlarmNodeInfo(null, -1, current.Name, AlarmNodeType.ProjectTreeNode));
                }
            }
            // The owner is cast to ProjectItemBoundObject, so an alarm's OwnedNode must be of that
            // type here.
            path.Add(new AlarmNodeInfo(null, -1, ((ProjectItemBoundObject)alarm.OwnedNode).ProjectItem.Name, AlarmNodeType.ProjectItem));
            return path;
        }

        /// <summary>
        /// Columns are added before the refresh, so even an empty result carries the requested
        /// columns. A null webNodes means every alarm of every project item; otherwise only the
        /// alarms the given nodes point at.
        /// </summary>
        public DataTable BuildTable(IEnumerable<WebAlarmsTreeNode> webNodes, IEnumerable<string> columns)
        {
            DataTable dataTable = AlarmTableHelper.CreateAlarmTable();

            BuildTableColumns(dataTable, columns);

            _helper.UpdateActiveAlarmsMap();

            if (_helper.Count <= 0) return dataTable;

            BuildTable(dataTable, webNodes);

            return dataTable;
        }

        void BuildTable(DataTable table, IEnumerable<WebAlarmsTreeNode> webNodes)
        {
            if (webNodes == null)
            {
                // Iterates Project.Instance.ProjectItems rather than the map keys; an item missing
                // from the map gives no alarms.
                foreach (IProjectItem projectItem in Project.Instance.ProjectItems)
                {
                    List<ActiveAlarm> alarms = new List<ActiveAlarm>(_helper.GetAlarms(projectItem));

                    if (alarms.Count > 0)
                    {
                        foreach (ActiveAlarm projectItemAlarm in alarms)
                        {
                            DataRow row = table.NewRow();
                            // The row is attached before its cells are filled; BuildRow then
                            // writes through the row.
                            table.Rows.Add(row);
                            BuildRow(row, projectItemAlarm);
                        }
                    }
                }

                return;
            }

            foreach (WebAlarmsTreeNode treeNode in webNodes)
            {
                IProjectItem item = GetProjectItem(treeNode.NodeInfo.ProjectItemName);

                if (item != null)
                {
                    List<ActiveAlarm> alarms = new List<ActiveAlarm>(_helper.GetAlarms(item));

                    // Nodes whose index is past the current list are skipped: AlarmIndex 4 with 3
                    // alarms adds no row.
                    if (alarms.Count > 0 && treeNode.NodeInfo.AlarmIndex < alarms.Count)
                    {
                        DataRow row = table.NewRow();
                        table.Rows.Add(row);
                        BuildRow(row, alarms[treeNode.NodeInfo.AlarmIndex]);
                    }
                }
            }
        }
        
        private void BuildRow(DataRow dataRow, ActiveAlarm alarm)
        {
            foreach (DataColumn column in dataRow.Table.Columns)
            {
                // The Key column is left unset by this method.
                if (column.ColumnName == "Key") continue;

                int columnIndex = dataRow.Table.Columns.IndexOf(column);
                dataRow[columnIndex] = GetCellValue(alarm, column);
            }
        }

        /// <summary>
        /// Four column names get computed values, with Selected always false; every other column is
        /// read by its ActiveAlarmColumnType name.
        /// </summary>
        private object GetCellValue(ActiveAlarm alarm, DataColumn column)
        {
            IAlarmCondition condition = alarm.Alarm;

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

        private object GetAlarmIndex(ActiveAlarm alarm)
        {
            IProjectItem item = GetProjectItem(alarm);
            if (item == null) { WebControlLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, "projectItem is null"); }


            List<ActiveAlarm> activeAlarms = new List<ActiveAlarm>(_helper.GetAlarms(item));
            // List.IndexOf gives the alarm's position in its item's list, or -1 when the list does
            // not hold it.
            return activeAlarms.IndexOf(alarm);

        }

        private object GetProjectItemName(ActiveAlarm alarm)
        {
            IProjectItem item = GetProjectItem(alarm);

            return item.Name;
        }
        
        /// <summary>
        /// Scans every item and keeps the last one whose list contains the alarm, using the list's
        /// equality check.
        /// </summary>
        private IProjectItem GetProjectItem(ActiveAlarm alarm)
        {
            IProjectItem result = null;

            foreach (var key in _helper.GetProjectItems())
            {
                List<ActiveAlarm> activeAlarms = new List<ActiveAlarm>(_helper.GetAlarms(key));

                if (activeAlarms.Contains(alarm))
                {
                    result = key;
                }
            }

            return result;
        }

        private static object GetAlarmValueByPropertyName(ActiveAlarm alarm, DataColumn column, IAlarmCondition condition)
        {
           
            // The Alarm column shows the ActiveAlarm's own name rather than a condition value.
            if (column.ColumnName == ActiveAlarmColumnType.Alarm.ToString())
            {
                return alarm.Name;
            }
            try
            {
                // Enum.Parse throws for names that are not enum members; such columns are traced
                // as warnings and get null.
                object enumValue = Enum.Parse(typeof(ActiveAlarmColumnType), column.ColumnName);

                if (enumValue != null)
                {
                    return ActiveAlarmColumnTypeHelper.GetStringValue(condition, (ActiveAlarmColumnType)enumValue);
                }
            }
            catch (Exception ex)
            {
                WebControlLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, ex);
            }
            return null;
        }

        /// <summary>
        /// Active and not acked gives "ActiveAlarm", active and acked "ActiveAckedAlarm", and
        /// inactive "InactiveAlarm" whatever its acked state.
        /// </summary>
        private static object GetAlarmType(IAlarmCondition condition)
        {
            if (condition.Active)
            {
                if (!condition.Acked)
                {
                    return "ActiveAlarm";
                }
                else
                {
                    return "ActiveAckedAlarm";
                }
            }
            else
            {
                return "InactiveAlarm";
            }
        }

        /// <summary>
        /// Returns the first mapped item with that name, or null.
        /// </summary>
        IProjectItem GetProjectItem(string name)
        {
            foreach (IProjectItem item in _helper.GetProjectItems())
            {
                if (item.Name == name) { return item; }
            }

            return null;
        }

        public static IEnumerable<IProjectItem> GetProjectItems(Project project)
        {
            foreach (IProjectItem item in project.ProjectItems)
            {
                // Only items of type Box are yielded, lazily as the caller enumerates.
                if (item.ProjectItemType == ProjectItemType.Box)
                {
                    yield return item;    
                }

            }
        }

        static void BuildTableColumns(DataTable table, IEnumerable<string> columns)
        {
            foreach (string c in columns)
            {
                // Requested strings are display names; an unknown one maps to
                // ActiveAlarmColumnType.None. The column is named after the enum member, which
                // GetAlarmValueByPropertyName later parses back.
                object columnValue = TypeUtilities.GetEnumValueByDisplayName(c, typeof(ActiveAlarmColumnType));
                ActiveAlarmColumnType type = columnValue is ActiveAlarmColumnType ? (ActiveAlarmColumnType)columnValue : ActiveAlarmColumnType.None;

                table.Columns.Add(
                    new DataColumn(type.ToString(), typeof(string))
                    { Caption = ActiveAlarmColumnTypeHelper.GetDisplayName(type) });
            }
        }
    }
}
