/*
 * A user control for picking a template from a category tree and an item list, then naming the new
 * object. Callers register entries through AddTreeNodeObject. The slash-separated path builds
 * folder nodes on the left, and each folder node's Tag holds an ArrayList of ListViewItems that
 * UpdateSmartSelectionListView copies into the right-hand list when that folder is shown. Choosing
 * a list item sets SelectedNewObject, which runs UpdateControls to fill in the description and,
 * unless the user has typed a name, a default name. Each text change of the name box is checked
 * with PathUtilities.IsValidNameForOpcPathPart, and the result is kept in IsValidNewObjectName.
 * The help topic follows the chosen item and opens from the list's context menu.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Controls;

namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// Элемент управления предоставляет возможность задать имя нового объекта
	/// и выбрать тип нового объекта из появляющегося списка.
	/// </summary>
	public class NewObjectControl: UserControl, IHelpAvailable
	{
		#region Private data
		private Label descriptionLabel;
		private Label nameLabel;
		private TextBox nameTextBox;
		private TreeView treeView;
		private SmartSelectionListView _smartSelectionListView;
		private Splitter verticalSplitter;
		private Panel rightPanel;
		private Panel leftPanel;
		private Panel bottomPanel;
		private Label categoryLabel;
		private Label templateLabel;
		private ImageList treeImageList;
		private ImageList listImageList;
		private ErrorProvider m_errorProvider;
		private System.ComponentModel.IContainer components;
		private ContextMenuStrip contextMenuStrip;
		private ToolStripMenuItem helpToolStripMenuItem;
		private string _helpTopic;
		private INamedItemCollection _collectionToProbeName;
		/// <summary>
		/// Compared by reference in the setter, so assigning the same instance again raises no
		/// event.
		/// </summary>
		private AbstractNodeInfo _selectedNewObject;
		#endregion
		#region Public methods
		public NewObjectControl()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so it replaces the resource-supplied alignment for
			// the name box's error icon.
			m_errorProvider.SetIconAlignment(nameTextBox, ErrorIconAlignment.TopLeft);
		}
		#endregion
		#region Protected methods
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Clear empties the tree, the list and its image list before the components
				// container disposes the image lists.
				Clear();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Public properties
		public string HelpTopic
		{
			get
			{
				return _helpTopic;
			}
			set
			{
				_helpTopic = value;
			}
		}
		/// <summary>
		/// Описание выбранного объекта.
		/// </summary>
		public AbstractNodeInfo SelectedNewObject
		{
			get
			{
				return _selectedNewObject;
			}
			set
			{
				// Assigning the current value returns early, so UpdateControls and
				// SelectedNewObjectChanged run only on a real change.
				if(_selectedNewObject == value)
				{
					return;
				}
				_selectedNewObject = value;
				OnSelectedNewObjectChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Имя, которое будет присвоено создаваемому объекту.
		/// </summary>
		public string NewObjectName
		{
			get
			{
				return nameTextBox.Text;
			}
			set
			{
				nameTextBox.Text = value;
			}
		}
		/// <summary>
		/// Описание выбранного объекта, которое выводится пользователю.
		/// </summary>
		public string NewObjectDescription
		{
			get
			{
				return descriptionLabel.Text;
			}
			set
			{
				descriptionLabel.Text = value;
			}
		}
		/// <summary>
		/// Логическое значение, показывающее, является ли введенное имя объекта корректным.
		/// </summary>
		public bool IsValidNewObjectName
		{
			// Set only by SetError, so it stays false until the name box's text first changes.
			get;
			private set;
		}
		/// <summary>
		/// Логическое значение, показывающее, следует ли переопределять введенное имя.
		/// </summary>
		public bool IsIgnoreTextChanged
		{
			// While true, UpdateControls leaves the typed name alone; key presses set it, and
			// UpdateControls resets it once the box is empty.
			get;
			set;
		}
		/// <summary>
		/// Логическое значение, определяющее доступность поля для ввода имени нового
		/// объекта.
		/// </summary>
		public bool EnabledName
		{
			get
			{
				return nameTextBox.Enabled;
			}
			set
			{
				nameTextBox.Enabled = value;
			}
		}
		/// <summary>
		/// Коллекция, используемая для уникальности имени объекта.
		/// </summary>
		public INamedItemCollection CollectionToProbeName
		{
			get
			{
				return _collectionToProbeName;
			}
			set
			{
				_collectionToProbeName = value;
			}
		}
		protected SmartSelectionListView SmartSelectionListView
		{
			get
			{
				return _smartSelectionListView;
			}
		}
		protected TextBox NameTextBox
		{
			get
			{
				return nameTextBox;
			}
		}
		#endregion
		#region Public events
		/// <summary>
		/// Событие происходит при измении выбранного объекта.
		/// </summary>
		public event EventHandler SelectedNewObjectChanged;
		/// <summary>
		/// Controls are refreshed before subscribers run, so handlers already see the new
		/// description and name.
		/// </summary>
		protected virtual void OnSelectedNewObjectChanged(EventArgs e)
		{
			UpdateControls();
			if(SelectedNewObjectChanged != null)
			{
				SelectedNewObjectChanged(this, e);
			}
		}
		/// <summary>
		/// Событие возникает при изменении имени нового объекта.
		/// </summary>
		public event EventHandler NewObjectNameChanged
		{
			// Forwards to the text box's TextChanged, so it also fires when UpdateControls writes
			// a default name, not only when the user types.
			add
			{
				nameTextBox.TextChanged += value;
			}
			remove
			{
				nameTextBox.TextChanged -= value;
			}
		}
		/// <summary>
		/// Hides the control's own DoubleClick; subscribers get double-clicks on the list only.
		/// </summary>
		public new event EventHandler DoubleClick
		{
			add
			{
				_smartSelectionListView.DoubleClick += value;
			}
			remove
			{
				_smartSelectionListView.DoubleClick -= value;
			}
		}
		#endregion
		#region Private methods
		private void OnLoad(object sender, EventArgs e)
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			// Icon order fixes the tree image indices: index 0 is the closed folder (ImageIndex)
			// and index 1 the open one (SelectedImageIndex) that every new category node uses, so
			// these two must be added first and in this order.
			// The image list keeps copies, so the icons and their streams are released here.
			using(Stream folder = assembly.GetManifestResourceStream("Ralvatix.Tools.Resources.Icons.Folder.ico"))
			using(Stream openFolder = assembly.GetManifestResourceStream("Ralvatix.Tools.Resources.Icons.OpenFolder.ico"))
			using(Icon folderIcon = new Icon(folder))
			using(Icon openFolderIcon = new Icon(openFolder))
			{
				treeImageList.Images.Add(folderIcon);
				treeImageList.Images.Add(openFolderIcon);
			}
			int width = treeView.Width;
			treeView.Width = 10;
			treeView.Width = width;
			// Runs again at load, so the description and name reflect any selection
			// AddTreeNodeObject made before the control was shown.
			UpdateControls();
		}
		private void OnSmartSelectionListViewSelectedIndexChanged(object sender, EventArgs e)
		{
			// With MultiSelect off at most one item is selected; a pass with none selected, as
			// when one item is deselected before another is selected, clears the chosen template.
			if(_smartSelectionListView.SelectedItems.Count == 0)
			{
				SelectedNewObject = null;
				return;
			}
			SelectedNewObject = (AbstractNodeInfo)_smartSelectionListView.SelectedItems[0].Tag;
			// The help topic follows the chosen template, replacing any value set through
			// HelpTopic until the next selection.
			_helpTopic = SelectedNewObject.HelpTopic;
		}
		private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			if(treeView.SelectedNode != null)
			{
				UpdateSmartSelectionListView(treeView.SelectedNode);
				return;
			}
			// With no folder selected the chosen template is cleared, while the list keeps its
			// items.
			SelectedNewObject = null;
		}
		private void OnTreeViewMouseDown(object sender, MouseEventArgs e)
		{
			// Any mouse button selects the node under the pointer, so a right-click picks the
			// folder too; GetNodeAt returns null over empty space.
			treeView.SelectedNode = treeView.GetNodeAt(e.X, e.Y);
		}
		private void OnNameTextBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			// KeyPress fires before the character is inserted, so TextLength is the length before
			// the key. Example: in an empty box, typing "a" sees 0 and leaves the flag false;
			// typing "b" next sees 1 and sets it.
			IsIgnoreTextChanged = nameTextBox.TextLength >= 1;
		}
		private void OnNameTextBoxTextChanged(object sender, EventArgs e)
		{
			// An empty message clears the error icon and makes SetError mark the name valid.
			SetError(PathUtilities.IsValidNameForOpcPathPart(NewObjectName) ? String.Empty : Strings.InvalidProjectLocation);
		}
		#endregion
		#region Public methods
		public void AddTreeNodeObject(String path, String description, Icon icon, Object tag, Boolean isDefault,
			string helpTopic, string defaultName)
		{
			if(path == null)
			{
				throw new ArgumentNullException("path", Strings.ArgumentNull);
			}
			if(description == null)
			{
				throw new ArgumentNullException("description", Strings.ArgumentNull);
			}
			if(icon == null)
			{
				throw new ArgumentNullException("icon", Strings.ArgumentNull);
			}
			if(tag == null)
			{
				throw new ArgumentNullException("tag", Strings.ArgumentNull);
			}
			Constraints.CheckNotNullOrEmpty("helpTopic", helpTopic);
			// Example: for "A/B/Item", "A" and "B" are reused or created as folder nodes, matched
			// by exact text at each level, and "Item" becomes a list item stored in B's ArrayList.
			// A path without a slash has no folder, so the last part throws ArgumentException.
			String[] parts = path.Split('/');
			TreeNodeCollection nodes = treeView.Nodes;
			TreeNode currentNode = null;
			for (int i = 0; i < parts.Length; ++i)
			{
				if(i == parts.Length - 1)
				{
					// The item refers to its icon by position, so the image index is the count
					// just after this add; Clear empties the list's image list together with the
					// items to keep those positions aligned.
					listImageList.Images.Add(icon);
					AbstractNodeInfo nodeInfo = new AbstractNodeInfo(path, description, icon, tag,
						isDefault, helpTopic);
					if(!string.IsNullOrEmpty(defaultName))
					{
						nodeInfo.DefaultName = defaultName;
					}
					ListViewItem item = new ListViewItem(parts[i], listImageList.Images.Count - 1)
					{
						Tag = nodeInfo
					};
					if(currentNode == null)
					{
						throw new ArgumentException(Strings.ArgumentInvalidType, "path");
					}
					((ArrayList)currentNode.Tag).Add(item);
				}
				else
				{
					int j;
					Boolean exists = false;
					// Existing folders are reused, so a folder name never appears twice at one
					// level through this method.
					for (j = 0; j < nodes.Count; ++j)
					{
						if(nodes[j].Text == parts[i])
						{
							currentNode = nodes[j];
							nodes = currentNode.Nodes;
							exists = true;
							break;
						}
					}
					if(!exists)
					{
						TreeNode newNode = new TreeNode(parts[i])
						{
							ImageIndex = 0, SelectedImageIndex = 1
						};
						nodes.Add(newNode);
						currentNode = newNode;
						// Every folder, including intermediate ones, gets its own ArrayList, so
						// any folder can hold items and selecting it never finds a null Tag.
						currentNode.Tag = new ArrayList();
						nodes = newNode.Nodes;
					}
				}
			}
			// Shows the folder that just received the item, even though the tree selection itself
			// is not changed.
			UpdateSmartSelectionListView(currentNode);
			if(isDefault)
			{
				// Selects the folder and then the item by its text; the first item with matching
				// text wins.
				SelectTreeElement(path);
			}
		}
		public void AddTreeNodeObject(AbstractNodeInfo nodeInfo)
		{
			if(nodeInfo == null)
			{
				throw new ArgumentNullException("nodeInfo", Strings.ArgumentNull);
			}
			// A null or empty DefaultName is not applied to the rebuilt node info.
			AddTreeNodeObject(nodeInfo.Path, nodeInfo.Description, nodeInfo.Icon,
				nodeInfo.Tag, nodeInfo.IsDefault, nodeInfo.HelpTopic, nodeInfo.DefaultName);
		}
		public void AddTreeNodeObject(AbstractNodeInfo[] nodeInfoItems)
		{
			// An empty array adds nothing; a null element throws from the single-item overload.
			foreach(AbstractNodeInfo nodeInfo in nodeInfoItems)
			{
				AddTreeNodeObject(nodeInfo);
			}
		}
		public void Clear()
		{
			descriptionLabel.Text = String.Empty;
			nameTextBox.Text = String.Empty;
			treeView.Nodes.Clear();
			_smartSelectionListView.Items.Clear();
			// The tree's image list keeps the two folder icons that every category node uses.
			listImageList.Images.Clear();
		}
		protected virtual void UpdateControls()
		{
			// An emptied box always re-enables automatic naming, even if the user typed earlier.
			if(nameTextBox.TextLength < 1)
			{
				IsIgnoreTextChanged = false;
			}
			if(_selectedNewObject != null)
			{
				NewObjectDescription = _selectedNewObject.Description;
				if(!IsIgnoreTextChanged)
				{
					// Without a collection the template's DefaultName is used as is; with one,
					// ArrayUtilities.CreateUniqueName builds the name from that collection and the
					// default.
					NewObjectName = _collectionToProbeName == null ?
					_selectedNewObject.DefaultName : ArrayUtilities.CreateUniqueName(
					_collectionToProbeName, _selectedNewObject.DefaultName);
				}
			}
			else
			{
				NewObjectDescription = String.Empty;
				if(!IsIgnoreTextChanged)
				{
					NewObjectName = String.Empty;
				}
			}
		}
		/// <summary>
		/// Выбирает элемент в дереве в соответствии с именованным путем.
		/// </summary>
		/// <param name="path">Именованный путь.</param>
		public bool SelectTreeElement(String path)
		{
			if(path == null)
			{
				throw new ArgumentNullException("path", Strings.ArgumentNull);
			}
			// Walks the tree as AddTreeNodeObject does, but never creates nodes. It returns false
			// when a folder on the path is missing or no item in the last folder has the final
			// part as text, and it throws for a path without a slash.
			string[] parts = path.Split('/');
			TreeNodeCollection nodes = treeView.Nodes;
			TreeNode currentNode = null;
			for(int i = 0; i < parts.Length; ++i)
			{
				if (i == parts.Length - 1)
				{
					if(currentNode == null)
					{
						throw new ArgumentException(Strings.ArgumentInvalidType, "path");
					}
					// Selecting a different folder raises AfterSelect, which reloads the list with
					// this folder's items before one of them is marked.
					if(treeView.SelectedNode != currentNode)
					{
						treeView.SelectedNode = currentNode;
					}
					foreach(ListViewItem item in ((ArrayList)currentNode.Tag))
					{
						if(item.Text == parts[i])
						{
							item.Selected = true;
							// Assigned explicitly because marking an item not shown in the list
							// raises no selection event; when the event did fire, the setter's
							// equality check makes this a no-op.
							SelectedNewObject = (AbstractNodeInfo)item.Tag;
							return true;
						}
					}
				}
				else
				{
					int node;
					Boolean exists = false;
					for (node = 0; node < nodes.Count; ++node)
					{
						if (nodes[node].Text == parts[i])
						{
							currentNode = nodes[node];
							nodes = currentNode.Nodes;
							exists = true;
							break;
						}
					}
					if(!exists)
					{
						return false;
					}
				}
			}
			return false;
		}
		#endregion
		#region Protected methods
		protected void SetError(String msg)
		{
			m_errorProvider.SetError(nameTextBox, msg);
			// The name counts as valid exactly when the message is empty according to
			// StringUtilities.IsEmpty.
			IsValidNewObjectName = StringUtilities.IsEmpty(msg);
		}
		#endregion
		#region Private methods
		private void UpdateSmartSelectionListView(TreeNode node)
		{
			if(node == null)
			{
				throw new ArgumentNullException("node", Strings.ArgumentNull);
			}
			// The ArrayList holds the same ListViewItem instances each time, so an item that still
			// reports Selected after being re-added stops the method from choosing another.
			_smartSelectionListView.Items.Clear();
			_smartSelectionListView.BeginUpdate();
			ArrayList items = (ArrayList)node.Tag;
			foreach(var item in items)
			{
				_smartSelectionListView.Items.Add((ListViewItem)item);
			}
			_smartSelectionListView.EndUpdate();
			// Preference order: an item already selected, then the first item marked IsDefault,
			// then the first item. Example: items [X, Y] with only Y default and none selected
			// gives Y.
			foreach(ListViewItem item in _smartSelectionListView.Items)
			{
				if(item.Selected)
				{
					return;
				}
			}
			if(_smartSelectionListView.Items.Count > 0)
			{
				foreach(ListViewItem item in _smartSelectionListView.Items)
				{
					AbstractNodeInfo nodeInfo = (AbstractNodeInfo)item.Tag;
					if(nodeInfo.IsDefault)
					{
						item.Selected = true;
						return;
					}
				}
			}
			// An empty folder leaves nothing selected.
			if(_smartSelectionListView.Items.Count > 0)
			{
				_smartSelectionListView.Items[0].Selected = true;
			}
		}
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewObjectControl));
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.leftPanel = new System.Windows.Forms.Panel();
			this.categoryLabel = new System.Windows.Forms.Label();
			this.treeView = new System.Windows.Forms.TreeView();
			this.treeImageList = new System.Windows.Forms.ImageList(this.components);
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.nameLabel = new System.Windows.Forms.Label();
			this.verticalSplitter = new System.Windows.Forms.Splitter();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.templateLabel = new System.Windows.Forms.Label();
			this._smartSelectionListView = new Ralvatix.Tools.Controls.SmartSelectionListView();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.listImageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.leftPanel.SuspendLayout();
			this.bottomPanel.SuspendLayout();
			this.rightPanel.SuspendLayout();
			this.contextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// leftPanel
			// 
			this.leftPanel.BackColor = System.Drawing.Color.Transparent;
			this.leftPanel.Controls.Add(this.categoryLabel);
			this.leftPanel.Controls.Add(this.treeView);
			resources.ApplyResources(this.leftPanel, "leftPanel");
			this.m_errorProvider.SetIconAlignment(this.leftPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("leftPanel.IconAlignment"))));
			this.leftPanel.Name = "leftPanel";
			// 
			// categoryLabel
			// 
			resources.ApplyResources(this.categoryLabel, "categoryLabel");
			this.categoryLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_errorProvider.SetIconAlignment(this.categoryLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("categoryLabel.IconAlignment"))));
			this.categoryLabel.Name = "categoryLabel";
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.HideSelection = false;
			this.m_errorProvider.SetIconAlignment(this.treeView, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("treeView.IconAlignment"))));
			this.treeView.ImageList = this.treeImageList;
			this.treeView.ItemHeight = 16;
			this.treeView.Name = "treeView";
			this.treeView.ShowRootLines = false;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterSelect);
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeViewMouseDown);
			// 
			// treeImageList
			// 
			this.treeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.treeImageList, "treeImageList");
			this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// descriptionLabel
			// 
			resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
			this.descriptionLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_errorProvider.SetIconAlignment(this.descriptionLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("descriptionLabel.IconAlignment"))));
			this.descriptionLabel.Name = "descriptionLabel";
			// 
			// bottomPanel
			// 
			this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.bottomPanel.Controls.Add(this.nameTextBox);
			this.bottomPanel.Controls.Add(this.nameLabel);
			this.bottomPanel.Controls.Add(this.descriptionLabel);
			resources.ApplyResources(this.bottomPanel, "bottomPanel");
			this.m_errorProvider.SetIconAlignment(this.bottomPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("bottomPanel.IconAlignment"))));
			this.bottomPanel.Name = "bottomPanel";
			// 
			// nameTextBox
			// 
			resources.ApplyResources(this.nameTextBox, "nameTextBox");
			this.m_errorProvider.SetIconAlignment(this.nameTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("nameTextBox.IconAlignment"))));
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.TextChanged += new System.EventHandler(this.OnNameTextBoxTextChanged);
			this.nameTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnNameTextBoxKeyPress);
			// 
			// nameLabel
			// 
			resources.ApplyResources(this.nameLabel, "nameLabel");
			this.nameLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_errorProvider.SetIconAlignment(this.nameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("nameLabel.IconAlignment"))));
			this.nameLabel.Name = "nameLabel";
			// 
			// verticalSplitter
			// 
			this.verticalSplitter.BackColor = System.Drawing.SystemColors.Control;
			this.m_errorProvider.SetIconAlignment(this.verticalSplitter, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("verticalSplitter.IconAlignment"))));
			resources.ApplyResources(this.verticalSplitter, "verticalSplitter");
			this.verticalSplitter.Name = "verticalSplitter";
			this.verticalSplitter.TabStop = false;
			// 
			// rightPanel
			// 
			this.rightPanel.BackColor = System.Drawing.Color.Transparent;
			this.rightPanel.Controls.Add(this.templateLabel);
			this.rightPanel.Controls.Add(this._smartSelectionListView);
			resources.ApplyResources(this.rightPanel, "rightPanel");
			this.m_errorProvider.SetIconAlignment(this.rightPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("rightPanel.IconAlignment"))));
			this.rightPanel.Name = "rightPanel";
			// 
			// templateLabel
			// 
			resources.ApplyResources(this.templateLabel, "templateLabel");
			this.templateLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_errorProvider.SetIconAlignment(this.templateLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("templateLabel.IconAlignment"))));
			this.templateLabel.Name = "templateLabel";
			// 
			// _smartSelectionListView
			// 
			this._smartSelectionListView.ContextMenuStrip = this.contextMenuStrip;
			resources.ApplyResources(this._smartSelectionListView, "_smartSelectionListView");
			this._smartSelectionListView.HideSelection = false;
			this.m_errorProvider.SetIconAlignment(this._smartSelectionListView, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_smartSelectionListView.IconAlignment"))));
			this._smartSelectionListView.LargeImageList = this.listImageList;
			this._smartSelectionListView.MultiSelect = false;
			this._smartSelectionListView.Name = "_smartSelectionListView";
			this._smartSelectionListView.UseCompatibleStateImageBehavior = false;
			this._smartSelectionListView.SelectedIndexChanged += new System.EventHandler(this.OnSmartSelectionListViewSelectedIndexChanged);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			// 
			// helpToolStripMenuItem
			// 
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
			// 
			// listImageList
			// 
			this.listImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.listImageList, "listImageList");
			this.listImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// NewObjectControl
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.rightPanel);
			this.Controls.Add(this.verticalSplitter);
			this.Controls.Add(this.leftPanel);
			this.Controls.Add(this.bottomPanel);
			this.m_errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
			this.Name = "NewObjectControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.leftPanel.ResumeLayout(false);
			this.leftPanel.PerformLayout();
			this.bottomPanel.ResumeLayout(false);
			this.bottomPanel.PerformLayout();
			this.rightPanel.ResumeLayout(false);
			this.rightPanel.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private void helpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ShowHelp();
		}

		public bool IsHelpAvailable
		{
			get
			{
				// Always reports true, even when no topic is set; ShowHelp then does nothing.
				return true;
			}
		}

		public void ShowHelp()
		{
			// The topic comes from the HelpTopic setter or from the last list selection, whichever
			// was set later.
			if(!String.IsNullOrEmpty(_helpTopic))
			{
				HelpUtilities.ShowTopic(this, _helpTopic);
			}
		}
	}
}
