/*
 * Controls the node of a tag descriptor type tree. Only visible folder nodes are added, removal
 * runs through TreeViewHelper's removal scope, and each new node goes just before the last node
 * already present.
 */
using System;

using System.Windows.Forms;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Utilities;



namespace Ralvatix.ObjectModel.Trees.Design
{
	public class TagDescriptorTypeTreeTreeNodeActions : ObjectTreeTreeNodeActions
	{
		#region Protected methods

        protected override void AddObjectTreeNode(
            object parent,
            ObjectTreeNode node,
            bool isExpand)
        {
            Constraints.CheckNotNull(parent, "parent");

            // A null node or a node of another type throws ArgumentException, not
            // ArgumentNullException, since the as cast gives null in both cases.
            TagDescriptorTypeTreeNode treeNode =
                node as TagDescriptorTypeTreeNode;

            if (treeNode == null)
            {
                throw new ArgumentException(
                    Strings.Argument_must_be_TagDescriptorTypeTreeNode,
                    "node");
            }

            if (treeNode.Visible && treeNode.IsFolder)
            {
                // The expand marker follows HasVisibleSubfolders rather than a folder count.
                this.Owner.TreeViewHelper.AddObjectToTreeView(
                    parent, node, treeNode.HasVisibleSubfolders, isExpand );
            }
        }

		protected override void RemoveObjectTreeNode( 
            ObjectTreeNode node )
		{
            if (node == null)
            {
                throw new ArgumentNullException("node", Strings.ArgumentNull);
            }
            // The removal scope is disposed at once, with nothing done inside it.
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
            // With two nodes present, the new node goes at index 1, before the last one.
            parentNodes.Insert(parentNodes.Count - 1, node);
            return node;
        }

		#endregion
	}
}
