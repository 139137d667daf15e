/*
 * Lets the user build and reorder a list of tag references in a grid that is bound through
 * m_locatorBindingSource to a BindingList of LocatorAdapter items. The constructor loads the
 * descriptor's current TagGroup into that list and only then subscribes to ListChanged, so later
 * list changes are copied back to the descriptor as a new list. Toolbar buttons and double-clicks
 * on the grid lead to AddTag, EditTag, DeleteTag, MoveUp and MoveDown. UpdateUI sets which buttons
 * are enabled after every selection change and list change. Context is the descriptor's owner
 * node: each adapter receives it, locators are loaded and found against it, and it decides whether
 * the picker browses the library or the project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Strings = Ralvatix.ObjectModel.Resources.Strings;
using SR = System.Windows.Forms;

namespace Ralvatix.ObjectModel.DataSources
{
    /// <summary>
    /// Editor for the ordered list of tag references held by the data source descriptor. Every
    /// change to the list is written straight back to the descriptor.
    /// </summary>
    internal sealed class TagGroupDataSourceEditor : UserControl
    {
        /// <summary>
        /// Starts false. If the sheet is not read-only, the constructor's assignment hits the early
        /// return and the control stays enabled.
        /// </summary>
        bool m_isReadOnly;
        /// <summary>
        /// Gives access to the edited descriptor and to the read-only flag. It is set once in the
        /// constructor.
        /// </summary>
        readonly TagGroupDataSourceDescriptorSheet m_sheet;
        private System.ComponentModel.IContainer components;
        private DataGridView m_dataGridView;
        private BindingSource m_locatorBindingSource;
        private DataGridViewButtonColumn dataGridViewButtonColumn1;
        private DataGridViewButtonColumn dataGridViewButtonColumn2;
        private SR.ToolStrip _toolStrip;
        private SR.ToolStripButton _addItemButton;
        private SR.ToolStripButton _deleteItemButton;
        private SR.ToolStripButton _moveUpButton;
        private SR.ToolStripButton _moveDownButton;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewButtonColumn dataGridViewButtonColumn3;
        private DataGridViewImageColumn m_validColumn;
        private DataGridViewTextBoxColumn m_nameColumn;

        /// <summary>
        /// Rows shown in the grid. The TagGroup setter replaces this list and points
        /// m_locatorBindingSource.DataSource at the new one. AddTag and EditTag use the field
        /// directly, while DeleteTag and the move methods go through DataSource, and both name the
        /// same list.
        /// </summary>
        BindingList<LocatorAdapter> m_locators;
        private ToolStripButton _editItemButton;

        /// <summary>
        /// The order matters. InitializeComponent must run before Initialize, because the TagGroup
        /// setter rebinds m_locatorBindingSource. ListChanged is subscribed only after loading, so
        /// showing the stored group does not write it back to the descriptor.
        /// </summary>
        public TagGroupDataSourceEditor(TagGroupDataSourceDescriptorSheet sheet)
        {
            m_sheet = sheet;

            // Initialize replaces this list through the TagGroup setter. Until then it only keeps
            // the field non-null.
            m_locators = new BindingList<LocatorAdapter>();

            InitializeComponent();

            Initialize();

            m_locatorBindingSource.ListChanged += OnListChanged;

            IsReadOnly = m_sheet.IsReadOnly;

            UpdateUI();
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            // Disabling the whole control blocks every button and the grid, so no action needs its
            // own read-only check.
            set
            {
                if (m_isReadOnly == value)
                    return;

                m_isReadOnly = value;
                this.Enabled = !value;
            }
        }

        /// <summary>
        /// Возвращает редактируемый дескриптор источника
        /// </summary>
        private TagGroupDataSource2Descriptor DataSourceDescriptor
        {
            // A direct cast, so a sheet holding any other descriptor type throws
            // InvalidCastException here.
            get { return (TagGroupDataSource2Descriptor)m_sheet.DataSourceDescriptor; }
        }

        /// <summary>
        /// Set once in Initialize. It must be set before any adapter is created, because each
        /// adapter is built with the value Context has at that moment.
        /// </summary>
        object Context
        {
            get;
            set;
        }

        /// <summary>
        /// Getter returns a fresh array in row order. Setter replaces the whole list and rebinds
        /// it. A null value gives an empty list.
        /// </summary>
        TagDescriptorLocator[] TagGroup
        {
            get
            {
                // Example: three rows give a three-element array in the order shown on screen,
                // even after moves.
                TagDescriptorLocator[] list = new TagDescriptorLocator[m_locators.Count];
                for (int i = 0; i < list.Length; ++i)
                    list[i] = (TagDescriptorLocator)m_locators[i].Locator;

                return list;
            }

            set
            {
                m_locators = new BindingList<LocatorAdapter>();

                if (value != null)
                    foreach (TagDescriptorLocator locator in value)
                        m_locators.Add(new LocatorAdapter(Context, locator));

                m_locatorBindingSource.DataSource = m_locators;
            }
        }

        /// <summary>
        /// These handlers only forward to the actions. Whether a button can be pressed is decided
        /// in UpdateUI.
        /// </summary>
        private void OnAddItemButtonClick(object sender, EventArgs e)
        {
            AddTag();
        }

        private void OnEditItemButtonClick(object sender, EventArgs e)
        {
            EditTag();
        }

        private void OnDeleteItemButtonClick(object sender, EventArgs e)
        {
            DeleteTag();
        }

        private void OnMoveUpButtonClick(object sender, EventArgs e)
        {
            MoveUp();
        }

        private void OnMoveDownButtonClick(object sender, EventArgs e)
        {
            MoveDown();
        }

        private void OnDataGridViewCellContentDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // A header click gives an index of -1, and such clicks must not open the picker.
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            // Only the name and valid-state columns open the picker. Double-clicks on any other
            // column do nothing.
            DataGridViewColumn column = m_dataGridView.Columns[e.ColumnIndex];
            if (column == m_nameColumn || column == m_validColumn)
                EditTag();
        }

        /// <summary>
        /// A new row starts with no locator. TagGroup then yields a null entry for it until a tag
        /// is chosen.
        /// </summary>
        private void OnAddingNew(object sender, AddingNewEventArgs e)
        {
            e.NewObject = new LocatorAdapter(Context);
        }

        /// <summary>
        /// Any list change rebuilds the descriptor's TagGroup as a new list copy. Adding several
        /// tags therefore rewrites it once per tag.
        /// </summary>
        void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // The buttons are updated before the write-back, so they already match the new row
            // count and selection.
            UpdateUI();
            DataSourceDescriptor.TagGroup = new List<TagDescriptorLocator>(TagGroup);
        }

        void OnSelectionChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        void Initialize()
        {
            // This runs before the TagGroup line below, so the adapters it creates receive the
            // owner node rather than null.
            Context = DataSourceDescriptor.GetOnwnerNode();
            // ToArray makes a copy, so editing rows never changes the descriptor's list in place.
            // A null TagGroup becomes an empty list.
            TagGroup = DataSourceDescriptor.TagGroup != null ? DataSourceDescriptor.TagGroup.ToArray() : null;
        }

        void AddTag()
        {
            // The adjusted node is used only to choose the peek style below.
            ObjectTreeNode node = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context, false);
            PeekProjectElementForm form = new PeekProjectElementForm();
            form.Text = Strings.SelectTagDescriptor;
            form.TypeToSelect = typeof(TagDescriptor);
            // Library nodes browse library elements. Every other node browses project elements.
            form.CurrentPeekStyle = node is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;

            try
            {
                // Every selected tag is appended at the end of the list. Cancelling adds nothing.
                if (form.ShowDialog() == DialogResult.OK)
                    foreach (TagDescriptor descriptor in form.GetSelectedItems())
                    {
                        // The path type is chosen for each descriptor relative to Context. Each
                        // Add raises ListChanged, which writes the descriptor again.
                        TagDescriptorLocator locator = TagDescriptorLocator.Load(descriptor, Context, TagDescriptorLocator.GetPreferredPathType(descriptor, Context));
                        m_locators.Add(new LocatorAdapter(Context, locator));
                    }
            }
            finally
            {
                // The dialog is disposed even if loading a locator throws partway through a
                // multi-selection.
                if (form != null)
                    ((IDisposable)form).Dispose();
            }            
        }

        /// <summary>
        /// Edits only the first selected row. The picker opens on that row's current target, or on
        /// nothing if the row has no locator yet.
        /// </summary>
        void EditTag()
        {
            // Without a selected row there is nothing to edit, so the dialog is not shown.
            if (m_dataGridView.SelectedRows.Count == 0)
                return;

            ObjectTreeNode node = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context, false);
            DataGridViewRow row = m_dataGridView.SelectedRows[0];
            PeekProjectElementForm form = new PeekProjectElementForm();
            form.Text = Strings.SelectTagDescriptor;
            form.TypeToSelect = typeof(TagDescriptor);
            form.CurrentPeekStyle = node is TaggedObjectLibraryTreeNode ? PeekStyle.PeekFromLibrary : PeekStyle.PeekFromProject;
            // Single selection means SelectedItem holds the only chosen tag.
            form.IsMultySelect = false;
            // Find resolves the stored locator against Context, so the picker opens on the tag the
            // row currently points to.
            form.SelectedItem = m_locators[row.Index].Locator == null ? null : m_locators[row.Index].Locator.Find(Context);

            try
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    TagDescriptor descriptor = (TagDescriptor)form.SelectedItem;
                    Ralvatix.Tools.Binding.PathType pathType = TagDescriptorLocator.GetPreferredPathType(descriptor, Context);
                    TagDescriptorLocator locator = TagDescriptorLocator.Load(descriptor, Context, pathType);
                    // The locator is replaced inside the existing adapter, so the row keeps its
                    // position in the list.
                    m_locators[row.Index].Locator = locator;
                    // Tells the grid that the current cell has uncommitted changes after its
                    // locator was swapped.
                    m_dataGridView.NotifyCurrentCellDirty(true);
                }
            }
            finally
            {
                if (form != null)
                    ((IDisposable)form).Dispose();
            }
        }

        void DeleteTag()
        {
            // Rows are collected first, because removing items while walking Rows would shift the
            // rows still to be visited.
            IList<LocatorAdapter> items = new List<LocatorAdapter>();
            foreach (DataGridViewRow row in m_dataGridView.Rows)
                if (row.Selected)
                    items.Add((LocatorAdapter)row.DataBoundItem);

            // The as cast yields null if DataSource is not a BindingList, for example the type set
            // in InitializeComponent, and then nothing is removed.
            BindingList<LocatorAdapter> locators = m_locatorBindingSource.DataSource as BindingList<LocatorAdapter>;

            // Each Remove raises ListChanged, so deleting n rows writes the descriptor n times.
            if (locators != null)
                foreach (LocatorAdapter item in items)
                    locators.Remove(item);
        }

        void MoveUp()
        {
            // Only the first selected row moves. Top row: nothing happens. Example: a selection at
            // index 3 swaps items 2 and 3, then selects row 2.
            if (m_dataGridView.SelectedRows.Count == 0 || m_dataGridView.SelectedRows[0].Index == 0)
                return;

            BindingList<LocatorAdapter> locators = (BindingList<LocatorAdapter>)m_locatorBindingSource.DataSource;
            LocatorAdapter item = locators[m_dataGridView.SelectedRows[0].Index - 1];
            // Each indexer assignment raises its own list change. A move therefore writes the
            // descriptor twice, and after the first write the same item is briefly in both
            // positions.
            locators[m_dataGridView.SelectedRows[0].Index - 1] = locators[m_dataGridView.SelectedRows[0].Index];
            locators[m_dataGridView.SelectedRows[0].Index] = item;
            
            // The selection is set again so the moved item stays selected at its new row.
            int rowIndex = m_dataGridView.SelectedRows[0].Index;
            // Clearing first ensures that only the moved row ends up selected.
            m_dataGridView.ClearSelection();
            m_dataGridView.Rows[rowIndex - 1].Selected = true;
        }

        void MoveDown()
        {
            // Bottom row: nothing happens. Example: with 5 rows, a selection at index 1 swaps
            // items 1 and 2, then selects row 2.
            if (m_dataGridView.SelectedRows.Count == 0 || m_dataGridView.SelectedRows[0].Index == m_dataGridView.Rows.Count - 1)
                return;

            BindingList<LocatorAdapter> locators = (BindingList<LocatorAdapter>)m_locatorBindingSource.DataSource;
            LocatorAdapter item = locators[m_dataGridView.SelectedRows[0].Index + 1];
            locators[m_dataGridView.SelectedRows[0].Index + 1] = locators[m_dataGridView.SelectedRows[0].Index];
            locators[m_dataGridView.SelectedRows[0].Index] = item;
            // SelectedRows is read after the swap. Row selection still points at the original
            // index, so rowIndex + 1 is where the moved item now sits.
            int rowIndex = m_dataGridView.SelectedRows[0].Index;
            m_dataGridView.ClearSelection();
            m_dataGridView.Rows[rowIndex + 1].Selected = true;
        }

        void UpdateUI()
        {
            // Edit and delete need at least one selected row.
            _editItemButton.Enabled = m_dataGridView.SelectedRows.Count != 0;
            _deleteItemButton.Enabled = m_dataGridView.SelectedRows.Count != 0;

            // Move buttons are disabled at the list edges, using the same conditions as the guards
            // in MoveUp and MoveDown.
            if (m_dataGridView.SelectedRows.Count != 0)
            {
                _moveUpButton.Enabled = m_dataGridView.SelectedRows[0].Index != 0;
                _moveDownButton.Enabled = m_dataGridView.SelectedRows[0].Index != m_dataGridView.Rows.Count - 1;
            }
            else
            {
                // With no selection neither move can run, which matches the guards in MoveUp and
                // MoveDown.
                _moveUpButton.Enabled = false;
                _moveDownButton.Enabled = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the binding source and the image list created in
            // InitializeComponent, so disposing it releases both.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        public void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagGroupDataSourceEditor));
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_validColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_locatorBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewButtonColumn2 = new System.Windows.Forms.DataGridViewButtonColumn();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._addItemButton = new System.Windows.Forms.ToolStripButton();
            this._editItemButton = new System.Windows.Forms.ToolStripButton();
            this._deleteItemButton = new System.Windows.Forms.ToolStripButton();
            this._moveUpButton = new System.Windows.Forms.ToolStripButton();
            this._moveDownButton = new System.Windows.Forms.ToolStripButton();
            this.dataGridViewButtonColumn3 = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.ImageList m_imageList = new ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_locatorBindingSource)).BeginInit();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_imageList
            // 
            m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            m_imageList.Images.SetKeyName(0, "NewItem.ico");
            m_imageList.Images.SetKeyName(1, "DeleteItem.ico");
            m_imageList.Images.SetKeyName(2, "UpArrow.ico");
            m_imageList.Images.SetKeyName(3, "DownArrow.ico");
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowUserToAddRows = false;
            this.m_dataGridView.AutoGenerateColumns = false;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_validColumn,
            this.m_nameColumn});
            this.m_dataGridView.DataSource = this.m_locatorBindingSource;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridViewCellContentDoubleClick);
            this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            // 
            // m_validColumn
            // 
            this.m_validColumn.DataPropertyName = "Valid";
            resources.ApplyResources(this.m_validColumn, "m_validColumn");
            this.m_validColumn.Name = "m_validColumn";
            this.m_validColumn.ReadOnly = true;
            // 
            // m_nameColumn
            // 
            this.m_nameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            this.m_nameColumn.ReadOnly = true;
            // 
            // m_locatorBindingSource
            // 
            this.m_locatorBindingSource.AllowNew = true;
            this.m_locatorBindingSource.DataSource = typeof(Ralvatix.Tools.Binding.LocatorAdapter);
            this.m_locatorBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnAddingNew);
            // 
            // dataGridViewButtonColumn1
            // 
            this.dataGridViewButtonColumn1.DataPropertyName = "Locator";
            resources.ApplyResources(this.dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
            this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
            this.dataGridViewButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewButtonColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewButtonColumn1.Text = "Редактировать";
            this.dataGridViewButtonColumn1.UseColumnTextForButtonValue = true;
            // 
            // dataGridViewButtonColumn2
            // 
            this.dataGridViewButtonColumn2.DataPropertyName = "Locator";
            resources.ApplyResources(this.dataGridViewButtonColumn2, "dataGridViewButtonColumn2");
            this.dataGridViewButtonColumn2.Name = "dataGridViewButtonColumn2";
            this.dataGridViewButtonColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewButtonColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewButtonColumn2.Text = "Редактировать";
            this.dataGridViewButtonColumn2.UseColumnTextForButtonValue = true;
            // 
            // _toolStrip
            // 
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addItemButton,
            this._editItemButton,
            this._deleteItemButton,
            this._moveUpButton,
            this._moveDownButton});
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.Name = "_toolStrip";
            // 
            // _addItemButton
            // 
            this._addItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._addItemButton, "_addItemButton");
            this._addItemButton.Name = "_addItemButton";
            this._addItemButton.Click += new System.EventHandler(this.OnAddItemButtonClick);
            // 
            // _editItemButton
            // 
            this._editItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._editItemButton, "_editItemButton");
            this._editItemButton.Name = "_editItemButton";
            this._editItemButton.Click += new System.EventHandler(this.OnEditItemButtonClick);
            // 
            // _deleteItemButton
            // 
            this._deleteItemButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._deleteItemButton, "_deleteItemButton");
            this._deleteItemButton.Name = "_deleteItemButton";
            this._deleteItemButton.Click += new System.EventHandler(this.OnDeleteItemButtonClick);
            // 
            // _moveUpButton
            // 
            this._moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._moveUpButton, "_moveUpButton");
            this._moveUpButton.Name = "_moveUpButton";
            this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
            // 
            // _moveDownButton
            // 
            this._moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._moveDownButton, "_moveDownButton");
            this._moveDownButton.Name = "_moveDownButton";
            this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
            // 
            // dataGridViewButtonColumn3
            // 
            this.dataGridViewButtonColumn3.DataPropertyName = "Locator";
            resources.ApplyResources(this.dataGridViewButtonColumn3, "dataGridViewButtonColumn3");
            this.dataGridViewButtonColumn3.Name = "dataGridViewButtonColumn3";
            this.dataGridViewButtonColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewButtonColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.dataGridViewButtonColumn3.Text = "Редактировать";
            this.dataGridViewButtonColumn3.UseColumnTextForButtonValue = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // TagGroupDataSourceEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this._toolStrip);
            this.Name = "TagGroupDataSourceEditor";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_locatorBindingSource)).EndInit();
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
