/*
 * Shows a designer control for editing the column settings of a complex data source. The list
 * m_columns is the working copy of those settings, and the DataGridView draws it in virtual mode.
 * Grid column 0 holds row numbers, each later grid column maps to one entry of m_columns, and each
 * row maps to one slot of a column's Locators array. Each toolbar action follows the same
 * sequence: change m_columns, pad the locator arrays to an equal length, update the grid's columns
 * and rows through UpdateDataGridView, then write the list back to the descriptor through
 * OnDataChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using TD.SandBar;

namespace Ralvatix.ObjectModel.DataSources.Design
{
    internal sealed class ComplexDataSourceControl2 : UserControl
    {
        /// <summary>
        /// Offset between a grid column index and an m_columns index, because the row-number column
        /// takes grid position 0. For example, grid column 3 maps to m_columns[2].
        /// </summary>
        const int StartColumnIndex = 1;
        const int NumbexColumnIndex = 0;
        readonly ComplexDataSourceDescriptorSheet m_sheet;
        readonly MenuButtonItem m_deleteAllButton;
        IContainer components;
        TD.SandBar.ToolBar m_toolBar;
        ButtonItem m_addColumnButton;
        DropDownMenuItem m_editColumnMenu;
        DropDownMenuItem m_removeColumnMenu;
        DataGridView m_grid;
        DataGridViewTextBoxColumn m_numberColumn;
        /// <summary>
        /// Created lazily by GetLinkFont and shared by the default cell style of every data column.
        /// Dispose releases it.
        /// </summary>
        Font m_linkFont;
        /// <summary>
        /// Kept in the same order as the grid's data columns. UpdateDataGridView and the cell
        /// handlers rely on that order when they convert indexes.
        /// </summary>
        List<ColumnSettings> m_columns = new List<ColumnSettings>();

        public ComplexDataSourceControl2(ComplexDataSourceDescriptorSheet sheet)
        {
            m_sheet = sheet;

            // Must run first, because it creates the grid and the menus that the following lines
            // attach handlers to.
            InitializeComponent();

            m_deleteAllButton = new MenuButtonItem(
                Strings.RemoveAllColumns,
                OnRemoveAllColumns);

            m_grid.CellDoubleClick += OnCellEditClick;

            m_editColumnMenu.Activate += OnEditColumnMenuActivate;
            // Both drop-down menus share one Activate handler, which only shows a hint to pick an
            // item from the list.
            m_removeColumnMenu.Activate += OnEditColumnMenuActivate;

            // Context is assigned before Columns so that the grid refresh triggered by the Columns
            // setter can already resolve locators against it.
            Context = DataSourceDescriptor.GetOwnerNode();
            if (DataSourceDescriptor.Columns != null)
            {
                Columns = DataSourceDescriptor.Columns;
            }

            UpdateReadOnlyState(m_sheet.IsReadOnly);
        }

        #region API

        /// <summary>
        /// The getter returns a new array holding the list's current entries. The setter clones
        /// every incoming entry, so later edits here do not change the caller's objects, and then
        /// appends one grid column per entry.
        /// </summary>
        public ColumnSettings[] Columns
        {
            get
            {
                return m_columns.ToArray();
            }
            set
            {
                m_columns = new List<ColumnSettings>(value);
                for (int i = 0; i < m_columns.Count; i++)
                {
                    m_columns[i] = (ColumnSettings) m_columns[i].Clone();
                }
                UpdateDataGridView(CollectionChangeAction.Add, -1);
            }
        }

        #endregion

        ComplexDataSource2Descriptor DataSourceDescriptor
        {
            get
            {
                return (ComplexDataSource2Descriptor)m_sheet.DataSourceDescriptor;
            }
        }

        object Context
        {
            get; set;
        }

        #region Event handlers

        /// <summary>
        /// Disables the whole control, including the toolbar and the grid, rather than individual
        /// buttons.
        /// </summary>
        public void UpdateReadOnlyState(bool isReadOnly)
        {
            Enabled = !isReadOnly;
        }
        
        void OnAddColumnButton(object sender, EventArgs e)
        {
            // For a new column, every existing name is passed as invalid. The aggregate type and
            // the date-time interval start from the defaults set here.
            var dialog = new ColumnEditorDialog(m_sheet.ParameterDescriptors, Context)
                             {
                                 AggregateType = AggregateType.Middle,
                                 DateTimeInterval = new DateTimeInterval(
                                     1, DateTimeUnit.Year, DateTimeRounding.FromBegin, 1,
                                     DateTimeUnit.Second),
                                 InvalidNames = GetInvalidNames(String.Empty)
                             };

            using (dialog)
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    var settings = GetColumnSettings(dialog);

                    m_columns.Add(settings);

                    // Runs before the grid update, so the row count computed there already
                    // reflects the padded arrays.
                    UpdateLocatorsToMaxLength();
                    
                    // The new entry is last in m_columns, so the grid column is appended at the
                    // matching position.
                    UpdateDataGridView(CollectionChangeAction.Add, m_columns.Count - 1);

                    OnDataChanged();
                }
            }
        }

        /// <summary>
        /// Pushes the whole column list to the descriptor after each change; no incremental update
        /// is made.
        /// </summary>
        void OnDataChanged()
        {
            DataSourceDescriptor.Columns = Columns;
        }

        /// <summary>
        /// Rebuilds the menu on every popup, so it always lists the current column names.
        /// </summary>
        void OnEditColumnMenuBeforePopup(object sender, MenuPopupEventArgs e)
        {
            m_editColumnMenu.Items.Clear();

            foreach (var settings in m_columns)
            {
                m_editColumnMenu.Items.Add(settings.Name, OnEditColumn);
            }
        }

        void OnEditColumn(object sender, EventArgs e)
        {
            // The clicked menu item's text is the column name that OnEditColumnMenuBeforePopup
            // gave it. The loop below edits the first column with that name.
            var item = (MenuButtonItem) sender;

            for (int i = 0; i < m_columns.Count; i++)
            {
                if (m_columns[i].Name == item.Text)
                {
                    var dialog = new ColumnEditorDialog(m_sheet.ParameterDescriptors, Context)
                                     {
                                         ColumnName = m_columns[i].Name, 
                                         ColumnType = m_columns[i].Type,
                                         Locators = m_columns[i].Locators,
                                         IsBasedOnTrend = m_columns[i].IsBasedOnTrend,
                                         AggregateType = m_columns[i].AggregateType,
                                         DateTimeInterval = m_columns[i].DateTimeInterval,
                                         SettingsGroup = m_columns[i].SettingsGroup,
                                         EndTimeParameter = m_columns[i].EndTimeParameter,
                                         AggregateTypeParameter = m_columns[i].AggregateTypeParameter,
                                         DateTimeIntervalParameter = m_columns[i].DateTimeIntervalParameter,
                                         InvalidNames = GetInvalidNames(m_columns[i].Name)
                                     };

                    using (dialog)
                    {
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            // Replaces the entry with a new ColumnSettings object instead of
                            // changing the old one. A Refresh then renames the existing grid
                            // column in place.
                            m_columns[i] = GetColumnSettings(dialog);

                            UpdateLocatorsToMaxLength();

                            UpdateDataGridView(CollectionChangeAction.Refresh, i);

                            OnDataChanged();
                        }
                    }
                    break;
                }
            }
        }

        void OnRemoveColumnMenuBeforePopup(object sender, MenuPopupEventArgs e)
        {
            m_removeColumnMenu.Items.Clear();

            foreach (var settings in m_columns)
            {
                m_removeColumnMenu.Items.Add(settings.Name, OnRemoveColumn);
            }

            // The remove-all item is created once in the constructor and added again after the
            // per-column items on every popup.
            m_removeColumnMenu.Items.Add(m_deleteAllButton);
        }

        void OnRemoveColumn(object sender, EventArgs e)
        {
            var item = (MenuButtonItem)sender;

            for (int i = 0; i < m_columns.Count; i++)
            {
                if (m_columns[i].Name == item.Text)
                {
                    string message = StringUtilities.Format(
                        Strings.RemoveColumnQuestion, m_columns[i].Name);

                    if (MessageBox.Show(message, HostConfiguration.Instance.Name, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) ==
                        DialogResult.OK)
                    {
                        // The list entry and the grid column are removed at the same index, which
                        // keeps the two sequences aligned.
                        m_columns.RemoveAt(i);

                        UpdateDataGridView(CollectionChangeAction.Remove, i);
                        OnDataChanged();
                    }
                    break;
                }
            }
        }

        void OnRemoveAllColumns(object sender, EventArgs e)
        {
            if (
                MessageBox.Show(Strings.RemoveAllColumnsQuestion, HostConfiguration.Instance.Name,
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                m_columns.Clear();

                // An index of -1 removes every grid column after the row-number column.
                UpdateDataGridView(CollectionChangeAction.Remove, -1);
                OnDataChanged();
            }
        }

        /// <summary>
        /// Virtual-mode callback. Column 0 shows a 1-based row number, so row index 0 displays "1".
        /// Other cells show the hint path of the locator in that slot. Strings.NoValue appears for
        /// an empty slot, such as padding added by UpdateLocatorsToMaxLength, or for a cell outside
        /// the list.
        /// </summary>
        void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex == NumbexColumnIndex)
            {
                e.Value = (e.RowIndex + 1).ToString(CultureInfo.CurrentUICulture);
                return;
            }

            int columnIndex = e.ColumnIndex - StartColumnIndex;
            if (columnIndex >= 0 && columnIndex < m_columns.Count && e.RowIndex >= 0 && e.RowIndex < m_columns[columnIndex].Locators.Length)
            {
                var columnSettings = m_columns[columnIndex];
                if (e.RowIndex < columnSettings.Locators.Length)
                {
                    var locator = columnSettings.Locators[e.RowIndex];
                    if (locator != null)
                    {
                        e.Value = locator.GetHintPath(Context);
                        return;
                    }
                }
            }

            e.Value = Strings.NoValue;
        }

        /// <summary>
        /// Handles both CellDoubleClick and CellContentClick. Clicks on the row-number column give
        /// a negative column index and are ignored.
        /// </summary>
        void OnCellEditClick(object sender, DataGridViewCellEventArgs e)
        {
            int columnIndex = e.ColumnIndex - StartColumnIndex;
            if (columnIndex >= 0 && columnIndex < m_columns.Count && e.RowIndex >= 0 && e.RowIndex < m_columns[columnIndex].Locators.Length)
            {
                var columnSettings = m_columns[columnIndex];
                if (e.RowIndex < columnSettings.Locators.Length)
                {
                    // BeginInvoke opens the modal editor only after the grid has finished
                    // processing the click. The lambda captures columnSettings and e.RowIndex from
                    // this call.
                    BeginInvoke(
                        new SimpleAction(
                            () =>
                            {
                                using (AttributeDescriptorLocatorEditorForm form = new AttributeDescriptorLocatorEditorForm(columnSettings.Locators[e.RowIndex], Context))
                                {

                                    if (form.ShowDialog(this) == DialogResult.OK)
                                    {
                                        // Writes the chosen locator straight into the existing
                                        // array of that ColumnSettings entry. Unlike the toolbar
                                        // actions, this path does not call UpdateDataGridView.
                                        columnSettings.Locators[e.RowIndex] = form.AttributeDescriptorLocator;
                                        OnDataChanged();
                                    }
                                }
                            }));
                }
            }
        }

        /// <summary>
        /// Turns the cell's background light red when the locator cannot find its tag under
        /// Context, or when the tag has no attribute descriptor with the locator's
        /// AttributeDescriptorName. Empty slots keep the normal style.
        /// </summary>
        void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            int columnIndex = e.ColumnIndex - StartColumnIndex;
            if (columnIndex >= 0 && columnIndex < m_columns.Count && e.RowIndex >= 0 && e.RowIndex < m_columns[columnIndex].Locators.Length)
            {
                var columnSettings = m_columns[columnIndex];
                if (e.RowIndex < columnSettings.Locators.Length)
                {
                    var locator = columnSettings.Locators[e.RowIndex];
                    if (locator != null)
                    {
                        var tag = (TagDescriptor)locator.Find(Context);
                        if(tag == null || tag.AttributeDescriptors[columnSettings.Locators[e.RowIndex].AttributeDescriptorName] == null)
                        {
                            e.CellStyle.BackColor = Color.FromArgb(255, 100, 100);
                        }
                    }
                }
            }
        }

        static void OnEditColumnMenuActivate(object sender, EventArgs e)
        {
            MessageBox.Show(Strings.SelectFromList, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the underlined font once from the control's current Font and returns the cached
        /// instance on later calls.
        /// </summary>
        Font GetLinkFont()
        {
            if (m_linkFont == null)
            {
                m_linkFont = FontHelper.CreateFont(Font, FontStyle.Underline);
            }
            return m_linkFont;
        }

        static ColumnSettings GetColumnSettings(ColumnEditorDialog dialog)
        {
            return new ColumnSettings(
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
        }

        /// <summary>
        /// Array.Resize pads a shorter array with nulls or cuts a longer one. When the length
        /// already matches, the new ColumnSettings reuses the same array instance.
        /// </summary>
        static ColumnSettings ResizeLocatorArray(ColumnSettings settings, int locatorsLength)
        {
            var locators = settings.Locators;
            if (locators.Length != locatorsLength)
            {
                Array.Resize(ref locators, locatorsLength);
            }

            return new ColumnSettings(
                settings.Name, settings.Type, 
                locators, 
                settings.IsBasedOnTrend,
                settings.AggregateType,
                settings.DateTimeInterval, settings.SettingsGroup,
                settings.EndTimeParameter,
                settings.AggregateTypeParameter,
                settings.DateTimeIntervalParameter
                )
                   ;
        }

        /// <summary>
        /// Applies one change to the grid's columns, then rebuilds the rows. For Add and Refresh,
        /// an index of -1 means every entry of m_columns; otherwise it names a single entry. For
        /// Remove, an index of -1 means every data column. An action other than Add, Remove or
        /// Refresh throws.
        /// </summary>
        void UpdateDataGridView(CollectionChangeAction action, int index)
        {
            switch (action)
            {
                case CollectionChangeAction.Add:
                    if (index == -1)
                    {
                        // Appends a grid column for each entry without removing any data columns
                        // already present.
                        foreach (ColumnSettings settings in m_columns)
                        {
                            m_grid.Columns.Add(
                                new DataGridViewTextBoxColumn
                                    {
                                        Name = settings.Name,
                                        HeaderText = settings.Name,
                                        CellTemplate = new DataGridViewTextBoxLikeLinkCell(),
                                        DefaultCellStyle = new DataGridViewCellStyle { Font = GetLinkFont() }
                                    });
                        }
                    } else
                    {
                        m_grid.Columns.Add(
                            new DataGridViewTextBoxColumn
                            {
                                Name = m_columns[index].Name,
                                HeaderText = m_columns[index].Name,
                                CellTemplate = new DataGridViewTextBoxLikeLinkCell(),
                                DefaultCellStyle = new DataGridViewCellStyle { Font = GetLinkFont() }
                            });
                    }


                    break;

                case CollectionChangeAction.Remove:
                    if (index == -1)
                    {
                        while (m_grid.Columns.Count > StartColumnIndex)
                        {
                            m_grid.Columns.RemoveAt(StartColumnIndex);
                        }
                    }
                    else
                    {
                        m_grid.Columns.RemoveAt(index + StartColumnIndex);
                    }
                    break;

                case CollectionChangeAction.Refresh:
                    if (index == -1)
                    {
                        for (int i = 0; i < m_columns.Count; i++)
                        {
                            m_grid.Columns[i + StartColumnIndex].Name = m_columns[i].Name;
                            m_grid.Columns[i + StartColumnIndex].HeaderText = m_columns[i].Name;
                        }
                    }
                    else
                    {
                        m_grid.Columns[index + StartColumnIndex].Name = m_columns[index].Name;
                        m_grid.Columns[index + StartColumnIndex].HeaderText = m_columns[index].Name;
                    }
                    break;

                default:
                    throw new ArgumentOutOfRangeException("action");
            }

            // The row count is the longest Locators array. With arrays of lengths 2 and 4, the
            // grid gets 4 rows, and rows 3 and 4 of the first column show Strings.NoValue.
            var rowsCount = 0;
            foreach (var columnSettings in m_columns)
            {
                if (columnSettings.Locators.Length > rowsCount)
                {
                    rowsCount = columnSettings.Locators.Length;
                }
            }

            // Clearing the rows and setting RowCount makes the virtual-mode grid request cell
            // values again through OnCellValueNeeded.
            m_grid.Rows.Clear();
            m_grid.RowCount = rowsCount;
            m_grid.Invalidate();
        }

        /// <summary>
        /// Returns every column name except the one given, so a column being edited may keep its
        /// own name.
        /// </summary>
        string[] GetInvalidNames(string columnName)
        {
            return m_columns.Where(column => column.Name != columnName).Select(column => column.Name).ToArray();
        }

        /// <summary>
        /// Pads every column's Locators to the longest length in the list. For example, lengths 3
        /// and 5 both become 5, and the shorter array gets two null slots at the end.
        /// </summary>
        void UpdateLocatorsToMaxLength()
        {
            int locatorsLength = 0;
            foreach (var columnSetting in m_columns)
            {
                if (columnSetting.Locators.Length > locatorsLength)
                {
                    locatorsLength = columnSetting.Locators.Length;
                }
            }

            for (int i = 0; i < m_columns.Count; i++)
            {
                m_columns[i] = ResizeLocatorArray(m_columns[i], locatorsLength);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Also releases the lazily created link font, which is not registered in components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // CreateFont may hand back the shared DefaultFont, which must stay undisposed.
            if (disposing && m_linkFont != null && m_linkFont != FontHelper.DefaultFont)
            {
                m_linkFont.Dispose();
                m_linkFont = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the toolbar with its add, edit and remove items and the read-only, virtual-mode
        /// grid that starts with only the frozen row-number column. It also connects the toolbar
        /// and grid event handlers.
        /// </summary>
        void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(ComplexDataSourceControl2));
            m_toolBar = new TD.SandBar.ToolBar();
            m_addColumnButton = new ButtonItem();
            m_editColumnMenu = new DropDownMenuItem();
            m_removeColumnMenu = new DropDownMenuItem();
            m_grid = new DataGridView();
            m_numberColumn = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)m_grid).BeginInit();
            SuspendLayout();

            m_toolBar.Guid = new Guid("f7b22add-26c8-4367-92a2-a4d3d22c7f70");
            m_toolBar.Items.AddRange(new ToolbarItemBase[] { m_addColumnButton, m_editColumnMenu, m_removeColumnMenu });
            resources.ApplyResources(m_toolBar, "m_toolBar");
            m_toolBar.Name = "m_toolBar";
            m_toolBar.Renderer = new WhidbeyRenderer();

            m_addColumnButton.Icon = (Icon)resources.GetObject("m_addColumnButton.Icon");
            resources.ApplyResources(m_addColumnButton, "m_addColumnButton");
            m_addColumnButton.Activate += OnAddColumnButton;

            m_editColumnMenu.BeginGroup = true;
            m_editColumnMenu.Icon = (Icon)resources.GetObject("m_editColumnMenu.Icon");
            resources.ApplyResources(m_editColumnMenu, "m_editColumnMenu");
            m_editColumnMenu.BeforePopup += OnEditColumnMenuBeforePopup;

            m_removeColumnMenu.BeginGroup = true;
            m_removeColumnMenu.Icon = (Icon)resources.GetObject("m_removeColumnMenu.Icon");
            resources.ApplyResources(m_removeColumnMenu, "m_removeColumnMenu");
            m_removeColumnMenu.BeforePopup += OnRemoveColumnMenuBeforePopup;

            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.BackgroundColor = SystemColors.Window;
            m_grid.BorderStyle = BorderStyle.Fixed3D;
            m_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_grid.Columns.AddRange(new DataGridViewColumn[] { m_numberColumn });
            resources.ApplyResources(m_grid, "m_grid");
            m_grid.Name = "m_grid";
            m_grid.ReadOnly = true;
            m_grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_grid.VirtualMode = true;
            m_grid.CellValueNeeded += OnCellValueNeeded;
            m_grid.CellPainting += OnCellPainting;
            m_grid.CellContentClick += OnCellEditClick;

            m_numberColumn.Frozen = true;
            resources.ApplyResources(m_numberColumn, "m_numberColumn");
            m_numberColumn.Name = "m_numberColumn";
            m_numberColumn.ReadOnly = true;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_grid);
            Controls.Add(m_toolBar);
            Name = "ComplexDataSourceControl";
            ((ISupportInitialize)m_grid).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
