using System;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.SCADA.WebControl.Lib.Alarms;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// The class contains helper methods to include alarms in the list of nodes.
    /// </summary>
    public class AlarmTreeViewHelper
    {
        /// <summary>
        /// Kept in a field for the private lookups, so one instance should not run two enumerations
        /// at the same time.
        /// </summary>
        private AlarmHeirarchicalDataSource _dataSource;
        /// <summary>
        /// A method that returns a list of nodes with an alarm.
        /// </summary>
        /// <param name="tree">Tree with nodes type <see cref="Lib.HierarchicalDataSource.WebAlarmsTreeNode" /></param>
        /// <param name="dataSource">The data source containing information about the active alarms user system.</param>
        /// <returns>Node list with an alarm type <see cref="Lib.HierarchicalDataSource.WebAlarmsTreeNode" /></returns>
        public IEnumerable<WebAlarmsTreeNode> GetAlarmsNodes(TreeView tree, AlarmHeirarchicalDataSource dataSource)
        {
            // Because this is an iterator, these argument checks run only when enumeration starts,
            // not at the call.
            if (tree == null)
                throw new ArgumentNullException("tree");

            if (dataSource == null)
                throw new ArgumentNullException("dataSource");

            this._dataSource = dataSource;

            // An empty tree yields nothing.
            if (tree.Nodes.Count < 1)
                yield break;

            // With no selection, the search starts from the first top-level node.
            var rootNode = (tree.SelectedNode)?? tree.Nodes[0];

            var rootAlarm = GetActiveAlarm(rootNode);

            if (rootAlarm != null)
            {
                // The start node is included only if it is itself an active alarm.
                yield return rootAlarm;
            }

            foreach (var alarmNode in GetAlarmNodes(rootNode))
            {
                // GetAlarmNodes returns only nodes whose web node is an ActiveAlarm, so these
                // results are not null.
                yield return GetActiveAlarm(alarmNode);
            }
        }

        private WebAlarmsTreeNode GetActiveAlarm( TreeNode node )
        {
            var baseNode = GetWebNode(node);

            if (baseNode == null)
                return null;

            if (baseNode.NodeType!= AlarmNodeType.Alarm)
                return null;

            return baseNode;
        }

        private WebAlarmsTreeNode GetWebNode(TreeNode node)
        {
            // Nodes without a value path cannot be mapped to hierarchy data.
            if (string.IsNullOrEmpty(node.ValuePath))
                return null;

            var hierarchyData = _dataSource.GetHierarchyData(node.ValuePath);

            if (hierarchyData == null)
                return null;

            // Assumes every item in the data source is a WebAlarmsTreeNode; any other type throws
            // here.
            return (WebAlarmsTreeNode)hierarchyData.Item;
        }

        private IEnumerable<TreeNode> GetAlarmNodes(TreeNode rootNode)
        {
            // Descent stops at each active alarm, so alarms nested under another alarm are not
            // returned.
            foreach (TreeNode node in rootNode.ChildNodes)
            {
                var WebNode = GetWebNode(node);

                // Unmapped nodes are skipped together with their subtrees.
                if (WebNode == null)
                    continue;

                if (WebNode.NodeType == AlarmNodeType.Alarm)
                {
                    yield return node;
                }
                else
                {
                    foreach (var alarmNode in GetAlarmNodes(node))
                    {
                        yield return alarmNode;
                    }
                }
            }
        }
    }
}
