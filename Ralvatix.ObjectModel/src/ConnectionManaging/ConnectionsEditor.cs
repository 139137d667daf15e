/*
 * Edits a list of storage connections in a grid, hosted as a property sheet, usually in the modal
 * dialog that EditConnections opens. On load, clones of the collection's connections go into a
 * binding list, which is bound to the grid through a binding source. Toolbar buttons add, remove
 * and reorder entries in that list. Cell handlers check names and open sub-dialogs that edit a
 * connection string or create a PostgreSQL database. Nothing reaches the collection until
 * ApplyChanges replaces its contents with the list. IsDirty is raised by list changes and
 * sub-dialog edits, and cleared once loading ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataBaseTools.PostgreSQL.Design;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConnectionManaging
    {
    /// <summary>
    /// Implements IPropertySheet so a property-sheet dialog can read IsDirty and call Validate,
    /// ApplyChanges and ShowHelp on it.
    /// </summary>
    public sealed class ConnectionsEditor : UserControl, IPropertySheet
        {
        /// <summary>
        /// Working copy behind the grid: filled with clones in Load, changed by the toolbar
        /// handlers and the grid, and copied back to Connections by ApplyChanges.
        /// </summary>
        private readonly BindingList<StorageConnection> m_connectionsBindingList = new BindingList<StorageConnection>();
        /// <summary>
        /// These fields are set only by the three-argument constructor; with the parameterless one
        /// they stay false and Guid.Empty.
        /// </summary>
        private readonly bool _modelIsReadOnly;
        private readonly Guid _projectItemId;

        /// <summary>
        /// Builds the controls but sets no collection, so Connections stays null and Load leaves
        /// the grid empty and the control disabled.
        /// </summary>
        public ConnectionsEditor()
            {
            InitializeComponent();

            // Keeps the grid to its three declared columns instead of one per public property of
            // StorageConnection.
            _dataGridView_Connections.AutoGenerateColumns = false;
            // Replaces the designer's text cell so every bound row shows a link-styled "Edit"
            // entry.
            _column_edit.CellTemplate = new DataGridViewEditingCell();

            Dock = DockStyle.Fill;
            IsHelpAvailable = true;
            }

        /// <summary>
        /// Stores the collection only; the grid is filled later, in Load, from whatever Connections
        /// holds then.
        /// </summary>
        public ConnectionsEditor(IStorageConnectionCollection connections, bool modelIsReadOnly, Guid projectItemId)
            : this()
            {
            _modelIsReadOnly = modelIsReadOnly;
            _projectItemId = projectItemId;
            Connections = connections;
            }

        /// <summary>
        /// Shows the editor over the manager's connections in a modal dialog. The dialog is given
        /// the undo policy and message for the changes it applies.
        /// </summary>
        public static void EditConnections(bool isReadOnly, UndoPolicy undoPolicy, IConnectionManager connectionManager, Guid projectItemId)
            {
            // Fails on a null manager before any dialog is created.
            Constraints.ParameterNotNull(connectionManager, "connectionManager");
            using (var dialog = new PropertySheetSimpleDialog(isReadOnly))
                {
                dialog.Text = Strings.ConnectionSettings;
                dialog.UndoPolicy = undoPolicy;
                dialog.UndoMessage = Strings.ConnectionSettingsChanged;
                dialog.Icon = LR.GetIcon("Data.ico");
                dialog.Size = new Size(600, 400);
                dialog.ShowInTaskbar = false;
                // The same isReadOnly value goes to the dialog and to the editor, where it also
                // disables the grid on load.
                dialog.SetControl(new ConnectionsEditor(connectionManager.Connections, isReadOnly, projectItemId));
                // ShowDialog blocks until the dialog closes, and the using block then disposes it.
                dialog.ShowDialog();
                }
            }

        #region Storage connections

        /// <summary>
        /// Assigned only by the constructor; null means there is nothing to edit or apply.
        /// </summary>
        public IStorageConnectionCollection Connections { get; private set; }

        #endregion //Storage connections

        #region IPropertySheet Members

        /// <summary>
        /// Raised by ListChanged and by edits made in the sub-dialogs, and cleared at the end of
        /// Load.
        /// </summary>
        public bool IsDirty { get; set; }
        public bool IsHelpAvailable { get; private set; }

        public void ShowHelp()
            {
            HelpUtilities.ShowTopic(this, "StorageConnectionsSettings");
            }

        /// <summary>
        /// The message is never set, so this always returns true. It only clears the error marks on
        /// the rows.
        /// </summary>
        public bool Validate(out string message)
            {
            message = null;
            foreach (DataGridViewRow row in _dataGridView_Connections.Rows)
                {
                row.ErrorText = null;
                }

            return string.IsNullOrEmpty(message);
            }

        /// <summary>
        /// Does nothing when Connections is null. Afterwards the collection holds the clone objects
        /// from the list, not the objects it held before.
        /// </summary>
        public void ApplyChanges()
            {
            if (Connections != null)
                {
                // The collection is rebuilt from the grid list, so the grid's order, including
                // moves, becomes the stored order.
                Connections.Clear();

                // Connections removed in the grid are gone from the collection, because it was
                // cleared first.
                foreach (var connection in m_connectionsBindingList)
                    {
                    Connections.Add(connection);
                    }
                }
            }

        #endregion IPropertySheet Members

        /// <summary>
        /// Runs when the control first loads, so Connections is already set by the constructor.
        /// </summary>
        private void OnConnectionsEditor_Load(object sender, EventArgs e)
            {
            if (Connections != null)
                {
                // Заполняем DataGridView:
                foreach (StorageConnection connection in Connections)
                    {
                    // Each connection is cloned so that grid edits stay off the project collection
                    // until ApplyChanges copies them back; closing without applying leaves the
                    // originals untouched.
                    m_connectionsBindingList.Add(connection.Clone());
                    }

                // Bound only when there is a collection; otherwise the source keeps the
                // StorageConnection type set in InitializeComponent and shows no rows.
                _bindingSource.DataSource = m_connectionsBindingList;
                }

            // Run after binding so the button states match the first selection.
            UpdateToolbar();

            // Если флаг isReadOnly равен true, то состояние Enabled устанавливается в false, независимо от State объектной модели.
            Enabled = Connections != null && !_modelIsReadOnly;
            // Binding the data source raises ListChanged, which sets IsDirty, so the flag is reset
            // once loading is done.
            IsDirty = false;
            // New items come from the AddingNew handler, which gives each one a name that is
            // unique in the list.
            _bindingSource.AllowNew = true;
            }

        /// <summary>
        /// Supplies every object that AddNew creates, with a name built from the names already in
        /// the list and the default name string.
        /// </summary>
        private void OnBindingSource_AddingNew(object sender, AddingNewEventArgs e)
            {
            StorageConnection connection = new StorageConnection(
                ArrayUtilities.CreateUniqueName(m_connectionsBindingList.Select(d => d.Name).ToArray(), Strings.StorageConnectionDefaultName)
                );
            e.NewObject = connection;
            }

        /// <summary>
        /// Any change the list reports, including adds, removals and moves, marks the editor dirty.
        /// </summary>
        private void OnBindingSource_ListChanged(object sender, ListChangedEventArgs e)
            {
            IsDirty = true;
            }

        /// <summary>
        /// Adds through AddNew, because the grid's own new row is turned off in
        /// InitializeComponent.
        /// </summary>
        private void OnButton_add_Click(object sender, EventArgs e)
            {
            _bindingSource.AddNew();
            }

        private void OnButton_remove_Click(object sender, EventArgs e)
            {
            // Rows are removed from the highest index down, so removing one does not shift the
            // rows still waiting. For example, with rows 1 and 3 selected, removing 1 first would
            // move the old row 3 to index 2.
            foreach (var row in _dataGridView_Connections.SelectedRows.OfType<DataGridViewRow>().OrderByDescending(row => row.Index))
                {
                _bindingSource.RemoveAt(row.Index);
                }
            }

        /// <summary>
        /// Both move handlers change m_connectionsBindingList directly, so each move reaches
        /// ListChanged and sets IsDirty.
        /// </summary>
        private void OnButton_moveUp_Click(object sender, EventArgs e)
            {
            ArrayUtilities.Move<StorageConnection>(m_connectionsBindingList, _bindingSource.Position, true);
            // Position follows the moved item so it stays selected. Up is only enabled when
            // CanMoveItem allows it, so this never goes below zero.
            _bindingSource.Position--;
            }

        private void OnButton_moveDown_Click(object sender, EventArgs e)
            {
            ArrayUtilities.Move<StorageConnection>(m_connectionsBindingList, _bindingSource.Position, false);
            // Down is only enabled when CanMoveItem allows a step of +1, so Position stays inside
            // the list.
            _bindingSource.Position++;
            }

        /// <summary>
        /// Acts only on clicks in the edit column, and edits _bindingSource.Current rather than the
        /// item at e.RowIndex.
        /// </summary>
        private void OnDataGridView_Connections_CellContentClick(object sender, DataGridViewCellEventArgs e)
            {
            // Skips header clicks (index -1) and any row beyond the bound list.
            if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count)
                {
                return;
                }

            if (e.ColumnIndex == _column_edit.Index)
                {
                StorageConnection connection = (StorageConnection) _bindingSource.Current;
                // An empty connection string offers to create a new database. Answering No still
                // opens the plain string editor.
                if (StringUtilities.IsEmpty(connection.ConnectionString))
                    {
                    DialogResult result = MessageBox.Show(Strings.CreateNewStorageQuestion, string.Format(Strings.StorageConnectionSettings, connection.Name),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                        {
                        ShowCreateDataBaseStorage(connection);
                        }
                    else
                        {
                        ShowEditConnectionString(connection);
                        }
                    }
                else
                    {
                    ShowEditConnectionString(connection);
                    }

                // Changes made in the sub-dialogs do not pass through ListChanged, so they are
                // picked up here. The OR keeps a flag that is already set.
                IsDirty |= connection.IsDirty;
                }
            }

        /// <summary>
        /// Opens a nested property-sheet dialog on the cloned connection, so its edits stay in the
        /// working list until ApplyChanges.
        /// </summary>
        private void ShowEditConnectionString(StorageConnection connection)
            {
            using (var dialog = new PropertySheetSimpleDialog(false))
                {
                dialog.Text = $"{Strings.ConnectionSettings} - {connection.Name}";
                dialog.UndoPolicy = UndoPolicy.Current;
                dialog.UndoMessage = Strings.StorageConnectionChanged;
                dialog.Icon = LR.GetIcon("Data.ico");
                dialog.ShowInTaskbar = false;
                dialog.Size = new Size(570, 200);
                dialog.StartPosition = FormStartPosition.CenterParent;
                var editor = new StorageConnectionEditorControl(connection, _projectItemId);
                dialog.SetControl(editor);
                dialog.ShowDialog();
                }
            }

        /// <summary>
        /// Reached only with an empty connection string. If the dialog is cancelled, the connection
        /// is left unchanged.
        /// </summary>
        private void ShowCreateDataBaseStorage(StorageConnection connection)
            {
            using (var dialog = new PostgreSQLCreateDataBaseDialog(connection.ConnectionString))
                {
                if (dialog.ShowDialog() == DialogResult.OK)
                    {
                    // The new string and description are set before CreateDataBase, which receives
                    // the connection already carrying them.
                    connection.ConnectionString = dialog.ConnectionString;
                    connection.Description = dialog.Description;
                    // The using block keeps the long-process UI open only around the
                    // CreateDataBase call.
                    using (new LongProcessUI(1, Strings.CreatingStorageDataBase))
                        {
                        string errorMessage = ConnectionManager.CreateDataBase(connection, dialog.SuperUserLoginPsw, _projectItemId);
                        // A null or empty message means the database was created.
                        if (!string.IsNullOrEmpty(errorMessage))
                            {
                            // On failure, the string and description set above stay on the
                            // connection.
                            MessageBox.Show(errorMessage, string.Format(Strings.StorageConnectionSettings, connection.Name),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Checks only the name column; edits in other columns pass without checks.
        /// </summary>
        private void OnDataGridView_Connections_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
            {
            if (e.RowIndex < 0 || e.RowIndex >= _dataGridView_Connections.Rows.Count)
                {
                return;
                }

            if (e.ColumnIndex == _column_name.Index)
                {
                // FormattedValue is the text typed into the cell and is not yet committed to the
                // item.
                string name = (string) e.FormattedValue;
                if (string.IsNullOrEmpty(name))
                    {
                    _dataGridView_Connections.Rows[e.RowIndex].ErrorText = Strings.NameIsEmpty;
                    // Cancelling keeps the cell in edit mode until the name is valid.
                    e.Cancel = true;
                    return;
                    }

                // Names are compared exactly and case-sensitively. The row being edited and the
                // new-row placeholder are left out of the check.
                if (_dataGridView_Connections.Rows.OfType<DataGridViewRow>().Where(row => row.Index != e.RowIndex && !row.IsNewRow).Count(row => ((StorageConnection) row.DataBoundItem).Name == name) > 0)
                    {
                    _dataGridView_Connections.Rows[e.RowIndex].ErrorText = Strings.NameIsNotUnique;
                    e.Cancel = true;
                    return;
                    }

                // A valid name clears any mark left by an earlier failed attempt on this row.
                _dataGridView_Connections.Rows[e.RowIndex].ErrorText = null;
                }
            }

        private void OnDataGridView_Connections_SelectionChanged(object sender, EventArgs e)
            {
            UpdateToolbar();
            string message;
            // Calling this here clears error marks left on rows by cancelled cell validation.
            Validate(out message);
            }

        /// <summary>
        /// Remove works on any number of selected rows.
        /// </summary>
        private void UpdateToolbar()
            {
            _button_remove.Enabled = _dataGridView_Connections.SelectedRows.Count > 0;
            // Moving needs exactly one selected row.
            _button_moveUp.Enabled = _dataGridView_Connections.SelectedRows.Count == 1 && ArrayUtilities.CanMoveItem(m_connectionsBindingList, _bindingSource.Current, -1);
            _button_moveDown.Enabled = _dataGridView_Connections.SelectedRows.Count == 1 && ArrayUtilities.CanMoveItem(m_connectionsBindingList, _bindingSource.Current, 1);
            }

        #region Component Designer generated code

        /// <summary>
        /// Container that owns _bindingSource; Dispose releases it.
        /// </summary>
        private IContainer components;
        private DataGridView _dataGridView_Connections;
        private BindingSource _bindingSource;
        private ToolStrip _toolStrip_Connections;
        private ToolStripButton _button_add;
        private ToolStripButton _button_remove;
        private ToolStripButton _button_moveUp;
        private ToolStripButton _button_moveDown;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn _column_name;
        private DataGridViewTextBoxColumn _column_description;
        private DataGridViewTextBoxColumn _column_edit;

        /// <summary>
        /// Disposes the container, and with it the binding source, before the base control releases
        /// its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            if (disposing && components != null)
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        /// <summary>
        /// Creates the grid with the name, description and edit columns bound through
        /// _bindingSource, hooks up every handler this control uses, and applies layout and text
        /// from the resources. It must run before any other member touches the controls.
        /// </summary>
        private void InitializeComponent()
            {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ConnectionsEditor));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            _dataGridView_Connections = new DataGridView();
            _column_name = new DataGridViewTextBoxColumn();
            _column_description = new DataGridViewTextBoxColumn();
            _column_edit = new DataGridViewTextBoxColumn();
            _bindingSource = new BindingSource(components);
            _toolStrip_Connections = new ToolStrip();
            _button_add = new ToolStripButton();
            _button_remove = new ToolStripButton();
            _button_moveUp = new ToolStripButton();
            _button_moveDown = new ToolStripButton();
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize) _dataGridView_Connections).BeginInit();
            ((ISupportInitialize) _bindingSource).BeginInit();
            _toolStrip_Connections.SuspendLayout();
            SuspendLayout();
            //
            // _dataGridView_Connections
            //
            _dataGridView_Connections.AllowUserToAddRows = false;
            _dataGridView_Connections.AllowUserToDeleteRows = false;
            _dataGridView_Connections.AllowUserToResizeRows = false;
            _dataGridView_Connections.AutoGenerateColumns = false;
            _dataGridView_Connections.BackgroundColor = SystemColors.Window;
            _dataGridView_Connections.BorderStyle = BorderStyle.Fixed3D;
            _dataGridView_Connections.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            _dataGridView_Connections.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            _dataGridView_Connections.Columns.AddRange(new DataGridViewColumn[] { _column_name, _column_description, _column_edit });
            _dataGridView_Connections.DataSource = _bindingSource;
            resources.ApplyResources(_dataGridView_Connections, "_dataGridView_Connections");
            _dataGridView_Connections.Name = "_dataGridView_Connections";
            _dataGridView_Connections.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _dataGridView_Connections.CellContentClick += OnDataGridView_Connections_CellContentClick;
            _dataGridView_Connections.CellValidating += OnDataGridView_Connections_CellValidating;
            _dataGridView_Connections.SelectionChanged += OnDataGridView_Connections_SelectionChanged;
            //
            // _column_name
            //
            _column_name.DataPropertyName = "Name";
            resources.ApplyResources(_column_name, "_column_name");
            _column_name.Name = "_column_name";
            //
            // _column_description
            //
            _column_description.DataPropertyName = "DescriptionAsString";
            resources.ApplyResources(_column_description, "_column_description");
            _column_description.Name = "_column_description";
            //
            // _column_edit
            //
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte) (204)));
            _column_edit.DefaultCellStyle = dataGridViewCellStyle1;
            resources.ApplyResources(_column_edit, "_column_edit");
            _column_edit.Name = "_column_edit";
            _column_edit.ReadOnly = true;
            //
            // _bindingSource
            //
            _bindingSource.DataSource = typeof(StorageConnection);
            _bindingSource.AddingNew += OnBindingSource_AddingNew;
            _bindingSource.ListChanged += OnBindingSource_ListChanged;
            //
            // _toolStrip_Connections
            //
            _toolStrip_Connections.GripStyle = ToolStripGripStyle.Hidden;
            _toolStrip_Connections.Items.AddRange(new ToolStripItem[] { _button_add, _button_remove, _button_moveUp, _button_moveDown });
            resources.ApplyResources(_toolStrip_Connections, "_toolStrip_Connections");
            _toolStrip_Connections.Name = "_toolStrip_Connections";
            _toolStrip_Connections.RenderMode = ToolStripRenderMode.System;
            //
            // _button_add
            //
            _button_add.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_button_add, "_button_add");
            _button_add.Name = "_button_add";
            _button_add.Click += OnButton_add_Click;
            //
            // _button_remove
            //
            _button_remove.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_button_remove, "_button_remove");
            _button_remove.Name = "_button_remove";
            _button_remove.Click += OnButton_remove_Click;
            //
            // _button_moveUp
            //
            _button_moveUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_button_moveUp, "_button_moveUp");
            _button_moveUp.Name = "_button_moveUp";
            _button_moveUp.Click += OnButton_moveUp_Click;
            //
            // _button_moveDown
            //
            _button_moveDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(_button_moveDown, "_button_moveDown");
            _button_moveDown.Name = "_button_moveDown";
            _button_moveDown.Click += OnButton_moveDown_Click;
            //
            // dataGridViewTextBoxColumn1
            //
            dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            resources.ApplyResources(dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            //
            // dataGridViewTextBoxColumn2
            //
            dataGridViewTextBoxColumn2.DataPropertyName = "Description";
            resources.ApplyResources(dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            //
            // dataGridViewTextBoxColumn3
            //
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte) (204)));
            dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle2;
            resources.ApplyResources(dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            dataGridViewTextBoxColumn3.ReadOnly = true;
            //
            // ConnectionsEditor
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_dataGridView_Connections);
            Controls.Add(_toolStrip_Connections);
            Name = "ConnectionsEditor";
            Load += OnConnectionsEditor_Load;
            ((ISupportInitialize) _dataGridView_Connections).EndInit();
            ((ISupportInitialize) _bindingSource).EndInit();
            _toolStrip_Connections.ResumeLayout(false);
            _toolStrip_Connections.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
            }

        #endregion

        /// <summary>
        /// Cell type for the edit column, which has no data property: the shown text comes from
        /// GetValue, not from the bound item.
        /// </summary>
        private class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell
            {
            protected override object GetValue(int rowIndex)
                {
                // The new-row placeholder shows no link text.
                if (rowIndex == DataGridView.NewRowIndex)
                    {
                    return string.Empty;
                    }

                // Every bound row shows the same localized text, whatever the connection holds.
                return Strings.Edit;
                }
            }
        }
    }
