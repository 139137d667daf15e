/*
 * Controls the node of a script descriptor type tree. Only folder nodes are added, removal runs
 * through TreeViewHelper's removal scope, and each new node goes just before the last node already
 * present.
 */
using System;

using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Utilities;



namespace Ralvatix.ObjectModel.Trees.Design
{
	public class ScriptDescriptorTypeTreeTreeNodeActions : ObjectTreeTreeNodeActions
	{
		#region Protected methods

		protected override void AddObjectTreeNode( 
            object parent, 
            ObjectTreeNode node,
            bool isExpand )
		{
            if (node == null)
            {
                throw new ArgumentNullException("node", Strings.ArgumentNull);
            }
            // Non-folder nodes are skipped without notice; a folder gets an expand marker only
            // when it holds folders.
            if (node.IsFolder)
            {
                this.Owner.TreeViewHelper.AddObjectToTreeView(parent, node, node.Nodes.FoldersCount != 0, isExpand);
            }
		}

		protected override void RemoveObjectTreeNode( 
            ObjectTreeNode node )
		{
            if (node == null)
            {
                throw new ArgumentNullException("node", Strings.ArgumentNull);
            }
            // The scope returned by BeginRemoveObjectFromTreeView is disposed right away, with no
            // work inside it.
            using (
                this.Owner.TreeViewHelper.BeginRemoveObjectFromTreeView(node))
            {
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="node"></param>
        /// <param name="parentNodes"></param>
        /// <returns>New node added to the tree</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when
        /// the <paramref name="parentNodes"/> is null.</exception>
        protected override TreeNode AddToTree(TreeNode node, TreeNodeCollection parentNodes)
        {
            if (parentNodes == null)
            {
                throw new ArgumentNullException("parentNodes", Strings.ArgumentNull);
            }
            // With three nodes present, the new node goes at index 2, ahead of the last one.
            parentNodes.Insert(parentNodes.Count - 1, node);
            return node;
        }

		#endregion
	}
}
