/*
 * Saves and restores a TreeView's expanded nodes and scroll position as text paths built from node
 * Text values. Save walks chains of expanded nodes and records the full path of the deepest
 * expanded node on each chain, plus the top node's path. Update collapses the tree, expands each
 * recorded path one segment at a time by matching Text, then scrolls the recorded top node back to
 * the first row. GetState hands out one shared instance per key, so state saved under a key can be
 * restored later by any caller using that key.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// This class allows to save and restore the state of a System.Windows.Forms.TreeView.
    /// Stored are:
    /// (1) The expanded state of all nodes (nodes whose parent nodes are all expanded and
    /// no children are expanded).
    /// (2) The node, that is shown on top of the TreeView.
    /// </summary>
    public class TreeViewState 
    {
        /// <summary>
        /// Process-wide table from key to instance; entries are added on first request and never
        /// removed.
        /// </summary>
        private static readonly Hashtable s_states = new Hashtable() ;
        /// <summary>
        /// Null before any Save and after Save with a null tree, in which case Update only
        /// collapses.
        /// </summary>
        private IList m_stateStrings ;
        private string m_firstVisible ;

        /// <summary>Updates the state of the given TreeView to the stored state information.</summary>
        /// <param name="treeViewToUpdate">The System.Windows.Forms.TreeView to restore.</param>
        public void Update(TreeView treeViewToUpdate) 
        {
            if (treeViewToUpdate == null || treeViewToUpdate.Nodes.Count < 1) return ;
            
            // Collapsing first means only the stored paths end up expanded.
            treeViewToUpdate.CollapseAll() ;
            if (m_stateStrings == null) return ;

            foreach (string help in m_stateStrings)
            {
                // Splits at the first separator, e.g. "Root\A\B" gives "Root" and "A\B". The +1
                // skips one character, so this assumes a one-character separator.
                int index = help.IndexOf(treeViewToUpdate.PathSeparator, 0) ;
                string firstNodeName ;
                string remainingPath = "" ;
                if (index < 0) 
                {
                    firstNodeName = help ;
                }
                else 
                {
                    firstNodeName = help.Substring(0, index) ;
                    remainingPath = help.Substring(index+1) ;
                }

                // This loop does not stop at a match, so every top node with that text is
                // expanded.
                foreach (TreeNode topNode in treeViewToUpdate.Nodes)
                {
                    if (firstNodeName.Equals(topNode.Text)) 
                    {
                        if (!topNode.IsExpanded)
                        {
                            topNode.Expand() ;
                        }
                        if (remainingPath.Length > 0) 
                        {
                            UpdateNode(topNode, remainingPath, treeViewToUpdate.PathSeparator) ;
                        }
                    }        
                }
            }

            if (m_firstVisible != null) 
            {
                // Only the first character of the separator is used. If a name is not found,
                // currentNodes stays at the same level and the next name is searched there, so
                // lastNode is the deepest node that matched.
                string[] allNames = m_firstVisible.Split(new char[]{treeViewToUpdate.PathSeparator[0]}) ;
                TreeNode lastNode = null ;
                TreeNodeCollection currentNodes = treeViewToUpdate.Nodes ;
                foreach (string name in allNames) 
                {
                    foreach (TreeNode help in currentNodes) 
                    {
                        if (help.Text.Equals(name))
                        {
                            lastNode = help ;
                            currentNodes = help.Nodes ;
                            break ;
                        }
                    }
                   
                }
                if (lastNode != null) 
                {
                    lastNode.EnsureVisible() ;
                    // EnsureVisible expands ancestors and scrolls; setting TopNode then makes the
                    // node the first visible row.
                    treeViewToUpdate.TopNode = lastNode ;
                }
            }
        }

        /// <summary>Saves the state of the given TreeView.</summary>
        /// <param name="treeViewToSave">The System.Windows.Forms.TreeView for which to save the state.</param>
        public void Save(TreeView treeViewToSave)
        {
            if (treeViewToSave == null) 
            {
                m_stateStrings = null ;
                return ;
            }
            
            m_stateStrings = new ArrayList() ;
            if (treeViewToSave.Nodes != null)
            {
                foreach (TreeNode topNode in treeViewToSave.Nodes)
                {
                    // A collapsed top node is skipped with its whole subtree, even if nodes inside
                    // it are still marked expanded.
                    if (topNode != null && topNode.IsExpanded)
                    {
                        AddNode(topNode) ;
                    }
                }
            }
            if (treeViewToSave.TopNode != null) 
            {
                // When TopNode is null, the value from an earlier Save is kept.
                m_firstVisible = treeViewToSave.TopNode.FullPath ;
            }
        }

        /// <summary>Returns the TreeViewState object for the given key.</summary>
        /// <param name="key">The key with which to identify the state.</param>
        /// <returns>The singleton TreeViewState object for the given key.</returns>
        public static TreeViewState GetState(string key)
        {
            if (s_states.Contains(key)) 
            {
                return (TreeViewState) s_states[key] ;
            }
            else
            {
                TreeViewState tvs = new TreeViewState() ;
                s_states[key] = tvs ;
                return tvs ;
            }
        }

        /// <summary>
        /// Descends only through expanded children and records a node only when none of its
        /// children are expanded. For example, Root with expanded children A and C, whose own
        /// children are collapsed, gives "Root\A" and "Root\C"; expanding each path on restore also
        /// reopens Root.
        /// </summary>
        private void AddNode(TreeNode node)
        {
            bool hasChildren = false ;
            foreach (TreeNode child in node.Nodes) 
            {
                if (child.IsExpanded) 
                {
                    AddNode(child) ;
                    hasChildren = true ;
                }
            }
            if (!hasChildren) 
            {
                m_stateStrings.Add(node.FullPath) ;
            }
        }
        
        /// <summary>
        /// Same split as Update, but it stops at the first child whose text matches; if no child
        /// matches, the rest of the path is ignored.
        /// </summary>
        private static void UpdateNode(TreeNode parentNode, string nodePath, string pathSeparator)
        {
            if (parentNode == null || nodePath.Length < 1) return ;

            int index = nodePath.IndexOf(pathSeparator, 0) ;
            string firstNodeName ;
            string remainingPath = "" ;

            if (index < 0) 
            {
                firstNodeName = nodePath ;
            }
            else 
            {
                firstNodeName = nodePath.Substring(0, index) ;
                remainingPath = nodePath.Substring(index+1) ;
            }

            foreach (TreeNode node in parentNode.Nodes)
            {
                if (firstNodeName.Equals(node.Text)) 
                {
                    if (!node.IsExpanded)
                    {
                        node.Expand() ;
                    }
                    if (remainingPath.Length > 0) 
                    {
                        UpdateNode(node, remainingPath, pathSeparator) ;
                    }
                    return ;
                }        
            }
        }       
    }
}
