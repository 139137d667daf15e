/*
 * A Windows Forms property page that lists SMS notification settings profiles in a grid, where the
 * user can rename them, mark one as the default, add or delete rows and open a per-profile editor.
 * On Load it clones the assigned service and binds a list of row wrappers, each holding one
 * settings object from the clone and a default flag derived from the clone's DefaultItem name.
 * Grid handlers require names to be non-empty and unique, clear the other default boxes when one
 * is checked, give new rows a uniquely named profile, and keep IsDirty up to date. Validate
 * gathers the row error texts, and ApplyChanges clears the live service's list and refills it from
 * the wrappers. SmsNotificationService must be set before Load for any rows to be bound; without
 * it the page stays empty and disabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
    /// <summary>
    /// Implements the property-sheet, dirty-state, help and settings-editor contracts, so callers
    /// can read IsDirty, get the collected row errors from Validate and write the rows back through
    /// ApplyChanges.
    /// </summary>
    public sealed class NotificationManagerSMSEditor : UserControl, Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.IPropertySheet, IDirtyState, IHelpAvailable, INotificationSettingsEditor
    {
        #region Notification Settings dataGridView editor

        /// <summary>
        /// Cell type for the settings column: it ignores any bound value and shows fixed link text,
        /// so that column needs no DataPropertyName.
        /// </summary>
        private class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell
        {
            protected override object GetValue(int rowIndex)
            {
                // The placeholder row has no settings object yet, so it shows no Edit link.
                if (rowIndex == DataGridView.NewRowIndex) return string.Empty;
                return ObjectModel.NotificationService.Resources.Strings.Edit;
            }
        }

        /// <summary>
        /// Row object bound by the grid, whose Name and IsDefault properties are the targets of the
        /// "Name" and "IsDefault" column bindings. IsDefault exists only on the wrapper, and
        /// ApplyChanges turns it into the service's DefaultItem.
        /// </summary>
        public class SmsNotificationSettingsDataGridViewEditor
        {
            private readonly ISmsNotificationSettings _settings;
            private readonly INotificationManager _notificationManager;

            /// <summary>
            /// Wraps a fresh settings object with a null manager and no default flag, so the Edit
            /// link of such a row does nothing.
            /// </summary>
            public SmsNotificationSettingsDataGridViewEditor()
                : this(null, new SMSNotificationSettings(), false)
            {
            }

            public SmsNotificationSettingsDataGridViewEditor(INotificationManager notificationManager, ISmsNotificationSettings settings, bool isDefault)
            {
                // Name and UnWrap dereference the settings, so they are required; the manager may
                // be null.
                Constraints.ParameterNotNull(settings, "settings");

                _notificationManager = notificationManager;
                _settings = settings;
                IsDefault = isDefault;
            }

            /// <summary>
            /// Forwards to the wrapped settings, so editing the name cell renames that settings
            /// object directly.
            /// </summary>
            public string Name { get { return _settings.Name; } set { _settings.Name = value; } }

            public bool IsDefault { get; set; }

            /// <summary>
            /// Returns the field itself rather than a copy, so anything done to the result also
            /// changes what this row shows.
            /// </summary>
            internal ISmsNotificationSettings UnWrap()
            {
                return _settings;
            }

            /// <summary>
            /// The dialog edits the wrapped settings object, and the caller reads its IsDirty
            /// afterwards.
            /// </summary>
            internal void EditSettings()
            {
                // Without a notification manager, the Edit link does nothing.
                if (_notificationManager == null) return;

                SMSNotificationSettingsEditor.EditSmsSettings(false, Ralvatix.Tools.UndoServices.UndoPolicy.Current, _notificationManager,_settings);
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Copy of the service made on Load and null until then. OnListChanged skips mirroring
        /// while it is null.
        /// </summary>
        private ISmsNotificationService _serviceClone;

        private IContainer components;
        private DataGridView _dataGridView;
        private BindingSource _bindingSource;
        private ContextMenu _contextMenu;
        private ErrorProvider _errorProvider;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn _column_name;
        private DataGridViewCheckBoxColumn _column_isDefaultSettings;
        /// <summary>
        /// Read-only and underlined; its cells show the Edit link through the replaced template,
        /// and clicks on it are handled in OnCellContentClick.
        /// </summary>
        private DataGridViewTextBoxColumn _column_smsSettingsColumn;

        #endregion

        #region Constructor

        public NotificationManagerSMSEditor()
        {
            InitializeComponent();

            // The template is replaced after InitializeComponent, so settings cells render the
            // Edit link text.
            _column_smsSettingsColumn.CellTemplate = new DataGridViewEditingCell();
            Dock = DockStyle.Fill;
            // The binding source's ListChanged in InitializeComponent is no change: a page never shown (never loaded) applies nothing.
            IsDirty = false;
        }

        /// <summary>
        /// The service is assigned after InitializeComponent and before Load, which is where it is
        /// read to build the rows.
        /// </summary>
        public NotificationManagerSMSEditor(ISmsNotificationService smsNotificationService)
            : this()
        {
            SmsNotificationService = smsNotificationService;
        }

        #endregion

        #region INotificationSettingsEditor Members

        /// <summary>
        /// Read at Load to build the rows and again at ApplyChanges; assigning a new value after
        /// Load does not rebind the grid.
        /// </summary>
        public ISmsNotificationService SmsNotificationService { get; set; }

        /// <summary>
        /// Set by list changes and OR-ed after an Edit dialog, and reset to false by the
        /// constructor and by Load.
        /// </summary>
        public bool IsDirty { get; set; }

        public bool Validate(out string message)
        {
            var result = new StringBuilder();

            // Only rows that went through cell validation carry ErrorText; rows never edited add
            // nothing.
            if (_bindingSource.Count > 0)
            {
                foreach (var row in _dataGridView.Rows.OfType<DataGridViewRow>().Where(r => !string.IsNullOrEmpty(r.ErrorText)))
                {
                    result.AppendLine(row.ErrorText);                    
                }
            }

            message = result.ToString();
            // Example: rows with error texts "A" and "B" give "A" and "B" on separate lines and
            // false; with no errors the message is empty and the result is true.
            return string.IsNullOrEmpty(message);
        }

        public void ApplyChanges()
        {
            // Rebuilds the live list from the grid rows. DefaultItem is assigned only for a marked
            // row, so with several marked the last one wins.
            SmsNotificationService.Settings.Clear();
            foreach (SmsNotificationSettingsDataGridViewEditor setting in _bindingSource)
            {
                // Rows built on Load wrap the clone's settings objects, so renames and Edit-dialog
                // changes carry over in the items added here.
                var item = setting.UnWrap();

                SmsNotificationService.Settings.Add(item);

                if (setting.IsDefault)
                {
                    // DefaultItem stores a name, not the object; with rows "A" (marked) and "B" it
                    // becomes "A", and Load matches on that name in the same way.
                    SmsNotificationService.Settings.DefaultItem = item.Name;
                }
            }
        }

        #endregion

        #region IHelpAvailable

        public bool IsHelpAvailable => true;

        public void ShowHelp()
        {
            // Opens the topic keyed by this string, with this control as the owner.
            HelpUtilities.ShowTopic(this, "NotificationManager");
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Runs when focus leaves a cell; setting e.Cancel keeps the user in the cell until the
        /// name is fixed. Only the name column is checked.
        /// </summary>
        private void OnDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // The new-row placeholder has an index equal to the bound count, so it is skipped here
            // as well as by the next check.
            if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count) return;
            if (_dataGridView.Rows[e.RowIndex].IsNewRow) return;

            if (e.ColumnIndex == _column_name.Index)
            {
                // The uniqueness check compares against each row's bound Name with ordinal ==, so
                // names differing only in case pass.
                var name = (string)e.FormattedValue;
                if (string.IsNullOrEmpty(name))
                {
                    // This error text stays on the row until a valid name is entered, which keeps
                    // Validate failing until then.
                    _dataGridView.Rows[e.RowIndex].ErrorText = ObjectModel.NotificationService.Resources.Strings.SMSNotificationSettingNameNotEmpty;
                    e.Cancel = true;
                }
                else
                {
                    // ensure uniqueness
                    if (_dataGridView.Rows
                        .OfType<DataGridViewRow>().Where(row => row.Index != e.RowIndex && !row.IsNewRow)
                        .Count(row => ((SmsNotificationSettingsDataGridViewEditor) row.DataBoundItem).Name == name) > 0)
                    {
                        _dataGridView.Rows[e.RowIndex].ErrorText = ObjectModel.NotificationService.Resources.Strings.NameIsNotUnique;
                        e.Cancel = true;
                        return;
                    }

                    // Cleared only once the name passes; Validate collects whatever ErrorText rows
                    // still carry.
                    _dataGridView.Rows[e.RowIndex].ErrorText = null;
                }
            }
        }
        private void OnDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _dataGridView.Rows.Count) return;
            if (_dataGridView.Rows[e.RowIndex].IsNewRow) return;

            // Only checking a box clears the others; unchecking leaves every row unchecked. Each
            // false written below re-enters this handler, which ignores it, so there is no
            // recursion.
            if (e.ColumnIndex == _column_isDefaultSettings.Index && (bool)_dataGridView[e.ColumnIndex, e.RowIndex].Value)
            {
                // reset the checkboxes on all other rows
                for (int i = 0, count = _dataGridView.Rows.Count; i < count; i++)
                {
                    if (i != e.RowIndex)
                        _dataGridView[e.ColumnIndex, i].Value = false;
                }
            }
        }
        private void OnDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // don't allow to delete a new row
            e.Cancel = _dataGridView.SelectedRows.OfType<DataGridViewRow>().Any(row => row.IsNewRow);
        }
        private void OnAddingNew(object sender, AddingNewEventArgs e)
        {
            // The default name is made unique among the current rows. A new profile never starts
            // as the default.
            var settings = new SMSNotificationSettings(
                ArrayUtilities.CreateUniqueName(
                    _bindingSource
                        .OfType<SmsNotificationSettingsDataGridViewEditor>()
                        .Select(editor => editor.Name).ToList(),
                    ObjectModel.NotificationService.Resources.Strings.SMSNotificationSettings))
            {NotificationService = SmsNotificationService};

            // The row gets the live service's NotificationManager, so its Edit link works, while
            // the settings point at the live service rather than the clone.
            var row = new SmsNotificationSettingsDataGridViewEditor(SmsNotificationService.NotificationManager, settings, false);

            e.NewObject = row;
        }
        private void OnCellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count) return;

            if (_column_isDefaultSettings.Index == e.ColumnIndex)
            {
                // A checkbox stays in edit mode until focus leaves, so CellValueChanged would not
                // fire yet. Committing here clears the other defaults at once.
                _dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }

            else if (_column_smsSettingsColumn.Index == e.ColumnIndex)
            {
                // Looks up the row through the binding source, so the wrapper used here is the one
                // bound to the clicked row.
                var row = (SmsNotificationSettingsDataGridViewEditor)_bindingSource[e.RowIndex];

                row.EditSettings();

                // OR-ed so that a clean edit dialog cannot clear earlier dirtiness.
                IsDirty |= row.UnWrap().IsDirty;

                // Repaints the row at the binding source's current position so that values the
                // dialog changed, such as the name, appear in the grid.
                _dataGridView.InvalidateRow(_bindingSource.Position);
            }
        }

        private void OnDataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count) return;

            if (_column_isDefaultSettings.Index == e.ColumnIndex)
            {
                // A quick second click arrives as a double-click, not a click, so the commit is
                // repeated here.
                _dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // Set before the range check, so every list change marks the panel dirty, even one
            // that returns early. Mono's BindingSource raises ListChanged from EndInit in
            // InitializeComponent, before Load has made the clone.
            IsDirty = true;
            if (_serviceClone == null || e.NewIndex < 0 || e.NewIndex >= _serviceClone.Settings.Count) return;

            // Deletions remove the same index from the clone, which keeps its list in the same
            // order as the bound rows. Change types not listed here leave the clone untouched.
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    _serviceClone.Settings.Add(((SmsNotificationSettingsDataGridViewEditor) _bindingSource[e.NewIndex]).UnWrap());
                    break;

                case ListChangedType.ItemDeleted:
                    _serviceClone.Settings.RemoveAt(e.NewIndex);
                    break;

                case ListChangedType.Reset:
                    _serviceClone.Settings.Clear();
                    foreach (SmsNotificationSettingsDataGridViewEditor settings in _bindingSource)
                        _serviceClone.Settings.Add(settings.UnWrap());
                    break;
            }
        }
        private void OnNotificationManagerSMSEditor_Load(object sender, EventArgs e)
        {
            if (SmsNotificationService != null)
            {
                // Rows wrap settings from a clone, so edits reach the live service only through
                // ApplyChanges.
                _serviceClone = (ISmsNotificationService)((ICloneable)SmsNotificationService).Clone();

                var list = new BindingList<SmsNotificationSettingsDataGridViewEditor>();
                foreach (SMSNotificationSettings item in _serviceClone.Settings)
                {
                    list.Add(
                        new SmsNotificationSettingsDataGridViewEditor(SmsNotificationService.NotificationManager, item,
                            _serviceClone.Settings.DefaultItem == item.Name));
                }
                // Replaces the type-only schema that InitializeComponent gave the binding source
                // with the real list.
                _bindingSource.DataSource = list;
            }

            // Assigning DataSource raises ListChanged, which sets IsDirty, so the flag is reset
            // afterwards.
            IsDirty = false;

            // The panel is disabled when there is no service or when the service is read-only.
            Enabled = SmsNotificationService != null && !SmsNotificationService.IsReadOnly;
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The components container owns the binding source and the error provider, which were
        /// constructed with it, and the grid is disposed through Controls by the base class.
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
        /// Builds the grid with three columns in the order Name, IsDefault and settings link, with
        /// AutoGenerateColumns off so no other properties show. The binding source is typed to the
        /// row wrapper until Load supplies a list, and the grid and binding-source handlers are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NotificationManagerSMSEditor));
            DataGridViewCellStyle smsSettingsCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle textBoxColumn1CellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle textBoxColumn2CellStyle = new DataGridViewCellStyle();
            this._dataGridView = new DataGridView();
            this._column_name = new DataGridViewTextBoxColumn();
            this._column_isDefaultSettings = new DataGridViewCheckBoxColumn();
            this._column_smsSettingsColumn = new DataGridViewTextBoxColumn();
            this._bindingSource = new BindingSource(this.components);
            this._contextMenu = new ContextMenu();
            this._errorProvider = new ErrorProvider(this.components);
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this._dataGridView)).BeginInit();
            ((ISupportInitialize)(this._bindingSource)).BeginInit();
            ((ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _dataGridView
            // 
            this._dataGridView.AccessibleDescription = null;
            this._dataGridView.AccessibleName = null;
            resources.ApplyResources(this._dataGridView, "_dataGridView");
            this._dataGridView.AutoGenerateColumns = false;
            this._dataGridView.BackgroundColor = SystemColors.Window;
            this._dataGridView.BackgroundImage = null;
            this._dataGridView.BorderStyle = BorderStyle.Fixed3D;
            this._dataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            this._dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this._column_name,
            this._column_isDefaultSettings,
            this._column_smsSettingsColumn});
            this._dataGridView.DataSource = this._bindingSource;
            this._errorProvider.SetError(this._dataGridView, resources.GetString("_dataGridView.Error"));
            this._dataGridView.Font = null;
            this._errorProvider.SetIconAlignment(this._dataGridView, ((ErrorIconAlignment)(resources.GetObject("_dataGridView.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._dataGridView, ((int)(resources.GetObject("_dataGridView.IconPadding"))));
            this._dataGridView.Name = "_dataGridView";
            this._dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._dataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.OnDataGridView_CellValueChanged);
            this._dataGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(this.OnDataGridView_UserDeletingRow);
            this._dataGridView.CellContentDoubleClick += new DataGridViewCellEventHandler(this.OnDataGridView_CellContentDoubleClick);
            this._dataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(this.OnDataGridView_CellValidating);
            this._dataGridView.CellContentClick += new DataGridViewCellEventHandler(this.OnCellContentClick);
            // 
            // _column_name
            // 
            this._column_name.DataPropertyName = "Name";
            resources.ApplyResources(this._column_name, "_column_name");
            this._column_name.Name = "_column_name";
            // 
            // _column_isDefaultSettings
            // 
            this._column_isDefaultSettings.DataPropertyName = "IsDefault";
            resources.ApplyResources(this._column_isDefaultSettings, "_column_isDefaultSettings");
            this._column_isDefaultSettings.Name = "_column_isDefaultSettings";
            // 
            // _column_smsSettingsColumn
            // 
            smsSettingsCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
            this._column_smsSettingsColumn.DefaultCellStyle = smsSettingsCellStyle;
            resources.ApplyResources(this._column_smsSettingsColumn, "_column_smsSettingsColumn");
            this._column_smsSettingsColumn.Name = "_column_smsSettingsColumn";
            this._column_smsSettingsColumn.ReadOnly = true;
            // 
            // _bindingSource
            // 
            this._bindingSource.DataSource = typeof(SmsNotificationSettingsDataGridViewEditor);
            this._bindingSource.AddingNew += new AddingNewEventHandler(this.OnAddingNew);
            this._bindingSource.ListChanged += new ListChangedEventHandler(this.OnListChanged);
            // 
            // _contextMenu
            // 
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
            textBoxColumn1CellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = textBoxColumn1CellStyle;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            textBoxColumn2CellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(204)));
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = textBoxColumn2CellStyle;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // NotificationManagerSMSEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._dataGridView);
            this._errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this._errorProvider.SetIconAlignment(this, ((ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this._errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "NotificationManagerSMSEditor";
            this.Load += new EventHandler(this.OnNotificationManagerSMSEditor_Load);
            ((ISupportInitialize)(this._dataGridView)).EndInit();
            ((ISupportInitialize)(this._bindingSource)).EndInit();
            ((ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
