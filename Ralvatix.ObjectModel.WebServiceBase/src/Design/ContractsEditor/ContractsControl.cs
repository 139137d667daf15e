/*
 * Shows a ContractDescriptorCollection as a two-level tree, with contracts at the top level and
 * their operations as children, and reports selection changes to an IContractCollectionController
 * or, when none is set, through its own before/after events. Each node's Tag holds an
 * EditorContractInfo that carries the item kind, its Id and the owning contract's Id, and nodes
 * are looked up by those Ids. The constructor builds the image list and wires the tree; OnLoad
 * fills the tree and subscribes to collection and Name changes; Dispose unsubscribes and tears
 * everything down. m_ActiveNode tracks the last node announced as selected and drives both
 * ActiveContractInfo and the vetoable selection flow.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using LR = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
    public class ContractsControl : UserControl
    {
        #region UI Properties
        /// <summary>
        /// With no active node this returns a fresh info of kind None rather than null, so callers
        /// can read Item without a null check.
        /// </summary>
        [Browsable(false)]
        public EditorContractInfo ActiveContractInfo
        {
            get
            {
                if (m_ActiveNode == null)
                    return new EditorContractInfo() { Item = ContractItem.None };

                return (EditorContractInfo)m_ActiveNode.Tag;
            }
        }

        /// <summary>
        /// Raised only when m_Controller is null; a handler that sets Cancel blocks the selection
        /// change.
        /// </summary>
        [Browsable(false)]
        public event EventHandler<BeforeSelectObjectEventArgs<EditorContractInfo>> BeforeSelectContractItemChanged;

        [Browsable(false)]
        public event EventHandler<AfterSelectObjectEventArgs<EditorContractInfo>> AfterSelectContractItemChanged;
        #endregion UI Properties

        #region ctor
        /// <summary>
        /// Both arguments are checked before any UI is built; InitializeComponent must run first
        /// because InitializeControls configures the m_TreeView it creates.
        /// </summary>
        public ContractsControl(ContractDescriptorCollection contracts, IContractCollectionController controller)
        {
            Constraints.CheckNotNull(contracts, "contracts");
            Constraints.CheckNotNull(controller, "controller");

            InitializeComponent();

            m_Contracts = contracts;
            m_Controller = controller;

            InitializeControls();
        }

        private void InitializeControls()
        {
            m_ImageList = new ImageList();
            m_ImageList.ColorDepth = ColorDepth.Depth24Bit;

            // contract image
            ContractImageId = m_ImageList.Images.Count;
            // Each image id is the list count read just before its Add, so it equals the new
            // icon's index: 0 for contracts and 1 for operations.
            m_ImageList.Images.Add(LR.GetIcon("WebContract.ico"));

            // operation image
            OperationImageId = m_ImageList.Images.Count;
            m_ImageList.Images.Add(LR.GetIcon("WebOperation.ico"));

            InitTreeView();

        }

        private void InitTreeView()
        {
            m_TreeView.ImageList = m_ImageList;
            m_TreeView.CheckBoxes = false;
            // Keeping the selection visible when focus leaves the tree keeps the active item
            // highlighted while other editors are in use.
            m_TreeView.HideSelection = false;
            m_TreeView.FullRowSelect = false;
            m_TreeView.HotTracking = false;
            m_TreeView.ShowPlusMinus = true;
            m_TreeView.ShowLines = true;
            m_TreeView.ShowRootLines = true;
            // Labels are not editable in the tree; node text changes only through the Name
            // handlers below.
            m_TreeView.LabelEdit = false;

            m_TreeView.BeforeSelect += m_TreeView_BeforeSelect;
            m_TreeView.AfterSelect += m_TreeView_AfterSelect;
            m_TreeView.Enter += m_TreeView_Enter;
        }
        #endregion ctor

        #region Dispose
        /// <summary>
        /// Tear-down order matters: RemoveElements detaches the model handlers and clears the nodes
        /// before the tree's handlers and images are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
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

        #endregion Dispose

        #region Controller Event Handlers
        /// <summary>
        /// The tree is filled on load rather than in the constructor, so the handle exists when
        /// Activate later calls BeginInvoke.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            LoadControls();
        }

        private void LoadControls()
        {
            AddElements();

            UpdateUI();
        }

        /// <summary>
        /// Only a Name change is handled; the matching top-level node is found by contract Id and
        /// relabelled, and unknown contracts are ignored.
        /// </summary>
        public void Contract_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IWebSvcContractDescriptor contract = sender as IWebSvcContractDescriptor;
            if (contract == null)
                return;

            if (!e.PropertyName.Equals("Name"))
                return;

            int index;
            TreeNode nodeContract = FindContractTreeNode(contract.Id, out index);
            if (index == -1)
                return;

            nodeContract.Text = contract.Name;

            m_TreeView.Refresh();
        }

        public void Operation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IWebSvcOperationDescriptor operation = sender as IWebSvcOperationDescriptor;
            if (operation == null)
                return;

            // The operation's Owner locates the parent contract node, because operation nodes are
            // searched only inside their contract's children.
            IWebSvcContractDescriptor contract = operation.Owner as IWebSvcContractDescriptor;
            if (contract == null)
                return;

            if (!e.PropertyName.Equals("Name"))
                return;

            int index;
            TreeNode nodeContract = FindOperationTreeNode(contract.Id, operation.Id, out index);
            if (index == -1)
                return;

            nodeContract.Text = operation.Name;

            m_TreeView.Refresh();
        }
        #endregion Controller Event Handlers

        #region UI Event Handlers
        /// <summary>
        /// Returns true when the change must be cancelled. With no controller and no subscribers
        /// nothing vetoes, so the result is false.
        /// </summary>
        private bool NotifyBeforeSelectContractItem(bool isSelecting, TreeNode selectedNode)
        {
            var contractInfo = selectedNode != null ? (EditorContractInfo)selectedNode.Tag : new EditorContractInfo() { Item = ContractItem.None };

            if (m_Controller == null)
            {
                if (BeforeSelectContractItemChanged == null)
                    return false;

                var e = new BeforeSelectObjectEventArgs<EditorContractInfo>(isSelecting, contractInfo);
                BeforeSelectContractItemChanged(this, e);
                return e.Cancel;
            }
            else
            {
                // The controller answers true to allow the change, so its result is negated to
                // match the cancel meaning.
                return !m_Controller.BeforeSelectContractItem(isSelecting, contractInfo, this);
            }
        }

        /// <summary>
        /// Announces that a node was entered (isSelected true) or left (false); a null node is
        /// reported as an info of kind None.
        /// </summary>
        private void NotifyAfterSelectContractItem(bool isSelected, TreeNode selectedNode)
        {
            var contractInfo = selectedNode != null ? (EditorContractInfo)selectedNode.Tag : new EditorContractInfo() { Item = ContractItem.None };
            // Only an entry updates m_ActiveNode, so entering with a null node, as after removing
            // the last contract, clears it.
            if (isSelected)
                m_ActiveNode = selectedNode;

            if (m_Controller == null)
            {
                if (AfterSelectContractItemChanged != null)
                    AfterSelectContractItemChanged(this, new AfterSelectObjectEventArgs<EditorContractInfo>(isSelected, contractInfo));
            }
            else
            {
                m_Controller.AfterSelectContractItem(isSelected, contractInfo, this);
                // In the controller path the tree is refocused after each notification.
                UpdateUI();
            }
        }

        /// <summary>
        /// Only user actions are vetoable; programmatic SelectedNode changes arrive with another
        /// action and are ignored here, so code that sets SelectedNode notifies by hand.
        /// </summary>
        private void m_TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (m_ActiveNode == null || e.Node == null)
                return;

            switch (e.Action)
            {
                case TreeViewAction.ByKeyboard:
                case TreeViewAction.ByMouse:
                    // The change is cancelled if leaving the active node or entering the new one
                    // is refused; the second check is skipped when the first already cancels. Only
                    // when both pass is the old node reported as left.
                    e.Cancel = NotifyBeforeSelectContractItem(false, m_ActiveNode) || NotifyBeforeSelectContractItem(true, e.Node);
                    if (!e.Cancel)
                        NotifyAfterSelectContractItem(false, m_ActiveNode);
                    break;
            } // switch
        }

        /// <summary>
        /// Completes the pair begun in BeforeSelect by announcing the new node as entered, which
        /// makes it the active node.
        /// </summary>
        private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_ActiveNode == null || e.Node == null)
                return;

            switch (e.Action)
            {
                case TreeViewAction.ByKeyboard:
                case TreeViewAction.ByMouse:
                    NotifyAfterSelectContractItem(true, e.Node);
                    break;
            } // switch
        }

        /// <summary>
        /// When the tree regains focus the current selection is announced again, so listeners can
        /// re-sync with this editor.
        /// </summary>
        private void m_TreeView_Enter(object sender, EventArgs e)
        {
            if (m_ActiveNode != null)
                NotifyAfterSelectContractItem(true, m_ActiveNode);
        }

        /// <summary>
        /// Keeps the tree in step with the collection: an inserted contract becomes the selection,
        /// and a removed one hands the selection to a neighbour.
        /// </summary>
        private void Contracts_CollectionChanged(object sender, ModelCollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case ModelCollectionChangeAction.Insert:
                    {
                        IWebSvcContractDescriptor contract = (IWebSvcContractDescriptor)e.NewElement.Value;
                        // The old node is reported as left before the tree changes; setting
                        // SelectedNode below is programmatic and does not go through the tree
                        // handlers.
                        NotifyAfterSelectContractItem(false, m_ActiveNode);

                        m_TreeView.BeginUpdate();
                        // The collection key is used as the insert position; AddContractTreeNode
                        // appends when it is out of range.
                        m_TreeView.SelectedNode = AddContractTreeNode(contract, e.NewElement.Key);
                        m_TreeView.EndUpdate();

                        NotifyAfterSelectContractItem(true, m_TreeView.SelectedNode);

                        contract.PropertyChanged += new PropertyChangedEventHandler(Contract_PropertyChanged);

                        // Each operation is cast to IWebSvcOperationDescriptor to subscribe, so an
                        // operation of another type makes the cast throw.
                        foreach (IWebSvcOperation operation in contract.Operations)
                        {
                            ((IWebSvcOperationDescriptor)operation).PropertyChanged += new PropertyChangedEventHandler(Operation_PropertyChanged);
                        } // foreach
                        break;
                    }
                case ModelCollectionChangeAction.Remove:
                    {
                        IWebSvcContractDescriptor contract = (IWebSvcContractDescriptor)e.OldElement.Value;

                        // Handlers are detached first, so no Name update can target the node that
                        // is about to be removed.
                        foreach (IWebSvcOperation operation in contract.Operations)
                        {
                            ((IWebSvcOperationDescriptor)operation).PropertyChanged -= new PropertyChangedEventHandler(Operation_PropertyChanged);
                        } // foreach

                        contract.PropertyChanged -= new PropertyChangedEventHandler(Contract_PropertyChanged);

                        NotifyAfterSelectContractItem(false, m_ActiveNode);

                        m_TreeView.BeginUpdate();
                        // RemoveContractTreeNode returns the neighbour to select, or null when the
                        // tree is empty; the null case is then announced as a None selection.
                        m_TreeView.SelectedNode = RemoveContractTreeNode(contract);
                        m_TreeView.EndUpdate();

                        NotifyAfterSelectContractItem(true, m_TreeView.SelectedNode);
                        break;
                    }
            } // switch
        }
        #endregion UI Event Handlers

        #region Properties
        private int ContractImageId;
        private int OperationImageId;
        #endregion Properties

        #region Fields
        protected ContractDescriptorCollection m_Contracts;
        protected IContractCollectionController m_Controller;

        /// <summary>
        /// The node last announced as entered; null until something is selected and after the tree
        /// empties.
        /// </summary>
        protected TreeNode m_ActiveNode;

        private ImageList m_ImageList;
        #endregion Fields

        #region Update UI
        private void UpdateUI()
        {
            if (m_ActiveNode == null)
                return;

            Activate();
        }

        /// <summary>
        /// Focus is deferred with BeginInvoke so it runs after the current event finishes; nothing
        /// is done while the tree is empty.
        /// </summary>
        public void Activate()
        {
            if (m_TreeView.Nodes.Count > 0)
            {
                BeginInvoke(new SimpleAction(delegate
                {
                    m_TreeView.Focus();
                }));
            }
        }
        #endregion Update UI

        #region Elements Manipulation
        /// <summary>
        /// Linear scan of the top-level nodes comparing the Tag Id; on a miss it returns null with
        /// index -1.
        /// </summary>
        private TreeNode FindContractTreeNode(Guid id, out int index)
        {
            index = -1;

            TreeNode result = null;
            foreach (TreeNode item in m_TreeView.Nodes)
            {
                EditorContractInfo info = (EditorContractInfo)item.Tag;
                if (info.Id != id)
                    continue;

                index = item.Index;
                result = item;
                break;
            }

            return result;
        }

        /// <summary>
        /// The index is the operation's position among its contract's children, not in the whole
        /// tree; -1 if either the contract or the operation is not found.
        /// </summary>
        private TreeNode FindOperationTreeNode(Guid contractId, Guid operationId, out int index)
        {
            index = -1;

            int i;
            TreeNode nodeContract = FindContractTreeNode(contractId, out i);
            if (nodeContract == null)
                return null;

            TreeNode result = null;
            foreach (TreeNode item in nodeContract.Nodes)
            {
                EditorContractInfo info = (EditorContractInfo)item.Tag;
                if (info.Id != operationId)
                    continue;

                index = item.Index;
                result = item;
                break;
            } // foreach

            return result;
        }

        private TreeNode AddContractTreeNode(IWebSvcContract contract, int index)
        {
            // A negative or too-large index appends: with 3 nodes, index 5 or -1 gives 3, while
            // index 1 inserts before the second node.
            int indexAdd = (index < 0) || (index > m_TreeView.Nodes.Count) ? m_TreeView.Nodes.Count : index;

            TreeNode nodeContract = new TreeNode(contract.Name);
            // Contract nodes set ContractId to their own Id, so every node's info names its owning
            // contract.
            nodeContract.Tag = new EditorContractInfo() { Item = ContractItem.Contract, Id = contract.Id, ContractId = contract.Id };
            nodeContract.SelectedImageIndex = nodeContract.ImageIndex = ContractImageId;

            m_TreeView.Nodes.Insert(indexAdd, nodeContract);

            foreach (IWebSvcOperationDescriptor operation in contract.Operations)
            {
                AddOperationTreeNode(nodeContract, operation, -1);
            }

            return nodeContract;
        }

        private TreeNode AddOperationTreeNode(TreeNode nodeContract, IWebSvcOperation operation, int index)
        {
            int indexAdd = (index < 0) || (index > nodeContract.Nodes.Count) ? nodeContract.Nodes.Count : index;

            TreeNode nodeOperation = new TreeNode(operation.Name);
            // The owning contract Id is taken from the parent node's Tag, not from the operation.
            nodeOperation.Tag = new EditorContractInfo() { Item = ContractItem.Operation, Id = operation.Id, ContractId = ((EditorContractInfo)nodeContract.Tag).Id };
            nodeOperation.SelectedImageIndex = nodeOperation.ImageIndex = OperationImageId;

            nodeContract.Nodes.Insert(indexAdd, nodeOperation);

            return nodeOperation;
        }

        /// <summary>
        /// After removal, the node that moved into the gap is chosen, or the new last node when the
        /// tail was removed. With A,B,C, removing B (index 1) selects C; removing C (index 2)
        /// leaves 2 nodes, so B is chosen.
        /// </summary>
        private TreeNode RemoveContractTreeNode(IWebSvcContract elem)
        {
            int index;

            FindContractTreeNode(elem.Id, out index);
            if (index == -1)
                return null;

            m_TreeView.Nodes.RemoveAt(index);
            if (m_TreeView.Nodes.Count == 0)
                return null;

            if (index == 0)
                return m_TreeView.Nodes[0];

            if (index < m_TreeView.Nodes.Count)
                return m_TreeView.Nodes[index];

            return m_TreeView.Nodes[m_TreeView.Nodes.Count - 1];
        }

        /// <summary>
        /// Builds all nodes inside one BeginUpdate/EndUpdate pair, then subscribes to collection
        /// and Name changes, so model events only arrive once the tree is complete.
        /// </summary>
        private void AddElements()
        {
            if (m_Contracts == null)
                return;

            m_TreeView.BeginUpdate();

            foreach (IWebSvcContractDescriptor contract in m_Contracts)
            {
                AddContractTreeNode(contract, -1);
            }

            m_TreeView.EndUpdate();

            m_Contracts.ModelCollectionChanged += new EventHandler<ModelCollectionChangeEventArgs>(Contracts_CollectionChanged);

            foreach (IWebSvcContractDescriptor contract in m_Contracts)
            {
                contract.PropertyChanged += new PropertyChangedEventHandler(Contract_PropertyChanged);

                foreach (IWebSvcOperation operation in contract.Operations)
                {
                    ((IWebSvcOperationDescriptor)operation).PropertyChanged += new PropertyChangedEventHandler(Operation_PropertyChanged);
                } // foreach
            }

            // The first contract is selected programmatically and then announced explicitly; this
            // first announcement sets m_ActiveNode, which the tree's select handlers require
            // before they act.
            if (m_TreeView.Nodes.Count > 0)
            {
                m_TreeView.SelectedNode = m_TreeView.Nodes[0];
                NotifyAfterSelectContractItem(true, m_TreeView.SelectedNode);
            }
        }

        /// <summary>
        /// Reverses AddElements: detaches every handler, then clears the tree. It does nothing if
        /// m_Contracts is already null.
        /// </summary>
        private void RemoveElements()
        {
            if (m_Contracts == null)
                return;

            foreach (IWebSvcContractDescriptor contract in m_Contracts)
            {
                foreach (IWebSvcOperation operation in contract.Operations)
                {
                    ((IWebSvcOperationDescriptor)operation).PropertyChanged -= new PropertyChangedEventHandler(Operation_PropertyChanged);
                } // foreach

                contract.PropertyChanged -= new PropertyChangedEventHandler(Contract_PropertyChanged);
            }

            m_Contracts.ModelCollectionChanged -= new EventHandler<ModelCollectionChangeEventArgs>(Contracts_CollectionChanged);

            // The selection is cleared programmatically, so the select handlers ignore it and
            // listeners are not told.
            m_TreeView.SelectedNode = null;

            m_TreeView.BeginUpdate();
            m_TreeView.Nodes.Clear();
            m_TreeView.EndUpdate();

            // Dropping the collection reference makes later AddElements or RemoveElements calls
            // no-ops.
            m_Contracts = null;
        }
        #endregion Elements Manipulation

        #region Component Designer generated code
        private IContainer components;

        private TreeView m_TreeView;
        private Label m_LabelContracts;

        /// <summary>
        /// Layout, text and sizes for the tree and label come from the control's resources via
        /// ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ContractsControl));
            this.m_TreeView = new TreeView();
            this.m_LabelContracts = new Label();
            this.SuspendLayout();
            // 
            // m_TreeView
            // 
            resources.ApplyResources(this.m_TreeView, "m_TreeView");
            this.m_TreeView.Name = "m_TreeView";
            // 
            // m_LabelContracts
            // 
            resources.ApplyResources(this.m_LabelContracts, "m_LabelContracts");
            this.m_LabelContracts.Name = "m_LabelContracts";
            // 
            // ContractsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_LabelContracts);
            this.Controls.Add(this.m_TreeView);
            this.Name = "ContractsControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion Component Designer generated code
    }
}
