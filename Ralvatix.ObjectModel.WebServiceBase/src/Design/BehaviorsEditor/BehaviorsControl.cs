/*
 * Shows a behavior collection as a flat list of tree nodes, each tagged with its behavior Guid,
 * beside a toolbar with create, remove, move up and move down buttons. The constructor builds the
 * image list, the toolbar items and the tree settings. OnLoad fills the nodes and the create menu
 * and subscribes to collection and per-behavior change events, and Dispose undoes that work in
 * reverse. Button clicks go to the IBehaviorCollectionController, which changes the collection.
 * The control then reacts to ModelCollectionChanged by inserting, removing or swapping nodes and
 * reselecting one. m_ActiveNode holds the selection last reported, and it drives ActiveBehaviorId
 * and the enabled state of the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UIManager;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor
{
	/// <summary>
	/// This is the control for editing web service behaviors
	/// </summary>
	public class BehaviorsControl : System.Windows.Forms.UserControl
	{
		#region Constant definitions
		#region Toolbar definitions
		/// <summary>
		/// Keys for the toolbar items in ToolStripUIManager; the same ids are used to add, enable,
		/// look up and remove each item.
		/// </summary>
		protected const string CreateBtnId = "CreateBtn";
		protected const string RemoveBtnId = "RemoveBtn";

		protected const string Separator1Id = "Separator1";
		protected const string UpBtnId = "UpBtn";
		protected const string DownBtnId = "DownBtn";
		#endregion
		#endregion
		#region Member definitions
		/// <summary>
		/// Cleared by RemoveElements, after which AddElements and RemoveElements return at once and
		/// UpdateUI disables Create.
		/// </summary>
		protected BehaviorDescriptorCollection m_Behaviors;
		protected IBehaviorCollectionController m_Controller;
		//
		protected ToolStripUIManager m_TSManager;
		/// <summary>
		/// Set only by NotifyAfterSelectBehavior(true, ...); it becomes null when that call gets a
		/// null node, as after the last behavior is removed.
		/// </summary>
		protected TreeNode m_ActiveNode;
		private ImageList m_ImageList = null;
		#endregion

		#region Event definitions
		/// <summary>
		/// Raised only from NotifyBeforeSelectBehavior and NotifyAfterSelectBehavior, and only when
		/// m_Controller is null.
		/// </summary>
		[Browsable(false)]
		public event EventHandler<BeforeSelectObjectEventArgs<Guid>> BeforeSelectBehaviorChanged;
		[Browsable(false)]
		public event EventHandler<AfterSelectObjectEventArgs<Guid>> AfterSelectBehaviorChanged;
		#endregion
		/// <summary>
		/// Simple Constructor
		/// </summary>
		/// <param name="behaviors"></param>
		/// <param name="controller"></param>
		public BehaviorsControl(BehaviorDescriptorCollection behaviors, IBehaviorCollectionController controller)
		{
			// Both arguments are checked before any control is created, so a null argument throws
			// before InitializeComponent runs.
			Constraints.CheckNotNull(behaviors, "behaviors");
			Constraints.CheckNotNull(controller, "controller");
			//
			InitializeComponent();
			//
			m_Behaviors = behaviors;
			m_Controller = controller;
			//
			InitializeControls();
		}
		private void InitializeControls()
		{
			m_ImageList = new ImageList();
			// The only image, at index 0, which AddTreeNode assigns to every node for both normal
			// and selected state.
			m_ImageList.Images.Add(LR.GetIcon("WebSvcBehavior.ico"));
			//
			InitToolStrip();
			InitTreeView();
		}
		#region InitializeControls methods

		#region InitToolStrip
		private void InitToolStrip()
		{   // Create new ToolStrip UI Manager
			// Each configure delegate below runs against its new item: it wires the click handler
			// and makes the item enabled and visible. UpdateUI later sets the real enabled state.
			m_TSManager = new ToolStripUIManager(m_ToolStrip) { Enabled = true, Visible = true };
			// Add split button Create ...
			m_TSManager.AddSplitButton(-1, CreateBtnId, null,
									   LR.GetIcon("NewItem.ico").ToBitmap(),
									   Strings.AddNewItem, null,
									   delegate(ToolStripItem item)
										   {
											   // Configure the ToolStripSplitButton. 
											   ToolStripSplitButton btn = (ToolStripSplitButton)item;
											   // Create Context Menu
											   ContextMenuStrip ctxMenu = new ContextMenuStrip();
											   // The menu starts empty; AddCreatedTypes fills it
											   // with one item per behavior type, and
											   // FinalToolStrip disposes it.
											   ctxMenu.Name = "contextMenuStrip";
											   ctxMenu.RightToLeft = RightToLeft.No;
											   //
											   // Associate this ContextMenu with button
											   btn.DropDown = ctxMenu;
											   //
											   item.Enabled = true;
											   item.Visible = true;
										   }
				);
			// Add remove button
			m_TSManager.AddButton(-1, RemoveBtnId, null,
								  LR.GetIcon("DeleteItem.ico").ToBitmap(),
								  Strings.DeleteItem, false,
								  delegate(ToolStripItem item)
									  {
										  ((ToolStripButton)item).Click += RemoveBtn_Click;
										  // Removes whatever ActiveBehaviorId returns, through the
										  // controller; the node itself goes only when the
										  // collection raises its Remove change.
										  item.Enabled = true;
										  item.Visible = true;
									  }
				);
			//
			m_TSManager.AddSeparator(-1, Separator1Id, null);
			//
			m_TSManager.AddButton(-1, UpBtnId, null,
								  LR.GetIcon("UpArrow.ico").ToBitmap(),
								  Strings.MoveUp, false,
								  delegate(ToolStripItem item)
									  {
										  ((ToolStripButton)item).Click += UpBtn_Click;
										  item.Enabled = true;
										  item.Visible = true;
									  }
				);

			// The up and down buttons pass ActiveBehaviorId to the controller, and the tree
			// follows through the MoveUp/MoveDown change.
			m_TSManager.AddButton(-1, DownBtnId, null,
								  LR.GetIcon("DownArrow.ico").ToBitmap(),
								  Strings.MoveDown, false,
								  delegate(ToolStripItem item)
									  {
										  ((ToolStripButton)item).Click += DownBtn_Click;
										  item.Enabled = true;
										  item.Visible = true;
									  }
				);
			m_ToolStrip.Renderer = new ToolStripSystemRenderer();
			m_ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
			m_ToolStrip.ShowItemToolTips = true;
			m_ToolStrip.TabStop = true;
		}
		#endregion

		#region InitTreeView
		private void InitTreeView()
		{
			// Configured as a flat, non-editable list; HideSelection false keeps the selected
			// behavior highlighted when focus moves to the toolbar.
			m_TreeView.ImageList = m_ImageList;
			m_TreeView.CheckBoxes = false;
			m_TreeView.HideSelection = false;
			m_TreeView.FullRowSelect = false;
			m_TreeView.HotTracking = false;
			m_TreeView.ShowPlusMinus = false;
			m_TreeView.ShowLines = false;
			m_TreeView.ShowRootLines = false;
			m_TreeView.LabelEdit = false;
			//
			m_TreeView.BeforeSelect += m_TreeView_BeforeSelect;
			m_TreeView.AfterSelect += m_TreeView_AfterSelect;
			m_TreeView.Enter += m_TreeView_Enter;
		}
		#endregion

		#endregion

		#region finalize controle methods
		protected override void Dispose(bool disposing)
		{
			// RemoveElements must run before FinalizeControls, because RemoveCreatedTypes looks up
			// the Create button through m_TSManager, which FinalToolStrip disposes and nulls.
			if (disposing)
			{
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
			m_ImageList.Images.Clear();
			m_ImageList.Dispose();
		}
		private void FinalTreeView()
		{
			m_TreeView.Enter -= m_TreeView_Enter;
			m_TreeView.AfterSelect -= m_TreeView_AfterSelect;
			m_TreeView.BeforeSelect -= m_TreeView_BeforeSelect;
			//
			m_TreeView.Nodes.Clear();
			m_TreeView.ImageList = null;
		}
		private void FinalToolStrip()
		{
			// A null manager means the toolbar was already torn down, so a second call does
			// nothing.
			if (m_TSManager == null)
				return;

			// Each RemoveItem callback detaches the click handler that InitToolStrip attached to
			// the same item.
			m_TSManager.RemoveItem(DownBtnId, delegate(ToolStripItem item) { ((ToolStripButton)item).Click -= DownBtn_Click; });
			m_TSManager.RemoveItem(UpBtnId, delegate(ToolStripItem item) { ((ToolStripButton)item).Click -= UpBtn_Click; });
			m_TSManager.RemoveItem(RemoveBtnId, delegate(ToolStripItem item) { ((ToolStripButton)item).Click -= RemoveBtn_Click; });
			// Remove context menu
			m_TSManager.RemoveItem(CreateBtnId,
								   delegate(ToolStripItem item)
									   {
										   ToolStripSplitButton btn = (ToolStripSplitButton)item;
										   // The drop-down was created in InitToolStrip and is
										   // owned by this control, so it is disposed here.
										   ContextMenuStrip ctxMenu = (ContextMenuStrip)btn.DropDown;
										   // Dispose it (not detached first: Mono's DropDown setter refuses null)
										   ctxMenu.Dispose();
									   }
				);

			// Dispose all
			m_TSManager.Dispose();
			m_TSManager = null;
		}
		#endregion

		[Browsable(false)]
		protected TreeView TreeViewBehaviors
		{
			get { return m_TreeView; }
		}

		[Browsable(false)]
		public Guid ActiveBehaviorId
		{
			// Returns Guid.Empty when nothing is active, and the button handlers pass that value
			// to the controller unchanged.
			get { return (m_ActiveNode != null) ? (Guid)m_ActiveNode.Tag : Guid.Empty; }
		}

		// Overriden Internal events and methods
		#region Public Overriden events and methods
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Nodes are filled on load, not in the constructor, so the first selection
			// notification reaches the controller once the control loads.
			LoadControls();
		}
		private void LoadControls()
		{
			AddElements();
			//
			UpdateUI();
		}
		#endregion

		#region Internal Events and Methods
		#region Behaviors properties
		/// <summary>
		/// Only a "Name" change is handled; the node is found by the behavior's Guid, and its text
		/// is updated in place.
		/// </summary>
		public void Behavior_PropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			IWebSvcBehaviorDescriptor behavior = sender as IWebSvcBehaviorDescriptor;
			//
			if (behavior == null)
				return;
			//
			if (!e.PropertyName.Equals("Name"))
				return;
			//
			int index;
			FindTreeNode(behavior.Id, out index);
			//
			if (index == -1)
				return;
			//
			m_TreeView.Nodes[index].Text = behavior.Name;
			m_TreeView.Refresh();
		}
		#endregion
		/// <summary>
		/// Returns true when the selection change must be cancelled. The controller returns true to
		/// allow, hence the negation, while the event path returns args.Cancel. With no controller
		/// and no subscriber, nothing is cancelled.
		/// </summary>
		private bool NotifyBeforeSelectBehavior(bool isSelecting, TreeNode selectedNode)
		{
			Guid selectedId = (selectedNode != null) ? (Guid)selectedNode.Tag : Guid.Empty;
			if (m_Controller == null)
			{	// If doesn't have a controller, call event
				EventHandler<BeforeSelectObjectEventArgs<Guid>> e = BeforeSelectBehaviorChanged;

				if (e == null)
					return false;

				BeforeSelectObjectEventArgs<Guid> args = new BeforeSelectObjectEventArgs<Guid>(isSelecting, selectedId);

				e(this, args);

				return args.Cancel;
			}
			// Call controller method
			return !m_Controller.BeforeSelectBehavior(isSelecting, selectedId, this);
		}
		private void NotifyAfterSelectBehavior(bool isSelected, TreeNode selectedNode)
		{
			Guid selectedId = (selectedNode != null) ? (Guid)selectedNode.Tag : Guid.Empty;
			// Only a selecting call updates m_ActiveNode; deselect calls leave it pointing at the
			// old node until the next selection.
			if (isSelected)
				m_ActiveNode = selectedNode;
			//
			if (m_Controller == null)
			{
				EventHandler<AfterSelectObjectEventArgs<Guid>> e = AfterSelectBehaviorChanged;
				if (e != null)
					e(this, new AfterSelectObjectEventArgs<Guid>(isSelected, selectedId));
			}
			else
			{	// Call controller method
				m_Controller.AfterSelectBehavior(isSelected, selectedId, this);
				// With a controller, the buttons are refreshed after every notification, so
				// Remove, Up and Down follow the new position.
				UpdateUI();
			}
		}
		#region Buttons events
		private void CreateBtn_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{   // Call the controller for creating a new behavior
			m_Controller.CreateBehavior((Guid)e.ClickedItem.Tag, -1);
		}
		private void ToolStripCreateBtn_Click(object sender, EventArgs e)
		{	// Call the controller for creating a new behavior
			m_Controller.CreateBehavior((Guid)((ToolStripItem)sender).Tag, -1);
		}
		private void RemoveBtn_Click(object sender, EventArgs e)
		{
			m_Controller.RemoveBehavior(ActiveBehaviorId);
		}
		private void UpBtn_Click(object sender, EventArgs e)
		{
			m_Controller.MoveUpBehavior(ActiveBehaviorId);
		}
		private void DownBtn_Click(object sender, EventArgs e)
		{
			m_Controller.MoveDownBehavior(ActiveBehaviorId);
		}
		private void m_TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Only changes made by the user through keyboard or mouse are reported here.
			// Programmatic SelectedNode assignments in AddElements and Behaviors_CollectionChanged
			// report themselves explicitly.
			if ((m_ActiveNode == null) || (e.Node == null))
				return;
			//
			TreeViewAction action = e.Action;
			switch (action)
			{
				case TreeViewAction.ByKeyboard:
				case TreeViewAction.ByMouse:
					{	// Notify before select behavior	
						// Short-circuits: if leaving the current behavior is vetoed, the new node
						// is not asked. When both are allowed, the deselect is reported now and
						// the select is reported in AfterSelect.
						e.Cancel = NotifyBeforeSelectBehavior(false, m_ActiveNode) || NotifyBeforeSelectBehavior(true, e.Node);
						//
						if (!e.Cancel)
						{	// Notify after select behavior	
							NotifyAfterSelectBehavior(false, m_ActiveNode);
						}
					}
					break;
				default:
					break;
			}//switch
		}
		private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			if ((m_ActiveNode == null) || (e.Node == null))
				return;
			//
			TreeViewAction action = e.Action;
			switch (action)
			{
				case TreeViewAction.ByKeyboard:
				case TreeViewAction.ByMouse:
					// Notify after select behavior	
					NotifyAfterSelectBehavior(true, e.Node);
					break;
				default:
					break;
			}//switch
		}
		private void m_TreeView_Enter(object sender, EventArgs e)
		{
			// Announces the active behavior again each time focus enters the tree.
			if (m_ActiveNode != null)
				NotifyAfterSelectBehavior(true, m_ActiveNode);
		}
		#endregion
		#region TreeView ModelCollectionChanged event
		/// <summary>
		/// e.NewElement.Key and e.OldElement.Key are the list positions used for the tree nodes,
		/// and each branch ends by reporting the node left selected.
		/// </summary>
		private void Behaviors_CollectionChanged(object sender, ModelCollectionChangeEventArgs e)
		{
			switch (e.Action)
			{
				case ModelCollectionChangeAction.Insert:
					{	// Add new behavior
						// The old selection is reported as left before the new node is inserted at
						// the given position, selected and reported.
						IWebSvcBehaviorDescriptor behavior = (IWebSvcBehaviorDescriptor)e.NewElement.Value;
						//
						NotifyAfterSelectBehavior(false, m_ActiveNode);
						//
						m_TreeView.BeginUpdate();
						m_TreeView.SelectedNode = AddTreeNode(behavior, e.NewElement.Key);
						m_TreeView.EndUpdate();
						//
						NotifyAfterSelectBehavior(true, m_TreeView.SelectedNode);
						//
						// Register behavior.PropertyChanged
						behavior.PropertyChanged += Behavior_PropertyChanged;
						break;
					}
				// The PropertyChanged handler is removed first. RemoveTreeNode then picks a
				// neighbour to select, or null when the list becomes empty, and that null also
				// clears m_ActiveNode.
				case ModelCollectionChangeAction.Remove:
					{   // Remove behavior
						IWebSvcBehaviorDescriptor behavior = (IWebSvcBehaviorDescriptor)e.OldElement.Value;
						// Unregister behavior.PropertyChanged
						behavior.PropertyChanged -= Behavior_PropertyChanged;
						//
						NotifyAfterSelectBehavior(false, m_ActiveNode);
						//
						m_TreeView.BeginUpdate();
						m_TreeView.SelectedNode = RemoveTreeNode(behavior);
						m_TreeView.EndUpdate();
						//
						NotifyAfterSelectBehavior(true, m_TreeView.SelectedNode);
						//
						break;
					}
				case ModelCollectionChangeAction.MoveUp:
				case ModelCollectionChangeAction.MoveDown:
				case ModelCollectionChangeAction.Set:
					{	// Reorder behaviors
						IWebSvcBehaviorDescriptor oldBehavior = (IWebSvcBehaviorDescriptor)e.OldElement.Value;
						IWebSvcBehaviorDescriptor newBehavior = (IWebSvcBehaviorDescriptor)e.NewElement.Value;
						// Only Set replaces the descriptor object, so only then must the
						// name-change subscription move to the new one.
						if (e.Action == ModelCollectionChangeAction.Set)
						{	// Move behavior.PropertyChanged from the old behavior to the new one
							oldBehavior.PropertyChanged -= Behavior_PropertyChanged;
							newBehavior.PropertyChanged += Behavior_PropertyChanged;
						}
						//
						// Select the new TreeNode
						m_TreeView.BeginUpdate();
						m_TreeView.SelectedNode = ExchangeTreeNode(e.OldElement.Key, oldBehavior, e.NewElement.Key, newBehavior);
						m_TreeView.EndUpdate();
						//
						NotifyAfterSelectBehavior(true, m_TreeView.SelectedNode);
						break;
					}
				default:
					break;
			}
		}
		#endregion
		#endregion

		#region Helper methods
		protected virtual void UpdateUI()
		{	//
			// Create is enabled only while the collection is attached.
			bool isBehaviorCreated = (m_Behaviors != null); // Is Behavior Editor Created
			string[] names = new[] { CreateBtnId, RemoveBtnId, Separator1Id, UpBtnId, DownBtnId };
			//
			if (m_ActiveNode == null)
			{
				// The bool arrays match the names array position by position.
				m_TSManager.ToolStripItemSetEnabled(names,
													new[] 
															{
																isBehaviorCreated,
																false,
																false,
																false, false
															});
				return;
			}

			// false counts only root nodes, which are the only level this control creates.
			int count = m_TreeView.GetNodeCount(false);

			int index = m_ActiveNode.Index;

			// Example with 3 nodes: active index 0 gives Up false and Down true (0 < 2); active
			// index 2 gives Up true and Down false.
			m_TSManager.ToolStripItemSetEnabled(names,
												new Boolean[]
														{
															isBehaviorCreated,
															true,   // ActiveNode != null
															isBehaviorCreated,
															isBehaviorCreated && (index > 0),
															isBehaviorCreated && (index < count - 1)
														});
			// Set the focus on tree.
			Activate();
		}
		public void Activate()
		{
			if (m_TreeView.Nodes.Count > 0)
				this.BeginInvoke((SimpleAction)delegate { m_TreeView.Focus(); });
		}
		private TreeNode FindTreeNode(Guid id, out int index)
		{
			index = -1;

			TreeNode result = null;

			// A linear search by Guid tag; index stays -1 and the result stays null when no node
			// matches.
			foreach (TreeNode node in m_TreeView.Nodes)
			{
				if ((Guid)node.Tag == id)
				{
					index = node.Index;
					result = node;
					break;
				}
			}
			//
			return result;
		}
		private TreeNode AddTreeNode(IWebSvcBehavior elem, int index)
		{
			// An out-of-range index appends. With 3 nodes, -1 or 5 gives 3, while 1 inserts before
			// the current second node.
			int newIndex = (index < 0) || (index > m_TreeView.Nodes.Count) ? m_TreeView.Nodes.Count : index;
			TreeNode node = new TreeNode(elem.Name)
			{
				ImageIndex = 0,
				SelectedImageIndex = 0,
				Tag = elem.Id
			};

			m_TreeView.Nodes.Insert(newIndex, node);
			return node;
		}
		/// <summary>
		/// Picks the node to select after removal: the one that moved into the freed slot, or the
		/// new last node. With 4 nodes, removing index 1 returns the old third node, and removing
		/// index 3 returns Nodes[2].
		/// </summary>
		private TreeNode RemoveTreeNode(IWebSvcBehavior elem)
		{
			int index;
			TreeNode node = FindTreeNode(elem.Id, out index);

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
		/// Removes the node at newIndex, builds a fresh node for newElem at oldIndex, and returns
		/// whatever node now sits at newIndex. For Set at index 1 in [A,B,C], B is removed, N is
		/// inserted at 1, and N is returned.
		/// </summary>
		private TreeNode ExchangeTreeNode(int oldIndex, IWebSvcBehavior oldElem, int newIndex, IWebSvcBehavior newElem)
		{	// Remove newTreeNode
			m_TreeView.Nodes.RemoveAt(newIndex);
			// Add newElem in oldIndex location 
			AddTreeNode(newElem, oldIndex);

			return m_TreeView.Nodes[newIndex];
		}
		/// <summary>
		/// One menu item is added per behavior type, tagged with the type's Guid, and a click calls
		/// CreateBehavior with that Guid and -1. A null or empty dictionary leaves the menu empty
		/// with no default item.
		/// </summary>
		private void AddCreatedTypes(IDictionary<Guid, string> behaviorTypes)
		{
			if ((behaviorTypes == null) || (behaviorTypes.Count == 0))
				return;

			//
			ToolStripSplitButton createBtn = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId);
			ContextMenuStrip contextMenu = (ContextMenuStrip)createBtn.DropDown;

			foreach (var kvp in behaviorTypes)
			{
				ToolStripMenuItem menuItem = new ToolStripMenuItem(kvp.Value)
				{
					Tag = kvp.Key
				};
				contextMenu.Items.Add(menuItem);
				menuItem.Click += ToolStripCreateBtn_Click;
			}
			createBtn.DefaultItem = createBtn.DropDownItems[0];
		}
		private void RemoveCreatedTypes()
		{
			ToolStripSplitButton createBtn = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId);
			ContextMenuStrip contextMenu = (ContextMenuStrip)createBtn.DropDown;

			if (contextMenu.Items.Count == 0)
				return;

			// The handlers are detached and the items collected first; the items are disposed only
			// after Items.Clear, so the loop over Items never sees the collection change.
			createBtn.DefaultItem = null;

			List<ToolStripMenuItem> lst = new List<ToolStripMenuItem>();
			foreach (ToolStripMenuItem menuItem in contextMenu.Items)
			{
				menuItem.Click -= ToolStripCreateBtn_Click;
				menuItem.Tag = null;
				lst.Add(menuItem);
			}
			contextMenu.Items.Clear();
			foreach (ToolStripMenuItem menuItem in lst)
			{
				menuItem.Dispose();
			}
			lst.Clear();
		}
		#region Reordering methods
		/// <summary>
		/// The separator, Up and Down share one flag for both enabled and visible.
		/// </summary>
		private void SetReorderingSupport(bool isReordering)
		{
			string[] names = new[] { Separator1Id, UpBtnId, DownBtnId };
			bool[] enableValues = new[] { isReordering, isReordering, isReordering };
			//
			m_TSManager.ToolStripItemSetEnabled(names, enableValues);
			m_TSManager.ToolStripItemSetVisible(names, enableValues);
		}
		private void SetReadOnly(bool isReadOnly)
		{
			// Read-only disables the whole toolbar but still lets the user change the selection.
			m_TSManager.Enabled = !isReadOnly;
		}
		#endregion

		private void AddElements()
		{
			if (m_Behaviors == null)
				return;
			//
			var dict = m_Behaviors.GetDictionaryBehaviors();
			AddCreatedTypes(dict);
			//
			m_TreeView.BeginUpdate();
			foreach (IWebSvcBehaviorDescriptor behavior in m_Behaviors)
			{
				AddTreeNode(behavior, -1);
			}
			m_TreeView.EndUpdate();
			//
			SetReorderingSupport(m_Behaviors != null);
			SetReadOnly(m_Behaviors.IsReadOnly);
			// Register BehaviorCollection.Changed
			m_Behaviors.ModelCollectionChanged += Behaviors_CollectionChanged;
			// Register behaviors changed.
			foreach (IWebSvcBehaviorDescriptor behavior in m_Behaviors)
			{
				behavior.PropertyChanged += Behavior_PropertyChanged;
			}
			// Select first node
			if (m_TreeView.Nodes.Count > 0)
			{
				// This assignment arrives in AfterSelect with m_ActiveNode still null, so the
				// explicit call below is what makes the first node active.
				m_TreeView.SelectedNode = m_TreeView.Nodes[0];
				NotifyAfterSelectBehavior(true, m_TreeView.SelectedNode);
			}
		}
		private void RemoveElements()
		{
			if (m_Behaviors == null)
				return;
			// Unregister behaviors changed
			foreach (IWebSvcBehaviorDescriptor behavior in m_Behaviors)
			{
				behavior.PropertyChanged -= Behavior_PropertyChanged;
			}
			// Unregister BehaviorCollection.Changed.
			m_Behaviors.ModelCollectionChanged -= Behaviors_CollectionChanged;

			//
			m_TreeView.SelectedNode = null;

			m_TreeView.BeginUpdate();
			m_TreeView.Nodes.Clear();
			m_TreeView.EndUpdate();

			// Runs while m_TSManager still exists, as Dispose arranges.
			RemoveCreatedTypes();
			
			//
			m_Behaviors = null;
		}
		#endregion
		#region Designer components
		/// <summary>
		/// The required designer variable
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Their layout and text come from the control's resources in InitializeComponent;
		/// m_ToolStrip and m_TreeView are configured further in InitToolStrip and InitTreeView.
		/// </summary>
		private System.Windows.Forms.ToolStrip m_ToolStrip;
		private System.Windows.Forms.TreeView m_TreeView;
		private System.Windows.Forms.Label m_LabelBehaviors;

		/// <summary>
		/// Method required for Designer support -  don't modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources
				= new System.ComponentModel.ComponentResourceManager(typeof(Ralvatix.ObjectModel.WebServiceBase.Design.BehaviorsEditor.BehaviorsControl));
			this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
			this.m_TreeView = new System.Windows.Forms.TreeView();
			this.m_LabelBehaviors = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_ToolStrip
			// 
			resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
			this.m_ToolStrip.Name = "m_ToolStrip";
			// 
			// m_TreeView
			// 
			resources.ApplyResources(this.m_TreeView, "m_TreeView");
			this.m_TreeView.Name = "m_TreeView";
			// 
			// m_LabelBehaviors
			// 
			resources.ApplyResources(this.m_LabelBehaviors, "m_LabelBehaviors");
			this.m_LabelBehaviors.Name = "m_LabelBehaviors";
			// 
			// BehaviorsControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_LabelBehaviors);
			this.Controls.Add(this.m_TreeView);
			this.Controls.Add(this.m_ToolStrip);
			this.Name = "BehaviorsControl";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
