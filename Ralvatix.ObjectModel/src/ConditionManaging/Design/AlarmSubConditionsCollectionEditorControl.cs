/*
 * Grid editor for the sub-conditions of an AttributeAlarmConditionType. Setting ConditionType
 * detaches from the old condition type and attaches to the new one. It copies the SubConditions
 * into a BindingList of AlarmSubConditionTypeBuilder wrappers, which the DataGridView edits
 * through m_bindingSource. SubConditionsBuilderChanged writes each cell edit back into the
 * collection one item at a time. The toolbar's Add, Remove, Up and Down act on the collection
 * directly, and OnSubConditionsChanged rebuilds the builder list from it. m_internalUpdate stops a
 * write-back from triggering that rebuild, and UpdateUI keeps buttons and columns in step with the
 * read-only state and the selection.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.AttributeManaging;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;

using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UndoServices;


using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    /// <summary>
    /// Row numbers are not bound data: the control fills them from row positions, so they must be
    /// refreshed whenever rows are added or removed.
    /// </summary>
    internal class AlarmSubConditionsCollectionEditorControl : UserControl
    {
        /// <summary>
        /// Index of m_colNumber, the read-only column that shows each row's index plus one.
        /// </summary>
        const int NumberColumn = 0;
        /// <summary>
        /// Index of enabledDataGridViewCheckBoxColumn in the column order set in
        /// InitializeComponent: number 0, name 1, severity 2, event category 3, description 4,
        /// enabled 5, definition 6.
        /// </summary>
        private const int EnabledC = 5;

        AttributeAlarmConditionType m_conditionType;
        /// <summary>
        /// Builder copies of the sub-conditions, in collection order, so builder index i matches
        /// collection index i. The whole list is replaced on every rebuild and is never edited in
        /// place by the toolbar.
        /// </summary>
        BindingList<AlarmSubConditionTypeBuilder> m_subConditionsToEdit;
        /// <summary>
        /// True only while SubConditionsBuilderChanged writes a builder into the collection, so the
        /// resulting change event does not rebuild the list in the middle of an edit.
        /// </summary>
        bool m_internalUpdate;
        /// <summary>
        /// Clipboard mode saved when a cell edit starts and restored when it ends.
        /// </summary>
        DataGridViewClipboardCopyMode m_clipboardCopyMode;

        /// <summary>
        /// The purpose of this routine is to tell the parent the cell edit is complete.
        /// </summary>
        public event EventHandler OnCellEditComplete;

        /// <summary>
        /// These two handlers are attached here; the rest of the grid handlers are wired in
        /// InitializeComponent.
        /// </summary>
        public AlarmSubConditionsCollectionEditorControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            InitializeToolTip();
            m_internalUpdate = false;
            m_dataGridView.CellContentClick += OnCellContentClick;
            m_dataGridView.CellValueChanged += OnCellValueChanged;
        }

        public AttributeAlarmConditionType ConditionType
        {
            get
            {
                return m_conditionType;
            }
            // Detaching must happen before the field is replaced, so handlers are removed from the
            // old object. Assigning the same instance does nothing. Assigning null only detaches,
            // and the binding source keeps its last list. UpdateUI(true) also resets the column
            // read-only flags.
            set
            {
                if (m_conditionType == value)
                {
                    return;
                }

                UnadviseConditionType();

                m_conditionType = value;

                AdviseConditionType();

                UpdateUI(true);
            }
        }

        /// <summary>
        /// With no condition type set, the control counts as editable.
        /// </summary>
        bool IsReadOnly
        {
            get
            {
                IReadOnlyState readOnlyState = m_conditionType;
                return readOnlyState != null && readOnlyState.IsReadOnly;
            }
        }

        AlarmSubConditionTypeCollection Collection
        {
            get
            {
                if (m_conditionType == null)
                {
                    return null;
                }

                return m_conditionType.SubConditions;
            }
        }

        /// <summary>
        /// The design-mode handler is attached only when a project item exists. ListChanged is
        /// hooked before DataSource is assigned, and it stays on the BindingSource, so later
        /// rebuilds that swap DataSource keep it.
        /// </summary>
        void AdviseConditionType()
        {
            if (m_conditionType != null)
            {
                if (m_conditionType.ProjectItem != null)
                {
                    m_conditionType.ProjectItem.DesignModeChanged += OnDesignModeChanged;
                }

                m_conditionType.IsReadOnlyChanged += OnIsReadOnlyChanged;

                m_conditionType.AlarmSubConditionTypesChanged += OnSubConditionsChanged;
                // For a collection of three sub-conditions this yields three builders in the same
                // order, which the index-based write-back depends on.
                List<AlarmSubConditionTypeBuilder> subConditions = new List<AlarmSubConditionType>(m_conditionType.SubConditions).ConvertAll(delegate(AlarmSubConditionType item) { return new AlarmSubConditionTypeBuilder(item); });
                m_subConditionsToEdit = new BindingList<AlarmSubConditionTypeBuilder>(subConditions);

                m_bindingSource.ListChanged += SubConditionsBuilderChanged;
                m_bindingSource.DataSource = m_subConditionsToEdit;

            }
        }


        /// <summary>
        /// Changes made while an undo operation is running are ignored. Only ItemChanged, a
        /// property edit on one builder, is written back. The builder at NewIndex is converted to a
        /// new AlarmSubConditionType and stored into the collection slot at OldIndex.
        /// </summary>
        void SubConditionsBuilderChanged(object sender, ListChangedEventArgs e)
        {
            if (UndoManager.Instance.IsInOperation)
            {
                return;
            }
            if (e.ListChangedType == ListChangedType.ItemChanged)
            {
                m_internalUpdate = true;

                try
                {
                    // Any exception from the conversion or the assignment is traced at verbose
                    // level and not rethrown, so m_internalUpdate is always reset afterwards.
                    Collection[e.OldIndex] = m_subConditionsToEdit[e.NewIndex].ToAlarmSubConditionType();
                }
                catch (Exception ex)
                {
                    Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, ex, this);
                }

                m_internalUpdate = false;
            }
        }

        /// <summary>
        /// Mirrors AdviseConditionType and discards any pending binding-source edit before the
        /// list-change handler is detached.
        /// </summary>
        void UnadviseConditionType()
        {
            if (m_conditionType != null)
            {
                if (m_conditionType.ProjectItem != null)
                {
                    m_conditionType.ProjectItem.DesignModeChanged -= OnDesignModeChanged;
                }

                m_conditionType.IsReadOnlyChanged -= OnIsReadOnlyChanged;

                m_conditionType.AlarmSubConditionTypesChanged -= OnSubConditionsChanged;

                m_bindingSource.CancelEdit();
                m_bindingSource.ListChanged -= SubConditionsBuilderChanged;
            }
        }

        /// <summary>
        /// A checkbox cell otherwise stays in edit mode until it loses focus. Committing on click
        /// pushes the value at once, which raises CellValueChanged and the binding source's
        /// ListChanged.
        /// </summary>
        private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == AlarmSubConditionsCollectionEditorControl.EnabledC)
            {
                m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Fires for every committed cell value, including the checkbox commits forced above.
        /// </summary>
        private void OnCellValueChanged(object sender, EventArgs arg)
        {
            if (OnCellEditComplete != null)
            {
                OnCellEditComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Rebuilds the builder list from the collection so that toolbar actions and outside
        /// changes show in the grid. It is skipped during this control's own write-back. Columns
        /// are left alone because the read-only state has not changed.
        /// </summary>
        void OnSubConditionsChanged(object sender, CollectionChangeEventArgs e)
        {
            if (m_internalUpdate)
            {
                return;
            }
            List<AlarmSubConditionTypeBuilder> subConditions = new List<AlarmSubConditionType>(m_conditionType.SubConditions).ConvertAll(delegate(AlarmSubConditionType item){return new AlarmSubConditionTypeBuilder(item);});
            m_subConditionsToEdit = new BindingList<AlarmSubConditionTypeBuilder>(subConditions);
            m_bindingSource.DataSource = m_subConditionsToEdit;

            // Update the UI, but skip the datagridview
            UpdateUI(false);
        }

        /// <summary>
        /// A new row at index 4 shows the number 5 before it holds any data.
        /// </summary>
        private void m_dataGridView_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            e.Row.Cells[AlarmSubConditionsCollectionEditorControl.NumberColumn].Value = e.Row.Index + 1;
        }

        /// <summary>
        /// Renumbering keeps the numbers contiguous: removing the second of rows 1 to 5 leaves 1 to
        /// 4.
        /// </summary>
        private void m_dataGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            UpdateRowNumbers();
        }

        private void m_dataGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            UpdateRowNumbers();
        }

        private void m_dataGridView_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Mono adds bound rows without RowsAdded and asks here for the Number cell's text.
            if (e.ColumnIndex == NumberColumn) e.Value = e.RowIndex + 1;
        }

        #region UI methods

        /// <summary>
        /// The grid's copy mode is switched off for the length of a cell edit and restored in
        /// OnDataGridView_CellEndEdit.
        /// </summary>
        private void OnDataGridView_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            m_clipboardCopyMode = m_dataGridView.ClipboardCopyMode;
            m_dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
        }

        private void OnDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            m_dataGridView.ClipboardCopyMode = m_clipboardCopyMode;
        }

        /// <summary>
        /// Handling DataError keeps the grid's default error dialog from appearing, so the
        /// exception is only traced.
        /// </summary>
        private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            if (e.Exception != null)
            {
                Log.TraceException(ObjectModelLog.Trace, TraceEventType.Verbose, e.Exception, this);
            }

            e.Cancel = false;
        }

        /// <summary>
        /// Selection affects only the Up, Down and Remove buttons, not the columns.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            UpdateUI(false);
        }

        private void OnIsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateUI(true);
        }

        /// <summary>
        /// A pending cell edit is cancelled first. The new sub-condition gets a name made unique
        /// within the collection from Strings.AlarmCondition. Nothing is added to the builder list
        /// here, so the grid shows the item only after a rebuild.
        /// </summary>
        void OnAddButton(object sender, EventArgs e)
        {
            m_dataGridView.CancelEdit();
            Collection.Add(new AlarmSubConditionType(ArrayUtilities.CreateUniqueName(Collection, Strings.AlarmCondition)));
        }

        /// <summary>
        /// All removals run inside one transaction, which is committed only if Create returned one.
        /// </summary>
        void OnRemoveButton(object sender, EventArgs e)
        {
            AlarmSubConditionTypeCollection collection = Collection;

            if (collection == null)
            {
                return;
            }

            if (MessageBox.Show(Strings.DeleteConditionsQuestion, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
            {
                using (TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current, Strings.DeleteSubConditions))
                {
                    // Items are collected by selected-row index before any is removed, and removal
                    // is by reference, so earlier removals cannot shift later picks. Rows at or
                    // past the collection's end, such as the new-row placeholder, leave null slots
                    // that are skipped.
                    AlarmSubConditionType[] subConditions = new AlarmSubConditionType[m_dataGridView.SelectedRows.Count];

                    for (int i = 0; i < subConditions.Length; i++)
                    {
                        if (m_dataGridView.SelectedRows[i].Index < collection.Count)
                        {
                            subConditions[i] = collection[m_dataGridView.SelectedRows[i].Index];
                        }
                    }

                    foreach (AlarmSubConditionType actionType in subConditions)
                    {
                        if (actionType != null)
                        {
                            collection.Remove(actionType);
                        }
                    }

                    if (transaction != null)
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Pending edits are committed before the move. Only the first selected row is used, and
        /// index 0 or the placeholder row cannot move up. The selection follows the item: an item
        /// moved from index 3 to 2 leaves row 2 selected.
        /// </summary>
        private void OnUpButton(object sender, EventArgs e)
        {
            m_dataGridView.EndEdit();

            int selectedIndex = -1;

            if (m_dataGridView.SelectedRows.Count > 0)
            {
                selectedIndex = m_dataGridView.SelectedRows[0].Index;
            }

            if (selectedIndex >= 1 && selectedIndex < Collection.Count)
            {
                Collection.MoveUp(selectedIndex);
                m_dataGridView.ClearSelection();
                m_dataGridView.Rows[selectedIndex - 1].Selected = true;
            }

            UpdateUI(false);
        }

        /// <summary>
        /// The last item, at Count - 1, cannot move down. With five items, indexes 0 to 3 qualify,
        /// and an item moved from 1 to 2 leaves row 2 selected.
        /// </summary>
        private void OnDownButton(object sender, EventArgs e)
        {
            m_dataGridView.EndEdit();

            int selectedIndex = -1;

            if (m_dataGridView.SelectedRows.Count > 0)
            {
                selectedIndex = m_dataGridView.SelectedRows[0].Index;
            }

            if (selectedIndex >= 0 && selectedIndex < Collection.Count - 1)
            {
                Collection.MoveDown(selectedIndex);
                m_dataGridView.ClearSelection();
                m_dataGridView.Rows[selectedIndex + 1].Selected = true;
            }

            UpdateUI(false);
        }

        /// <summary>
        /// A design-mode change can alter read-only state, so the pending edit is dropped, the grid
        /// repainted and the column flags recomputed.
        /// </summary>
        private void OnDesignModeChanged(object sender, PropertyChangedEventArgs e)
        {
            m_dataGridView.CancelEdit();
            m_dataGridView.Invalidate();
            UpdateUI(true);
        }


        private void InitializeToolTip()
        {
            m_addButton.ToolTipText = Strings.AddNewItem;
            m_removeButton.ToolTipText = Strings.DeleteItem;
            m_upButton.ToolTipText = Strings.MoveUp;
            m_downButton.ToolTipText = Strings.MoveDown;
        }

        /// <summary>
        /// The new-row placeholder is skipped, so it never shows a number.
        /// </summary>
        private void UpdateRowNumbers()
        {
            foreach (DataGridViewRow row in m_dataGridView.Rows)
            {
                if (!row.IsNewRow)
                {
                    row.Cells[AlarmSubConditionsCollectionEditorControl.NumberColumn].Value = row.Index + 1;
                }
            }
        }

        /// <summary>
        /// Buttons are first enabled from the read-only state and then narrowed by the selection.
        /// For example, with three items and the last row selected, Up stays enabled while Down is
        /// disabled, and Remove follows the read-only state. With no selection, or with the
        /// placeholder row selected, Up, Down and Remove are all disabled. Column flags change only
        /// when isWorkWithColumns is true.
        /// </summary>
        void UpdateUI(bool isWorkWithColumns)
        {
            AlarmSubConditionTypeCollection collection = Collection;
            bool enable = !IsReadOnly;

            // Toolbar buttons.
            m_addButton.Enabled = enable;
            m_upButton.Enabled = enable;
            m_downButton.Enabled = enable;

            // DataGridView columns.
            if (isWorkWithColumns)
            {
                m_dataGridView.AllowUserToDeleteRows = enable;
                m_dataGridView.AllowUserToAddRows = enable;
                nameDataGridViewTextBoxColumn.ReadOnly = !enable;
                severityDataGridViewTextBoxColumn.ReadOnly = !enable;
                descriptionDataGridViewTextBoxColumn.ReadOnly = !enable;
                enabledDataGridViewCheckBoxColumn.ReadOnly = !enable;
                definitionDataGridViewTextBoxColumn.ReadOnly = !enable;
            }

            // Some controls can depend on selected rows.
            if (Collection != null && m_dataGridView.SelectedRows.Count > 0 && m_dataGridView.SelectedRows[0].Index < collection.Count)
            {
                if (m_dataGridView.SelectedRows[0].Index == 0)
                {
                    m_upButton.Enabled = false;
                }
                if (m_dataGridView.SelectedRows[0].Index == collection.Count - 1)
                {
                    m_downButton.Enabled = false;
                }
                m_removeButton.Enabled = enable;
            }
            else
            {
                m_upButton.Enabled = false;
                m_downButton.Enabled = false;
                m_removeButton.Enabled = false;
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Handlers are removed from the condition type before disposal, since its events would
            // otherwise keep references to this control.
            UnadviseConditionType();

            if (disposing && components != null)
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
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmSubConditionsCollectionEditorControl));
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_colNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.severityDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.eventCategoryDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.enabledDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.definitionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_addButton = new TD.SandBar.ButtonItem();
            this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
            this.m_toolBar = new TD.SandBar.ToolBar();
            this.m_removeButton = new TD.SandBar.ButtonItem();
            this.m_upButton = new TD.SandBar.ButtonItem();
            this.m_downButton = new TD.SandBar.ButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).BeginInit();
            this.SuspendLayout();
            //
            // m_dataGridView
            //
            this.m_dataGridView.AllowUserToResizeRows = false;
            this.m_dataGridView.AutoGenerateColumns = false;
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colNumber,
            this.nameDataGridViewTextBoxColumn,
            this.severityDataGridViewTextBoxColumn,
            this.eventCategoryDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn,
            this.enabledDataGridViewCheckBoxColumn,
            this.definitionDataGridViewTextBoxColumn});
            this.m_dataGridView.DataSource = this.m_bindingSource;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.Name = "m_dataGridView";
            this.m_dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnDataGridView_CellBeginEdit);
            this.m_dataGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.m_dataGridView_RowsAdded);
            this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.m_dataGridView_CellValueNeeded);
            this.m_dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView_CellEndEdit);
            this.m_dataGridView.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.m_dataGridView_DefaultValuesNeeded);
            this.m_dataGridView.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.OnDataError);
            this.m_dataGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.m_dataGridView_RowsRemoved);
            this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            //
            // m_colNumber
            //
            resources.ApplyResources(this.m_colNumber, "m_colNumber");
            this.m_colNumber.Name = "m_colNumber";
            this.m_colNumber.ReadOnly = true;
            //
            // nameDataGridViewTextBoxColumn
            //
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            //
            // severityDataGridViewTextBoxColumn
            //
            this.severityDataGridViewTextBoxColumn.DataPropertyName = "Severity";
            resources.ApplyResources(this.severityDataGridViewTextBoxColumn, "severityDataGridViewTextBoxColumn");
            this.severityDataGridViewTextBoxColumn.Name = "severityDataGridViewTextBoxColumn";
            //
            // eventCategoryDataGridViewTextBoxColumn
            //
            this.eventCategoryDataGridViewTextBoxColumn.DataPropertyName = "EventCategory";
            resources.ApplyResources(this.eventCategoryDataGridViewTextBoxColumn, "eventCategoryDataGridViewTextBoxColumn");
            this.eventCategoryDataGridViewTextBoxColumn.Name = "eventCategoryDataGridViewTextBoxColumn";
            //
            // descriptionDataGridViewTextBoxColumn
            //
            this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            resources.ApplyResources(this.descriptionDataGridViewTextBoxColumn, "descriptionDataGridViewTextBoxColumn");
            this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            //
            // enabledDataGridViewCheckBoxColumn
            //
            this.enabledDataGridViewCheckBoxColumn.DataPropertyName = "Enabled";
            resources.ApplyResources(this.enabledDataGridViewCheckBoxColumn, "enabledDataGridViewCheckBoxColumn");
            this.enabledDataGridViewCheckBoxColumn.Name = "enabledDataGridViewCheckBoxColumn";
            //
            // definitionDataGridViewTextBoxColumn
            //
            this.definitionDataGridViewTextBoxColumn.DataPropertyName = "Definition";
            resources.ApplyResources(this.definitionDataGridViewTextBoxColumn, "definitionDataGridViewTextBoxColumn");
            this.definitionDataGridViewTextBoxColumn.Name = "definitionDataGridViewTextBoxColumn";
            //
            // m_bindingSource
            //
            this.m_bindingSource.AllowNew = false;
            this.m_bindingSource.DataSource = typeof(Ralvatix.ObjectModel.ConditionManaging.AlarmSubConditionTypeBuilder);
            //
            // m_addButton
            //
            this.m_addButton.ImageIndex = 0;
            this.m_addButton.Activate += new System.EventHandler(this.OnAddButton);
            //
            // m_toolBarImages
            //
            this.m_toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolBarImages.ImageStream")));
            this.m_toolBarImages.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolBarImages.Images.SetKeyName(0, "NewItem.ico");
            this.m_toolBarImages.Images.SetKeyName(1, "DeleteItem.ico");
            this.m_toolBarImages.Images.SetKeyName(2, "UpArrow.ico");
            this.m_toolBarImages.Images.SetKeyName(3, "DownArrow.ico");
            this.m_toolBarImages.Images.SetKeyName(4, "Excel.ico");
            //
            // m_toolBar
            //
            this.m_toolBar.Guid = new System.Guid("d32c671b-a512-451a-9d4c-8ce553a16913");
            this.m_toolBar.ImageList = this.m_toolBarImages;
            this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_addButton,
            this.m_removeButton,
            this.m_upButton,
            this.m_downButton});
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            //
            // m_removeButton
            //
            this.m_removeButton.ImageIndex = 1;
            this.m_removeButton.Activate += new System.EventHandler(this.OnRemoveButton);
            //
            // m_upButton
            //
            this.m_upButton.BeginGroup = true;
            this.m_upButton.ImageIndex = 2;
            this.m_upButton.Activate += new System.EventHandler(this.OnUpButton);
            //
            // m_downButton
            //
            this.m_downButton.ImageIndex = 3;
            this.m_downButton.Activate += new System.EventHandler(this.OnDownButton);
            //
            // AlarmSubConditionsCollectionEditorControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.m_toolBar);
            this.Name = "AlarmSubConditionsCollectionEditorControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_bindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The column order added in InitializeComponent fixes the NumberColumn and EnabledC
        /// indexes.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView m_dataGridView;
        private TD.SandBar.ButtonItem m_addButton;
        private System.Windows.Forms.ImageList m_toolBarImages;
        private TD.SandBar.ToolBar m_toolBar;
        private TD.SandBar.ButtonItem m_removeButton;
        private TD.SandBar.ButtonItem m_upButton;
        private TD.SandBar.ButtonItem m_downButton;
        private System.Windows.Forms.BindingSource m_bindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_colNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn severityDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn eventCategoryDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn enabledDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn definitionDataGridViewTextBoxColumn;
        #endregion
    }
}
