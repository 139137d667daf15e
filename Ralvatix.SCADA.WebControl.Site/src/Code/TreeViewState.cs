/*
 * Records which nodes of an ASP.NET TreeView are expanded and which is selected, keyed by a string
 * in a process-wide table, and puts that state back on a later render. Save stores the ValuePath
 * of the deepest expanded node on each branch, plus the selected node's ValuePath. Restore selects
 * that node, collapses the whole tree, then expands each saved path from the root down. GetState
 * returns the same instance for a key and creates an empty one on first use. This class never
 * removes entries, and Restore only has something to apply after Save has run.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;
using System.Collections.Generic;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Only instance fields are serialized; the static table is not part of an instance's state.
    /// </summary>
    [Serializable]
    public class TreeViewState
    {
        /// <summary>
        /// The table is shared by all requests in the process. GetState locks on it, but Save and
        /// Restore on one instance take no lock.
        /// </summary>
        private static readonly Hashtable States = new Hashtable();

        /// <summary>
        /// This is null until Save runs, and Save sets it back to null when it gets a null tree;
        /// Restore then applies only the selection.
        /// </summary>
        private List<string> _stateStrings;
        /// <summary>
        /// Holds at most one entry, the selected node's ValuePath.
        /// </summary>
        private readonly List<string> _selectedNodes = new List<string>();

        public void Restore(TreeView treeViewToUpdate)
        {
            if (treeViewToUpdate == null ||
                treeViewToUpdate.Nodes.Count < 1)
                return;

            // The selection is applied before CollapseAll, so a selected node inside a collapsed
            // branch stays selected but hidden unless a saved path opens it again.
            if (_selectedNodes.Count != 0)
            {
                TreeNode NodeToSelect = treeViewToUpdate.FindNode(_selectedNodes[0]);

                if (NodeToSelect != null)
                    NodeToSelect.Select();
            }

            treeViewToUpdate.CollapseAll();

            if (_stateStrings == null)
                return;

            // Each path is split at the first separator: "A/B/C" gives node name "A" and rest
            // "B/C". Names are compared with the node Value.
            foreach (string nodePath in _stateStrings)
            {
                // Save stored ValuePath, which is built with this same PathSeparator, so the paths
                // split on the separator they were joined with.
                int Pos = nodePath.IndexOf(treeViewToUpdate.PathSeparator, 0);

                string NodeName;
                string ChildNodePath = "";

                if (Pos < 0)
                {
                    NodeName = nodePath;
                }
                else
                {
                    NodeName = nodePath.Substring(0, Pos);
                    ChildNodePath = nodePath.Substring(Pos + 1);
                }

                // At the root, every node whose value matches is expanded. Below the root,
                // UpdateNode stops at the first match.
                foreach (TreeNode Node in treeViewToUpdate.Nodes)
                {
                    if (NodeName.Equals(Node.Value))
                    {
                        // A null Expanded state counts as collapsed, so the node is expanded.
                        if (!Node.Expanded.HasValue ||
                            !Node.Expanded.Value)
                            Node.Expand();

                        if (ChildNodePath.Length > 0)
                            UpdateNode(Node, ChildNodePath, treeViewToUpdate.PathSeparator.ToString());
                    }
                }
            }
        }

        public void Save(TreeView treeViewToSave)
        {
            // если переменная не определена, то выходим.
            if (treeViewToSave == null)
            {
                _stateStrings = null;
                return;
            }

            // The list is rebuilt from scratch. Only root nodes whose Expanded is true are walked;
            // null counts as not expanded.
            _stateStrings = new List<string>();

            if (treeViewToSave.Nodes != null)
                // пробегаемся по всем подузлам дерева.
                foreach (TreeNode Node in treeViewToSave.Nodes)
                {
                    if (Node != null && Node.Expanded.HasValue)
                    {
                        if (Node.Expanded.Value)
                            AddNode(Node);
                    }
                }
            
            // The old selection is cleared even when nothing is selected now, so Restore then
            // leaves the selection alone.
            _selectedNodes.Clear();

            if (treeViewToSave.SelectedNode != null)
                _selectedNodes.Add(treeViewToSave.SelectedNode.ValuePath);
        }

        public static TreeViewState GetState(string key)
        {
            // The check and the insert happen under one lock, so two requests that bring the same
            // new key share one instance.
            lock (States)
            {
                if (States.Contains(key))
                    return (TreeViewState)(States[key]);

                TreeViewState result = new TreeViewState();
                States[key] = result;

                return result;
            }
        }
        /// <summary>
        /// Метод добавления на дерево определенного узла.
        /// </summary> 
        /// <param name="node"> Узел. </param>
        private void AddNode(TreeNode node)
        {
            // Only the deepest expanded paths are kept. With separator '/', for root A expanded
            // with expanded child B and collapsed child C, only "A/B" is stored, because expanding
            // "A/B" in Restore also expands A.
            bool HasExpended = false;

            // пробегаемся по всем подузлам.
            foreach (TreeNode childNode in node.ChildNodes)
            {
                if (childNode.Expanded.HasValue)
                {
                    if (childNode.Expanded.Value)
                    {
                        AddNode(childNode);
                        HasExpended = true;
                    }
                }
            }

            if (!HasExpended)
            {
                _stateStrings.Add(node.ValuePath);
            }
        }

        /// <summary>
        /// Each call handles one path segment: it expands the first child whose Value matches and
        /// recurses on the rest. An empty path or a segment with no match ends the walk quietly,
        /// leaving the deeper nodes unexpanded.
        /// </summary>
        private static void UpdateNode(TreeNode parentNode, string nodePath, String pathSeparator)
        {
            if (parentNode == null || nodePath.Length < 1)
                return;

            int Pos = nodePath.IndexOf(pathSeparator, 0);

            string NodeName;
            string ChildNodePath = "";

            if (Pos < 0)
            {
                NodeName = nodePath;
            }
            else
            {
                NodeName = nodePath.Substring(0, Pos);
                ChildNodePath = nodePath.Substring(Pos + 1);
            }

            foreach (TreeNode Node in parentNode.ChildNodes)
            {
                if (NodeName.Equals(Node.Value))
                {
                    if (!Node.Expanded.HasValue ||
                        !Node.Expanded.Value)
                        Node.Expand();

                    if (ChildNodePath.Length > 0)
                        UpdateNode(Node, ChildNodePath, pathSeparator);

                    return;
                }
            }
        }
    }
}
