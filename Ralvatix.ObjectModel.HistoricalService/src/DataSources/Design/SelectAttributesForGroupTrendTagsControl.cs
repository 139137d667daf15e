/*
 * Shows trend attributes (tags) or pens in a grid and lets the user tick each one into named
 * settings groups, which appear as check-box columns after four fixed columns. Every group is
 * either System or Library. The name-to-kind map, the toolbar combo box and the group columns are
 * kept in step by chains of Add, Rename and Delete helpers, and Library changes are raised as an
 * event. Callers set TrendType to shape the grid and then SelectedAttributes to fill the rows.
 * Each row's Tag holds its SelectedTagSourceInfo, whose SettingsGroupNames dictionary records the
 * ticks and unticks made after loading. Cell, selection and toolbar handlers share the
 * IsPluralOperation flag, which keeps bulk updates from running the per-click logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using System.Globalization;
using System.Data.Odbc;
using System.Xml.Serialization;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    #region SelectAttributesForGroupTrendTagsControl

    /// <summary>
    /// User control that hosts the designer-built group box with its toolbar, grid and legend.
    /// Callers use TrendType, the two group-name lists, SelectedAttributes and the two events.
    /// </summary>
    class SelectAttributesForGroupTrendTagsControl : UserControl
    {
        #region Private constants

        // Number of default columns
        private const int FixedColumnsCount = 4;

        #endregion
        #region Private fields

        /// <summary>
        /// When true, ticking a cell unticks every other group cell in the grid, and the bulk
        /// Select and Deselect buttons are hidden. Only the IsSingleSelection setter keeps those
        /// buttons in step, so set this through the property.
        /// </summary>
        private bool m_isSingleSelection;
        /// <summary>
        /// Current grid layout. It is written only by the MakeGridTrendType methods, each of which
        /// stores the type it built, so TrendType's equality check compares against the layout
        /// actually shown.
        /// </summary>
        private TypeSelectedObjects m_type = TypeSelectedObjects.None;
        /// <summary>
        /// Created in InitGrid from the grid's row style. It is the base for both group column
        /// styles and for the template check cells, so it must exist before any group column or row
        /// is built.
        /// </summary>
        private DataGridViewCellStyle columnStyleDefault;
        /// <summary>
        /// System group columns get this light yellow, centred style and Library columns get the
        /// pale green style below. AddNewColumnGrid picks one by the group's kind, so the two kinds
        /// can be told apart on screen.
        /// </summary>
        private DataGridViewCellStyle columnStyleSystem;
        private DataGridViewCellStyle columnStyleLibrary;

        private IContainer components;
        private PictureBox m_pbTrending;
        private Label label1;
        private Label label3;
        private PictureBox m_pbNonTrending;
        private GroupBox groupBox1;
        private DataGridView m_dgvAttributes;
        private ErrorProvider m_errorProvider;
        private DataGridViewImageColumn m_stateImage;
        private DataGridViewTextBoxColumn AttributeName;
        private DataGridViewTextBoxColumn UserName;
        private DataGridViewTextBoxColumn Type;
        private ToolStrip m_toolStrip;
        private ToolStripButton m_toolStripSelect;
        private ToolStripButton m_toolStripDeselect;
        private ToolStripSeparator m_toolStripSeparator1;
        private ToolStripLabel m_toolStripGrLabel;
        private ToolStripButton m_toolStripAddGr;
        private ToolStripButton m_toolStripRenameGr;
        private ToolStripButton m_toolStripDelGr;
        private ImageList m_imageList;
        private ToolStripComboBox m_toolStripGrName;

        #region Registered SettingsGroups

        /// <summary>
        /// Kind of a settings group. None marks the four fixed columns through EmptySettingsGroup,
        /// and the property getters filter on System and Library.
        /// </summary>
        [DefaultValue(0)]
        private enum TypeSettingsGroup
        {
            None,
            System,
            Library
        }
        #endregion

        #endregion
        #region Constructor

        /// <summary>
        /// Parameterless form for the designer; it forwards a null context.
        /// </summary>
        public SelectAttributesForGroupTrendTagsControl()
            : this(null)
        {
        }
        /// <summary>
        /// Creates the control for the given attributes context
        /// </summary>
        /// <param name="context"></param>
        public SelectAttributesForGroupTrendTagsControl(Object context)
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();
            // Attributes context
            this.TrendContext = context;
            // Flag external update the component
            this.IsPluralOperation = false;
            // Flag of multiple selection cells of the grid
            this.IsSingleSelection = false;
            // Initialize service components
            this.InitializeControls( );
        }
        #endregion
        #region Override methods

        /// <summary>
        /// base.OnLoad runs first, so Load subscribers see the control before LoadControls has
        /// added the icons, the default System group and the None layout.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Load service components
            this.LoadControls();
        }
        /// <summary>
        /// Handlers are detached and the image list is emptied before the designer container
        /// disposes its components. This work runs only on explicit disposal; when disposing is
        /// false, only the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Finalize service components
                this.FinalizeControls();

                // The method of cleaning container
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Design properties

        [Browsable(false)]
        public object TrendContext
        { 
            get; 
            set; 
        }
        [Browsable(false)]
        public bool IsSingleSelection
        {
            get
            {
                return this.m_isSingleSelection;
            }
            set
            {
                this.m_isSingleSelection = value;

                // Bulk Select and Deselect tick whole columns, which would break the one-tick
                // rule, so they and their separator are hidden in single-selection mode.
                // UpdateToolStrip also disables them.
                this.m_toolStripSelect.Visible =
                this.m_toolStripDeselect.Visible =
                this.m_toolStripSeparator1.Visible = !m_isSingleSelection;
            }
        }
        [Browsable(false)]
        public IEnumerable<string> SystemSetingsGroupNames
        {
            get
            {
                // ToList takes a snapshot, so callers get a list of System names rather than a
                // live query over the private map.
                return m_allSetingsGroupNames
                    .Where(item => item.Value == TypeSettingsGroup.System).Select(item => item.Key).ToList();
            }
            set
            {
                if (value == null)
                    return;

                // Names already known under either kind are skipped. Because Where runs lazily
                // item by item, a name repeated inside the assigned list is also skipped after its
                // first add. New names get hidden columns until a layout method makes them
                // visible.
                foreach (string nm in value.Where(item => !m_allSetingsGroupNames.Keys.Contains(item)))
                {
                    this.AddNewSystemSetingsGroupName(nm, false);
                }
            }
        }
        [Browsable(false)]
        public IEnumerable<string> LibrarySetingsGroupNames
        {
            get
            {
                return m_allSetingsGroupNames
                    .Where(item => item.Value == TypeSettingsGroup.Library).Select(item => item.Key).ToList();
            }
            set
            {
                if (value == null)
                    return;

                // This uses the same lazy de-duplication as the System setter. Each new Library
                // name is placed after all existing groups in the combo box.
                foreach (string nm in value.Where(item => !m_allSetingsGroupNames.Keys.Contains(item)))
                {
                    this.AddNewLibrarySetingsGroupName(nm, false);
                }
            }
        }
        [Browsable(false)]
        public TypeSelectedObjects TrendType
        {
            get
            {
                return this.m_type;
            }
            set
            {
                // Assigning the current type does nothing, so the rows survive. Any real change
                // drops all rows and the info list before the grid is reshaped, so callers must
                // set SelectedAttributes again afterwards.
                if (m_type == value)
                    return;

                this.ClearAttributes();

                // Tag and Tags show every group column and differ in which name column is shown
                // and frozen. Pen and Pens show only the first group column. Any other value hides
                // every column.
                switch (value)
                {
                    case TypeSelectedObjects.Tag:
                        this.MakeGridTrendTypeTag();
                        break;
                    case TypeSelectedObjects.Tags:
                        this.MakeGridTrendTypeTags();
                        break;
                    case TypeSelectedObjects.Pen:
                        this.MakeGridTrendTypePen();
                        break;
                    case TypeSelectedObjects.Pens:
                        this.MakeGridTrendTypePens();
                        break;
                    default:
                        this.MakeGridTrendTypeNone();
                        break;
                }

                // Toolbar enablement depends on the row count and on m_type, and both have just
                // changed.
                this.UpdateToolStrip();
            }
        }
        /// <summary>
        /// Reading returns only the infos whose dictionaries gained an entry after loading, not
        /// every row. Writing replaces all rows using the current TrendType.
        /// </summary>
        [Browsable(false)]
        public SelectedTagSourceInfo[] SelectedAttributes
        {
            get
            {
                return this.GetSelectedAttributes();
            }
            set
            {
                this.SetSelectedAttributes(value);
            }
        }

        #endregion
        #region Service fields and properties

        /// <summary>
        /// Plural operation with the objects GTT tags and pens
        /// </summary>
        [Browsable(false)]
        private bool IsPluralOperation 
        {
            // While this is true, CellValueChanged ignores edits. Bulk operations that set many
            // cells therefore neither run the manual check or uncheck logic nor raise
            // GTTSelectedAttributesChanged once per cell.
            get;
            set;
    }
        /// <summary>
        /// Master list of group names and their kinds; the Add, Rename and Delete helpers keep the
        /// combo items and group columns in step with it. Dictionary.Add throws on a repeated name,
        /// so every adding path checks for the name first.
        /// </summary>
        IDictionary<string, TypeSettingsGroup> m_allSetingsGroupNames = new Dictionary<string, TypeSettingsGroup>();
        [Browsable(false)]
        private IDictionary<string, TypeSettingsGroup> SortedSetingsGroupNames
        {
            get
            {
                // Orders the entries by kind (None, then System, then Library) and rebuilds them
                // into a new dictionary.
                return m_allSetingsGroupNames.OrderBy(x => x.Value)
                    .ToDictionary(x => x.Key, x => x.Value);
            }
        }
        /// <summary>
        /// Tag given to the fixed columns, so that UpdateToolStrip treats a None kind as "not a
        /// group column". It is also UpdateToolStrip's value for "no single group column selected".
        /// </summary>
        private KeyValuePair<string, TypeSettingsGroup> EmptySettingsGroup = new KeyValuePair<string, TypeSettingsGroup>(string.Empty,TypeSettingsGroup.None);
        [Browsable(false)]
        private int NewSystemSetingsGroupIndex
        {
            get
            {
                // Counts the System entries. It is read after the new name has been added, so
                // subtracting one gives the last System slot. Example: with 2 System groups and 1
                // Library group, adding a System group makes this 3, and the name goes to combo
                // position 2, ahead of the Library entry.
                return m_allSetingsGroupNames.Values.Count(item => item == TypeSettingsGroup.System);
            }
        }
        [Browsable(false)]
        private int NewLibrarySetingsGroupIndex
        {
            get
            {
                // System count plus Library count, which is all typed groups. Read after an add,
                // this value minus one is the end of the list. Example: 2 System and 2 Library
                // groups (including the new one) give 4, so the new Library name goes to position
                // 3.
                return NewSystemSetingsGroupIndex +
                       m_allSetingsGroupNames.Values.Count(item => item == TypeSettingsGroup.Library);
            }
        }
        [Browsable(false)]
        private DataGridViewRow GroupTagsDataGridViewTemplateRow
        {
            get
            {
                // Builds a fresh row shaped like the current grid: one image cell, three text
                // cells, then one two-state check cell per group column, all starting unticked. It
                // reads the column count when called, so the fill methods fetch it once per fill,
                // and no column may be added while a fill runs.
                DataGridViewRow row = new DataGridViewRow();
                row.Cells.Add(new DataGridViewImageCell());
                row.Cells.Add(new DataGridViewTextBoxCell());
                row.Cells.Add(new DataGridViewTextBoxCell());
                row.Cells.Add(new DataGridViewTextBoxCell());
                for (int i = FixedColumnsCount; i < m_dgvAttributes.Columns.Count; i++)
                {
                    DataGridViewCheckBoxCell checkBoxCell = new DataGridViewCheckBoxCell();
                    checkBoxCell.ValueType = typeof(Boolean);
                    checkBoxCell.ThreeState = false;
                    checkBoxCell.FalseValue = false;
                    checkBoxCell.TrueValue = true;
                    checkBoxCell.IndeterminateValue = false;
                    // With NullValue set to false, a cell that holds no value is drawn as
                    // unticked.
                    checkBoxCell.Style = new DataGridViewCellStyle(this.columnStyleDefault) { NullValue = false };
                    row.Cells.Add(checkBoxCell);

                    checkBoxCell.Value = checkBoxCell.FalseValue;
                }
                return row;
            }
        }

        #endregion
        #region Init controls

        /// <summary>
        /// Runs from the constructor, before load. It wires the toolbar and combo handlers that
        /// FinalizeControls later removes, so any handler added here needs a matching removal
        /// there.
        /// </summary>
        void InitializeControls()
        {
            // A system renderer replaces the designer's setting. The image list is attached here
            // but filled only in LoadControls, so button images appear only after load.
            m_toolStrip.Renderer = new ToolStripSystemRenderer();
            m_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            m_toolStrip.ShowItemToolTips = true;
            m_toolStrip.TabStop = true;
            m_toolStrip.ImageList = m_imageList;

            m_toolStrip.ItemClicked += m_toolStrip_ItemClicked;

            m_toolStripGrName.KeyPress += m_toolStripGrName_KeyPress;
            m_toolStripGrName.TextChanged += m_toolStripGrName_TextChanged;
            m_toolStripGrName.SelectedIndexChanged += m_toolStripGrName_SelectedIndexChanged;

            InitGrid();

        }
        /// <summary>
        /// Overrides the designer's grid settings. Users cannot add, delete or resize rows, and
        /// editing starts on entering a cell, so a single click toggles a check box.
        /// </summary>
        void InitGrid()
        {
            m_dgvAttributes.SuspendLayout();
            m_dgvAttributes.ReadOnly = false;
            m_dgvAttributes.AllowUserToOrderColumns = false;
            m_dgvAttributes.AllowUserToResizeColumns = true;
            m_dgvAttributes.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            m_dgvAttributes.RowHeadersVisible = true;
            m_dgvAttributes.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            m_dgvAttributes.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            m_dgvAttributes.ColumnHeadersVisible = true;
            m_dgvAttributes.AllowUserToAddRows = false;
            m_dgvAttributes.AllowUserToDeleteRows = false;
            m_dgvAttributes.AllowUserToResizeRows = false;
            m_dgvAttributes.EditMode = DataGridViewEditMode.EditOnEnter;
            m_dgvAttributes.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            m_dgvAttributes.ShowCellErrors = true;
            m_dgvAttributes.ShowEditingIcon = true;
            // The styles are copied from the grid's row style, so changing one style object does
            // not alter the others.
            this.columnStyleDefault = new DataGridViewCellStyle(m_dgvAttributes.RowsDefaultCellStyle);
            this.columnStyleSystem = new DataGridViewCellStyle(this.columnStyleDefault)
            {
                Alignment = DataGridViewContentAlignment.MiddleCenter,
                NullValue = false,
                BackColor = System.Drawing.Color.LightYellow
            };
            this.columnStyleLibrary = new DataGridViewCellStyle(this.columnStyleDefault)
            {
                Alignment = DataGridViewContentAlignment.MiddleCenter,
                NullValue = false,
                BackColor = System.Drawing.Color.PaleGreen
            };

            // The fixed columns are found by their designer names. Renaming them in the designer
            // breaks these lookups and the ones in the MakeGridTrendType methods.
            m_dgvAttributes.Columns["m_stateImage"].MinimumWidth = 24;
            m_dgvAttributes.Columns["m_stateImage"].Resizable = DataGridViewTriState.False;
            m_dgvAttributes.Columns["m_stateImage"].SortMode = DataGridViewColumnSortMode.NotSortable;
            m_dgvAttributes.Columns["m_stateImage"].DefaultCellStyle = this.columnStyleDefault;
            m_dgvAttributes.Columns["m_stateImage"].DefaultCellStyle = new DataGridViewCellStyle(this.columnStyleDefault)
            {
                Alignment = DataGridViewContentAlignment.MiddleCenter
            };

            m_dgvAttributes.Columns["AttributeName"].MinimumWidth = 50;
            m_dgvAttributes.Columns["AttributeName"].SortMode = DataGridViewColumnSortMode.NotSortable;
            m_dgvAttributes.Columns["AttributeName"].DefaultCellStyle = this.columnStyleDefault;
            m_dgvAttributes.Columns["UserName"].MinimumWidth = 50;
            m_dgvAttributes.Columns["UserName"].SortMode = DataGridViewColumnSortMode.NotSortable;
            m_dgvAttributes.Columns["UserName"].DefaultCellStyle = this.columnStyleDefault;
            m_dgvAttributes.Columns["Type"].MinimumWidth = 50;
            m_dgvAttributes.Columns["Type"].SortMode = DataGridViewColumnSortMode.NotSortable;
            m_dgvAttributes.Columns["Type"].DefaultCellStyle = this.columnStyleDefault;

            // Column-header selection lets a click on a group header select the whole column,
            // which is what Select, Deselect, rename and delete act on. It replaces the designer's
            // FullRowSelect.
            m_dgvAttributes.SelectionMode = DataGridViewSelectionMode.ColumnHeaderSelect;
            m_dgvAttributes.MultiSelect = true;

            // Commits check-box edits immediately, so CellValueChanged fires on the click itself.
            m_dgvAttributes.CurrentCellDirtyStateChanged += dgrAttributes_CurrentCellDirtyStateChanged;

            m_dgvAttributes.CellValueChanged += m_dgvAttributes_CellValueChanged;

            // RowPrePaint reapplies the read-only state on every paint. ColumnStateChanged and
            // SelectionChanged keep the toolbar in step with the selected columns.
            m_dgvAttributes.RowPrePaint += m_dgvAttributes_RowPrePaint;
            m_dgvAttributes.ColumnStateChanged += m_dgvAttributes_ColumnStateChanged;

            m_dgvAttributes.SelectionChanged += m_dgvAttributes_SelectionChanged;

            m_dgvAttributes.ResumeLayout(false);
            m_dgvAttributes.PerformLayout();
        }

        #endregion
        #region Event handlers

        /// <summary>
        /// Runs on first load. It fills the images, tags the existing columns, adds the default
        /// System group as a hidden column and applies the None layout. Adding the default group
        /// throws if a group with that name already exists, for example one passed earlier through
        /// SystemSetingsGroupNames.
        /// </summary>
        void LoadControls()
        {
            // initialize toolbars and grid
            // Adding  images
            m_imageList.Images.Add(LR.GetIcon("CheckAll.ico"));
            m_imageList.Images.Add(LR.GetIcon("UnCheckAll.ico"));
            m_imageList.Images.Add(LR.GetIcon("CreateSettings.ico"));
            m_imageList.Images.Add(LR.GetIcon("SettingsGroups.ico"));
            m_imageList.Images.Add(LR.GetIcon("DeleteSettings.ico"));
            // Setup the interface control
            m_toolStripSelect.ImageIndex = 0;
            // These index values match the order of the Add calls above: 0 select all, 1 clear
            // all, 2 create, 3 rename, 4 delete.
            m_toolStripDeselect.ImageIndex = 1;
            m_toolStripAddGr.ImageIndex = 2;
            m_toolStripRenameGr.ImageIndex = 3;
            m_toolStripDelGr.ImageIndex = 4;

            m_toolStripGrName.SelectedIndex = -1;
            m_toolStripGrName.Text = string.Empty;

            // Setup attribute type icons is tested
            this.m_pbTrending.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
            // The legend pictures use the same two icons as each row's state cell, which the fill
            // methods choose through CheckTrending.
            this.m_pbNonTrending.Image = LR.GetIcon("Warning.ico").ToBitmap();

            // assign empty settings group for grid columns
            foreach (DataGridViewColumn dgrViewCol in m_dgvAttributes.Columns.Cast<DataGridViewColumn>())
            {
                // Every column present at this point gets the None kind, so these columns count as
                // non-group columns in UpdateToolStrip.
                dgrViewCol.Tag = EmptySettingsGroup;
            }

            // Add default system settingsgroupname
            this.AddNewSystemSetingsGroupName(Strings.DefaultSettingsGroup, false);

            // Reorganize controls
            this.MakeGridTrendTypeNone();

            // Update toolstripbuttons
            this.UpdateToolStrip();
        }
        /// <summary>
        /// Detaches the same five grid handlers that InitGrid attaches.
        /// </summary>
        void FinalGrid()
        {
            m_dgvAttributes.SelectionChanged -= m_dgvAttributes_SelectionChanged;

            m_dgvAttributes.CurrentCellDirtyStateChanged -= dgrAttributes_CurrentCellDirtyStateChanged;

            m_dgvAttributes.CellValueChanged -= m_dgvAttributes_CellValueChanged;

            m_dgvAttributes.RowPrePaint -= m_dgvAttributes_RowPrePaint;
            m_dgvAttributes.ColumnStateChanged -= m_dgvAttributes_ColumnStateChanged;
        }
        /// <summary>
        /// Mirror of InitializeControls: grid handlers first, then the combo and toolbar handlers,
        /// then the image list. It is called from Dispose.
        /// </summary>
        void FinalizeControls()
        {
            FinalGrid();

            m_toolStripGrName.SelectedIndexChanged -= m_toolStripGrName_SelectedIndexChanged;
            m_toolStripGrName.TextChanged -= m_toolStripGrName_TextChanged;
            m_toolStripGrName.KeyPress -= m_toolStripGrName_KeyPress;

            m_toolStrip.ItemClicked -= m_toolStrip_ItemClicked;

            m_toolStrip.ImageList = null;
            m_imageList.Images.Clear();
        }
        #endregion
        #region Private methods

        /// <summary>
        /// Recomputes each toolbar item's Enabled state from the rows, the group columns, the
        /// current type, the combo text and the selected columns.
        /// </summary>
        void UpdateToolStrip()
        {
            // Update toolstripbuttons according to tofristrics for an current cell
            // Initialize the initial condition toolstrip and get the selected column
            bool selAvailable = (m_dgvAttributes.RowCount > 0 && m_dgvAttributes.ColumnCount > FixedColumnsCount);

            if (!selAvailable)
            {
                // If the index actually changes, SelectedIndexChanged runs, clears the grid
                // selection and calls back here. The second pass reaches this same branch and
                // ends, because the index is already -1.
                m_toolStripGrName.SelectedIndex = -1;
                m_toolStripGrName.Enabled = false;
                m_toolStripSelect.Enabled = false;
                m_toolStripDeselect.Enabled = false;

                m_toolStripAddGr.Enabled = false;
                m_toolStripRenameGr.Enabled = false;
                m_toolStripDelGr.Enabled = false;

                return;
            }

            // Group names can be chosen only in the tag layouts; the pen layouts keep the combo
            // box disabled.
            m_toolStripGrName.Enabled = (m_type == TypeSelectedObjects.Tag || m_type == TypeSelectedObjects.Tags);

            string grname = m_toolStripGrName.Text;
            // Example: with groups Default and A, typing B makes grnameCanCreate true, while
            // typing A or leaving the text empty makes it false.
            bool grnameCanCreate = !string.IsNullOrEmpty(grname) && !this.m_allSetingsGroupNames.Keys.Contains(grname);
            var selectinfo = this.GetSelectedGridColumnsInfo();
            bool selectedColumnsEnabled = false;
            var grsetinfo = EmptySettingsGroup; 

            if (selectinfo.Count > 0)
            {
                // Select and Deselect need every selected column to be a group column, so a
                // selected fixed column (kind None) disables them. A single group is picked out
                // only when exactly one column is selected.
                selectedColumnsEnabled = selectinfo.All(item => item.Value != TypeSettingsGroup.None);
                if (selectinfo.Count == 1)
                    grsetinfo = selectinfo[0];
            }

            //Select/Deselect attributes according to selected columns
            m_toolStripSelect.Enabled = !IsSingleSelection & (selectedColumnsEnabled);
            m_toolStripDeselect.Enabled = !IsSingleSelection & (selectedColumnsEnabled);
            //New settings group name
            m_toolStripAddGr.Enabled = grnameCanCreate && selectinfo.Count == 0;
            //Rename settings group name
            m_toolStripRenameGr.Enabled = grnameCanCreate && grsetinfo.Value == TypeSettingsGroup.Library;
            //Delete settings group name
            m_toolStripDelGr.Enabled = grsetinfo.Value == TypeSettingsGroup.Library && grsetinfo.Key.Equals(grname, StringComparison.InvariantCulture);
        }
        /// <summary>
        /// Turns cell selection into column selection. Each column after Type in which every row
        /// has a selected cell is marked selected, so the toolbar actions that read SelectedColumns
        /// see it. Example: with 3 rows, selecting all three cells of a group column selects that
        /// column, while selecting two of them does not.
        /// </summary>
        void SelectColumnIfAllCellsSelected()
        {
            var colums = m_dgvAttributes.SelectedCells.OfType<DataGridViewCell>()
                .GroupBy(cell => cell.ColumnIndex)
                .Where(columnGroup => columnGroup.Key > Type.Index
                                    && columnGroup.Count() == m_dgvAttributes.Rows.Count)
                .Select(columnGroup => columnGroup.Key);

            // ToList evaluates the query in full before any column is marked, so the selection
            // does not change while SelectedCells is still being read.
            colums.Select(index => m_dgvAttributes.Columns[index]).ToList()
                .ForEach(column => column.Selected = true);
        }
        IList<KeyValuePair<string, TypeSettingsGroup>> GetSelectedGridColumnsInfo()
        {
            // take info from global filter, fix it to List
            var list = new List<KeyValuePair<string, TypeSettingsGroup>>();
            // Returns the (name, kind) Tag of each selected column that has a Tag, in
            // SelectedColumns order; fixed columns come back with kind None. Every Tag set in this
            // class is such a pair, which the cast relies on.
            list.AddRange(m_dgvAttributes.SelectedColumns.Cast<DataGridViewColumn>()
                .Where(column => column.Tag != null)
                .Select(column => (KeyValuePair<string, TypeSettingsGroup>)column.Tag));
            return list;
        }
        /// <summary>
        /// The name goes into the map first, because the slot index is computed from the updated
        /// count. AddNewComboBoxItem then adds the combo item and the grid column.
        /// </summary>
        void AddNewSystemSetingsGroupName(string name, bool isVisible)
        {
            m_allSetingsGroupNames.Add(name, TypeSettingsGroup.System);
            AddNewComboBoxItem(NewSystemSetingsGroupIndex - 1, new KeyValuePair<string, TypeSettingsGroup>(name, TypeSettingsGroup.System), isVisible);
        }
        /// <summary>
        /// Same as the System add, except the slot comes after all System and Library names, so
        /// Library names stay at the end of the combo list.
        /// </summary>
        void AddNewLibrarySetingsGroupName(string name, bool isVisible)
        {
            m_allSetingsGroupNames.Add(name, TypeSettingsGroup.Library);
            AddNewComboBoxItem(NewLibrarySetingsGroupIndex - 1, new KeyValuePair<string, TypeSettingsGroup>(name, TypeSettingsGroup.Library), isVisible);
        }
        void RenameLibrarySetingsGroupName(string  newname, KeyValuePair<string, TypeSettingsGroup> tagvalue)
        {
            // The column header and Tag, the combo item and the map entry are all moved from the
            // old name in tagvalue to newname, keeping the kind. Add throws if newname already
            // exists; UpdateToolStrip prevents this by enabling Rename only for a new name.
            RenameComboBoxItem(newname, tagvalue);

            m_allSetingsGroupNames.Remove(tagvalue.Key);
            m_allSetingsGroupNames.Add(newname, tagvalue.Value);
        }
        void RenameCurrentInfos(string oldname, string newname)
        {
            // Moves each loaded info's entry from the old name to the new one, keeping its true or
            // false value. Infos with no entry for the old name are left alone. The loop walks
            // m_pluralInfos, not the dictionaries, so editing each dictionary inside it is
            // allowed.
            foreach (var dic in m_pluralInfos.Select(info => info.SettingsGroupNames).Where(gr => gr != null && gr.ContainsKey(oldname)))
            {
                dic[newname] = dic[oldname];
                dic.Remove(oldname);
            }
        }
        void DeleteLibrarySetingsGroupName(KeyValuePair<string, TypeSettingsGroup> tagvalue)
        {
            // The column and the combo item are removed first, then the map entry.
            DeleteComboBoxItem(tagvalue);
            m_allSetingsGroupNames.Remove(tagvalue.Key);
        }
        void DeleteCurrentInfos(string oldname)
        {
            // Drops any entry for the deleted group from every loaded info. An info whose only
            // entry it was no longer appears in SelectedAttributes.
            foreach (var dic in m_pluralInfos.Select(info => info.SettingsGroupNames).Where(gr => gr != null && gr.ContainsKey(oldname)))
            {
                dic.Remove(oldname);
            }
        }

        void  AddNewComboBoxItem(int index, KeyValuePair<string, TypeSettingsGroup> tagvalue, bool bVisible)
        {
            // Inserts the name at index and adds the matching column with display index
            // FixedColumnsCount + index, so the combo order and the group column order agree.
            // Example: index 1 gives display index 5. The column is appended to Columns, so its
            // Index is the last position even when its display index is earlier.
            m_toolStripGrName.Items.Insert(index, tagvalue.Key);
            AddNewColumnGrid(FixedColumnsCount + index, tagvalue, bVisible);
            // When the index changes, SelectedIndexChanged runs, which scrolls to the new column
            // and selects it.
            m_toolStripGrName.SelectedIndex = index;
        }
        void RenameComboBoxItem(string  newname, KeyValuePair<string, TypeSettingsGroup> tagvalue)
        {
            // The grid column is renamed even if the combo box lacks the old name; only the combo
            // update is skipped in that case. Replacing the item and then selecting it keeps the
            // combo text on the new name.
            RenameColumnGrid(newname, tagvalue);
            int index = m_toolStripGrName.Items.IndexOf(tagvalue.Key);
            if (index == -1)
                return;
            m_toolStripGrName.Items[index] = newname;
            m_toolStripGrName.SelectedIndex = index;
        }
        void DeleteComboBoxItem(KeyValuePair<string, TypeSettingsGroup> tagvalue)
        {
            DeleteColumnGrid(tagvalue);
            // delete item
            int index = m_toolStripGrName.Items.IndexOf(tagvalue.Key);
            if (index == -1)
                return;
            // After the removal, the selection moves to the item that took the deleted one's
            // place, or else to the new last item. Example: with 3 items, deleting index 2 leaves
            // a count of 2 and selects index 1, while deleting index 0 selects index 0. When no
            // items are left, the text is cleared as well.
            m_toolStripGrName.Items.RemoveAt(index);
            int count = m_toolStripGrName.Items.Count;
            // update selected item
            if (count > 0)
                m_toolStripGrName.SelectedIndex = count > index ? index : count - 1;
            else
            {
                m_toolStripGrName.Text = string.Empty;
                m_toolStripGrName.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// Creates a two-state check-box column whose Tag is the (name, kind) pair read by
        /// FindIndexColumnGrid and GetSelectedGridColumnsInfo. The header shows the name, and the
        /// cell style follows the kind. A hidden column stays hidden until a MakeGridTrendType
        /// method changes visibility.
        /// </summary>
        void AddNewColumnGrid(int index, KeyValuePair<string, TypeSettingsGroup> tagvalue, bool isVisible)
        {
            DataGridViewCheckBoxColumn eColumn = new DataGridViewCheckBoxColumn();
            eColumn.ValueType = typeof(bool);
            eColumn.ThreeState = false;
            eColumn.TrueValue = true;
            eColumn.FalseValue = false;
            eColumn.IndeterminateValue = false;
            eColumn.DisplayIndex = index;
            eColumn.HeaderText = tagvalue.Key;
            eColumn.Visible = isVisible;
            eColumn.ReadOnly = false;
            eColumn.Resizable = DataGridViewTriState.True;
            eColumn.MinimumWidth = 50;
            eColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            eColumn.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            eColumn.DefaultCellStyle = tagvalue.Value == TypeSettingsGroup.Library ? this.columnStyleLibrary : this.columnStyleSystem;
            eColumn.Tag = tagvalue;
            m_dgvAttributes.Columns.Add(eColumn);
        }
        void RenameColumnGrid(string newName, KeyValuePair<string, TypeSettingsGroup> tagvalue)
        {
            // Both the header text and the Tag are replaced, because FindIndexColumnGrid matches
            // on the Tag's name, not on the header.
            int index = this.FindIndexColumnGrid(tagvalue.Key);
            if (index == -1)
                return;

            m_dgvAttributes.Columns[index].HeaderText = newName;
            m_dgvAttributes.Columns[index].Tag = new KeyValuePair<string, TypeSettingsGroup>(newName, tagvalue.Value);
        }
        void DeleteColumnGrid(KeyValuePair<string, TypeSettingsGroup> tagvalue)
        {
            // Removing the column also removes its cell from every row; the infos keep their
            // entries until DeleteCurrentInfos runs.
            int resIndex = FindIndexColumnGrid(tagvalue.Key);
            if (resIndex == -1)
                return;

            m_dgvAttributes.Columns.RemoveAt(resIndex);
        }
        /// <summary>
        /// Find the grid column of the settings group
        /// </summary>
        /// <param name="nameGrSettings"></param>
        /// <returns></returns>
        int FindIndexColumnGrid(string nameGrSettings)
        {
            // Returns the Index (not the display index) of the first group column whose Tag name
            // equals nameGrSettings, using an ordinal, case-sensitive comparison, or -1 if there
            // is none. Fixed columns are skipped, and every later column must carry a (name, kind)
            // Tag for the cast to succeed.
            int resIndex = -1;
            foreach (DataGridViewColumn dgvColumn in m_dgvAttributes.Columns)
            {
                if (dgvColumn.Index < FixedColumnsCount)
                    continue;

                if (((KeyValuePair<string, TypeSettingsGroup>)dgvColumn.Tag).Key.Equals(nameGrSettings))
                {
                    resIndex = dgvColumn.Index;
                    break;
                }
            }
            return resIndex;
        }
        void SetVisibleColumnGrid(string nameGrSettings)
        {
            // Scrolls the grid so that the group's column is the first scrolling column; nothing
            // happens for an unknown name.
            int resIndex = FindIndexColumnGrid(nameGrSettings);
            if (resIndex == -1)
                return;

            m_dgvAttributes.FirstDisplayedScrollingColumnIndex = resIndex;
        }
        void SetSelectedColumnGrid(string nameGrSettings)
        {
            // Adds the column to the selection without clearing the rest, so the combo handler
            // clears the selection first.
            int resIndex = FindIndexColumnGrid(nameGrSettings);
            if (resIndex == -1)
                return;

            m_dgvAttributes.Columns[resIndex].Selected = true;
        }
        void CheckAttributeManual(DataGridViewCell gridcell)
        {
            // Records a user tick that the cell already shows. The dictionary holds the changes
            // made since loading. An existing true entry stays. An existing false entry (an
            // earlier untick) is removed for a trendable attribute, so the two cancel out. With no
            // entry, true is recorded for a trendable attribute and false for one that is not.
            DataGridViewCheckBoxCell gridCboxcell = (DataGridViewCheckBoxCell)gridcell;
            SelectedTagSourceInfo info = (SelectedTagSourceInfo)gridCboxcell.OwningRow.Tag;
            bool canCheckAttribute = this.CheckTrending(info.AttrDescriptor);

            KeyValuePair<string, TypeSettingsGroup> setname = (KeyValuePair<string, TypeSettingsGroup>)gridCboxcell.OwningColumn.Tag;
            if (info.SettingsGroupNames.ContainsKey(setname.Key))
            {
                // selected settings group is checked
                if (info.SettingsGroupNames[setname.Key])
                    return;

                if (canCheckAttribute)
                    info.SettingsGroupNames.Remove(setname.Key);
            }
            else
            {
                if (canCheckAttribute)
                    info.SettingsGroupNames[setname.Key] = true;
                else
                    info.SettingsGroupNames[setname.Key] = false;
            }
        }
        void CheckAttributeAuto(DataGridViewCell gridcell)
        {
            // Bulk version of the check helper: besides updating the dictionary, it sets the cell
            // itself, because no click changed the cell. Example: a trendable row with no entry
            // and an unticked cell gets the cell ticked and true recorded. A String attribute
            // whose cell shows ticked but has no entry is set back to unticked, with false
            // recorded.
            DataGridViewCheckBoxCell gridCboxcell = (DataGridViewCheckBoxCell)gridcell;
            object celvalue = gridCboxcell.Value;
            SelectedTagSourceInfo info = (SelectedTagSourceInfo)gridCboxcell.OwningRow.Tag;
            bool canCheckAttribute = this.CheckTrending(info.AttrDescriptor);

            KeyValuePair<string, TypeSettingsGroup> setname = (KeyValuePair<string, TypeSettingsGroup>)gridCboxcell.OwningColumn.Tag;
            if (info.SettingsGroupNames.ContainsKey(setname.Key))
            {
                // selected settings group is checked
                if (info.SettingsGroupNames[setname.Key])
                {
                    //  check if no value is checked
                    if (celvalue != gridCboxcell.TrueValue)
                    {
                        gridCboxcell.Value = gridCboxcell.TrueValue;
                    }
                }
                else if (canCheckAttribute)
                {
                    info.SettingsGroupNames.Remove(setname.Key);
                    //  check if no value is checked
                    if (celvalue != gridCboxcell.TrueValue)
                    {
                        gridCboxcell.Value = gridCboxcell.TrueValue;
                    }
                }
            }
            else
            {
                // check if no value is checked
                if (celvalue == gridCboxcell.TrueValue)
                {
                    if (!canCheckAttribute)
                    {
                        gridCboxcell.Value = gridCboxcell.FalseValue;
                        info.SettingsGroupNames[setname.Key] = false;
                    }
                }
                else if (canCheckAttribute)
                {
                    gridCboxcell.Value = gridCboxcell.TrueValue;
                    info.SettingsGroupNames[setname.Key] = true;
                }
            }
        }
        void UncheckAttributeManual(DataGridViewCell gridcell)
        {
            // Records a user untick. An existing true entry (a tick since loading) is removed, so
            // the two cancel out, and an existing false entry stays. With no entry, false is
            // recorded and a non-trendable cell is made read-only, so once unticked it cannot be
            // ticked again.
            DataGridViewCheckBoxCell gridCboxcell = (DataGridViewCheckBoxCell)gridcell;
            SelectedTagSourceInfo info = (SelectedTagSourceInfo)gridCboxcell.OwningRow.Tag;

            KeyValuePair<string, TypeSettingsGroup> setname = (KeyValuePair<string, TypeSettingsGroup>)gridCboxcell.OwningColumn.Tag;
            if (info.SettingsGroupNames.ContainsKey(setname.Key))
            {
                // selected settings group is unchecked
                if (info.SettingsGroupNames[setname.Key])
                    info.SettingsGroupNames.Remove(setname.Key);
            }
            else
            {
                info.SettingsGroupNames[setname.Key] = false;
                gridCboxcell.ReadOnly = !CheckTrending(info.AttrDescriptor);
            }
        }
        void UncheckAttributeAuto(DataGridViewCell gridcell)
        {
            // Used by bulk Deselect and by single selection. Any existing entry ends with the cell
            // unticked, and a true entry is removed. With no entry, a ticked cell is unticked and
            // false is recorded, while an already unticked cell is left without an entry.
            DataGridViewCheckBoxCell gridCboxcell = (DataGridViewCheckBoxCell)gridcell;
            object celvalue = gridCboxcell.Value;
            SelectedTagSourceInfo info = (SelectedTagSourceInfo)gridCboxcell.OwningRow.Tag;

            KeyValuePair<string, TypeSettingsGroup> setname = (KeyValuePair<string, TypeSettingsGroup>)gridCboxcell.OwningColumn.Tag;
            if (info.SettingsGroupNames.ContainsKey(setname.Key))
            {
                // selected settings group is checked
                if (info.SettingsGroupNames[setname.Key])
                {
                    info.SettingsGroupNames.Remove(setname.Key);
                    //  check if no value is checked
                    if (celvalue != gridCboxcell.FalseValue)
                    {
                        gridCboxcell.Value = gridCboxcell.FalseValue;
                    }
                }
                else
                {
                    //  check if no value is checked
                    if (celvalue != gridCboxcell.FalseValue)
                    {
                        gridCboxcell.Value = gridCboxcell.FalseValue;
                    }
                }
            }
            else
            {
                if (celvalue == gridCboxcell.TrueValue)
                {
                    gridCboxcell.Value = gridCboxcell.FalseValue;
                    info.SettingsGroupNames[setname.Key] = false;
                }
            }
        }
        void ClearSelectedCellsGrid(int ColumnIndex, int RowIndex)
        {
            // Enforces single selection: every group check cell except the one at (ColumnIndex,
            // RowIndex) goes through UncheckAttributeAuto, which records the unticks, and is then
            // set to FalseValue. Only columns whose exact type is DataGridViewCheckBoxColumn are
            // visited.
            foreach (DataGridViewRow dgrRow in m_dgvAttributes.Rows.Cast<DataGridViewRow>())
            {
                foreach (DataGridViewColumn dgrCol in m_dgvAttributes.Columns.Cast<DataGridViewColumn>())
                {
                    if (dgrCol.Index < FixedColumnsCount || !dgrCol.GetType().Equals(typeof(DataGridViewCheckBoxColumn)))
                        continue;
                    if (dgrRow.Index == RowIndex && dgrCol.Index == ColumnIndex)
                        continue;

                    DataGridViewCheckBoxCell gridCboxcell = (DataGridViewCheckBoxCell)dgrRow.Cells[dgrCol.Index];
                    this.UncheckAttributeAuto(gridCboxcell);
                    object celvalue = gridCboxcell.Value;
                    if (celvalue != gridCboxcell.FalseValue)
                        gridCboxcell.Value = gridCboxcell.FalseValue;
                }
            }
        }

        void SetRowStyle(DataGridViewRow row)
        {
            // Runs before each row is painted. For a non-trendable attribute, every unticked group
            // cell becomes read-only so it cannot be ticked, while a ticked one stays editable so
            // it can still be cleared. Trendable rows stay fully editable. Every column from
            // FixedColumnsCount on must hold check-box cells for the cast to succeed.
            SelectedTagSourceInfo info = (SelectedTagSourceInfo)row.Tag;

            for (int index = FixedColumnsCount; index < m_dgvAttributes.ColumnCount; index++)
            {
                DataGridViewCheckBoxCell gridCboxcell = (DataGridViewCheckBoxCell)row.Cells[index];
                object celvalue = gridCboxcell.Value;
                gridCboxcell.ReadOnly = !CheckTrending(info.AttrDescriptor) && celvalue != gridCboxcell.TrueValue;
            }
        }

        // Check attribute is trendable
        internal bool CheckTrending(AttributeDescriptor attribute)
        {
            // Only the String value type counts as not trendable; every other type code passes.
            // This result sets the row icon and the read-only state, and decides whether a tick is
            // recorded as true or false.
            return !(attribute.ValueType == AttributeValue.TypeCode.String);
        }
        /// <summary>
        /// Add LibrarySetingsGroup
        /// </summary>
        /// <param name="newnm">New name</param>
        void AddLibrarySetingsGroup(string newnm)
        {
            // Adds a visible Library column and raises the Add event, passing the name as both the
            // old and the new name.
            AddNewLibrarySetingsGroupName(newnm, true);
            OnGTTLibrarySettingsGroupNameChanged(CollectionChangeAction.Add, newnm, newnm);
        }
        /// <summary>
        /// RenameLibrarySettingsGroup
        /// </summary>
        /// <param name="newnm">New name</param>
        void RenameLibrarySettingsGroup( string   newnm )
        {
            // Acts on the single selected column rather than on a name found from the combo box,
            // and does nothing when zero or several columns are selected. The map, combo and
            // column are renamed first, then the infos, and finally listeners get Refresh with the
            // old and new names. Only the toolbar's enablement limits this to Library groups.
            var selectinfo = this.GetSelectedGridColumnsInfo();
            if (selectinfo.Count != 1)
                return;
            string oldnm = selectinfo[0].Key;
            RenameLibrarySetingsGroupName(newnm, selectinfo[0]);
            RenameCurrentInfos(oldnm, newnm);
            OnGTTLibrarySettingsGroupNameChanged(CollectionChangeAction.Refresh, oldnm, newnm);
        }
        /// <summary>
        /// DeleteLibrarySettingsGroup
        /// </summary>
        /// <param name="nm">Name</param>
        void DeleteLibrarySettingsGroup(string nm)
        {
            // Like rename, this works on the single selected column. Listeners get Remove with the
            // old name in both name arguments.
            var selectinfo = this.GetSelectedGridColumnsInfo();
            if (selectinfo.Count != 1)
                return;
            string oldnm = selectinfo[0].Key;
            DeleteLibrarySetingsGroupName(selectinfo[0]);
            DeleteCurrentInfos(oldnm);
            OnGTTLibrarySettingsGroupNameChanged(CollectionChangeAction.Remove, oldnm, oldnm);
        }
        /// <summary>
        /// Reorganize the grid as a none
        /// </summary>
        void MakeGridTrendTypeNone()
        {
            // Hides every column, fixed and group alike, so the grid shows nothing until a real
            // type is chosen. Rows are not touched here; TrendType clears them first.
            m_dgvAttributes.Columns["AttributeName"].Frozen = false;
            m_dgvAttributes.Columns["UserName"].Frozen = false;
            foreach (var col in m_dgvAttributes.Columns)
            {
                ((DataGridViewColumn)col).Visible = false;
            }

            m_dgvAttributes.Invalidate();

            // Init new tendency type
            m_type = TypeSelectedObjects.None;
        }
        /// <summary>
        /// Reorganize the grid as a tag
        /// </summary>
        void MakeGridTrendTypeTag()
        {
            // Needs at least one group and a column at Index FixedColumnsCount. LoadControls adds
            // the default group, so choosing this layout before load, with no groups set, throws.
            // That first group column takes the map's first key as its header, undoing the label
            // MakeGridTrendTypePen puts on the same column.
            m_dgvAttributes.Columns["AttributeName"].HeaderText = Strings.DSGrTagsAttrName;
            m_dgvAttributes.Columns["UserName"].HeaderText = Strings.DSGrTagsAttrUserName;
            m_dgvAttributes.Columns[FixedColumnsCount].HeaderText = m_allSetingsGroupNames.Keys.ElementAt(0);

            m_dgvAttributes.Columns["AttributeName"].Frozen = false;
            m_dgvAttributes.Columns["UserName"].Frozen = true;

            // Every column is shown, including group columns that were added hidden.
            foreach (var col in m_dgvAttributes.Columns)
            {
                ((DataGridViewColumn)col).Visible = true;
            }

            m_dgvAttributes.Invalidate();

            // Init new tendency type
            m_type = TypeSelectedObjects.Tag;
        }
        /// <summary>
        /// Reorganize the grid as a tags
        /// </summary>
        void MakeGridTrendTypeTags()
        {
            // Same relabelling as the single-tag layout, but the user-name column is hidden and
            // the attribute name column is frozen instead.
            m_dgvAttributes.Columns["AttributeName"].HeaderText = Strings.DSGrTagsAttrName;
            m_dgvAttributes.Columns["UserName"].HeaderText = Strings.DSGrTagsAttrUserName;
            m_dgvAttributes.Columns[FixedColumnsCount].HeaderText = m_allSetingsGroupNames.Keys.ElementAt(0);

            m_dgvAttributes.Columns["UserName"].Frozen = false;
            m_dgvAttributes.Columns["AttributeName"].Frozen = true;

            foreach (DataGridViewColumn col in m_dgvAttributes.Columns)
            {
                col.Visible = !col.Name.Equals("UserName", StringComparison.InvariantCulture);
            }

            m_dgvAttributes.Invalidate();
            
            // Init new tendency type
            m_type = TypeSelectedObjects.Tags;
        }        
        /// <summary>
        /// Reorganize the grid as a pen
        /// </summary>
        void MakeGridTrendTypePen()
        {
            // The name columns are relabelled for pens, and the first group column becomes a
            // single "using" check column. Column 2 then shows each pen's group name, which
            // FillGridRowsForPens writes.
            m_dgvAttributes.Columns["AttributeName"].HeaderText = Strings.DSGrTagsPenName;
            m_dgvAttributes.Columns["UserName"].HeaderText = Strings.DSGrTagsSettingsName;
            m_dgvAttributes.Columns[FixedColumnsCount].HeaderText = Strings.DSGrTagsUsing;

            m_dgvAttributes.Columns["AttributeName"].Frozen = false;
            m_dgvAttributes.Columns["UserName"].Frozen = true;

            foreach (DataGridViewColumn col in m_dgvAttributes.Columns)
            {
                // Index 4 is the first group column (FixedColumnsCount). Visibility goes by Index,
                // not display order, so the later group columns stay hidden.
                col.Visible = (col.Index <= 4);
            }

            m_dgvAttributes.Invalidate();

            // Init new tendency type
            m_type = TypeSelectedObjects.Pen;
        }
        /// <summary>
        /// Reorganize the grid as a pens
        /// </summary>
        void MakeGridTrendTypePens()
        {
            // Builds the pen layout, then overwrites the type that it stored.
            MakeGridTrendTypePen();
            m_type = TypeSelectedObjects.Pens;
        }

        /// <summary>
        /// Filling the grid of tags
        /// </summary>
        /// <param name="tags">Array tags</param>
        void FillGridRowsForTags(IEnumerable<SelectedTagSourceInfo> tags)
        {
            // The template is built once per fill and cloned for each info, so every row has one
            // check cell per current column.
            var rowtemplate = GroupTagsDataGridViewTemplateRow;

            foreach (SelectedTagSourceInfo info in tags)
            {
                // create new row
                DataGridViewRow gridRow = (DataGridViewRow)rowtemplate.Clone();
                
                if (gridRow == null) continue;

                var descr = info.AttrDescriptor;

                // fill cells
                // set link to info
                gridRow.Tag = info; 

                // Create icon for attribute
                gridRow.Cells[0].Value = LR.GetIcon(CheckTrending(descr) ? "Ok_small.ico" : "Warning.ico").ToBitmap();
                // fill visible cells
                gridRow.Cells[1].Value = descr.Name;
                gridRow.Cells[2].Value = descr.UserName;
                gridRow.Cells[3].Value = descr.ValueType;

                // Each entry ticks or unticks the column with the same name; names that have no
                // column are ignored.
                foreach (KeyValuePair<string, bool> groupname in info.SettingsGroupNames)
                {
                    int index = FindIndexColumnGrid(groupname.Key);
                    if (index >= 0)
                    {
                        var cell = (DataGridViewCheckBoxCell)gridRow.Cells[index];
                        cell.Value = groupname.Value ? cell.TrueValue : cell.FalseValue;
                    }
                }

                // Add row to the control
                m_dgvAttributes.Rows.Add(gridRow);

                // Kept in m_pluralInfos, in row order, so that SelectedAttributes, rename and
                // delete can reach every loaded info without walking the rows.
                m_pluralInfos.Add(info);

            }
        }
        /// <summary>
        /// Filling the grid of pens
        /// </summary>
        /// <param name="pens">Array pen</param>
        void FillGridRowsForPens(IEnumerable<SelectedTagSourceInfo> pens)
        {
            // A pen row uses only the first group column. Column 1 shows the attribute name, or,
            // when ModelContext is a HistorySource, the node's saved hint path, tag and attribute
            // joined with dots (path P, tag T and attribute A give "P.T.A"). In that case the node
            // must be a Locator for the cast to succeed.
            var rowtemplate = GroupTagsDataGridViewTemplateRow;

            foreach (SelectedTagSourceInfo info in pens)
            {
                DataGridViewRow gridRow = (DataGridViewRow)rowtemplate.Clone();
                
                if (gridRow == null) continue;

                HistorySource src = info.ModelContext as HistorySource;
                var descr = info.AttrDescriptor;

                // set link to info
                gridRow.Tag = info; 

                // Create icon for attribute
                gridRow.Cells[0].Value = LR.GetIcon(CheckTrending(descr) ? "Ok_small.ico" : "Warning.ico").ToBitmap();
                // fill visible cells
                gridRow.Cells[1].Value = src == null ? descr.Name : string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", ((Locator)src.Node).SavedHintPath, src.Tag, src.Attribute);
                // Column 2 shows the info's first group name, or the map's first group name when
                // the info has none. The check cell shows the first entry's value, and stays
                // unticked when there is no entry.
                gridRow.Cells[2].Value = info.SettingsGroupNames.Count > 0 ?
                    info.SettingsGroupNames.ElementAt(0).Key: this.m_allSetingsGroupNames.Keys.ElementAt(0);
                gridRow.Cells[3].Value = descr.ValueType;
                var cell = (DataGridViewCheckBoxCell)gridRow.Cells[FixedColumnsCount];
                cell.Value = info.SettingsGroupNames.Count > 0 ? 
                    (info.SettingsGroupNames.ElementAt(0).Value ? cell.TrueValue : cell.FalseValue):
                    cell.FalseValue;

                // Add row to the control
                m_dgvAttributes.Rows.Add(gridRow);

                m_pluralInfos.Add(info);

            }
        }

        /// <summary>
        /// Read properties from attributes context
        /// </summary>
        /// <param name="attributes">attributes context</param>
        void SetSelectedAttributes(SelectedTagSourceInfo[] attributes)
        {
            // Set flag is busy plural operation
            this.IsPluralOperation = true;
            
            // Remove current infos
            this.ClearAttributes();

            // Null or empty input leaves an empty grid. Infos without a dictionary get one first,
            // because both fill methods and the check helpers read it.
            if (attributes != null && attributes.Length != 0)
            {
                // Create missing members dictionaries
                foreach (var info in attributes.Where(info => info.SettingsGroupNames == null))
                {
                    info.SettingsGroupNames = new Dictionary<string, bool>();
                }

                // With type None no rows are added, so attributes set before TrendType are
                // dropped. After the fill, each passed info's dictionary is emptied: the ticks it
                // brought now live only in the cells, and from then on the dictionary records only
                // later changes. The infos are the caller's own objects, so the caller sees the
                // emptied dictionaries.
                switch (m_type)
                {
                    // Fill the grid for tag and tags
                    case TypeSelectedObjects.Tag:
                    case TypeSelectedObjects.Tags:
                        // Add to the grid information about all attributes
                        FillGridRowsForTags(attributes);
                        break;
                    // Fill the grid for pen and pens
                    case TypeSelectedObjects.Pen:
                    case TypeSelectedObjects.Pens:
                        // Add to the grid information about all attributes
                        FillGridRowsForPens(attributes);
                        break;
                }

                // Clear members dictionary
                foreach (var info in attributes)
                    info.SettingsGroupNames.Clear();
            }

            this.m_dgvAttributes.Invalidate();

            // Reset flag is busy plural operation
            this.IsPluralOperation = false;

            // Toolbar state depends on the new row count.
            this.UpdateToolStrip();
        }
        /// <summary>
        /// Get selected attributes in grid
        /// </summary>
        /// <returns>Selected attributes in grid</returns>
        SelectedTagSourceInfo[] GetSelectedAttributes()
        {
            // An info is returned when its dictionary has any entry, true or false, so new ticks
            // and new unticks both count. An info whose tick and untick cancelled out is not
            // returned.
            return m_pluralInfos.Where(info => info.SettingsGroupNames != null && info.SettingsGroupNames.Count > 0).ToArray();
        }
        /// <summary>
        /// Clear grid
        /// </summary>
        void ClearAttributes()
        {
            // Set flag is busy plural operation
            this.IsPluralOperation = true;

            // Remove current infos
            m_dgvAttributes.Rows.Clear();
            // The rows and the info list are cleared together, so m_pluralInfos keeps matching the
            // rows.
            m_pluralInfos.Clear();
            // Reset flag is busy plural operation
            this.IsPluralOperation = false;
        }

        #endregion
        /// <summary>
        /// GTTLibrarySettingsGroupNameChanged
        /// </summary>
        [Browsable(false)]
        public event EventHandler<GTTLibrarySettingsGroupNameChangedEventArgs> GTTLibrarySettingsGroupNameChanged;
        /// <summary>
        /// GTTLibrarySettingsGroupNameChanged
        /// </summary>
        /// <param name="action">Action</param>
        /// <param name="oldName">Old name</param>
        /// <param name="newName">New name</param>
        protected void OnGTTLibrarySettingsGroupNameChanged(CollectionChangeAction action, string oldName, string newName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null reference.
            var eh = GTTLibrarySettingsGroupNameChanged;
            if (eh != null)
                eh(this, new GTTLibrarySettingsGroupNameChangedEventArgs(action, oldName, newName));
        }
        /// <summary>
        /// GTTSelectedAttributesChanged
        /// </summary>
        [Browsable(false)]
        public event EventHandler<GTTSelectedAttributesChangedEventArgs> GTTSelectedAttributesChanged;
        /// <summary>
        /// GTTSelectedAttributesChanged
        /// </summary>
        /// <param name="isSelelected">True or false</param>
        protected void OnGTTSelectedAttributesChanged(bool isSelelected)
        {
            // Raised once per user tick or untick and once per bulk Select or Deselect; the
            // argument is true for a tick.
            var eh = GTTSelectedAttributesChanged;
            if (eh != null)
                eh(this, new GTTSelectedAttributesChangedEventArgs(isSelelected));
        }
        /// <summary>
        /// Handle start edit event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Arguments</param>
        private void dgrAttributes_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A check-box change stays pending while the cell is being edited. Committing it here
            // makes CellValueChanged fire on the click; other column types commit normally.
            DataGridViewCell cell = m_dgvAttributes.CurrentCell;

            if (cell == null)
                return;

            if (!m_dgvAttributes.IsCurrentCellDirty)
                return;

            if (cell.OwningColumn.GetType().Equals(typeof(DataGridViewCheckBoxColumn)))
            {
                m_dgvAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }
        /// <summary>
        /// Handle change cell value event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Arguments</param>
        void m_dgvAttributes_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // ignore clicks that are not on grid setings values
            if (e.RowIndex < 0 || e.ColumnIndex < FixedColumnsCount)
                return;

            // Check flag is plural operation 
            if (this.IsPluralOperation)
                return;

            // The cell is taken from CurrentCell, not from e. Header rows, fixed columns and bulk
            // operations have already been filtered out above.
            DataGridViewCheckBoxCell gridCboxcell = m_dgvAttributes.CurrentCell as DataGridViewCheckBoxCell;
            if (gridCboxcell == null || !gridCboxcell.OwningColumn.GetType().Equals(typeof(DataGridViewCheckBoxColumn)))
                return;

            object celvalue = gridCboxcell.Value;

            // In single-selection mode, a tick first unticks every other group cell in the grid
            // and then records this tick; an untick is only recorded.
            if (celvalue == gridCboxcell.TrueValue)
            {
                if (this.m_isSingleSelection)
                {
                    this.ClearSelectedCellsGrid(e.ColumnIndex, e.RowIndex);
                }

                this.CheckAttributeManual(gridCboxcell);
            }
            else
            {
                this.UncheckAttributeManual(gridCboxcell);
            }

            this.OnGTTSelectedAttributesChanged(celvalue == gridCboxcell.TrueValue);
        }
        /// <summary>
        /// Handle cell changed trending color event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Arguments</param>
        public void m_dgvAttributes_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Reapplies the read-only state on every paint, so a cell ticked or unticked from code
            // gets the right lock at the next repaint without an explicit call.
            if (e.RowIndex < 0)
                return;

            this.SetRowStyle(m_dgvAttributes.Rows[e.RowIndex]);
        }

        public void m_dgvAttributes_ColumnStateChanged(object sender, DataGridViewColumnStateChangedEventArgs e)
        {
            // For the toolbar, only selection changes on group columns matter.
            if (e.Column.Index < FixedColumnsCount)
                return;
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {
                this.UpdateToolStrip();
            }
        }
        void m_dgvAttributes_SelectionChanged(object sender, EventArgs e)
        {
            // Column promotion runs before the toolbar update, so the update sees the promoted
            // columns.
            this.SelectColumnIfAllCellsSelected();
            this.UpdateToolStrip();
        }

        void m_toolStripGrName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter adds the typed name as a Library group when Add is enabled; otherwise it
            // renames the selected Library group when Rename is enabled. Marking the key handled
            // keeps the combo box from processing it.
            if (this.m_toolStripGrName.ComboBox == null)
                return;

            if (e.KeyChar != '\r')
                return;
            string grname = this.m_toolStripGrName.Text;
            if (m_toolStripAddGr.Enabled)
                this.AddLibrarySetingsGroup(grname);
            else if (m_toolStripRenameGr.Enabled)
                this.RenameLibrarySettingsGroup(grname);
            this.UpdateToolStrip();
            e.Handled = true;
        }
        void m_toolStripGrName_TextChanged(object sender, EventArgs e)
        {
            if (this.m_toolStripGrName.ComboBox == null)
                return;

            // Each change to the text re-checks whether the typed name is new.
            UpdateToolStrip();
        }
        void m_toolStripGrName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_toolStripGrName.ComboBox == null)
                return;

            // Choosing a name clears the grid selection, scrolls that group's column into view and
            // selects it, which can enable Rename and Delete for a Library group. Clearing the
            // choice only clears the selection.
            if (this.m_toolStripGrName.SelectedIndex == -1)
            {
                m_dgvAttributes.ClearSelection();
            }
            else
            {
                string grname = (string)this.m_toolStripGrName.SelectedItem;
                m_dgvAttributes.ClearSelection();
                SetVisibleColumnGrid(grname);
                SetSelectedColumnGrid(grname);
            }

            m_dgvAttributes.Invalidate();

            UpdateToolStrip();
        }
        void m_toolStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == null)
                return;
            // Items are told apart by their designer names, so renaming a toolbar item in the
            // designer breaks its case here.
            switch(e.ClickedItem.Name)
            {
                // Select ticks every row in every selected column through CheckAttributeAuto while
                // CellValueChanged is muted. RefreshEdit then shows the new value in any cell
                // being edited. The button is enabled only when every selected column is a group
                // column, so the check-box casts inside succeed.
                case "m_toolStripSelect":
                    // Set flag is busy plural operation
                    IsPluralOperation = true;
                    foreach (DataGridViewRow dgrRow in m_dgvAttributes.Rows.Cast<DataGridViewRow>())
                        foreach (DataGridViewColumn dgrCol in m_dgvAttributes.SelectedColumns.Cast<DataGridViewColumn>())
                            this.CheckAttributeAuto(dgrRow.Cells[dgrCol.Index]);
                    m_dgvAttributes.RefreshEdit();
                    m_dgvAttributes.Invalidate();
                    // Reset flag is busy plural operation
                    IsPluralOperation = false;

                    this.OnGTTSelectedAttributesChanged(true);

                    return;
                // Deselect mirrors Select, using UncheckAttributeAuto and raising the event with
                // false.
                case "m_toolStripDeselect":
                    // Set flag is busy plural operation
                    IsPluralOperation = true;
                    foreach (DataGridViewRow dgrRow in m_dgvAttributes.Rows.Cast<DataGridViewRow>())
                        foreach (DataGridViewColumn dgrCol in m_dgvAttributes.SelectedColumns.Cast<DataGridViewColumn>())
                            this.UncheckAttributeAuto(dgrRow.Cells[dgrCol.Index]);
                    m_dgvAttributes.RefreshEdit();
                    m_dgvAttributes.Invalidate();
                    // Reset flag is busy plural operation
                    IsPluralOperation = false;

                    this.OnGTTSelectedAttributesChanged(false);
                    
                    return;
                // Add, rename and delete read the combo text, but rename and delete still act only
                // on the single selected column.
                case "m_toolStripAddGr":
                    this.AddLibrarySetingsGroup(this.m_toolStripGrName.Text);
                    return;
                case "m_toolStripRenameGr":
                    this.RenameLibrarySettingsGroup(this.m_toolStripGrName.Text);
                    return;
                case "m_toolStripDelGr":
                    this.DeleteLibrarySettingsGroup(this.m_toolStripGrName.Text);
                    return;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAttributesForGroupTrendTagsControl));
            this.m_pbTrending = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_pbNonTrending = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_toolStrip = new System.Windows.Forms.ToolStrip();
            this.m_toolStripSelect = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripDeselect = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_toolStripGrLabel = new System.Windows.Forms.ToolStripLabel();
            this.m_toolStripGrName = new System.Windows.Forms.ToolStripComboBox();
            this.m_toolStripAddGr = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripRenameGr = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripDelGr = new System.Windows.Forms.ToolStripButton();
            this.m_dgvAttributes = new System.Windows.Forms.DataGridView();
            this.m_stateImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.AttributeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_pbTrending)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbNonTrending)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.m_toolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvAttributes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pbTrending
            // 
            resources.ApplyResources(this.m_pbTrending, "m_pbTrending");
            this.m_pbTrending.Name = "m_pbTrending";
            this.m_pbTrending.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_pbNonTrending
            // 
            resources.ApplyResources(this.m_pbNonTrending, "m_pbNonTrending");
            this.m_pbNonTrending.Name = "m_pbNonTrending";
            this.m_pbNonTrending.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_toolStrip);
            this.groupBox1.Controls.Add(this.m_dgvAttributes);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_pbNonTrending);
            this.groupBox1.Controls.Add(this.m_pbTrending);
            this.groupBox1.Controls.Add(this.label1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripSelect,
            this.m_toolStripDeselect,
            this.m_toolStripSeparator1,
            this.m_toolStripGrLabel,
            this.m_toolStripGrName,
            this.m_toolStripAddGr,
            this.m_toolStripRenameGr,
            this.m_toolStripDelGr});
            resources.ApplyResources(this.m_toolStrip, "m_toolStrip");
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_toolStrip.TabStop = true;
            // 
            // m_toolStripSelect
            // 
            this.m_toolStripSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_toolStripSelect, "m_toolStripSelect");
            this.m_toolStripSelect.Name = "m_toolStripSelect";
            // 
            // m_toolStripDeselect
            // 
            this.m_toolStripDeselect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_toolStripDeselect, "m_toolStripDeselect");
            this.m_toolStripDeselect.Name = "m_toolStripDeselect";
            // 
            // m_toolStripSeparator1
            // 
            this.m_toolStripSeparator1.Name = "m_toolStripSeparator1";
            resources.ApplyResources(this.m_toolStripSeparator1, "m_toolStripSeparator1");
            // 
            // m_toolStripGrLabel
            // 
            this.m_toolStripGrLabel.Name = "m_toolStripGrLabel";
            resources.ApplyResources(this.m_toolStripGrLabel, "m_toolStripGrLabel");
            // 
            // m_toolStripGrName
            // 
            this.m_toolStripGrName.Name = "m_toolStripGrName";
            resources.ApplyResources(this.m_toolStripGrName, "m_toolStripGrName");
            // 
            // m_toolStripAddGr
            // 
            this.m_toolStripAddGr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_toolStripAddGr, "m_toolStripAddGr");
            this.m_toolStripAddGr.Name = "m_toolStripAddGr";
            // 
            // m_toolStripRenameGr
            // 
            this.m_toolStripRenameGr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_toolStripRenameGr, "m_toolStripRenameGr");
            this.m_toolStripRenameGr.Name = "m_toolStripRenameGr";
            // 
            // m_toolStripDelGr
            // 
            this.m_toolStripDelGr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_toolStripDelGr, "m_toolStripDelGr");
            this.m_toolStripDelGr.Name = "m_toolStripDelGr";
            // 
            // m_dgvAttributes
            // 
            this.m_dgvAttributes.AllowUserToAddRows = false;
            this.m_dgvAttributes.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dgvAttributes, "m_dgvAttributes");
            this.m_dgvAttributes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_stateImage,
            this.AttributeName,
            this.UserName,
            this.Type});
            this.m_dgvAttributes.Name = "m_dgvAttributes";
            this.m_dgvAttributes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // m_stateImage
            // 
            resources.ApplyResources(this.m_stateImage, "m_stateImage");
            this.m_stateImage.Name = "m_stateImage";
            this.m_stateImage.ReadOnly = true;
            // 
            // AttributeName
            // 
            resources.ApplyResources(this.AttributeName, "AttributeName");
            this.AttributeName.Name = "AttributeName";
            this.AttributeName.ReadOnly = true;
            // 
            // UserName
            // 
            resources.ApplyResources(this.UserName, "UserName");
            this.UserName.Name = "UserName";
            this.UserName.ReadOnly = true;
            // 
            // Type
            // 
            resources.ApplyResources(this.Type, "Type");
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // m_imageList
            // 
            this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.m_imageList, "m_imageList");
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SelectAttributesForGroupTrendTagsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "SelectAttributesForGroupTrendTagsControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_pbTrending)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbNonTrending)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_toolStrip.ResumeLayout(false);
            this.m_toolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvAttributes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Infos of the rows now shown, in row order. The fill methods add to it, ClearAttributes
        /// empties it, and it is the source for SelectedAttributes and for the group rename and
        /// delete updates.
        /// </summary>
        List<SelectedTagSourceInfo> m_pluralInfos = new List<SelectedTagSourceInfo>();
    }
    #endregion
}
