/*
 * Controls the node of a tagged-object holder tree node. Its text follows NameChanged between
 * Initialize and Dispose, and every child object node is added. AddToTree places each node at its
 * object's index among its parent object's children. When that index can't be found, placement
 * falls back to the inherited AddToTree.
 */
using System;

using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;



namespace Ralvatix.ObjectModel.Trees.Design
{
	public class TaggedObjectHolderTreeNodeTreeNodeActions : Ralvatix.Tools.ViewControllers.Trees.TreeNodeActions
	{
		#region Private methods

		private TaggedObjectHolderTreeNode TaggedObjectHolderTreeNode
		{
			get
			{
				return (TaggedObjectHolderTreeNode)Item;
			}
		}

		#endregion

		#region Protected Methods

		protected override void Initialize()
		{
			base.Initialize ();
			this.TaggedObjectHolderTreeNode.NameChanged +=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );
		}

		public override void Dispose()
		{
			this.TaggedObjectHolderTreeNode.NameChanged -=
				new System.ComponentModel.PropertyChangedEventHandler( this.NameChanged );

			base.Dispose ();
		}

		protected override void AddSubItems()
		{
            AddObjectTreeNodeSubItems(this.TaggedObjectHolderTreeNode);
        }

        private void AddObjectTreeNodeSubItems(ObjectTreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node", Strings.ArgumentNull);
            }
            foreach (ObjectTreeNode childNode in node.Nodes)
            {
                // Unlike the folder-only node actions, every child is added, and the expand marker
                // counts all of the child's children.
                bool hasSubItems = childNode.Nodes.Count != 0;
                this.Owner.TreeViewHelper.AddObjectToTreeView(node, childNode, hasSubItems, true);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="node"></param>
        /// <param name="parentNodes"></param>
        /// <returns>New node added to the tree</returns>
        /// <exception cref="System.ArgumentNullException">Thrown when
        /// the <paramref name="parentNodes"/> is null.</exception>
        protected override TreeNode AddToTree(
            TreeNode node,
            TreeNodeCollection parentNodes)
        {
            if (parentNodes == null)
            {
                throw new ArgumentNullException("parentNodes", Strings.ArgumentNull);
            }
            // The node's Tag must be a ViewControllerTag, or the cast throws.
            ViewControllerTag tag = (ViewControllerTag)node.Tag;
            ObjectTreeNode otn = tag.Item as ObjectTreeNode;
            // Items that are not object tree nodes, have no parent, or are missing from the
            // parent's list use the base placement.
            if (otn == null)
            {
                return base.AddToTree(node, parentNodes);
            }

            ObjectTreeNode parentOtn = otn.Parent;
            if (parentOtn == null)
            {
                return base.AddToTree(node, parentNodes);
            }
            
            int nodeIndex = parentOtn.Nodes.IndexOf(otn);
            if (nodeIndex < 0)
            {
                return base.AddToTree(node, parentNodes);
            }

            // The index counts all of the parent's children, not only those already shown: a child
            // at index 2 of [A, B, C] is inserted at 2.
            parentNodes.Insert(nodeIndex, node);

            return node;
        }



        #endregion
    }
}
