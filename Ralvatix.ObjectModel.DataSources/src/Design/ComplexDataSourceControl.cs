/*
 * Lets the user build a set of named columns, each holding an array of attribute descriptor
 * locators, and shows them in a virtual-mode grid where each locator index is a row. The toolbar
 * add button and the edit and remove drop-down menus open dialogs, update the shared column list,
 * call UpdateLocatorsToMaxLength so every locator array has the same length, and then call
 * UpdateDataGridView to match the grid columns and row count to that list. The grid does not store
 * values: CellValueNeeded and CellPainting read the locators on demand, and a cell click opens a
 * locator editor that writes back into the column's array. Every successful change raises
 * DataChanged. Context and Report must be set before the dialogs are used, because they are passed
 * to the editors and to locator lookups.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TD.SandBar;
using Ralvatix.Tools;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using System.Collections.Generic;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TagManaging;
using System.ComponentModel.Design.Serialization;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Reporting.Core.Model;

#endregion


namespace Ralvatix.ObjectModel.DataSources.Design
{
    /// <summary>
    /// Represents the complex data source control.
    /// </summary>
    internal class ComplexDataSourceControl : UserControl
    {
        #region Private fields

        /// <summary>
        /// Index of number column in data grid view.
        /// </summary>
        private const int NumbexColumnIndex = 0;

        /// <summary>
        /// Index of first locator column in data grid view.
        /// </summary>
        private const int StartColumnIndex = 1;

        /// <summary>
        /// List of columns.
        /// </summary>
        private List<ColumnSettings> m_columns = new List<ColumnSettings>();

        /// <summary>
        /// "Remove all columns" menu button.
        /// </summary>
        private readonly MenuButtonItem m_deleteAllButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// "Add column" button.
        /// </summary>
        private ButtonItem m_addColumnButton;

        /// <summary>
        /// "Edit column" menu.
        /// </summary>
        private DropDownMenuItem m_editColumnMenu;

        /// <summary>
        /// "Remove column" menu.
        /// </summary>
        private DropDownMenuItem m_removeColumnMenu;

        /// <summary>
        /// Toolbar.
        /// </summary>
        private TD.SandBar.ToolBar m_toolBar;

        /// <summary>
        /// Number column.
        /// </summary>
        private DataGridViewTextBoxColumn m_numberColumn;

        /// <summary>
        /// Grid for displaying the data.
        /// </summary>
        private DataGridView m_grid;

        /// <summary>
        /// Underlined font shared by the locator columns.
        /// </summary>
        private Font m_underlineFont;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the columns are changed.
        /// </summary>
        public event EventHandler DataChanged;

        #endregion

        #region Construction

        /// <summary>
        /// Creates an instance of the complex data source control.
        /// </summary>
        public ComplexDataSourceControl()
        {
            // Must run first, because it creates the grid, toolbar and menus that the following
            // lines subscribe to.
            InitializeComponent();

            // Created once and kept for the lifetime of the control; OnRemoveColumnMenuBeforePopup
            // appends this same item each time it rebuilds the remove menu.
            m_deleteAllButton = new MenuButtonItem(Strings.RemoveAllColumns, OnRemoveAllColumns);

            // The designer already wires CellContentClick to the same handler, so clicking a
            // cell's link-like content or double-clicking anywhere in a cell both open the locator
            // editor.
            m_grid.CellDoubleClick += OnCellEditClick;
            // Both drop-down headers share this handler, which only shows a hint to pick a column
            // from the list; the real work happens in the per-column items added at popup time.
            m_editColumnMenu.Activate += OnEditColumnMenuActivate;
            m_removeColumnMenu.Activate += OnEditColumnMenuActivate;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets control context.
        /// </summary>
        /// <value>Control context.</value>
        public object Context
        {
            // Passed to both editor dialogs and to the locators' GetHintPath and Find calls, so it
            // has to be set before the grid paints or any dialog opens.
            set;
            get;
        }

        /// <summary>
        /// Gets or sets current report.
        /// </summary>
        /// <value>The report.</value>
        public Report Report
        {
            // Only handed to ColumnEditorDialog; nothing else in this control reads it.
            set;
            get;
        }

        /// <summary>
        /// Gets or sets columns.
        /// </summary>
        /// <value>Columns.</value>
        public ColumnSettings[] Columns
        {
            get
            {
                // ToArray returns a new array, but its elements are the list's own ColumnSettings
                // instances.
                return m_columns.ToArray();
            }
            set
            {
                // Null input makes the List constructor throw; an empty array leaves the control
                // with only the number column and zero rows.
                m_columns = new List<ColumnSettings>(value);
                for (int i = 0; i < m_columns.Count; i++)
                {
                    // Each entry is replaced by its Clone result, so later replacements and
                    // locator edits in this control work on those objects rather than on the
                    // caller's instances.
                    m_columns[i] = (ColumnSettings)m_columns[i].Clone();
                }

                // Index -1 strips the old locator columns, then adds one grid column per entry,
                // and resets the row count.
                UpdateDataGridView(CollectionChangeAction.Remove, -1);
                // The Add pass with index -1 appends one grid column per entry and then sets the
                // row count to the longest locator array.
                UpdateDataGridView(CollectionChangeAction.Add, -1);
            }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Verify control's values.
        /// </summary>
        /// <param name="isShowUI">Is show UI to user.</param>
        public bool Verify(bool isShowUI)
        {
            // Always reports success, whatever isShowUI is, so callers never see a failed check
            // from this control.
            return true;
        }
        #endregion

        #region Handling UI Events

        /// <summary>
        /// OnAddColumnButton the add column button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void OnAddColumnButton(object sender, EventArgs e)
        {
            // The using block disposes the dialog whether the user confirms or cancels.
            using (ColumnEditorDialog dialog = new ColumnEditorDialog(Report, Context))
            {
                // To add a new column we will create empty dialog.
                dialog.AggregateType = AggregateType.Middle;
                // Preset interval for a new column; the user can change it in the dialog before
                // confirming.
                dialog.DateTimeInterval = new DateTimeInterval(1, DateTimeUnit.Hour, DateTimeRounding.RoundToLower, 1, DateTimeUnit.Second);

                // Fill in the invalid names for this dialog.
                dialog.InvalidNames = GetInvalidNames(string.Empty);

                // On cancel nothing changes and no event is raised.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The new column is appended at the end, which is why the grid update below
                    // passes Count - 1.
                    ColumnSettings settings = GetColumnSettings(dialog);
                    m_columns.Add(settings);
                    // Padding runs before the grid update, so the row count computed there already
                    // covers the new column; e.g. a new column with 4 locators next to one with 2
                    // leaves both with 4, and the shorter one gets two null slots.
                    UpdateLocatorsToMaxLength();
                    UpdateDataGridView(CollectionChangeAction.Add, m_columns.Count - 1);

                    // Fire the data changed event.
                    EventHandler handler = DataChanged;
                    // The handler is read into a local first so a subscriber removing itself
                    // between the null check and the call cannot cause a null reference.
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// OnEditColumnMenu the edit column menu popup.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="TD.SandBar.MenuPopupEventArgs"/> instance containing the event data.
        /// </param>
        private void OnEditColumnMenuBeforePopup(object sender, MenuPopupEventArgs e)
        {
            // The menu is rebuilt on every popup so its items always match the current column
            // names and order.
            m_editColumnMenu.Items.Clear();
            for (int i = 0; i < m_columns.Count; i++)
            {
                // Each item's text is the column name; OnEditColumn finds the column again by
                // comparing against that text.
                m_editColumnMenu.Items.Add(m_columns[i].Name, OnEditColumn);
            }
        }

        /// <summary>
        /// OnEditColumns for the specified column.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void OnEditColumn(object sender, EventArgs e)
        {
            // The sender is one of the MenuButtonItem entries created in
            // OnEditColumnMenuBeforePopup.
            MenuButtonItem button = (MenuButtonItem)sender;

            for (int i = 0; i < m_columns.Count; i++)
            {
                // Matches on the first column with this name; names are expected to be unique
                // because GetInvalidNames supplies the other names to the dialog.
                if (m_columns[i].Name == button.Text)
                {
                    using (ColumnEditorDialog dialog = new ColumnEditorDialog(Report, Context))
                    {
                        // These assignments load every ColumnSettings field into the dialog;
                        // GetColumnSettings and ResizeLocatorArray copy the same set of fields, so
                        // a new field has to be added in all three places.
                        dialog.ColumnName = m_columns[i].Name;
                        dialog.ColumnType = m_columns[i].Type;
                        dialog.Locators = m_columns[i].Locators;
                        dialog.IsBasedOnTrend = m_columns[i].IsBasedOnTrend;
                        dialog.AggregateType = m_columns[i].AggregateType;
                        dialog.DateTimeInterval = m_columns[i].DateTimeInterval;
                        dialog.SettingsGroup = m_columns[i].SettingsGroup;
                        dialog.EndTimeParameter = m_columns[i].EndTimeParameter;
                        dialog.AggregateTypeParameter = m_columns[i].AggregateTypeParameter;
                        dialog.DateTimeIntervalParameter = m_columns[i].DateTimeIntervalParameter;

                        // Fill in the invalid names for this dialog.
                        dialog.InvalidNames = GetInvalidNames(m_columns[i].Name);

                        // Do the dialog.
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            // The whole entry is replaced with fresh settings built from the
                            // dialog; padding then evens out the locator lengths, and Refresh
                            // renames only grid column i + 1 before the row count is recomputed.
                            m_columns[i] = GetColumnSettings(dialog);
                            UpdateLocatorsToMaxLength();
                            UpdateDataGridView(CollectionChangeAction.Refresh, i);

                            // Fire the data changed event.
                            EventHandler handler = DataChanged;
                            if (handler != null)
                            {
                                handler(this, EventArgs.Empty);
                            }
                        }
                    }

                    // Returns after the first matching column whether the dialog was confirmed or
                    // cancelled.
                    return;
                }
            }
        }

        #region Remove column menu

        /// <summary>
        /// OnRemoveColumnMenu the remove column menu popup.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="TD.SandBar.MenuPopupEventArgs"/> instance containing the event data.
        /// </param>
        private void OnRemoveColumnMenuBeforePopup(object sender, MenuPopupEventArgs e)
        {
            // Rebuilt on every popup, like the edit menu, so the items reflect the current
            // columns.
            m_removeColumnMenu.Items.Clear();
            for (int i = 0; i < m_columns.Count; i++)
            {
                m_removeColumnMenu.Items.Add(m_columns[i].Name, OnRemoveColumn);
            }
            // The remove-all item always comes after the per-column items, even when there are no
            // columns.
            m_removeColumnMenu.Items.Add(m_deleteAllButton);
        }

        /// <summary>
        /// OnRemoveColumns for the specified column.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void OnRemoveColumn(object sender, EventArgs e)
        {
            // The sender is an item created in OnRemoveColumnMenuBeforePopup, whose text is a
            // column name.
            MenuButtonItem button = (MenuButtonItem)sender;

            for (int i = 0; i < m_columns.Count; i++)
            {
                if (m_columns[i].Name == button.Text)
                {
                    // The removal is only carried out after the user confirms with OK.
                    DialogResult result = MessageBox.Show(
                        StringUtilities.Format(Strings.RemoveColumnQuestion, m_columns[i].Name),
                        HostConfiguration.Instance.Name,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question);

                    if (result == DialogResult.OK)
                    {
                        // The list entry is removed before the grid column, and UpdateDataGridView
                        // then maps list index i to grid column i + StartColumnIndex; e.g.
                        // removing entry 2 drops grid column 3.
                        m_columns.RemoveAt(i);
                        UpdateDataGridView(CollectionChangeAction.Remove, i);

                        // Fire the data changed event.
                        EventHandler handler = DataChanged;
                        if (handler != null)
                        {
                            handler(this, EventArgs.Empty);
                        }
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// OnRemoveAllColumns all the all columns.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void OnRemoveAllColumns(object sender, EventArgs e)
        {
            // One confirmation covers every column.
            DialogResult result = MessageBox.Show(
                Strings.RemoveAllColumnsQuestion,
                HostConfiguration.Instance.Name,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question);

            if (result == DialogResult.OK)
            {
                // Clearing the list before the update makes the recomputed row count 0, so the
                // grid ends with only the number column and no rows.
                m_columns.Clear();
                UpdateDataGridView(CollectionChangeAction.Remove, -1);

                // Fire the data changed event.
                EventHandler handler = DataChanged;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Grid View

        /// <summary>
        /// OnCellValueNeeded the cell value needed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.DataGridViewCellValueEventArgs"/> instance containing the event data.
        /// </param>
        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // In virtual mode the grid asks for every cell value here instead of storing it.
            if (e.ColumnIndex == NumbexColumnIndex)
            {
                // Row numbers are one-based; row index 0 shows "1".
                e.Value = (e.RowIndex + 1).ToString(CultureInfo.CurrentUICulture);
            }
            else
            {
                // Maps the grid column to a list index, e.g. grid column 1 becomes list index 0;
                // the number column gives -1 and would fall through to the NoValue text.
                int index = e.ColumnIndex - StartColumnIndex;
                if (index >= 0 && index < m_columns.Count)
                {
                    if (e.RowIndex >= 0 && e.RowIndex < m_columns[index].Locators.Length)
                    {
                        ColumnSettings column = m_columns[index];
                        if (e.RowIndex < column.Locators.Length)
                        {
                            if (column.Locators[e.RowIndex] != null)
                            {
                                // The displayed text is the locator's hint path resolved with
                                // Context.
                                e.Value = column.Locators[e.RowIndex].GetHintPath(Context);
                                return;
                            }
                        }
                    }
                }

                // Used for any cell without a locator, including the null slots left by padding
                // shorter arrays.
                e.Value = Strings.NoValue;
            }
        }

        /// <summary>
        /// OnCellEditClick the cell edit click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.DataGridViewCellEventArgs"/> instance containing the event data.
        /// </param>
        private void OnCellEditClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same column-to-list mapping as OnCellValueNeeded; clicks on the number column or the
            // header row (row -1) are ignored.
            int index = e.ColumnIndex - StartColumnIndex;
            if (index >= 0 && index < m_columns.Count)
            {
                if (e.RowIndex >= 0 && e.RowIndex < m_columns[index].Locators.Length)
                {
                    SimpleAction action = null;
                    {
                        ColumnSettings column = m_columns[index];
                        if (e.RowIndex < column.Locators.Length)
                        {
                            if (action == null)
                            {
                                // The delegate captures the column object and the row index, so
                                // the edit writes into that column's locator array even though it
                                // runs later.
                                action = new SimpleAction(delegate
                                {
                                    // The editor starts from the current locator, which can be
                                    // null for a padded slot.
                                    using (AttributeDescriptorLocatorEditorForm dialog = new AttributeDescriptorLocatorEditorForm(column.Locators[e.RowIndex], Context))
                                    {
                                        if (dialog.ShowDialog(this) == DialogResult.OK)
                                        {
                                            // The locator is written into the array in place, so
                                            // the list entry itself is not replaced; Invalidate
                                            // makes the grid pull the new hint path through
                                            // OnCellValueNeeded.
                                            column.Locators[e.RowIndex] = dialog.AttributeDescriptorLocator;
                                            m_grid.Invalidate();

                                            // Fire the data changed event.
                                            EventHandler handler = DataChanged;
                                            if (handler != null)
                                            {
                                                handler(this, EventArgs.Empty);
                                            }
                                        }
                                    }
                                });
                            }

                            // BeginInvoke queues the modal dialog on the message loop, so it opens
                            // only after the grid has finished handling the current click.
                            BeginInvoke(action);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// OnCellPainting the cell painting.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.DataGridViewCellPaintingEventArgs"/> instance containing the event data.
        /// </param>
        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Only the background color is changed; the grid still draws the cell itself with the
            // adjusted style.
            int index = e.ColumnIndex - StartColumnIndex;
            if (index >= 0 && index < m_columns.Count)
            {
                if (e.RowIndex >= 0 && e.RowIndex < m_columns[index].Locators.Length)
                {
                    ColumnSettings column = m_columns[index];
                    if (e.RowIndex < column.Locators.Length)
                    {
                        if (column.Locators[e.RowIndex] != null)
                        {
                            // The locator is resolved against Context and the result is treated as
                            // a TagDescriptor; a null result marks the cell as broken.
                            TagDescriptor tag = (TagDescriptor)column.Locators[e.RowIndex].Find(Context);
                            // A cell is also marked when the tag exists but has no attribute
                            // descriptor with the locator's attribute name.
                            if (tag == null || tag.AttributeDescriptors[column.Locators[e.RowIndex].AttributeDescriptorName] == null)
                            {
                                // Light red background flags a locator that cannot be resolved;
                                // null locators keep the normal color.
                                e.CellStyle.BackColor = Color.FromArgb(0xFF, 100, 100);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Shown when the user activates a drop-down header itself instead of one of its column
        /// items.
        /// </summary>
        private static void OnEditColumnMenuActivate(object sender, EventArgs e)
        {
            MessageBox.Show(Strings.SelectFromList, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Builds a new ColumnSettings from the dialog's current values, so the returned object
        /// shares no list slot with the previous entry.
        /// </summary>
        private static ColumnSettings GetColumnSettings(ColumnEditorDialog dialog)
        {
            ColumnSettings settings = new ColumnSettings(
                dialog.ColumnName,
                dialog.ColumnType,
                dialog.Locators,
                dialog.IsBasedOnTrend,
                dialog.AggregateType,
                dialog.DateTimeInterval,
                dialog.SettingsGroup,
                dialog.EndTimeParameter,
                dialog.AggregateTypeParameter,
                dialog.DateTimeIntervalParameter);

            return settings;
        }

        /// <summary> 
        /// Resizes the locator array.
        /// </summary>
        /// <param name="settings">The column settings.</param>
        /// <param name="locatorsLength">Length of the locators array.</param>
        /// <returns>Column settings with new locator array length.</returns>
        private static ColumnSettings ResizeLocatorArray(ColumnSettings settings, int locatorsLength)
        {
            // Array.Resize creates a new array when the length differs, copying existing entries
            // and padding with null or truncating; e.g. 2 locators resized to 4 gives two trailing
            // nulls.
            Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator[] locators = settings.Locators;
            // When the length already matches, the same array instance is handed to the new
            // settings.
            if (locators.Length != locatorsLength)
            {
                Array.Resize(ref locators, locatorsLength);
            }

            // A new settings object is always returned, even when nothing was resized, so the
            // caller replaces the list entry every time.
            return new ColumnSettings(
                settings.Name, 
                settings.Type,
                locators,
                settings.IsBasedOnTrend,
                settings.AggregateType,
                settings.DateTimeInterval,
                settings.SettingsGroup,
                settings.EndTimeParameter,
                settings.AggregateTypeParameter,
                settings.DateTimeIntervalParameter);
        }


        /// <summary>
        /// Updates the data grid view.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="index">The index.</param>
        /// <exception cref="ArgumentOutOfRangeException">action</exception>
        private void UpdateDataGridView(CollectionChangeAction action, int index)
        {
            // Index -1 means all columns for each action; any other index is a list index, mapped
            // to grid column index + StartColumnIndex.
            switch (action)
            {
                case CollectionChangeAction.Add:
                    {
                        if (index == -1)
                        {
                            for (int i = 0; i < m_columns.Count; i++)
                            {
                                // Each locator column uses the link-like cell template and the
                                // shared underline font, so its cells look clickable.
                                m_grid.Columns.Add(new DataGridViewTextBoxColumn
                                {
                                    Name = m_columns[i].Name,
                                    HeaderText = m_columns[i].Name,
                                    CellTemplate = new Ralvatix.Tools.UIBlocks.DataGridViewTextBoxLikeLinkCell(),
                                    DefaultCellStyle =
                                    {
                                        Font = GetUnderlineFont()
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Always appended at the end of the grid, so index must be the last
                            // list entry, as OnAddColumnButton passes it.
                            m_grid.Columns.Add(new DataGridViewTextBoxColumn
                            {
                                Name = m_columns[index].Name,
                                HeaderText = m_columns[index].Name,
                                CellTemplate = new Ralvatix.Tools.UIBlocks.DataGridViewTextBoxLikeLinkCell(),
                                DefaultCellStyle =
                                {
                                    Font = GetUnderlineFont()
                                }
                            });
                        }
                    }
                    break;

                case CollectionChangeAction.Remove:
                    {
                        if (index == -1)
                        {
                            // Stops at StartColumnIndex so the frozen number column at index 0
                            // stays.
                            while (m_grid.Columns.Count > StartColumnIndex)
                            {
                                m_grid.Columns.RemoveAt(StartColumnIndex);
                            }
                        }
                        else
                        {
                            // The list entry must already be removed, because list index i lines
                            // up with grid column i + 1 before removal.
                            m_grid.Columns.RemoveAt(index + StartColumnIndex);
                        }
                    }
                    break;

                case CollectionChangeAction.Refresh:
                    {
                        if (index == -1)
                        {
                            for (int i = 0; i < m_columns.Count; i++)
                            {
                                // Refresh only renames existing grid columns and changes their
                                // headers; it assumes the grid already has one column per list
                                // entry.
                                m_grid.Columns[i + StartColumnIndex].Name = m_columns[i].Name;
                                m_grid.Columns[i + StartColumnIndex].HeaderText = m_columns[i].Name;
                            }
                        }
                        else
                        {
                            m_grid.Columns[index + StartColumnIndex].Name = m_columns[index].Name;
                            m_grid.Columns[index + StartColumnIndex].HeaderText = m_columns[index].Name;
                        }
                    }
                    break;

                default:
                    // Only Add, Remove and Refresh are handled.
                    throw new ArgumentOutOfRangeException("action");
            }

            // Row count is the longest locator array; e.g. columns with 3 and 5 locators give 5
            // rows, and the shorter column shows NoValue in its last two rows.
            int maxLength = 0;
            foreach (ColumnSettings settings in m_columns)
            {
                if (settings.Locators.Length > maxLength)
                {
                    maxLength = settings.Locators.Length;
                }
            }

            // Rows are cleared before RowCount is set so every virtual row is recreated and its
            // values requested again.
            m_grid.Rows.Clear();
            m_grid.RowCount = maxLength;
            m_grid.Invalidate();
        }

        /// <summary>
        /// Gets the underlined font shared by the locator columns.
        /// </summary>
        private Font GetUnderlineFont()
        {
            // Created on first use and reused by every locator column; Dispose releases it.
            if (m_underlineFont == null)
            {
                // Built from the control's Font at that moment, so a later Font change does not
                // update the columns that already use it.
                m_underlineFont = new Font(Font, FontStyle.Underline);
            }

            return m_underlineFont;
        }

        /// <summary>
        /// Gets the invalid names for the specified column name.
        /// </summary>
        /// <param name="columnName">Name of the column.</param>
        private string[] GetInvalidNames(string columnName)
        {
            // Collects every name except the one being edited; e.g. with A, B and C, editing B
            // yields A and C, while adding passes an empty string and so gets all names.
            List<string> invalidNames = new List<string>();
            foreach (ColumnSettings column in m_columns)
            {
                if (column.Name != columnName)
                {
                    invalidNames.Add(column.Name);
                }
            }

            return invalidNames.ToArray();
        }

        /// <summary>
        /// Makes all locator arrays of the same length.
        /// </summary>
        private void UpdateLocatorsToMaxLength()
        {
            // Finds the longest locator array, then resizes every column to it; e.g. lengths 1, 3
            // and 2 all become 3.
            int maxLength = 0;
            foreach (ColumnSettings column in m_columns)
            {
                if (column.Locators.Length > maxLength)
                {
                    maxLength = column.Locators.Length;
                }
            }

            for (int i = 0; i < m_columns.Count; i++)
            {
                // Each entry is replaced by the new settings object from ResizeLocatorArray, even
                // when its length already matched.
                m_columns[i] = ResizeLocatorArray(m_columns[i], maxLength);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The shared font is owned by this control and not by the grid columns, so it is
                // released here and the field cleared.
                if (m_underlineFont != null)
                {
                    m_underlineFont.Dispose();
                    m_underlineFont = null;
                }
            }

            // The base call disposes child controls, including the grid whose columns referenced
            // the font.
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComplexDataSourceControl));
            this.m_toolBar = new TD.SandBar.ToolBar();
            this.m_addColumnButton = new TD.SandBar.ButtonItem();
            this.m_editColumnMenu = new TD.SandBar.DropDownMenuItem();
            this.m_removeColumnMenu = new TD.SandBar.DropDownMenuItem();
            this.m_grid = new System.Windows.Forms.DataGridView();
            this.m_numberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_toolBar
            // 
            this.m_toolBar.Guid = new System.Guid("f7b22add-26c8-4367-92a2-a4d3d22c7f70");
            this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_addColumnButton,
            this.m_editColumnMenu,
            this.m_removeColumnMenu});
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
            // 
            // m_addColumnButton
            // 
            this.m_addColumnButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_addColumnButton.Icon")));
            resources.ApplyResources(this.m_addColumnButton, "m_addColumnButton");
            this.m_addColumnButton.Activate += new System.EventHandler(this.OnAddColumnButton);
            // 
            // m_editColumnMenu
            // 
            this.m_editColumnMenu.BeginGroup = true;
            this.m_editColumnMenu.Icon = ((System.Drawing.Icon)(resources.GetObject("m_editColumnMenu.Icon")));
            resources.ApplyResources(this.m_editColumnMenu, "m_editColumnMenu");
            this.m_editColumnMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this.OnEditColumnMenuBeforePopup);
            // 
            // m_removeColumnMenu
            // 
            this.m_removeColumnMenu.BeginGroup = true;
            this.m_removeColumnMenu.Icon = ((System.Drawing.Icon)(resources.GetObject("m_removeColumnMenu.Icon")));
            resources.ApplyResources(this.m_removeColumnMenu, "m_removeColumnMenu");
            this.m_removeColumnMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this.OnRemoveColumnMenuBeforePopup);
            // 
            // m_grid
            // 
            this.m_grid.AllowUserToAddRows = false;
            this.m_grid.AllowUserToDeleteRows = false;
            this.m_grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_numberColumn});
            resources.ApplyResources(this.m_grid, "m_grid");
            this.m_grid.Name = "m_grid";
            this.m_grid.ReadOnly = true;
            this.m_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_grid.VirtualMode = true;
            this.m_grid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValueNeeded);
            this.m_grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.OnCellPainting);
            this.m_grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEditClick);
            // 
            // m_numberColumn
            // 
            this.m_numberColumn.Frozen = true;
            resources.ApplyResources(this.m_numberColumn, "m_numberColumn");
            this.m_numberColumn.Name = "m_numberColumn";
            this.m_numberColumn.ReadOnly = true;
            // 
            // ComplexDataSourceControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_grid);
            this.Controls.Add(this.m_toolBar);
            this.Name = "ComplexDataSourceControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_grid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
