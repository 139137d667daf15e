/*
 * Edits a HistoryGroupDataSource2Descriptor taken from the sheet: its list of history item
 * settings, its date-time interval, and its end-time, interval and granulation parameter names.
 * The constructor loads the descriptor's HistoryGroup into _list, a list of builders that is the
 * only row store for a virtual-mode grid. The grid reads its cells from _list, and combo edits
 * come back into it. Adding, deleting, editing, dropping and bulk changes change _list and then
 * rebuild the descriptor's HistoryGroup from the whole list. The parameter combos and the interval
 * control write straight to the descriptor through handlers that are detached while those controls
 * are being filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DateTimeTools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    /// <summary>
    /// The sheet's DataSourceDescriptor must be a HistoryGroupDataSource2Descriptor. Every access
    /// casts it directly, so any other type throws InvalidCastException.
    /// </summary>
    internal sealed class HistoryGroupDataSource2Editor : UserControl
    {
        /// <summary>
        /// Starts false. Only the IsReadOnly setter changes it, and the setter also switches the
        /// control's Enabled state.
        /// </summary>
        private bool _isReadOnly;
        /// <summary>
        /// Set once in the constructor. It supplies the descriptor, the parameter descriptors for
        /// the three combos, and the starting read-only state.
        /// </summary>
        private readonly HistoryGroupDataSourceDescriptorSheet _sheet;
        /// <summary>
        /// Grid row i shows _list[i], so the order of this list is the grid's row order. The add
        /// button replaces the whole reference with the list returned by the selection form, while
        /// the other edit paths change it in place.
        /// </summary>
        private List<HistoryItemSettingsBuilder> _list;
        /// <summary>
        /// Compared with the clicked column index to decide whether a header click flips the
        /// current order or starts a new ascending sort.
        /// </summary>
        private int _lastSortColumnIndex;
        /// <summary>
        /// Designer container that owns the ImageList created in InitializeComponent. Dispose
        /// releases it.
        /// </summary>
        private IContainer components;
        private DateTimeIntervalControl2 m_dateTimeIntervalControl;
        private DataGridView m_dataGridView;
        private ComboBox m_endTimeParameterCombo;
        private Label m_endTimeParameterLabel;
        private ComboBox m_intervalParameterCombo;
        private Label label1;
        private ToolStrip m_toolStrip;
        private ToolStripButton m_addToolStripBtn;
        private ToolStripButton m_delToolStripBtn;
        private ToolStripSeparator m_toolStripSeparator;
        /// <summary>
        /// Drop-down filled by InitToolBar with one menu item per PointInIntervalIfMany value. The
        /// IfNone button next to it is filled the same way.
        /// </summary>
        private ToolStripDropDownButton m_pointInIntervalIfManyBtn;
        private ToolStripDropDownButton m_pointInIntervalIfNoneBtn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private ToolStripButton _editToolStripButton;
        /// <summary>
        /// The six column fields from here to m_contextColumn are added to the grid in this order.
        /// That order gives indexes 0 to 5, which GridCellValueNeeded, GridCellValuePushed and
        /// GridColumnHeaderMouseClick switch on.
        /// </summary>
        private DataGridViewImageColumn m_locatorValidColumn;
        private DataGridViewTextBoxColumn m_locatorNameColumn;
        private DataGridViewTextBoxColumn m_historyGroupColumn;
        private DataGridViewComboBoxColumn m_pointInIntervalIfManyColumn;
        private DataGridViewComboBoxColumn m_pointInIntervalIfNoneColumn;
        private DataGridViewTextBoxColumn m_contextColumn;
        /// <summary>
        /// One comparer is kept for the control's lifetime, so its SortField and Order carry over
        /// from one header click to the next.
        /// </summary>
        private readonly HistoryItemSettingsBuilderComparer _columnComparer = new HistoryItemSettingsBuilderComparer();

        /// <summary>
        /// Call order matters. InitializeComponent creates the controls. InitToolBar and
        /// InitControls fill the menus and the combo columns. InitDataSource then reads the
        /// descriptor through _sheet, which is why _sheet is assigned first.
        /// </summary>
        public HistoryGroupDataSource2Editor(HistoryGroupDataSourceDescriptorSheet sheet)
        {
            _sheet = sheet;
            InitializeComponent();
            InitToolBar();
            InitControls();
            InitDataSource();
            // The bulk-change drop-downs act only on a multi-row selection. They stay disabled
            // until OnSelectionChanged sees more than one selected row.
            m_pointInIntervalIfNoneBtn.Enabled = false;
            m_pointInIntervalIfManyBtn.Enabled = false;

            m_dataGridView.Rows.Clear();

            // The grid runs in virtual mode, so it holds no row objects of its own. Setting
            // RowCount makes it ask for each cell through GridCellValueNeeded, and _list stays the
            // only store of row data.
            m_dataGridView.RowCount = _list.Count;
            m_dataGridView.VirtualMode = true;
            // -1 matches no column, so the first header click always starts a new ascending sort
            // instead of flipping an order.
            _lastSortColumnIndex = -1;
            // These handlers are attached here rather than in InitializeComponent, so Dispose
            // detaches exactly this set.
            m_dataGridView.CellValueNeeded += GridCellValueNeeded;
            m_dataGridView.CellValuePushed += GridCellValuePushed;
            m_dataGridView.ColumnHeaderMouseClick += GridColumnHeaderMouseClick;
            m_dataGridView.KeyDown += GridKeyDown;
            // This runs after the grid is filled. Setting it to true disables the whole control,
            // including drag-drop, and QueryDragDropEffects checks the same flag.
            IsReadOnly = _sheet.IsReadOnly;
            // With no rows selected yet, this turns Delete and Edit off. It also enables or
            // disables the interval fields from the interval combo's starting index.
            UpdateUI();
        }

        /// <summary>
        /// Detaches only the four grid handlers added in the constructor. The handlers wired in
        /// InitializeComponent are left attached. Disposing components also disposes the ImageList
        /// it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_dataGridView.CellValueNeeded -= GridCellValueNeeded;
                m_dataGridView.CellValuePushed -= GridCellValuePushed;
                m_dataGridView.ColumnHeaderMouseClick -= GridColumnHeaderMouseClick;
                m_dataGridView.KeyDown -= GridKeyDown;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The early return means Enabled changes only on a real change. The field starts false and
        /// a new control is enabled, so a sheet that is not read-only leaves Enabled as it was.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }
                _isReadOnly = value;
                Enabled = !value;
            }
        }

        /// <summary>
        /// Each read fetches the descriptor from the sheet again and casts it. Nothing caches it,
        /// so every write in this control goes to whatever object the sheet holds at that moment.
        /// </summary>
        private HistoryGroupDataSource2Descriptor DataSourceDescriptor
        {
            get
            {
                return (HistoryGroupDataSource2Descriptor)_sheet.DataSourceDescriptor;
            }
        }

        /// <summary>
        /// Rebuilds the descriptor's HistoryGroup from _list on every call, so the grid and the
        /// descriptor end up holding the same items. Then it resizes the grid to the list, which
        /// the add, remove and drop paths need because they change _list's length.
        /// </summary>
        private void UpdateListHistoryItemSettingsValue()
        {
            if (_list != null)
            {
                // Each call creates new settings objects from the builders. Edits reach the
                // descriptor only through this method.
                var t = _list.Select(builder => builder.ToHistoryItemSettings()).ToList();
                DataSourceDescriptor.HistoryGroup = t;
                m_dataGridView.Update();
                // Rows past the new count are dropped, and any new rows are requested through
                // GridCellValueNeeded. For example, deleting 2 of 5 items leaves RowCount at 3.
                m_dataGridView.RowCount = _list.Count;
                m_dataGridView.Update();
            }
        }

        /// <summary>
        /// Holds the owner node returned by GetOnwnerNode. It serves as each builder's Context and
        /// is passed to the tag form and the binder factories. When it is an IServiceProvider, it
        /// also supplies the IHistoricalManager.
        /// </summary>
        private object Context
        {
            get;
            set;
        }

        /// <summary>
        /// The DataChanged handler is detached while the control is loaded, so setting Interval
        /// here does not write back through DateTimeIntervalControlDataChanged. It is attached
        /// again at the end.
        /// </summary>
        private void InitDataSource()
        {
            m_dateTimeIntervalControl.DataChanged -= DateTimeIntervalControlDataChanged;
            Context = DataSourceDescriptor.GetOnwnerNode();
            // A fresh list is built on each call. If the descriptor has no HistoryGroup, the list
            // stays empty and the grid shows no rows.
            _list = new List<HistoryItemSettingsBuilder>();

            if (DataSourceDescriptor.HistoryGroup != null)
            {
                foreach (var historyItemSettings in DataSourceDescriptor.HistoryGroup)
                {
                    // Each builder gets the owner node as its Context. Column 5 and the edit
                    // dialogs read this value.
                    _list.Add(new HistoryItemSettingsBuilder(historyItemSettings) { Context = Context });
                }
            }

            if (DataSourceDescriptor.Interval != null)
            {
                m_dateTimeIntervalControl.Interval = DataSourceDescriptor.Interval;
            }
            else
            {
                // When the descriptor has no interval, the control gets this default. The next
                // line writes the control's value back, so the descriptor no longer holds null
                // once the editor is open.
                m_dateTimeIntervalControl.Interval = new DateTimeInterval(1, DateTimeUnit.Day, DateTimeRounding.FromBegin, 1, DateTimeUnit.Minute);
                DataSourceDescriptor.Interval = m_dateTimeIntervalControl.Interval;
            }
            InitParametersControls();
            m_dateTimeIntervalControl.DataChanged += DateTimeIntervalControlDataChanged;
        }

        /// <summary>
        /// Runs from InitDataSource and again every time the control becomes visible. Each step
        /// detaches its own change handler while it refills, so refilling writes to the descriptor
        /// only when a stored name can no longer be found.
        /// </summary>
        private void InitParametersControls()
        {
            InitEndTimeParameter();
            InitIntervalParameter();
            InitGranulationParameter();
        }

        /// <summary>
        /// Fills the combo with the int parameters and selects the one named in the descriptor. If
        /// that name is not in the list, the descriptor's value is cleared to an empty string.
        /// </summary>
        private void InitIntervalParameter()
        {
            // The handler is detached while DataSource and SelectedIndex change. Otherwise binding
            // would fire IntervalParameterChanged and overwrite the stored name before it is
            // looked up.
            m_intervalParameterCombo.SelectedIndexChanged -= IntervalParameterChanged;
            m_intervalParameterCombo.DataSource =
                    ParametersHelper.Filter(_sheet.ParameterDescriptors, typeof(int), true).
                        ConvertAll(item => (ViewParameter)item);

            m_intervalParameterCombo.ValueMember = "Name";
            m_intervalParameterCombo.DisplayMember = "Name";

            // If no name is stored, the combo keeps the selection that binding gives it, and the
            // descriptor is left untouched.
            if (!string.IsNullOrEmpty(DataSourceDescriptor.IntervalParameter))
            {
                var itemFound = false;
                // Linear search by Name, and the first match wins. For example, with the stored
                // name "B" and the items [A, B], SelectedIndex becomes 1 and the stored name is
                // kept.
                for (var i = 0; i < m_intervalParameterCombo.Items.Count; i++)
                {
                    if (((IParameterDescriptor)m_intervalParameterCombo.Items[i]).Name == DataSourceDescriptor.IntervalParameter)
                    {
                        m_intervalParameterCombo.SelectedIndex = i;
                        itemFound = true;
                        break;
                    }
                }

                if (!itemFound)
                {
                    DataSourceDescriptor.IntervalParameter = string.Empty;
                }
            }
            m_intervalParameterCombo.SelectedIndexChanged += IntervalParameterChanged;
        }

        /// <summary>
        /// Same pattern as InitIntervalParameter, but it lists DateTime parameters for the end
        /// time.
        /// </summary>
        private void InitEndTimeParameter()
        {
            m_endTimeParameterCombo.SelectedIndexChanged -= EndTimeParamChanged;
            m_endTimeParameterCombo.DataSource =
                    ParametersHelper.Filter(_sheet.ParameterDescriptors, typeof(DateTime), true).
                        ConvertAll(item => (ViewParameter)item);

            m_endTimeParameterCombo.ValueMember = "Name";
            m_endTimeParameterCombo.DisplayMember = "Name";

            if (!string.IsNullOrEmpty(DataSourceDescriptor.EndTimeParameter))
            {
                var itemFound = false;
                // Same first-match search as in InitIntervalParameter, done over the DateTime
                // parameter items.
                for (var i = 0; i < m_endTimeParameterCombo.Items.Count; i++)
                {
                    if (((IParameterDescriptor)m_endTimeParameterCombo.Items[i]).Name == DataSourceDescriptor.EndTimeParameter)
                    {
                        m_endTimeParameterCombo.SelectedIndex = i;
                        itemFound = true;
                        break;
                    }
                }
                
                if (!itemFound)
                {
                    DataSourceDescriptor.EndTimeParameter = string.Empty;
                }
            }
            m_endTimeParameterCombo.SelectedIndexChanged += EndTimeParamChanged;
        }

        /// <summary>
        /// Same pattern for the granulation parameter, using the int parameters shown inside the
        /// interval control.
        /// </summary>
        private void InitGranulationParameter()
        {
            m_dateTimeIntervalControl.GranulationParameterChanged -= GranulationParameterChanged;

            m_dateTimeIntervalControl.GranulationDataSource = 
                ParametersHelper.Filter(_sheet.ParameterDescriptors, typeof(int), true).
                    ConvertAll(item => (ViewParameter)item);

            m_dateTimeIntervalControl.GranulationValueMember = "Name";
            m_dateTimeIntervalControl.GranulationDisplayMember = "Name";

            if (!string.IsNullOrEmpty(DataSourceDescriptor.GranulationParameter))
            {
                var itemFound = false;
                // Searches the interval control's GranulationItems rather than a combo of this
                // class. A match sets GranulationSelectedIndex on that control.
                for (var i = 0; i < m_dateTimeIntervalControl.GranulationItems.Count; i++)
                {
                    if (((IParameterDescriptor)m_dateTimeIntervalControl.GranulationItems[i]).Name == DataSourceDescriptor.GranulationParameter)
                    {
                        m_dateTimeIntervalControl.GranulationSelectedIndex = i;
                        itemFound = true;
                        break;
                    }
                }

                if (!itemFound)
                {
                    DataSourceDescriptor.GranulationParameter = string.Empty;
                }
            }
            m_dateTimeIntervalControl.GranulationParameterChanged += GranulationParameterChanged;
        }

        /// <summary>
        /// Each menu item keeps its EnumBinder in Tag. The click handlers read the enum value back
        /// from Tag, not from the item's text.
        /// </summary>
        private void InitToolBar()
        {
            // Adds one menu item per binder returned for the enum. The menu's order and captions
            // follow that collection.
            foreach (EnumBinder item in EnumBinder.GetCollection(typeof(PointInIntervalIfMany)))
            {
                var toolStripMenuItem = new ToolStripMenuItem(item.DisplayValue);
                toolStripMenuItem.Click += OnIntervalIfManyMenuItemClick;
                toolStripMenuItem.Tag = item;
                m_pointInIntervalIfManyBtn.DropDownItems.Add(toolStripMenuItem);
            }

            foreach (EnumBinder item in EnumBinder.GetCollection(typeof(PointInIntervalIfNone)))
            {
                var toolStripMenuItem = new ToolStripMenuItem(item.DisplayValue);
                toolStripMenuItem.Click += OnIntervalIfNoneMenuItemClick;
                toolStripMenuItem.Tag = item;
                m_pointInIntervalIfNoneBtn.DropDownItems.Add(toolStripMenuItem);
            }
        }

        /// <summary>
        /// Applies one value to every selected row. It does nothing with one row or none, which
        /// matches the drop-down being enabled only for more than one selected row.
        /// </summary>
        private void ChangeSelectedInIntervalIfMany(PointInIntervalIfMany value)
        {
            if (m_dataGridView.SelectedRows.Count <= 1)
            {
                return;
            }

            // Every selected row gets the same value. For example, with rows 0, 2 and 4 selected
            // and Middle chosen, those three builders change and the others keep their values.
            foreach (DataGridViewRow selectedRow in m_dataGridView.SelectedRows)
            {
                // Row index equals list index, because the grid is virtual and its rows are sorted
                // only by reordering _list.
                var rowIndex = selectedRow.Index;
                _list[rowIndex].PointInIntervalIfMany = value;                
            }

            // The selection is cleared before the descriptor is rebuilt, so the bulk buttons turn
            // off again through OnSelectionChanged.
            m_dataGridView.ClearSelection();
            UpdateListHistoryItemSettingsValue();
        }

        /// <summary>
        /// Same steps as ChangeSelectedInIntervalIfMany, applied to the PointInIntervalIfNone
        /// field.
        /// </summary>
        private void ChangeSelectedInIntervalIfNone(PointInIntervalIfNone value)
        {
            if (m_dataGridView.SelectedRows.Count <= 1)
            {
                return;
            }

            foreach (DataGridViewRow selectedRow in m_dataGridView.SelectedRows)
            {
                var rowIndex = selectedRow.Index;
                _list[rowIndex].PointInIntervalIfNone = value;
            }

            m_dataGridView.ClearSelection();
            UpdateListHistoryItemSettingsValue();
        }

        /// <summary>
        /// Both combo columns use Value as their value member, so their cells hold enum values.
        /// That is what GridCellValueNeeded supplies and what GridCellValuePushed casts back.
        /// </summary>
        private void InitControls()
        {
            m_pointInIntervalIfManyColumn.DataSource = EnumBinder.GetCollection(typeof(PointInIntervalIfMany));
            m_pointInIntervalIfManyColumn.ValueMember = "Value";
            m_pointInIntervalIfManyColumn.DisplayMember = "DisplayValue";
            m_pointInIntervalIfNoneColumn.DataSource = EnumBinder.GetCollection(typeof(PointInIntervalIfNone));
            m_pointInIntervalIfNoneColumn.ValueMember = "Value";
            m_pointInIntervalIfNoneColumn.DisplayMember = "DisplayValue";
        }

        private void UpdateUI()
        {
            // Delete works on one or more selected rows, while Edit needs exactly one. For
            // example, with 3 rows selected, Delete is on and Edit is off.
            m_delToolStripBtn.Enabled = m_dataGridView.SelectedRows.Count > 0;
            _editToolStripButton.Enabled = m_dataGridView.SelectedRows.Count == 1;

            // Index 0 is treated as "no interval parameter chosen". Only then are the interval's
            // own fields enabled for editing. With an empty combo, index -1 also enables them.
            var enableIntervalControls =  m_intervalParameterCombo.SelectedIndex != 0;

            m_dateTimeIntervalControl.UpdateUI(enableIntervalControls);
        }

        /// <summary>
        /// Rows.Clear followed by RowCount makes the virtual grid request every cell again after
        /// _list has been replaced. It then writes the list into the descriptor.
        /// </summary>
        private void UpdateDataGridView()
        {
            // Used after _list is replaced or extended as a whole, by the add button and by a
            // drop. The descriptor and the button states are refreshed at the end.
            m_dataGridView.Update();
            m_dataGridView.Rows.Clear();
            m_dataGridView.RowCount = _list.Count;
            m_dataGridView.Update();
            UpdateListHistoryItemSettingsValue();
            UpdateUI();
        }

        /// <summary>
        /// Uses the default group name unless the locator is a HistorySourceLocator whose
        /// HistoryGroupId matches a known group. An unknown id also falls back to the default.
        /// </summary>
        private string GetHistoryGroupName(Locator locator, IHistoricalManager historicalManager)
        {
            // The default name is read first, so it is returned both for locators of other types
            // and for ids that match no group.
            var historyGroupName = historicalManager.HistorySettingsGroups.DefaultHistorySettingsGroupName;
            var locator1 = locator as HistorySourceLocator;
            if (locator1 == null)
            {
                return historyGroupName;
            }

            // Returns the name of the first group whose Id equals the locator's HistoryGroupId.
            foreach (var item in historicalManager.HistorySettingsGroups)
            {
                if (locator1.HistoryGroupId == item.Id)
                {
                    return item.Name;
                }
            }
            return historyGroupName;
        }

        /// <summary>
        /// Only Attribute or HistorySource binder factories accept a drop. Any other data, or a
        /// read-only editor, shows no drop effect.
        /// </summary>
        private DragDropEffects QueryDragDropEffects(object data)
        {
            if (IsReadOnly)
            {
                return DragDropEffects.None;
            }
            // Copy is returned if at least one factory for the data is an AttributeBinderFactory
            // or a HistorySourceBinderFactory, even when other factories are present too.
            var fs = ObjectBinderFactory.GetFactories(data, DataSourceDescriptor);
            if (fs.Length != 0 && fs.Any(factory => ((factory is AttributeBinderFactory) || factory is HistorySourceBinderFactory)))
            {
                return DragDropEffects.Copy;
            }
            return DragDropEffects.None;
        }

        /// <summary>
        /// The Tag holds the EnumBinder stored by InitToolBar, and its Value is cast back to the
        /// enum. An item without such a Tag does nothing.
        /// </summary>
        private void OnIntervalIfManyMenuItemClick(object sender, EventArgs e)
        {
            var toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem == null)
            {
                return;
            }
            var tag = toolStripMenuItem.Tag as EnumBinder;
            if (tag != null)
            {
                ChangeSelectedInIntervalIfMany((PointInIntervalIfMany)tag.Value);
            }
        }

        /// <summary>
        /// Counterpart of OnIntervalIfManyMenuItemClick for the PointInIntervalIfNone menu.
        /// </summary>
        private void OnIntervalIfNoneMenuItemClick(object sender, EventArgs e)
        {
            var toolStripMenuItem = sender as ToolStripMenuItem;
            if (toolStripMenuItem == null)
            {
                return;
            }
            var tag = toolStripMenuItem.Tag as EnumBinder;
            if (tag != null)
            {
                ChangeSelectedInIntervalIfNone((PointInIntervalIfNone)tag.Value);
            }
        }

        /// <summary>
        /// In virtual mode an edited value comes back here. Only columns 3 and 4, the two combo
        /// columns, are writable. The indexes must follow the column order set in
        /// InitializeComponent.
        /// </summary>
        private void GridCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (_list == null)
            {
                return;
            }

            if (e.RowIndex < 0)
            {
                return;
            }

            m_dataGridView.UpdateCellValue(e.ColumnIndex, e.RowIndex);

            // Other column indexes fall through without writing, because columns 0, 1 and 2 are
            // read-only.
            switch (e.ColumnIndex)
            {
                case 3:
                    _list[e.RowIndex].PointInIntervalIfMany = (PointInIntervalIfMany)e.Value;
                    break;
                case 4:
                    _list[e.RowIndex].PointInIntervalIfNone = (PointInIntervalIfNone)e.Value;
                    break;
            }

            if (e.RowIndex < 0 || e.RowIndex >= _list.Count)
            {
                return;
            }

            // The descriptor is rebuilt only when the row has a history group.
            if (_list[e.RowIndex].HistoryGroup != null)
            {
                UpdateListHistoryItemSettingsValue();
            }
        }

        /// <summary>
        /// Clicking the same header again flips the sort order. A new column starts ascending.
        /// Column 5 sets no field and leaves _lastSortColumnIndex unchanged, so the list is sorted
        /// again by the previous field.
        /// </summary>
        private void GridColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Trace: the first click on column 1 sets LocatorName, stores 1 and sorts ascending. A
            // second click on column 1 flips to Descending. A later click on column 2 switches to
            // HistoryGroup and starts ascending again.
            if (e.ColumnIndex == _lastSortColumnIndex)
            {
                _columnComparer.Order = _columnComparer.Order == SortOrder.Ascending
                                            ? SortOrder.Descending
                                            : SortOrder.Ascending;
            }
            else
            {
                if (e.ColumnIndex == 0)
                {
                    _columnComparer.SortField = HistoryItemSettingsBuilderComparer.SortFieldEnum.LocatorValid;
                    _lastSortColumnIndex = e.ColumnIndex;
                }

                if (e.ColumnIndex == 1)
                {
                    _columnComparer.SortField = HistoryItemSettingsBuilderComparer.SortFieldEnum.LocatorName;
                    _lastSortColumnIndex = e.ColumnIndex;
                }

                if (e.ColumnIndex == 2)
                {
                    _columnComparer.SortField = HistoryItemSettingsBuilderComparer.SortFieldEnum.HistoryGroup;
                    _lastSortColumnIndex = e.ColumnIndex;
                }

                if (e.ColumnIndex == 3)
                {
                    _columnComparer.SortField = HistoryItemSettingsBuilderComparer.SortFieldEnum.PointInIntervalIfMany;
                    _lastSortColumnIndex = e.ColumnIndex;
                }

                if (e.ColumnIndex == 4)
                {
                    _columnComparer.SortField = HistoryItemSettingsBuilderComparer.SortFieldEnum.PointInIntervalIfNone;
                    _lastSortColumnIndex = e.ColumnIndex;
                }

                // This runs for column 5 as well. That click keeps the previous field but resets
                // the order to Ascending.
                _columnComparer.Order = SortOrder.Ascending;
            }

            // The list itself is reordered. Setting RowCount to 0 and back makes the virtual grid
            // fetch every cell again in the new order.
            _list.Sort(_columnComparer);
            m_dataGridView.RowCount = 0;
            m_dataGridView.Update();
            m_dataGridView.RowCount = _list.Count;
            m_dataGridView.Update();
        }

        /// <summary>
        /// Wired in InitializeComponent. ClearSelection in the bulk-change and delete paths also
        /// raises it, which is how the bulk buttons are turned off again.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (m_dataGridView.SelectedRows.Count > 1)
            {
                m_pointInIntervalIfNoneBtn.Enabled = true;
                m_pointInIntervalIfManyBtn.Enabled = true;
            }
            else
            {
                m_pointInIntervalIfNoneBtn.Enabled = false;
                m_pointInIntervalIfManyBtn.Enabled = false;
            }
            UpdateUI();
        }

        /// <summary>
        /// Supplies the cell values from _list by column index. Indexes 0 to 5 follow the column
        /// order in InitializeComponent.
        /// </summary>
        private void GridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (_list == null)
            {
                return;
            }

            // Requests for rows outside _list leave e.Value unset, so such a cell is shown empty
            // rather than causing an index error.
            if (e.RowIndex < 0 || e.RowIndex >= _list.Count || e.ColumnIndex < 0 || _list.Count == 0)
            {
                return;
            }

            switch (e.ColumnIndex)
            {
                case 0:
                    // Column 0 shows the builder's own image, without making a copy per request.
                    e.Value = _list[e.RowIndex].LocatorValid;
                    break;
                case 1:
                    e.Value = _list[e.RowIndex].LocatorName;
                    break;
                case 2:
                    e.Value = _list[e.RowIndex].HistoryGroup;
                    break;
                case 3:
                    e.Value = _list[e.RowIndex].PointInIntervalIfMany;
                    break;
                case 4:
                    e.Value = _list[e.RowIndex].PointInIntervalIfNone;
                    break;
                case 5:
                    // Column 5 shows the builder's Context through ToString, so a builder with no
                    // Context cannot be shown in this column.
                    e.Value = _list[e.RowIndex].Context.ToString();
                    break;
            }
        }

        /// <summary>
        /// Attached again only at the end of InitEndTimeParameter, so it records a selection change
        /// made after the combo has been filled.
        /// </summary>
        private void EndTimeParamChanged(object sender, EventArgs e)
        {
            if (DataSourceDescriptor == null)
            {
                return;
            }
            DataSourceDescriptor.EndTimeParameter = ((IParameterDescriptor)m_endTimeParameterCombo.SelectedItem).Name;
        }

        private void IntervalParameterChanged(object sender, EventArgs e)
        {
            if (DataSourceDescriptor == null)
            {
                return;
            }
            // The cast Name of the chosen parameter is stored as the descriptor's
            // IntervalParameter.
            DataSourceDescriptor.IntervalParameter = ((IParameterDescriptor)m_intervalParameterCombo.SelectedItem).Name;
            
            // Uses the same index-0 rule as UpdateUI. This keeps the interval fields' enabled
            // state in step when the user picks a parameter.
            var enableIntervalControls = m_intervalParameterCombo.SelectedIndex != 0;

            m_dateTimeIntervalControl.UpdateUI(enableIntervalControls);
        }

        private void GranulationParameterChanged(object sender, EventArgs e)
        {
            if (DataSourceDescriptor == null)
            {
                return;
            }
            // Reads the selection from the interval control's GranulationParameter, not from a
            // combo of this class.
            DataSourceDescriptor.GranulationParameter = ((IParameterDescriptor)m_dateTimeIntervalControl.GranulationParameter).Name;

        }

        /// <summary>
        /// If the interval control holds a value the descriptor will not accept, the setter throws.
        /// The error is shown as an interval-size message and the descriptor keeps its old
        /// interval.
        /// </summary>
        private void DateTimeIntervalControlDataChanged(object sender, EventArgs e)
        {
            if (DataSourceDescriptor == null)
                return;
            try
            {
                DataSourceDescriptor.Interval = m_dateTimeIntervalControl.Interval;
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception of the ArgumentException
                // that the dialog is given.
                using (var dialog = new SimpleMessageDialog(new ArgumentException(Strings.IntervalSizeError, ex)))
                {
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Double-clicking a locator, validity or group cell opens the same change dialog as the
        /// Edit button. The historical manager comes from Context when Context is a service
        /// provider, and is null otherwise.
        /// </summary>
        private void OnDataGridViewCellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_list == null)
            {
                return;
            }
            if (e.RowIndex < 0 || e.RowIndex >= _list.Count || e.ColumnIndex < 0)
            {
                return;
            }
            var dataGridViewColumn = m_dataGridView.Columns[e.ColumnIndex];

            // Columns are compared by reference, not by index. Double-clicks on the two combo
            // columns and the context column skip the dialog.
            if ((dataGridViewColumn == m_locatorNameColumn) ||
                (dataGridViewColumn == m_locatorValidColumn) ||
                (dataGridViewColumn == m_historyGroupColumn))
            {
                IHistoricalManager historicalManager = null;
                var serviceProvider = Context as IServiceProvider;
                if (serviceProvider != null)
                {
                    // If the provider does not supply the service, the manager stays null and null
                    // is passed to the helper.
                    historicalManager = (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
                }
                var locator = _list[e.RowIndex].Locator;
                var historyGroup = _list[e.RowIndex].HistoryGroup;
                // The helper gets the locator and the group by ref. On a true result both values
                // are written back into the builder and the descriptor is rebuilt. On a false
                // result the row is left as it was.
                if(PenBindingWizardHelper.ChangeAttributeAndHistorySettingsGroup(Context, historicalManager, ref locator, ref historyGroup))
                {
                    _list[e.RowIndex].Locator = locator;
                    _list[e.RowIndex].HistoryGroup = historyGroup;
                    // Marking the cell dirty makes OnCurrentCellDirtyStateChanged commit it right
                    // away.
                    m_dataGridView.NotifyCurrentCellDirty(true);
                    m_dataGridView.Invalidate();
                    // обновиляем данные
                    UpdateListHistoryItemSettingsValue();
                }
            }
        }

        /// <summary>
        /// Commits combo edits as soon as they are made, so CellValuePushed runs without the user
        /// leaving the cell.
        /// </summary>
        private void OnCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (m_dataGridView.IsCurrentCellDirty)
            {
                m_dataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Each time the editor is shown, the parameter combos are filled again from the sheet's
        /// parameter list, so parameters added since the last showing appear.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Only becoming visible triggers a refill. Hiding the control does nothing.
            if (Visible)
            {
                InitParametersControls();
            }
        }

        /// <summary>
        /// A row without a locator cannot lose focus: a warning is shown and validation is
        /// cancelled.
        /// </summary>
        private void OnRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if(_list == null)
            {
                return;
            }
            if (e.RowIndex < 0 || e.RowIndex >= _list.Count)
            {
                return;
            }
            if (_list[e.RowIndex].Locator == null)
            {
                // The host configuration's name is used as the message box caption.
                MessageBox.Show(Strings.LocatorIsEmpty, HostConfiguration.Instance.Name,MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The tag selection form gets the current list and returns the full new list. That list
        /// replaces _list rather than being added to it.
        /// </summary>
        private void AddToolStripButtonClick(object sender, EventArgs e)
        {
            if (_list == null)
                return;
            // The form gets the current list and Context. The list it returns becomes the new row
            // store.
            using (var selectTagForm = new GroupTrendTagsDataSourceSelectTagForm(_list, Context, false))
            {
                // If the dialog is cancelled, or returns a null list, _list and the grid are left
                // unchanged.
                if (selectTagForm.ShowDialog(this) == DialogResult.OK)
                {
                    var histroyItemSettingsBuilders = selectTagForm.GetHistoryItemSettingsBuilder();
                    if (histroyItemSettingsBuilders != null)
                    {
                        _list = histroyItemSettingsBuilders;
                        UpdateDataGridView();
                    }
                }
            }
        }

        /// <summary>
        /// The items are collected before any removal. Removing by index while walking the selected
        /// rows would shift the indexes still to be read.
        /// </summary>
        private void DeleteGridRows()
        {
            var itemsForDelete = new List<HistoryItemSettingsBuilder>();

            foreach (DataGridViewRow selectedRow in m_dataGridView.SelectedRows)
            {
                var index = selectedRow.Index;
                // Selected rows with no matching list entry are skipped.
                if (index < _list.Count)
                {
                    itemsForDelete.Add(_list[index]);
                }
            }

            foreach (var itemForDelete in itemsForDelete)
            {
                // Remove deletes the first element equal to each collected builder. For example,
                // selecting rows 1 and 3 of 5 collects two builders, and the list and RowCount
                // drop to 3.
                _list.Remove(itemForDelete);
            }
            m_dataGridView.Update();
            m_dataGridView.RowCount = _list.Count;
            m_dataGridView.Update();
            m_dataGridView.ClearSelection();

            UpdateListHistoryItemSettingsValue();
            UpdateUI();
        }

        /// <summary>
        /// Edits only the first selected row, even if more rows are selected.
        /// </summary>
        private void OnEditToolStripButtonClick(object sender, EventArgs e)
        {
            if (_list == null)
            {
                return;
            }
            if (m_dataGridView.SelectedRows.Count == 0)
            {
                return;
            }
            // Takes the first entry of the SelectedRows collection. In a multi-row selection, that
            // entry is not necessarily the topmost row.
            var dataGridViewRow = m_dataGridView.SelectedRows[0];
            IHistoricalManager historicalManager = null;
            var serviceProvider = Context as IServiceProvider;
            if (serviceProvider != null)
            {
                historicalManager = (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
            }
            var locator = _list[dataGridViewRow.Index].Locator;
            var historyGroup = _list[dataGridViewRow.Index].HistoryGroup;
            if (PenBindingWizardHelper.ChangeAttributeAndHistorySettingsGroup(Context, historicalManager, ref locator, ref historyGroup))
            {
                _list[dataGridViewRow.Index].Locator = locator;
                _list[dataGridViewRow.Index].HistoryGroup = historyGroup;
                // Same write-back steps as the double-click path: mark the cell dirty, repaint,
                // then rebuild the descriptor.
                m_dataGridView.NotifyCurrentCellDirty(true);
                m_dataGridView.Invalidate();
                // обновиляем данные
                UpdateListHistoryItemSettingsValue();
            }
        }

        private void DelToolStripButtonClick(object sender, EventArgs e)
        {
            // Counts the selected rows by element state. With none selected the button does
            // nothing, and otherwise it deletes through the same path as the Delete key.
            if (m_dataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }
            DeleteGridRows();
        }

        /// <summary>
        /// Delete with any modifier key is swallowed and does nothing. A plain Delete removes the
        /// selected rows unless the grid forbids deleting.
        /// </summary>
        private void GridKeyDown(object sender, KeyEventArgs e)
        {
            // With no selection, every key, Delete included, goes to the grid's own handling.
            if (m_dataGridView.Rows.GetRowCount(DataGridViewElementStates.Selected) == 0)
            {
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                if (e.Modifiers != Keys.None)
                {
                    e.SuppressKeyPress = true;
                    return;
                }
                // This checks the grid's own ReadOnly and AllowUserToDeleteRows, not IsReadOnly. A
                // read-only editor is disabled and receives no keys anyway.
                if (m_dataGridView.ReadOnly || !m_dataGridView.AllowUserToDeleteRows)
                {
                    return;
                }
                DeleteGridRows();
                e.SuppressKeyPress = true;
            }
        }

        private void OnDataGridViewDragEnter(object sender, DragEventArgs e)
        {
            // The drop effect is decided when the drag enters the grid, from the dragged data
            // alone.
            e.Effect = QueryDragDropEffects(e.Data);
        }

        /// <summary>
        /// Each dropped attribute becomes a settings entry with Middle and Previuos as its defaults
        /// and the group found from its locator. Entries already in the list, by the builder's
        /// equality, are skipped.
        /// </summary>
        private void OnDataGridViewDragDrop(object sender, DragEventArgs e)
        {
            if (_list == null)
            {
                return;
            }
            // newList is the same List instance as _list, so each Add below changes _list at once.
            var newList = _list;

            foreach (var factory in ObjectBinderFactory.GetFactories(e.Data, Context))
            {
                // Only AttributeBinder binders are requested. Binders whose locator is not an
                // AttributeDescriptorLocator are skipped.
                foreach (var binderProperties in factory.CreateBinders(e.Data, Context, new[]
                                                                                            {
                                                                                                typeof (AttributeBinder)
                                                                                            }))
                {
                    // Without a service provider in Context nothing is added, because the
                    // historical manager is needed to find the group name.
                    var sp = Context as IServiceProvider;
                    if (sp != null)
                    {
                        var attrDescLocator = binderProperties.Binder.Locator as AttributeDescriptorLocator;
                        if (attrDescLocator != null)
                        {
                            var historicalManager = (IHistoricalManager)sp.GetService(typeof(IHistoricalManager));
                            var historyGroupName = GetHistoryGroupName(attrDescLocator, historicalManager);
                            var settings = new HistoryItemSettings(attrDescLocator, PointInIntervalIfMany.Middle, PointInIntervalIfNone.Previuos, historyGroupName);
                            var historyItemSettingsBuilder = new HistoryItemSettingsBuilder(settings) { Context = Context };
                            // Contains uses the builder's equality. Dropping an attribute that is
                            // already listed leaves the row count unchanged.
                            if (!newList.Contains(historyItemSettingsBuilder))
                            {
                                newList.Add(historyItemSettingsBuilder);
                            }
                        }
                    }
                }
            }
            // The grid and the descriptor are refreshed whenever the list is non-empty after the
            // drop. For example, dropping two new attributes onto three rows gives five rows,
            // written to the descriptor in list order.
            if (newList.Count > 0)
            {
                _list = newList;
                UpdateDataGridView();

            }
        }

        /// <summary>
        /// Designer-built layout. Columns.AddRange fixes the column order that the cell handlers
        /// index by. The grid's RowValidating, CellContentDoubleClick, DragEnter, DragDrop,
        /// CurrentCellDirtyStateChanged and SelectionChanged handlers are wired here, and the image
        /// list is loaded from resources into components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryGroupDataSource2Editor));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_dataGridView = new System.Windows.Forms.DataGridView();
            this.m_locatorValidColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_locatorNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_historyGroupColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_pointInIntervalIfManyColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_pointInIntervalIfNoneColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_contextColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_dateTimeIntervalControl = new Ralvatix.Tools.DateTimeTools.DateTimeIntervalControl2();
            this.m_endTimeParameterCombo = new System.Windows.Forms.ComboBox();
            this.m_endTimeParameterLabel = new System.Windows.Forms.Label();
            this.m_intervalParameterCombo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_addToolStripBtn = new System.Windows.Forms.ToolStripButton();
            this._editToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_delToolStripBtn = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_pointInIntervalIfManyBtn = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_pointInIntervalIfNoneBtn = new System.Windows.Forms.ToolStripDropDownButton();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
            this.m_toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_imageList
            // 
            imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            imageList.Images.SetKeyName(0, "NewItem.ico");
            imageList.Images.SetKeyName(1, "DeleteItem.ico");
            // 
            // m_dataGridView
            // 
            this.m_dataGridView.AllowDrop = true;
            this.m_dataGridView.AllowUserToAddRows = false;
            resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
            this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_locatorValidColumn,
            this.m_locatorNameColumn,
            this.m_historyGroupColumn,
            this.m_pointInIntervalIfManyColumn,
            this.m_pointInIntervalIfNoneColumn,
            this.m_contextColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_dataGridView.Name = "m_dataGridView";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_dataGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dataGridView.TabStop = false;
            this.m_dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnRowValidating);
            this.m_dataGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridViewCellContentDoubleClick);
            this.m_dataGridView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDataGridViewDragEnter);
            this.m_dataGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnCurrentCellDirtyStateChanged);
            this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this.m_dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDataGridViewDragDrop);
            // 
            // m_locatorValidColumn
            // 
            this.m_locatorValidColumn.DataPropertyName = "LocatorValid";
            resources.ApplyResources(this.m_locatorValidColumn, "m_locatorValidColumn");
            this.m_locatorValidColumn.Name = "m_locatorValidColumn";
            this.m_locatorValidColumn.ReadOnly = true;
            // 
            // m_locatorNameColumn
            // 
            this.m_locatorNameColumn.DataPropertyName = "LocatorName";
            resources.ApplyResources(this.m_locatorNameColumn, "m_locatorNameColumn");
            this.m_locatorNameColumn.Name = "m_locatorNameColumn";
            this.m_locatorNameColumn.ReadOnly = true;
            // 
            // m_historyGroupColumn
            // 
            this.m_historyGroupColumn.DataPropertyName = "HistoryGroup";
            resources.ApplyResources(this.m_historyGroupColumn, "m_historyGroupColumn");
            this.m_historyGroupColumn.Name = "m_historyGroupColumn";
            this.m_historyGroupColumn.ReadOnly = true;
            // 
            // m_pointInIntervalIfManyColumn
            // 
            this.m_pointInIntervalIfManyColumn.DataPropertyName = "PointInIntervalIfMany";
            resources.ApplyResources(this.m_pointInIntervalIfManyColumn, "m_pointInIntervalIfManyColumn");
            this.m_pointInIntervalIfManyColumn.Name = "m_pointInIntervalIfManyColumn";
            this.m_pointInIntervalIfManyColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_pointInIntervalIfManyColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // m_pointInIntervalIfNoneColumn
            // 
            this.m_pointInIntervalIfNoneColumn.DataPropertyName = "PointInIntervalIfNone";
            resources.ApplyResources(this.m_pointInIntervalIfNoneColumn, "m_pointInIntervalIfNoneColumn");
            this.m_pointInIntervalIfNoneColumn.Name = "m_pointInIntervalIfNoneColumn";
            this.m_pointInIntervalIfNoneColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_pointInIntervalIfNoneColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // m_contextColumn
            // 
            this.m_contextColumn.DataPropertyName = "Context";
            resources.ApplyResources(this.m_contextColumn, "m_contextColumn");
            this.m_contextColumn.Name = "m_contextColumn";
            // 
            // m_dateTimeIntervalControl
            // 
            resources.ApplyResources(this.m_dateTimeIntervalControl, "m_dateTimeIntervalControl");
            this.m_dateTimeIntervalControl.GranulationDataSource = null;
            this.m_dateTimeIntervalControl.GranulationDisplayMember = "";
            this.m_dateTimeIntervalControl.GranulationSelectedIndex = -1;
            this.m_dateTimeIntervalControl.GranulationValueMember = "";
            this.m_dateTimeIntervalControl.IsDirty = false;
            this.m_dateTimeIntervalControl.Name = "m_dateTimeIntervalControl";
            // 
            // m_endTimeParameterCombo
            // 
            this.m_endTimeParameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_endTimeParameterCombo.FormattingEnabled = true;
            resources.ApplyResources(this.m_endTimeParameterCombo, "m_endTimeParameterCombo");
            this.m_endTimeParameterCombo.Name = "m_endTimeParameterCombo";
            // 
            // m_endTimeParameterLabel
            // 
            resources.ApplyResources(this.m_endTimeParameterLabel, "m_endTimeParameterLabel");
            this.m_endTimeParameterLabel.Name = "m_endTimeParameterLabel";
            // 
            // m_intervalParameterCombo
            // 
            this.m_intervalParameterCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_intervalParameterCombo.FormattingEnabled = true;
            resources.ApplyResources(this.m_intervalParameterCombo, "m_intervalParameterCombo");
            this.m_intervalParameterCombo.Name = "m_intervalParameterCombo";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_toolStrip
            // 
            resources.ApplyResources(this.m_toolStrip, "m_toolStrip");
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_addToolStripBtn,
            this._editToolStripButton,
            this.m_delToolStripBtn,
            this.m_toolStripSeparator,
            this.m_pointInIntervalIfManyBtn,
            this.m_pointInIntervalIfNoneBtn});
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // m_addToolStripBtn
            // 
            this.m_addToolStripBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_addToolStripBtn.Image = Properties.Resources.NewItem;
            this.m_addToolStripBtn.Name = "m_addToolStripBtn";
            resources.ApplyResources(this.m_addToolStripBtn, "m_addToolStripBtn");
            this.m_addToolStripBtn.Click += new System.EventHandler(this.AddToolStripButtonClick);
            // 
            // _editToolStripButton
            // 
            this._editToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._editToolStripButton, "_editToolStripButton");
            this._editToolStripButton.Name = "_editToolStripButton";
            this._editToolStripButton.Click += new System.EventHandler(this.OnEditToolStripButtonClick);
            // 
            // m_delToolStripBtn
            // 
            this.m_delToolStripBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_delToolStripBtn.Image = Properties.Resources.DeleteItem;
            resources.ApplyResources(this.m_delToolStripBtn, "m_delToolStripBtn");
            this.m_delToolStripBtn.Name = "m_delToolStripBtn";
            this.m_delToolStripBtn.Click += new System.EventHandler(this.DelToolStripButtonClick);
            // 
            // m_toolStripSeparator
            // 
            this.m_toolStripSeparator.Name = "m_toolStripSeparator";
            resources.ApplyResources(this.m_toolStripSeparator, "m_toolStripSeparator");
            // 
            // m_pointInIntervalIfManyBtn
            // 
            this.m_pointInIntervalIfManyBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_pointInIntervalIfManyBtn.Name = "m_pointInIntervalIfManyBtn";
            resources.ApplyResources(this.m_pointInIntervalIfManyBtn, "m_pointInIntervalIfManyBtn");
            // 
            // m_pointInIntervalIfNoneBtn
            // 
            this.m_pointInIntervalIfNoneBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_pointInIntervalIfNoneBtn.Name = "m_pointInIntervalIfNoneBtn";
            resources.ApplyResources(this.m_pointInIntervalIfNoneBtn, "m_pointInIntervalIfNoneBtn");
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "LocatorName";
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.DataPropertyName = "HistoryGroup";
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.DataPropertyName = "Context";
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // HistoryGroupDataSource2Editor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_endTimeParameterLabel);
            this.Controls.Add(this.m_intervalParameterCombo);
            this.Controls.Add(this.m_endTimeParameterCombo);
            this.Controls.Add(this.m_toolStrip);
            this.Controls.Add(this.m_dataGridView);
            this.Controls.Add(this.m_dateTimeIntervalControl);
            this.Name = "HistoryGroupDataSource2Editor";
            ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
