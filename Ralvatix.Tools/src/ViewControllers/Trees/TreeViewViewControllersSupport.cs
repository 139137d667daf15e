using System;
using System.Collections;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.ViewControllers.Trees {
	/// <summary>
	/// Contains routines for TreeView and contains a ViewController.
	/// </summary>
	public abstract class TreeViewViewControllersSupport {
		private readonly TreeView m_treeView;
		/// <summary>
		/// Maps each controlled object to its node tag; keys use the objects' own Equals and
		/// GetHashCode.
		/// </summary>
		private readonly IDictionary m_objectToTreeNodeTagMap = new Hashtable();
		#region string TemporaryNode;
		/// <summary>
		/// A placeholder child whose text marks a node as having children that are not loaded yet.
		/// </summary>
		protected const string TemporaryNode = "TemporaryNode";
		#endregion
		/// <summary>
		/// Holds the outermost pending lazy removal; only that one removes the tree node itself.
		/// </summary>
		private TreeNodeLazyRemove m_lazyRemove;
		#region Constructors
		/// <summary>
		/// Constructs a new instance of the <see cref="TreeViewViewControllersSupport"/> class.
		/// </summary>
		/// <param name="treeView">Treeview to support.</param>
		protected TreeViewViewControllersSupport(TreeView treeView) {
			Constraints.CheckNotNull(treeView, "treeView");
			m_treeView = treeView;
		}
		#endregion
		#region Public interface
		/// <summary>
		/// Gets the TreeView control, sipported by this instance of the support class.
		/// </summary>
		public TreeView TreeView {
			get {
				return this.m_treeView;
			}
		}
		#endregion
		#region Protected properties
		protected IDictionary ObjectToTreeNodeTagMap {
			get {
				return this.m_objectToTreeNodeTagMap;
			}
		}
		#endregion
		#region Abstract and virtual methods
		public abstract object[] GetObjectsForDisplayProperties();
		protected abstract void AddObjectToTreeViewImpl(object item, TreeNode node, TreeNodeCollection parentNodes);
		#endregion
		#region myRegion
		/// <summary>
		/// Gets a TreeNodeViewControllerTag object by an object that is the came key as the TrwNodeViewControllerTag in the ObjectToTreeNodeMap.
		/// </summary>
		/// <param name="key">The key to find an TreNodeViewControllerTag</param>
		/// <returns>TreeNodeViewControllerTag or null.</returns>
		public TreeNodeViewControllerTag GetTagByObject(object key) {
			return (TreeNodeViewControllerTag)this.ObjectToTreeNodeTagMap[key];
		}

		/// <summary>
		/// Gets a TreeNodeViewControllerTag object by a full path that is a full path of this folder
		/// </summary>
		/// <param name="fullPath">The full path of folder</param>
		/// <returns>TreeNodeViewControllerTag or null.</returns>
		public TreeNodeViewControllerTag GetTagByObjectPath(string fullPath)
		{
			TreeNodeViewControllerTag rez = null;
			Constraints.CheckNotNullOrEmpty(fullPath, "fullPath");
			// Scans every tag, so the cost grows with the map; if several nodes share the path,
			// the last match wins.
			foreach (DictionaryEntry de in this.ObjectToTreeNodeTagMap)
			{
				if (((TreeNodeViewControllerTag)de.Value).Owner.FullPath.Equals(fullPath))
					rez = (TreeNodeViewControllerTag)de.Value;
			}
			return rez;
		}

		#endregion TreeNodeViewControllerTag

		#region Add/Remove Operations
		/// <summary>
		/// Returns null when the parent is unknown or when the parent was only prepared for lazy
		/// loading and not given the item.
		/// </summary>
		public TreeNode AddObjectToTreeView(object parent, object itemToAdd, bool isHaveSubNodes, bool isExpand)
		{
			Constraints.CheckNotNull(itemToAdd, "itemToAdd");
			TreeNode parentNode = null;
			if (parent != null)
			{
				TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)m_objectToTreeNodeTagMap[parent];
				if (tag == null)
					return null;

				// define expandable nodes and prevent TreeView multy rendering

				if (!isExpand)
				{
					// A collapsed parent with no children gets a placeholder and is expanded,
					// which lets its expand handler load the real children instead of adding this
					// item.
					if (!tag.Owner.IsExpanded && tag.Owner.Nodes.Count == 0)
					{
						tag.Owner.Nodes.Add(TemporaryNode);
						tag.Owner.Expand();
						return null;
					}

					// The parent still holds only the placeholder, so expanding it triggers the
					// full load and this single item is skipped.
					if (IsSubNodeIsTemporaryNode(tag.Owner))
					{
						tag.Owner.Expand();
						return null;
					}
				}

				parentNode = tag.Owner;
			}
				
			TreeNode nodeToCreate = new TreeNode();
			nodeToCreate.Tag = CreateTreeNodeViewControllerTag(nodeToCreate, itemToAdd);
			// Registered before AddObjectToTreeViewImpl so the implementation can already find the
			// tag by item.
			m_objectToTreeNodeTagMap[itemToAdd] = nodeToCreate.Tag;

			if (parentNode == null)
				AddObjectToTreeViewImpl(itemToAdd, nodeToCreate, this.m_treeView.Nodes);
			else
				AddObjectToTreeViewImpl(itemToAdd, nodeToCreate, parentNode.Nodes);

			// The placeholder makes the node show an expand mark before its children are loaded.
			if (isHaveSubNodes)
				nodeToCreate.Nodes.Add(TemporaryNode);

			// expand visual parent after item is added to view
			if(isExpand && nodeToCreate.Parent != null)
				nodeToCreate.Parent.Expand();

			return nodeToCreate;
		}

		public IDisposable BeginRemoveObjectFromTreeView(object itemToRemove)
		{
			// Only the first removal started while none is pending removes its tree node; nested
			// ones only drop the map entry and dispose the tag, leaving node removal to the outer
			// one.
			TreeNodeLazyRemove lr = new TreeNodeLazyRemove(this, itemToRemove, this.m_lazyRemove == null);
			if (this.m_lazyRemove == null)
			{
				this.m_lazyRemove = lr;
			}
			return lr;
		}
		sealed class TreeNodeLazyRemove : IDisposable {
			private readonly TreeViewViewControllersSupport m_owner;
			private readonly object m_itemToTemove;
			private readonly bool m_isRemoveTreeNode;
			internal TreeNodeLazyRemove(TreeViewViewControllersSupport owner, object itemToTemove, bool isRemoveTreeNode)
			{
				this.m_owner = owner;
				this.m_itemToTemove = itemToTemove;
				this.m_isRemoveTreeNode = isRemoveTreeNode;
			}

			public void Dispose() {

				this.m_owner.RemoveObjectFromTreeView(this.m_itemToTemove, this.m_isRemoveTreeNode);
				if(this.m_isRemoveTreeNode) {
					// Clears the slot so the next outermost removal again removes its node.
					this.m_owner.m_lazyRemove = null;
				}
			}
		}
		public bool IsSubNodeIsTemporaryNode(object itemToCheck)
		{
			TreeNodeViewControllerTag tag = ((TreeNodeViewControllerTag)m_objectToTreeNodeTagMap[itemToCheck]);
			if (tag != null)
			{
				if (tag.Owner.Nodes.Count != 0 && tag.Owner.Nodes[0].Text.Equals(TemporaryNode))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Moves movedNode to downNode's index under downNode's parent; does nothing when movedNode
		/// is not in a tree or downNode is a root node.
		/// </summary>
		public void SwapNodes(TreeNode movedNode, TreeNode downNode)
		{
			TreeView tree = movedNode.TreeView;
			if (tree == null) return;
			tree.BeginUpdate();
			int downIdx = downNode.Index;
			TreeNode parentNode = downNode.Parent;
			if (parentNode != null)
			{
				// Index is read before removal; if movedNode stood above downNode in the same
				// list, the insert lands one place after downNode's new position.
				movedNode.Remove();
				parentNode.Nodes.Insert(downIdx, movedNode);
			}
			tree.EndUpdate();
		}

		public static bool IsSubNodeIsTemporaryNode(TreeNode itemToCheck) {
			if (itemToCheck == null) throw new ArgumentNullException("itemToCheck", Resources.Strings.ArgumentNull);
			if (itemToCheck.Nodes.Count != 0 && itemToCheck.Nodes[0].Text.Equals(TemporaryNode))
				return true;
			return false;
		}
		#endregion
		#region Private methods

		/// <summary>
		/// Removes the specified item from the tree view.
		/// </summary>
		/// <param name="itemToRemove">Item to remove.</param>
		/// <param name="isRemoveNode">Whether the tree node is removed from its tree view.</param>
		private void RemoveObjectFromTreeView(object itemToRemove, bool isRemoveNode)
		{
			TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)m_objectToTreeNodeTagMap[itemToRemove];
			if (tag != null)
			{
				m_objectToTreeNodeTagMap.Remove(itemToRemove);
				if (isRemoveNode)
				{
					// Only detaches nodes still attached to a tree view.
					if (tag.Owner.TreeView != null)
					{
						tag.Owner.Remove();
					}
				}
				// The tag is disposed even when the node stays in the tree.
				tag.Dispose();
			}
		}
		#endregion

		#region Abtract members
		protected abstract TreeNodeViewControllerTag CreateTreeNodeViewControllerTag(TreeNode node, object item);
		#endregion
	}
}
