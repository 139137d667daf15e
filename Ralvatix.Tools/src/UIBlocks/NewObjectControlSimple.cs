/*
 * Shows a two-pane picker for new objects: a tree of categories on the left and the objects of the
 * selected category as icons on the right. Callers register objects by slash-separated paths,
 * where every segment except the last names a tree node and the last names a list item. Each tree
 * node's Tag holds an ArrayList of ListViewItems, and each item's Tag is an AbstractNodeInfo.
 * Choosing a tree node refills the list from that ArrayList. Choosing a list item sets
 * SelectedNewObject, which updates the description label and raises SelectedNewObjectChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks
{
	public class NewObjectControlSimple : System.Windows.Forms.UserControl
	{
		#region Private members

		/// <summary>
		/// Taken from the chosen item in the list selection handler or set through HelpTopic;
		/// ShowHelp opens this topic.
		/// </summary>
		private string m_helpTopic;
		/// <summary>
		/// Backing field for SelectedNewObject; null means no object is chosen, and UpdateControls
		/// then shows placeholder text.
		/// </summary>
		private AbstractNodeInfo selectedNewObject;

		#endregion

		#region Constructor

		public NewObjectControlSimple()
		{
			InitializeComponent();
		}

        #endregion



        #region Public methods



        /// <summary>
        /// Walks the path segments, reusing a child node whose text matches and creating one
        /// otherwise, then adds the last segment as a list item under the deepest node. For
        /// example, "Docs/Text/Memo" finds or creates "Docs", then "Text" under it, and appends
        /// "Memo" to the ArrayList of "Text". A path without a slash has no parent node and throws
        /// ArgumentException.
        /// </summary>
        public void AddTreeNodeObject(string path, string description, Icon icon, object tag, bool isDefault, string helpTopic)
		{
			if (path == null)
				throw new ArgumentNullException("path", Strings.ArgumentNull);
			if (description == null)
				throw new ArgumentNullException("description", Strings.ArgumentNull);
			if (icon == null)
				throw new ArgumentNullException("icon", Strings.ArgumentNull);
			if (tag == null)
				throw new ArgumentNullException("tag", Strings.ArgumentNull);
			
			// Выделяем путь
			string[] segmentArray = path.Split('/');

			// Получаем родительский элемент и добавляем в него новый элемент
            TreeNodeCollection parentNodes = treeView.Nodes;
            TreeNode selectedParentNode = null;
			for (int i = 0; i < segmentArray.Length; i++)
			{
				if (i == segmentArray.Length - 1)
				{
					// достигнут конечный узел - добавляем этот элемент
					this.listImageList.Images.Add(icon);
					// The item's image index is the icon just appended, so the image list grows by
					// one for every added object.
					ListViewItem item = new ListViewItem(segmentArray[i], this.listImageList.Images.Count - 1);
					// A new AbstractNodeInfo is built from the arguments and becomes the value
					// SelectedNewObject later returns for this item.
					item.Tag = new AbstractNodeInfo(path, description, icon, tag, isDefault, helpTopic);
					if (selectedParentNode == null)
						throw new ArgumentException(Strings.ArgumentInvalidType, "path");

					((System.Collections.ArrayList)selectedParentNode.Tag).Add(item);
				}
				else
				{
					// Ищем узел с заданным именем
					bool nodeFound = false;
                    foreach (TreeNode node in parentNodes)
					{
						if (node.Text == segmentArray[i])
						{
							parentNodes = node.Nodes;
							selectedParentNode = node;
							nodeFound = true;
							break;
						}
					}
					if (! nodeFound)
					{
						// Добавляем новый узел
                        TreeNode newNode = new TreeNode(segmentArray[i]);
						// Indexes 0 and 1 are the closed and open folder icons that the Load
						// handler adds to treeImageList.
						newNode.ImageIndex = 0;
                        newNode.SelectedImageIndex = 1;
                        parentNodes.Add(newNode);
						selectedParentNode = newNode;
						// Every category node carries an ArrayList of its items; UpdateListView
						// and SelectTreeElement cast Tag back to it.
						selectedParentNode.Tag = new System.Collections.ArrayList();
						parentNodes = newNode.Nodes;
					}
				}
			}

			// Обновляем ListView
			UpdateListView(selectedParentNode);

			// Проверяем, не является ли элемент элементом по умолчанию. Если да - делаем его выделенным
			if (isDefault)
				SelectTreeElement(path);
		}

		/// <summary>
		/// Добавляет новый объект
		/// </summary>
		public void AddTreeNodeObject(AbstractNodeInfo nodeInfo)
		{
			if (nodeInfo == null)
				throw new ArgumentNullException("nodeInfo", Strings.ArgumentNull);

			// Only the fields are passed on, so the control stores a new AbstractNodeInfo built
			// from them rather than nodeInfo itself.
			AddTreeNodeObject(nodeInfo.Path, nodeInfo.Description, nodeInfo.Icon, nodeInfo.Tag, nodeInfo.IsDefault, nodeInfo.HelpTopic);
		}

		public void AddTreeNodeObject(AbstractNodeInfo[] nodeInfoItems)
		{
			// Objects are added in array order, and a null element throws from the single-object
			// overload.
			foreach (AbstractNodeInfo nodeInfo in nodeInfoItems)
				AddTreeNodeObject(nodeInfo);
		}

        /// <summary>
        /// Replaces the list contents with the node's items, then makes sure one is selected: an
        /// existing selection is kept, otherwise the first default item is chosen, otherwise the
        /// first item. A node whose Tag is not an ArrayList fails at the cast.
        /// </summary>
        private void UpdateListView(TreeNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node", Strings.ArgumentNull);

            listView.Items.Clear();
            // Redraw is suspended while the items are added and resumed by EndUpdate.
            listView.BeginUpdate();
            System.Collections.ArrayList list = (System.Collections.ArrayList)node.Tag;
            foreach (object item in list)
                listView.Items.Add((ListViewItem)item);
            listView.EndUpdate();

            // Если в списке уже имеется выделенный элемент - ничего не делаем
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Selected)
                    return;
            }

            // Если в списке имеется элемент по умолчанию - выделяем его
            if (listView.Items.Count > 0)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    if (((AbstractNodeInfo)item.Tag).IsDefault)
                    {
                        // Selecting an item raises the list's SelectedIndexChanged, which updates
                        // SelectedNewObject.
                        item.Selected = true;
                        return;
                    }
                }
            }

            // Выделяем первый элемент
            if (listView.Items.Count > 0)
                listView.Items[0].Selected = true;
        }

        /// <summary>
        /// Выделяет элемент с заданным путём
        /// </summary>
        public bool SelectTreeElement(string path)
        {
            // Follows the path through existing nodes only, never creating any, selects the
            // deepest category node, and then selects the item named by the last segment. Returns
            // false when a category or the item is missing; a path without a slash throws
            // ArgumentException.
            if (path == null)
                throw new ArgumentNullException("path", Strings.ArgumentNull);

            // Выделяем путь
            string[] segmentArray = path.Split('/');

            // Получаем родительский элемент и выделяем конечный элемент в нём
            TreeNodeCollection parentNodes = treeView.Nodes;
            TreeNode selectedParentNode = null;
            for (int i = 0; i < segmentArray.Length; i++)
            {
                if (i == segmentArray.Length - 1)
                {
                    // достигнут конечный узел - выделяем его
                    if (selectedParentNode == null)
                        throw new ArgumentException(Strings.ArgumentInvalidType, "path");
                    // Assigning SelectedNode raises AfterSelect, which refills the list; the check
                    // skips that refill when the node is already selected.
                    if (treeView.SelectedNode != selectedParentNode)
                        treeView.SelectedNode = selectedParentNode;

                    foreach (ListViewItem item in (System.Collections.ArrayList)selectedParentNode.Tag)
                    {
                        if (item.Text == segmentArray[i])
                        {
                            item.Selected = true;
                            // SelectedNewObject is also set directly, so listeners are notified
                            // with this item and the label shows its description.
                            SelectedNewObject = (AbstractNodeInfo)item.Tag;
                            return true;
                        }
                    }
                }
                else
                {
                    // Ищем узел с заданным именем
                    bool nodeFound = false;
                    foreach (TreeNode node in parentNodes)
                    {
                        if (node.Text == segmentArray[i])
                        {
                            parentNodes = node.Nodes;
                            selectedParentNode = node;
                            nodeFound = true;
                            break;
                        }
                    }
                    if (!nodeFound)
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Обновляет свойства элементов управления
        /// </summary>
        private void UpdateControls()
        {
            if (selectedNewObject != null)
                this.descriptionLabel.Text = selectedNewObject.Description;
            else
                this.descriptionLabel.Text = Strings.NoSelectedElement;
        }

        /// <summary>
        /// Сбрасывает состояние компонента
        /// </summary>
        public void Clear()
        {
            // Empties the tree, the list and the list icons; SelectedNewObject and the help topic
            // keep their values.
            this.descriptionLabel.Text = string.Empty;
            this.treeView.Nodes.Clear();
            this.listView.Items.Clear();
            this.listImageList.Images.Clear();
        }

        #endregion



        #region Public events

        /// <summary>
        /// Событие OnSelectedNewObjectChanged.
        /// </summary>
        public event EventHandler SelectedNewObjectChanged;

		/// <summary>
		/// Событие двойного щелчка по списку объектов.
		/// </summary>
		public event EventHandler DoubleClick
		{
			// The handler is attached to the inner list view, so it fires only for double clicks
			// on the list.
			add{this.listView.DoubleClick += value;}
			remove{this.listView.DoubleClick -= value;}
		}

		#endregion


		#region Protected methods

		/// <summary>
		/// Вызывает обработчиков события OnSelectedNewObjectChanged.
		/// </summary>
		/// <param name="e">Объект System.EventArgs, содержащий данные для обработчика события.</param>
		protected virtual void OnSelectedNewObjectChanged(EventArgs e)
		{
			// Обновляем свойства элементов управления
			this.UpdateControls();
			
			// Оповещаем слушателей
            if (SelectedNewObjectChanged != null)
                SelectedNewObjectChanged(this, e);
		}

		#endregion


		#region Event handlers

		private void OnNewObjectControl_Load(object sender, System.EventArgs e)
		{
			// The two folder icons take indexes 0 and 1, matching the image indexes given to new
			// tree nodes.
			this.treeImageList.Images.Add(Resources.LR.GetIcon("Folder.ico"));
			this.treeImageList.Images.Add(Resources.LR.GetIcon("OpenFolder.ico"));

			// Такой финт нужен для инициализации полосы прокрутки TreeView
			int w = this.treeView.Width;
			this.treeView.Width= 10;
			this.treeView.Width = w;

			// Sets the description label, showing the placeholder text while nothing is chosen.
			this.UpdateControls();
		}

		private void OnListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// MultiSelect is off, so at most one item can be selected; an empty selection clears
			// SelectedNewObject but keeps the last help topic.
			if (this.listView.SelectedItems.Count == 0)
			{
				SelectedNewObject = null;
				return;
			}

			this.SelectedNewObject = (AbstractNodeInfo)this.listView.SelectedItems[0].Tag;
			m_helpTopic = SelectedNewObject.HelpTopic;			
		}

		private void OnTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Если один из узлов выбран - выводим его 
			if (this.treeView.SelectedNode != null)
			{
				// Refilling the list also selects an item in it, which in turn sets
				// SelectedNewObject.
				this.UpdateListView(this.treeView.SelectedNode);
				return;
			}

			// Узлы не выбраны - сбрасываем выбранный элемент
			this.SelectedNewObject = null;			
		}

		private void OnTreeView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// выделяем элемент, который оказался под курсором
			this.treeView.SelectedNode = this.treeView.GetNodeAt(e.X, e.Y);
		}

		private void helpToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			ShowHelp();
		}

		#endregion
		
		#region Public properties

		public bool IsHelpAvailable
		{
			// Reports help as available even when no topic is set and ShowHelp would do nothing.
			get { return true; }
		}

		public void ShowHelp()
		{
			// Without a topic the call does nothing.
			if (!String.IsNullOrEmpty(m_helpTopic))
				HelpUtilities.ShowTopic(this, m_helpTopic);
		}


		/// <summary>
		/// Получает и устанавливает выбранный новый объект
		/// </summary>
		public AbstractNodeInfo SelectedNewObject
		{
			get { return this.selectedNewObject; }
			set
			{
				// No equality check: each assignment, even of the same object or of null, updates
				// the label and raises SelectedNewObjectChanged.
				this.selectedNewObject = value;

				// Оповещаем слушателей
				OnSelectedNewObjectChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Возвращает имя нового объекта
		/// </summary>
		public string NewObjectName
		{
			get
			{
				// Callers get an empty string instead of null when nothing is chosen.
				if (this.selectedNewObject == null)
					return string.Empty;

				return this.selectedNewObject.DefaultName;
			}
		}

		/// <summary>
		/// Получает и задает топик справки
		/// </summary>
		public string HelpTopic
		{
			get { return this.m_helpTopic; }
			set { this.m_helpTopic = value; }
		}
        #endregion



        #region Dispose
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		


		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewObjectControlSimple));
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.leftPanel = new System.Windows.Forms.Panel();
			this.categoryLabel = new System.Windows.Forms.Label();
			this.treeView = new System.Windows.Forms.TreeView();
			this.treeImageList = new System.Windows.Forms.ImageList(this.components);
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.verticalSplitter = new System.Windows.Forms.Splitter();
			this.rightPanel = new System.Windows.Forms.Panel();
			this.templateLabel = new System.Windows.Forms.Label();
			this.listView = new System.Windows.Forms.ListView();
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
			resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
			// 
			// leftPanel
			// 
			this.leftPanel.AccessibleDescription = null;
			this.leftPanel.AccessibleName = null;
			resources.ApplyResources(this.leftPanel, "leftPanel");
			this.leftPanel.BackColor = System.Drawing.Color.Transparent;
			this.leftPanel.BackgroundImage = null;
			this.leftPanel.Controls.Add(this.categoryLabel);
			this.leftPanel.Controls.Add(this.treeView);
			this.m_errorProvider.SetError(this.leftPanel, resources.GetString("leftPanel.Error"));
			this.leftPanel.Font = null;
			this.m_errorProvider.SetIconAlignment(this.leftPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("leftPanel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.leftPanel, ((int)(resources.GetObject("leftPanel.IconPadding"))));
			this.leftPanel.Name = "leftPanel";
			// 
			// categoryLabel
			// 
			this.categoryLabel.AccessibleDescription = null;
			this.categoryLabel.AccessibleName = null;
			resources.ApplyResources(this.categoryLabel, "categoryLabel");
			this.categoryLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_errorProvider.SetError(this.categoryLabel, resources.GetString("categoryLabel.Error"));
			this.categoryLabel.Font = null;
			this.m_errorProvider.SetIconAlignment(this.categoryLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("categoryLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.categoryLabel, ((int)(resources.GetObject("categoryLabel.IconPadding"))));
			this.categoryLabel.Name = "categoryLabel";
			// 
			// treeView
			// 
			this.treeView.AccessibleDescription = null;
			this.treeView.AccessibleName = null;
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.BackgroundImage = null;
			this.m_errorProvider.SetError(this.treeView, resources.GetString("treeView.Error"));
			this.treeView.Font = null;
			this.treeView.HideSelection = false;
			this.m_errorProvider.SetIconAlignment(this.treeView, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("treeView.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.treeView, ((int)(resources.GetObject("treeView.IconPadding"))));
			this.treeView.ImageList = this.treeImageList;
			this.treeView.ItemHeight = 16;
			this.treeView.Name = "treeView";
			this.treeView.ShowRootLines = false;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeView_AfterSelect);
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeView_MouseDown);
			// 
			// treeImageList
			// 
			this.treeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.treeImageList, "treeImageList");
			this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.AccessibleDescription = null;
			this.descriptionLabel.AccessibleName = null;
			resources.ApplyResources(this.descriptionLabel, "descriptionLabel");
			this.descriptionLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_errorProvider.SetError(this.descriptionLabel, resources.GetString("descriptionLabel.Error"));
			this.descriptionLabel.Font = null;
			this.m_errorProvider.SetIconAlignment(this.descriptionLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("descriptionLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.descriptionLabel, ((int)(resources.GetObject("descriptionLabel.IconPadding"))));
			this.descriptionLabel.Name = "descriptionLabel";
			// 
			// bottomPanel
			// 
			this.bottomPanel.AccessibleDescription = null;
			this.bottomPanel.AccessibleName = null;
			resources.ApplyResources(this.bottomPanel, "bottomPanel");
			this.bottomPanel.BackColor = System.Drawing.Color.Transparent;
			this.bottomPanel.BackgroundImage = null;
			this.bottomPanel.Controls.Add(this.descriptionLabel);
			this.m_errorProvider.SetError(this.bottomPanel, resources.GetString("bottomPanel.Error"));
			this.bottomPanel.Font = null;
			this.m_errorProvider.SetIconAlignment(this.bottomPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("bottomPanel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.bottomPanel, ((int)(resources.GetObject("bottomPanel.IconPadding"))));
			this.bottomPanel.Name = "bottomPanel";
			// 
			// verticalSplitter
			// 
			this.verticalSplitter.AccessibleDescription = null;
			this.verticalSplitter.AccessibleName = null;
			resources.ApplyResources(this.verticalSplitter, "verticalSplitter");
			this.verticalSplitter.BackColor = System.Drawing.SystemColors.Control;
			this.verticalSplitter.BackgroundImage = null;
			this.m_errorProvider.SetError(this.verticalSplitter, resources.GetString("verticalSplitter.Error"));
			this.verticalSplitter.Font = null;
			this.m_errorProvider.SetIconAlignment(this.verticalSplitter, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("verticalSplitter.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.verticalSplitter, ((int)(resources.GetObject("verticalSplitter.IconPadding"))));
			this.verticalSplitter.Name = "verticalSplitter";
			this.verticalSplitter.TabStop = false;
			// 
			// rightPanel
			// 
			this.rightPanel.AccessibleDescription = null;
			this.rightPanel.AccessibleName = null;
			resources.ApplyResources(this.rightPanel, "rightPanel");
			this.rightPanel.BackColor = System.Drawing.Color.Transparent;
			this.rightPanel.BackgroundImage = null;
			this.rightPanel.Controls.Add(this.templateLabel);
			this.rightPanel.Controls.Add(this.listView);
			this.m_errorProvider.SetError(this.rightPanel, resources.GetString("rightPanel.Error"));
			this.rightPanel.Font = null;
			this.m_errorProvider.SetIconAlignment(this.rightPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("rightPanel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.rightPanel, ((int)(resources.GetObject("rightPanel.IconPadding"))));
			this.rightPanel.Name = "rightPanel";
			// 
			// templateLabel
			// 
			this.templateLabel.AccessibleDescription = null;
			this.templateLabel.AccessibleName = null;
			resources.ApplyResources(this.templateLabel, "templateLabel");
			this.templateLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_errorProvider.SetError(this.templateLabel, resources.GetString("templateLabel.Error"));
			this.templateLabel.Font = null;
			this.m_errorProvider.SetIconAlignment(this.templateLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("templateLabel.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.templateLabel, ((int)(resources.GetObject("templateLabel.IconPadding"))));
			this.templateLabel.Name = "templateLabel";
			// 
			// listView
			// 
			this.listView.AccessibleDescription = null;
			this.listView.AccessibleName = null;
			resources.ApplyResources(this.listView, "listView");
			this.listView.BackgroundImage = null;
			this.listView.ContextMenuStrip = this.contextMenuStrip;
			this.m_errorProvider.SetError(this.listView, resources.GetString("listView.Error"));
			this.listView.Font = null;
			this.listView.HideSelection = false;
			this.m_errorProvider.SetIconAlignment(this.listView, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("listView.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.listView, ((int)(resources.GetObject("listView.IconPadding"))));
			this.listView.LargeImageList = this.listImageList;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.OnListView_SelectedIndexChanged);
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.AccessibleDescription = null;
			this.contextMenuStrip.AccessibleName = null;
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			this.contextMenuStrip.BackgroundImage = null;
			this.m_errorProvider.SetError(this.contextMenuStrip, resources.GetString("contextMenuStrip.Error"));
			this.contextMenuStrip.Font = null;
			this.m_errorProvider.SetIconAlignment(this.contextMenuStrip, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("contextMenuStrip.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this.contextMenuStrip, ((int)(resources.GetObject("contextMenuStrip.IconPadding"))));
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip1";
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.AccessibleDescription = null;
			this.helpToolStripMenuItem.AccessibleName = null;
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			this.helpToolStripMenuItem.BackgroundImage = null;
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.ShortcutKeyDisplayString = null;
			this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
			// 
			// listImageList
			// 
			this.listImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("listImageList.ImageStream")));
			this.listImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.listImageList.Images.SetKeyName(0, "Help.ico");
			// 
			// NewObjectControlSimple
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.Transparent;
			this.BackgroundImage = null;
			this.Controls.Add(this.rightPanel);
			this.Controls.Add(this.verticalSplitter);
			this.Controls.Add(this.leftPanel);
			this.Controls.Add(this.bottomPanel);
			this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
			this.Font = null;
			this.m_errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
			this.m_errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
			this.Name = "NewObjectControlSimple";
			this.Load += new System.EventHandler(this.OnNewObjectControl_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.leftPanel.ResumeLayout(false);
			this.leftPanel.PerformLayout();
			this.bottomPanel.ResumeLayout(false);
			this.rightPanel.ResumeLayout(false);
			this.rightPanel.PerformLayout();
			this.contextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Controls

		private Label descriptionLabel;
		private TreeView treeView;
		private System.Windows.Forms.ListView listView;
		private Splitter verticalSplitter;
		private Panel rightPanel;
		private Panel leftPanel;
		private Panel bottomPanel;
		private Label categoryLabel;
		private Label templateLabel;
		private ImageList treeImageList;
		/// <summary>
		/// Holds one icon per added object, in order of addition; AddTreeNodeObject keeps appending
		/// to it until Clear empties it.
		/// </summary>
		private ImageList listImageList;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem helpToolStripMenuItem;
		private System.ComponentModel.IContainer components;
		#endregion
	}
}
