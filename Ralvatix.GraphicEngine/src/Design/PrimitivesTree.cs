/*
 * Shows a mnemoscheme's primitives as a lazily built tree, where each primitive node can hold a
 * Properties group listing its browsable properties, and keeps that tree in step with the scheme.
 * Setting Mnemoscheme or IsPropertyVisible tears the tree down with Unadvise and rebuilds the root
 * with Advise. Advise also subscribes to the scheme's PrimitivesChanged and to the design host's
 * SelectionChanged. Child nodes start as a single "__foo__" placeholder that Expand swaps for real
 * nodes on first expansion, and m_primitiveToTreeNodeMap records the node of each primitive loaded
 * so far. Selection flows both ways: a host selection expands and selects the matching node, and a
 * tree selection selects the owning primitive in the host while the track button is checked.
 */
#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;

#endregion Using directives

namespace Ralvatix.GraphicEngine.Design
{
	/// <summary>
	/// Tree of the mnemoscheme primitives and their properties.
	/// </summary>
	public class PrimitivesTree : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList m_imageList;
		private System.Windows.Forms.ImageList m_toolBarImageList;
		/// <summary>
		/// Replaced only through the Mnemoscheme setter, so the event subscriptions move along with
		/// it.
		/// </summary>
		private Mnemoscheme m_mnemoscheme							= null;
		private string m_PresentationName							= null;
		private TD.SandBar.ButtonItem	m_trackSelectionToolButtonX = null;
		private System.Windows.Forms.TreeView	m_primitivesTreeView			= null;
		private TD.SandBar.ToolBar _toolBarX;
		
		/// <summary>
		/// Set while Selection_SelectionChanged changes the tree's selection, so
		/// PrimitivesTreeView_AfterSelect does not push that selection back to the host.
		/// </summary>
		private bool	m_isSeletedInMnemoscheme			= false;
		private bool	m_isPropertyVisible					= true;
		/// <summary>
		/// Maps each primitive to its TreeNode once that node has been created; primitives under an
		/// unexpanded placeholder have no entry yet.
		/// </summary>
		private IDictionary m_primitiveToTreeNodeMap		= new Hashtable();
		/// <summary>
		/// One bag instance that UpdatePrimitivePropertyBag clears and refills; the setter swaps in
		/// the caller's bag, which later calls then clear and refill.
		/// </summary>
		private PrimitivePropertyBag m_primitivePropertyBag	= new PrimitivePropertyBag();
		/// <summary>
		/// Keyed by the primitive's Type, with that type's image index in m_imageList as the value,
		/// so each type's icon is added only once.
		/// </summary>
		private IDictionary m_iconIndexToPrimitiveTypeMap	= new Hashtable();

		public PrimitivesTree()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

			base.Text = Strings.PrimitivesTree;

			// The order fixes the image indices: 0 is the default primitive icon and also the "not
			// cached" value in AddPrimitive, and 1 is used for Properties groups and property
			// nodes.
			m_imageList.Images.Add(LR.GetIcon("Paper.ico"));
			m_imageList.Images.Add(LR.GetIcon("Properties.ico"));

			m_toolBarImageList.Images.Add(LR.GetIcon("TrackSelection.ico"));

			m_trackSelectionToolButtonX.ImageIndex		= 0;

			this._toolBarX.Renderer	= Ralvatix.InterfaceProvider.Shell.Instance.BarManager.ToolBarRender;
		}

		#region Public Properties

		public Mnemoscheme Mnemoscheme
		{
			get
			{
				return m_mnemoscheme;
			}
			set
			{
				if (value == m_mnemoscheme)
				{
					return;
				}

				// Unadvise must run while the field still holds the old scheme, because it
				// unsubscribes from that scheme and its host; Advise then builds the root for the
				// new one.
				Unadvise(false);

				m_mnemoscheme = value;
       
				Advise();
			}
		}

		public string PresentationName
		{
			get
			{
				return m_PresentationName;
			}
			set
			{
				if (value == m_PresentationName)
				{
					return;
				}

				m_PresentationName = value;

				// Only the root node shows this text, and the root's TreeNodeTag still listens to
				// NameChanged, so renaming the scheme replaces it with the scheme's Name.
				if (m_primitivesTreeView != null && m_primitivesTreeView.Nodes != null && m_primitivesTreeView.Nodes.Count > 0)
				{
					m_primitivesTreeView.Nodes[0].Text	= m_PresentationName;
				}
			}
		}

		public PrimitivePropertyBag PrimitivePropertyBag
		{
			get
			{
				// The bag is rebuilt from the current selection on every read, so it has one entry
				// only while a property leaf node is selected and is otherwise empty.
				TreeNode	selectedTreeNode	= m_primitivesTreeView.SelectedNode;

				return UpdatePrimitivePropertyBag(selectedTreeNode);
			}
			set
			{
				m_primitivePropertyBag	= value;

				// An empty bag is only stored and selects nothing.
				if (m_primitivePropertyBag.Count == 0)
				{
					return;
				}

				// Paired with EndUpdate in the finally block, so every early return below still
				// ends the update.
				m_primitivesTreeView.BeginUpdate();

				try
				{
					Primitive	primitive	= m_primitivePropertyBag.GetPrimitive(0);
					string		propertyName= m_primitivePropertyBag.GetProperty(0);

					if (primitive == null || propertyName == null)
					{
						return;
					}

					// The path runs root first, so for a chain A > B > C starting at C the loop
					// yields [A, B, C].
					IList	primitivesPath	= new ArrayList(10);

					for (Primitive p = primitive; p != null; p = p.Parent)
					{
						primitivesPath.Insert(0, p);
					}

					// Each node is expanded before the next lookup, because a child's node and map
					// entry exist only after its parent's placeholder has been replaced. The
					// primitive itself is in the path, so its Properties group gets loaded too.
					foreach (Primitive p in primitivesPath)
					{
						TreeNode	treeNode	= m_primitiveToTreeNodeMap[p] as TreeNode;

						if (treeNode != null)
						{
							treeNode.Expand();
						}
					}

					TreeNode	primitiveTreeNode	= m_primitiveToTreeNodeMap[primitive] as TreeNode;

					if (primitiveTreeNode != null)
					{
						foreach (TreeNode node in primitiveTreeNode.Nodes)
						{
							// The group is recognised by its text, and only the bag's first entry
							// is used; a node is selected only if a property node's Tag equals
							// that property name.
							if (node.Text.Equals(Strings.Properties))
							{
								node.Expand();

								foreach (TreeNode propertyNode in node.Nodes)
								{
									bool	found	= false;

									if (propertyName.Equals(propertyNode.Tag as string))
									{
										m_primitivesTreeView.SelectedNode	= propertyNode;
										propertyNode.EnsureVisible();

										found	= true;

										break;
									}

									if (found)
									{
										break;
									}
								}

								return;
							}
						}

						return;
					}
				}
				finally
				{
					m_primitivesTreeView.EndUpdate();
				}
			}
		}

		public bool IsPropertyVisible
		{
			get
			{
				return m_isPropertyVisible;
			}
			set
			{
				if (value == m_isPropertyVisible)
				{
					return;
				}

				// The whole tree is rebuilt, because nodes that were already expanded would
				// otherwise keep the old setting.
				Unadvise(false);

				m_isPropertyVisible	= value;

				Advise();
			}
		}

		#endregion Public Properties

		#region Public Methods
		#endregion Public Methods

		#region Protected Methods

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_toolBarX.Dispose();

				// With true, the tags drop their NameChanged handlers and the scheme and host
				// subscriptions are removed, but the tree's nodes are not cleared.
				Unadvise(true);

				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion Protected Methods

		#region Private Methods

		private void PrimitivesTree_Load(object sender, System.EventArgs e)
		{

		}

		private void m_trackSelectionToolButtonX_Activate(object sender, System.EventArgs e)
		{
			// While the button is checked, a tree selection also selects the primitive in the
			// host.
			m_trackSelectionToolButtonX.Checked	= !m_trackSelectionToolButtonX.Checked;
		}

		private void Mnemoscheme_PrimitivesChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action == CollectionChangeAction.Add)
			{
				Primitive		primitive	= (Primitive)e.Element;
				TreeNode		parentNode	= (TreeNode)m_primitiveToTreeNodeMap[primitive.Parent];
				
				if (parentNode != null)
				{
					// A parent that was never expanded and has no children gets a placeholder, so
					// it becomes expandable. A parent that still holds only its placeholder is
					// left alone, since Expand will read the new primitive from Items.
					if (parentNode.IsExpanded == false && parentNode.Nodes.Count == 0)
					{
						//we add one node to allow the user to expand to see its primitives
						parentNode.Nodes.Add("__foo__");
					}
					else if (parentNode.IsExpanded == true || !HasOnlyPlaceholder(parentNode))
					{
						// The node is inserted at the primitive's index in its parent's Items, after
						// the Properties group if present, so the tree order matches the scheme order.
						int	index	= primitive.Parent.Items.IndexOf(primitive);

						// For example, Items index 2 with the Properties group at Nodes[0] gives
						// insert position 3; an index of -1 makes AddPrimitive append the node.
						if (index != -1 && parentNode.Nodes.Count > 0 && parentNode.Nodes[0].Tag == null)
						{
							index++;
						}

						AddPrimitive(primitive, parentNode, index);
					}
				}
			}
			else if (e.Action == CollectionChangeAction.Remove)
			{
				TreeNode		treeNode	= (TreeNode)m_primitiveToTreeNodeMap[e.Element];

				if (treeNode != null)
				{
					// Unsubscribes name handlers and drops the subtree's map entries before the
					// node leaves the tree.
					DisposeRecursive(treeNode);
					treeNode.Remove();
				}
			}
		}

		private void PrimitivesTreeView_BeforeExpand(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
		{
			// Every expansion goes through Expand, which builds the children only the first time.
			Expand(e.Node);
		}

		private void PrimitivesTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (m_isSeletedInMnemoscheme)
			{
				return;
			}
			
			if (m_mnemoscheme == null)
			{
				return;
			}

			// The handler does nothing at all, not even document activation, without a scheme, a
			// HostOnControlDesign host and design mode.
			HostOnControlDesign	host	= m_mnemoscheme.Host as HostOnControlDesign;

			if (host == null)
			{
				return;
			}

			if (!host.DesignMode)
			{
				return;
			}
			
			if (m_trackSelectionToolButtonX.Checked == true)
			{
				TreeNode		selectedNode	= m_primitivesTreeView.SelectedNode;
				Primitive	primitive		= null;

				// Walks up to the first node that has a TreeNodeTag: a Properties group resolves
				// to its parent's primitive, and a property leaf resolves to its grandparent's.
				while (selectedNode != null && primitive == null)
				{
					TreeNodeTag tag	= selectedNode.Tag as TreeNodeTag;
					
					if (tag != null)
					{
						primitive	= tag.Primitive;
					}

					selectedNode	= selectedNode.Parent;
				}

				host.Select(primitive, SelectModes.New, true);
			}

			Ralvatix.InterfaceProvider.Shell.Instance.ActiveteDocument();
	  	}

		private void Selection_SelectionChanged(object sender, System.EventArgs e)
		{
			// Advise attaches this handler only when Host is a HostOnControlDesign, which the cast
			// below relies on.
			if (m_mnemoscheme.Host == null)
			{
				return;
			}

			Primitive	selectedPrimitive	= ((HostOnControlDesign)m_mnemoscheme.Host).SubSelected;

			if (selectedPrimitive == null)
			{
				return;
			}

			m_isSeletedInMnemoscheme	= true;

			m_primitivesTreeView.BeginUpdate();

			try
			{
				//expand nodes recursively
				Primitive	primitive	= selectedPrimitive.Parent;
				// The path holds only the ancestors, root first, so each node is loaded before its
				// child is looked up. The selected primitive's own node is selected but not
				// expanded.
				ArrayList	primitivePath	= new ArrayList(5);

				while (primitive != null)
				{
					primitivePath.Insert(0, primitive);

					primitive	= primitive.Parent;
				}

				foreach (Primitive pathPrimitive in primitivePath)
				{
					TreeNode	treeNode	= (TreeNode)m_primitiveToTreeNodeMap[pathPrimitive];

					if (treeNode != null)
					{
						treeNode.Expand();
					}
				}

				TreeNode	selectedTreeNode	= (TreeNode)m_primitiveToTreeNodeMap[selectedPrimitive];

				if (selectedTreeNode != null)
				{
					m_primitivesTreeView.SelectedNode	= selectedTreeNode;
				}
			}
			finally
			{
				m_primitivesTreeView.EndUpdate();

				// Cleared in finally, so a failure while expanding cannot leave later tree
				// selections ignored.
				m_isSeletedInMnemoscheme	= false;
			}

			Ralvatix.InterfaceProvider.Shell.Instance.ActiveteDocument();
		}

		#region Toolbar event handlers

		#endregion Toolbar event handlers
		
		#region Drag and Drop event handlers

		private void PrimitivesTreeView_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			IDataObject		dataObject	= new DataObject();

			// SetData without a format stores the bag under its own type. Only property leaf nodes
			// fill the bag, so dragging any other node starts no drag.
			dataObject.SetData(UpdatePrimitivePropertyBag(e.Item as TreeNode));

			if (m_primitivePropertyBag.Count > 0)
			{
				DoDragDrop(dataObject, DragDropEffects.Copy);
			}
		}

		#endregion Drag and Drop event handlers

		private void Advise()
		{
			if (m_mnemoscheme == null)
			{
				return;
			}

			// Creates only the root node, which gets a placeholder if the scheme has items or
			// properties.
			AddPrimitive(m_mnemoscheme, null, -1);

			m_mnemoscheme.PrimitivesChanged	+= new System.ComponentModel.CollectionChangeEventHandler(Mnemoscheme_PrimitivesChanged);

			if (m_mnemoscheme.Host != null)
			{
				HostOnControlDesign	host	= m_mnemoscheme.Host as HostOnControlDesign;

				if (host != null)
				{
					host.Selection.SelectionChanged	+= new System.EventHandler(Selection_SelectionChanged);
				}
			}
		}

		private void Unadvise(bool disposing)
		{
			if (m_mnemoscheme == null)
			{
				return;
			}

			// The tags are disposed without touching the map, which is cleared as a whole right
			// after.
			foreach (TreeNode node in m_primitivesTreeView.Nodes)
			{
				DisposeRecursive(node, false);
			}

			m_primitiveToTreeNodeMap.Clear();

			if (!disposing)
			{
				m_primitivesTreeView.Nodes.Clear();
			}

			// A new delegate with the same target and method is equal to the one Advise added, so
			// this detaches it.
			m_mnemoscheme.PrimitivesChanged	-= new System.ComponentModel.CollectionChangeEventHandler(Mnemoscheme_PrimitivesChanged);

			if (m_mnemoscheme.Host != null)
			{
				HostOnControlDesign	host	= m_mnemoscheme.Host as HostOnControlDesign;

				if (host != null)
				{
					host.Selection.SelectionChanged	-= new System.EventHandler(Selection_SelectionChanged);
				}
			}
		}
       
		private void AddPrimitive(Primitive primitive, TreeNode parentNode, int index)
		{
			TreeNode		node;

			if (parentNode != null)
			{
				node		= new TreeNode(primitive.Name);
			}
			else
			{
				node		= new TreeNode(this.PresentationName);
			}
			
			// The tag subscribes to the primitive's NameChanged event, so DisposeRecursive must
			// dispose it when the node goes away.
			node.Tag		= new TreeNodeTag(node, primitive);

			int				iconIndex	= 0;

			// For example, the first primitive of a type that has an icon appends it at, say,
			// index 5 and caches 5 for that type. A type with no icon stays at 0 and is looked up
			// again each time.
			if (m_iconIndexToPrimitiveTypeMap.Contains(primitive.GetType()))
			{
				iconIndex	= (int)m_iconIndexToPrimitiveTypeMap[primitive.GetType()];
			}

			if (iconIndex == 0 && primitive.Icon != null)
			{
				m_imageList.Images.Add(primitive.Icon);

				iconIndex							= m_imageList.Images.Count - 1;

				m_iconIndexToPrimitiveTypeMap[primitive.GetType()]	= iconIndex;
			}

			node.ImageIndex			= iconIndex;
			node.SelectedImageIndex	= iconIndex;

			// The placeholder is added for items or any properties even when IsPropertyVisible is
			// false, so such a node can expand to no children.
			if ((primitive.Items != null && primitive.Items.Count != 0) || TypeDescriptor.GetProperties(primitive).Count != 0)
			{
				node.Nodes.Add("__foo__");
			}

			if (parentNode != null)
			{
				if (index == -1)
				{
					parentNode.Nodes.Add(node);
				}
				else
				{
					parentNode.Nodes.Insert(index, node);
				}
			}
			else
			{
				if (index == -1)
				{
					m_primitivesTreeView.Nodes.Add(node);
				}
				else
				{
					m_primitivesTreeView.Nodes.Insert(index, node);
				}
			}

			// Overwrites any earlier node recorded for the same primitive.
			m_primitiveToTreeNodeMap[primitive]	= node;
		}

		private static bool HasOnlyPlaceholder(TreeNode treeNode)
		{
			// Both tests matter: a Properties group that is the sole child also has a null Tag and
			// differs only by its text, and a primitive named "__foo__" has a TreeNodeTag.
			return treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Tag == null && treeNode.Nodes[0].Text == "__foo__";
		}

		private void Expand(TreeNode treeNode)
		{
			// A single child with a null Tag and the "__foo__" text is the placeholder, which means
			// the children have not been loaded yet. Once it is replaced, later expansions skip this
			// block, so children are built only once per node.
			if (HasOnlyPlaceholder(treeNode))
			{
				treeNode.Nodes.Clear();

				// A non-null Tag marks a primitive node; a null Tag here is a Properties group,
				// whose parent holds the primitive.
				if (treeNode.Tag != null)
				{
					Primitive	primitive	= ((TreeNodeTag)treeNode.Tag).Primitive;
					
					if (primitive != null)
					{
						// The scheme root never gets a Properties group.
						if (IsPropertyVisible && TypeDescriptor.GetProperties(primitive).Count != 0 && !(primitive is Mnemoscheme))
						{
							TreeNode	propertiesTreeNode	= new TreeNode(Strings.Properties);

							propertiesTreeNode.Tag				= null;
							propertiesTreeNode.ImageIndex		= 1;
							propertiesTreeNode.SelectedImageIndex	= 1;

							// The group starts with its own placeholder, so its property nodes are
							// built when it is first expanded.
							propertiesTreeNode.Nodes.Add("__foo__");

							treeNode.Nodes.Add(propertiesTreeNode);
						}

						if (primitive.Items != null)
						{
							foreach (Primitive p in primitive.Items)
							{
								AddPrimitive(p, treeNode, -1);
							}
						}
					}
				}
				else if (IsPropertyVisible && treeNode.Parent != null)
				{
					Primitive	primitive	= ((TreeNodeTag)treeNode.Parent.Tag).Primitive;

					if (primitive != null)
					{
						PropertyDescriptorCollection	properties	= TypeDescriptor.GetProperties(primitive);

						foreach (PropertyDescriptor propertyDescriptor in properties)
						{
							if (propertyDescriptor.IsBrowsable)
							{
								string	text	= propertyDescriptor.DisplayName;
 
								// If several DisplayNameAttribute entries exist, the last one in
								// the collection wins over DisplayName.
								foreach (Attribute a in propertyDescriptor.Attributes)
								{
									if (a is DisplayNameAttribute)
									{
										text	= (a as DisplayNameAttribute).DisplayName;
									}
								}

								// For DisplayName "Fill color" and Name "FillColor" the text is
								// "Fill color (FillColor)"; Tag keeps the bare Name, which
								// UpdatePrimitivePropertyBag and the PrimitivePropertyBag setter
								// match on.
								TreeNode	propertyTreeNode	= new TreeNode(text + " (" + propertyDescriptor.Name + ")");

								propertyTreeNode.Tag				= propertyDescriptor.Name;
								propertyTreeNode.ImageIndex			= 1;
								propertyTreeNode.SelectedImageIndex	= 1;

								treeNode.Nodes.Add(propertyTreeNode);
							}
						}
					}
				}
			}
		}

		private void DisposeRecursive(TreeNode node)
		{
			DisposeRecursive(node, true);
		}
       
		private void DisposeRecursive(TreeNode node, bool isRemoveFromMap)
		{
			// Properties groups and property nodes have no TreeNodeTag, so only their children are
			// visited.
			TreeNodeTag		tag	= node.Tag as TreeNodeTag;

			if (tag != null)
			{
				if (isRemoveFromMap)
				{
					if (node.Parent != null)
					{
						TreeNodeTag		parentTag	= node.Parent.Tag as TreeNodeTag;

						if (parentTag != null)
						{
							//we need to check that this primitive was added to this node (and not one of its child nodes)
							//if it is not like this leave it
							if (parentTag.Primitive == tag.Primitive.Parent)
							{
								// remove first item from map
								m_primitiveToTreeNodeMap.Remove(tag.Primitive);
							}
						}
					}
					else
					{
						// remove first item from map
						m_primitiveToTreeNodeMap.Remove(tag.Primitive);
					}
				}

				// NameChanged is unsubscribed whether or not the map entry was removed.
				tag.Dispose();
			}

			foreach (TreeNode childNode in node.Nodes)
			{
				DisposeRecursive(childNode, isRemoveFromMap);
			}
		}
       
		private PrimitivePropertyBag UpdatePrimitivePropertyBag(TreeNode selectedNode)
		{
			// Clears the shared bag first, so a caller still holding it from an earlier call sees
			// it change.
			m_primitivePropertyBag.Clear();

			if (selectedNode == null)
			{
				return m_primitivePropertyBag;
			}

			// Only property leaf nodes have a string Tag, so every other node returns the empty
			// bag here.
			if (!(selectedNode.Tag is string))
			{
				return m_primitivePropertyBag;
			}

			if (selectedNode.Tag is TreeNodeTag && ((TreeNodeTag)selectedNode.Tag).Primitive != null)
			{
				return m_primitivePropertyBag;
			}

			if (selectedNode.Parent != null && selectedNode.Parent.Tag is TreeNodeTag && ((TreeNodeTag)selectedNode.Parent.Tag).Primitive != null)
			{
				return m_primitivePropertyBag;
			}

			if (selectedNode.Parent == null || selectedNode.Parent == null || 
				!(selectedNode.Parent.Parent.Tag is TreeNodeTag) || 
				((TreeNodeTag)selectedNode.Parent.Parent.Tag).Primitive == null)
			{
				return m_primitivePropertyBag;
			}
			
			// A property node's grandparent is the primitive node that owns its Properties group;
			// that primitive and the property name form the bag's only entry.
			m_primitivePropertyBag.Add(
					((TreeNodeTag)selectedNode.Parent.Parent.Tag).Primitive,
					(string)selectedNode.Tag
					);

			return m_primitivePropertyBag;
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PrimitivesTree));
			this.m_toolBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this._toolBarX = new TD.SandBar.ToolBar();
			this.m_trackSelectionToolButtonX = new TD.SandBar.ButtonItem();
			this.m_primitivesTreeView = new System.Windows.Forms.TreeView();

			this.SuspendLayout();
			// 
			// m_toolBarImageList
			// 
			this.m_toolBarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.m_toolBarImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("m_toolBarImageList.ImageSize")));
			this.m_toolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_imageList
			// 
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.m_imageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("m_imageList.ImageSize")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _toolBarX
			// 
			this._toolBarX.AccessibleDescription = resources.GetString("_toolBarX.AccessibleDescription");
			this._toolBarX.AccessibleName = resources.GetString("_toolBarX.AccessibleName");
			this._toolBarX.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("_toolBarX.Anchor")));
			this._toolBarX.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_toolBarX.BackgroundImage")));
			this._toolBarX.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("_toolBarX.Dock")));
			this._toolBarX.Enabled = ((bool)(resources.GetObject("_toolBarX.Enabled")));
			this._toolBarX.Font = ((System.Drawing.Font)(resources.GetObject("_toolBarX.Font")));
			this._toolBarX.Guid = new System.Guid("3a282605-39d5-4928-86d6-3c9716d70930");
			this._toolBarX.ImageList = this.m_toolBarImageList;
			this._toolBarX.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("_toolBarX.ImeMode")));
			this._toolBarX.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
																			   this.m_trackSelectionToolButtonX});
			this._toolBarX.Location = ((System.Drawing.Point)(resources.GetObject("_toolBarX.Location")));
			this._toolBarX.Name = "_toolBarX";
			this._toolBarX.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("_toolBarX.RightToLeft")));
			this._toolBarX.Size = ((System.Drawing.Size)(resources.GetObject("_toolBarX.Size")));
			this._toolBarX.TabIndex = ((int)(resources.GetObject("_toolBarX.TabIndex")));
			this._toolBarX.Text = resources.GetString("_toolBarX.Text");
			this._toolBarX.Visible = ((bool)(resources.GetObject("_toolBarX.Visible")));
			// 
			// m_trackSelectionToolButtonX
			// 
			this.m_trackSelectionToolButtonX.Text = resources.GetString("m_trackSelectionToolButtonX.Text");
			this.m_trackSelectionToolButtonX.ToolTipText = resources.GetString("m_trackSelectionToolButtonX.ToolTipText");
			this.m_trackSelectionToolButtonX.Activate += new System.EventHandler(this.m_trackSelectionToolButtonX_Activate);
			// 
			// m_primitivesTreeView
			// 
			this.m_primitivesTreeView.AccessibleDescription = resources.GetString("m_primitivesTreeView.AccessibleDescription");
			this.m_primitivesTreeView.AccessibleName = resources.GetString("m_primitivesTreeView.AccessibleName");
			this.m_primitivesTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_primitivesTreeView.Anchor")));
			this.m_primitivesTreeView.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_primitivesTreeView.BackgroundImage")));
			this.m_primitivesTreeView.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_primitivesTreeView.Dock")));
			this.m_primitivesTreeView.Enabled = ((bool)(resources.GetObject("m_primitivesTreeView.Enabled")));
			this.m_primitivesTreeView.Font = ((System.Drawing.Font)(resources.GetObject("m_primitivesTreeView.Font")));
			this.m_primitivesTreeView.HideSelection = false;
			this.m_primitivesTreeView.ImageIndex = ((int)(resources.GetObject("m_primitivesTreeView.ImageIndex")));
			this.m_primitivesTreeView.ImageList = this.m_imageList;
			this.m_primitivesTreeView.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_primitivesTreeView.ImeMode")));
			this.m_primitivesTreeView.Indent = ((int)(resources.GetObject("m_primitivesTreeView.Indent")));
			this.m_primitivesTreeView.ItemHeight = ((int)(resources.GetObject("m_primitivesTreeView.ItemHeight")));
			this.m_primitivesTreeView.Location = ((System.Drawing.Point)(resources.GetObject("m_primitivesTreeView.Location")));
			this.m_primitivesTreeView.Name = "m_primitivesTreeView";
			this.m_primitivesTreeView.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_primitivesTreeView.RightToLeft")));
			this.m_primitivesTreeView.SelectedImageIndex = ((int)(resources.GetObject("m_primitivesTreeView.SelectedImageIndex")));
			this.m_primitivesTreeView.Size = ((System.Drawing.Size)(resources.GetObject("m_primitivesTreeView.Size")));
			this.m_primitivesTreeView.TabIndex = ((int)(resources.GetObject("m_primitivesTreeView.TabIndex")));
			this.m_primitivesTreeView.Text = resources.GetString("m_primitivesTreeView.Text");
			this.m_primitivesTreeView.Visible = ((bool)(resources.GetObject("m_primitivesTreeView.Visible")));
			this.m_primitivesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.PrimitivesTreeView_AfterSelect);
			this.m_primitivesTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.PrimitivesTreeView_BeforeExpand);
			this.m_primitivesTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.PrimitivesTreeView_ItemDrag);
			// 
			// PrimitivesTree
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.m_primitivesTreeView);
			this.Controls.Add(this._toolBarX);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "PrimitivesTree";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Load += new System.EventHandler(this.PrimitivesTree_Load);
			this.ResumeLayout(false);

		}
		#endregion Private Methods

		#region Properties

		/// <summary>
		/// Exposes the inner tree view itself, not a copy.
		/// </summary>
		public System.Windows.Forms.TreeView TreeView
		{
			get	{	return m_primitivesTreeView;	}
		}

		#endregion Properties

		#region Classes
		/// <summary>
		/// Summary description for TreeNodeTag.
		/// </summary>
		private class TreeNodeTag : IDisposable
		{
			private TreeNode m_node;
			private Primitive m_primitive;

			/// <summary>
			/// Keeps the node's text equal to the primitive's Name from construction until Dispose.
			/// </summary>
			public TreeNodeTag(TreeNode node, Primitive primitive)
			{
				m_node		= node;
				m_primitive	= primitive;

				m_primitive.NameChanged	+= new System.EventHandler(Primitive_NameChanged);
			}

			#region Properties

			public Primitive Primitive
			{
				get {	return m_primitive;	}
			}

			public TreeNode TreeNode
			{
				get {	return m_node;	}
			}

			#endregion Properties

			#region IDisposable Members

			public void Dispose()
			{
				// Must be called before the node is dropped, or the primitive keeps calling back
				// into this tag.
				m_primitive.NameChanged	-= new System.EventHandler(Primitive_NameChanged);
			}

			#endregion

			#region Events' handlers
			
			private void Primitive_NameChanged(object sender, System.EventArgs e)
			{
				m_node.Text	= m_primitive.Name;
			}

			#endregion Events' handlers
		}
		#endregion Classes
	}
}
