/*
 * Shows endpoint descriptors as a flat tree list with a toolbar to create, remove and reorder
 * them, and hands every toolbar edit to the controller rather than changing the collection itself.
 * The tree is filled on OnLoad and kept in step through the collection's ModelCollectionChanged
 * event and each descriptor's PropertyChanged event; AddElements subscribes to both and
 * RemoveElements drops them during Dispose. Each node's Tag holds the endpoint Guid, and
 * m_ActiveNode tracks the node last reported as selected. Selection changes pass through
 * NotifyBeforeSelectEndpoint, which may veto them, and then NotifyAfterSelectEndpoint, which
 * records the active node and, when a controller is set, refreshes the toolbar states in UpdateUI.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIManager;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Base;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;
using Ralvatix.ObjectModel.WebServicesInterfaces;


namespace Ralvatix.ObjectModel.WebServiceBase.Design.EndpointsEditor
{
    /// <summary>
    /// Summary description for EndpointsControl.
    /// </summary>
    public partial class EndpointsControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Keys under which the toolbar items are registered with m_TSManager; UpdateUI,
        /// SetReorderingSupport and FinalToolStrip look items up by these same ids.
        /// </summary>
        protected const string CreateBtnId = "CreateBtn";
        protected const string RemoveBtnId = "RemoveBtn";
        protected const string Separator1Id = "Separator1";
        protected const string UpBtnId = "UpBtn";
        protected const string DownBtnId = "DownBtn";

        protected EndpointDescriptorCollection m_Endpoints = null;
        protected IEndpointCollectionController m_Controller = null;

        protected ToolStripUIManager m_TSManager = null;

        /// <summary>
        /// Node last reported as selected. Deselect notifications leave it unchanged, and it
        /// becomes null when a select notification carries no node, for example after the last
        /// endpoint is removed.
        /// </summary>
        protected TreeNode m_ActiveNode = null;

        /// <summary>
        /// Both arguments must be non-null. The tree stays empty until OnLoad, so after
        /// construction only the toolbar and the image list are set up.
        /// </summary>
        public EndpointsControl(EndpointDescriptorCollection endpoints, IEndpointCollectionController controller) {
            Constraints.CheckNotNull(endpoints, "endpoints");
            Constraints.CheckNotNull(controller, "controller");

            InitializeComponent();

            m_Endpoints = endpoints;
            m_Controller = controller;

            InitializeControls();
        }

        #region events Endpoint Selection
        /// <summary>
        /// Raised only when no controller is set; otherwise NotifyBeforeSelectEndpoint asks the
        /// controller instead.
        /// </summary>
        [Browsable(false)]
        public event EventHandler<BeforeSelectObjectEventArgs<Guid>> BeforeSelectEndpointChanged = null;

        [Browsable(false)]
        public event EventHandler<AfterSelectObjectEventArgs<Guid>> AfterSelectEndpointChanged = null;
        #endregion

        #region InitializeControls stuff
        /// <summary>
        /// Instance of the ImageList of the TreeView control
        /// </summary>
        private ImageList m_ImageList = null;

        private void InitializeControls()
        {
            m_ImageList = new ImageList();
            m_ImageList.ColorDepth = ColorDepth.Depth24Bit;

            // This is the only image, so index 0, which AddTreeNode uses for every node, refers to
            // this icon.
            m_ImageList.Images.Add(LR.GetIcon("WebEndpoint.ico"));

            InitToolStrip();
            InitTreeView();
        }

        private void InitToolStrip()
        {
            m_TSManager = new ToolStripUIManager(m_ToolStrip);
            m_TSManager.Enabled = true;
            m_TSManager.Visible = true;


            // Each callback wires the button's Click handler; FinalToolStrip later removes the
            // same handlers by id before disposing the manager.
            m_TSManager.AddButton(-1, CreateBtnId, null, LR.GetIcon("NewItem.ico").ToBitmap(), Strings.AddNewItem,
                false, delegate(ToolStripItem item)
                           {
                                ((ToolStripButton) item).Click += CreateBtn_Click;
                                item.Enabled = true;
                                item.Visible = true;
                           }
                );

            m_TSManager.AddButton(-1, RemoveBtnId, null, LR.GetIcon("DeleteItem.ico").ToBitmap(), Strings.DeleteItem,
                false, delegate(ToolStripItem item)
                           {
                                ((ToolStripButton) item).Click += RemoveBtn_Click;
                                item.Enabled = true;
                                item.Visible = true;
                           }
                );

            m_TSManager.AddSeparator(-1, Separator1Id, null);

            m_TSManager.AddButton(-1, UpBtnId, null, LR.GetIcon("UpArrow.ico").ToBitmap(), Strings.MoveUp,
                false, delegate(ToolStripItem item)
                           {
                                ((ToolStripButton) item).Click += UpBtn_Click;
                                item.Enabled = true;
                                item.Visible = true;
                           }
                );

            m_TSManager.AddButton(-1, DownBtnId, null, LR.GetIcon("DownArrow.ico").ToBitmap(), Strings.MoveDown,
                false, delegate(ToolStripItem item)
                           {
                                ((ToolStripButton) item).Click += DownBtn_Click;
                                item.Enabled = true;
                                item.Visible = true;
                           }
                );


            m_ToolStrip.Renderer = new ToolStripSystemRenderer();
            m_ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            m_ToolStrip.ShowItemToolTips = true;
            m_ToolStrip.TabStop = true;
        }

        private void InitTreeView()
        {
            m_TreeView.ImageList = m_ImageList;

            // These settings make a flat list with no check boxes, expanders or lines.
            // HideSelection false keeps the selected endpoint highlighted when the tree loses
            // focus.
            m_TreeView.CheckBoxes = false;
            m_TreeView.HideSelection = false;
            m_TreeView.FullRowSelect = false;
            m_TreeView.HotTracking = false;
            m_TreeView.ShowPlusMinus = false;
            m_TreeView.ShowLines = false;
            m_TreeView.ShowRootLines = false;
            m_TreeView.LabelEdit = false;

            // The handlers act only on selection by mouse or keyboard, so any code that sets
            // SelectedNode reports the change itself.
            m_TreeView.BeforeSelect += m_TreeView_BeforeSelect;
            m_TreeView.AfterSelect += m_TreeView_AfterSelect;
            m_TreeView.Enter += m_TreeView_Enter;
        }
        #endregion


        #region OnDispose resourses...
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Model subscriptions are dropped before the tree is torn down, so later
                // collection or property events do not reach a disposed control.
                RemoveElements();

                FinalizeControls();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void FinalizeControls()
        {
            FinalTreeView();
            FinalToolStrip();

            m_ImageList.Images.Clear();
            m_ImageList.Dispose();
        }

        private void FinalTreeView()
        {
            m_TreeView.Enter -= m_TreeView_Enter;

            m_TreeView.AfterSelect -= m_TreeView_AfterSelect;
            m_TreeView.BeforeSelect -= m_TreeView_BeforeSelect;
            
            m_TreeView.Nodes.Clear();
            m_TreeView.ImageList = null;
        }

        private void FinalToolStrip()
        {
            // m_TSManager is set to null at the end of the first pass, so a repeated call returns
            // here.
            if ( m_TSManager == null ) 
                return;

            // Buttons are removed in the reverse of the order in which InitToolStrip added them,
            // each with its Click handler detached.
            m_TSManager.RemoveItem(DownBtnId, 
                delegate(ToolStripItem item) { ((ToolStripButton) item).Click -= DownBtn_Click; });
            m_TSManager.RemoveItem(UpBtnId, 
                delegate(ToolStripItem item) { ((ToolStripButton) item).Click -= UpBtn_Click; });
        
            m_TSManager.RemoveItem(RemoveBtnId, 
                delegate(ToolStripItem item) { ((ToolStripButton) item).Click -= RemoveBtn_Click; });
            m_TSManager.RemoveItem(CreateBtnId, 
                delegate(ToolStripItem item) { ((ToolStripButton) item).Click -= CreateBtn_Click; });

            m_TSManager.Dispose();
            m_TSManager = null;
        }
        #endregion

        #region OnLoad
        [Browsable(false)]
		public Guid ActiveEndpointId
		{
			get 
			{
				// Guid.Empty when nothing is active; otherwise the Guid that AddTreeNode stored in
				// the node's Tag.
				if ( m_ActiveNode == null )
					return Guid.Empty;
				return (Guid)m_ActiveNode.Tag;
			}
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Fills the tree once the control is loaded, then sets the toolbar states from the
            // resulting active node.
            LoadControls();
        }

        private void LoadControls()
        {
            AddElements();
            UpdateUI();
        }
        #endregion

        #region ModelLink
        public void Endpoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IWebSvcEndpointDescriptor endpoint = sender as IWebSvcEndpointDescriptor;
            if (endpoint == null)
                return;

            // Only a name change affects the tree, because the node text is the endpoint name.
            if (!e.PropertyName.Equals("Name")) 
                return;

            int tmp;
            // Looks the node up by Id and edits it by index; an endpoint without a node (index -1)
            // is ignored.
            TreeNode node = FindTreeNode(endpoint.Id, out tmp);
            if (tmp == -1)
                return;

            m_TreeView.Nodes[tmp].Text = endpoint.Name;
            m_TreeView.Refresh();
        }
        #endregion

        #region events Notification
        private bool NotifyBeforeSelectEndpoint(bool isSelecting, TreeNode selectedNode)
        {
            // Returns true when the selection change must be cancelled.
            Guid id = ( selectedNode == null ) ? Guid.Empty : ( Guid ) selectedNode.Tag;

            if ( m_Controller == null ) {
                EventHandler<BeforeSelectObjectEventArgs<Guid>> handler = BeforeSelectEndpointChanged;
                if ( handler == null )
                    return false; // Do not cancel

                BeforeSelectObjectEventArgs<Guid> e = new BeforeSelectObjectEventArgs<Guid>(isSelecting, id);
                handler(this, e);
                
                return e.Cancel;
            }

            // The controller returns true to allow the change, so its answer is negated to fit the
            // cancel result.
            return !m_Controller.BeforeSelectEndpoint(isSelecting, id, this);
        }

        private void NotifyAfterSelectEndpoint(bool isSelected, TreeNode selectedNode)
        {
            Guid id = ( selectedNode == null ) ? Guid.Empty : ( Guid ) selectedNode.Tag;

            // Deselection does not clear m_ActiveNode; the following select call replaces it.
            if (isSelected)
                m_ActiveNode = selectedNode;

            if ( m_Controller == null ) {
                EventHandler<AfterSelectObjectEventArgs<Guid>> handler = AfterSelectEndpointChanged;
                if ( handler != null )
                    handler(this, new AfterSelectObjectEventArgs<Guid>(isSelected, id));
                // On this path, without a controller, UpdateUI is not called.
                return;
            }

            m_Controller.AfterSelectEndpoint(isSelected, id, this);

            // Refreshes the toolbar after each notification so that Remove, Up and Down follow the
            // new active node.
            UpdateUI();
        }
        #endregion

        #region toolbar action handlers
        private void CreateBtn_Click(object sender, EventArgs e)
        {
            m_Controller.CreateEndpoint(-1);
        }

        private void RemoveBtn_Click(object sender, EventArgs e)
        {
            // ActiveEndpointId is Guid.Empty when no node is active, although UpdateUI disables
            // this button in that state.
            m_Controller.RemoveEndpoint(ActiveEndpointId);
        }

        private void UpBtn_Click(object sender, EventArgs e)
        {
            m_Controller.MoveUpEndpoint(ActiveEndpointId);
        }

        private void DownBtn_Click(object sender, EventArgs e)
        {
            m_Controller.MoveDownEndpoint(ActiveEndpointId);
        }
        #endregion

        #region treeView action handlers
        private void m_TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Until a node is active, the selection goes ahead without any notification.
            if ( m_ActiveNode == null || e.Node == null ) return;

    		switch ( e.Action )
            {
                case TreeViewAction.ByMouse:
                case TreeViewAction.ByKeyboard:
                {
                       // The controller first approves leaving the current endpoint and then
                       // entering the new one; the || skips the second question when the first
                       // vetoes. If neither vetoes, the deselection is reported now and the
                       // selection follows in AfterSelect.
                       e.Cancel = NotifyBeforeSelectEndpoint(false, m_ActiveNode) || NotifyBeforeSelectEndpoint(true, e.Node);
                       if ( !e.Cancel )
                         NotifyAfterSelectEndpoint(false, m_ActiveNode);
                       break;
                }
            }
        }

		private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
			if ( m_ActiveNode == null || e.Node == null ) return;

            switch ( e.Action )
            {
                case TreeViewAction.ByMouse:
                case TreeViewAction.ByKeyboard:
                {
                    // Completes the change approved in BeforeSelect and records e.Node as active.
                    NotifyAfterSelectEndpoint(true, e.Node);
                    break;
                }
            }
        }

        private void m_TreeView_Enter(object sender, System.EventArgs e)
        {
            // Reports the active node as selected again whenever the tree gains focus.
            if ( m_ActiveNode != null )
                NotifyAfterSelectEndpoint(true, m_ActiveNode);
        }
        #endregion


        #region Reaction on changes in the data model
		private void Endpoints_CollectionChanged(object sender, ModelCollectionChangeEventArgs e)
        {
            switch ( e.Action )
			{
				case ModelCollectionChangeAction.Insert:
                {
                    // Deselects the old node and inserts a node at the element's key. It then sets
                    // that node as the selection from code, which the tree handlers ignore, so it
                    // reports the selection itself. Finally it subscribes to the new element's
                    // name changes.
                    IWebSvcEndpointDescriptor elem = (IWebSvcEndpointDescriptor) e.NewElement.Value;

                    NotifyAfterSelectEndpoint(false, m_ActiveNode);
                    m_TreeView.BeginUpdate();
                    m_TreeView.SelectedNode = AddTreeNode(elem, e.NewElement.Key);
                    m_TreeView.EndUpdate();
                    NotifyAfterSelectEndpoint(true, m_TreeView.SelectedNode);

                    elem.PropertyChanged += Endpoint_PropertyChanged;
					break;
				}

				case ModelCollectionChangeAction.Remove:
				{
					IWebSvcEndpointDescriptor elem = (IWebSvcEndpointDescriptor) e.OldElement.Value;

                    // RemoveTreeNode returns the neighbour to select, or null when the list is
                    // empty. Reporting null as selected clears m_ActiveNode, so UpdateUI then
                    // leaves only Create enabled.
                    elem.PropertyChanged -= Endpoint_PropertyChanged;
                    NotifyAfterSelectEndpoint(false, m_ActiveNode);

                    m_TreeView.BeginUpdate();
                    m_TreeView.SelectedNode = RemoveTreeNode(elem);
                    m_TreeView.EndUpdate();
                    NotifyAfterSelectEndpoint(true, m_TreeView.SelectedNode);

                    break;
				}

				case ModelCollectionChangeAction.MoveUp:
				case ModelCollectionChangeAction.MoveDown:
				{
                    IWebSvcEndpointDescriptor oldElem = (IWebSvcEndpointDescriptor) e.OldElement.Value;
                    IWebSvcEndpointDescriptor newElem = (IWebSvcEndpointDescriptor)e.NewElement.Value;

                    m_TreeView.BeginUpdate();
                    // Unlike Insert and Remove, this branch sends no deselect notification before
                    // the exchange.
                    m_TreeView.SelectedNode = ExchangeTreeNode(e.OldElement.Key, oldElem, e.NewElement.Key, newElem);
                    m_TreeView.EndUpdate();
                    NotifyAfterSelectEndpoint(true, m_TreeView.SelectedNode);
                    break;
				}

				// Replacing an element leaves the tree unchanged.
				case ModelCollectionChangeAction.Set:
				{
					break;
				}

				default:
					break;
			}
		}
        #endregion

        #region UI-Manipulations (On Event)
        private void UpdateUI()
        {
            // True whenever the collection is set, even when it holds no endpoints.
            bool hasEndpoints = ( m_Endpoints != null );

            string[] toolstrip_ids = { CreateBtnId, RemoveBtnId,
                                    Separator1Id, UpBtnId, DownBtnId };

            // With no active node, only Create can be enabled.
            if ( m_ActiveNode == null )
            {
                m_TSManager.ToolStripItemSetEnabled(toolstrip_ids,
                    new bool[] { ( m_Endpoints != null ), false,
                                 false, false, false });
                return;
            }

            // GetNodeCount(false) counts only top-level nodes, which here is the whole list. With
            // 3 nodes and the active one at index 2, Up is enabled and Down is disabled, since 2
            // is not below 3 - 1.
            int nEndpoints = m_TreeView.GetNodeCount(false);
            int nIndex = m_ActiveNode.Index;
            m_TSManager.ToolStripItemSetEnabled(toolstrip_ids,
                new bool[] { ( m_Endpoints != null ), true,
                             hasEndpoints, hasEndpoints && nIndex > 0, hasEndpoints && nIndex < nEndpoints - 1 });
            Activate();
        }

        /// <summary>
        /// Set focus to the TreeView if it has active endpoint
        /// </summary>
        public void Activate()
        {
            if ( m_TreeView.Nodes.Count > 0)
            {
                // BeginInvoke defers the focus call until the message loop runs, after the current
                // event handling has finished.
                BeginInvoke(new SimpleAction(
                    delegate
                    {
                        m_TreeView.Focus();
                    }
                ));
            }
        }
        #endregion

        #region Elements Management
        private TreeNode FindTreeNode(Guid id, out int index)
        {
            // Scans the nodes in order, comparing each node's Tag Guid. It returns the first match
            // with its index, or null with index -1 when no node matches.
            index = -1;
            TreeNode retval = null;
            foreach ( TreeNode node in m_TreeView.Nodes )
            {
                if ( ( Guid ) node.Tag != id )
                    continue;
                index = node.Index;
                retval = node;
                break;
            }
            return retval;
        }

        private TreeNode AddTreeNode(IWebSvcEndpoint elem, int index)
        {
            // Negative or too-large positions append. With 3 nodes, index -1 or 7 gives position
            // 3, and index 3 itself also inserts at the end.
            int tmpIndex = (( index < 0 ) || ( index > m_TreeView.Nodes.Count ) ) ? m_TreeView.Nodes.Count : index;
			TreeNode retval = new TreeNode(elem.Name, imageIndex: 0, selectedImageIndex: 0);
			retval.Tag = elem.Id;
			
			m_TreeView.Nodes.Insert(tmpIndex, retval);
			return retval;
        }

        private TreeNode RemoveTreeNode(IWebSvcEndpoint elem)
        {
            int index;
            TreeNode node = FindTreeNode(elem.Id, out index);

            // Returns the node to select next: the one that moved into the removed slot, or the
            // new last node when the last one was removed. With 4 nodes, removing index 1 returns
            // the former index 2, and removing index 3 returns Nodes[2]. It returns null when the
            // node is missing or the list becomes empty.
            if ( index == -1 )
                return null;

            m_TreeView.Nodes.RemoveAt(index);

            if ( m_TreeView.Nodes.Count == 0 )
                return null;

            if ( index == 0 )
                return m_TreeView.Nodes[0];

            if ( index < m_TreeView.Nodes.Count )
            {
                return m_TreeView.Nodes[index];
            }

            return m_TreeView.Nodes[m_TreeView.Nodes.Count - 1];
        }

        private TreeNode ExchangeTreeNode(int oldIndex, IWebSvcEndpoint oldElem, int newIndex, IWebSvcEndpoint newElem)
        {
            // Removes the node at newIndex and inserts newElem at oldIndex. For A, B, C with
            // newIndex 0, oldIndex 1 and newElem A, the list becomes B, C and then B, A, C, and B
            // at index 0 is returned for selection.
            m_TreeView.Nodes.RemoveAt(newIndex);
            AddTreeNode(newElem, oldIndex);
            return m_TreeView.Nodes[newIndex];
        }
        #endregion

        #region Data Model Initialization...
        private void SetReorderingSupport(bool isReordering)
        {
            string[] toolstrip_ids = { Separator1Id, UpBtnId, DownBtnId };
            bool[] flags = { isReordering, isReordering, isReordering };

            // Sets both enabled and visible, so the reordering items are hidden entirely when
            // reordering is not supported.
            m_TSManager.ToolStripItemSetEnabled(toolstrip_ids, flags);
            m_TSManager.ToolStripItemSetVisible(toolstrip_ids, flags);
        }

        private void SetReadOnly(bool isReadOnly)
        {
            // Disabling the whole manager blocks every button when the collection is read-only.
            m_TSManager.Enabled = ! isReadOnly;
        }

        private void AddElements()
        {
            if ( m_Endpoints == null )
                return;

            // BeginUpdate suppresses repainting while nodes are added one by one.
            m_TreeView.BeginUpdate();

            foreach ( IWebSvcEndpointDescriptor elem in m_Endpoints )
            {
                AddTreeNode(elem, -1);
            }

            m_TreeView.EndUpdate();

            // m_Endpoints is non-null at this point, so the reorder items are always shown.
            SetReorderingSupport(m_Endpoints != null);
            SetReadOnly(m_Endpoints.IsReadOnly);
            m_Endpoints.ModelCollectionChanged += Endpoints_CollectionChanged;

            foreach ( object obj in m_Endpoints )
            {
                ( (IWebSvcEndpointDescriptor) obj ).PropertyChanged += Endpoint_PropertyChanged;
            }

            // The tree handlers do not report a selection made from code, so the first node is
            // reported here explicitly; this gives m_ActiveNode its first value.
            if ( m_TreeView.Nodes.Count > 0 )
            {
                m_TreeView.SelectedNode = m_TreeView.Nodes [ 0 ];
                NotifyAfterSelectEndpoint(true, m_TreeView.SelectedNode);
            }
        }

        private void RemoveElements()
        {
            if ( m_Endpoints == null )
                return;

            foreach ( object obj in m_Endpoints )
            {
                ( (IWebSvcEndpointDescriptor) obj ).PropertyChanged -= Endpoint_PropertyChanged;
            }

            m_Endpoints.ModelCollectionChanged -= Endpoints_CollectionChanged;

            m_TreeView.SelectedNode = null;

            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();
            m_TreeView.EndUpdate();

            // Setting the collection to null makes a second call return early.
            m_Endpoints = null;
        }
        #endregion
    }
}
