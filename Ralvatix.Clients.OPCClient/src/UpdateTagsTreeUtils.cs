using System;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.Clients.OPCClient
{
	/// <summary>
	/// Сохраняет выбраную ноду.
	/// Обновляет дерево закладок.
	/// Выставляет ноду в дереве закладок, которая была выбрана до обновления дерева.
	/// </summary>
	public class UpdateTagsTreeUtils
	{
		private const string TagsTreeViewStateKey = "TagsTreeViewStateKey";

		/// <summary>
		/// Static, so one remembered path is shared by every tree that uses these helpers.
		/// </summary>
		private static string m_currentSelNodeName = null;

		/// <summary>
		/// Запомнить выбраную ноду.
		/// </summary>
		/// <param name="branchesTreeView">Дерево относительно которого запоминается нода.</param>
		public static void RememberCurrentSelectNode(TreeView branchesTreeView) {
			if (branchesTreeView != null && branchesTreeView.SelectedNode != null) {
				TreeViewState.GetState(TagsTreeViewStateKey).Save(branchesTreeView);
				// Only nodes that have a parent are remembered, so a selected root node is never
				// restored by path.
				if (branchesTreeView.SelectedNode.Parent != null) {
					m_currentSelNodeName = branchesTreeView.SelectedNode.FullPath;
				}
			}
		}

		/// <summary>
		/// Выбрать старую ноду.
		/// </summary>
		/// <param name="branchesTreeView">Дерево относительно которого ищется запомненная нода.</param>
		public static void SelectOldCurrentNode(TreeView branchesTreeView) {
			if (branchesTreeView != null) {
				if (!string.IsNullOrEmpty(m_currentSelNodeName)) {
					TreeViewState.GetState(TagsTreeViewStateKey).Update(branchesTreeView);
					branchesTreeView.SelectedNode = FindOldSelNode(branchesTreeView);
				}
				// Cleared after every restore attempt, so a path is used at most once.
				m_currentSelNodeName = String.Empty;
			}
		}

		private static TreeNode FindOldSelNode(TreeView branchesTreeView) {
			// Splitting on '.' assumes the tree's PathSeparator is '.'; node texts that contain a
			// dot will not be found.
			string[] nodeNames = m_currentSelNodeName.Split(new char[] { '.' });
			//искать подзакладки первого уровня
			TreeNodeCollection nodes = branchesTreeView.Nodes;
			TreeNode currNode = null;
			foreach (string nodeName in nodeNames) {
				currNode = null;
				//Искать в коллекции нод
				foreach (TreeNode node in nodes) {
					// Takes the first sibling with matching text, so a duplicate name always
					// resolves to the earlier node.
					if (node.Text == nodeName) {
						currNode = node;
						break;
					}
				}
				// currNode is reset on each level, so when a later segment is missing no node
				// is found.
				if (currNode==null) {
					return null;
				} else {
					nodes = currNode.Nodes;
				}
			}

			return currNode;
		}
	}
}
