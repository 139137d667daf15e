/*
 * Shows a web service's behavior elements as a flat, single-level tree with a tool strip for
 * creating, removing and reordering them. Assigning BehaviorElements fills the tree and a
 * drop-down of creatable element types, then listens to the collection's change events to keep
 * nodes, selection and menu in step. Toolbar clicks and user selection changes go to the
 * controller passed to the constructor, or are raised as events when there is none; on the
 * controller path the toolbar enablement is recomputed after each selection. An element's Id is
 * matched against the Guid keys of the type menu, so a type is hidden from the menu while an
 * element with that Id is in the tree. Dispose detaches the collection before tearing down the
 * tree, tool strip and image list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Web.Services.Description;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Web;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIManager;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors.Elements;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Strings = Ralvatix.ObjectModel.WebServiceBase.Resources.Strings;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor
{
    /// <summary>
    /// Implements the user interface that allow editing the behavior elements of an Web Service.
    /// </summary>
    public class BehaviorElementsControl : UserControl
    {
        /// <summary>
        /// Keys under which the tool strip manager registers each item; the same ids are used later
        /// to look items up, enable or hide them and remove them.
        /// </summary>
        private const String CreateBtnId = "CreateBtn";
        private const String RemoveBtnId = "RemoveBtn";
        private const String Separator1Id = "Separator1";
        private const String UpBtnId = "UpBtn";
        private const String DownBtnId = "DownBtn";

        /// <summary>
        /// The collection being shown; null means nothing is bound, which disables the toolbar.
        /// </summary>
        private BehaviorElementDescriptorCollection m_Elements;
        /// <summary>
        /// Receives create, remove, move and selection requests.
        /// </summary>
        private IBehaviorElementCollectionController m_Controller;
        private ToolStripUIManager m_TSManager;         // User interface implementing the tool strip
        private ImageList m_ImageList;
        /// <summary>
        /// Node last reported as selected. During a user selection change it still holds the
        /// previous node until AfterSelect runs, so it can differ from m_TreeView.SelectedNode.
        /// </summary>
        private TreeNode m_ActiveNode;

        private IContainer components;
        private ToolStrip m_ToolStrip;
        private TreeView m_TreeView;
        private HelpProvider m_HelpProvider;
        private Label m_LabelBehaviorElements;

        #region Constructor

        public BehaviorElementsControl(IBehaviorElementCollectionController controller)
        {
            // Checked before InitializeComponent, so a null controller stops construction before
            // any child control is created.
            Ralvatix.Tools.Utilities.Constraints.CheckNotNull(controller, "controller");

            InitializeComponent();

            m_Controller = controller;

            // Must follow InitializeComponent, because it configures m_ToolStrip and m_TreeView,
            // which the designer code creates.
            InitializeControls();
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Raised only when no controller is set; a handler vetoes a selection change by setting
        /// Cancel.
        /// </summary>
        [Browsable(false)]
        public event EventHandler<BeforeSelectObjectEventArgs<Guid>> BeforeSelectBehaviorElementChanged;

        /// <summary>
        /// Raised only when no controller is set, once for the node being left (false) and once for
        /// the node being entered (true).
        /// </summary>
        [Browsable(false)]
        public event EventHandler<AfterSelectObjectEventArgs<Guid>> AfterSelectBehaviorElementChanged;

        #endregion

        #region Initialization

        private void InitializeControls()
        {
            m_ImageList = new ImageList();
            // The only image, so every node uses image index 0.
            m_ImageList.Images.Add(LR.GetIcon("WebBehaviorElement.ico"));

            InitToolStrip();
            InitTreeView();
        }

        private void InitToolStrip()
        {
            m_TSManager = new ToolStripUIManager(m_ToolStrip);
            m_TSManager.Enabled = true;
            m_TSManager.Visible = true;

            // The Create split button gets an empty drop-down here; AddCreatedTypes fills it with
            // one item per element type when a collection is assigned. The button itself has no
            // Click handler, so creation happens through a menu item or the split button's
            // DefaultItem.
            m_TSManager.AddSplitButton(-1, CreateBtnId, null, LR.GetIcon("NewItem.ico").ToBitmap(), Strings.AddNewItem, null,
                new ToolStripItemDelegate((item) =>
                {
                    ToolStripSplitButton spltBtn = (ToolStripSplitButton)item;
                    ContextMenuStrip menuStr = new ContextMenuStrip();

                    menuStr.Name = "contextMenuStrip";
                    menuStr.RightToLeft = RightToLeft.No;
                    // FinalToolStrip casts DropDown back to ContextMenuStrip and disposes it, so
                    // it must stay a ContextMenuStrip.
                    spltBtn.DropDown = menuStr;

                    item.Enabled = true;
                    item.Visible = true;
                }));

            m_TSManager.AddButton(-1, RemoveBtnId, null, LR.GetIcon("DeleteItem.ico").ToBitmap(), Strings.DeleteItem, false,
                new ToolStripItemDelegate((item) =>
                {
                    ((ToolStripButton)item).Click += new EventHandler(RemoveBtn_Click);

                    item.Enabled = true;
                    item.Visible = true;
                }));

            // Separator1, Up and Down are shown, hidden and enabled together by
            // SetReorderingSupport.
            m_TSManager.AddSeparator(-1, Separator1Id);

            m_TSManager.AddButton(-1, UpBtnId, null, LR.GetIcon("UpArrow.ico").ToBitmap(), Strings.MoveUp, false,
                new ToolStripItemDelegate((item) =>
                {
                    ((ToolStripButton)item).Click += new EventHandler(UpBtn_Click);

                    item.Enabled = true;
                    item.Visible = true;
                }));

            m_TSManager.AddButton(-1, DownBtnId, null, LR.GetIcon("DownArrow.ico").ToBitmap(), Strings.MoveDown, false,
                new ToolStripItemDelegate((item) =>
                {
                    ((ToolStripButton)item).Click += new EventHandler(DownBtn_Click);

                    item.Enabled = true;
                    item.Visible = true;
                }));

            // The system renderer with the grip hidden gives a plain strip that cannot be dragged.
            m_ToolStrip.Renderer = new ToolStripSystemRenderer();
            m_ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            m_ToolStrip.ShowItemToolTips = true;
            m_ToolStrip.TabStop = true;
        }

        private void InitTreeView()
        {
            m_TreeView.ImageList = m_ImageList;

            // These flags make the tree look like a flat list: no lines, no expanders and no
            // in-place renaming.
            m_TreeView.CheckBoxes = false;
            // Keeps the selected node highlighted when focus leaves the tree.
            m_TreeView.HideSelection = false;
            m_TreeView.FullRowSelect = false;
            m_TreeView.HotTracking = false;
            m_TreeView.ShowPlusMinus = false;
            m_TreeView.ShowLines = false;
            m_TreeView.ShowRootLines = false;
            m_TreeView.LabelEdit = false;

            // Programmatic selections reach these handlers too, with TreeViewAction.Unknown, and
            // they ignore them.
            m_TreeView.BeforeSelect += new TreeViewCancelEventHandler(this.m_TreeView_BeforeSelect);
            m_TreeView.AfterSelect += new TreeViewEventHandler(this.m_TreeView_AfterSelect);
            m_TreeView.Enter += new EventHandler(this.m_TreeView_Enter);
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Must run before FinalizeControls: it unsubscribes from the collection and uses
                // m_TSManager to clear the type menu, which FinalToolStrip then disposes and
                // nulls.
                RemoveElements();

                FinalizeControls();

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void FinalizeControls()
        {
            FinalTreeView();
            FinalToolStrip();

            // Images are cleared before the list is disposed; FinalTreeView has already detached
            // it from the tree.
            m_ImageList.Images.Clear();
            m_ImageList.Dispose();
        }

        private void FinalTreeView()
        {
            // Handlers are removed before the nodes are cleared, so emptying the tree notifies
            // nobody.
            m_TreeView.Enter -= new EventHandler(this.m_TreeView_Enter);
            m_TreeView.AfterSelect -= new TreeViewEventHandler(this.m_TreeView_AfterSelect);
            m_TreeView.BeforeSelect -= new TreeViewCancelEventHandler(this.m_TreeView_BeforeSelect);

            m_TreeView.Nodes.Clear();
            m_TreeView.ImageList = null;
        }

        private void FinalToolStrip()
        {
            // Guards a second call after m_TSManager has already been disposed and set to null.
            if (m_TSManager == null)
                return;

            // Items are removed in reverse order of creation, each callback detaching the handler
            // its creation callback attached.
            m_TSManager.RemoveItem(DownBtnId,
                new ToolStripItemDelegate((item) =>
                {
                    ((ToolStripButton)item).Click -= new EventHandler(DownBtn_Click);
                }));

            m_TSManager.RemoveItem(UpBtnId,
                new ToolStripItemDelegate((item) =>
                {
                    ((ToolStripButton)item).Click -= new EventHandler(UpBtn_Click);
                }));

            m_TSManager.RemoveItem(RemoveBtnId,
                new ToolStripItemDelegate((item) =>
                {
                    ((ToolStripButton)item).Click -= new EventHandler(RemoveBtn_Click);
                }));

            m_TSManager.RemoveItem(CreateBtnId,
                new ToolStripItemDelegate((item) =>
                {
                    ToolStripSplitButton spltBtn = (ToolStripSplitButton)item;
                    ContextMenuStrip menuStr = (ContextMenuStrip)spltBtn.DropDown;

                    // Disposed without detaching it: Mono's DropDown setter refuses null.

                    menuStr.Dispose();
                }));

            m_TSManager.Dispose();
            m_TSManager = null;
        }

        #endregion

        #region Public Properties

        [Browsable(false)]
        public BehaviorElementDescriptorCollection BehaviorElements
        {
            // Null when no collection is bound.
            get { return m_Elements; }

            set
            {
                // Compared as object so only reassigning the very same instance is skipped; an
                // equal but different collection is rebound.
                if ((object)m_Elements == (object)value)
                    return;

                // The old collection is unhooked and the tree and type menu emptied before the new
                // one is added, so no node or menu item survives from the previous collection.
                RemoveElements();

                m_Elements = value;

                AddElements();
                // Needed even when value is null, so the toolbar falls back to its all-disabled
                // state.
                UpdateUI();
            }
        }

        [Browsable(false)]
        public Guid ActiveBehaviorElementId
        {
            // Guid.Empty when nothing is active; the Remove, Up and Down handlers pass this value
            // to the controller unchecked.
            get { return m_ActiveNode == null ? Guid.Empty : (Guid)m_ActiveNode.Tag; }
        }

        #endregion

        #region Private Methods

        protected override void  OnLoad(EventArgs e)
        {
 	        base.OnLoad(e);

            // Brings the toolbar into line with whatever collection and selection were set before
            // the control was first shown.
            LoadControls();
        }

        private void LoadControls()
        {
            UpdateUI();
        }

        /// <summary>
        /// Returns true to cancel. With a controller, its answer is inverted: the controller
        /// returns true to allow the change. Without one, the change is cancelled only if a handler
        /// set Cancel; with no handler it is allowed.
        /// </summary>
        private Boolean NotifyBeforeSelectBehaviorElement(Boolean isSelecting, TreeNode selectedNode)
        {
            // A null node reports Guid.Empty; otherwise the node's Tag must hold a Guid, as
            // AddTreeNode stores.
            Guid selectedId = selectedNode != null ? (Guid)selectedNode.Tag : Guid.Empty;

            if (m_Controller == null)
            {
                var selectedHandler = BeforeSelectBehaviorElementChanged;
                if (selectedHandler == null)
                    return false;
                
                var eventArgs = new BeforeSelectObjectEventArgs<Guid>(isSelecting, selectedId);
                selectedHandler(this, eventArgs);

                return eventArgs.Cancel;
            }

            return !m_Controller.BeforeSelectBehaviorElement(isSelecting, selectedId, this);
        }

        private void NotifyAfterSelectBehaviorElement(Boolean isSelected, TreeNode selectedNode)
        {
            Guid selectedId = selectedNode != null ? (Guid)selectedNode.Tag : Guid.Empty;

            // Only a selection moves m_ActiveNode; a deselection leaves it pointing at the old
            // node. Selecting null, after removing the last node, clears it.
            if (isSelected)
                this.m_ActiveNode = selectedNode;

            if (m_Controller == null)
            {
                var selectedHandler = AfterSelectBehaviorElementChanged;
                if (selectedHandler != null)
                    selectedHandler(this, new AfterSelectObjectEventArgs<Guid>(isSelected, selectedId));

                return;
            }

            m_Controller.AfterSelectBehaviorElement(isSelected, selectedId, this);
            // Toolbar enablement depends on m_ActiveNode, so it is refreshed after every
            // notification; the event path does not refresh it.
            UpdateUI();
        }

        private void ToolStripCreateBtn_Click(object sender, EventArgs e)
        {
            // The menu item's Tag holds the element type's Guid set in AddCreatedTypes; -1 is
            // passed as the insert index.
            m_Controller.CreateBehaviorElement((Guid)((ToolStripItem)sender).Tag, -1);
        }

        private void RemoveBtn_Click(object sender, EventArgs e)
        {
            m_Controller.RemoveBehaviorElement(ActiveBehaviorElementId);
        }

        private void UpBtn_Click(object sender, EventArgs e)
        {
            m_Controller.MoveUpBehaviorElement(ActiveBehaviorElementId);
        }

        private void DownBtn_Click(object sender, EventArgs e)
        {
            m_Controller.MoveDownBehaviorElement(ActiveBehaviorElementId);
        }

        private void m_TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Without an active node there is nothing to leave, so the change passes without
            // asking anyone.
            if ((m_ActiveNode == null) || (e.Node == null))
                return;

            // Only user-driven changes are vetoable; selections set in code use
            // TreeViewAction.Unknown and are announced explicitly by their callers.
            if ((e.Action == TreeViewAction.ByMouse) || (e.Action == TreeViewAction.ByKeyboard))
            {
                // The short-circuit means the target node is only asked about if leaving the
                // current node was allowed.
                e.Cancel = NotifyBeforeSelectBehaviorElement(false, m_ActiveNode) ||
                    NotifyBeforeSelectBehaviorElement(true, e.Node);

                // The deselection is announced here, before the tree moves, so AfterSelect only
                // has to announce the new selection.
                if (!e.Cancel)
                    NotifyAfterSelectBehaviorElement(false, m_ActiveNode);
            }
        }

        private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if ((m_ActiveNode == null) || (e.Node == null))
                return;

            // Pairs with the deselection sent in BeforeSelect; programmatic selections are skipped
            // for the same reason there.
            if ((e.Action == TreeViewAction.ByMouse) || (e.Action == TreeViewAction.ByKeyboard))
                NotifyAfterSelectBehaviorElement(true, e.Node);
        }

        private void m_TreeView_Enter(object sender, EventArgs e)
        {
            // Re-announces the current selection when the tree gains focus, so the listener can
            // show this element again after focus moved elsewhere.
            if (m_ActiveNode != null)
                NotifyAfterSelectBehaviorElement(true, m_ActiveNode);
        }

        private void m_TreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // Same re-announcement as on Enter, for a mouse press on the tree.
            if (m_ActiveNode != null)
                NotifyAfterSelectBehaviorElement(true, m_ActiveNode);
        }

        private void BehaviorElements_CollectionChanged(object sender, ModelCollectionChangeEventArgs e)
        {
            IWebSvcBehaviorElementDescriptor oldElem;
            IWebSvcBehaviorElementDescriptor newElem;

            switch (e.Action)
            {
                case ModelCollectionChangeAction.Insert:   // Element added to the tree
                    // NewElement and OldElement are KeyValuePair<Int32, Object> pairs whose Key is
                    // an index in the collection and whose Value is the element.
                    newElem = (IWebSvcBehaviorElementDescriptor)((KeyValuePair<Int32, Object>)e.NewElement).Value;

                    // The sequence is: deselect the active node, change the tree inside
                    // BeginUpdate/EndUpdate, update the type menu, then select the resulting node.
                    // Setting SelectedNode here fires the tree's select handlers with Action
                    // Unknown, so the explicit notifications are the only ones sent.
                    NotifyAfterSelectBehaviorElement(false, m_ActiveNode);
                    m_TreeView.BeginUpdate();
                    m_TreeView.SelectedNode = this.AddTreeNode(newElem, ((KeyValuePair<Int32, Object>)e.NewElement).Key);
                    m_TreeView.EndUpdate();
                    // The element's Id is used as the menu key, so its type disappears from the
                    // Create menu while it exists.
                    SetVisibleCreatedType(((IWebSvcBehaviorElement)newElem).Id, false);
                    NotifyAfterSelectBehaviorElement(true, m_TreeView.SelectedNode);
                    break;

                case ModelCollectionChangeAction.Remove:    // Element removed from the tree
                    oldElem = (IWebSvcBehaviorElementDescriptor)((KeyValuePair<Int32, Object>)e.OldElement).Value;

                    NotifyAfterSelectBehaviorElement(false, m_ActiveNode);
                    m_TreeView.BeginUpdate();
                    // RemoveTreeNode picks the neighbour to select, or null when the tree became
                    // empty; selecting null clears m_ActiveNode.
                    m_TreeView.SelectedNode = this.RemoveTreeNode(oldElem);
                    m_TreeView.EndUpdate();
                    // Makes the removed element's type creatable again.
                    SetVisibleCreatedType(((IWebSvcBehaviorElement)oldElem).Id, true);
                    NotifyAfterSelectBehaviorElement(true, m_TreeView.SelectedNode);
                    break;

                case ModelCollectionChangeAction.MoveUp:    // Element moved up
                case ModelCollectionChangeAction.MoveDown:   // Element moved down
                    oldElem = (IWebSvcBehaviorElementDescriptor)((KeyValuePair<Int32, Object>)e.OldElement).Value;
                    newElem = (IWebSvcBehaviorElementDescriptor)((KeyValuePair<Int32, Object>)e.NewElement).Value;

                    m_TreeView.BeginUpdate();
                    // The same node is re-selected without a deselection notification first;
                    // ExchangeTreeNode's result becomes the active node.
                    m_TreeView.SelectedNode = this.ExchangeTreeNode(((KeyValuePair<Int32, Object>)e.OldElement).Key, oldElem, ((KeyValuePair<Int32, Object>)e.NewElement).Key, newElem);
                    m_TreeView.EndUpdate();
                    NotifyAfterSelectBehaviorElement(true, m_TreeView.SelectedNode);
                    break;

                // A replaced element is ignored here. The tree is only emptied through RemoveElements.
                case ModelCollectionChangeAction.Set:     // Element replaced
                    break;
            }
        }

        private void UpdateUI()
        {
            // Tracks whether a collection is bound and gates the reordering buttons.
            Boolean isEnabled = m_Elements != null;
            String[] toolStripButtonIds = new String[] { CreateBtnId, RemoveBtnId, Separator1Id, UpBtnId, DownBtnId };

            if (m_ActiveNode == null)
            {
                    // With no active node, only Create can be enabled, and only when a collection
                    // is bound.
                    m_TSManager.ToolStripItemSetEnabled(toolStripButtonIds,
                        new[] { (m_Elements != null), false, false, false, false });
            }
            else
            {
                // Counts root nodes only; all nodes are roots here. Example: 3 nodes and the
                // active one at index 2 enable Up (2 > 0) and disable Down (2 < 2 is false).
                Int32 nodeCount = m_TreeView.GetNodeCount(false);
                Int32 actualIndex = m_ActiveNode.Index;
                // Create stays enabled only while some type in its menu is still enabled, that is,
                // not yet used by an element.
                m_TSManager.ToolStripItemSetEnabled(toolStripButtonIds,
                    new[] { ExistsVisibleCreatedType(), true, isEnabled, (isEnabled && actualIndex > 0), (isEnabled && actualIndex < (nodeCount - 1)) });

                Activate();
            }
        }

        /// <summary>
        /// Has no body; UpdateUI calls it after refreshing the toolbar whenever a node is active.
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// Linear search of the root nodes by the Guid in their Tag; returns null with index -1
        /// when no node carries the id.
        /// </summary>
        private TreeNode FindTreeNode(Guid id, out Int32 index)
        {
            index = -1;
            TreeNode foundNode = null;

            foreach (TreeNode node in m_TreeView.Nodes)
            {
                if ((Guid)node.Tag != id)
                    continue;

                index = node.Index;
                foundNode = node;
                break;
            }

            return foundNode;
        }

        private TreeNode AddTreeNode(IWebSvcBehaviorElement elem, Int32 index)
        {
            // A negative or too-large index appends. Example: with 3 nodes, index -1 or 5 both
            // insert at 3, while index 1 inserts before the current second node.
            Int32 indexToInsert = (index < 0) || (index > m_TreeView.Nodes.Count) ? m_TreeView.Nodes.Count : index;

            // Always builds a new node; the Tag is the element's Id, which FindTreeNode and the
            // selection notifications read back.
            TreeNode node = new TreeNode(elem.Name)
            {
                ImageIndex = 0,
                SelectedImageIndex = 0,
                Tag = elem.Id
            };

            m_TreeView.Nodes.Insert(indexToInsert, node);

            return node;
        }

        private TreeNode RemoveTreeNode(IWebSvcBehaviorElement elem)
        {
            Int32 nodeIndex = 0;
            // Only the index is used; -1 means the element has no node and nothing is removed or
            // selected.
            FindTreeNode(elem.Id, out nodeIndex);

            if (nodeIndex == -1)
                return null;

            m_TreeView.Nodes.RemoveAt(nodeIndex);

            // Returns the node to select next: null when the tree is now empty, else the node that
            // moved into the removed slot, else the new last node. Example: removing index 1 from
            // A,B,C returns C; removing index 2 returns B.
            if (m_TreeView.Nodes.Count == 0)
                return null;

            if (nodeIndex == 0)
                return m_TreeView.Nodes[0];

            if (nodeIndex < m_TreeView.Nodes.Count)
                return m_TreeView.Nodes[nodeIndex];

            return m_TreeView.Nodes[m_TreeView.Nodes.Count - 1];
        }

        /// <summary>
        /// Removes the node at newIndex, inserts a fresh node for newElem at oldIndex, and returns
        /// whatever then sits at newIndex. Example: nodes A,B,C with oldIndex 1, newIndex 0 and
        /// newElem A become B,C, then B,A,C, and B is returned.
        /// </summary>
        private TreeNode ExchangeTreeNode(Int32 oldIndex, IWebSvcBehaviorElement oldElem, Int32 newIndex, IWebSvcBehaviorElement newElem)
        {
            // remove old node
            m_TreeView.Nodes.RemoveAt(newIndex);

            // add dew node
            AddTreeNode(newElem, oldIndex);
            return m_TreeView.Nodes[newIndex];
        }

        private Boolean ExistsVisibleCreatedType()
        {
            // True when at least one element type in the Create menu is still enabled. The Cast
            // assumes every menu entry is a ToolStripMenuItem, as AddCreatedTypes creates.
            return (((ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId)).DropDown as ContextMenuStrip).Items.Cast<ToolStripMenuItem>().Any(_menuItem => _menuItem.Enabled); 
        }

        private void SetVisibleCreatedType(Guid elementTypeId, Boolean isVisible)
        {
            ToolStripSplitButton btnCreate = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId);
            ContextMenuStrip contextMenuStr = (ContextMenuStrip)btnCreate.DropDown;
            ToolStripMenuItem defaultBtn = null;

            foreach (ToolStripMenuItem btnMenu in contextMenuStr.Items)
            {
                // Menu items are matched by the type Guid in their Tag; an Id with no matching
                // item changes no item.
                if ((Guid)btnMenu.Tag == elementTypeId)
                {
                    btnMenu.Enabled = isVisible;
                    btnMenu.Visible = isVisible;
                }

                // The default is taken after the matching item's state has changed, so it reflects
                // the new state.
                if ((defaultBtn == null) && btnMenu.Enabled)
                    defaultBtn = btnMenu;
            }

            // The split button's main part then creates the first still-enabled type; null when
            // every type is used.
            btnCreate.DefaultItem = defaultBtn;
        }

        private void AddCreatedTypes(IDictionary<Guid, String> elementTypes)
        {
            // With no types the menu stays empty and DefaultItem is left unset; the indexing below
            // would fail on an empty menu.
            if ((elementTypes == null) || (elementTypes.Count == 0))
                return;

            ToolStripSplitButton btnCreate = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId);
            ContextMenuStrip menuStr = (ContextMenuStrip)btnCreate.DropDown;

            // Create ToolStripMenu for all of the new elements
            foreach (KeyValuePair<Guid, String> curItem in elementTypes)
            {
                ToolStripMenuItem itemMenuStr = new ToolStripMenuItem(curItem.Value);
                itemMenuStr.Tag = curItem.Key;
                // Items start enabled; AddElements then disables the types already present in the
                // collection.
                itemMenuStr.Enabled = true;

                menuStr.Items.Add(itemMenuStr);
                itemMenuStr.Click += new EventHandler(ToolStripCreateBtn_Click);
            }

            // DropDownItems is the same collection as the drop-down's Items, so this is the first
            // type added.
            btnCreate.DefaultItem = btnCreate.DropDownItems[0];
        }

        private void RemoveCreatedTypes()
        {
            ToolStripSplitButton btnCreate = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId);
            ContextMenuStrip menuStr = (ContextMenuStrip)btnCreate.DropDown;

            // An empty menu needs no cleanup.
            if (menuStr.Items.Count == 0)
                return;

            btnCreate.DefaultItem = null;

            // Items are copied out and the collection cleared before disposing, so the loop never
            // walks a collection that disposal could change.
            List<ToolStripMenuItem> removerItems = new List<ToolStripMenuItem>();
            foreach (ToolStripMenuItem menuItem in menuStr.Items)
            {
                // Handler and Tag are dropped so a disposed item holds no link back to this
                // control.
                menuItem.Click -= new EventHandler(ToolStripCreateBtn_Click);
                menuItem.Tag = null;

                removerItems.Add(menuItem);
            }

            menuStr.Items.Clear();

            foreach(ToolStripMenuItem menuItem in removerItems)
            {
                menuItem.Dispose();
            }
            removerItems.Clear();
        }

        private void SetReorderingSupport(Boolean isReordering)
        {
            String[] toolStripReorderingItemIds = new String[] { Separator1Id, UpBtnId, DownBtnId };
            // The same flags drive Enabled and Visible, so reordering controls are either fully
            // shown and usable or absent.
            Boolean[] isVisibles = new Boolean[] { isReordering, isReordering, isReordering };

            m_TSManager.ToolStripItemSetEnabled(toolStripReorderingItemIds, isVisibles);
            m_TSManager.ToolStripItemSetVisible(toolStripReorderingItemIds, isVisibles);
        }

        private void SetReadOnly(Boolean isReadOnly)
        {
            // Turns the whole tool strip on or off, not single buttons.
            m_TSManager.Enabled = !isReadOnly;
        }

        private void AddElements()
        {
            if (m_Elements == null)
                return;

            // Menu items must exist before the loop below, which disables the types already in the
            // collection.
            IDictionary<Guid, String> elementTypes = m_Elements.GetDictionaryBehaviorElements();
            this.AddCreatedTypes(elementTypes);

            m_TreeView.BeginUpdate();
            // The collection must also be a Collection<IWebSvcBehaviorElement,
            // SingleThreadSynchronizer> for this cast and the IsReadOnly check below.
            foreach (IWebSvcBehaviorElementDescriptor item in (Collection<IWebSvcBehaviorElement, SingleThreadSynchronizer>)m_Elements)
            {
                // Index -1 appends, so the tree keeps the collection's order.
                this.AddTreeNode(item, -1);
                SetVisibleCreatedType(((IWebSvcBehaviorElement)item).Id, false);
            }
            m_TreeView.EndUpdate();

            SetReorderingSupport(m_Elements != null);

            SetReadOnly(((Collection<IWebSvcBehaviorElement, SingleThreadSynchronizer>)m_Elements).IsReadOnly);

            // Subscribed only after the tree is filled, so the initial load triggers no change
            // handling; RemoveElements unsubscribes.
            m_Elements.ModelCollectionChanged += BehaviorElements_CollectionChanged;

            if (m_TreeView.Nodes.Count > 0)
            {
                // m_ActiveNode is still null here, so the tree's select handlers return early and
                // the first node is announced explicitly.
                m_TreeView.SelectedNode = m_TreeView.Nodes[0];
                NotifyAfterSelectBehaviorElement(true, m_TreeView.SelectedNode);
            }
        }

        private void RemoveElements()
        {
            if (m_Elements == null)
                return;

            // Unsubscribed first, so the dropped collection can no longer change this control.
            m_Elements.ModelCollectionChanged -= BehaviorElements_CollectionChanged;
            // Selection is cleared before the nodes go, and m_ActiveNode is reset without any
            // deselection notification.
            m_TreeView.SelectedNode = null;
            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();
            m_TreeView.EndUpdate();
            m_ActiveNode = null;

            this.RemoveCreatedTypes();

            // Leaves the toolbar unchanged; the BehaviorElements setter calls UpdateUI after
            // rebinding.
            m_Elements = null;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Layout, text and per-control help visibility are loaded from the control's resources;
        /// the tool strip is added last.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BehaviorElementsControl));
            this.m_ToolStrip = new ToolStrip();
            this.m_TreeView = new TreeView();
            this.m_HelpProvider = new HelpProvider();
            this.m_LabelBehaviorElements = new Label();
            this.SuspendLayout();
            // 
            // m_ToolStrip
            // 
            resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_HelpProvider.SetShowHelp(this.m_ToolStrip, (Boolean)resources.GetObject("m_ToolStrip.ShowHelp"));
            // 
            // m_TreeView
            // 
            resources.ApplyResources(this.m_TreeView, "m_TreeView");
            this.m_TreeView.Name = "m_TreeView";
            this.m_HelpProvider.SetShowHelp(this.m_TreeView, (Boolean)resources.GetObject("m_TreeView.ShowHelp"));
            // 
            // m_LabelBehaviorElements
            // 
            resources.ApplyResources(this.m_LabelBehaviorElements, "m_LabelBehaviorElements");
            this.m_LabelBehaviorElements.Name = "m_LabelBehaviorElements";
            this.m_HelpProvider.SetShowHelp(this.m_LabelBehaviorElements, (Boolean)resources.GetObject("m_LabelBehaviorElements.ShowHelp"));
            // 
            // BehaviorElementsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_LabelBehaviorElements);
            this.Controls.Add(this.m_TreeView);
            this.Controls.Add(this.m_ToolStrip);
            this.Name = "BehaviorElementsControl";
            this.m_HelpProvider.SetShowHelp(this, (Boolean)resources.GetObject("$this.ShowHelp"));
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
