/*
 * Modal editor for the rows, row headers and column headers of the table held by a
 * TableCellsEditingWrapper. OnLoad builds a tree with three roots. Each root stands for one
 * collection of Cells.Table, each child node is tagged with one row or header object, and each
 * grandchild is tagged with one of its cells. Toolbar actions change the model collection and the
 * tree together, so a child node's Index stays equal to its item's position in the collection.
 * Selecting nodes shows their tagged objects in the property grid, and closing is blocked or
 * turned into a cancel while the table has no rows.
 */
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    internal sealed class TableCellsEditorForm : Form
    {
        /// <summary>
        /// Names given to the three root nodes. GetCollection and the switch over root names map
        /// them back to table collections, so they must stay distinct.
        /// </summary>
        const string RowsRootNode = "rowRoot";
        const string RowHeadersRootNode = "rowHeadersRoot";
        const string ColumnHeadersRootNode = "columnHeadersRoot";

        /// <summary>
        /// Names set on cell nodes, one for each kind of parent collection.
        /// </summary>
        const string RowsNode = "row";
        const string RowHeadersNode = "rowHeaders";
        const string ColumnHeadresNode = "columnHeaders";

        /// <summary>
        /// Tree depths: roots sit at 0, row and header nodes at CollectionLevel, and their cells at
        /// ItemLevel. Only CollectionLevel nodes can be deleted or moved.
        /// </summary>
        const int CollectionLevel = 1;
        const int ItemLevel = 2;

        private IContainer components = null;
        private TreeViewMultiSelection m_cells;
        private SplitContainer splitContainer1;
        private PropertyGrid m_properties;
        private Label label1;
        private Button m_btnCancel;
        private Button m_btnOk;
        private ToolStrip m_toolBar;
        private ToolStripButton m_tsbNew;
        private ToolStripButton m_tsbDelete;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton m_tsbUp;
        private ToolStripButton m_tspDown;

        /// <summary>
        /// The tree is built from cells in OnLoad, not here, so Cells must already be the object to
        /// edit when the form is shown.
        /// </summary>
        public TableCellsEditorForm(TableCellsEditingWrapper cells)
        {
            InitializeComponent();
            Cells = cells;
        }

        public TableCellsEditingWrapper Cells { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Формирование дерева
            m_cells.Nodes.Add(CreateColumnsHeadersNodes());
            m_cells.Nodes.Add(CreateRowsHeadersNodes());
            m_cells.Nodes.Add(CreateRowsNodes());

            // Roots are added in the order column headers, row headers, rows. AfterSelect and
            // ItemClicked are hooked only after the tree is filled and expanded.
            m_cells.ExpandAll();
            m_cells.AfterSelect += OnSelected;
            m_toolBar.ItemClicked += ToolBar_ItemClicked;
        }

        /// <summary>
        /// With no rows left, Retry keeps the form open. Otherwise the result is forced to Cancel
        /// even if OK was pressed, so the caller sees the edit as rejected.
        /// </summary>
        private void TableCellsEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Cells.Table.Rows.Count < 1)
            {
                if (MessageBox.Show(this, Strings.TableRowsRequiredMessage, Text, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning) == DialogResult.Retry)
                {
                    e.Cancel = true;
                    return;
                }
                DialogResult = DialogResult.Cancel;
            }
        }
        /// <summary>
        /// Each action works on the current selection, then UpdateToolbar works out again which
        /// buttons apply to the selection as it now stands.
        /// </summary>
        private void ToolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == m_tsbNew)
                CreateNewItem();
            else if (e.ClickedItem == m_tsbDelete)
                DeleteSelectedItems();
            else if (e.ClickedItem == m_tsbUp)
                MoveSelectedItemsUp();
            else if (e.ClickedItem == m_tspDown)
                MoveSelectedItemsDown();

            UpdateToolbar();
        }
        private void OnSelected(object sender, TreeViewEventArgs e)
        {
            // Если фокус снят - отображать пустоту
            if (m_cells.SelectedNodes.Count < 1)
            {
                m_properties.SelectedObject = null;
                return;
            }
            // Если выделены разные уровни, то показываем преобладающий
            int collectionCount = m_cells.SelectedNodes.Count(node => node.Level == CollectionLevel);
            int cellCount = m_cells.SelectedNodes.Count(node => node.Level == ItemLevel);
            // For a mixed selection only the more numerous level is shown, and ties go to cells.
            // With 2 rows and 3 cells selected, the 3 cells are shown; with 2 and 2, cells are
            // also shown. Root nodes (level 0) are never shown.
            int selectedLevel = (cellCount >= collectionCount) ? ItemLevel : CollectionLevel;
            
            m_properties.SelectedObjects = m_cells.SelectedNodes
                .Where(node => node.Tag != null && node.Level == selectedLevel)
                .Select(node => new CustomTypeDescriptorWrapper(node.Tag)).ToArray();

            UpdateToolbar();
        }

        private void m_tsbNew_MouseEnter(object sender, EventArgs e)
        {
            // Описание на подсказке по кнопке
            if (m_cells.SelectedNodes.Count < 1)
            {
                m_tsbNew.Text = string.Empty;
                return;
            }
            // Whatever the depth of the first selected node, its root decides which kind of item
            // the button text names.
            var node = GetRootNode(m_cells.SelectedNodes[0]);
            switch (node.Name)
            {
                case RowsRootNode: m_tsbNew.Text = Strings.AddRow; break;
                case RowHeadersRootNode: m_tsbNew.Text = Strings.AddRowHeader; break;
                case ColumnHeadersRootNode: m_tsbNew.Text = Strings.AddColumnHeader; break;
                default: m_tsbNew.Text = string.Empty; break;
            }
        }

        #region CRUD

        /// <summary>
        /// Appends one new item to the collection whose root contains the single selected node, at
        /// any depth. It then adds a matching node at the end of that root, so the tree index and
        /// the collection index stay equal.
        /// </summary>
        private void CreateNewItem()
        {
            // Создаём в режиме MonoSelect
            if (IsSingleSelect() == false)
                return;

            // Контекст для создания нового элемент
            var node = GetRootNode(m_cells.SelectedNodes[0]);

            if (node.Name == RowsRootNode)
            {
                // Добавление в нашу модель
                var row = new TableRow(Cells.Table);
                Cells.Table.Rows.Add(row);
                // И на визуализацию
                AddRow(node, row);
            }
            else if (node.Name == RowHeadersRootNode)
            {
                var row = new TableRowHeader(Cells.Table);
                Cells.Table.RowHeaders.Add(row);
                AddRowHeader(node, row);
            }
            else if (node.Name == ColumnHeadersRootNode)
            {
                var col = new TableColumnHeader(Cells.Table);
                Cells.Table.ColumnHeaders.Add(col);
                AddColumnHeader(node, col);
            }

            // Expands the root, so the new item and its cells are visible.
            node.ExpandAll();            
        }
        /// <summary>
        /// Only row and header nodes are deleted; cells and roots in the selection are ignored.
        /// </summary>
        private void DeleteSelectedItems()
        {
            var deleted = new List<TreeNode>();
            foreach (var node in m_cells.SelectedNodes)
            {
                if (node.Level == CollectionLevel) //В контексте коллекции + Tag (Row) => ссылка на модель
                {
                    deleted.Add(node);
                }
            }
            // Removing from the highest index down keeps the indices of the remaining nodes valid.
            // With indices 1 and 3 selected, 3 goes first, so 1 still names the same item. Each
            // node's index is taken within its own parent, which equals the item's index in that
            // parent's collection.
            foreach (var node in deleted.OrderByDescending(item => item.Index))
            {
                var collection = GetCollection(node.Parent.Name);
                collection.RemoveAt(node.Index);
                node.Remove();
            }
        }
        /// <summary>
        /// Relies on UpdateToolbar enabling Down only for a single selected row or header node that
        /// is not last. The model collection is reordered at the node's index, then the tree swaps
        /// the node with its next sibling.
        /// </summary>
        private void MoveSelectedItemsDown()
        {
            var node = m_cells.SelectedNodes[0];

            if (node.Level == CollectionLevel) //В контексте коллекции + Tag (Row) => ссылка на модель
            {
                GetCollection(node.Parent.Name).MoveUp(node.Index);
                MoveNode(node.Parent.Nodes, node.Index, false);
            }
        }
        /// <summary>
        /// Relies on UpdateToolbar enabling Up only for a single selected row or header node that
        /// is not first. The model collection is reordered at the node's index, then the tree swaps
        /// the node with its previous sibling.
        /// </summary>
        private void MoveSelectedItemsUp()
        {
            var node = m_cells.SelectedNodes[0];

            if (node.Level == CollectionLevel) //В контексте коллекции + Tag (Row) => ссылка на модель
            {
                GetCollection(node.Parent.Name).MoveDown(node.Index);
                MoveNode(node.Parent.Nodes, node.Index, true);
            }
        }
        #endregion

        /// <summary>
        /// New needs exactly one selected node at any depth. Delete allows many nodes as long as
        /// all are row or header nodes. Up and Down need one such node with a neighbour on that
        /// side. Example: the last of 3 rows (Index 2) enables Up but not Down.
        /// </summary>
        private void UpdateToolbar()
        {
            bool single_select = IsSingleSelect();

            m_tsbNew.Enabled = single_select;
            m_tsbDelete.Enabled = IsOneLevelSelected(CollectionLevel);
            m_tsbUp.Enabled = single_select && IsOneLevelSelected(CollectionLevel) && (m_cells.SelectedNodes[0].Index > 0);
            m_tspDown.Enabled = single_select && IsOneLevelSelected(CollectionLevel) && (m_cells.SelectedNodes[0].Index < m_cells.SelectedNodes[0].Parent.Nodes.Count - 1);
        }

        /// <summary>
        /// Swaps the node at index with its neighbour by moving the neighbour, so the node itself
        /// never leaves the tree. Up with index 3: the node at 2 is removed, the node at 3 shifts
        /// to 2, and the removed node is inserted at 3. Down with index 3: the node at 4 is removed
        /// and inserted at 3, which pushes the node to 4.
        /// </summary>
        private void MoveNode(TreeNodeCollection nodes, int index, bool isUp)
        {
            int indexFrom = index, indexTo = isUp ? index - 1 : index + 1;
            var item = nodes[indexTo];
            m_cells.SuspendLayout();
            nodes.RemoveAt(indexTo);
            nodes.Insert(indexFrom, item);
            m_cells.ResumeLayout();
        }
        /// <summary>
        /// Maps a root node name to its table collection. Any other name throws, so callers pass
        /// the parent name of a level-1 node.
        /// </summary>
        private TableItemCollection GetCollection(string key)
        {
            if (key == RowsRootNode) return Cells.Table.Rows;
            if (key == RowHeadersRootNode) return Cells.Table.RowHeaders;
            if (key == ColumnHeadersRootNode) return Cells.Table.ColumnHeaders;
            throw new ArgumentOutOfRangeException();
        }
        private bool IsSingleSelect()
        {
            return m_cells.SelectedNodes.Count == 1;
        }
        /// <summary>
        /// Returns false when nothing is selected; otherwise returns true only if every selected
        /// node sits at level.
        /// </summary>
        private bool IsOneLevelSelected(int level)
        {
            return (m_cells.SelectedNodes.Count > 0) && !m_cells.SelectedNodes.Any(item => item.Level != level);
        }

        #region DISPLAYING DATA
        /// <summary>
        /// Builds the Rows root with one child per row in table order, so each child's Index equals
        /// that row's position.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA2204:LiteralsShouldBeSpelledCorrectly", MessageId = "rowRoot")]
        private TreeNode CreateRowsNodes()
        {
            var root = new TreeNode(Strings.Property_Table_Rows) { Name = RowsRootNode };
            foreach (TableItem item in Cells.Table.Rows)
            {
                AddRow(root, item);
            }
            return root;
        }
        /// <summary>
        /// Builds the row headers root the same way, with child order following
        /// Cells.Table.RowHeaders.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA2204:LiteralsShouldBeSpelledCorrectly", MessageId = "rowHeadersRoot")]
        private TreeNode CreateRowsHeadersNodes()
        {
            var root = new TreeNode(Strings.Property_Table_RowsHeaders) { Name = RowHeadersRootNode };
            foreach (TableItem item in Cells.Table.RowHeaders)
            {
                AddRowHeader(root, item);
            }
            return root;
        }

        /// <summary>
        /// Builds the column headers root the same way, with child order following
        /// Cells.Table.ColumnHeaders.
        /// </summary>
        private TreeNode CreateColumnsHeadersNodes()
        {
            var root = new TreeNode(Strings.Property_Table_ColumnHeaders) { Name = ColumnHeadersRootNode };
            foreach (TableItem item in Cells.Table.ColumnHeaders)
            {
                AddColumnHeader(root, item);
            }
            return root;
        }

        /// <summary>
        /// The item node's Tag holds the row itself, and each cell node's Tag holds its cell;
        /// OnSelected passes these tags to the property grid. AddRowHeader and AddColumnHeader
        /// differ only in the name given to cell nodes.
        /// </summary>
        private static void AddRow(TreeNode rootNode, TableItem row)
        {
            var node = rootNode.Nodes.Add(row.Name);
            node.Tag = row;
            foreach (TableCell item in row.Items)
            {
                node.Nodes.Add(new TreeNode(item.Name) { Name = RowsNode, Tag = item });
            }
        }
        private static void AddRowHeader(TreeNode rootNode, TableItem rowHeader)
        {
            var node = rootNode.Nodes.Add(rowHeader.Name);
            node.Tag = rowHeader;
            foreach (TableCell item in rowHeader.Items)
            {
                node.Nodes.Add(new TreeNode(item.Name) { Name = RowHeadersNode, Tag = item });
            }
        }
        private static void AddColumnHeader(TreeNode rootNode, TableItem columnHeader)
        {
            var node = rootNode.Nodes.Add(columnHeader.Name);
            node.Tag = columnHeader;
            foreach (TableCell item in columnHeader.Items)
            {
                node.Nodes.Add(new TreeNode(item.Name) { Name = ColumnHeadresNode, Tag = item });
            }
        }
        
        /// <summary>
        /// Walks up through parents until it reaches a node with none, returning the node itself
        /// when it is already a root.
        /// </summary>
        private static TreeNode GetRootNode(TreeNode node)
        {
            TreeNode tmp = node;
            while (tmp.Parent != null)
                tmp = tmp.Parent;
            return tmp;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, texts and images come from the form's resources. OK and Cancel close the form
        /// with their DialogResult, which passes through the FormClosing check. FormClosing and
        /// New's MouseEnter are hooked here, while selection and toolbar clicks are hooked in
        /// OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TableCellsEditorForm));
            this.splitContainer1 = new SplitContainer();
            this.m_cells = new TreeViewMultiSelection();
            this.m_toolBar = new ToolStrip();
            this.m_tsbNew = new ToolStripButton();
            this.m_tsbDelete = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.m_tsbUp = new ToolStripButton();
            this.m_tspDown = new ToolStripButton();
            this.m_properties = new PropertyGrid();
            this.label1 = new Label();
            this.m_btnCancel = new Button();
            this.m_btnOk = new Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.m_toolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.m_cells);
            this.splitContainer1.Panel1.Controls.Add(this.m_toolBar);
            this.splitContainer1.Panel2.Controls.Add(this.m_properties);
            // 
            // m_cells
            // 
            resources.ApplyResources(this.m_cells, "m_cells");
            this.m_cells.HideSelection = false;
            this.m_cells.Name = "m_cells";
            // 
            // m_toolBar
            // 
            this.m_toolBar.GripStyle = ToolStripGripStyle.Hidden;
            this.m_toolBar.Items.AddRange(new ToolStripItem[] {
                this.m_tsbNew,
                this.m_tsbDelete,
                this.toolStripSeparator1,
                this.m_tsbUp,
                this.m_tspDown});
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.RenderMode = ToolStripRenderMode.System;
            // 
            // m_tsbNew
            // 
            this.m_tsbNew.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_tsbNew, "m_tsbNew");
            this.m_tsbNew.Name = "m_tsbNew";
            this.m_tsbNew.MouseEnter += new EventHandler(this.m_tsbNew_MouseEnter);
            // 
            // m_tsbDelete
            // 
            this.m_tsbDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_tsbDelete, "m_tsbDelete");
            this.m_tsbDelete.Name = "m_tsbDelete";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // m_tsbUp
            // 
            this.m_tsbUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_tsbUp, "m_tsbUp");
            this.m_tsbUp.Name = "m_tsbUp";
            // 
            // m_tspDown
            // 
            this.m_tspDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_tspDown, "m_tspDown");
            this.m_tspDown.Name = "m_tspDown";
            // 
            // m_properties
            // 
            resources.ApplyResources(this.m_properties, "m_properties");
            this.m_properties.Name = "m_properties";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderStyle = BorderStyle.Fixed3D;
            this.label1.Name = "label1";
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.DialogResult = DialogResult.OK;
            this.m_btnOk.Name = "m_btnOk";
            this.m_btnOk.UseVisualStyleBackColor = true;
            // 
            // TableCellsEditorForm
            // 
            this.AcceptButton = this.m_btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.m_btnOk);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.splitContainer1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TableCellsEditorForm";
            this.ShowInTaskbar = false;
            this.FormClosing += new FormClosingEventHandler(this.TableCellsEditorForm_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.m_toolBar.ResumeLayout(false);
            this.m_toolBar.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
