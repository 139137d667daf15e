/*
 * Keeps the tree view in step with an ObjectTree. Initialize subscribes to the tree's NodesChanged
 * and Dispose unsubscribes. AddSubItems fills the view with the root's top-level nodes, and later
 * adds, removals and swaps arrive through OnNodesChanged, each applied between BeginUpdate and
 * EndUpdate. Removal goes depth-first through RemoveObjectTreeNode and
 * RemoveObjectTreeNodeSubitems, each node inside its own removal scope from the helper.
 */
namespace Ralvatix.ObjectModel.Trees.Design
{
    using System;
    using System.ComponentModel;
    using Ralvatix.Tools.ViewControllers;
    using System.ComponentModel.Design;
    using Ralvatix.Tools.ViewControllers.Trees;
    using System.Windows.Forms;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.Collections;
    using TD.SandDock;

    public class ObjectTreeTreeNodeActions : TreeNodeActions
    {
        protected ObjectTree ObjectTree
        {
            get
            {
                // Item must be an ObjectTree; any other type throws InvalidCastException.
                return (ObjectTree)Item;
            }
        }

        /// <summary>
        /// Initializes this object and subscribes to node changes of the tree.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Subscribed after base initialisation. Until Dispose removes the handler, the tree's
            // event keeps this object referenced.
            ObjectTree.NodesChanged += OnNodesChanged;
        }

        /// <summary>
        /// Unsubscribes from node changes of the tree and releases the base resources.
        /// </summary>
        public override void Dispose()
        {
            ObjectTree.NodesChanged -= OnNodesChanged;
            base.Dispose();
        }


        protected override void AddSubItems()
        {
            foreach (ObjectTreeNode node in ObjectTree.RootNode.Nodes)
            {
                // Top-level nodes go under the tree object and are expanded; nodes added later
                // arrive collapsed.
                AddObjectTreeNode(ObjectTree, node, true);
            }
        }

        private void OnNodesChanged(object sender,
           CollectionChangeEventArgs e)
        {
            // Redraw is suspended here; the finally block resumes it even if a handler throws.
            Owner.TreeView.BeginUpdate();
            try
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        ObjectTreeNode node = (ObjectTreeNode)e.Element;
                        object parent = node.Parent;
                        // Children of the root are placed under the tree object, the same parent
                        // AddSubItems uses for them.
                        if (parent == node.Tree.RootNode)
                        {
                            parent = node.Tree;
                        }
                        AddObjectTreeNode(parent, node, false);
                        break;
                    case CollectionChangeAction.Remove:
                        TreeNodeViewControllerTag tag = Owner.TreeViewHelper.GetTagByObject(e.Element);
                        // An element with no tag in the view is skipped. Otherwise the tag is
                        // disposed only after the node and its subitems are removed.
                        if (tag != null)
                        {
                            RemoveObjectTreeNode((ObjectTreeNode)e.Element);
                            tag.Dispose();
                        }
                        break;
                    case CollectionChangeAction.Refresh:
                        CollectionRefreshEventArgs refreshArg = e as CollectionRefreshEventArgs;
                        if (refreshArg != null)
                        {
                            // A swap happens only when a refresh names a down node and both nodes
                            // have view tags; other refresh events change nothing.
                            if (refreshArg.DownNode != null)
                            {
                                TreeNodeViewControllerTag movedTag =
                                   Owner.TreeViewHelper.GetTagByObject(refreshArg.MovedNode);
                                TreeNodeViewControllerTag downTag =
                                   Owner.TreeViewHelper.GetTagByObject(refreshArg.DownNode);

                                if (movedTag != null && downTag != null)
                                {
                                    Owner.TreeViewHelper.SwapNodes(movedTag.Owner, downTag.Owner);
                                }
                            }
                        }
                        break;
                }
            }
            finally
            {
                Owner.TreeView.EndUpdate();
            }
        }

        #region Protected methods

        /// <summary>
        /// Adds the node to the view under the given parent.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        /// <param name="node">The node to add.</param>
        /// <param name="isExpand">Whether the node is expanded.</param>
        protected virtual void AddObjectTreeNode(object parent, ObjectTreeNode node, bool isExpand)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node", Ralvatix.ObjectModel.Resources.Strings.ArgumentNull);
            }

            // The node is marked expandable when it has any children; the children themselves are
            // not added here.
            bool existVisibleChildren = node.Nodes.Count != 0;
            Owner.TreeViewHelper.AddObjectToTreeView(parent, node, existVisibleChildren, isExpand);
        }

        /// <summary>
        /// Removes the node and its subitems from the view.
        /// </summary>
        /// <param name="node">The node to remove.</param>
        protected virtual void RemoveObjectTreeNode(ObjectTreeNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node", Ralvatix.ObjectModel.Resources.Strings.ArgumentNull);
            }

            // Subitems are removed inside this removal scope, before the scope is disposed.
            using (Owner.TreeViewHelper.BeginRemoveObjectFromTreeView(node))
            {
                // When the helper reports IsSubNodeIsTemporaryNode for this node, its children are
                // not walked.
                if (!Owner.TreeViewHelper.IsSubNodeIsTemporaryNode(node))
                {
                    RemoveObjectTreeNodeSubitems(node);
                }
            }
        }

        /// <summary>
        /// removes the from view all subitems of node
        /// </summary>
        /// <param name="node">The node whose subitems are removed.</param>
        protected virtual void RemoveObjectTreeNodeSubitems(ObjectTreeNode node)
        {
            foreach (ObjectTreeNode subItem in node.Nodes)
            {
                // Recurses through RemoveObjectTreeNode, so each level opens its own removal scope
                // and the deepest scopes close first.
                RemoveObjectTreeNode(subItem);
            }
        }

        #endregion

    }
}
