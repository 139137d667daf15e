/*
 * Keeps a WinForms tree view in step with the current project. The static Project.Opened and
 * Project.Closed events drive LoadProject and UnLoadProject. While a project is loaded, its
 * ProjectItemsChanged event adds or removes item nodes. Loading adds the project node, expands it
 * and its first level, and takes the project's undo policy. Unloading removes the nodes, clears
 * any multi-selection and the clipboard, and disables undo. Removal walks down from project to
 * items, to each item's ObjectTree chosen by TreeId, to tree nodes, and then to their tag
 * descriptors and presentations, each inside a BeginRemoveObjectFromTreeView scope.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using System.ComponentModel;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;

namespace Ralvatix.ObjectModel.Trees.Design
{
	public abstract class ObjectModelTreeBuilder : TreeBuilderBase
	{
		/// <summary>
		/// Selects which of an item's trees, through GetTreeByTreeId, this builder tears down when
		/// the item is removed.
		/// </summary>
		protected abstract Guid TreeId { get; }

		protected internal abstract void AddProjectItemSubItems(IProjectItem item);
		/// <summary>
		/// Called with isExpand true both when the project's items are added in bulk and when a
		/// single item is added later.
		/// </summary>
		protected abstract void AddProjectItem(IProjectItem item, Boolean isExpand);

		#region public

		/// <summary>
		/// Subscribing to static events keeps this builder referenced until Dispose unsubscribes,
		/// so every instance must be disposed.
		/// </summary>
		protected ObjectModelTreeBuilder(TreeView treeView, TreeBuilderMode mode)
			: base(treeView, mode)
		{
			Project.Opened += OnProjectOpened;
			Project.Closed += OnProjectClosed;
		}

		public override void LoadProject()
		{
			// With no open project nothing is added, and the undo policy is left as it was.
			if (Project.Instance != null)
			{
				TreeView.BeginUpdate();
				try
				{
					AddProject();
					UndoPolicy = Project.Instance.UndoPolicy;
				}
				finally
				{
					// EndUpdate sits in finally so redrawing resumes even if AddProject throws.
					TreeView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Runs even when no project is open; RemoveProject checks for that itself.
		/// </summary>
		public override void UnLoadProject()
		{
			TreeView.BeginUpdate();
			try
			{
				RemoveProject();
				TreeViewMultiSelection multiSelectionTreeView = TreeView as TreeViewMultiSelection;
				if (multiSelectionTreeView != null)
				{
					multiSelectionTreeView.ClearSelectedNodes();
				}
				// Clears the system clipboard as well, not only the tree's own state.
				Clipboard.Clear();
				UndoPolicy = UndoPolicy.Disabled;
			}
			finally
			{
				TreeView.EndUpdate();
			}
		}

		#endregion

		protected virtual void AddProject()
		{
			Project project = Project.Instance;
			if (project != null)
			{
				// The third argument tells the helper whether the project has any items; the node
				// is added with no parent as a root.
				TreeNode projectNode = TreeViewHelper.AddObjectToTreeView(null, project, project.ProjectItems.Count != 0, false);
				projectNode.Expand();
				if (projectNode.Nodes.Count > 0)
				{
					foreach (TreeNode subNode in projectNode.Nodes)
					{
						subNode.Expand();
					}
				}
				// Subscribed only after the nodes exist; RemoveProject unsubscribes before nodes
				// are torn down.
				project.ProjectItemsChanged += OnProjectItemsChanged;
			}
		}

		protected override Boolean CheckConsistency(Object parent, Object child)
		{
			return ObjectModelConsistency.Check(parent, child);
		}

		/// <summary>
		/// Requires an open project, because Project.Instance is dereferenced without a null check.
		/// </summary>
		internal void AddProjectSubItems()
		{
			Project prj = Project.Instance;
			prj.ProjectItems.ForEach(delegate(IProjectItem item)
			    {
			      AddProjectItem(item, true);
			    });
		}

		protected virtual void RemoveProjectItem(IProjectItem item)
		{
			// The item's sub-items are torn down inside the removal scope returned for the item
			// itself.
			using (TreeViewHelper.BeginRemoveObjectFromTreeView(item))
			{
				if (!TreeViewHelper.IsSubNodeIsTemporaryNode(item))
				{
					RemoveProjectItemSubItems(item);
				}
			}
		}

		protected virtual void RemoveProjectItemSubItems(IProjectItem item)
		{
			RemovePrimaryTree(item.GetTreeByTreeId(TreeId));
		}

		protected void RemovePrimaryTree(ObjectTree item)
		{
			// An item without this builder's tree (a normal item under the library builder) has none to remove.
			if (item == null)
			{
				return;
			}
			using (TreeViewHelper.BeginRemoveObjectFromTreeView(item))
			{
				if (!TreeViewHelper.IsSubNodeIsTemporaryNode(item))
				{
					RemoveTreeSubitems(item);
				}
			}
		}
		
        private void RemoveTreeSubitems(ObjectTree item)
		{
			// Only the root node's children are passed on; the root node gets no removal scope of
			// its own.
			foreach (ObjectTreeNode node in item.RootNode.Nodes)
			{
				RemoveTaggedObjectTreeNode(node);
			}
		}

		/// <summary>
		/// Unlike RemovePrimaryTree, a null argument here is an error rather than a no-op.
		/// </summary>
		protected void RemoveTaggedObjectTreeNode(ObjectTreeNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node", Strings.ArgumentNull);
			}
			using (TreeViewHelper.BeginRemoveObjectFromTreeView(node))
			{
				if (!TreeViewHelper.IsSubNodeIsTemporaryNode(node))
				{
					RemoveTaggedObjectTreeNodeSubItems(node);
				}
			}
		}

		protected override Boolean IsSubFilter(Type chekedType, Type filteredType)
		{
			// A type passes the filter if either the base rule or the object-model consistency
			// rule accepts it.
			return base.IsSubFilter(chekedType, filteredType) || ObjectModelConsistency.Check(chekedType, filteredType);
		}

		public override void Dispose()
		{
			// If RemoveProject throws, the two unsubscriptions are skipped, but base.Dispose still
			// runs.
			try
			{
				RemoveProject();
				Project.Opened -= OnProjectOpened;
				Project.Closed -= OnProjectClosed;
			}
			finally
			{
				base.Dispose();
			}
		}

		private void OnProjectOpened(Object sender, EventArgs e)
		{
			LoadProject();
		}

		private void OnProjectClosed(Object sender, EventArgs e)
		{
			UnLoadProject();
		}

		/// <summary>
		/// Any action other than Add, including Refresh, is handled as a removal.
		/// </summary>
		private void OnProjectItemsChanged(Object sender, CollectionChangeEventArgs e)
		{
			TreeView.BeginUpdate();
			try
			{
				if (e.Action == CollectionChangeAction.Add)
				{
					AddProjectItem((IProjectItem) e.Element, true);
				}
				else
				{
					TreeNodeViewControllerTag tag = TreeViewHelper.GetTagByObject(e.Element);
					// Elements with no view tag have no node, so there is nothing to remove; the
					// tag is disposed only after its subtree is gone.
					if (tag != null)
					{
                        RemoveProjectItem((IProjectItem) e.Element);
						tag.Dispose();
					}
				}
			}
			finally
			{
				TreeView.EndUpdate();
			}
		}

        private void RemoveProject()
        {
            Project prj = Project.Instance;
            if (prj != null)
            {
                // Unsubscribing first means item changes raised during teardown are not handled.
                prj.ProjectItemsChanged -= OnProjectItemsChanged;
                using (TreeViewHelper.BeginRemoveObjectFromTreeView(prj))
                {
                    if (!TreeViewHelper.IsSubNodeIsTemporaryNode(prj))
                    {
                        RemoveProjectSubItems();
                    }
                }
            }
        }

        /// <summary>
        /// Called only from RemoveProject after its null check, so Project.Instance is non-null
        /// here.
        /// </summary>
        private void RemoveProjectSubItems()
        {
            Project prj = Project.Instance;

            // ReSharper disable PossibleNullReferenceException
            prj.ProjectItems.ForEach(delegate(IProjectItem item)
                {
                    RemoveProjectItem(item);
                });
            // ReSharper restore PossibleNullReferenceException
        }

		/// <summary>
		/// Folders, and the types of a library's type trees, hold no object of their own; only their child nodes are walked.
		/// </summary>
		private void RemoveTaggedObjectTreeNodeSubItems(ObjectTreeNode node)
		{
			if (!node.IsFolder && node is ITaggedObjectTreeNode)
			{
				// When PeekObject returns null, descriptors and presentations are skipped, but
				// child nodes are still walked below.
				ITaggedObject obj = ((ITaggedObjectTreeNode)node).PeekObject();
				if (obj != null)
				{
					foreach (TagDescriptor item in obj.TagDescriptors)
					{
						// The empty scope is the whole removal: descriptor and presentation nodes
						// have no sub-items to walk.
						using (TreeViewHelper.BeginRemoveObjectFromTreeView(item))
						{
						}
					}
					foreach (IPresentation item in obj.Presentations)
					{
						using (TreeViewHelper.BeginRemoveObjectFromTreeView(item))
						{
						}
					}
				}
			}
			// Recursion through RemoveTaggedObjectTreeNode makes the walk depth-first, so each
			// child's scope closes before its parent's.
			foreach (ObjectTreeNode childNode in node.Nodes)
			{
				RemoveTaggedObjectTreeNode(childNode);
			}
		}
	}
}
