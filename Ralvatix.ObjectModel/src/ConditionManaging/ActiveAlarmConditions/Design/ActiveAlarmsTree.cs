/*
 * Shows the active alarms of the open project as a checkable tree that is rebuilt from scratch
 * each time the alarm source reports a change. OpenSource must run first, because it creates the
 * source that every lookup and rebuild reads. A rebuild saves the selection path, tree state and
 * check marks, clears and regrows the nodes, restores those states by full path and then raises
 * UpdateData. Every node carries a NodeInfo tag, and an alarm node maps back to its alarm through
 * its project item name and its index within that item.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings;

using Timer = System.Threading.Timer;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design
{
	internal sealed class ActiveAlarmsTree : TreeView
	{
		#region Private Fields

		/// <summary>
		/// Null until OpenSource runs and again after Dispose; GetActiveAlarms and CreateAlarmsTree
		/// both read it.
		/// </summary>
		private ActiveAlarmsWindowSource m_alarmsSource;
		/// <summary>
		/// Saved before the nodes are cleared and reapplied after they are regrown, so the tree's
		/// state survives each rebuild.
		/// </summary>
		private readonly TreeViewState m_treeState;
		/// <summary>
		/// Tag stored on every node; only alarm nodes carry a project item name and alarm index,
		/// and the rest get null and -1.
		/// </summary>
		private struct NodeInfo
		{
			public readonly string Name;
			public readonly string ImageKey;
			public readonly string ProjectItemName;
			/// <summary>
			/// Position of the alarm in the list the source returns for its project item, counted
			/// from 0 in CreateAlarmsTree.
			/// </summary>
			public readonly int AlarmIndex;
			public readonly NodeType NodeType;

			public NodeInfo(string projectItemName, int index, string name, string imageKey, NodeType nodeType)
			{
				ProjectItemName = projectItemName;
				AlarmIndex = index;
				Name = name;
				ImageKey = imageKey;
				NodeType = nodeType;
			}
		}

		private enum NodeType
		{
			Project,
			ProjectItem,
			ObjectTreeNode,
			Tag,
			Alarm
		}
		#endregion

		#region Public Events

		public event EventHandler UpdateData;
		#endregion

		#region Public Properties

		public int SelectedAlarmsCount { get; private set; }
		#endregion

		#region Public Constructors

		public ActiveAlarmsTree()
		{
			InitializeComponent();
			m_treeState = new TreeViewState();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Subscribing before Open lets an update raised while opening reach the tree.
		/// </summary>
		public void OpenSource()
		{
			m_alarmsSource = new ActiveAlarmsWindowSource();
			m_alarmsSource.AlarmsUpdated += OnAlarmsUpdated;
			m_alarmsSource.Open();
		}

		public IList<ActiveAlarm> GetActiveAlarms(IProjectItem projectItem)
		{
			return m_alarmsSource.GetActiveAlarms(projectItem);
		}

		/// <summary>
		/// With nothing selected the project root stands in. The node's own alarm comes first, and
		/// only when the source resolves one; for a non-alarm node that lookup uses a null item
		/// name and index -1. Every alarm node below it follows, depth first.
		/// </summary>
		public IEnumerable<ActiveAlarm> GetSelectedAlarms()
		{
			if (Nodes.Count < 1)
			{
				yield break;
			}
			TreeNode selectedNode = SelectedNode ?? Nodes[0];

			ActiveAlarm parentAlarm = GetActiveAlarm(selectedNode);
			if (parentAlarm != null)
			{
				yield return parentAlarm;
			}

			foreach (TreeNode node in GetAlarmNodes(selectedNode))
			{
				yield return GetActiveAlarm(node);
			}
		}

		/// <summary>
		/// Only checked alarm nodes under the project item nodes are yielded, so a checked folder
		/// counts through the children its mark was passed to.
		/// </summary>
		public IEnumerable<ActiveAlarm> GetCheckedAlarms()
		{
			if (Nodes.Count < 1)
			{
				yield break;
			}
			foreach (TreeNode objectTreeNode in Nodes[0].Nodes)
			{
				foreach (TreeNode node in GetAlarmNodes(objectTreeNode))
				{
					if (node.Checked)
					{
						yield return GetActiveAlarm(node);
					}
				}
			}
		}

		/// <summary>
		/// Setting Checked on each child raises this handler again for that child, so one mark
		/// spreads through the whole subtree.
		/// </summary>
		protected override void OnAfterCheck(TreeViewEventArgs e)
		{
			foreach (TreeNode node in e.Node.Nodes)
			{
				node.Checked = e.Node.Checked;
			}
			base.OnAfterCheck(e);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Check marks keyed by full node path, filled before a rebuild and read after it.
		/// </summary>
		private Dictionary<string, bool> m_checkStateMap;

		private void SaveCheckState()
		{
			m_checkStateMap = new Dictionary<string, bool>();
			foreach (TreeNode treeNode in Nodes)
			{
				AddNodeState(treeNode);
			}
		}

		/// <summary>
		/// Paths that no longer exist are skipped. Setting a parent also resets its children
		/// through OnAfterCheck, so the final marks depend on the order in which the map is
		/// enumerated.
		/// </summary>
		private void UpdateCheckState()
		{
			foreach (KeyValuePair<string, bool> pair in m_checkStateMap)
			{
				TreeNode treeNode = GetNode(pair.Key);
				if (treeNode != null)
				{
					treeNode.Checked = pair.Value;
				}
			}
		}

		/// <summary>
		/// Searches the whole tree for nodes keyed by the last path segment and keeps the one whose
		/// FullPath matches exactly; with a backslash separator, "P\Item\Tag" searches for "Tag".
		/// This relies on CreateAlarmsTree giving each node the same key and text.
		/// </summary>
		private TreeNode GetNode(string fullPath)
		{
			if (fullPath == null)
			{
				return null;
			}
			int index = fullPath.LastIndexOf(PathSeparator);
			string s = index == -1 || index == fullPath.Length - 1 ? fullPath : fullPath.Substring(index + 1);
			TreeNode[] nodes = Nodes.Find(s, true);
			if (nodes.Length < 1)
			{
				return null;
			}
			foreach (TreeNode node in nodes)
			{
				if (node.FullPath == fullPath)
				{
					return node;
				}
			}
			return null;
		}

		private void AddNodeState(TreeNode treeNode)
		{
			m_checkStateMap.Add(treeNode.FullPath, treeNode.Checked);
			foreach (TreeNode node in treeNode.Nodes)
			{
				AddNodeState(node);
			}
		}

		private void SelectNode(string fullPath)
		{
			TreeNode treeNode = GetNode(fullPath);
			if (treeNode != null)
			{
				SelectedNode = treeNode;
			}
		}

		/// <summary>
		/// BeginInvoke queues the rebuild on the control's thread and needs a window handle, so an
		/// update that arrives before the handle exists is dropped.
		/// </summary>
		private void OnAlarmsUpdated(object sender, EventArgs e)
		{
			if (IsHandleCreated)
			{
				BeginInvoke(new SimpleAction(UpdateTree));
			}
		}

		/// <summary>
		/// A queued call can run after the control is disposed, hence the early return.
		/// </summary>
		private void UpdateTree()
		{
			if (IsDisposed)
			{
				return;
			}
			BeginUpdate();
			// Selection, tree state and check marks are captured before Nodes.Clear discards the
			// nodes that hold them.
			string selectedNodeFullPath = SelectedNode != null ? SelectedNode.FullPath : null;
			m_treeState.Save(this);
			SaveCheckState();

			Nodes.Clear();
			CreateAlarmsTree();

			// Marks, tree state and selection are restored in that order; a saved selection path
			// that no longer exists is skipped.
			UpdateCheckState();
			m_treeState.Update(this);
			SelectNode(selectedNodeFullPath);

			SelectedAlarmsCount = new List<ActiveAlarm>(GetSelectedAlarms()).Count;
			EndUpdate();
			// Raised after EndUpdate, so handlers see the finished tree and the new
			// SelectedAlarmsCount.
			OnUpdateData();
		}

		private void OnUpdateData()
		{
			EventHandler updateDataHandler = UpdateData;
			if (updateDataHandler != null)
			{
				updateDataHandler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Leaves the tree empty when no project is open. Within each project item, alarms are
		/// indexed from 0, and each alarm's path is merged in below the root, reusing a same-named
		/// child where one exists; the latest path through a reused node overwrites its tag.
		/// </summary>
		private void CreateAlarmsTree()
		{
			Project project = Project.Instance;
			if (project == null)
			{
				return;
			}
			TreeNode rootNode = Nodes.Add(project.Name, project.Name, "Project", "Project");
			rootNode.Tag = new NodeInfo(null, -1, project.Name, "Project", NodeType.Project);

			foreach (IProjectItem projectItem in ActiveAlarmHelper.ProjectItems)
			{
				int eventIndex = 0;
				foreach (ActiveAlarm activeAlarm in m_alarmsSource.GetActiveAlarms(projectItem))
				{
					TreeNode currentNode = rootNode;
					List<NodeInfo> nodePath = GetAlarmNodePath(activeAlarm, projectItem.Name, eventIndex++);
					// The path runs from the alarm up to the project item, so walking it backwards
					// adds nodes top down.
					for (int i = nodePath.Count - 1; i >= 0; i--)
					{
						NodeInfo info = nodePath[i];
						TreeNode[] findNodes = currentNode.Nodes.Find(info.Name, false);
						TreeNode newNode = findNodes.Length < 1 ? currentNode.Nodes.Add(info.Name, info.Name, info.ImageKey, info.ImageKey) : findNodes[0];
						newNode.Tag = info;
						currentNode = newNode;
					}
				}
			}
		}

		private ActiveAlarm GetActiveAlarm(TreeNode node)
		{
			NodeInfo info = (NodeInfo)node.Tag;
			return m_alarmsSource.GetActiveAlarm(info.ProjectItemName, info.AlarmIndex);
		}

		/// <summary>
		/// Builds the path leaf first: the alarm, its tag, the owning object and each ancestor
		/// except one named "RootNode", then the project item. For object Pump in folder Area the
		/// list is Alarm, Tag, Pump, Area, Item, and the tree becomes Item &gt; Area &gt; Pump &gt;
		/// Tag &gt; Alarm.
		/// </summary>
		private static List<NodeInfo> GetAlarmNodePath(ActiveAlarm alarm, string projectItemName, int index)
		{
			List<NodeInfo> result = new List<NodeInfo>
			{
				new NodeInfo(projectItemName, index, alarm.Alarm.Name, "Alarm", NodeType.Alarm),
				new NodeInfo(null, -1, alarm.TagName, "Tag", NodeType.Tag)
			};
			for (ObjectTreeNode currentParent = alarm.OwnedNode; currentParent != null; currentParent = currentParent.Parent)
			{
				if (currentParent.Name != "RootNode")
				{
					result.Add(new NodeInfo(null, -1, currentParent.Name, currentParent.IsFolder ? "Folder" : "Object", NodeType.ObjectTreeNode));
				}
			}
			result.Add(new NodeInfo(null, -1, alarm.OwnedNode.ProjectItem.Name, "ProjectItem", NodeType.ProjectItem));
			return result;
		}

		/// <summary>
		/// Depth-first walk that yields alarm nodes and never looks below them.
		/// </summary>
		private static IEnumerable<TreeNode> GetAlarmNodes(TreeNode rootNode)
		{
			foreach (TreeNode node in rootNode.Nodes)
			{
				if (((NodeInfo)node.Tag).NodeType == NodeType.Alarm)
				{
					yield return node;
				}
				else
				{
					foreach (TreeNode alarmNode in GetAlarmNodes(node))
					{
						yield return alarmNode;
					}
				}
			}
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The source is released whatever the value of disposing and is then set to null, so a
			// second call skips it.
			if (m_alarmsSource != null)
			{
				m_alarmsSource.Dispose();
				m_alarmsSource = null;
			}
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

	}
}
