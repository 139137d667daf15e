/*
 * Shows the parameters of one web service operation as a flat list in a tree view and keeps that
 * list in step with a parameter collection. Assigning OperationParameters fills the tree, selects
 * the first node and subscribes to the collection and to every parameter, so inserts, removals,
 * moves and renames update the tree. Selection changes made by keyboard or mouse go through a
 * before/after protocol in which the controller can veto a change. The controller is asked first
 * when it is set, and the two public events are used otherwise. m_ActiveNode holds the node last
 * reported as selected, and ActiveParameterId reads its tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.ContractsEditor
{
	/// <summary>
	/// Control that lists the parameters of a web service operation.
	/// </summary>
	public class OperationParametersControl : UserControl
	{
		#region Constructors

		/// <summary>
		/// Standard constructor.
		/// </summary>
		public OperationParametersControl(IOperationParameterCollectionController controller)
		{
			// The controller is required; the selection notifications below consult it whenever it
			// is set.
			Constraints.CheckNotNull(controller, "controller");

			// The designer code must run first because it creates m_TreeView, which
			// InitializeControls configures.
			this.InitializeComponent();

			this.m_Controller = controller;

			this.InitializeControls();
		}

		#endregion // Constructors

		#region Public Methods
		#endregion // Public Methods

		#region Public Properties

		[Browsable(false)]
		public ParameterDescriptorCollection OperationParameters
		{
			// The tree holds no nodes for this collection until it is assigned through the setter.
			get {return this.m_Parameters;}
			set
			{
				// Assigning the collection already shown does nothing. Assigning null clears the
				// tree, and AddParameters then returns early, leaving the list empty.
				if (this.m_Parameters != value)
				{
					// The old collection is detached first so that its events stop reaching this
					// control before the new one is attached.
					this.RemoveParameters();
					this.m_Parameters = value;
					this.AddParameters();
					this.UpdateUI();
				}
			}
		}

		[Browsable(false)]
		public string ActiveParameterId
		{
			get
			{
				// The node's tag holds the parameter's native name; an empty string means no
				// parameter is active.
				if (this.m_ActiveNode == null)
					return string.Empty;
				else
					return (string)this.m_ActiveNode.Tag;
			}
		}

		[Browsable(false)]
		public event EventHandler<BeforeSelectObjectEventArgs<string>> BeforeSelectOperationParameterChanged;

		[Browsable(false)]
		public event EventHandler<AfterSelectObjectEventArgs<string>> AfterSelectOperationParameterChanged;

		#endregion // Public Properties

		#region Protected Methods

		// Clean up any resources being used.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.RemoveParameters();

				this.FinalizeControls();

				if (this.components != null)
					this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);

			this.LoadControls();
		}
		#endregion // Protected Methods

		#region Private Methods

		/// <summary>
		/// Load the controls with the specific initial data.
		/// </summary>
		private void LoadControls()
		{
			// Runs on load so that a parameter already made active during construction or
			// assignment is reflected once the control is shown.
			this.UpdateUI();
		}

		#region Event Handlers
		public void Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only parameter descriptors are handled, and only a change of Name. The node is found
			// by NativeName, the key stored in its tag, and only its display text changes.
			IWebSvcParameterDescriptor wsParameter = sender as IWebSvcParameterDescriptor;
			if (wsParameter == null)
				return;
			if (!e.PropertyName.Equals("Name"))
				return;
			int nodeIndex;
			this.FindTreeNode(wsParameter.NativeName, out nodeIndex);
			// A parameter with no matching node is ignored.
			if (nodeIndex == -1)
				return;

			this.m_TreeView.Nodes[nodeIndex].Text = wsParameter.Name;
			this.m_TreeView.Refresh();
		}
		#endregion // Event Handlers

		#region Notifications

		/// <summary>
		/// Notify for BeforeSelectOperationParameters event.
		/// </summary>
		/// <param name="isSelecting">True if parameter operation currently occurs is selecting, or false if parameter operation currently occurs is un-selecting</param>
		/// <param name="selectedNode">The tree node corresponding to selected parameter</param>
		/// <returns>Returns true if selection cannot be changed or false otherwise.</returns>
		private bool NotifyBeforeSelectOperationParameter(bool isSelecting, TreeNode selectedNode)
		{
			// A null node maps to an empty id, which is the same value ActiveParameterId uses for
			// "nothing active".
			string nodeTag = selectedNode != null ? (string)selectedNode.Tag : string.Empty;

			// A true result cancels the change. The event path returns the handlers' Cancel flag,
			// and no subscriber means the change is allowed.
			if (this.m_Controller == null)
			{
				// The events control selection.
				EventHandler<BeforeSelectObjectEventArgs<string>> handler = this.BeforeSelectOperationParameterChanged;
				if (handler == null)
					return false;

				BeforeSelectObjectEventArgs<string> e = new BeforeSelectObjectEventArgs<string>(isSelecting, nodeTag);
				handler(this, e);
				return e.Cancel;
			}
			else
			{
				// The controller controls selection.
				return !this.m_Controller.BeforeSelectOperationParameter(isSelecting, nodeTag, this);
			}
		}

		/// <summary>
		/// Notify for AfterSelectOperationParameters event.
		/// </summary>
		/// <param name="isSelected">True if parameter operation currently occurred is selected, or false if parameter operation currently occurred is un-selected</param>
		/// <param name="selectedNode">The tree node corresponding to the selected parameter</param>
		private void NotifyAfterSelectOperationParameter(bool isSelected, TreeNode selectedNode)
		{
			// Only a selection updates m_ActiveNode; an un-selection leaves it as is until the
			// next selection replaces it. Selecting a null node clears it, so ActiveParameterId
			// becomes empty.
			string nodeTag = selectedNode != null ? (string)selectedNode.Tag : string.Empty;
			if (isSelected)
				this.m_ActiveNode = selectedNode;

			if (this.m_Controller == null)
			{
				EventHandler<AfterSelectObjectEventArgs<string>> handler = this.AfterSelectOperationParameterChanged;
				if (handler != null)
					handler(this, new AfterSelectObjectEventArgs<string>(isSelected, nodeTag));
			}
			else
			{
				this.m_Controller.AfterSelectOperationParameter(isSelected, nodeTag, this);
				// After the controller path, the UI is refreshed for the new active node.
				this.UpdateUI();
			}
		}

		#endregion // Notifications

		#region TreeView event handlers

		private void m_TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Nothing is notified until a node has been made active, which AddParameters and the
			// collection handler do by calling the notification directly.
			if (this.m_ActiveNode == null || e.Node == null)
				return;
			switch(e.Action)
			{
				// Only user-driven selections are checked here. Selections set in code arrive with
				// TreeViewAction.Unknown and are announced explicitly by the code that sets them.
				case TreeViewAction.ByKeyboard:
				case TreeViewAction.ByMouse:
					// The current parameter is asked to un-select first. If it refuses, the ||
					// skips asking the new one. The un-select is then reported before the tree
					// moves its selection.
					e.Cancel = this.NotifyBeforeSelectOperationParameter(false, this.m_ActiveNode) ||
						this.NotifyBeforeSelectOperationParameter(true, e.Node);
					if (!e.Cancel)
						this.NotifyAfterSelectOperationParameter(false, this.m_ActiveNode);
					break;
			}
		}

		private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if (this.m_ActiveNode == null || e.Node == null)
				return;
			switch(e.Action)
			{
				case TreeViewAction.ByKeyboard:
				case TreeViewAction.ByMouse:
					// Completes the pair begun in BeforeSelect by making the new node active and
					// reporting it.
					this.NotifyAfterSelectOperationParameter(true, e.Node);
					break;
			}
		}

		private void m_TreeView_Enter(object sender, EventArgs e)
		{
			// Focus returning to the tree re-announces the active parameter so that listeners hear
			// about it again.
			if (this.m_ActiveNode != null)
				this.NotifyAfterSelectOperationParameter(true, this.m_ActiveNode);

		}

		private void m_TreeView_MouseDown(object sender, MouseEventArgs e)
		{
			// Repeats the after-select notification for the active node, as on Enter.
			if (this.m_ActiveNode != null)
				this.NotifyAfterSelectOperationParameter(true, this.m_ActiveNode);
		}
		#endregion // TreeView event handlers

		#region Subscription event handlers

		/// <summary>
		/// Callback to get notifications from the parameters collection.
		/// </summary>
		/// <param name="sender">Sender of event.</param>
		/// <param name="e">Event notification arguments.</param>
		private void OperationParameters_CollectionChanged(
			object sender, Ralvatix.Tools.Base.ModelCollectionChangeEventArgs e)
		{
			// NewElement and OldElement are KeyValuePair<int, object> values holding the
			// collection index and the parameter.
			switch(e.Action)
			{
				case Ralvatix.Tools.Base.ModelCollectionChangeAction.Insert:
					IWebSvcParameterDescriptor wsInsertedParameter = 
						(IWebSvcParameterDescriptor)((KeyValuePair<int, object>)e.NewElement).Value;
					// Insert: the current parameter is reported as un-selected, a node is added at
					// the parameter's index and selected, and the new one is reported as selected.
					// The parameter is subscribed for renames only after its node exists.
					this.NotifyAfterSelectOperationParameter(false, this.m_ActiveNode);
					this.m_TreeView.BeginUpdate();
					this.m_TreeView.SelectedNode = 
						this.AddTreeNode(wsInsertedParameter, ((KeyValuePair<int, object>)e.NewElement).Key);
					this.m_TreeView.EndUpdate();
					this.NotifyAfterSelectOperationParameter(true, this.m_TreeView.SelectedNode);
					wsInsertedParameter.PropertyChanged += 
						new PropertyChangedEventHandler(this.Parameter_PropertyChanged);
					break;
				case Ralvatix.Tools.Base.ModelCollectionChangeAction.Remove:
					IWebSvcParameterDescriptor wsRemovedParameter =
						(IWebSvcParameterDescriptor)((KeyValuePair<int, object>)e.OldElement).Value;
					// Remove: the parameter is unsubscribed before its node goes. The neighbour
					// chosen by RemoveTreeNode becomes selected, or null when the list is now
					// empty, and that null is reported as the active node.
					wsRemovedParameter.PropertyChanged -=
						new PropertyChangedEventHandler(this.Parameter_PropertyChanged);
					this.NotifyAfterSelectOperationParameter(false, this.m_ActiveNode);
					this.m_TreeView.BeginUpdate();
					this.m_TreeView.SelectedNode = 
						this.RemoveTreeNode(wsRemovedParameter);
					this.m_TreeView.EndUpdate();
					this.NotifyAfterSelectOperationParameter(true, this.m_TreeView.SelectedNode);
					break;
				case Ralvatix.Tools.Base.ModelCollectionChangeAction.MoveUp:
				case Ralvatix.Tools.Base.ModelCollectionChangeAction.MoveDown:
				case Ralvatix.Tools.Base.ModelCollectionChangeAction.Set:
					// Moves and Set both use the old and new entries and rebuild one slot with
					// ExchangeTreeNode. Unlike Insert and Remove, no un-select is reported first.
					IWebSvcParameterDescriptor wsOldMoveParameter =
						(IWebSvcParameterDescriptor)((KeyValuePair<int, object>)e.OldElement).Value;
					IWebSvcParameterDescriptor wsNewMoveParameter = 
						(IWebSvcParameterDescriptor)((KeyValuePair<int, object>)e.NewElement).Value;
					if (e.Action == Ralvatix.Tools.Base.ModelCollectionChangeAction.Set)
					{
						// The replaced parameter leaves the tree, so its handler moves to the new one.
						wsOldMoveParameter.PropertyChanged -=
							new PropertyChangedEventHandler(this.Parameter_PropertyChanged);
						wsNewMoveParameter.PropertyChanged +=
							new PropertyChangedEventHandler(this.Parameter_PropertyChanged);
					}
					// Batch the tree changes so the list redraws once.
					this.m_TreeView.BeginUpdate();
					this.m_TreeView.SelectedNode = 
						this.ExchangeTreeNode(
							((KeyValuePair<int, object>)e.OldElement).Key, wsOldMoveParameter,
							((KeyValuePair<int, object>)e.NewElement).Key, wsNewMoveParameter);
					this.m_TreeView.EndUpdate();
					this.NotifyAfterSelectOperationParameter(true, this.m_TreeView.SelectedNode);
					break;
			}
		}
		#endregion // Subscription event handlers

		#region Controls Helpers

		/// <summary>
		/// Update the UI by actual variables.
		/// </summary>		
		private void UpdateUI()
		{
			// Does nothing while no parameter is active.
			if (this.m_ActiveNode == null)
				return;

			this.Activate();
		}

		public void Activate()
		{

		}

		/// <summary>
		/// Get the parameter image id depends of parameter direction.
		/// </summary>
		/// <param name="elem">The pareameter.</param>
		/// <returns>Returns the parameter image id.</returns>
		private int GetImageIndex(IWebSvcParameter elem)
		{
			// A null parameter, or a direction not listed, falls back to the tree view's default
			// ImageIndex.
			if (elem != null)
			{
				switch(elem.Direction)
				{
					case WebParameterDirection.In:
						return this.InParamImageId;
					case WebParameterDirection.Out:
						return this.OutParamImageId;
					case WebParameterDirection.Ref:
						return this.RefParamImageId;
					case WebParameterDirection.Return:
						return this.ReturnParamImageId;
				}
			}
			return this.m_TreeView.ImageIndex;
		}

		/// <summary>
		/// Find parameter tree node in tree view.
		/// </summary>
		/// <param name="nativeName">The parameter native name.</param>
		/// <param name="index">Returns the node index.</param>
		/// <returns>Returns the tree node located and index (-1 if node is not exist).</returns>
		private TreeNode FindTreeNode(string nativeName, out int index)
		{
			// Matching ignores case under the invariant culture and stops at the first hit, so two
			// native names differing only in case map to the same node.
			index = -1;
			TreeNode node = null;
			foreach(TreeNode child in this.m_TreeView.Nodes)
			{
				if (nativeName.Equals((string)child.Tag, StringComparison.InvariantCultureIgnoreCase))
				{
					index = child.Index;
					node = child;
					break;
				}
			}
			return node;
		}

		/// <summary>
		/// Add parameter tree node into tree view.
		/// </summary>
		/// <param name="elem">The parameter.</param>
		/// <param name="index">The parameter index, or -1, if this is last parameter.</param>
		/// <returns>Returns added tree node.</returns>
		private TreeNode AddTreeNode(IWebSvcParameter elem, int index)
		{
			// A negative index or one past the end appends. For example, with 5 nodes an index of
			// 7 or -1 gives 5, while 3 inserts before the current fourth node.
			int insertIndex = index < 0 || index > this.m_TreeView.Nodes.Count ?
				this.m_TreeView.Nodes.Count : index;

			TreeNode parameterNode = new TreeNode(elem.Name);
			// The tag holds the native name, which FindTreeNode, ActiveParameterId and the
			// notifications use as the parameter's id; the text shows the display name.
			parameterNode.Tag = elem.NativeName;
			parameterNode.SelectedImageIndex = parameterNode.ImageIndex = 
				this.GetImageIndex(elem);

			this.m_TreeView.Nodes.Insert(insertIndex, parameterNode);

			return parameterNode;
		}

		/// <summary>
		/// Remove parameter tree node to tree view.
		/// </summary>
		/// <param name="elem">The parameter.</param>
		/// <returns>Returns parameter tree node located near to removed node.</returns>
		private TreeNode RemoveTreeNode(IWebSvcParameter elem)
		{
			// Returns the node to select after the removal. With [A,B,C], removing B (index 1)
			// leaves [A,C] and returns C, which now sits at index 1. Removing C (index 2) leaves
			// [A,B] and returns the last node, B. An unknown parameter or an emptied list returns
			// null.
			int removeNodeIndex;
			this.FindTreeNode(elem.NativeName, out removeNodeIndex);
			if (removeNodeIndex == -1)
				return null;

			this.m_TreeView.Nodes.RemoveAt(removeNodeIndex);
			if (this.m_TreeView.Nodes.Count == 0)
				return null;
			if (removeNodeIndex == 0)
				return this.m_TreeView.Nodes[0];
			if (removeNodeIndex < this.m_TreeView.Nodes.Count)
				return this.m_TreeView.Nodes[removeNodeIndex];
			return this.m_TreeView.Nodes[this.m_TreeView.Nodes.Count - 1];
		}

		/// <summary>
		/// Exchange parameter tree node in tree view.
		/// </summary>
		/// <param name="oldIndex">The old parameter index.</param>
		/// <param name="oldElem">The old parameter.</param>
		/// <param name="newIndex">The new parameter index.</param>
		/// <param name="newElem">The new parameter.</param>
		/// <returns>Returns the tree node at the new index.</returns>
		private TreeNode ExchangeTreeNode(
			int oldIndex, IWebSvcParameter oldElem,
			int newIndex, IWebSvcParameter newElem)
		{
			// Removes the node at newIndex and inserts newElem at oldIndex, then returns whatever
			// sits at newIndex. For a Set on [A,B,C] at index 1, B is removed, X is inserted at 1,
			// and X is returned. oldElem is not read.
			this.m_TreeView.Nodes.RemoveAt(newIndex);
			this.AddTreeNode(newElem, oldIndex);

			return this.m_TreeView.Nodes[newIndex];
		}

		private void AddParameters()
		{
			if (this.m_Parameters == null)
				return;

			this.m_TreeView.BeginUpdate();
			// Nodes are appended in the collection's enumeration order.
			foreach(IWebSvcParameterDescriptor elem in this.m_Parameters)
				this.AddTreeNode(elem, -1);
			this.m_TreeView.EndUpdate();

			// Subscriptions are made only after the tree is filled, so the initial fill raises no
			// change callbacks here.
			this.m_Parameters.ModelCollectionChanged += 
				new EventHandler<Ralvatix.Tools.Base.ModelCollectionChangeEventArgs>(
				this.OperationParameters_CollectionChanged);

			foreach(IWebSvcParameterDescriptor elem in this.m_Parameters)
				elem.PropertyChanged += 
					new PropertyChangedEventHandler(this.Parameter_PropertyChanged);

			// Setting SelectedNode in code does not trigger the tree handlers' notification, so
			// the first node is announced explicitly, which also makes it active.
			if (this.m_TreeView.Nodes.Count > 0)
			{
				// Select first parameter.
				this.m_TreeView.SelectedNode = this.m_TreeView.Nodes[0];
				this.NotifyAfterSelectOperationParameter(true, this.m_TreeView.SelectedNode);
			}
		}

		private void RemoveParameters()
		{
			if (this.m_Parameters == null)
				return;

			// Removing a freshly created delegate works because delegates for the same target and
			// method compare equal. Without this step the collection and its items would keep
			// references to this control.
			foreach(IWebSvcParameterDescriptor elem in this.m_Parameters)
				elem.PropertyChanged -= 
					new PropertyChangedEventHandler(this.Parameter_PropertyChanged);

			this.m_Parameters.ModelCollectionChanged -= 
				new EventHandler<Ralvatix.Tools.Base.ModelCollectionChangeEventArgs>(
				this.OperationParameters_CollectionChanged);

			// Unselect parameter.
			this.m_TreeView.SelectedNode = null;
			this.m_TreeView.BeginUpdate();
			this.m_TreeView.Nodes.Clear();
			this.m_TreeView.EndUpdate();

			// Clean up member variables.
			this.m_ActiveNode = null;
			this.m_Parameters = null;
		}

		#endregion // Controls Helpers

		#endregion // Private Methods

		#region Private Constructors

		/// <summary>
		/// Initialize the controls.
		/// </summary>
		private void InitializeControls()
		{
			this.m_ImageList = new ImageList();
			this.m_ImageList.ColorDepth = ColorDepth.Depth24Bit;

			// Each id is the image count before its Add, so the four icons get ids 0 to 3 in this
			// order, matching their positions in the list.
			this.InParamImageId = this.m_ImageList.Images.Count; 
			this.m_ImageList.Images.Add(LR.GetIcon("WebParamInput.ico"));

			this.OutParamImageId = this.m_ImageList.Images.Count; 
			this.m_ImageList.Images.Add(LR.GetIcon("WebParamOutput.ico"));

			this.RefParamImageId = this.m_ImageList.Images.Count; 
			this.m_ImageList.Images.Add(LR.GetIcon("WebParamRef.ico"));

			this.ReturnParamImageId = this.m_ImageList.Images.Count; 
			this.m_ImageList.Images.Add(LR.GetIcon("WebParamReturn.ico"));

			this.InitTreeView();
		}

		private void InitTreeView()
		{
			//
			// treeView
			//

			this.m_TreeView.ImageList = this.m_ImageList;
			this.m_TreeView.CheckBoxes = false;
			// Keeps the selected parameter highlighted when the tree loses focus.
			this.m_TreeView.HideSelection = false;
			this.m_TreeView.FullRowSelect = false;
			this.m_TreeView.HotTracking = false;
			this.m_TreeView.ShowPlusMinus = false;
			this.m_TreeView.ShowLines = false;
			this.m_TreeView.ShowRootLines = false;
			this.m_TreeView.LabelEdit = false;

			// MouseDown is not subscribed here, so only these three handlers receive tree events.
			this.m_TreeView.BeforeSelect +=
				new TreeViewCancelEventHandler(this.m_TreeView_BeforeSelect);
			this.m_TreeView.AfterSelect +=
				new TreeViewEventHandler(this.m_TreeView_AfterSelect);
			this.m_TreeView.Enter +=
				new EventHandler(this.m_TreeView_Enter);

		}

		private void FinalizeControls()
		{
			// The tree releases the image list before the list is cleared and disposed.
			this.FinalTreeView();
			this.m_ImageList.Images.Clear();
			this.m_ImageList.Dispose();
		}

		private void FinalTreeView()
		{
			// These mirror the subscriptions made in InitTreeView.
			this.m_TreeView.Enter -=
				new EventHandler(this.m_TreeView_Enter);
			this.m_TreeView.AfterSelect -=
				new TreeViewEventHandler(this.m_TreeView_AfterSelect);
			this.m_TreeView.BeforeSelect -=
				new TreeViewCancelEventHandler(this.m_TreeView_BeforeSelect);

			this.m_TreeView.Nodes.Clear();
			this.m_TreeView.ImageList = null;
		}

		#endregion // Private Constructors

		#region Designer Methods

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationParametersControl));
			this.m_TreeView = new System.Windows.Forms.TreeView();
			this.m_HelpProvider = new System.Windows.Forms.HelpProvider();
			this.m_LabelParameters = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_TreeView
			// 
			resources.ApplyResources(this.m_TreeView, "m_TreeView");
			this.m_TreeView.Name = "m_TreeView";
			this.m_HelpProvider.SetShowHelp(this.m_TreeView, ((bool)(resources.GetObject("m_TreeView.ShowHelp"))));
			// 
			// m_LabelParameters
			// 
			resources.ApplyResources(this.m_LabelParameters, "m_LabelParameters");
			this.m_LabelParameters.Name = "m_LabelParameters";
			this.m_HelpProvider.SetShowHelp(this.m_LabelParameters, ((bool)(resources.GetObject("m_LabelParameters.ShowHelp"))));
			// 
			// OperationParametersControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_LabelParameters);
			this.Controls.Add(this.m_TreeView);
			this.Name = "OperationParametersControl";
			this.m_HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion // Designer Methods

		#region Private members

		/// <summary>
		/// Indices into m_ImageList, assigned in InitializeControls and chosen per parameter
		/// direction by GetImageIndex.
		/// </summary>
		private int InParamImageId;
		private int OutParamImageId;
		private int RefParamImageId;
		private int ReturnParamImageId;
		/// <summary>
		/// The node last reported as selected, or null when none is active. It gates the tree's
		/// selection handlers.
		/// </summary>
		private TreeNode m_ActiveNode;
		private ParameterDescriptorCollection m_Parameters = null;
		private IOperationParameterCollectionController m_Controller = null;
		private ImageList m_ImageList = null;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TreeView m_TreeView;
		private System.Windows.Forms.HelpProvider m_HelpProvider;
		private System.Windows.Forms.Label m_LabelParameters;

		#endregion // Private members

	}

}
