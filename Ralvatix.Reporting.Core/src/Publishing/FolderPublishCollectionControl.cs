/*
 * Property sheet page that edits a collection of folder publish options in a grid. The incoming
 * collection is wrapped in a BindingList of editor objects that the grid binds to through a
 * BindingSource, so row edits, additions and deletions touch only those editors until ApplyChanges
 * rebuilds the original collection from them. Any list change marks the page dirty, and row
 * validation requires names that are non-empty, unique and free of semicolons. At most one row
 * keeps the default flag as the current item changes, and a read-only mode disables the grid and
 * grays it out.
 */
namespace Ralvatix.Reporting.Core.Publishing {
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.UIBlocks;
    using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Reporting.Core.Resources;
    using System.Globalization;

    public sealed partial class FolderPublishCollectionControl : UserControl, IPropertySheet, IDirtyState, IHelpAvailable {
        public FolderPublishCollectionControl() : this(null) {}

        public FolderPublishCollectionControl(FolderPublishOptionsCollection options) : this(options, false) {}

        public FolderPublishCollectionControl(FolderPublishOptionsCollection options, bool isReadOnly) {
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
            // Every cell in the edit column renders as the link-like Edit text defined by the
            // nested cell class at the bottom of this class.
            m_editOptionsColumn.CellTemplate = new DataGridViewEditingCell();
            // The setter enumerates the value, so it is only assigned for a non-null collection.
            if (options != null)
                this.FolderPublishOptions = options;
            // Binding the list raises ListChanged, which OnListChanged turns into IsDirty = true,
            // so the flag is cleared after loading.
            this.IsDirty = false;
            this.IsReadOnly = isReadOnly;
        }

        #region Public properties and methods
        private FolderPublishOptionsCollection m_folderPublishOptions;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FolderPublishOptionsCollection FolderPublishOptions {
            get { return m_folderPublishOptions; }
            set {
                // Discard any pending edit against the old list before the data source is
                // switched.
                m_bindingSource.CancelEdit();
                m_folderPublishOptions = value;
                m_folderPublishOptionsToEdit = new BindingList<FolderPublishOptionsEditor>();
                // An editor is flagged default when its option's Name equals the collection's
                // DefaultItem.
                foreach (var folderPublish in m_folderPublishOptions)
                    m_folderPublishOptionsToEdit.Add(new FolderPublishOptionsEditor(folderPublish, folderPublish.Name.Equals(m_folderPublishOptions.DefaultItem)));
                m_bindingSource.DataSource = m_folderPublishOptionsToEdit;
            }
        }

        public IServiceProvider Services { get; set; }

        private bool _isReadOnly = false;

        public bool IsReadOnly {
            get { return _isReadOnly; }
            private set { _isReadOnly = value; this.UpdateUI(); }
        }
        #endregion

        #region IsDirty Members

        public bool IsDirty { get; set; }

        #endregion

        #region IValidatable Members

        /// <summary>
        /// Always accepts; the per-row checks happen in OnRowValidating while the user edits.
        /// </summary>
        public bool Validate(out string message) {
            message = String.Empty;
            return true;
        }

        #endregion

        #region IApplyChanges Members

        public void ApplyChanges() {
            // Rebuilds the collection from the editors in grid order; DefaultItem takes the name
            // of the last editor flagged default and is not assigned here when none is.
            m_folderPublishOptions.Clear();
            foreach (var folderPublish in m_folderPublishOptionsToEdit) {
                m_folderPublishOptions.Add(folderPublish.Create());
                if (folderPublish.IsDefault) {
                    m_folderPublishOptions.DefaultItem = folderPublish.Name;
                }
            }
        }

        #endregion

        #region IHelpEnabled Members

        public bool IsHelpAvailable {
          get { return true; }
        }

        public void ShowHelp() {
            HelpUtilities.ShowTopic(this, "reportmanager_folderpubs");
        }

        #endregion

        #region DataGridView events

        private void OnRowValidating(object sender, DataGridViewCellCancelEventArgs e) {
            // Skips the header and the new-row placeholder, whose index is negative or past the
            // bound items.
            if (e.RowIndex < 0 || e.RowIndex >= m_folderPublishOptionsToEdit.Count)
                return;

            var message = String.Empty;
            var name = m_folderPublishOptionsToEdit[e.RowIndex].Name;
            // Checks run in this order and only the first failure is reported; for names A, B, A,
            // validating row 2 fails the uniqueness test because row 0 matches.
            if (String.IsNullOrEmpty(name))
                message = Strings.FolderOptionsNameIsEmpty;
            else if (!this.IsNameUnique(name, e.RowIndex))
                message = Strings.FolderOptionsNameIsNotUnique;
            else if (name.Contains(";"))
                message = Strings.FolderOptionsNameNotContainComma;
            
            if (!String.IsNullOrEmpty(message)) {
               using (MessageDialog dialog = new MessageDialog(message)) {
                   dialog.ShowDialog(this);
               }
               // Cancelling keeps the user on the invalid row until it is corrected.
               e.Cancel = true;
            }
        }

        private void OnAddingNew(object sender, AddingNewEventArgs e) {
           // New rows start with a name that no existing editor uses, so they pass the uniqueness
           // check.
           var newItem = new FolderPublishOptionsEditor() { Name = this.GetUniqueName() };
           e.NewObject = newItem;
        }

        private void OnDataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
           // Deletion is refused whenever the selection includes the new-row placeholder.
           e.Cancel = m_dataGridView.SelectedRows.OfType<DataGridViewRow>().Any(row => row.IsNewRow);
        }

        private void OnCurrentChanged(object sender, EventArgs e) {
           var currentItem = (FolderPublishOptionsEditor)m_bindingSource.Current;
           // No need to check whether we have more than one rows there - only one will have primary key enabled at any given time
           if (currentItem != null && currentItem.IsDefault) {
              // When the current item is the default, every other editor still flagged default is
              // cleared and its row repainted so its check box updates.
              for (var i = 0; i < m_folderPublishOptionsToEdit.Count; ++i) {
                 if ((!Object.ReferenceEquals(m_folderPublishOptionsToEdit[i], currentItem)) && m_folderPublishOptionsToEdit[i].IsDefault) {
                    m_dataGridView.InvalidateRow(i);                    
                    m_folderPublishOptionsToEdit[i].IsDefault = false;
                 }
              }
           }
        }

        private void OnCellContentClick(object sender, DataGridViewCellEventArgs e) {            
            if (e.RowIndex < 0 || e.RowIndex >= m_folderPublishOptionsToEdit.Count) 
                return;
            // Only clicks in the edit column open the editor, which receives the Services
            // provider.
            if (m_editOptionsColumn.Index == e.ColumnIndex)
                m_folderPublishOptionsToEdit[e.RowIndex].Edit(Services);
        }
        #endregion

        private void OnListChanged(object sender, ListChangedEventArgs e) {
            this.IsDirty = true;
        }

        /// <summary>
        /// Working copies bound to the grid; the original collection changes only in ApplyChanges.
        /// </summary>
        private BindingList<FolderPublishOptionsEditor> m_folderPublishOptionsToEdit = new BindingList<FolderPublishOptionsEditor>();

        #region Helper methods
        private bool IsNameUnique(string name, int skipIndex) {
            for (var i = 0; i < m_folderPublishOptionsToEdit.Count; ++i) {
                // The comparison is ordinal and case-sensitive, and skipIndex excludes the row
                // being validated.
                if (i != skipIndex && String.Equals(name, m_folderPublishOptionsToEdit[i].Name))
                    return false;
            }
            return true;
        }

        private string GetUniqueName() {
            var index = 1;
            var name = Strings.DefaultFolderPublishOptionsName;
            var again = false;
            // Each time the candidate matches an item, the next numbered variant is tried and the
            // scan restarts; with base name N and existing items N and N1, the loop tries N1,
            // rescans, and returns N2.
            do {
                again = false;
                foreach (var item in m_folderPublishOptionsToEdit) {
                    if (item.Name.Equals(name)) {
                        name = String.Format(CultureInfo.InvariantCulture, "{0}{1}", Strings.DefaultFolderPublishOptionsName, index++);
                        again = true;
                        break;
                    }
                }
            } while (again);

            return name;
        }

        private void UpdateUI() {
           m_folderOptionsLabel.Enabled = !this.IsReadOnly;
           m_dataGridView.Enabled = !_isReadOnly;
           m_dataGridView.AllowUserToAddRows = !_isReadOnly;
           m_dataGridView.EnableHeadersVisualStyles = !_isReadOnly;
           m_dataGridView.SelectionMode = _isReadOnly ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
           // In read-only mode headers and cells are grayed and the selection colors equal the
           // normal colors, so selected cells are not highlighted.
           if (_isReadOnly) {
               foreach (DataGridViewColumn column in m_dataGridView.Columns) {
                   column.HeaderCell.Style.ForeColor = System.Drawing.Color.Gray;
               }
               foreach (DataGridViewRow row in m_dataGridView.Rows) {
                   row.HeaderCell.Style.ForeColor = System.Drawing.Color.Gray;
               }
               
               m_dataGridView.DefaultCellStyle.ForeColor = System.Drawing.Color.Gray;
               m_dataGridView.DefaultCellStyle.SelectionBackColor = m_dataGridView.DefaultCellStyle.BackColor;
               m_dataGridView.DefaultCellStyle.SelectionForeColor = m_dataGridView.DefaultCellStyle.ForeColor;
           }
        }
        #endregion

        /// <summary>
        /// Cell type used for the edit column; it shows blank text on the placeholder row and the
        /// localized Edit text on every other row.
        /// </summary>
        private class DataGridViewEditingCell : DataGridViewTextBoxLikeLinkCell {
            protected override object GetValue(int rowIndex) {
                if (rowIndex == this.DataGridView.NewRowIndex)
                    return string.Empty;
                return Strings.Edit;
            }
        }
    }
}
