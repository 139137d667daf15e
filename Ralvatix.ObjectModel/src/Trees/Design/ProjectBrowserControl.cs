/*
 * Hosts a two-pane browser for the open project or library: a multi-select tree on the left and a
 * CollectionEditorControl list on the right that shows the items under the selected tree nodes.
 * Construction wires the events, then picks a tree builder for the item type and for viewer or
 * explorer mode, which also sets read-only state, the context menu and a splitter position read
 * from per-user configuration. Selecting a tree node reloads the list and raises
 * SelectedItemChanged. Selection queries and clipboard commands go to the list when its grid has
 * focus and otherwise to the tree builder. Project open and close events refresh the undo policy
 * and load or save the splitter position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Editors;
using Ralvatix.Tools;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.Tools.Logging;
using TD.SandBar;
using System.Configuration;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.HostFramework;
using MenuItemSeparator = System.Windows.Forms.ToolStripSeparator;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Trees.Design
{
	/// <summary>
	/// Editor surface that reports its selection to the host, either as model items, as tags or as
	/// ComplexObject groups for the property grid. The answer depends on keyboard focus, so the
	/// tree and the grid can each hold a selection at the same time and the focused one wins.
	/// </summary>
	public class ProjectBrowserControl : UserControl, IEditorWithSelect, IEditorWithTagsSelect
	{
		#region Fields

		private IContainer components;
		/// <summary>
		/// Context menu that the shell's bar manager creates for the tree. Its BeforePopup handler
		/// is attached only in explorer mode.
		/// </summary>
		private MenuBarItem m_treeViewContextMenuX;
		private ProjectItemType m_projectItemType;
		private ProjectBrowserType m_browserType;
		private System.Windows.Forms.ImageList m_toolBarImageList;
		private TD.SandBar.ToolBar m_leftToolBar;
		private DropDownMenuItem m_createItemButton;
		private ButtonItem m_hideItemButton;
		private ButtonItem m_showChildBtn;
		private Panel m_rightPanel;
		private Ralvatix.Tools.UIBlocks.TreeViewMultiSelection m_treeView;
		private SplitContainer m_splitContainer;
		private CollectionEditorControl m_collectionEditor;
		/// <summary>
		/// Group id passed to ContextMenuUtilities.FillContextMenu when the tree's context menu is
		/// built.
		/// </summary>
		private static readonly Guid EditGroupId = new Guid("474D6710-BBDC-4987-BA38-CAB03315CD47");
		/// <summary>
		/// Builder that fills the tree for the current mode. Initialize disposes it and replaces it
		/// whenever the item type or browser type changes.
		/// </summary>
		private TreeBuilderBase m_treeBuilder;
		/// <summary>
		/// Mirrors the checked state of the show-child button. When it is set, SelectedItemsAsTag
		/// also returns every descendant of each selected node, so the list shows whole branches.
		/// </summary>
		private bool m_showChilds;

		#endregion Fields

		public event EventHandler SelectedItemChanging;

		/// <summary>
		/// Subscribing attaches the handler to both the tree and the list, so it runs for a
		/// double-click in either pane rather than on this control's own surface.
		/// </summary>
		public event EventHandler DoubleClick
		{
			add
			{
				TreeView.DoubleClick += value;
				m_collectionEditor.DoubleClick += value;
			}
			remove
			{
				TreeView.DoubleClick -= value;
				m_collectionEditor.DoubleClick -= value;
			}
		}

		public event EventHandler SelectedItemChanged;

		/// <summary>
		/// Each constructor runs the same three steps. The parameterless Initialize must come first
		/// because it creates the create-item button and the tree context menu, and the second
		/// Initialize uses both of them.
		/// </summary>
		public ProjectBrowserControl()
		{
			InitializeComponent();
			Initialize();
			Initialize(ProjectItemType.Normal, ProjectBrowserType.Viewer);
		}

		public ProjectBrowserControl(ProjectItemType projectType)
		{
			InitializeComponent();
			Initialize();
			Initialize(projectType, ProjectBrowserType.Viewer);
		}

		public ProjectBrowserControl(ProjectBrowserType browserType)
		{
			InitializeComponent();
			Initialize();
			Initialize(ProjectItemType.Normal, browserType);
		}

		public ProjectBrowserControl(ProjectItemType projectType, ProjectBrowserType browserType)
		{
			InitializeComponent();
			Initialize();
			Initialize(projectType, browserType);
		}

		#region Public Properties

		/// <summary>
		/// True when the right-hand list pane is collapsed; the hide button on the left toolbar
		/// flips it.
		/// </summary>
		public bool HideList
		{
			get
			{
				return m_splitContainer.Panel2Collapsed;
			}
			set
			{
				m_splitContainer.Panel2Collapsed = value;
			}
		}

		public TreeBuilderBase TreeBuilder
		{
			get
			{
				return m_treeBuilder;
			}
		}

		/// <summary>
		/// A new value rebuilds the tree through Initialize, which stores the new type. Setting the
		/// current value does nothing, so no tree rebuild happens.
		/// </summary>
		public ProjectItemType ProjectItemType
		{
			get
			{
				return m_projectItemType;
			}
			set
			{
				if (m_projectItemType == value)
				{
					return;
				}
				Initialize(value, m_browserType);
			}
		}

		/// <summary>
		/// Casts the list's grid to CollectionEditorDataGridView, so an InvalidCastException is
		/// thrown if the grid is of another type.
		/// </summary>
		[Browsable(false)]
		public bool FirstChildObjectNoSelected
		{
			get
			{
				return ((CollectionEditorDataGridView)m_collectionEditor.Grid).NoSelectFirst;
			}
			set
			{
				((CollectionEditorDataGridView)m_collectionEditor.Grid).NoSelectFirst = value;
			}
		}

		[Browsable(false)]
		public bool MultiSelect
		{
			get
			{
				return m_collectionEditor.Grid.MultiSelect;
			}
			set
			{
				m_collectionEditor.Grid.MultiSelect = value;
			}
		}

		/// <summary>
		/// Changing the mode rebuilds the tree builder and reapplies read-only state, the context
		/// menu and the splitter position for that mode.
		/// </summary>
		public ProjectBrowserType ProjectBrowserType
		{
			get
			{
				return m_browserType;
			}
			set
			{
				if (m_browserType == value)
				{
					return;
				}
				m_browserType = value;
				Initialize(m_projectItemType, m_browserType);
			}
		}

		/// <summary>
		/// Returns the model item of the tree's selected node whatever the focus is, with no
		/// library wrapping. It differs from SelectedNode, which can return a list item instead.
		/// </summary>
		public object SelectedNodeTag
		{
			get
			{
				if (TreeView == null)
				{
					return null;
				}
				if (TreeView.SelectedNode != null)
				{
					TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;
					return tag.Item;
				}
				return null;
			}
		}

		/// <summary>
		/// Chooses by focus. When the tree is focused it returns the node's item, wrapped in
		/// ProjectItemLibraryPart in library mode when the item is an IProjectItem. Otherwise it
		/// returns the model item of the first list selection, and when the list has none it falls
		/// back to the tree node's plain, unwrapped item.
		/// </summary>
		public object SelectedNode
		{
			get
			{
				if (TreeView == null)
				{
					return null;
				}
				if (TreeView.Focused)
				{
					if (TreeView.SelectedNode == null || TreeView.SelectedNode.Tag == null)
					{
						return null;
					}
					TreeNodeViewControllerTag tnvctag = (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;
					if (ProjectItemType == ProjectItemType.Library && (tnvctag.Item is IProjectItem))
					{
						return new Ralvatix.ObjectModel.ViewControllers.ProjectItemLibraryPart(tnvctag.Item as IProjectItem);
					}
					return tnvctag.Item;
				}
				if (m_collectionEditor == null || m_collectionEditor.Grid == null)
				{
					return null;
				}
				ViewController selectedViewController = null;
				if (m_collectionEditor.SelectedItemsCount != 0)
				{
					selectedViewController = m_collectionEditor.SelectedItem;
				}
				if (selectedViewController != null)
				{
					return selectedViewController.ModelItem;
				}

				if (TreeView.SelectedNode == null || TreeView.SelectedNode.Tag == null)
				{
					return null;
				}
				TreeNodeViewControllerTag ttag = (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;
				return ttag.Item;
			}
			// The tree builder gets the first try. If the value is not a tree node, the list's
			// owner is set to the selected node's tag and the value is selected in the list. When
			// no node is selected, the value is ignored.
			set
			{
				if (TreeBuilder.SelectNode(value))
				{
					return;
				}
				if (TreeBuilder.TreeView.SelectedNode == null)
				{
					return;
				}
				m_collectionEditor.Owner = (TreeNodeViewControllerTag)TreeBuilder.TreeView.SelectedNode.Tag;
				m_collectionEditor.SelectItem(value);
			}
		}
        public TreeNodeViewControllerTag SelectedItemAsTag
        {
            get
            {
                if (TreeView.SelectedNode == null)
                {
                    return null;
                }
                TreeNodeViewControllerTag ttag = (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;
                return ttag;
            }
        }

        /// <summary>
        /// Each selected node's tag is added in selection order. With show-child on, the tag is
        /// followed by those of its descendants, added level by level: for A with children B and C,
        /// where B has child D, the result is A, B, C, D. No duplicates are removed, so a selected
        /// node that is also under another selected node is listed twice.
        /// </summary>
        public TreeNodeViewControllerTag[] SelectedItemsAsTag
		{
			get
			{
				if (TreeView.SelectedNode == null)
				{
					return null;
				}

				List<TreeNodeViewControllerTag> returnTags = new List<TreeNodeViewControllerTag>();
				foreach (TreeNode node in TreeView.SelectedNodes)
				{
					TreeNodeViewControllerTag ctag = (TreeNodeViewControllerTag)node.Tag;
					returnTags.Add(ctag);

					if (m_showChilds)
					{
						GetRecursiveTreeNode(node, returnTags);
					}
				}

				return returnTags.ToArray();
			}
		}

		/// <summary>
		/// The multi-select tree created in InitializeComponent. Its SelectedNodes list holds every
		/// node that is part of the selection.
		/// </summary>
		protected TreeViewMultiSelection TreeView
		{
			get
			{
				return m_treeView;
			}
		}

		/// <summary>
		/// Focus is the only test, so a grid that holds a selection but lacks focus counts as
		/// inactive and commands go to the tree.
		/// </summary>
		private bool IsCollectionEditorActive
		{
			get
			{
				return m_collectionEditor.Grid.Focused;
			}
		}
		#endregion Public Properties


        #region Public Methods

        /// <summary>
        /// Empty while the project is being disposed or when the builder has no TreeViewHelper. A
        /// PropertyGridContext and a null context take the same path: with the grid focused, each
        /// selected controller's property objects form one ComplexObject; otherwise each object
        /// array from the tree helper does. Any other context gets a single ComplexObject that
        /// holds SelectedNode.
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context)
        {
            List<ComplexObject> res = new List<ComplexObject>();
            if (ObjectModel.ProjectManaging.Project.Instance != null && ObjectModel.ProjectManaging.Project.Instance.Disposing)
            {
                return res.ToArray();
            }

            if (TreeBuilder.TreeViewHelper == null)
            {
                return res.ToArray();
            }

            if (context is PropertyGridContext)
            {
                if (IsCollectionEditorActive)
                {
                    foreach (ViewController controller in m_collectionEditor.SelectedItems)
                    {
                        res.Add(new ComplexObject(controller.GetObjectsForProperties() as ICollection));
                    }
                    return res.ToArray(); ;
                }
                else
                {
                    foreach (object[] o in TreeBuilder.TreeViewHelper.GetObjectsForDisplayProperties() as object[])
                    {
                        res.Add(new ComplexObject(o as ICollection));
                    }
                    return res.ToArray();
                }
            }
            else if (context == null)
            {
                if (IsCollectionEditorActive)
                {
                    foreach (ViewController controller in m_collectionEditor.SelectedItems)
                    {
                        res.Add(new ComplexObject(controller.GetObjectsForProperties() as ICollection));
                    }
                    return res.ToArray(); ;
                }
                else
                {
                    foreach (object[] o in TreeBuilder.TreeViewHelper.GetObjectsForDisplayProperties() as object[])
                    {
                        res.Add(new ComplexObject(o as ICollection));
                    }
                    return res.ToArray();
                }
            }

            res.Add(new ComplexObject(new object[] { SelectedNode }));
            return res.ToArray();
        }

        /// <summary>
        /// Undo follows the open project's policy and is disabled when no project is open. It is
        /// read again on each access, so the value tracks whatever project is current.
        /// </summary>
        public UndoPolicy SpecialUndoPolicy
        {
            get
            {
                Project project = Project.Instance;
                UndoPolicy policy = project != null ? project.UndoPolicy : UndoPolicy.Disabled;
                return policy;
            }
        }

        public void Save()
        {
        }

        public void SelectObject(object obj)
        {
            SelectNode(obj);
        }


        /// <summary>
        /// Unlike the focus-based methods, this one prefers any list selection, even without focus.
        /// Without one, it takes the first object of each tree-helper entry and keeps only those
        /// that are ITaggedObjectTreeNode.
        /// </summary>
        public List<object> GetSelectedObjects()
        {
            List<object> res = new List<object>();
            if (Ralvatix.ObjectModel.ProjectManaging.Project.Instance != null && Ralvatix.ObjectModel.ProjectManaging.Project.Instance.Disposing)
            {
                return res;
            }

            if (m_collectionEditor.SelectedItems.Length != 0)
            {
                foreach (ViewController controller in m_collectionEditor.SelectedItems)
                {
                    res.Add(controller.ModelItem);
                }
            }
            else
            {
                foreach (object[] o in TreeBuilder.TreeViewHelper.GetObjectsForDisplayProperties() as object[])
                {
                    if (o[0] is ITaggedObjectTreeNode)
                    {
                        res.Add(o[0]);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// A null object is ignored. A tagged object is reached through the controller of its
        /// Owner: when that controller's owner is an ObjectTreeNode, the node is selected in the
        /// tree and the item in the list; otherwise only the controller's model item is selected in
        /// the tree. Any other object is offered to both panes.
        /// </summary>
        public void SelectNode(object obj)
        {
            if (obj != null)
            {
                if (obj is ITaggedObject)
                {
                    // The controller of a tagged object works on its tree node, the object's Owner.
                    using (ViewController controller = ViewController.GetViewController(((ITaggedObject)obj).Owner))
                    {
                        ObjectTreeNode objectTreeNode = controller.ModelItemOwner as ObjectTreeNode;
                        if (objectTreeNode != null)
                        {
                            TreeBuilder.SelectNode(objectTreeNode);
                            m_collectionEditor.SelectItem(controller.ModelItem);
                            return;
                        }
                        TreeBuilder.SelectNode(controller.ModelItem);
                        return;
                    }
                }
                TreeBuilder.SelectNode(obj);
                m_collectionEditor.SelectItem(obj);
            }
        }

        /// <summary>
        /// Uses the tree's "." path separator. For example, with root "Project" and a selected path
        /// of "Project.Folder.Item", 7 + 1 characters are removed, which gives "Folder.Item". An
        /// empty string is returned when nothing is selected or the root itself is selected.
        /// </summary>
        public string GetFullPathWithoutRoot()
        {
            if (TreeView == null || TreeView.SelectedNodes.Count == 0)
            {
                return string.Empty;
            }

            if (TreeView.SelectedNodes[0] == TreeView.Nodes[0])
            {
                return string.Empty;
            }

            string fullPath = TreeView.SelectedNodes[0].FullPath;
            string res = fullPath.Remove(0, TreeView.Nodes[0].Text.Length + 1);//plus a point
            return res;
        }

        /// <summary>
        /// Order of precedence: tree nodes when the tree is focused, then grid items when the grid
        /// is focused, then any grid selection, then any tree selection. The result is empty when
        /// all of these are empty.
        /// </summary>
        public object[] GetSelectedItems()
        {
            List<object> res = new List<object>(10);

            if (TreeView.Focused)
            {
                foreach (TreeNode node in TreeView.SelectedNodes)
                {
                    res.Add(((TreeNodeViewControllerTag)node.Tag).Item);
                }
            }
            else if (m_collectionEditor.Grid.Focused)
            {
                foreach (ViewController controller in m_collectionEditor.SelectedItems)
                {
                    res.Add(controller.ModelItem);
                }
            }
            else if (m_collectionEditor.SelectedItemsCount != 0)
            {
                foreach (ViewController controller in m_collectionEditor.SelectedItems)
                {
                    res.Add(controller.ModelItem);
                }
            }
            else if (TreeView.SelectedNodes.Count != 0)
            {
                foreach (TreeNode node in TreeView.SelectedNodes)
                {
                    res.Add(((TreeNodeViewControllerTag)node.Tag).Item);
                }
            }

            return res.ToArray();


        }

        /// <summary>
        /// For the property grid, it returns the first focused grid item's property objects, or
        /// else the first tree-helper entry. When the helper returns an empty array, and for any
        /// other context, it falls through to SelectedNode.
        /// </summary>
        public object GetSelectedItem(object context)
        {
            if (Ralvatix.ObjectModel.ProjectManaging.Project.Instance != null && Ralvatix.ObjectModel.ProjectManaging.Project.Instance.Disposing)
            {
                return null;
            }

            if (context is PropertyGridContext)
            {
                if (IsCollectionEditorActive && m_collectionEditor.SelectedItems.Length != 0)
                {
                    return m_collectionEditor.SelectedItems[0].GetObjectsForProperties();
                }
                object[] o = TreeBuilder.TreeViewHelper.GetObjectsForDisplayProperties() as object[];
                if (o.Length != 0)
                {
                    return o[0];
                }
            }
            return SelectedNode;
        }

        public bool CanCutCopyItems()
        {
            if (IsCollectionEditorActive)
            {
                return m_collectionEditor.CanCutCopyItems();
            }
            else
            {
                return TreeBuilder.CanCutCopyItems();
            }
        }
        /// <summary>
        /// Copying from the tree also needs the tree to have focus, whereas CanCutCopyItems asks
        /// the tree builder with no focus check.
        /// </summary>
        public bool CanCopyItems()
        {
            if (IsCollectionEditorActive)
            {
                return m_collectionEditor.CanCopyItems();
            }
            else
            {
                return TreeView.Focused && TreeBuilder.CanCopyItems();
            }
        }
        /// <summary>
        /// Pasting is refused when no project is open or the open project is an imitation,
        /// whichever pane is active.
        /// </summary>
        public bool CanPasteItems()
        {
            Project project = Project.Instance;
            if (project == null || project.IsImitation)
            {
                return false;
            }

            if (IsCollectionEditorActive)
            {
                return m_collectionEditor.CanPasteItems();
            }
            else
            {
                return TreeBuilder.CanPasteItems();
            }
        }
        public bool CanDeleteItems()
        {
            if (IsCollectionEditorActive)
            {
                return m_collectionEditor.CanDeleteItems();
            }
            else
            {
                return TreeBuilder.CanDeleteItems();
            }
        }

        /// <summary>
        /// Cut and delete do not check the Can methods first. On the tree path they go through
        /// DeleteOrCutItems, which tests focus again before routing.
        /// </summary>
        public void CutItems()
        {
            if (IsCollectionEditorActive)
            {
                m_collectionEditor.CutItems();
            }
            else
            {
                DeleteOrCutItems(true);
            }
            Shell.Instance.ForcedUIUpdate();
        }
        public void DeleteItems()
        {
            if (IsCollectionEditorActive)
            {
                m_collectionEditor.DeleteItems();
            }
            else
            {
                DeleteOrCutItems(false);
            }
            Shell.Instance.ForcedUIUpdate();
        }
        /// <summary>
        /// Copy and paste do nothing when the matching Can check fails. The shell's UI is refreshed
        /// only after a command has run.
        /// </summary>
        public void CopyItems()
        {
            if (CanCopyItems())
            {
                if (IsCollectionEditorActive)
                {
                    m_collectionEditor.CopyItems();
                }
                else
                {
                    TreeBuilder.CopyItems();
                }
                Shell.Instance.ForcedUIUpdate();
            }
        }
        public void PasteItems()
        {
            if (CanPasteItems())
            {
                if (IsCollectionEditorActive)
                {
                    m_collectionEditor.PasteItems();
                }
                else
                {
                    TreeBuilder.PasteItems();
                }
                Shell.Instance.ForcedUIUpdate();
            }
        }
        private void DeleteOrCutItems(bool isCut)
        {
            if (IsCollectionEditorActive)
            {
                m_collectionEditor.DeleteOrCutItems(isCut);
            }
            else
            {
                TreeBuilder.DeleteOrCutItems(isCut);
            }
            Shell.Instance.ForcedUIUpdate();
        }
        public void PluralPasteItems()
        {
            if (IsCollectionEditorActive)
            {
                m_collectionEditor.PluralPasteItems();
            }
            else
            {
                TreeBuilder.PluralPasteItems();
            }
            Ralvatix.InterfaceProvider.Shell.Instance.ForcedUIUpdate();
        }

        /// <summary>
        /// The search starts from the selected node's ObjectTreeNode. Failing that, it starts from
        /// the project when the project has items; otherwise the find dialog opens with a null
        /// item. Nothing opens when no node is selected or the node has no controller.
        /// </summary>
        public void FindObjects()
        {
            TreeNode node = TreeBuilder.TreeView.SelectedNode;
            if (node == null)
            {
                return;
            }
            ViewController controller = ((TreeNodeViewControllerTag)node.Tag).Controller;
            if (controller == null)
            {
                return;
            }

            ObjectTreeNode objectTreeNode = controller.ModelItem as ObjectTreeNode;

            object item = null;
            if (objectTreeNode == null)
            {
                Project project = Project.Instance;
                if (project != null && project.ProjectItems.Count != 0)
                {
                    item = project;
                }
            }
            else
            {
                item = objectTreeNode;
            }

            var helper = new CommonFindHelper(item, null);
            using (FindObjectsForm form = new FindObjectsForm(null, null, true, helper))
            {
                form.ShowDialog();
            }
        }
        #endregion

        #region JnSHelper

        public int GetSplitterDistance()
        {
            return m_splitContainer.SplitterDistance;
        }

        /// <summary>
        /// Zero and negative distances are ignored, so the current splitter position stays.
        /// </summary>
        public void SetSplitterDistance(int splitterDistance)
        {
            if (splitterDistance > 0)
            {
                m_splitContainer.SplitterDistance = splitterDistance;
            }
        }

        /// <summary>
        /// The tree node's tag is used only when the tree is focused and has a selected node. In
        /// every other case the list's selected view controller is returned.
        /// </summary>
        public object SelectedTag
        {
            get
            {
                if (m_treeView.Focused)
                {
                    TreeNode node = m_treeView.SelectedNode;
                    if (node != null)
                    {
                        return node.Tag;
                    }
                }
                return m_collectionEditor.SelectedItem;
            }
        }

        /// <summary>
        /// Returns the tags of the tree nodes when the tree is focused and has a selection;
        /// otherwise it returns the list's selected controllers, which may be an empty list.
        /// </summary>
        public System.Collections.Generic.IList<object> SelectedTags
        {
            get
            {
                System.Collections.Generic.List<object> list = new System.Collections.Generic.List<object>();
                if (m_treeView.Focused && m_treeView.SelectedNodes.Count > 0)
                {
                    foreach (TreeNode node in m_treeView.SelectedNodes)
                    {
                        list.Add(node.Tag);
                    }
                }
                else
                {
                    list.AddRange(m_collectionEditor.SelectedItems);
                }
                return list;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The open project can differ from the one used at construction, so the undo policy is
        /// read again before the stored splitter position is applied.
        /// </summary>
        private void OnProjectOpened(object sender, EventArgs e)
		{
			m_treeBuilder.UndoPolicy = SpecialUndoPolicy;
			m_collectionEditor.UndoPolicy = SpecialUndoPolicy;
			
			LoadState();
		}

		/// <summary>
		/// Raising the change event first refreshes the create button and lets listeners drop the
		/// old selection. The splitter position is saved before the list is cleared by loading no
		/// items.
		/// </summary>
		private void OnProjectClosed(object sender, EventArgs e)
		{
			OnSelectedItemChanged(this, null);
			SaveState();

			m_collectionEditor.LoadModelItems(null, false);
		}

		private void ValidateControl(object sender, EventArgs e)
		{
			OnValidated(EventArgs.Empty);
		}

		/// <summary>
		/// The drop-down is rebuilt on every popup from the new-item verbs of the controller for
		/// SelectedNode. The list is cleared only once a controller exists, so without one the
		/// previous items stay.
		/// </summary>
		private void CreateItemToolBarButton_BeforePopup(object sender, TD.SandBar.MenuPopupEventArgs e)
		{
			if (SelectedNode == null)
			{
				return;
			}

			using (ViewController controller = ViewController.GetViewController(SelectedNode))
			{
				if (controller == null)
				{
					return;
				}

				m_createItemButton.Items.Clear();
				Verb[] verbs = controller.GetNewCommandVerbs();
				foreach (Verb v in verbs)
				{
					BarManager.AddMenuItem(m_createItemButton, v);
				}
			}
		}

		/// <summary>
		/// Clicking the button itself, rather than its drop-down, uses the controller of the tree
		/// node's item.
		/// </summary>
		private void OnCreateItemButton_Activate(object sender, EventArgs e)
		{
			if (SelectedNode == null)
			{
				return;
			}

			using (ViewController controller = ViewController.GetViewController(SelectedNodeTag))
			{
				if (controller == null)
				{
					return;
				}

				// Without a list filter, the first new-item verb is run. With a filter, the verb
				// id comes from the controller as IChildItemsProvider. When the controller is not
				// a provider, nothing is run.
				if (m_collectionEditor.Filter == null)
				{
					Verb[] verbs = controller.GetNewCommandVerbs();
					if (verbs.Length >= 1)
					{
						controller.DoVerb(verbs[0].Id);
						return;
					}
				}
				else
				{
					IChildItemsProvider provider = OwnerAsIChildItemsProvider(controller);
					if (provider != null)
					{
						Guid aa = provider.GetNewCommandVerbId(m_collectionEditor.Filter);
						controller.DoVerb(aa);
					}
				}
			}
		}

		/// <summary>
		/// Reloads the list for the new tree selection and then raises the event. Focus goes back
		/// to the tree because SelectedNode and the clipboard routing read focus to decide which
		/// pane answers.
		/// </summary>
		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			UpdateCollectionEditorControl();
			Shell.Instance.ForcedUIUpdate();
			OnSelectedItemChanged(sender, e);
			m_treeView.Focus();
		}

		/// <summary>
		/// Restores the status bar prompt after the tree's menu loop ends.
		/// </summary>
		private static void TreeView_ExitMenuLoop(object sender, EventArgs e)
		{
			Shell.Instance.StatusBar.RestorePromptText();
		}

		/// <summary>
		/// Only the hide button is handled here. The create and show-child buttons use their own
		/// Activate handlers.
		/// </summary>
		private void LeftToolBar_ButtonClick(object sender, TD.SandBar.ToolBarItemEventArgs e)
		{
			if (e.Item == m_hideItemButton)
			{
				HideList = !HideList;
			}
		}

		private void TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			OnSelectedItemChanging(sender, e);
		}

		private void TreeView_GotFocus(object sender, EventArgs e)
		{
			OnSelectedItemChanged(sender, e);
		}

		/// <summary>
		/// The menu is cleared and then filled from every selected node's controller when several
		/// are selected, or from the single node's controller. With no selection it stays empty.
		/// </summary>
		private void TreeViewContextMenu_BeforePopup(object sender, TD.SandBar.MenuPopupEventArgs e)
		{
			var button = (MenuBarItem)sender;
			button.Items.Clear();
			if (TreeView.SelectedNodes.Count > 1)
			{
				ViewController[] controllers = new ViewController[TreeView.SelectedNodes.Count];
				for (int i = 0; i < TreeView.SelectedNodes.Count; ++i)
				{
					controllers[i] = ((TreeNodeViewControllerTag)TreeView.SelectedNodes[i].Tag).Controller;
				}

				ContextMenuUtilities.FillContextMenu(button, controllers, new Guid[] { EditGroupId });
			}
			if (TreeView.SelectedNodes.Count == 1)
			{
				TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)TreeView.SelectedNodes[0].Tag;
				ContextMenuUtilities.FillContextMenu(button, tag.Controller, new Guid[] { EditGroupId });
			}
		}

		/// <summary>
		/// Passes on the event arguments it receives, such as the tree's cancel arguments, with
		/// this control as sender.
		/// </summary>
		protected virtual void OnSelectedItemChanging(object sender, EventArgs e)
		{
			if (SelectedItemChanging != null)
			{
				SelectedItemChanging(this, e);
			}
		}

		/// <summary>
		/// The create button is refreshed before listeners run. Listeners always get this control
		/// and EventArgs.Empty, whatever the incoming sender and arguments were.
		/// </summary>
		protected virtual void OnSelectedItemChanged(object sender, EventArgs e)
		{
			SetEnabledOnCreateItem();

			if (SelectedItemChanged != null)
			{
				SelectedItemChanged(this, EventArgs.Empty);
			}
		}

		#endregion Event Handlers

		/// <summary>
		/// Double-clicking a folder in the list selects its node in the tree, which then reloads
		/// the list through AfterSelect.
		/// </summary>
		private void CollectionEditorControl_FolderDoubleClicked(object sender, FolderDoubleClickEventArgs e)
		{
			m_treeBuilder.SelectNode(e.Node);
		}

		#region Private Methods

		/// <summary>
		/// The root node is expanded through BeginInvoke, so it runs on the UI thread after the
		/// current message, once LoadProject has returned.
		/// </summary>
		private void ProjectBaseControl_Load(object sender, EventArgs e)
		{
			if (m_treeBuilder != null)
			{
				m_treeBuilder.LoadProject();
			}

			BeginInvoke(new SimpleAction(delegate
			{
				if (m_treeView.Nodes.Count != 0)
				{
					m_treeView.Nodes[0].Expand();
				}
			}));
		}

		/// <summary>
		/// The button's checked state is the source of truth for m_showChilds. Every selected
		/// branch is expanded and the list is reloaded so that descendants appear or disappear.
		/// </summary>
		private void OnShowChildToolbarBtn(object sender, EventArgs e)
		{
			m_showChildBtn.Checked = !m_showChildBtn.Checked;
			m_showChilds = m_showChildBtn.Checked;
			if (m_showChilds)
			{
				ExpandTreeViewBranches();
			}
			UpdateCollectionEditorControl();
		}

		/// <summary>
		/// Runs once per control, before any builder exists. It hooks tree and list events, builds
		/// the toolbar buttons, creates the context menu and subscribes to the static project open
		/// and close events, which Dispose removes.
		/// </summary>
		private void Initialize()
		{
			TreeView.ImageList = ViewController.SmallImageList;
			TreeView.ImageIndex = 0;
			TreeView.SelectedImageIndex = 0;
			TreeView.ExitMenuLoop += TreeView_ExitMenuLoop;
			TreeView.AfterSelect += TreeView_AfterSelect;
			TreeView.GotFocus += TreeView_GotFocus;
			TreeView.BeforeSelect += TreeView_BeforeSelect;
			TreeView.Validated += ValidateControl;

			m_collectionEditor.SelectedItemChanging += OnSelectedItemChanging;
			m_collectionEditor.SelectedItemChanged += OnSelectedItemChanged;
			m_collectionEditor.FolderDoubleClick += CollectionEditorControl_FolderDoubleClicked;
			m_collectionEditor.Validated += ValidateControl;

			m_leftToolBar.Renderer = Shell.Instance.BarManager.ToolBarRender;
			AddCreateItemToolBarButton();
			AddShowChildToolbarButton();
			AddHideLeftPaneButton();
			m_treeViewContextMenuX = Shell.Instance.BarManager.CreateContextMenu(TreeView);
			Project.Closed += OnProjectClosed;
			Project.Opened += OnProjectOpened;
		}

		/// <summary>
		/// Disposes any previous builder and detaches the context-menu handler so it is attached at
		/// most once. Viewer mode builds in ComparePointers mode with a disabled create button and
		/// a read-only list. Explorer mode uses every mode flag except CheckChild and CheckSibling,
		/// attaches the context menu, makes the list editable and sets the title.
		/// </summary>
		private void Initialize(ProjectItemType projectType, ProjectBrowserType browserType)
		{
			if (m_treeBuilder != null)
			{
				m_treeBuilder.Dispose();
			}

			m_treeViewContextMenuX.BeforePopup -= TreeViewContextMenu_BeforePopup;

			TreeBuilderBase builder = null;
			if (projectType == ProjectItemType.Library)
			{
				if (browserType == ProjectBrowserType.Viewer)
				{
					builder = new LibraryTreeBuilder(TreeView, TreeBuilderBase.TreeBuilderMode.ComparePointers);
					m_createItemButton.Enabled = false;
					m_collectionEditor.IsReadOnly = true;
				}
				else
				{
					// Only explorer mode attaches the context-menu handler. Any earlier
					// subscription is removed at the start of this method, so at most one is
					// attached.
					builder = new LibraryTreeBuilder(TreeView, ~(TreeBuilderBase.TreeBuilderMode.CheckChild | TreeBuilderBase.TreeBuilderMode.CheckSibling));
					// Only explorer mode attaches the context-menu handler. Any earlier
					// subscription is removed at the start of Initialize, so at most one is
					// attached.
					m_treeViewContextMenuX.BeforePopup += TreeViewContextMenu_BeforePopup;
					m_collectionEditor.IsReadOnly = false;
					this.Text = Strings.Library_explorer;
				}
			}
			if (projectType == ProjectItemType.Normal)
			{
				if (browserType == ProjectBrowserType.Viewer)
				{
					builder = new ProjectTreeBuilder(TreeView, TreeBuilderBase.TreeBuilderMode.ComparePointers);
					m_createItemButton.Enabled = false;
					m_collectionEditor.IsReadOnly = true;
				}
				else
				{
					builder = new ProjectTreeBuilder(TreeView, ~(TreeBuilderBase.TreeBuilderMode.CheckChild | TreeBuilderBase.TreeBuilderMode.CheckSibling));
					m_treeViewContextMenuX.BeforePopup += TreeViewContextMenu_BeforePopup;
					this.Text = Strings.Project_explorer;
					m_collectionEditor.IsReadOnly = false;
				}
			}

			// The fields are stored before the undo policy and state are applied, and the builder
			// is replaced without loading a project; ProjectBaseControl_Load performs the load.
			m_projectItemType = projectType;
			m_treeBuilder = builder;
			m_browserType = browserType;

			m_treeBuilder.UndoPolicy = SpecialUndoPolicy;
			m_collectionEditor.UndoPolicy = SpecialUndoPolicy;

			LoadState(GetConfigurationSection(LoadConfiguration(), false), projectType, browserType);
		}

		#region Configuration Util

		/// <summary>
		/// Opens the per-user roaming-and-local configuration while a named FileSync is held. The
		/// sync is released once opening is done, so the returned Configuration is read and saved
		/// outside it.
		/// </summary>
		public static Configuration LoadConfiguration()
		{
			Configuration config;
			using (FileSync fileSync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
			{
				config = HostConfiguration.Instance.OpenAssemblyConfiguration("Ralvatix.ObjectModel.ProjectView", ConfigurationUserLevel.PerUserRoamingAndLocal);
			}
			return config;
		}

		public static ProjectViewConfigurationSection GetConfigurationSection(Configuration configuration, bool create)
		{
			return GetConfigurationSection(configuration, create, GetDefaultSectionName());
		}

		/// <summary>
		/// Returns null when the section is missing and create is false. With create set, a new
		/// section is made and registered under that name. A section of another type causes an
		/// InvalidCastException.
		/// </summary>
		public static ProjectViewConfigurationSection GetConfigurationSection(Configuration configuration, bool create, string sectionName)
		{
			ProjectViewConfigurationSection section = (ProjectViewConfigurationSection)configuration.GetSection(sectionName);
			if (section == null && create)
			{
				section = new ProjectViewConfigurationSection();
				configuration.Sections.Add(sectionName, section);
			}
			return section;
		}

		public static string GetDefaultSectionName()
		{
			return "projectView";
		}


		#endregion Configuration Util

		public void LoadState()
		{
			LoadState(GetConfigurationSection(LoadConfiguration(), false), m_projectItemType, m_browserType);
		}

		/// <summary>
		/// Reloads the configuration, makes sure the section exists, writes this mode's splitter
		/// position and saves. A failed save is logged, not thrown.
		/// </summary>
		public void SaveState()
		{
			Configuration config = LoadConfiguration();
			ProjectViewConfigurationSection section = GetConfigurationSection(config, true);
			SaveState(section);

			SaveConfiguration(config, this);
		}

		/// <summary>
		/// Only the one key for the current item type and mode is written, as the decimal text of
		/// SplitterDistance. A null section writes nothing.
		/// </summary>
		public void SaveState(ProjectViewConfigurationSection section)
		{
			if (section != null)
			{
				if (m_projectItemType == ProjectItemType.Library)
				{
					if (m_browserType == ProjectBrowserType.Viewer)
					{
						section.LibraryViewerPosition = m_splitContainer.SplitterDistance.ToString();
					}
					else
					{
						section.LibraryExplorerPosition = m_splitContainer.SplitterDistance.ToString();
					}
				}
				if (m_projectItemType == ProjectItemType.Normal)
				{
					if (m_browserType == ProjectBrowserType.Viewer)
					{
						section.NormalViewerPosition = m_splitContainer.SplitterDistance.ToString();
					}
					else
					{
						section.NormalExplorerPosition = m_splitContainer.SplitterDistance.ToString();
					}
				}
			}
		}

		/// <summary>
		/// Every exception from Save is caught and traced with the given window as owner, so
		/// callers never see a save failure.
		/// </summary>
		public static void SaveConfiguration(Configuration configuration, IWin32Window window)
		{
			try
			{
				configuration.Save();
			}
			catch (Exception ex)
			{
				Log.TraceError(ObjectModelLog.Trace, ex, window);
			}
		}
		/// <summary>
		/// Falls back to 200 when the key for this mode is empty; a stored "350", for example,
		/// gives 350. With no section, the splitter is not touched at all. Text that is not numeric
		/// makes Convert.ToInt32 throw a FormatException, which nothing here catches.
		/// </summary>
		public void LoadState(ProjectViewConfigurationSection section, ProjectItemType projectItemType, ProjectBrowserType browserType)
		{
			int splitterDistance = 200;
			if (section != null)
			{
				if (projectItemType == ProjectItemType.Library)
				{
					if (browserType == ProjectBrowserType.Viewer)
					{
						if (!string.IsNullOrEmpty(section.LibraryViewerPosition))
						{
							splitterDistance = Convert.ToInt32(section.LibraryViewerPosition);
						}
						m_splitContainer.SplitterDistance = splitterDistance;
					}
					else
					{
						if (!string.IsNullOrEmpty(section.LibraryExplorerPosition))
						{
							splitterDistance = Convert.ToInt32(section.LibraryExplorerPosition);
						}
						m_splitContainer.SplitterDistance = splitterDistance;
					}
				}
				if (projectItemType == ProjectItemType.Normal)
				{
					if (browserType == ProjectBrowserType.Viewer)
					{
						if (!string.IsNullOrEmpty(section.NormalViewerPosition))
						{
							splitterDistance = Convert.ToInt32(section.NormalViewerPosition);
						}
						m_splitContainer.SplitterDistance = splitterDistance;
					}
					else
					{
						if (!string.IsNullOrEmpty(section.NormalExplorerPosition))
						{
							splitterDistance = Convert.ToInt32(section.NormalExplorerPosition);
						}
						m_splitContainer.SplitterDistance = splitterDistance;
					}
				}
			}
		}

		/// <summary>
		/// Adds all direct children first and only then recurses into each child, so the tags come
		/// out level by level within each branch.
		/// </summary>
		private void GetRecursiveTreeNode(TreeNode node, List<TreeNodeViewControllerTag> tags)
		{
			foreach (TreeNode treeNodesChild in node.Nodes)
			{
				TreeNodeViewControllerTag tnvctag = (TreeNodeViewControllerTag)treeNodesChild.Tag;
				tags.Add(tnvctag);
			}

			foreach (TreeNode treeNode in node.Nodes)
			{
				GetRecursiveTreeNode(treeNode, tags);
			}
		}

		private IChildItemsProvider OwnerAsIChildItemsProvider(ViewController controller)
		{
			return controller == null ? null : (controller as IChildItemsProvider);
		}

		private void UpdateCollectionEditorControl()
		{
			m_collectionEditor.LoadModelItems(SelectedItemsAsTag, m_showChilds);
		}

		/// <summary>
		/// Enables the button only in explorer mode, when the tree node's controller offers at
		/// least one new-item verb. In viewer mode with verbs, it returns without changing the
		/// state, which Initialize left disabled. With no selection, no controller or no verbs, it
		/// disables the button.
		/// </summary>
		private void SetEnabledOnCreateItem()
		{
			if (SelectedNode != null)
			{
                
				using (ViewController controller = ViewController.GetViewController(SelectedNodeTag))
				{
					if (controller == null)
					{
						m_createItemButton.Enabled = false;
						return;
					}

					Verb[] verbs = controller.GetNewCommandVerbs();
					if (verbs.Length == 0)
					{
						m_createItemButton.Enabled = false;
						return;
					}


					if (ProjectBrowserType != ProjectBrowserType.Viewer)
					{
						m_createItemButton.Enabled = true;
					}
                    return;
				}
			}

			m_createItemButton.Enabled = false;
		}

		/// <summary>
		/// The icon is appended to the toolbar's image list, so its index is the last position,
		/// Count - 1.
		/// </summary>
		private void AddCreateItemToolBarButton()
		{
			m_createItemButton = new DropDownMenuItem();
			m_createItemButton.BeforePopup += CreateItemToolBarButton_BeforePopup;
			m_createItemButton.Activate += OnCreateItemButton_Activate;
			m_createItemButton.ToolTipText = Ralvatix.ObjectModel.Resources.Strings.NewItem;
			m_leftToolBar.ImageList.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("NewItem.ico"));
			m_createItemButton.ImageIndex = m_leftToolBar.ImageList.Images.Count - 1;
			m_leftToolBar.Items.Add(m_createItemButton);
		}

		private void AddHideLeftPaneButton()
		{
			m_hideItemButton = new ButtonItem();
			m_hideItemButton.ToolTipText = Ralvatix.ObjectModel.Resources.Strings.Hide;
			m_hideItemButton.Icon = Ralvatix.ObjectModel.Resources.LR.GetIcon("showparms.ico");
			m_leftToolBar.Items.Add(m_hideItemButton);
		}

		private void AddShowChildToolbarButton()
		{
			m_showChildBtn = new ButtonItem();
			m_showChildBtn.ToolTipText = Ralvatix.ObjectModel.Resources.Strings.ShowChild;
			m_showChildBtn.Icon = Ralvatix.ObjectModel.Resources.LR.GetIcon("TreeToList.ico");
			m_showChildBtn.Checked = m_showChilds;

			m_showChildBtn.Activate += OnShowChildToolbarBtn;
			m_leftToolBar.Items.Add(m_showChildBtn);
		}

		private void ExpandTreeViewBranches()
		{
			foreach (TreeNode branch in TreeView.SelectedNodes)
			{
				branch.ExpandAll();
			}
		}

		/// <summary>
		/// The filter goes to the current builder and list only. Initialize replaces the builder,
		/// so the types must be set again after ProjectItemType or ProjectBrowserType changes.
		/// </summary>
		public void SetShowTypes(params Type[] value)
		{
			m_treeBuilder.SetShowTypes(value);
			m_collectionEditor.SetShowTypes(value);
		}

		#endregion Private Methods

		#region IDisposable Support

		/// <summary>
		/// The project events are static, so they are unsubscribed here to release this control.
		/// The context menu is removed from the shell's bar manager before it is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}

				TreeView.ExitMenuLoop -= TreeView_ExitMenuLoop;
				TreeView.AfterSelect -= TreeView_AfterSelect;
				TreeView.BeforeSelect -= TreeView_BeforeSelect;
				TreeView.Validated -= ValidateControl;

				m_collectionEditor.SelectedItemChanging -= OnSelectedItemChanging;
				m_collectionEditor.SelectedItemChanged -= OnSelectedItemChanged;
				m_collectionEditor.FolderDoubleClick -= CollectionEditorControl_FolderDoubleClicked;
				m_collectionEditor.Validated -= ValidateControl;

				TreeBuilder.Dispose();

				m_treeViewContextMenuX.BeforePopup -= TreeViewContextMenu_BeforePopup;
			
				Shell.Instance.BarManager.RemoveContextMenu(TreeView, m_treeViewContextMenuX);
				m_treeViewContextMenuX.Dispose();

				Project.Closed -= OnProjectClosed;
				Project.Opened -= OnProjectOpened;
			}

			base.Dispose(disposing);
		}

		#endregion IDisposable Support

		#region designer

		/// <summary>
		/// Lays out the split container, with the tree and left toolbar in the first panel and the
		/// list in the second. It sets the tree's "." path separator, which GetFullPathWithoutRoot
		/// depends on.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectBrowserControl));
			this.m_toolBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_leftToolBar = new TD.SandBar.ToolBar();
			this.m_treeView = new Ralvatix.Tools.UIBlocks.TreeViewMultiSelection();
			this.m_rightPanel = new System.Windows.Forms.Panel();
			this.m_splitContainer = new System.Windows.Forms.SplitContainer();
			this.m_collectionEditor = new Ralvatix.ObjectModel.Trees.Design.CollectionEditorControl();
			this.m_rightPanel.SuspendLayout();
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.Panel2.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_toolBarImageList
			// 
			this.m_toolBarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.m_toolBarImageList, "m_toolBarImageList");
			this.m_toolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_leftToolBar
			// 
			this.m_leftToolBar.Guid = new System.Guid("b93ad9c0-5566-45f5-9fb1-710b9d57506d");
			this.m_leftToolBar.ImageList = this.m_toolBarImageList;
			resources.ApplyResources(this.m_leftToolBar, "m_leftToolBar");
			this.m_leftToolBar.Name = "m_leftToolBar";
			this.m_leftToolBar.Overflow = TD.SandBar.ToolBarOverflow.None;
			this.m_leftToolBar.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(this.LeftToolBar_ButtonClick);
			// 
			// m_treeView
			// 
			resources.ApplyResources(this.m_treeView, "m_treeView");
			this.m_treeView.HideSelection = false;
			this.m_treeView.LabelEdit = true;
			this.m_treeView.Name = "m_treeView";
			this.m_treeView.PathSeparator = ".";
			this.m_treeView.ShowRootLines = false;
			// 
			// m_rightPanel
			// 
			this.m_rightPanel.Controls.Add(this.m_splitContainer);
			resources.ApplyResources(this.m_rightPanel, "m_rightPanel");
			this.m_rightPanel.Name = "m_rightPanel";
			// 
			// m_splitContainer
			// 
			resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
			this.m_splitContainer.Name = "m_splitContainer";
			// 
			// m_splitContainer.Panel1
			// 
			this.m_splitContainer.Panel1.Controls.Add(this.m_treeView);
			this.m_splitContainer.Panel1.Controls.Add(this.m_leftToolBar);
			// 
			// m_splitContainer.Panel2
			// 
			this.m_splitContainer.Panel2.Controls.Add(this.m_collectionEditor);
			// 
			// m_collectionEditor
			// 
			resources.ApplyResources(this.m_collectionEditor, "m_collectionEditor");
			this.m_collectionEditor.IsReadOnly = false;
			this.m_collectionEditor.Name = "m_collectionEditor";
			this.m_collectionEditor.Owner = null;
			this.m_collectionEditor.TabStop = false;
			// 
			// ProjectBrowserControl
			// 
			this.Controls.Add(this.m_rightPanel);
			this.Name = "ProjectBrowserControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.ProjectBaseControl_Load);
			this.m_rightPanel.ResumeLayout(false);
			this.m_splitContainer.Panel1.ResumeLayout(false);
			this.m_splitContainer.Panel2.ResumeLayout(false);
			this.m_splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion designer
	}
}
