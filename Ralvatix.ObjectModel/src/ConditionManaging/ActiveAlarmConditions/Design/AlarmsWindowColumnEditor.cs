/*
 * Lets the user choose which alarm columns a DataGridView shows, in what order, and with what
 * header text and width. Initialize reads the grid once. Alarm enum values missing from the grid
 * fill the available list in enum order, and alarm columns already in the grid fill the shown list
 * in DisplayIndex order. The buttons move the same ColumnInfo objects between the two ListBoxes,
 * the toolbar reorders the shown list, and the property grid edits whichever shown entries are
 * highlighted. Each handler ends in UpdateUIState, and only the OK handler writes back to the
 * grid.
 */
namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design
{
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.Tools.PropertyGridCustomize;
    using Ralvatix.Tools.Utilities;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Edits which alarm columns m_gridView shows. All changes stay in the two lists until OK
    /// rebuilds the alarm columns, so Cancel leaves the grid's columns as they were.
    /// </summary>
    internal class AlarmsWindowColumnEditor : Form
    {
        /// <summary>
        /// The grid being edited. Initialize reads its columns, and only m_OKButton_Click removes
        /// or adds them.
        /// </summary>
        private readonly DataGridView m_gridView;
        private const string HelpTopicId = "ActiveAlarmsColumnsSettings";
        /// <summary>
        /// Stays null until Initialize creates it, because InitializeComponent never assigns it. It
        /// owns the ImageList so that Dispose frees it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PropertyGrid m_property;
        private ListBox m_listSelectedColumns;
        private ListBox m_listColumns;
        private Button m_btnSelect;
        private Button m_btnUnselect;
        private Label label1;
        private Label label2;
        private Label label3;
        private Button m_helpButton;
        private Button m_OKButton;
        private Button m_cancelButton;
        private Label m_bottomLineLabel;
        private Button m_btnSelectAll;
        private Button m_btnUnSelectAll;
        private HelpProvider helpProvider1;
        /// <summary>
        /// Holds only the Up and Down buttons. Its ButtonClick handler is attached in Initialize,
        /// not in InitializeComponent.
        /// </summary>
        private ToolBar m_toolBar;
        private ToolBarButton m_tbtnUp;
        private ToolBarButton m_tbtnDown;

        /// <summary>
        /// The order matters: the controls must exist before Initialize assigns images to them, and
        /// m_gridView must be set before Initialize reads its columns.
        /// </summary>
        public AlarmsWindowColumnEditor(DataGridView gridView)
        {
            this.InitializeComponent();
            HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, "ActiveAlarmsColumnsSettings");
            this.m_gridView = gridView;
            this.Initialize();
        }

        /// <summary>
        /// Both branches first trim the selection to one item, then move it only if it is not
        /// already at the edge. With four shown columns, Down does nothing at index 3 and Up does
        /// nothing at index 0.
        /// </summary>
        private void ToolBarButton_Click(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == this.m_tbtnDown)
            {
                // After trimming, SelectedItem and SelectedIndex both refer to the one remaining
                // item, so ChangeColumnOrder removes and reinserts exactly that entry.
                this.CheckSelectedItems();
                ColumnInfo item = (ColumnInfo) this.m_listSelectedColumns.SelectedItem;
                if (((this.m_listSelectedColumns.SelectedItem != null) && (this.m_listSelectedColumns.Items.Count > 1)) && (this.m_listSelectedColumns.SelectedIndex < (this.m_listSelectedColumns.Items.Count - 1)))
                {
                    this.ChangeColumnOrder(item, false);
                }
            }
            else if (e.Button == this.m_tbtnUp)
            {
                this.CheckSelectedItems();
                ColumnInfo columnInfo = (ColumnInfo) this.m_listSelectedColumns.SelectedItem;
                if (((this.m_listSelectedColumns.SelectedItem != null) && (this.m_listSelectedColumns.Items.Count > 1)) && (this.m_listSelectedColumns.SelectedIndex > 0))
                {
                    this.ChangeColumnOrder(columnInfo, true);
                }
            }
            this.UpdateUIState();
        }

        /// <summary>
        /// Moves every highlighted available column to the end of the shown list, so after OK the
        /// new columns appear to the right of the existing ones.
        /// </summary>
        private void m_btnSelect_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.m_listColumns.SelectedItems.Count; i++)
            {
                // Each call moves the item out of m_listColumns, which also drops it from
                // SelectedItems. The i-- keeps the index at 0, so the loop ends when nothing is
                // left selected.
                this.SelectColumn((ColumnInfo) this.m_listColumns.SelectedItems[i--]);
            }
            this.UpdateUIState();
        }

        private void m_btnUnselect_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.m_listSelectedColumns.SelectedItems.Count; i++)
            {
                // Unselecting removes the item from this list and from its selection, so the index
                // stays at 0 until the selection is empty.
                this.UnselectColumn((ColumnInfo) this.m_listSelectedColumns.SelectedItems[i--]);
            }
            this.UpdateUIState();
        }

        /// <summary>
        /// Appends all remaining available columns to the shown list in their current list order.
        /// </summary>
        private void m_btnSelectAllClick(object sender, EventArgs e)
        {
            for (int i = 0; i < this.m_listColumns.Items.Count; i++)
            {
                // SelectColumn removes the item from m_listColumns, so i-- keeps reading index 0
                // until that list is empty.
                this.SelectColumn((ColumnInfo) this.m_listColumns.Items[i--]);
            }
            this.UpdateUIState();
        }

        /// <summary>
        /// Returns every shown column to the end of the available list. Pressing OK afterwards
        /// would remove all alarm columns from the grid.
        /// </summary>
        private void m_btnUnSelectAllClick(object sender, EventArgs e)
        {
            for (int i = 0; i < this.m_listSelectedColumns.Items.Count; i++)
            {
                // Index 0 is read until the shown list is empty, as each call removes the item
                // from it.
                this.UnselectColumn((ColumnInfo) this.m_listSelectedColumns.Items[i--]);
            }
            this.UpdateUIState();
        }

        private void m_listColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateUIState();
        }

        /// <summary>
        /// Runs on every change to the shown list's selection, including the one Initialize
        /// triggers by selecting index 0.
        /// </summary>
        private void m_listSelectedColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateUIState();
            // Wrapping every selected ColumnInfo lets the property grid edit header text and width
            // of several columns at once. The edits change only the ColumnInfo objects and reach
            // the grid on OK.
            object[] wrapperArray = new object[this.m_listSelectedColumns.SelectedItems.Count];
            for (int i = 0; i < this.m_listSelectedColumns.SelectedItems.Count; i++)
            {
                wrapperArray[i] = new CustomTypeDescriptorWrapper(this.m_listSelectedColumns.SelectedItems[i], false);
            }
            // When nothing is selected the array is empty, which clears the property grid.
            this.m_property.SelectedObjects = wrapperArray;
        }

        private void m_helpButton_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, "ActiveAlarmsColumnsSettings");
        }

        /// <summary>
        /// InitializeComponent gives this button DialogResult.OK and makes it the AcceptButton, so
        /// this runs whether OK is clicked or Enter is pressed.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // Every alarm column is removed by its enum name before the shown list is added back.
            // Hidden columns disappear, the order follows the list, and columns with other names
            // are kept.
            foreach (ActiveAlarmColumnType type in Enum.GetValues(typeof(ActiveAlarmColumnType)))
            {
                // Columns are matched by name, using the same enum ToString key that Initialize
                // checks and that the Add below assigns.
                string key = type.ToString();
                if (this.m_gridView.Columns.Contains(key))
                {
                    this.m_gridView.Columns.Remove(key);
                }
            }
            // Display indices start at 1 to match Initialize, which leaves index 0 to the grid's
            // non-alarm column. Three shown columns get 1, 2 and 3.
            int displayIndex = 1;
            // Each shown entry becomes a new read-only text-box column. Only the name, header
            // text, width and display index are carried over, not any other setting of the column
            // it replaces.
            foreach (ColumnInfo info in this.m_listSelectedColumns.Items)
            {
                this.m_gridView.Columns.Add(new DataGridViewColumn(new DataGridViewTextBoxCell()) { 
                    Name = info.AlarmColumnType.ToString(),
                    HeaderText = info.ColumnHeaderText,
                    Width = info.ColumnWidth,
                    DisplayIndex = displayIndex++,
                    ReadOnly = true
                });
            }
            // Repaints the grid's invalid area right away.
            this.m_gridView.Update();
        }

        /// <summary>
        /// The same instance moves between the lists, so header and width edits made in the
        /// property grid go with it.
        /// </summary>
        private void SelectColumn(ColumnInfo column)
        {
            this.m_listColumns.Items.Remove(column);
            this.m_listSelectedColumns.Items.Add(column);
        }

        /// <summary>
        /// The entry is appended, so the available list keeps return order, not enum order.
        /// </summary>
        private void UnselectColumn(ColumnInfo column)
        {
            this.m_listSelectedColumns.Items.Remove(column);
            this.m_listColumns.Items.Add(column);
        }

        /// <summary>
        /// Trims a multi-selection in the shown list down to its lowest-indexed item.
        /// SelectedIndices is ascending, so index 0 is the item that is kept. With one item or none
        /// selected, the loop body never runs.
        /// </summary>
        private void CheckSelectedItems()
        {
            // Starts at 1 so the first selected item stays selected. Each deselect shrinks
            // SelectedItems, so i-- keeps reading index 1. Moving up or down works on that one
            // item only.
            for (int i = 1; i < this.m_listSelectedColumns.SelectedItems.Count; i++)
            {
                this.m_listSelectedColumns.SetSelected(this.m_listSelectedColumns.SelectedIndices[i--], false);
            }
        }
        /// <summary>
        /// Up and Down look only at the first selected index, which is the item CheckSelectedItems
        /// keeps. With three shown columns and index 2 selected, Up is enabled and Down is
        /// disabled.
        /// </summary>
        private void UpdateUIState()
        {
            // SelectedIndices[0] is read only when something is selected, because the &&
            // short-circuits.
            this.m_tbtnUp.Enabled = (this.m_listSelectedColumns.SelectedIndex > -1) && (this.m_listSelectedColumns.SelectedIndices[0] > 0);
            this.m_tbtnDown.Enabled = (this.m_listSelectedColumns.SelectedIndex > -1) && (this.m_listSelectedColumns.SelectedIndices[0] < (this.m_listSelectedColumns.Items.Count - 1));
            this.m_btnSelect.Enabled = this.m_listColumns.SelectedIndex > -1;
            this.m_btnSelectAll.Enabled = this.m_listColumns.Items.Count > 0;
            this.m_btnUnselect.Enabled = this.m_listSelectedColumns.SelectedIndex > -1;
            this.m_btnUnSelectAll.Enabled = this.m_listSelectedColumns.Items.Count > 0;
        }

        private void ChangeColumnOrder(ColumnInfo column, bool isDerectionUp)
        {
            // Up from index 1 gives step -1 and target 0. The caller has already ruled out moves
            // past either end.
            int step = isDerectionUp ? -1 : 1;
            // This only repaints the grid. The reorder below touches only the list, and the grid's
            // column order changes on OK.
            this.m_gridView.Update();
            // The target index is taken before RemoveAt changes the selection. Moving down from 2
            // removes the item and inserts it at 3 in the now shorter list.
            int selectedIndex = this.m_listSelectedColumns.SelectedIndex + step;
            this.m_listSelectedColumns.Items.RemoveAt(this.m_listSelectedColumns.SelectedIndex);
            this.m_listSelectedColumns.Items.Insert(selectedIndex, column);
            // Reselecting the moved item keeps repeated clicks moving the same item, and the
            // property grid follows it.
            this.m_listSelectedColumns.SelectedIndex = selectedIndex;
        }

        /// <summary>
        /// Called once from the constructor, after InitializeComponent, to set icons, attach the
        /// toolbar handler and fill both lists from m_gridView.
        /// </summary>
        private void Initialize()
        {
            this.components = new System.ComponentModel.Container();
            ImageList list = new ImageList(this.components);
            // The order of these six Add calls fixes image indices 0 to 5, which the ImageIndex
            // assignments below depend on.
            list.Images.Add(LR.GetIcon("UpArrow.ico"));
            list.Images.Add(LR.GetIcon("DownArrow.ico"));
            list.Images.Add(LR.GetIcon("SelectColumn.ico"));
            list.Images.Add(LR.GetIcon("UnselectColumn.ico"));
            list.Images.Add(LR.GetIcon("SelectAllColumns.ico"));
            list.Images.Add(LR.GetIcon("UnselectAllColumns.ico"));
            base.Icon = LR.GetIcon("ColumnsEditor.ico");
            this.m_toolBar.ImageList = list;
            this.m_tbtnUp.ImageIndex = 0;
            this.m_tbtnDown.ImageIndex = 1;
            this.m_btnSelect.ImageList = list;
            this.m_btnSelect.ImageIndex = 2;
            this.m_btnUnselect.ImageList = list;
            this.m_btnUnselect.ImageIndex = 3;
            this.m_btnSelectAll.ImageList = list;
            this.m_btnSelectAll.ImageIndex = 4;
            this.m_btnUnSelectAll.ImageList = list;
            this.m_btnUnSelectAll.ImageIndex = 5;
            // Initialize runs once per form, so the handler is attached only once.
            this.m_toolBar.ButtonClick += new ToolBarButtonClickEventHandler(this.ToolBarButton_Click);
            Type type = typeof(ActiveAlarmColumnType);
            foreach (ActiveAlarmColumnType type2 in Enum.GetValues(type))
            {
                if (!this.m_gridView.Columns.Contains(type2.ToString()))
                {
                    // Columns not in the grid start at width 100 and use the enum display name as
                    // header text.
                    this.m_listColumns.Items.Add(new ColumnInfo(type2, 100));
                }
            }
            // The array has one slot fewer than the grid has columns and is indexed by
            // DisplayIndex - 1. This expects exactly one non-alarm column, at display index 0,
            // with the alarm columns filling display indices 1 to Count - 1.
            ColumnInfo[] items = new ColumnInfo[this.m_gridView.Columns.Count - 1];
            foreach (DataGridViewColumn column in this.m_gridView.Columns)
            {
                ActiveAlarmColumnType type3;
                // Columns whose names do not map back to an alarm type are skipped and fill no
                // slot.
                if (ActiveAlarmColumnTypeHelper.TryGetColumnType(column.Name, out type3))
                {
                    items[column.DisplayIndex - 1] = new ColumnInfo(type3, column.HeaderText, column.Width);
                }
            }
            if (items.Length != 0)
            {
                this.m_listSelectedColumns.Items.AddRange(items);
            }
            // Selecting the first entry fires SelectedIndexChanged, which loads the property grid
            // and sets the button states before the form is shown.
            if (this.m_listSelectedColumns.Items.Count > 0)
            {
                this.m_listSelectedColumns.SelectedIndex = 0;
            }
            if (this.m_listColumns.Items.Count > 0)
            {
                this.m_listColumns.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Frees the ImageList held by components, then lets the base class dispose the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text and layout come from the form's resources. Both lists allow extended
        /// multi-selection, which is why the handlers loop over SelectedItems. OK and Cancel carry
        /// dialog results that close the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmsWindowColumnEditor));
            this.m_property = new PropertyGrid();
            this.m_listSelectedColumns = new ListBox();
            this.m_listColumns = new ListBox();
            this.m_btnSelect = new Button();
            this.m_btnUnselect = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this.label3 = new Label();
            this.m_helpButton = new Button();
            this.m_OKButton = new Button();
            this.m_cancelButton = new Button();
            this.m_bottomLineLabel = new Label();
            this.m_btnSelectAll = new Button();
            this.m_btnUnSelectAll = new Button();
            this.helpProvider1 = new HelpProvider();
            this.m_toolBar = new ToolBar();
            this.m_tbtnUp = new ToolBarButton();
            this.m_tbtnDown = new ToolBarButton();
            base.SuspendLayout();
            resources.ApplyResources(this.m_property, "m_property");
            this.m_property.Name = "m_property";
            this.helpProvider1.SetShowHelp(this.m_property, (bool) resources.GetObject("m_property.ShowHelp"));
            resources.ApplyResources(this.m_listSelectedColumns, "m_listSelectedColumns");
            this.m_listSelectedColumns.FormattingEnabled = true;
            this.m_listSelectedColumns.Name = "m_listSelectedColumns";
            this.m_listSelectedColumns.SelectionMode = SelectionMode.MultiExtended;
            this.helpProvider1.SetShowHelp(this.m_listSelectedColumns, (bool) resources.GetObject("m_listSelectedColumns.ShowHelp"));
            this.m_listSelectedColumns.SelectedIndexChanged += new EventHandler(this.m_listSelectedColumns_SelectedIndexChanged);
            resources.ApplyResources(this.m_listColumns, "m_listColumns");
            this.m_listColumns.FormattingEnabled = true;
            this.m_listColumns.Name = "m_listColumns";
            this.m_listColumns.SelectionMode = SelectionMode.MultiExtended;
            this.helpProvider1.SetShowHelp(this.m_listColumns, (bool) resources.GetObject("m_listColumns.ShowHelp"));
            this.m_listColumns.SelectedIndexChanged += new EventHandler(this.m_listColumns_SelectedIndexChanged);
            resources.ApplyResources(this.m_btnSelect, "m_btnSelect");
            this.m_btnSelect.Name = "m_btnSelect";
            this.helpProvider1.SetShowHelp(this.m_btnSelect, (bool) resources.GetObject("m_btnSelect.ShowHelp"));
            this.m_btnSelect.UseVisualStyleBackColor = true;
            this.m_btnSelect.Click += new EventHandler(this.m_btnSelect_Click);
            resources.ApplyResources(this.m_btnUnselect, "m_btnUnselect");
            this.m_btnUnselect.Name = "m_btnUnselect";
            this.helpProvider1.SetShowHelp(this.m_btnUnselect, (bool) resources.GetObject("m_btnUnselect.ShowHelp"));
            this.m_btnUnselect.UseVisualStyleBackColor = true;
            this.m_btnUnselect.Click += new EventHandler(this.m_btnUnselect_Click);
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, (bool) resources.GetObject("label1.ShowHelp"));
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, (bool) resources.GetObject("label2.ShowHelp"));
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.helpProvider1.SetShowHelp(this.label3, (bool) resources.GetObject("label3.ShowHelp"));
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, (bool) resources.GetObject("m_helpButton.ShowHelp"));
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new EventHandler(this.m_helpButton_Click);
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, (bool) resources.GetObject("m_OKButton.ShowHelp"));
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new EventHandler(this.m_OKButton_Click);
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, (bool) resources.GetObject("m_cancelButton.ShowHelp"));
            this.m_cancelButton.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.m_bottomLineLabel, "m_bottomLineLabel");
            this.m_bottomLineLabel.BorderStyle = BorderStyle.Fixed3D;
            this.m_bottomLineLabel.Name = "m_bottomLineLabel";
            this.helpProvider1.SetShowHelp(this.m_bottomLineLabel, (bool) resources.GetObject("m_bottomLineLabel.ShowHelp"));
            resources.ApplyResources(this.m_btnSelectAll, "m_btnSelectAll");
            this.m_btnSelectAll.Name = "m_btnSelectAll";
            this.helpProvider1.SetShowHelp(this.m_btnSelectAll, (bool) resources.GetObject("m_btnSelectAll.ShowHelp"));
            this.m_btnSelectAll.UseVisualStyleBackColor = true;
            this.m_btnSelectAll.Click += new EventHandler(this.m_btnSelectAllClick);
            resources.ApplyResources(this.m_btnUnSelectAll, "m_btnUnSelectAll");
            this.m_btnUnSelectAll.Name = "m_btnUnSelectAll";
            this.helpProvider1.SetShowHelp(this.m_btnUnSelectAll, (bool) resources.GetObject("m_btnUnSelectAll.ShowHelp"));
            this.m_btnUnSelectAll.UseVisualStyleBackColor = true;
            this.m_btnUnSelectAll.Click += new EventHandler(this.m_btnUnSelectAllClick);
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Buttons.AddRange(new ToolBarButton[] { this.m_tbtnUp, this.m_tbtnDown });
            this.m_toolBar.Name = "m_toolBar";
            this.helpProvider1.SetShowHelp(this.m_toolBar, (bool) resources.GetObject("m_toolBar.ShowHelp"));
            this.m_tbtnUp.Name = "m_tbtnUp";
            resources.ApplyResources(this.m_tbtnUp, "m_tbtnUp");
            this.m_tbtnDown.Name = "m_tbtnDown";
            resources.ApplyResources(this.m_tbtnDown, "m_tbtnDown");
            base.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.m_cancelButton;
            base.Controls.Add(this.m_toolBar);
            base.Controls.Add(this.m_btnUnSelectAll);
            base.Controls.Add(this.m_btnSelectAll);
            base.Controls.Add(this.m_helpButton);
            base.Controls.Add(this.m_OKButton);
            base.Controls.Add(this.m_cancelButton);
            base.Controls.Add(this.m_bottomLineLabel);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.m_btnUnselect);
            base.Controls.Add(this.m_btnSelect);
            base.Controls.Add(this.m_property);
            base.Controls.Add(this.m_listSelectedColumns);
            base.Controls.Add(this.m_listColumns);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            this.helpProvider1.SetHelpNavigator(this, (HelpNavigator) resources.GetObject("$this.HelpNavigator"));
            this.MinimizeBox = false;
            base.Name = "AlarmsWindowColumnEditor";
            this.helpProvider1.SetShowHelp(this, (bool) resources.GetObject("$this.ShowHelp"));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// One entry in either list. ToString gives the list text, which stays the enum display
        /// name even after the header text is edited.
        /// </summary>
        private sealed class ColumnInfo
        {
            /// <summary>
            /// Worked out from the enum once per entry and never changed, unlike ColumnHeaderText.
            /// </summary>
            private readonly string m_displayName;

            /// <summary>
            /// Used for columns not yet in the grid. The enum display name serves as both the list
            /// text and the starting header text.
            /// </summary>
            public ColumnInfo(ActiveAlarmColumnType columnType, int widht) : this(columnType, TypeUtilities.GetEnumValueDisplayName(columnType, typeof(ActiveAlarmColumnType)), widht)
            {
            }

            /// <summary>
            /// Used for columns already in the grid, keeping their current header and width. The
            /// list text is still taken from the enum, not from headerText.
            /// </summary>
            public ColumnInfo(ActiveAlarmColumnType columnType, string headerText, int widht)
            {
                this.AlarmColumnType = columnType;
                this.m_displayName = TypeUtilities.GetEnumValueDisplayName(columnType, typeof(ActiveAlarmColumnType));
                this.ColumnHeaderText = headerText;
                this.ColumnWidth = widht;
            }

            /// <summary>
            /// Hidden so that the property grid offers only the header text and width.
            /// </summary>
            [System.ComponentModel.Browsable(false)]
            public ActiveAlarmColumnType AlarmColumnType { get; private set; }

            /// <summary>
            /// Edited in the property grid and copied to HeaderText on OK.
            /// </summary>
            [LDescription("Description_ColumnHeaderText"), LDisplayName("Property_ColumnHeaderText"), LCategory("General")]
            public string ColumnHeaderText { get; set; }

            /// <summary>
            /// Edited in the property grid and passed unchanged to the new column's Width on OK.
            /// </summary>
            [LCategory("General"), LDescription("Description_ColumnWidht"), LDisplayName("Property_ColumnWidht")]
            public int ColumnWidth { get; set; }

            public override string ToString()
            {
                return this.m_displayName;
            }
        }
    }
}
