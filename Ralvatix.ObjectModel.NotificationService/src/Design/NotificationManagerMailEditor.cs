/*
 * Edits the email notification settings of an IEmailNotificationService as rows of a grid, as one
 * page of a property sheet. On Load the service is cloned, and each of the clone's settings
 * objects is wrapped in a row item bound through the BindingSource, with the default row chosen by
 * matching names. Grid handlers check names, keep at most one row marked default, open a separate
 * editor from the Edit column and set IsDirty, while ListChanged carries added, deleted and reset
 * rows over to the clone. ApplyChanges then refills the real service's settings from the bound
 * rows. NotificationService has to be set before the control loads, because Load reads it only
 * once.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
    public sealed partial class NotificationManagerMailEditor : UserControl, IPropertySheet, INotificationSettingsEditor
    {
        public NotificationManagerMailEditor()
        {
            InitializeComponent();

            // The Edit column has no DataPropertyName, so this cell supplies its own displayed
            // text instead of a bound value.
            this._column_edit.CellTemplate = new DataGridViewEditingCell();

            Dock = DockStyle.Fill;

            // The binding source's ListChanged in InitializeComponent is no change: a page never shown (never loaded) applies nothing.
            IsDirty = false;
        }

        public NotificationManagerMailEditor(IEmailNotificationService notificationService) : this()
        {
            NotificationService = notificationService;
        }

        #region auxillary classes

        private class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell
        {
            protected override object GetValue(int rowIndex)
            {
                // The new-row placeholder has no item behind it, so it shows no Edit text.
                if (rowIndex == DataGridView.NewRowIndex) return string.Empty;

                return Resources.Strings.Edit;
            }
        }

        /// <summary>
        /// Row item for the grid. Name reads and writes the wrapped settings directly, but
        /// IsDefault is kept only on this wrapper and reaches the service's DefaultItem only
        /// through ApplyChanges.
        /// </summary>
        sealed public class EmailNotificationSettingsDataGridViewEditor
        {
            private readonly IEmailNotificationSettings _settings;
            private readonly INotificationManager _notificationManager;

            /// <summary>
            /// Gives an item with fresh settings and no manager, so EditSettings does nothing for
            /// it.
            /// </summary>
            public EmailNotificationSettingsDataGridViewEditor() : this(null, new EmailNotificationSettings(),false) {}

            public EmailNotificationSettingsDataGridViewEditor(INotificationManager notificationManager, IEmailNotificationSettings settings, bool isDefault)
            {
                Constraints.ParameterNotNull(settings, "settings");

                _notificationManager = notificationManager;
                _settings = settings;

                IsDefault = isDefault;
            }

            public string Name
            {
                get { return _settings.Name; }
                set { _settings.Name = value; }
            }

            public bool IsDefault { get; set; }

            internal IEmailNotificationSettings UnWrap()
            {
                return _settings;
            }

            /// <summary>
            /// Opens the settings editor on the wrapped object itself, so any edits land in the
            /// same object that ApplyChanges later adds to the service.
            /// </summary>
            internal void EditSettings()
            {
                if (_notificationManager == null) return;

                EmailNotificationSettingsEditor.EditEmailNotificationSettings(false, Tools.UndoServices.UndoPolicy.Current, _notificationManager, _settings);
            }
        }

        #endregion

        #region IPropertySheet

        public bool IsDirty { get; set; }

        public bool IsHelpAvailable
        {
            get { return true; }
        }

        public void ShowHelp()
        {
            HelpUtilities.ShowTopic(this, @"NotificationManager");
        }

        /// <summary>
        /// Gathers the ErrorText that CellValidating left on rows, one per line; the page is valid
        /// only when no row carries an error.
        /// </summary>
        public bool Validate(out string message)
        {
            var sb = new StringBuilder();

            if (_bindingSource.Count > 0)
            {
                foreach (var row in _dataGridView_settings.Rows.OfType<DataGridViewRow>().Where(r => !string.IsNullOrEmpty(r.ErrorText)))
                {
                    sb.AppendLine(row.ErrorText);
                }
            }

            message = sb.ToString();

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Clears the service's list and re-adds the wrapped objects in grid order. For example,
        /// rows A (default) and B give settings [A, B] with DefaultItem "A". If several rows were
        /// marked default, the last one wins; if none was, DefaultItem is not assigned here.
        /// </summary>
        public void ApplyChanges()
        {
            NotificationService.Settings.Clear();

            foreach (EmailNotificationSettingsDataGridViewEditor settings in _bindingSource)
            {
                var emailSettings = settings.UnWrap();

                NotificationService.Settings.Add(emailSettings);

                if (settings.IsDefault) NotificationService.Settings.DefaultItem = emailSettings.Name;
            }
        }

        public IEmailNotificationService NotificationService { get; set; }

        #endregion

        #region event handlers

        private void OnNotificationManagerMailEditor_Load(object sender, EventArgs e)
        {
            if (NotificationService != null)
            {
                // The rows wrap the clone's settings objects, not the service's own list.
                _serviceClone = (IEmailNotificationService)NotificationService.Clone();

                var list = new BindingList<EmailNotificationSettingsDataGridViewEditor>();

                foreach (var settings in _serviceClone.Settings)
                {
                    // The default flag is derived by name: a row is default when its name equals
                    // the clone's DefaultItem.
                    list.Add(new EmailNotificationSettingsDataGridViewEditor(NotificationService.NotificationManager, settings, _serviceClone.Settings.DefaultItem == settings.Name));
                }

                _bindingSource.DataSource = list;
            }

            // Binding the new list raises ListChanged, which sets IsDirty; this resets it so that
            // a freshly loaded page counts as unchanged.
            IsDirty = false;

            // With no service, or a read-only one, the whole page stays disabled.
            Enabled = NotificationService != null && !NotificationService.IsReadOnly;
        }

        private void OnDataGridView_settings_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Header cells, rows past the bound items and the new-row placeholder are not
            // validated.
            if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count || _dataGridView_settings.Rows[e.RowIndex].IsNewRow) return;

            if (e.ColumnIndex == _column_name.Index)
            {
                // FormattedValue is the text being committed; the bound Name has not changed yet.
                var name = (string)e.FormattedValue;

                if (string.IsNullOrEmpty(name))
                {
                    _dataGridView_settings.Rows[e.RowIndex].ErrorText = Resources.Strings.SMSNotificationSettingNameNotEmpty;
                    e.Cancel = true;
                    return;
                }

                // The name is compared with ==, which is case-sensitive, against every other
                // committed row. Two rows "Mail" and "Mail" fail, but "Mail" and "mail" pass.
                if (_dataGridView_settings.Rows.OfType<DataGridViewRow>().Where(row => row.Index != e.RowIndex && !row.IsNewRow)
                                           .Count(row => ((EmailNotificationSettingsDataGridViewEditor) row.DataBoundItem).Name == name) > 0)
                {
                    _dataGridView_settings.Rows[e.RowIndex].ErrorText = Resources.Strings.NameIsNotUnique;
                    // Cancelling keeps the cell in edit mode until the name is fixed; the row's
                    // ErrorText is what Validate reports.
                    e.Cancel = true;
                    return;
                }

                _dataGridView_settings.Rows[e.RowIndex].ErrorText = null;
            }
        }

        private void OnDataGridView_settings_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _dataGridView_settings.Rows.Count || _dataGridView_settings.Rows[e.RowIndex].IsNewRow) return;

            // Mono's BindingSource raises no ItemChanged when the grid writes a bound item's
            // property, so a value typed into a row marks the sheet dirty here.
            IsDirty = true;

            // Checking one row's default box clears it on all other rows. Those writes raise this
            // handler again, but with false, so they go no further.
            if (e.ColumnIndex == _column_isDefault.Index && (bool)_dataGridView_settings[e.ColumnIndex, e.RowIndex].Value)
            {
                for (int i = 0, cnt = _dataGridView_settings.Rows.Count; i < cnt; ++i)
                {
                    if (i != e.RowIndex) _dataGridView_settings[e.ColumnIndex, i].Value = false;
                }
            }
        }

        private void OnDataGridView_settings_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Deletion is refused when the selection includes the new-row placeholder.
            e.Cancel = _dataGridView_settings.SelectedRows.OfType<DataGridViewRow>()
                                             .Any(row => row.IsNewRow);
        }

        private void OnBindingSource_AddingNew(object sender, AddingNewEventArgs e)
        {
            // The new item gets a name that differs from every current row name, built from a
            // resource base name, and it refers back to the service.
            var newSettings = new EmailNotificationSettings(
                ArrayUtilities.CreateUniqueName(_bindingSource
                                                    .OfType<EmailNotificationSettingsDataGridViewEditor>()
                                                    .Select(settings => settings.Name)
                                                    .ToList(), Resources.Strings.EmailNotificationSettings))
                {NotificationService = NotificationService};

            var item = new EmailNotificationSettingsDataGridViewEditor(NotificationService.NotificationManager,newSettings, false);

            e.NewObject = item;
        }

        private void OnDataGridView_settings_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count) return;

            if (_column_isDefault.Index == e.ColumnIndex)
            {
                // A checkbox click stays pending until it is committed, so it is committed here to
                // raise CellValueChanged at once.
                _dataGridView_settings.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
            else if (_column_edit.Index == e.ColumnIndex)
            {
                var item = (EmailNotificationSettingsDataGridViewEditor)_bindingSource[e.RowIndex];

                item.EditSettings();

                // The page becomes dirty only if the editor left the settings dirty; |= keeps any
                // earlier change.
                IsDirty |= item.UnWrap().IsDirty;

                // Repaints the binding source's current row so that values changed by the editor
                // show.
                _dataGridView_settings.InvalidateRow(_bindingSource.Position);
            }
        }

        private void OnDataGridView_settings_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _bindingSource.Count) return;

            if (_column_isDefault.Index == e.ColumnIndex)
            {
                // A double click is committed too, so that both toggles of a fast double click
                // take effect.
                _dataGridView_settings.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void OnBindingSource_ListChanged(object sender, ListChangedEventArgs e)
        {
            IsDirty = true;

            // Every list change marks the sheet dirty, including changes that return early below
            // without touching the clone. Mono's BindingSource raises ListChanged from EndInit in
            // InitializeComponent, before Load has made the clone.
            if (_serviceClone == null || e.NewIndex < 0 || e.NewIndex >= _serviceClone.Settings.Count) return;
            
            // Structural changes are mirrored into the clone by index, which relies on the clone's
            // list keeping the grid's order. Other change types, such as ItemChanged, only set
            // IsDirty.
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                {
                    _serviceClone.Settings.Add(((EmailNotificationSettingsDataGridViewEditor)_bindingSource[e.NewIndex]).UnWrap());
                }
                break;
                case ListChangedType.ItemDeleted:
                {
                    _serviceClone.Settings.RemoveAt(e.NewIndex);
                }
                break;
                case ListChangedType.Reset:
                {
                    // On a reset, the clone's list is rebuilt from every bound row.
                    _serviceClone.Settings.Clear();

                    foreach (EmailNotificationSettingsDataGridViewEditor settings in _bindingSource)
                    {
                        _serviceClone.Settings.Add(settings.UnWrap());
                    }
                }
                break;
            }
        }

        #endregion

        #region fields

        /// <summary>
        /// Stays null until Load runs with a service; ListChanged checks for that.
        /// </summary>
        private IEmailNotificationService _serviceClone;
        IContainer components;

        DataGridView _dataGridView_settings;
        BindingSource _bindingSource;
        ErrorProvider _errorProvider;
        DataGridViewTextBoxColumn _column_name;
        DataGridViewCheckBoxColumn _column_isDefault;
        DataGridViewTextBoxColumn _column_edit;

        #endregion

        /// <summary>
        /// Disposing the container also disposes the binding source and the error provider, since
        /// both were created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
