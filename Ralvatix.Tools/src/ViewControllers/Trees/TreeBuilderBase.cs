/*
 * Builds and drives a WinForms tree of model objects. Each node carries a tag holding a view
 * controller and per-item actions, which fill in a node's children only when it first expands.
 * Type filters, chosen by the derived class, decide which items show: opening or closing one makes
 * the nested helper re-walk every known node, detaching it or re-inserting it into the collection
 * it was first added to. Label edit, drag, drop and double-click handlers are wired in the
 * constructor from the mode flags, and Dispose unwires them with the same flags. Clipboard
 * commands pack the selected items, cache the unpacked clipboard list between a paste check and
 * the paste, and pass dropped or pasted items to drag-drop actions under the undo policy.
 */
using System;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks;
using System.Collections.Generic;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Tools.ViewControllers.Trees
{
    /// <summary>
    /// Not sealed because we want to reimplement some methods
    /// </summary>
    public abstract class TreeBuilderBase : IDisposable
    {
        /// <summary>
        /// Re-entry guard for PasteItems and PluralPasteItems. It is set for the length of one
        /// paste and reset in finally, so a second paste requested while one is still running
        /// returns at once.
        /// </summary>
        private bool m_isPasteOperation;
        /// <summary>
        /// One filter per type key, taken from the registered filters that the derived class
        /// accepts. The constructor subscribes to each filter's StateChanged, and Dispose removes
        /// those subscriptions from the same dictionary, so the set must not change in between.
        /// </summary>
        private readonly IDictionary<Type, Filter> m_filters;
        private readonly TreeView m_treeView;
        /// <summary>
        /// Node that was selected when a filter last closed. RebuildTree selects its item again
        /// when a filter opens, because closing may have detached the node.
        /// </summary>
        private TreeNode m_lastSelectedNode;
        /// <summary>
        /// Keeps the map from model objects to node tags and does the filter work on nodes. It is
        /// built with this builder as owner, so every node's actions can be created from it.
        /// </summary>
        private readonly ConcreteTreeViewViewControllersSupport m_treeViewHelper;
        /// <summary>
        /// Clipboard contents as last unpacked. Null means the next paste or paste check unpacks
        /// the clipboard again; CopyItems, a cut and getting the focus all reset it to null.
        /// </summary>
        private IList m_clipboardData;
        private UndoPolicy m_undoPolicy;
        /// <summary>
        /// Fixed at construction; AdviseTreeView and UnAdviseTreeView both read it, so the same
        /// handlers that were added are the ones removed.
        /// </summary>
        private readonly TreeBuilderMode m_mode;
        /// <summary>
        /// Starts as an empty array, so ShowTypes never returns null until SetShowTypes is handed
        /// one.
        /// </summary>
        private Type[] m_showTypes = new Type[0];

        [Flags]
        public enum TreeBuilderMode
        {
            LabelEdit = 1,
            ItemDrag = 2,
            DragOver = 4,
            DragDrop = 8,
            DoubleClick = 16,
            // Kept by the object model's library browser; the builder itself reads none of them.
            ComparePointers = 32,
            CheckChild = 64,
            CheckSibling = 128,
            /// <summary>
            /// All bits set, so every (m_mode &amp; flag) == flag check in AdviseTreeView and
            /// UnAdviseTreeView passes and every handler is wired.
            /// </summary>
            All = -1
        }

        public TreeViewViewControllersSupport TreeViewHelper
        {
            get
            {
                return m_treeViewHelper;
            }
        }

        public TreeView TreeView
        {
            get
            {
                return m_treeView;
            }
        }

        public IDictionary<Type, Filter> Filters
        {
            get
            {
                return m_filters;
            }
        }

        public UndoPolicy UndoPolicy
        {
            get
            {
                // Lazy default: the field also reads as Disabled after a null is assigned through
                // the setter, so callers such as DeleteOrCutItems never get a null policy.
                if (m_undoPolicy == null)
                {
                    m_undoPolicy = UndoPolicy.Disabled;
                }

                return m_undoPolicy;
            }
            set
            {
                m_undoPolicy = value;
            }
        }

        public Type[] ShowTypes
        {
            get
            {
                return m_showTypes;
            }
        }

        protected TreeBuilderBase(TreeView treeView, TreeBuilderMode mode)
        {
            Constraints.CheckNotNull(treeView, "treeView");

            m_treeView = treeView;
            // Label editing starts off; AdviseTreeView switches it on only when the mode includes
            // LabelEdit.
            m_treeView.LabelEdit = false;

            m_mode = mode;

            // The helper must exist before the handlers are wired, because BeforeExpand,
            // ApplyFilter and selection all go through it.
            m_treeViewHelper = new ConcreteTreeViewViewControllersSupport(this, m_treeView);
            AdviseTreeView();

            // GetSupportedFilters calls the abstract CheckIfSupported while this constructor runs,
            // so a derived override executes before the derived constructor body. The override
            // must therefore not depend on fields that constructor sets.
            m_filters = GetSupportedFilters();
            foreach (KeyValuePair<Type, Filter> filter in m_filters)
            {
                filter.Value.StateChanged += new EventHandler(OnFilterStateChanged);
            }
        }

        #region Inner classes

        //
        // This class is a container for ViewController and TreeNodeActions,
        // accociated with a tree node
        //
        class TreeNodeViewControllerAndTreeNodeActionsTag : TreeNodeViewControllerTag
        {
            /// <summary>
            /// May be null; Dispose checks for that before disposing it.
            /// </summary>
            private readonly TreeNodeActions _treeNodeActions;

            public TreeNodeViewControllerAndTreeNodeActionsTag(TreeNode owner, object item, TreeNodeActions treeNodeActions)
                : base(owner, item)
            {
                _treeNodeActions = treeNodeActions;

                // The base constructor is expected to have set up Controller for the item, because
                // the node's caption is taken from the controller's name here.
                owner.Text = Controller.Name;
            }

            public TreeNodeActions TreeNodeActions
            {
                get
                {
                    return _treeNodeActions;
                }
            }

            public override void Dispose()
            {
                // The actions are disposed first, and the finally makes sure the base tag is
                // disposed even when disposing the actions throws.
                try
                {
                    if (_treeNodeActions != null)
                    {
                        _treeNodeActions.Dispose();
                    }
                }
                finally
                {
                    base.Dispose();
                }
            }
        }

        //
        // This class is a helper for a TreeBuilderBase concreate type
        //
        class ConcreteTreeViewViewControllersSupport : TreeViewViewControllersSupport
        {
            private readonly TreeBuilderBase m_owner;

            /// <summary>
            /// Maps each TreeNode to the collection it was added to. A node that a closed filter
            /// has detached has no Parent any more, so this map is the only way ApplyFilter can
            /// find where to put it back.
            /// </summary>
            private readonly IDictionary _parenNodesMap = new Hashtable();

            public ConcreteTreeViewViewControllersSupport(TreeBuilderBase owner, TreeView treeView)
                : base(treeView)
            {
                m_owner = owner;
            }

            /// <summary>
            /// Returns one entry per selected node, each being what that node's controller gives
            /// from GetObjectsForProperties. With a multi-selection tree every selected node
            /// counts; otherwise only SelectedNode does. With nothing selected the array is empty.
            /// </summary>
            public override object[] GetObjectsForDisplayProperties()
            {
                TreeViewMultiSelection target = TreeView as TreeViewMultiSelection;

                ArrayList objectsForProperties = new ArrayList();

                if (target != null)
                {
                    foreach (TreeNode node in target.SelectedNodes)
                    {
                        TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)node.Tag;
                        objectsForProperties.Add(tag.Controller.GetObjectsForProperties());
                    }
                }
                else if (TreeView.SelectedNode != null)
                {
                    TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;
                    objectsForProperties.Add(tag.Controller.GetObjectsForProperties());
                }

                return objectsForProperties.ToArray();
            }

            protected override void AddObjectToTreeViewImpl(object item, TreeNode node, TreeNodeCollection parentNodes)
            {
                // Safe cast only because CreateTreeNodeViewControllerTag below creates every tag
                // this helper uses, so each one is of the combined type.
                TreeNodeViewControllerAndTreeNodeActionsTag tag =
                        (TreeNodeViewControllerAndTreeNodeActionsTag)node.Tag;

                tag.TreeNodeActions.AddToTreeTemplateMethod(node, parentNodes);

                // Records the collection for this node so that a later ApplyFilter on an opened
                // filter can re-insert it in the same place.
                _parenNodesMap[node] = parentNodes;
            }

            protected override TreeNodeViewControllerTag CreateTreeNodeViewControllerTag(
                                                                TreeNode node, object item)
            {
                // Every node tag gets the actions that TreeNodeActions provides for this builder
                // and item; the nodes rely on them for adding themselves to the tree and for
                // loading sub-items.
                return new TreeNodeViewControllerAndTreeNodeActionsTag(node,
                                                item, TreeNodeActions.GetActions(m_owner, item));
            }

            // Rebuild a tree using filtred object.
            public void RebuidTree(Filter typeToFilter)
            {
                // BeginUpdate and EndUpdate bracket the walk so that the tree repaints once, not
                // once for each node that is detached or re-inserted; the finally keeps them
                // paired if a filter call throws.
                TreeView.BeginUpdate();
                try
                {
                    // Walks every tag the helper knows, including those of nodes that are detached
                    // at the moment, so that opening a filter can bring them back.
                    foreach(DictionaryEntry pair in ObjectToTreeNodeTagMap)
                    {
                        TreeNodeViewControllerAndTreeNodeActionsTag tag =
                        (TreeNodeViewControllerAndTreeNodeActionsTag)pair.Value;
                        ApplyFilter(tag, typeToFilter);
                    }
                }
                finally
                {
                    TreeView.EndUpdate();
                }
            }

            public void ApplyFilter(TreeNodeViewControllerAndTreeNodeActionsTag tag, Filter typeToFilter)
            {
                // Items that this filter does not govern are left alone. For the others, a closed
                // filter detaches the node and an opened one re-inserts it.
                if (Filter.CheckIfObjectCanFilteredByFilter(tag.Item, m_owner.Filters, typeToFilter))
                {
                    if (typeToFilter.State == FilterState.Closed)
                    {
                        // Parent is null for a root node and for a node that has already been
                        // detached, so those nodes are left as they are and a second Remove never
                        // happens.
                        if (tag.Owner.Parent != null)
                        {
                            tag.Owner.Remove();
                        }
                        return;
                    }

                    // The Hashtable indexer returns null for a node that was never added through
                    // AddObjectToTreeViewImpl.
                    TreeNodeCollection parentNodes = (TreeNodeCollection)_parenNodesMap[tag.Owner];
                    tag.TreeNodeActions.AddToTreeTemplateMethod(tag.Owner, parentNodes);
                }
            }
        }
        #endregion

        #region public implementations

        /// <summary>
        /// Called for the TreeView's own BeforeExpand event and by SelectNode, which needs each
        /// level to be loaded before it searches the next one. An unloaded node has a temporary
        /// placeholder child: the placeholder is dropped and the real sub-items are added. An
        /// already loaded node instead has each of its children checked again against every closed
        /// filter.
        /// </summary>
        public void BeforeExpand(TreeNode node)
        {
            Constraints.CheckNotNull(node, "node");
            // Update main part of the UI
            TreeView.BeginUpdate();
            try
            {
                // a user click on a temporary node,
                // so we must to intialize tree element tree
                TreeNodeViewControllerAndTreeNodeActionsTag indexTag =
                                (TreeNodeViewControllerAndTreeNodeActionsTag)node.Tag;

                // Already loaded. Children may have been added while a filter was closed, so each
                // closed filter is applied again; open filters are skipped, since a visible child
                // needs nothing.
                if (!TreeViewViewControllersSupport.IsSubNodeIsTemporaryNode(node))
                {
                    // First of all, make sure that all attached nodes corrsepond a current filter
                    foreach (TreeNode childNode in node.Nodes)
                    {
                        TreeNodeViewControllerAndTreeNodeActionsTag childIndexTag =
                                (TreeNodeViewControllerAndTreeNodeActionsTag)childNode.Tag;

                        foreach (KeyValuePair<Type, Filter> pair in Filters)
                        {
                            Filter filter = pair.Value;
                            if (filter.State == FilterState.Closed)
                            {
                                m_treeViewHelper.ApplyFilter(childIndexTag, filter);
                            }
                        }
                    }
                    // Returning inside the try still runs the finally, so EndUpdate stays paired
                    // with BeginUpdate.
                    return;
                }
                // The placeholder is at index 0; it is removed before the real sub-items are added
                // so it never shows next to them.
                node.Nodes.RemoveAt(0);
                indexTag.TreeNodeActions.AddSubItemsTemplateMethod();
            }
            finally
            {
                m_treeView.EndUpdate();
            }
        }




        /// <summary>
        /// Expands the path from the root down to the item so that its node exists, then selects
        /// it. Null clears the selection and returns true. It returns false when an ancestor has no
        /// node, or when the item's own node isn't found (for example because it is filtered out);
        /// in that second case the deepest ancestor reached is selected instead.
        /// </summary>
        public bool SelectNode(object modelItem)
        {
            if (modelItem == null)
            {
                TreeView.SelectedNode = null;
                return true;
            }

            using (ViewController controller = ViewController.GetViewController(modelItem))
            {
                List<ViewController> controllers = new List<ViewController>();
                try
                {
                    //
                    // Building up a path from root node to object's node...

                    object parent = controller.ModelItemOwner;

                    // Collects the owner chain nearest first. Example: item C is owned by B, which
                    // is owned by A, so controllers becomes [B, A]; the loop stops at an owner
                    // whose ModelItemOwner is null.
                    while (parent != null)
                    {
                        ViewController parentController = ViewController.GetViewController(parent);

                        controllers.Add(parentController);

                        parent = parentController.ModelItemOwner;
                    }

                    // fast updating
                    TreeView.BeginUpdate();
                    try
                    {
                        TreeNode parentNode = null;
                        // ...then teaking out of the path sequentially...
                        if (controllers.Count != 0)
                        {
                            // Walks from the root end of the list. For [B, A], A is expanded first
                            // (i = 1), which creates B's node, and then B is expanded (i = 0),
                            // which creates C's node for the search below.
                            for (int i = controllers.Count - 1; i >= 0; i--)
                            {
                                TreeNodeViewControllerTag tag = TreeViewHelper.GetTagByObject(controllers[i].ModelItem);

                                if (tag == null)
                                {
                                    return false;
                                }

                                // BeforeExpand is called directly because Expand raises no
                                // BeforeExpand event for a node that is already expanded, and the
                                // children would not be checked against the filters.
                                BeforeExpand(tag.Owner);
                                tag.Owner.Expand();
                                parentNode = tag.Owner;
                            }
                        }
                        // Searching a object's node ...
                        TreeNodeViewControllerTag objNodeTag =
                                                TreeViewHelper.GetTagByObject(modelItem);

                        if (objNodeTag == null)
                        {
                            if (parentNode != null)
                            {
                                TreeView.SelectedNode = parentNode;
                                TreeView.SelectedNode.EnsureVisible();
                            }
                            return false;
                        }

                        TreeView.SelectedNode = objNodeTag.Owner;
                        if (TreeView.SelectedNode != null)
                        {
                            TreeView.SelectedNode.EnsureVisible();
                        }
                    }
                    finally
                    {
                        TreeView.EndUpdate();
                    }
                }
                finally
                {
                    // The ancestor controllers were created in the loop above and are disposed
                    // here on every exit, including the early returns. The item's own controller
                    // is disposed by the using.
                    ArrayUtilities.DeepDispose(controllers);
                }
            }
            return true;
        }

        /// <summary>
        /// Close all filters by initiating <c>Close</c> state.
        /// Doesn't force rebuilding a tree view.
        /// </summary>
        public void CloseAllFilters()
        {
            // Sets each filter's state one by one; whatever handlers a filter runs on its state
            // change run for each.
            foreach (KeyValuePair<Type, Filter> pair in m_filters)
            {
                Filter filter = pair.Value;
                filter.State = FilterState.Closed;
            }
        }

        #endregion

        #region Overridens

        /// <summary>
        /// By default, true when chekedType is filteredType itself or a base class or interface of
        /// it. Example: (typeof(object), typeof(string)) gives true, and the reverse gives false.
        /// OnFilterStateChanged uses it to find the filters that an opened filter pulls open too.
        /// </summary>
        protected virtual bool IsSubFilter(Type chekedType, Type filteredType)
        {
            Constraints.CheckNotNull(chekedType, "chekedType");
            Constraints.CheckNotNull(filteredType, "filteredType");
            return chekedType.IsAssignableFrom(filteredType);
        }

        #endregion

        private IDictionary<Type, Filter> GetSupportedFilters()
        {
            Dictionary<Type, Filter> filters = new Dictionary<Type, Filter>();
            // Keeps a registered filter only when the derived class's CheckIfSupported accepts it;
            // the registration keys are kept as they are.
            foreach (KeyValuePair<Type, Filter> filter in Filter.GetRegisteredFilters())
            {
                if (CheckIfSupported(filter.Value))
                {
                    filters.Add(filter.Key, filter.Value);
                }
            }
            return filters;
        }

        #region IDisposable Members

        /// <summary>
        /// Unwires the TreeView handlers and the filter subscriptions that the constructor made.
        /// Delegate removal matches on target and method, so the new delegate instances here remove
        /// the ones added earlier.
        /// </summary>
        public virtual void Dispose()
        {
            UnAdviseTreeView();
            foreach (KeyValuePair<Type, Filter> filter in m_filters)
            {
                filter.Value.StateChanged -= new EventHandler(OnFilterStateChanged);
            }
        }

        #endregion

        #region UI events

        private void AdviseTreeView()
        {
            m_treeView.BeforeExpand += new TreeViewCancelEventHandler(TreeView_BeforeExpand);
            m_treeView.GotFocus += new EventHandler(TreeView_GotFocus);

            // Each optional handler is wired only when its flag is set in the mode;
            // UnAdviseTreeView tests the same flags, so any change here must be mirrored there.
            if ((m_mode & TreeBuilderMode.LabelEdit) == TreeBuilderMode.LabelEdit)
            {
                m_treeView.BeforeLabelEdit += new NodeLabelEditEventHandler(TreeView_BeforeLabelEdit);
                m_treeView.AfterLabelEdit += new NodeLabelEditEventHandler(TreeView_AfterLabelEdit);
                m_treeView.LabelEdit = true;
            }

            if ((m_mode & TreeBuilderMode.DoubleClick) == TreeBuilderMode.DoubleClick)
            {
                m_treeView.DoubleClick += new EventHandler(TreeView_DoubleClick);
            }

            if ((m_mode & TreeBuilderMode.ItemDrag) == TreeBuilderMode.ItemDrag)
            {
                m_treeView.ItemDrag += new ItemDragEventHandler(TreeView_ItemDrag);
            }

            if ((m_mode & TreeBuilderMode.DragOver) == TreeBuilderMode.DragOver)
            {
                m_treeView.DragOver += new DragEventHandler(TreeView_DragOver);
            }

            if ((m_mode & TreeBuilderMode.DragDrop) == TreeBuilderMode.DragDrop)
            {
                // Without AllowDrop the TreeView raises no DragDrop events, so it is switched on
                // together with the handler.
                m_treeView.AllowDrop = true;
                m_treeView.DragDrop += new DragEventHandler(TreeView_DragDrop);
            }
        }

        private void UnAdviseTreeView()
        {
            m_treeView.BeforeExpand -= new TreeViewCancelEventHandler(TreeView_BeforeExpand);
            m_treeView.GotFocus -= new EventHandler(TreeView_GotFocus);

            if ((m_mode & TreeBuilderMode.LabelEdit) == TreeBuilderMode.LabelEdit)
            {
                m_treeView.BeforeLabelEdit -= new NodeLabelEditEventHandler(TreeView_BeforeLabelEdit);
                m_treeView.AfterLabelEdit -= new NodeLabelEditEventHandler(TreeView_AfterLabelEdit);
                m_treeView.LabelEdit = false;
            }

            if ((m_mode & TreeBuilderMode.DoubleClick) == TreeBuilderMode.DoubleClick)
            {
                m_treeView.DoubleClick -= new EventHandler(TreeView_DoubleClick);
            }

            if ((m_mode & TreeBuilderMode.ItemDrag) == TreeBuilderMode.ItemDrag)
            {
                m_treeView.ItemDrag -= new ItemDragEventHandler(TreeView_ItemDrag);
            }

            if ((m_mode & TreeBuilderMode.DragOver) == TreeBuilderMode.DragOver)
            {
                m_treeView.DragOver -= new DragEventHandler(TreeView_DragOver);
            }

            if ((m_mode & TreeBuilderMode.DragDrop) == TreeBuilderMode.DragDrop)
            {
                m_treeView.DragDrop -= new DragEventHandler(TreeView_DragDrop);
            }
        }

        /// <summary>
        /// A copy made elsewhere (such as an object's Views list) needs the focus there, so the
        /// clipboard may have changed: the next paste or paste check unpacks it again.
        /// </summary>
        private void TreeView_GotFocus(object sender, EventArgs e)
        {
            m_clipboardData = null;
        }

        /// <summary>
        /// Refuses the edit before it starts when the node's controller reports that its name can't
        /// be edited.
        /// </summary>
        private static void TreeView_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)e.Node.Tag;

            if (!tag.Controller.IsNameEditable)
            {
                e.CancelEdit = true;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private void TreeView_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Both early returns skip OnTreeViewAfterLabelEdit, which runs only for an edit that
            // produced a label. A null Label means the edit was cancelled.
            if (e.Node == null)
            {
                return;
            }

            if (e.Label == null)
            {
                return;
            }

            try
            {
                TreeNodeViewControllerTag indexTag = (TreeNodeViewControllerTag)e.Node.Tag;

                // The controller validates the new name. Setting CancelEdit in the handlers below
                // makes the node show its old text again. Exceptions of other types are not caught
                // here and propagate, but the finally still runs the hook.
                indexTag.Controller.Name = e.Label;
            }
            catch (ArgumentException x)
            {
                // Validations error
                Log.TraceWarning(Log.System, x);

                e.CancelEdit = true;
            }
            catch (InvalidOperationException x)
            {
                // a new name cannot be null/empty...
                Log.TraceWarning(Log.System, x);

                e.CancelEdit = true;
            }
            finally
            {
                OnTreeViewAfterLabelEdit(sender, e);
            }

        }

        /// <summary>
        /// Hook for derived builders; it runs after every edit that reached the rename, whether the
        /// rename succeeded or was cancelled.
        /// </summary>
        protected virtual void OnTreeViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
        }

        private void TreeView_DragDrop(object sender, DragEventArgs e)
        {
            TreeView treeView = (TreeView)sender;

            // The drag event gives screen coordinates; they are converted to client coordinates
            // before the hit test. A drop on empty space does nothing.
            TreeNode targetNode = treeView.GetNodeAt(
                treeView.PointToClient(
                    new System.Drawing.Point(e.X, e.Y)));

            if (targetNode != null)
            {
                IList children = ClipboardBoundObjectFactory.Unpack(e.Data);
                TreeNodeViewControllerTag parentObject =
                                        (TreeNodeViewControllerTag)targetNode.Tag;

                if (children == null || children.Count == 0)
                {
                    return;
                }

                // e.Effect still holds what TreeView_DragOver last chose, so the same move, copy
                // or link decision is carried out here.
                DoActions(parentObject, children, e.Effect);
            }
        }

        private static void TreeView_DragOver(object sender, DragEventArgs e)
        {
            TreeView treeView = (TreeView)sender;

            TreeNode targetNode = treeView.GetNodeAt(
                    treeView.PointToClient(
                        new System.Drawing.Point(e.X, e.Y)));

            if (targetNode != null)
            {
                // Auto-scrolls while dragging: hovering the topmost visible node reveals the node
                // above it, so the view scrolls up; any other node is made fully visible, which
                // scrolls down near the bottom edge.
                if (treeView.TopNode == targetNode)
                {
                    if (treeView.TopNode != null && treeView.TopNode.PrevVisibleNode != null)
                    {
                        treeView.TopNode.PrevVisibleNode.EnsureVisible();
                    }
                }
                else
                {
                    targetNode.EnsureVisible();
                }

                IList children = ClipboardBoundObjectFactory.Unpack(e.Data);
                ViewController parentObject =
                                        ((TreeNodeViewControllerTag)targetNode.Tag).Controller;

                if (children == null || children.Count == 0)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                // The combined effects that the drag-drop actions allow for putting all the
                // dragged items under this node; None means at least one of them can't go there.
                DragDropEffects possibleEffects =
                            DragDropActions.GetSummaryEffectsForMultipleObjects(
                            parentObject.ModelItem, children);

                if (possibleEffects != DragDropEffects.None)
                {
                    // Copy if you can and want, otherwise move
                    switch ((KeyStates)e.KeyState)
                    {
                        case KeyStates.LeftMouseButton:
                            {
                                if ((possibleEffects & DragDropEffects.Move) == DragDropEffects.Move)
                                {
                                    e.Effect = DragDropEffects.Move;
                                }
                                else
                                {
                                    e.Effect = DragDropEffects.None;
                                }
                            }
                            break;
                        case KeyStates.LeftMouseButton | KeyStates.CtrlKey:
                            {
                                if ((possibleEffects & DragDropEffects.Copy) ==
                                        DragDropEffects.Copy)
                                {
                                    e.Effect = DragDropEffects.Copy;
                                }
                                else
                                {
                                    e.Effect = DragDropEffects.None;
                                }
                            }
                            break;
                        case KeyStates.LeftMouseButton | KeyStates.AltKey:
                            {
                                if ((possibleEffects & DragDropEffects.Link) ==
                                        DragDropEffects.Link)
                                {
                                    e.Effect = DragDropEffects.Link;
                                }
                                else
                                {
                                    e.Effect = DragDropEffects.None;
                                }
                            }
                            break;
                        default:
                            e.Effect = DragDropEffects.None;
                            break;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        private void TreeView_DoubleClick(object sender, EventArgs e)
        {
            TreeNodeViewControllerTag nodeTag = null;

            // With a multi-selection tree the first selected node is used; otherwise SelectedNode.
            // With nothing selected, nothing happens.
            TreeViewMultiSelection treeView = TreeView as TreeViewMultiSelection;
            if (treeView != null)
            {
                if (treeView.SelectedNodes.Count > 0)
                {
                    nodeTag = (TreeNodeViewControllerTag)treeView.SelectedNodes[0].Tag;
                }
            }
            else if (TreeView.SelectedNode != null)
            {
                nodeTag = (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;
            }

            if (nodeTag != null)
            {
                try
                {
                    // Guid.Empty means the controller has no default verb. Failures of the verb
                    // are logged as warnings and do not escape the event.
                    if (nodeTag.Controller.DefaultVerb != Guid.Empty)
                    {
                        nodeTag.Controller.DoVerb(nodeTag.Controller.DefaultVerb);
                    }
                }
                catch (Exception x)
                {
                    Log.TraceWarning(Log.System, x);
                }
            }
        }

        private void TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            BeforeExpand(e.Node);
        }

        void TreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // A drag starts only when the pressed node's item can go to the clipboard. With a
            // multi-selection tree, every selected item must also be clipboard-bound and share the
            // first selected node's parent.
            bool canDragDrop = ((TreeNodeViewControllerTag)((TreeNode)e.Item).Tag).Item is IClipboardBoundObject;

            var treeView = sender as TreeViewMultiSelection;
            TreeNode parent = null;
            if (treeView != null)
            {
                if (treeView.SelectedNodes.Count > 0)
                {
                    parent = treeView.SelectedNodes[0].Parent;
                }

                foreach (TreeNode item in treeView.SelectedNodes)
                {
                    // When the first selected node is a root (Parent is null), the shared-parent
                    // part of this test is skipped and only the clipboard check counts.
                    if ((parent != null && parent != item.Parent) || !(((TreeNodeViewControllerTag)item.Tag).Item is IClipboardBoundObject))
                        canDragDrop = false;

                    if (!canDragDrop)
                        break;
                }
            }

            if (e.Button == MouseButtons.Left && canDragDrop)
            {
                ClipboardBoundObjectCollection clipboardObjects = new ClipboardBoundObjectCollection();
                // The whole selection is dragged only when the pressed node is part of it;
                // pressing an unselected node drags that node alone.
                if (treeView != null && treeView.SelectedNodes.Contains((TreeNode)e.Item))
                {
                    foreach (TreeNode item in treeView.SelectedNodes)
                    {
                        clipboardObjects.Add(
                            (IClipboardBoundObject)((TreeNodeViewControllerTag)item.Tag).Item);
                    }
                }
                else
                {
                    clipboardObjects.Add(
                        (IClipboardBoundObject)((TreeNodeViewControllerTag)((TreeNode)e.Item).Tag).Item);
                }

                // All three effects are offered; TreeView_DragOver narrows them for each target,
                // and TreeView_DragDrop applies the result.
                TreeView.DoDragDrop(ClipboardBoundObjectFactory.Pack(clipboardObjects),
                                    DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
            }
        }

        private void OnFilterStateChanged(object sender, EventArgs e)
        {
            Filter targetFilter = (Filter)sender;

            // The nodes are rebuilt for the filter that changed first; the other filters are then
            // brought into line with it below.
            RebuildTree(targetFilter);
            // Set the secondary filters,
            // based on the state of the main filter
            Type targetType = null;
            // The filter's type key is found by reference, because the event sender is the filter
            // itself.
            foreach (KeyValuePair<Type, Filter> pair in m_filters)
            {
                if (pair.Value == targetFilter)
                {
                    targetType = pair.Key;
                    break;
                }
            }

            foreach (KeyValuePair<Type, Filter> pair in m_filters)
            {
                Type secondaryType = pair.Key;
                if (secondaryType == targetType)
                {
                    continue;
                }
                // Only an opened filter affects the others, and filters that already have the same
                // state are skipped. Example: opening the filter keyed by a derived type D also
                // opens the filter keyed by its base B, since IsSubFilter(B, D) is true; closing D
                // leaves B as it is.
                if (targetFilter.State != FilterState.Opened || pair.Value.State == targetFilter.State)
                {
                    continue;
                }

                if (IsSubFilter(secondaryType, targetType))
                {
                    pair.Value.State = targetFilter.State;
                }
            }
        }

        private void RebuildTree(Filter typeToFilter)
        {
            Constraints.CheckNotNull(typeToFilter, "typeToFilter");

            // The selection is remembered before the walk, because closing the filter may detach
            // the selected node.
            if (typeToFilter.State == FilterState.Closed)
            {
                m_lastSelectedNode = TreeView.SelectedNode;
            }
            m_treeViewHelper.RebuidTree(typeToFilter);
            if (m_lastSelectedNode != null && typeToFilter.State == FilterState.Opened)
            {
                // SelectNode expands the path to the remembered item again, since the re-inserted
                // nodes may sit under collapsed or reloaded parents.
                SelectNode(((ViewControllerTag)m_lastSelectedNode.Tag).Item);
            }
        }

        /// <summary>
        /// The array is stored as passed (no copy is made) and the filters are reset at once from
        /// it.
        /// </summary>
        public void SetShowTypes(params Type[] value)
        {
            m_showTypes = value;
            ApplayFilters();
        }

        /// <summary>
        /// Closes every filter, then opens one filter for each requested type. A type with no exact
        /// key uses the first key that is a base class or interface of it. Example: asking for D
        /// when only a filter keyed by B exists, with D derived from B, opens B's filter. Null
        /// entries, and types that match no key, open nothing.
        /// </summary>
        private void ApplayFilters()
        {
            CloseAllFilters();
            foreach (Type type in m_showTypes)
            {
                if (type != null)
                {
                    Filter filter;
                    if (!m_filters.TryGetValue(type, out filter))
                    {
                        Type typeParent = type;
                        Type subType = new List<Type>(m_filters.Keys).Find(delegate(Type item)
                        {
                            return item.IsAssignableFrom(typeParent);
                        });

                        if (subType != null)
                        {
                            filter = m_filters[subType];
                        }
                    }

                    if (filter != null)
                    {
                        filter.State = FilterState.Opened;
                    }
                }
            }
        }
        
        /// <summary>
        /// True only when every selected item allows both delete and copy-to-buffer and, for more
        /// than one item, all of them share the first item's parent. An empty selection gives
        /// false. Example: two nodes under different parents give false even though both allow both
        /// verbs.
        /// </summary>
        public bool CanCutCopyItems()
        {
            bool bCanCut = true;

            var targetControll = TreeView as TreeViewMultiSelection;
            if (targetControll != null)
            {
                if (targetControll.SelectedNodes.Count == 0)
                    return false;

                foreach (TreeNode item in targetControll.SelectedNodes)
                {
                    ViewController controller = ((TreeNodeViewControllerTag)item.Tag).Controller;
                    bCanCut = controller.IsVerbEnabled(ViewController.DeleteVerb);
                    if (!bCanCut)
                        break;
                    
                    bCanCut = controller.IsVerbEnabled(ViewController.CopyToBufferVerb);
                    if (!bCanCut)
                        break;
                }
            }
            else
            {
                if (TreeView.SelectedNode == null)
                    return false;

                ViewController controller = ((TreeNodeViewControllerTag)TreeView.SelectedNode.Tag).Controller;
                bCanCut = controller.IsVerbEnabled(ViewController.DeleteVerb);
                if (!bCanCut)
                    return false;
                
                bCanCut = controller.IsVerbEnabled(ViewController.CopyToBufferVerb);
                if (!bCanCut)
                    return false;
            }

            if (targetControll != null && targetControll.SelectedNodes.Count > 1)
            {
                TreeNode parent = targetControll.SelectedNodes[0].Parent;
                foreach (TreeNode node in targetControll.SelectedNodes)
                {
                    if (parent != node.Parent)
                        bCanCut = false;
                    if (!bCanCut)
                        break;
                }
            }

            return bCanCut;
        }

        /// <summary>
        /// Same rules as CanCutCopyItems, but each item needs only the copy-to-buffer verb.
        /// </summary>
        public bool CanCopyItems()
        {
            bool bCanCopy = true;

            var targetControll = TreeView as TreeViewMultiSelection;
            if (targetControll != null)
            {
                if (targetControll.SelectedNodes.Count == 0)
                    return false;

                foreach (TreeNode item in targetControll.SelectedNodes)
                {
                    ViewController controller = ((TreeNodeViewControllerTag)item.Tag).Controller;
                    bCanCopy = controller.IsVerbEnabled(ViewController.CopyToBufferVerb);
                    if (!bCanCopy)
                        break;
                }
            }
            else
            {
                if (TreeView.SelectedNode == null)
                    return false;

                ViewController controller = ((TreeNodeViewControllerTag)TreeView.SelectedNode.Tag).Controller;
                bCanCopy = controller.IsVerbEnabled(ViewController.CopyToBufferVerb);
                if (!bCanCopy)
                    return false;
            }

            if (targetControll != null && targetControll.SelectedNodes.Count > 1)
            {
                TreeNode parent = targetControll.SelectedNodes[0].Parent;
                foreach (TreeNode node in targetControll.SelectedNodes)
                {
                    if (parent != node.Parent)
                        bCanCopy = false;
                    if (!bCanCopy)
                        break;
                }
            }

            return bCanCopy;
        }

        public bool CanPasteItems()
        {
            bool bCanPast;
            var targetControll = TreeView as TreeViewMultiSelection;
            // Paste needs one target: more than one selected node, or no SelectedNode, rules it
            // out.
            if ( targetControll != null && targetControll.SelectedNodes.Count > 1)
            {
                return false;
            }
            if (TreeView.SelectedNode == null)
            {
                return false;
            }

            IDataObject data;   
            //Exception when other application is setting data to the clipboard (common for tests)
            try
            {
                // Reading the clipboard can fail while another process holds it, and unreadable
                // serialized data throws as well; both cases just disable paste.
                data = Clipboard.GetDataObject();
            }
            catch(System.Runtime.InteropServices.ExternalException)
            {
                return false;
            }
            catch(System.Runtime.Serialization.SerializationException)
            {
                return false;
            }

            if (!IsFormatSupported(data))
            {
                return false;
            }

            // Fills the same cache that PasteItems and PluralPasteItems reuse; it is cleared
            // whenever the clipboard may have changed, so a paste inserts what is on it now.
            if (m_clipboardData == null)
            {
                m_clipboardData = ClipboardBoundObjectFactory.Unpack(data);
            }

            IList children = m_clipboardData;

            if (children != null && children.Count > 0)
            {
                ViewController parentObject = ((TreeNodeViewControllerTag)
                                                TreeView.SelectedNode.Tag).Controller;

                DragDropEffects possibleEffects =
                            DragDropActions.GetSummaryEffectsForMultipleObjects(
                                                parentObject.ModelItem, children);

                // Paste always inserts copies, so only the Copy effect is required, for all the
                // clipboard items under the selected node's model item.
                bCanPast = (possibleEffects & DragDropEffects.Copy) == DragDropEffects.Copy;
            }
            else
            {
                bCanPast = false;
            }

            return bCanPast;
        }

        /// <summary>
        /// Puts the selected clipboard-bound items on the clipboard. Items that aren't
        /// clipboard-bound are left out silently. With a multi-selection the packed collection may
        /// therefore be empty, while with a single selection the clipboard is left untouched when
        /// the item can't go there.
        /// </summary>
        public void CopyItems()
        {
            var treeView = TreeView as TreeViewMultiSelection;
            if (treeView != null && treeView.SelectedNodes.Count > 0)
            {
                TreeNode[] nodes = new TreeNode[treeView.SelectedNodes.Count];
                // The selection is copied to an array first, so the loop works on a fixed list of
                // nodes.
                treeView.SelectedNodes.CopyTo(nodes, 0);

                ClipboardBoundObjectCollection values = new ClipboardBoundObjectCollection();

                foreach (TreeNode nextNode in nodes)
                {
                    if (nextNode.Tag != null)
                    {
                        TreeNodeViewControllerTag nodeTag = nextNode.Tag as TreeNodeViewControllerTag;
                        if (nodeTag != null)
                        {
                            IClipboardBoundObject clipboardBoundObject = nodeTag.Item as IClipboardBoundObject;
                            if (clipboardBoundObject != null)
                            {
                                values.Add(clipboardBoundObject);
                            }
                        }

                    }
                }

                Clipboard.SetDataObject(ClipboardBoundObjectFactory.Pack(values));
                // The cached unpacked list belongs to the old clipboard contents, so it is dropped
                // and the next paste unpacks again.
                m_clipboardData = null;
            }
            else
            {
                ClipboardBoundObjectCollection values = new ClipboardBoundObjectCollection();
                if (TreeView.SelectedNode != null)
                {
                    TreeNodeViewControllerTag nodeTag = TreeView.SelectedNode.Tag as TreeNodeViewControllerTag;
                    if (nodeTag != null)
                    {
                        IClipboardBoundObject clipboardBoundObject = nodeTag.Item as IClipboardBoundObject;
                        if (clipboardBoundObject != null)
                        {
                            values.Add(clipboardBoundObject);
                            Clipboard.SetDataObject(ClipboardBoundObjectFactory.Pack(values));
                        }
                    }
                }
                m_clipboardData = null;
            }
        }

        /// <summary>
        /// Deletes, or with isCut true first collects and then puts on the clipboard, the selected
        /// items. Everything runs inside one undo transaction sequence when undo is possible.
        /// Cancellation and any other failure roll the sequence back, and only full success commits
        /// it.
        /// </summary>
        public void DeleteOrCutItems(bool isCut)
        {
            TreeNode[] nodes; 
            var treeView = TreeView as TreeViewMultiSelection;
            if (treeView != null && treeView.SelectedNodes.Count > 0)
            {
                nodes = new TreeNode[treeView.SelectedNodes.Count];
                // The selected nodes are captured before any deletion, since deleting changes the
                // selection and the nodes.
                treeView.SelectedNodes.CopyTo(nodes, 0);
            }
            else
            {
                nodes = TreeView.SelectedNode != null ? new TreeNode[] { TreeView.SelectedNode } : new TreeNode[0];
            }
            if (nodes.Length <= 0)
            {
                return;
            }

            object token = null;
            // When undo is not possible the token stays null, and that null is what the rollback
            // or commit calls receive.
            if (UndoPolicy.CanUndo())
            {
                token = UndoPolicy.BeginTransactionSequence(Strings.DeleteOperation);
            }
            try
            {
                ClipboardBoundObjectCollection values = new ClipboardBoundObjectCollection();
                foreach (TreeNode nextNode in nodes)
                {
                    TreeNodeViewControllerTag tag = (TreeNodeViewControllerTag)nextNode.Tag;
                    if (tag != null)
                    {
                        if (isCut == true)
                        {
                            // The cast throws for an item that isn't clipboard-bound, and the
                            // general catch below then rolls back everything done so far.
                            values.Add((IClipboardBoundObject)((TreeNodeViewControllerTag)nextNode.Tag).Item);
                        }
                        // The item's node may already be gone, for example when its parent was
                        // deleted earlier in this loop; the verb is then not run again for it.
                        if (TreeViewHelper.GetTagByObject(tag.Item) != null)
                        {
                            tag.Controller.DoVerb(ViewController.DeleteVerbId);
                        }
                    }
                }

                if (isCut == true)
                {
                    Clipboard.SetDataObject(ClipboardBoundObjectFactory.Pack(values));
                    m_clipboardData = null;
                }
            }
            catch (OperationCanceledException)
            {
                UndoPolicy.RollbackTransactionSequence(token);
                return;
            }
            catch (Exception x)
            {
                UndoPolicy.RollbackTransactionSequence(token);
                Log.TraceWarning(Log.System, x);
                return;
            }
            UndoPolicy.CommitTransactionSequence(token);
        }

        public void PasteItems()
        {
            // Re-entry guard: a paste requested while another paste is running does nothing.
            if (m_isPasteOperation)
            {
                return;
            }

            try
            {
                m_isPasteOperation = true;

                IList children;
                // The unpacked clipboard list is cached; it is cleared by CopyItems, by a cut and
                // whenever the tree gets the focus (a copy made elsewhere needs the focus there).
                if (m_clipboardData == null)
                {
                    children = ClipboardBoundObjectFactory.Unpack(Clipboard.GetDataObject());
                    m_clipboardData = children;
                }
                else
                {
                    children = m_clipboardData;
                }

                if (children != null && children.Count > 0)
                {
                    // Pastes under SelectedNode with the Copy effect. With no SelectedNode this
                    // throws, and the general catch logs it as an error.
                    TreeNodeViewControllerTag parentObject =
                                            (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;
                    DoActions(parentObject, children, DragDropEffects.Copy);
                }
            }
            catch (Exception x)
            {
                Log.System.TraceData(TraceEventType.Error, 0, x);
            }
            finally
            {
                m_isPasteOperation = false;
            }
        }

        // We need local variable for a "using" to avoid dropping out a reference inside of a UndoService
        // (otherwise it would dispose there)
        public void PluralPasteItems()
        {
            // Same re-entry guard as PasteItems; both share the flag, so neither kind of paste can
            // start inside the other.
            if (m_isPasteOperation)
            {
                return;
            }

            try
            {
                m_isPasteOperation = true;

                IList children;
                if (m_clipboardData == null)
                {
                    // Unpacking can take a while, so a one-step progress display is shown around
                    // it.
                    using (new LongProcessUI(1, Strings.UnpackingClipboard, true))
                    {
                        LongProcessUI.DoStep();
                        children = ClipboardBoundObjectFactory.Unpack(Clipboard.GetDataObject());
                        m_clipboardData = children;
                    }
                }
                else
                {
                    children = m_clipboardData;
                }

                if (children != null && children.Count > 0)
                {
                    TreeNodeViewControllerTag parentObject =
                                            (TreeNodeViewControllerTag)TreeView.SelectedNode.Tag;

                    using (TransactionSequence transaction =
                                        TransactionSequence.Create(
                                            UndoServices.UndoPolicy.Current, Strings.PluralPaste))
                    {
                        using (PluralPasteForm form = new PluralPasteForm())
                        {
                            bool isCreateElementInterrupted = false;
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                int number = form.GetQuantityOfElements();
                                Template template = form.GetNameTemplate();
                                // A count below 1 or a missing name template skips the creation
                                // step.
                                if (number >= 1 && template != null)
                                {
                                    // The clipboard items are grouped by the action that handles
                                    // them for this parent under the Copy effect; each action then
                                    // creates the given number of elements, named from the
                                    // template, and reports through the out flag whether it was
                                    // interrupted.
                                    Dictionary<CustomActionBase, IList> operationLists =
                                        DragDropActions.ClassifyAndResolveDraggedObjects(
                                                            parentObject.Controller.ModelItem, children, DragDropEffects.Copy);

                                    foreach (KeyValuePair<CustomActionBase, IList> pair in operationLists)
                                    {
                                        pair.Key.DoAction(parentObject.Controller.ModelItem, pair.Value, UndoPolicy, number, template, out isCreateElementInterrupted);
                                    }
                                }

                                if (isCreateElementInterrupted == false)
                                {
                                    if (transaction != null)
                                    {
                                        transaction.Dispose();
                                    }
                                    return;
                                }
                            }
                        }

                        if (transaction != null)
                        {
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception x)
            {
                Log.System.TraceData(TraceEventType.Error, 0, x);
            }
            finally
            {
                m_isPasteOperation = false;
            }
        }

        /// <summary>
        /// With a multi-selection every selected item must allow delete, and more than one item
        /// must share the first item's parent. Each controller in that path gets this builder as
        /// its Context before it is asked. With a single selection only SelectedNode's delete verb
        /// is checked. An empty selection gives false.
        /// </summary>
        public bool CanDeleteItems()
        {           
            bool bCanDelete = true;

            var targetControll = TreeView as TreeViewMultiSelection;
            if (targetControll != null)
            {
                if (targetControll.SelectedNodes.Count == 0)
                    return false;

                foreach (TreeNode item in targetControll.SelectedNodes)
                {
                    ViewController controller = ((TreeNodeViewControllerTag)item.Tag).Controller;
                    controller.Context = this;
                    bCanDelete = controller.IsVerbEnabled(ViewController.DeleteVerb);
                    if (!bCanDelete)
                        break;
                }

                if (targetControll.SelectedNodes.Count > 1)
                {
                    TreeNode parent = targetControll.SelectedNodes[0].Parent;
                    foreach (TreeNode node in targetControll.SelectedNodes)
                    {
                        if (parent != node.Parent)
                            bCanDelete = false;
                        if (!bCanDelete)
                            break;
                    }
                }
            }
            else
            {
                if (TreeView.SelectedNode == null)
                    return false;

                ViewController controller = ((TreeNodeViewControllerTag)TreeView.SelectedNode.Tag).Controller;
                bCanDelete = controller.IsVerbEnabled(ViewController.DeleteVerb);
           }
 
            return bCanDelete;
        }
        #endregion

        #region helpers

        /// <summary>
        /// Only data carrying the ClipboardBoundObjectCollection format counts; anything else on
        /// the clipboard leaves paste disabled.
        /// </summary>
        private static bool IsFormatSupported(IDataObject data)
        {
            // Mono gives no data object for an empty clipboard.
            bool canPaste = data != null && data.GetDataPresent(typeof(ClipboardBoundObjectCollection));

            return canPaste;
        }

        /// <summary>
        /// Shared by drop and paste: the items are grouped by the action that handles them for this
        /// parent and effect, and each action is run on its group under the builder's undo policy.
        /// </summary>
        private void DoActions(ViewControllerTag parentObject, IList children, DragDropEffects effect)
        {
            Dictionary<CustomActionBase, IList> operationLists = 
                    DragDropActions.ClassifyAndResolveDraggedObjects(
                                        parentObject.Controller.ModelItem, children, effect);

            foreach (KeyValuePair<CustomActionBase, IList> pair in operationLists)
            {
                pair.Key.DoAction(parentObject.Controller.ModelItem, pair.Value, UndoPolicy);
            }
        }
        #endregion

        public abstract void LoadProject();

        public abstract void UnLoadProject();

        //
        // For custom filter selection
        // Descendant kinds of TreeViewBuilder must override those
        // methods to provide proper filter suppot check and
        // supporting object by filter test.
        //
        // This method is used for descendant filter
        // testing by object or double-diablig of objects
        //
        protected abstract bool CheckIfSupported(Filter filter);

        //
        // This method is used for DOM-objects "pasting" and "moving" control
        //
        protected abstract bool CheckConsistency(object parent, object child);
    }
}
