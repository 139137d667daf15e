/*
 * Wizard page that edits a RebinderGroup in place: assigning Group fills a list of its sources and
 * a grid with one row per rebinder. The source buttons call AddSource and RemoveSource on the
 * group, the Enabled check box writes straight to the row's rebinder, and the masks column edits
 * the rebinder's masks through DataGridViewMaskCell. After a source removal or a masks edit the
 * mapped-tag counts are recomputed, and after each change SetDirtyEvent is raised.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Rebinding.DataGridViewExtensions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace Ralvatix.ObjectModel.Rebinding.Design
{
    /// <summary>
    /// Wizard page of object rebinding: the source objects of the group, and per object to rebind
    /// whether it is rebound, its masks over the sources and how many of its tags they map.
    /// </summary>
    public sealed class ObjectRebindingControl : UserControl, IWizardPage
    {
        private readonly ListBox _sourcesListBox;
        private readonly Button _addSourceButton;
        private readonly Button _removeSourceButton;
        private readonly DataGridView _rebindersGrid;
        private readonly DataGridViewCheckBoxColumn _enabledColumn;
        private readonly DataGridViewMaskColumn _masksColumn;
        private readonly DataGridViewTextBoxColumn _mappedColumn;
        /// <summary>
        /// Null until Group is set; while null, the list and grid are empty and the source buttons
        /// do nothing.
        /// </summary>
        private RebinderGroup _group;

        public event SetDirtyDelegate SetDirtyEvent;

        public ObjectRebindingControl()
        {
            _sourcesListBox = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            _addSourceButton = new Button { Text = Strings.RebindSelectEtalonObject, Dock = DockStyle.Top, AutoSize = true };
            _removeSourceButton = new Button { Text = Strings.Delete, Dock = DockStyle.Top, AutoSize = true };
            _addSourceButton.Click += AddSourceButtonOnClick;
            _removeSourceButton.Click += RemoveSourceButtonOnClick;

            var buttonsPanel = new Panel { Dock = DockStyle.Right, Width = 160 };
            buttonsPanel.Controls.Add(_removeSourceButton);
            buttonsPanel.Controls.Add(_addSourceButton);
            var sourcesPanel = new Panel { Dock = DockStyle.Top, Height = 110 };
            sourcesPanel.Controls.Add(_sourcesListBox);
            sourcesPanel.Controls.Add(buttonsPanel);

            _enabledColumn = new DataGridViewCheckBoxColumn { HeaderText = Strings.Enabled, Width = 60 };
            var objectColumn = new DataGridViewTextBoxColumn { HeaderText = Strings.RebindingObject, ReadOnly = true, Width = 200 };
            var tagsColumn = new DataGridViewTextBoxColumn { HeaderText = Strings.RebindingTagsCount, ReadOnly = true, Width = 60 };
            _masksColumn = new DataGridViewMaskColumn { HeaderText = Strings.RebindingMasks, Width = 250 };
            _mappedColumn = new DataGridViewTextBoxColumn { HeaderText = Strings.RebindingMappedTagsCount, ReadOnly = true, Width = 60 };

            _rebindersGrid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.CellSelect
            };
            _rebindersGrid.Columns.AddRange(_enabledColumn, objectColumn, tagsColumn, _masksColumn, _mappedColumn);
            _rebindersGrid.CurrentCellDirtyStateChanged += RebindersGridOnCurrentCellDirtyStateChanged;
            _rebindersGrid.CellValueChanged += RebindersGridOnCellValueChanged;
            _rebindersGrid.CellEndEdit += RebindersGridOnCellEndEdit;

            Controls.Add(_rebindersGrid);
            Controls.Add(sourcesPanel);
            Size = new System.Drawing.Size(640, 400);
        }

        /// <summary>
        /// Setting the group rebuilds both the sources list and the rebinder grid from it; later
        /// edits go into that same group object.
        /// </summary>
        public RebinderGroup Group
        {
            get { return _group; }
            set
            {
                _group = value;
                FillSources();
                FillRebinders();
            }
        }

        #region IWizardPage

        Control IWizardPage.Control
        {
            get { return this; }
        }

        /// <summary>
        /// The page accepts every wizard action; its edits are already applied to the group.
        /// </summary>
        public bool Verify(WizardAction action)
        {
            return true;
        }

        #endregion

        private void FillSources()
        {
            _sourcesListBox.Items.Clear();
            if (_group == null)
                return;
            foreach (var source in _group.Sources)
                _sourcesListBox.Items.Add(source);
        }

        private void FillRebinders()
        {
            _rebindersGrid.Rows.Clear();
            if (_group == null)
                return;
            foreach (var rebinder in _group.Rebinders)
            {
                // Values go to the columns in the order they were added; the masks cell receives
                // the Rebinder itself, which DataGridViewMaskCell shows as a summary and edits.
                int index = _rebindersGrid.Rows.Add(rebinder.Enabled, rebinder.ObjectName, rebinder.TagsCount, rebinder, rebinder.MappedTagsCount);
                // The row's Tag is how the handlers find the rebinder again, whatever the cells
                // hold.
                _rebindersGrid.Rows[index].Tag = rebinder;
            }
        }

        /// <summary>
        /// Recomputes MappedTagsCount for each row and repaints its masks cell so the shown summary
        /// matches the rebinder's current masks.
        /// </summary>
        private void RefreshMappedCounts()
        {
            foreach (DataGridViewRow row in _rebindersGrid.Rows)
            {
                var rebinder = (Rebinder)row.Tag;
                row.Cells[_mappedColumn.Index].Value = rebinder.MappedTagsCount;
                _rebindersGrid.InvalidateCell(row.Cells[_masksColumn.Index]);
            }
        }

        private void OnSetDirty()
        {
            var handler = SetDirtyEvent;
            if (handler != null)
                handler();
        }

        private void AddSourceButtonOnClick(object sender, EventArgs e)
        {
            if (_group == null)
                return;

            using (var form = new PeekProjectElementForm())
            {
                form.IsMultySelect = false;
                form.Text = Strings.RebindSelectEtalonObject;
                // If any rebinder is a library object, the reference object is picked from the
                // library; otherwise from the project.
                form.CurrentPeekStyle = _group.Rebinders.Any(r => r.IsLibraryObject)
                    ? PeekStyle.PeekFromLibrary
                    : PeekStyle.PeekFromProject;
                form.SetTypesToSelect(new Type[] { typeof(TaggedObject) });
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;

                // A selection that is not a TaggedObjectHolderTreeNode is ignored, with nothing
                // changed.
                var node = form.SelectedItem as TaggedObjectHolderTreeNode;
                if (node == null)
                    return;

                _group.AddSource(node);
                FillSources();
                OnSetDirty();
            }
        }

        private void RemoveSourceButtonOnClick(object sender, EventArgs e)
        {
            // With no item selected the cast gives null and the click does nothing.
            var source = _sourcesListBox.SelectedItem as SourceObject;
            if (_group == null || source == null)
                return;

            _group.RemoveSource(source);
            FillSources();
            // Counts and mask summaries are read from the rebinders again after the removal.
            RefreshMappedCounts();
            OnSetDirty();
        }

        /// <summary>
        /// Without this commit a check box cell reports its new value through CellValueChanged only
        /// after it loses focus.
        /// </summary>
        private void RebindersGridOnCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check box change is committed at once, so Enabled follows the click.
            if (_rebindersGrid.IsCurrentCellDirty && _rebindersGrid.CurrentCell.ColumnIndex == _enabledColumn.Index)
                _rebindersGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void RebindersGridOnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the Enabled column is handled here; a negative row index, as for the header, is
            // ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != _enabledColumn.Index)
                return;

            var row = _rebindersGrid.Rows[e.RowIndex];
            ((Rebinder)row.Tag).Enabled = Convert.ToBoolean(row.Cells[e.ColumnIndex].Value);
            OnSetDirty();
        }

        /// <summary>
        /// The masks editor changes the rebinder's masks in place, so ending an edit in that column
        /// only needs the counts refreshed and the dirty event raised.
        /// </summary>
        private void RebindersGridOnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != _masksColumn.Index)
                return;

            RefreshMappedCounts();
            OnSetDirty();
        }
    }
}
