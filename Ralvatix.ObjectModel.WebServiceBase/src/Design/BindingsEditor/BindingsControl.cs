/*
 * Shows a binding descriptor collection as a flat, one-level tree with a toolbar for creating,
 * removing and reordering entries, and keeps the two in step with the collection. Toolbar and menu
 * clicks only pass the active binding's Guid, kept in each node's Tag, to the controller. The tree
 * changes only when the collection raises ModelCollectionChanged, which inserts, removes or swaps
 * nodes and then announces the selection again. Selection changes go to the controller when one is
 * set, otherwise to the BeforeSelectBindingChanged and AfterSelectBindingChanged events, and the
 * before-step can veto a user's click. The constructor builds the image list, toolbar and tree,
 * OnLoad fills them and subscribes to the model, and Dispose undoes both in reverse.
 */
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UIManager;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.WebServiceBase.Design.BindingsEditor
{
    public partial class BindingsControl : UserControl
	{

		#region members

		/// <summary>
		/// Keys under which the toolbar items are registered in m_TSManager; the same keys are
		/// later used to look items up, remove them, and pair them with the bool arrays in UpdateUI
		/// and SetReorderingSupport.
		/// </summary>
		protected const string CreateBtnId = "CreateBtn";
		protected const string RemoveBtnId = "RemoveBtn";
		protected const string Separator1Id = "Separator1";
		protected const string UpBtnId = "UpBtn";
		protected const string DownBtnId = "DownBtn";

		/// <summary>
		/// Set to null by RemoveElements, after which AddElements and RemoveElements return at once
		/// and UpdateUI turns the Create button off.
		/// </summary>
		protected BindingDescriptorCollection m_Bindings;
		protected IBindingCollectionController m_Controller;

		protected ToolStripUIManager m_TSManager;

		/// <summary>
		/// Node last reported as selected through NotifyAfterSelectBinding. While it is null, the
		/// tree's BeforeSelect and AfterSelect handlers ignore user clicks, so AddElements or an
		/// Insert must set it first.
		/// </summary>
		protected TreeNode m_ActiveNode;
		/// <summary>
		/// Holds a single icon, so every node uses image index 0.
		/// </summary>
		private ImageList m_ImageList;

		#endregion // members
		#region public interface

		/// <summary>
		/// Constructor
		/// </summary>
		public BindingsControl(BindingDescriptorCollection bindings, IBindingCollectionController controller)
		{
			// Both arguments are required; a null throws before any control is created.
			Constraints.CheckNotNull(bindings, "bindings");
			Constraints.CheckNotNull(controller, "controller");

			// The designer controls must exist before InitializeControls configures them.
			this.InitializeComponent();
			m_Bindings = bindings;
			m_Controller = controller;

			InitializeControls();
		}

		/// <summary>
		/// Initialize controls
		/// </summary>
		private void InitializeControls()
		{
			// The image list is created before InitTreeView, which assigns it to the tree.
			m_ImageList = new ImageList();
			m_ImageList.Images.Add(LR.GetIcon("WebSvcBinding.ico"));


			// initialize toolStrip
			InitToolStrip();

			// initialize treeView
			InitTreeView();
		}

		/// <summary>
		/// Initialize toolStrip
		/// </summary>
		private void InitToolStrip()
		{
			// The manager owns the toolbar items from here until FinalToolStrip disposes it and
			// sets the field to null.
			m_TSManager = new ToolStripUIManager(m_ToolStrip);
			m_TSManager.Enabled = true;
			m_TSManager.Visible = true;

			// create button
			m_TSManager.AddSplitButton(-1, CreateBtnId, null, LR.GetIcon("NewItem.ico").ToBitmap(),
				Strings.AddNewItem, null, delegate(ToolStripItem item)
				{
					// The split button starts with an empty drop-down menu; AddCreatedTypes fills
					// it with one item per binding type when the control loads.
					var btn = (ToolStripSplitButton)item;
					ContextMenuStrip conMenu = new ContextMenuStrip();
					conMenu.Name = "contextMenuStrip";
					conMenu.RightToLeft = RightToLeft.No;
					btn.DropDown = conMenu;

					item.Enabled = true;
					item.Visible = true;
				});

			// remove button
			m_TSManager.AddButton(-1, RemoveBtnId, null, LR.GetIcon("DeleteItem.ico").ToBitmap(),
				Strings.DeleteItem, false, delegate(ToolStripItem item)
				{
					((ToolStripButton)item).Click += RemoveBtn_Click;
					item.Enabled = true;
					item.Visible = true;
				});

			// separator1
			m_TSManager.AddSeparator(-1, Separator1Id, null);

			// up button
			m_TSManager.AddButton(-1, UpBtnId, null, LR.GetIcon("UpArrow.ico").ToBitmap(),
				Strings.MoveUp, false, delegate(ToolStripItem item)
				{
					((ToolStripButton)item).Click += UpBtn_Click;
					item.Enabled = true;
					item.Visible = true;
				});

			// down button
			m_TSManager.AddButton(-1, DownBtnId, null, LR.GetIcon("DownArrow.ico").ToBitmap(),
				Strings.MoveDown, false, delegate(ToolStripItem item)
				{
					((ToolStripButton)item).Click += DownBtn_Click;
					item.Enabled = true;
					item.Visible = true;
				});
		

			// hide grip
			m_ToolStrip.Renderer = new ToolStripSystemRenderer();
			// A hidden grip together with the system renderer gives the toolbar a flat, fixed
			// look.
			m_ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
			m_ToolStrip.ShowItemToolTips = true;

			m_ToolStrip.TabStop = true;
		}

		/// <summary>
		/// Initialize treeView
		/// </summary>
		private void InitTreeView()
		{
			// The tree is used as a flat list: no checkboxes, lines, plus/minus glyphs or label
			// editing. HideSelection is false so the active binding stays highlighted when focus
			// moves to the toolbar.
			m_TreeView.ImageList = m_ImageList;
			m_TreeView.CheckBoxes = false;
			m_TreeView.HideSelection = false;
			m_TreeView.FullRowSelect = false;
			m_TreeView.HotTracking = false;
			m_TreeView.ShowPlusMinus = false;
			m_TreeView.ShowLines = false;
			m_TreeView.ShowRootLines = false;
			m_TreeView.LabelEdit = false;

			// These handlers are detached again in FinalTreeView, in reverse order.
			m_TreeView.BeforeSelect += m_TreeView_BeforeSelect;
			m_TreeView.AfterSelect += m_TreeView_AfterSelect;
			m_TreeView.Enter += m_TreeView_Enter;
		}

		/// <summary>
		/// Release used resources
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// RemoveElements must run before FinalizeControls, because RemoveCreatedTypes
				// still needs m_TSManager, which FinalToolStrip disposes and sets to null.
				RemoveElements();
				FinalizeControls();

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Release used resources
		/// </summary>
		private void FinalizeControls()
		{
			FinalTreeView();
			FinalToolStrip();

			// The image list is disposed only after FinalTreeView has detached it from the tree.
			this.m_ImageList.Images.Clear();
			this.m_ImageList.Dispose();
		}

		/// <summary>
		/// Release acquired treeView resources
		/// </summary>
		private void FinalTreeView()
		{
			this.m_TreeView.Enter -= m_TreeView_Enter;
			this.m_TreeView.AfterSelect -= m_TreeView_AfterSelect;
			this.m_TreeView.BeforeSelect -= m_TreeView_BeforeSelect;

			// Clearing the nodes here also drops the Guid tags they hold.
			this.m_TreeView.Nodes.Clear();
			this.m_TreeView.ImageList = null;
		}

		/// <summary>
		/// Release acquired toolStrip resources
		/// </summary>
		private void FinalToolStrip()
		{
			// A second call finds the manager already null and does nothing.
			if (m_TSManager == null) return;

			// Items are removed in the reverse order of InitToolStrip, and each callback detaches
			// the Click handler attached when the item was added.
			this.m_TSManager.RemoveItem(DownBtnId, delegate(ToolStripItem item)
			{
				((ToolStripButton)item).Click -= DownBtn_Click;
			});

			this.m_TSManager.RemoveItem(UpBtnId, delegate(ToolStripItem item)
			{
				((ToolStripButton)item).Click -= UpBtn_Click;
			});

			this.m_TSManager.RemoveItem(RemoveBtnId, delegate(ToolStripItem item)
			{
				((ToolStripButton)item).Click -= RemoveBtn_Click;
			});

			// The create button has no Click handler of its own; its drop-down menu was created in
			// InitToolStrip and is disposed here.
			this.m_TSManager.RemoveItem(CreateBtnId, delegate(ToolStripItem item)
			{
				var btn = (ToolStripSplitButton)item;
				var conMenu = (ContextMenuStrip)btn.DropDown;
				// Disposed without detaching it: Mono's DropDown setter refuses null.
				conMenu.Dispose();
			});

			this.m_TSManager.Dispose();
			m_TSManager = null;
		}

		/// <summary>
		/// Bindings, can not be null
		/// </summary>
		[Browsable(false)]
		protected TreeView TreeViewBindings { get { return m_TreeView; } }
		/// <summary>
		/// Guid of the active binding, or Guid.Empty when no node is active; the Remove, Up and
		/// Down buttons send this value to the controller.
		/// </summary>
		[Browsable(false)]
		public Guid ActiveBindingId
		{
			get
			{
				if (m_ActiveNode == null) return Guid.Empty;
				return (Guid)m_ActiveNode.Tag;
			}
		}

		/// <summary>
		/// Forms onLoad
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The tree is filled on load rather than in the constructor, so nodes and selection
			// notifications appear only once the control is loaded.
			base.OnLoad(e);
			LoadControls();
		}

		/// <summary>
		/// Load logical controls
		/// </summary>
		private void LoadControls()
		{
			AddElements();
			UpdateUI();
		}

		/// <summary>
		/// Property change notification handler (binding Name could be changed)
		/// </summary>
		public void Binding_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var opDesc = sender as IWebSvcBindingDescriptor;
			if (opDesc == null) return;
			// Only a change of Name affects the tree, since the node text is the binding name; all
			// other properties are ignored.
			if (e.PropertyName.Equals("Name") == false) return;

			int index;
			FindTreeNode(opDesc.Id, out index);
			// A descriptor with no node in the tree is skipped.
			if (index == -1) return;

			m_TreeView.Nodes[index].Text = opDesc.Name;
			m_TreeView.Refresh();
		}

		/// <summary>
		/// Before select binding notification
		/// </summary>
		/// <param name="isSelecting">true if selecting, false if deselecting operation</param>
		/// <returns>true if the selection change is canceled</returns>
		private bool NotifyBeforeSelectBinding(bool isSelecting, TreeNode selectedNode)
		{
			// The node's Tag holds the binding Id set by AddTreeNode; a null node is reported as
			// Guid.Empty.
			Guid selectedId = (selectedNode == null) ? Guid.Empty : (Guid)selectedNode.Tag;
			// Without a controller the decision comes from the BeforeSelectBindingChanged
			// subscribers; with no subscribers the change is allowed.
			if (m_Controller == null)
			{
				var handler = BeforeSelectBindingChanged;
				if (handler == null) return false;

				var e = new BeforeSelectObjectEventArgs<Guid>(isSelecting, selectedId);
				handler(this, e);
				return e.Cancel;
			}
			
			// The controller returns true to allow the change, while this method returns true to
			// cancel, hence the negation.
			return !m_Controller.BeforeSelectBinding(isSelecting, selectedId, this);
		}

		/// <summary>
		/// After select binding notification
		/// </summary>
		/// <param name="isSelected">true if selected, false if deselected operation</param>
		/// <param name="selectedNode">Currently selected node</param>
		private void NotifyAfterSelectBinding(bool isSelected, TreeNode selectedNode)
		{
            Guid selectedId = (selectedNode == null) ? Guid.Empty : (Guid)selectedNode.Tag;
			// Only a selection updates the active node; a deselection leaves it as it is until the
			// next selection replaces it. Passing a null node with isSelected true clears it.
			if (isSelected) m_ActiveNode = selectedNode;

			if (m_Controller == null)
			{
				var handler = AfterSelectBindingChanged;
				if (handler != null)
					handler(this, new AfterSelectObjectEventArgs<Guid>(isSelected, selectedId));
			}
			else
			{
				// Only the controller path refreshes the toolbar state afterwards.
				m_Controller.AfterSelectBinding(isSelected, selectedId, this);
				UpdateUI();
			}
		}

		/// <summary>
		/// Raised before a binding is selected or deselected
		/// </summary>
		[Browsable(false)]
		public event EventHandler<BeforeSelectObjectEventArgs<Guid>> BeforeSelectBindingChanged;

		/// <summary>
		/// Raised after a binding is selected or deselected
		/// </summary>
		[Browsable(false)]
		public event EventHandler<AfterSelectObjectEventArgs<Guid>> AfterSelectBindingChanged;

		#endregion

		#region toolStrip event handlers

		// create binding button
		private void ToolStripCreateBtn_Click(object sender, EventArgs e)
		{
            // Each menu item's Tag holds the binding type Guid from AddCreatedTypes; -1 is passed
            // as the position argument.
            m_Controller.CreateBinding((Guid)((ToolStripItem)sender).Tag, -1);
        }

		// remove item button
		private void RemoveBtn_Click(object sender, EventArgs e)
		{
            // Nothing is removed from the tree here; the node goes away when the collection raises
            // a Remove change.
            m_Controller.RemoveBinding(ActiveBindingId);
		}

		// move up currently selected item
		private void UpBtn_Click(object sender, EventArgs e)
		{
            m_Controller.MoveUpBinding(ActiveBindingId);
		}

		// move down currently selected item
		private void DownBtn_Click(object sender, EventArgs e)
		{
            m_Controller.MoveDownBinding(ActiveBindingId);
		}

		#endregion

		#region treeView event handlers

		// before select event handler
		private void m_TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Before any node is active, or without a target node, the change passes through
			// without notifications.
			if ((m_ActiveNode == null) || (e.Node == null)) return;

			// Only keyboard and mouse selections are handled. A SelectedNode set in code arrives
			// as TreeViewAction.Unknown, and those paths send their own notifications.
			switch (e.Action)
			{
				case TreeViewAction.ByKeyboard:
				case TreeViewAction.ByMouse:
					// The change is cancelled if either deselecting the current binding or
					// selecting the new one is vetoed; because of the short-circuit, a vetoed
					// deselect means the new binding is never asked.
					e.Cancel = NotifyBeforeSelectBinding(false, m_ActiveNode) ||
						NotifyBeforeSelectBinding(true, e.Node);
					// The deselect is reported here, and the matching select is reported by the
					// AfterSelect handler.
					if (!e.Cancel) NotifyAfterSelectBinding(false, m_ActiveNode);
					break;
			}
		}

		// after select event handler
		private void m_TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Same guard and action filter as the BeforeSelect handler, so each user selection
			// produces exactly one deselect and one select notification.
			if ((m_ActiveNode == null) || (e.Node == null)) return;
            
            switch (e.Action)
			{
				case TreeViewAction.ByKeyboard:
				case TreeViewAction.ByMouse:
					NotifyAfterSelectBinding(true, e.Node);
					break;
			}
		}

		// enter event handler
		private void m_TreeView_Enter(object sender, EventArgs e)
		{
			// Entering the tree reports the active binding as selected again, for example after
			// focus came back from the toolbar.
			if (m_ActiveNode != null)
				NotifyAfterSelectBinding(true, m_ActiveNode);
		}

		// new element occurred in the collection
		private void Bindings_CollectionChanged(object sender, ModelCollectionChangeEventArgs e)
		{
			// In each case the tree is rebuilt between BeginUpdate and EndUpdate, and the new
			// SelectedNode is then announced by hand, because the tree handlers ignore selections
			// made in code.
			switch (e.Action)
			{
				case ModelCollectionChangeAction.Insert:
                {
                    KeyValuePair<int, object> kvNewElement = (KeyValuePair<int, object>)e.NewElement;
                    var newItem = (IWebSvcBindingDescriptor)kvNewElement.Value;

					// The old selection is reported as deselected before the new node is added and
					// selected.
					NotifyAfterSelectBinding(false, m_ActiveNode);
					m_TreeView.BeginUpdate();
                    m_TreeView.SelectedNode = AddTreeNode(newItem, kvNewElement.Key);
                    m_TreeView.EndUpdate();
					NotifyAfterSelectBinding(true, m_TreeView.SelectedNode);

					// The new descriptor is watched so later renames update its node text.
					newItem.PropertyChanged += Binding_PropertyChanged;
					break;
                }
				case ModelCollectionChangeAction.Remove:
                {
                    KeyValuePair<int, object> kvOldElement = (KeyValuePair<int, object>)e.OldElement;
                    var oldItem = (IWebSvcBindingDescriptor)kvOldElement.Value;
					// The handler is detached before the node goes, so a late rename cannot reach
					// a removed node.
					oldItem.PropertyChanged -= Binding_PropertyChanged;

					NotifyAfterSelectBinding(false, m_ActiveNode);
					m_TreeView.BeginUpdate();
					m_TreeView.SelectedNode = RemoveTreeNode(oldItem);
					m_TreeView.EndUpdate();
					// The neighbour chosen by RemoveTreeNode becomes active; if the list is now
					// empty this passes null, which clears m_ActiveNode and leaves only Create
					// enabled.
					NotifyAfterSelectBinding(true, m_TreeView.SelectedNode);
					break;
                }
				// A move sends no deselect notification; the selection that follows the swap is
				// announced as a fresh select.
				case ModelCollectionChangeAction.MoveUp:
				case ModelCollectionChangeAction.MoveDown:
				{
                    KeyValuePair<int, object> kvOldElement = (KeyValuePair<int, object>)e.OldElement;
                    var oldItem = (IWebSvcBindingDescriptor)kvOldElement.Value;
                    KeyValuePair<int, object> kvNewElement = (KeyValuePair<int, object>)e.NewElement;
                    var newItem = (IWebSvcBindingDescriptor)kvNewElement.Value;

					m_TreeView.BeginUpdate();
                    m_TreeView.SelectedNode = ExchangeTreeNode(kvOldElement.Key, oldItem, kvNewElement.Key, newItem);
					m_TreeView.EndUpdate();
					NotifyAfterSelectBinding(true, m_TreeView.SelectedNode);
					break;
				}
				// Set changes are not reflected in the tree; renames arrive through
				// Binding_PropertyChanged instead.
				case ModelCollectionChangeAction.Set:
					break;
			}
		}

		#endregion

		#region support methods

		/// <summary>
		/// Update UI
		/// </summary>
		protected virtual void UpdateUI()
		{
			// Each flag below pairs by position with itemIds. The separator's flag only depends on
			// whether a collection is present.
			bool supported = (m_Bindings != null);
			string[] itemIds = { CreateBtnId, RemoveBtnId, Separator1Id, UpBtnId, DownBtnId };
			if (m_ActiveNode == null)
			{
				// With no active node only Create can be enabled, and only while a collection is
				// present.
				m_TSManager.ToolStripItemSetEnabled(itemIds, new bool[] { m_Bindings != null, false, false, false, false });
				return;
			}

			// Up is enabled unless the node is first and Down unless it is last; with three nodes
			// and the active one at index 2, Up is on and Down is off.
			bool notbegin = m_ActiveNode.Index > 0;
			bool nonend = m_ActiveNode.Index < (m_TreeView.GetNodeCount(false) - 1);
			m_TSManager.ToolStripItemSetEnabled(itemIds, new bool[] { m_Bindings != null, true, supported, notbegin && supported, nonend && supported });
			Activate();
		}

		/// <summary>
		/// Activate this control
		/// </summary>
		public void Activate()
		{
			if (m_TreeView.Nodes.Count > 0)
			{
				// Focus is posted with BeginInvoke, so it runs after the current selection or
				// collection-change handling returns; an empty tree is not focused.
				this.BeginInvoke((SimpleAction)delegate()
				{
					m_TreeView.Focus();
				});
			}
		}

		/// <summary>
		/// Find WebSvcBindingDescriptor tree node
		/// </summary>
		private TreeNode FindTreeNode(Guid id, out int index)
		{
			// Linear scan of the top-level nodes; index stays -1 and null is returned when no
			// node's Tag equals id.
			index = -1;
			TreeNode treeNode = null;
			foreach (TreeNode node in m_TreeView.Nodes)
			{
				// Each node's Tag is assumed to hold a Guid as set by AddTreeNode.
				if ((Guid)node.Tag != id) continue;

				index = node.Index;
				treeNode = node;
				break;
			}

			return treeNode;
		}

		/// <summary>
		/// Add WebSvcBindingDescriptor tree node
		/// </summary>
        private TreeNode AddTreeNode(IWebSvcBinding elem, int index)
		{
			// A negative or too large index appends the node, so -1 means append at the end; with
			// 3 nodes, an index of 5 inserts at position 3.
			int pos = ((index < 0) || (index > m_TreeView.Nodes.Count)) ? m_TreeView.Nodes.Count : index;
			var element = new TreeNode(elem.Name);
			element.ImageIndex = 0;
			element.SelectedImageIndex = 0;
			element.Tag = elem.Id;
			m_TreeView.Nodes.Insert(pos, element);
			return element;
		}

		/// <summary>
		/// Remove WebSvcBindingDescriptor tree node
		/// </summary>
        private TreeNode RemoveTreeNode(IWebSvcBinding elem)
		{
			int index;
			FindTreeNode(elem.Id, out index);
			// An unknown binding removes nothing and returns null.
			if (index == -1) return null;

			m_TreeView.Nodes.RemoveAt(index);
			// The returned node is the one that now sits at the removed index, or the last node
			// when the removed one was last; removing C from [A,B,C] returns B, and removing B
			// returns C.
			if (m_TreeView.Nodes.Count == 0) return null;
			if (index == 0) return m_TreeView.Nodes[0];
			if (index < m_TreeView.Nodes.Count) return m_TreeView.Nodes[index];
			return m_TreeView.Nodes[m_TreeView.Nodes.Count - 1];
		}

		/// <summary>
		/// Exchange WebSvcBindingDescriptor tree nodes
		/// </summary>
        private TreeNode ExchangeTreeNode(int oldIndex, IWebSvcBinding oldElem, int newIndex, IWebSvcBinding newElem)
		{
			// Removes the node at newIndex, inserts newElem at oldIndex, and returns the node now
			// at newIndex; for [A,B,C] with oldIndex 1, newIndex 0 and newElem A, the result is
			// [B,A,C] and B is returned.
			m_TreeView.Nodes.RemoveAt(newIndex);
			AddTreeNode(newElem, oldIndex);
			return m_TreeView.Nodes[newIndex];
		}

		/// <summary>
		/// Add binding type names
		/// </summary>
		private void AddCreatedTypes(IDictionary<Guid, string> bindingTypes)
		{
			// With no types, the create menu stays empty and no default item is set.
			if ((bindingTypes == null) || (bindingTypes.Count == 0)) return;

			var splitBtn = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId);
			var conMenu = (ContextMenuStrip)splitBtn.DropDown;

			// One menu item per type: the dictionary value is the text and the Guid key is the Tag
			// that ToolStripCreateBtn_Click passes on.
			foreach (var pair in bindingTypes)
			{
				var item = new ToolStripMenuItem(pair.Value);
				item.Tag = pair.Key;
				conMenu.Items.Add(item);
				item.Click += ToolStripCreateBtn_Click;
			}

			// The first type becomes the default item, so a click on the main part of the split
			// button creates that type.
			splitBtn.DefaultItem = splitBtn.DropDownItems[0];
		}

		/// <summary>
		/// Release toolStrip object names
		/// </summary>
		private void RemoveCreatedTypes()
		{
			var splitBtn = (ToolStripSplitButton)m_TSManager.GetToolStripItem(CreateBtnId);
			var conMenu = (ContextMenuStrip)splitBtn.DropDown;
			// An empty menu has nothing to detach or dispose.
			if (conMenu.Items.Count == 0) return;

			splitBtn.DefaultItem = null;

			// Items are gathered in a list first, so they can be disposed after the menu's
			// collection has been cleared.
			var lst = new List<ToolStripMenuItem>();
			
			// remove Click handler
			foreach (ToolStripMenuItem item in conMenu.Items)
			{
				item.Click -= ToolStripCreateBtn_Click;
				item.Tag = null;
				lst.Add(item);
			}

			// remove items
			conMenu.Items.Clear();
            
			// release resources
			foreach (var item in lst)
				item.Dispose();
			lst.Clear();
		}

		/// <summary>
		/// Support element reordering
		/// </summary>
		private void SetReorderingSupport(bool isReordering)
		{
			// The separator and both arrow buttons are enabled and shown together, or disabled and
			// hidden together.
			string[] itemIds = { Separator1Id, UpBtnId, DownBtnId };
			bool[] itemValues = { isReordering, isReordering, isReordering } ;
			m_TSManager.ToolStripItemSetEnabled(itemIds, itemValues);
			m_TSManager.ToolStripItemSetVisible(itemIds, itemValues);
		}

		/// <summary>
		/// Set readonly mode
		/// </summary>
		private void SetReadOnly(bool isReadOnly)
		{
			// Read-only mode disables the whole toolbar, but tree selection stays possible.
			m_TSManager.Enabled = !isReadOnly;
		}

		private void AddElements()
		{
			// Without a collection nothing is loaded, and m_ActiveNode stays null.
			if (m_Bindings == null) return;

			var bindingTypes = m_Bindings.GetDictionaryBindingTypes();
			this.AddCreatedTypes(bindingTypes);

			// Nodes are appended in the collection's enumeration order, so a node's index matches
			// its binding's position.
			m_TreeView.BeginUpdate();
			foreach (IWebSvcBindingDescriptor desc in m_Bindings)
				this.AddTreeNode(desc, -1);

			m_TreeView.EndUpdate();
			this.SetReorderingSupport(m_Bindings != null);
			this.SetReadOnly(m_Bindings.IsReadOnly);
			// Subscriptions follow the initial fill, so only later changes go through
			// Bindings_CollectionChanged; RemoveElements detaches them.
			m_Bindings.ModelCollectionChanged += Bindings_CollectionChanged;

			foreach (IWebSvcBindingDescriptor desc in m_Bindings)
				desc.PropertyChanged += Binding_PropertyChanged;

			// Selecting the first node and reporting it sets m_ActiveNode, which turns on the
			// tree's user-selection handlers; an empty collection leaves them off until an Insert
			// arrives.
			if (m_TreeView.Nodes.Count > 0)
			{
				m_TreeView.SelectedNode = m_TreeView.Nodes[0];
                NotifyAfterSelectBinding(true, m_TreeView.SelectedNode);
            }
		}

		private void RemoveElements()
		{
			if (m_Bindings == null) return;

			foreach (IWebSvcBindingDescriptor desc in m_Bindings)
				desc.PropertyChanged -= Binding_PropertyChanged;

			m_Bindings.ModelCollectionChanged -= Bindings_CollectionChanged;
			// The selection is cleared before the nodes are removed, so the tree does not pick
			// another node while it empties.
			m_TreeView.SelectedNode = null;
			m_TreeView.BeginUpdate();
			m_TreeView.Nodes.Clear();
			m_TreeView.EndUpdate();
			// This still needs m_TSManager, which is why Dispose calls RemoveElements before
			// FinalizeControls.
			RemoveCreatedTypes();
			// Setting the field to null makes any further call of AddElements or RemoveElements do
			// nothing.
			m_Bindings = null;
		}
		#endregion
	}
}
