/*
 * Shows a tag's attributes in a grid, marks which ones can be trended, and lets the user pick
 * attributes and a history settings group name. Setting TagDescriptor rebuilds the grid.
 * IsMultiSelect chooses between ticking checkboxes and selecting one row, and SelectedAttributes
 * reads or writes the picks by attribute name. Two flags, the group-name error held by the
 * ErrorProvider and m_currentSelectionAttributeState, combine into the page state raised through
 * PageStateChanged. The handlers that maintain these flags are attached in OnLoad, so tracking
 * starts only once the control loads. InitSettingsGroupNames builds the group list from Context,
 * so Context must be set before it is called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.DataSources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.PresentationManaging;
 
namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    internal class SelectAttributesForTrendControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Whether at least one attribute counts as chosen, as last computed from committed cell
        /// values or from tracked clicks. It is one half of the page-complete condition.
        /// </summary>
        private bool m_currentSelectionAttributeState;
        /// <summary>
        /// The tracked tick value of the Using cell being edited. CellEnter reads it and each
        /// content click flips it, because a click is not committed to the cell until the edit
        /// ends.
        /// </summary>
        private bool m_editingCellState;        
        /// <summary>
        /// Row recorded by CellEnter. Clicks in any other row are ignored by CheckNeedChangeState.
        /// </summary>
        private int m_editingRowIndex;        
        /// <summary>
        /// Set by CellEnter when a single click in the entered cell could change whether anything
        /// is ticked.
        /// </summary>
        private bool m_needCheckState;
        /// <summary>
        /// Last page state passed to PageStateChanged, kept so the event fires only on a change.
        /// </summary>
        private bool m_currentPageState;        
        /// <summary>
        /// Cached group name that InitSettingsGroupNames selects, or inserts, when it refills the
        /// combo box.
        /// </summary>
        private string m_setingsGroupName;
        private TagDescriptor m_tag;
        private object m_context;
        private bool m_isMultiSelect;

        /// <summary>
        /// Container that owns the ErrorProvider and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox m_pbTrending;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox m_pbNonTrending;
        private System.Windows.Forms.ComboBox m_cbHistoryGroupName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ToolStrip m_toolBar;
        private System.Windows.Forms.ToolStripButton m_tbtnSelectTrending;
        private System.Windows.Forms.ToolStripButton m_tbtnUnSelect;
        private System.Windows.Forms.DataGridView m_dgvAttributes;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        /// <summary>
        /// Grid columns in display order: m_stateImage at index 0 and Using at index 1.
        /// IsMultiSelect, CheckNeedChangeState, CellEnter and CellValueChanged all rely on Using
        /// being index 1.
        /// </summary>
        private System.Windows.Forms.DataGridViewImageColumn m_stateImage;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Using;
        private System.Windows.Forms.DataGridViewTextBoxColumn AttributeName;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Type;
        /// <summary>
        /// Its error text on the combo box also serves as the validity flag for the group name,
        /// read by NeedChangePageState and NeedChangeSettingsGroupName.
        /// </summary>
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn dataGridViewCheckBoxColumn1;
        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the property grid. Setting it reconfigures the grid at once, but existing
        /// ticks and the current row selection are left as they are.
        /// </summary>
        [Browsable(false)]
        public bool IsMultiSelect
        {
            get { return m_isMultiSelect; }
            set
            {
                m_isMultiSelect = value;                
                // Column 1 is the "Using" checkbox column. Checkboxes and the toolbar exist only
                // in multi-select mode; otherwise one row is picked by selection.
                m_dgvAttributes.Columns[1].Visible = m_isMultiSelect;
                m_toolBar.Visible = m_isMultiSelect;
                m_dgvAttributes.SelectionMode = m_isMultiSelect ? 
                    DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            }
        }

        /// <summary>
        /// A non-null value is cast to IPresentation in GetSettingsGroupNames. It is read only
        /// there, so a new value takes effect at the next InitSettingsGroupNames.
        /// </summary>
        [Browsable(false)]
        public object Context
        {
            get { return m_context; }
            set { m_context = value; }
        }

        [Browsable(false)]
        public TagDescriptor TagDescriptor
        {
            get
            {
                return m_tag;
            }
            set
            {
                // The same tag keeps the current rows and ticks. A different tag or null clears
                // the grid, and only a non-null tag refills it.
                if (!ReferenceEquals(m_tag, null) && m_tag.Equals(value))
                    return;

                // Rows are rebuilt with every Using cell set to false, so ticks made for the
                // previous tag are lost.
                CleanAttributes();

                m_tag = value;
                if (!ReferenceEquals(m_tag, null))
                    ShowAttributes();                
            }
        }

        [Browsable(false)]
        public string SetingsGroupName
        {
            get
            {
                // Reading the name also caches it, so InitSettingsGroupNames keeps the typed name
                // even when it is not in the list.
                m_setingsGroupName = m_cbHistoryGroupName.Text;
                return m_cbHistoryGroupName.Text;
            }
            set
            {
                m_setingsGroupName = value;
                // SelectedItem selects only an existing entry. A name missing from the list is
                // kept in the field and inserted by InitSettingsGroupNames.
                m_cbHistoryGroupName.SelectedItem = m_setingsGroupName;
                // Raises SettingsGroupNameChanged with the current validity even when the name did
                // not change.
                NeedChangeSettingsGroupName();
            }
        }

        /// <summary>
        /// Names come from the AttributeName column. The setter passes its value straight to
        /// SetSelectedAttributes, which enumerates it.
        /// </summary>
        [Browsable(false)]
        public string[] SelectedAttributes
        {
            get 
            {
                return GetSelectedAttributes(); 
            }
            set
            {
                SetSelectedAttributes(value);
            }
        }

        /// <summary>
        /// Fires only when the combined page state flips.
        /// </summary>
        public event EventHandler<SelectionStateEventArgs> PageStateChanged;
        /// <summary>
        /// Fires on every NeedChangeSettingsGroupName call, carrying the current validity.
        /// </summary>
        public event EventHandler<SettingsGroupNameEventArgs> SettingsGroupNameChanged;
        /// <summary>
        /// Fires whenever any row's Selected state changes, after OnLoad has attached the handler.
        /// </summary>
        public event EventHandler SelectedAttributesChanged;

        #endregion
        #region Methods

        #region Init control
        
        /// <summary>
        /// Parameterless form with a null context. A null context yields only the default group
        /// until Context is set.
        /// </summary>
        public SelectAttributesForTrendControl():this(null)
        {
        }

        public SelectAttributesForTrendControl(object context)
        {
            // This must run first, because every later step uses controls it creates.
            InitializeComponent();
            m_context = context;
            // The grid itself never multi-selects; several attributes are chosen through the
            // checkboxes.
            m_dgvAttributes.MultiSelect = false;

            this.m_toolBar.Renderer = new ToolStripSystemRenderer();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Loads the icons and sets error padding when the control first loads, using the combo
            // box height by then in effect.
            InitControls();

            // The name starts out flagged as empty whatever it holds, so the page is invalid until
            // the text first changes. Handlers are attached only after this setup, so loading
            // raises no events.
            m_errorProvider.SetError(m_cbHistoryGroupName, Strings.SettingsGroupNameCannotBeEmpty);
            m_needCheckState = false;
            m_cbHistoryGroupName.TextChanged += HistoryGroupNameTextChanged;
            m_dgvAttributes.RowStateChanged += MDgvAttributesRowStateChanged;
            m_dgvAttributes.CellValueChanged += MDgvAttributesCellValueChanged;
        }

        /// <summary>
        /// Whitespace-only text counts as empty. For example, "  " trims to length 0 and sets the
        /// error, while " A " clears it.
        /// </summary>
        void HistoryGroupNameTextChanged(object sender, EventArgs e)
        {
            // Captures validity before the update so a flip can be detected.
            bool error = m_errorProvider.GetError(m_cbHistoryGroupName).Length > 0;
            m_errorProvider.SetError(m_cbHistoryGroupName,
                m_cbHistoryGroupName.Text.Trim().Length < 1 ? Strings.SettingsGroupNameCannotBeEmpty : string.Empty);

            // Events fire only when validity flips, not on every keystroke.
            if (error != m_errorProvider.GetError(m_cbHistoryGroupName).Length > 0)            
            {
                NeedChangePageState();
                NeedChangeSettingsGroupName();
            }
        }

        private void NeedChangePageState()
        {
            // The page is complete only when the group name is non-blank and at least one
            // attribute is chosen. Listeners are told only on a change.
            bool isSelected = m_errorProvider.GetError(m_cbHistoryGroupName).Length < 1 &&
                m_currentSelectionAttributeState;

            if (isSelected != m_currentPageState)
            {
                m_currentPageState = isSelected;
                OnPageStateChanged(m_currentPageState);                
            }
        }

        /// <summary>
        /// Reports validity on every call, whether or not it changed.
        /// </summary>
        private void NeedChangeSettingsGroupName()
        {
            bool isValid = m_errorProvider.GetError(m_cbHistoryGroupName).Length < 1;
            OnSettingsGroupNameChanged(isValid);            
        }

        protected void OnPageStateChanged(bool isSelected)
        {
            // A null delegate means no subscribers, so nothing is raised.
            if (!ReferenceEquals(PageStateChanged, null))
                PageStateChanged(this, new SelectionStateEventArgs(isSelected));
        }

        protected void OnSettingsGroupNameChanged(bool isValid)
        {
            if (!ReferenceEquals(SettingsGroupNameChanged, null))
                SettingsGroupNameChanged(this, new SettingsGroupNameEventArgs(isValid));
        }

        protected void OnSelectedAttributesChanged()
        {
            if (!ReferenceEquals(SelectedAttributesChanged, null))
                SelectedAttributesChanged(this, EventArgs.Empty);
        }
        
        /// <summary>
        /// Unhooks the handlers before the components container is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // These handlers were attached in OnLoad, not in InitializeComponent.
                m_dgvAttributes.CellValueChanged -= MDgvAttributesCellValueChanged;
                m_dgvAttributes.RowStateChanged -= MDgvAttributesRowStateChanged;
                m_cbHistoryGroupName.TextChanged -= HistoryGroupNameTextChanged;
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The image list order matters: index 0 is the unselect icon and index 1 the select-all
        /// icon, matching the ImageIndex values set below.
        /// </summary>
        private void InitControls()
        {
            var imageList = new ImageList();
            imageList.Images.Add(LR.GetIcon("UnCheckAll.ico"));
            imageList.Images.Add(LR.GetIcon("CheckAll.ico"));

            // The legend pictures use the same icons that ShowAttributes puts in the state column.
            m_pbTrending.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
            m_pbNonTrending.Image = LR.GetIcon("Warning.ico").ToBitmap();

            m_toolBar.ImageList = imageList;
            m_tbtnUnSelect.ImageIndex = 0;
            m_tbtnSelectTrending.ImageIndex = 1;
            
            // A negative padding pulls the error icon back over the combo box. For example, a box
            // 21 pixels high shifts it 42 pixels.
            m_errorProvider.SetIconPadding(m_cbHistoryGroupName, -2 * m_cbHistoryGroupName.Height);            
        }
        
        public void InitSettingsGroupNames()
        {                       

            // Earlier entries are dropped, so every call rebuilds the list from scratch.
            m_cbHistoryGroupName.Items.Clear();

            List<string> items = GetSettingsGroupNames();

            if (!ReferenceEquals(items, null))
            {
                int index = -1;
                m_cbHistoryGroupName.Items.AddRange(items.ToArray());
                if (!string.IsNullOrEmpty(m_setingsGroupName))
                {
                    // A saved name that is not among the known groups goes first and is selected.
                    // With no saved name, index stays -1 and nothing is selected.
                    index = items.LastIndexOf(m_setingsGroupName);
                    if (index < 0)
                    {
                        m_cbHistoryGroupName.Items.Insert(0, m_setingsGroupName);
                        index = 0;
                    }
                }

                // Example: items [Default, A, B] with saved name "B" give index 2, and B is
                // selected. A saved name "C" is inserted at 0 and selected. With no saved name the
                // value is -1, which clears the selection.
                m_cbHistoryGroupName.SelectedIndex = index;
            }

            // Listeners get the current validity after each refill.
            NeedChangeSettingsGroupName();
        }
        
        /// <summary>
        /// Which groups are gathered depends on the node that the context's Owner.Owner resolves
        /// to. A library node collects groups from all Normal project items, and a primary node
        /// collects only its own item's groups. A null context or any other node type yields just
        /// the default group.
        /// </summary>
        private List<string> GetSettingsGroupNames()
        {
            var listGr = new List<string>();
            if (!ReferenceEquals(m_context, null))
            {
                // A non-null context must be an IPresentation, or this cast throws.
                object bo = Locator.AdjustContext(typeof(ObjectTreeNode), ((IPresentation)m_context).Owner.Owner);
                // Project items whose service lookup returns null are skipped.
                if (bo is TaggedObjectLibraryTreeNode)
                {
                    // For a library node, groups from every page are merged without duplicates.
                    foreach (var pi in Project.Instance.ProjectItems.Where(i=>i.ProjectItemType == ProjectItemType.Normal))
                    {
                        var historicalManager = (IHistoricalManager)pi.GetService(typeof(IHistoricalManager));
                        if (!ReferenceEquals(historicalManager, null))
                        {
                            foreach (var gr in historicalManager.HistorySettingsGroups.Where(gr =>
                                                !listGr.Contains(gr.Name)))
                            {
                                listGr.Add(gr.Name);
                            }                            
                        }
                    }                    
                }

                // This test is separate from the library test above, so each node type gets its
                // own branch.
                if (bo is TaggedObjectPrimaryTreeNode)
                {
                    // The service is taken from the presentation's direct Owner, not from the
                    // Owner.Owner passed to AdjustContext.
                    var historicalManager =
                      (IHistoricalManager)(((IPresentation)m_context).Owner).GetService(typeof(IHistoricalManager));
                    
                    if (!ReferenceEquals(historicalManager, null))
                    {
                        listGr.AddRange(historicalManager.HistorySettingsGroups.Select(item => item.Name));
                    }                    
                }
            }            

            // The default group is always offered, at the front when it is absent.
            if (!listGr.Contains(Strings.DefaultSettingsGroup))            
                listGr.Insert(0, Strings.DefaultSettingsGroup);         
            
            return listGr;
        }

        private void SetSelectedAttributes(IEnumerable<string> attributes)
        {
            // In multi-select mode this ends with the last row's result. In single-select mode it
            // holds true only if the loop stopped on a match.
            bool isSelect = false;

            foreach (DataGridViewRow row in m_dgvAttributes.Rows)
            {
                // attributes must not be null. In single-select mode only the first matching row
                // is selected and scrolled into view.
                isSelect = attributes.Contains((string)row.Cells["AttributeName"].Value);

                if (m_isMultiSelect)
                {                    
                    // After OnLoad, each write raises CellValueChanged, which recomputes the
                    // attribute selection state.
                    row.Cells["Using"].Value = isSelect;                    
                }
                else if (isSelect)
                {
                    // This raises RowStateChanged and so SelectedAttributesChanged.
                    row.Selected = true;
                    m_dgvAttributes.FirstDisplayedScrollingRowIndex = row.Index;
                    break;
                }
            }

            // No match, or an empty grid, leaves nothing selected in single-select mode.
            if (!m_isMultiSelect && !isSelect)
            
                m_dgvAttributes.ClearSelection();

            m_dgvAttributes.Invalidate();
        }

        /// <summary>
        /// Names are returned in grid row order.
        /// </summary>
        private string[] GetSelectedAttributes()
        {
            // Multi-select reports the ticked rows. Single-select reports at most one name and an
            // empty array when no row is selected.
            if (m_isMultiSelect)            
                return (from DataGridViewRow row in m_dgvAttributes.Rows
                        where ((bool)row.Cells["Using"].Value) == true
                        select (string)row.Cells["AttributeName"].Value).ToArray();


            var attrs = new List<string>();

            if (m_dgvAttributes.SelectedRows.Count > 0)
                attrs.Add((string)m_dgvAttributes.SelectedRows[0].Cells["AttributeName"].Value);

            return attrs.ToArray();
        }

        /// <summary>
        /// The selection flags are not reset here, so page state stays as last reported until a
        /// cell value changes.
        /// </summary>
        private void CleanAttributes()
        {
            m_dgvAttributes.Rows.Clear();
        }

        /// <summary>
        /// An exception while building rows is traced at Information level and swallowed. Rows
        /// already added stay, and the grid is still repainted.
        /// </summary>
        private void ShowAttributes()
        {            
            try
            {
                if (!ReferenceEquals(m_tag, null) && !ReferenceEquals(m_tag.AttributeDescriptors, null))
                {
                    foreach (AttributeDescriptor attrDescriptor in m_tag.AttributeDescriptors)
                    {
                        bool isTrending = CheckTrending(attrDescriptor);

                        // The same icons serve as the legend pictures set in InitControls.
                        string imageName = isTrending? "Ok_small.ico":"Warning.ico";

                        // Values must follow the column order: state image, Using, AttributeName,
                        // UserName, Type.
                        int rowIndex = m_dgvAttributes.Rows.Add(LR.GetIcon(imageName).ToBitmap(), false, attrDescriptor.Name,
                            attrDescriptor.UserName,
                            attrDescriptor.ValueType.ToString());

                        // Non-trending attributes are listed but cannot be ticked.
                        m_dgvAttributes.Rows[rowIndex].Cells["Using"].ReadOnly = !isTrending;
                    }
                }                
            }
            catch (Exception exception)
            {
                HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Information, 0,
                                                     exception);        
            }           
            m_dgvAttributes.Invalidate();
        }

        /// <summary>
        /// The attribute is looked up by name twice: once to rule out null and once to classify it.
        /// </summary>
        internal bool CheckTrendAttribute(string attribute_name)
        {
            // Returns false for an empty name, no tag, or an attribute the tag does not have.
            if (string.IsNullOrEmpty(attribute_name) ||
                ReferenceEquals(m_tag, null) ||
                ReferenceEquals(m_tag.AttributeDescriptors, null) ||
                ReferenceEquals(m_tag.AttributeDescriptors[attribute_name], null))
                return false;

            return CheckTrending(m_tag.AttributeDescriptors[attribute_name]);
        }

        /// <summary>
        /// Used by ShowAttributes to choose the row icon and lock the Using cell, and by
        /// CheckTrendAttribute. The test compares the value type with
        /// AttributeValue.TypeCode.Object and nothing else.
        /// </summary>
        private static bool CheckTrending(AttributeDescriptor attribute)
        {
            // Every value type except ArrayOfBytes can be recorded to history.
            return !(attribute.ValueType == AttributeValue.TypeCode.Object);
        }
        #endregion
        #region Select attributes

        /// <summary>
        /// Wired in InitializeComponent. Clicks on any other item do nothing.
        /// </summary>
        private void m_toolBar_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == m_tbtnUnSelect)
            {
                // Unticks only writable rows. Read-only rows are already false from
                // ShowAttributes.
                ApplyToAllRows(false);
            }
            else if (e.ClickedItem == m_tbtnSelectTrending)
            {
                SelectTrendingAttributes();
            }
        }

        private void SelectTrendingAttributes()
        {
            foreach (DataGridViewRow row in m_dgvAttributes.Rows)
            {
                if (!row.Cells["Using"].ReadOnly)
                {                    
                    // The "Using" ReadOnly flag is what marks non-trending rows, so it is put back
                    // to false afterwards. Setting Value raises CellValueChanged for column 1,
                    // which recomputes the selection state.
                    row.Cells["Using"].ReadOnly = true;
                    row.Cells["Using"].Value = true;
                    row.Cells["Using"].ReadOnly = false;
                }
            }
        }

        private void ApplyToAllRows(bool state)
        {
            foreach (DataGridViewRow row in m_dgvAttributes.Rows)
            {
                if (!row.Cells["Using"].ReadOnly)
                {
                    // Same pattern as SelectTrendingAttributes: only writable rows change, and
                    // their ReadOnly flag is restored.
                    row.Cells["Using"].ReadOnly = true;
                    row.Cells["Using"].Value = state;
                    row.Cells["Using"].ReadOnly = false;                    
                }
            }
        }

        /// <summary>
        /// Commits a checkbox edit still in progress. Call it before reading SelectedAttributes so
        /// the last click is included.
        /// </summary>
        public void EndEdit()
        {
            m_dgvAttributes.EndEdit();
        }

        /// <summary>
        /// Both click tracking and committed value changes feed page state through here.
        /// </summary>
        protected void OnAttributeSelectionStateChanged()
        {
            NeedChangePageState();
        }

        void CheckNeedChangeState(int colIndex, int rowIndex)
        {
            // Example: entering an unticked cell with 0 rows ticked stores false and turns
            // watching on. The click flips the tracked state to true, which differs from the
            // stored false, so page state is recomputed before the edit commits.
            if (m_needCheckState && colIndex == 1 && m_editingRowIndex == rowIndex &&
                !m_dgvAttributes[colIndex, rowIndex].ReadOnly)
            {
                // Each click flips the tracked tick state because a checkbox click is not
                // committed to the cell value until the edit ends. Both click and double-click
                // handlers feed this so every toggle is counted. Only column 1 ("Using") in the
                // row recorded by CellEnter counts, and read-only (non-trending) cells are
                // ignored.
                m_editingCellState = !m_editingCellState;
                if (m_currentSelectionAttributeState != m_editingCellState)
                {
                    m_currentSelectionAttributeState = m_editingCellState;
                    OnAttributeSelectionStateChanged();
                }
            }
        }

        private void m_dgvAttributes_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            CheckNeedChangeState(e.ColumnIndex, e.RowIndex);
        }

        private void m_dgvAttributes_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            CheckNeedChangeState(e.ColumnIndex, e.RowIndex);
        }

        /// <summary>
        /// In multi-select mode this counts ticked rows; otherwise it counts selected rows, at most
        /// 1 because MultiSelect is off. The bool cast depends on every Using value being non-null,
        /// as rows from ShowAttributes are.
        /// </summary>
        private int SelectedRowsCount()
        {
            if (m_isMultiSelect)            
                return (from DataGridViewRow row in m_dgvAttributes.Rows
                        where (bool)row.Cells["Using"].Value == true
                        select (string)row.Cells["AttributeName"].Value).Count();
            
            return m_dgvAttributes.SelectedRows.Count;
        }

        /// <summary>
        /// Runs for committed values, whether set by code in SetSelectedAttributes,
        /// SelectTrendingAttributes or ApplyToAllRows, or by an edit that ends.
        /// </summary>
        private void MDgvAttributesCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {            
            if (e.ColumnIndex == 1)
            {
                // Any ticked row makes the attribute selection state true, and listeners hear only
                // changes.
                bool state = SelectedRowsCount() > 0;
                if (m_currentSelectionAttributeState != state)
                {
                    m_currentSelectionAttributeState = state;
                    OnAttributeSelectionStateChanged();
                }
            }
        }

        /// <summary>
        /// Public, but attached to the grid only in OnLoad and detached in Dispose.
        /// </summary>
        public void MDgvAttributesRowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Only changes to the Selected state are reported.
            if (e.StateChanged == DataGridViewElementStates.Selected)
            {
                OnSelectedAttributesChanged();
            }
        }

        /// <summary>
        /// Wired in InitializeComponent. It runs before the click on the same cell, so it prepares
        /// the state that CheckNeedChangeState will flip.
        /// </summary>
        private void m_dgvAttributes_CellEnter(object sender, DataGridViewCellEventArgs e)
        {            
            if (e.ColumnIndex == 1)
            {                
                m_editingRowIndex = e.RowIndex;
                // The value before the click. Rows are always added with false, so the unboxing
                // cast never meets null.
                m_editingCellState = (bool)m_dgvAttributes[e.ColumnIndex, e.RowIndex].Value;
                
                var cntSelected = SelectedRowsCount();
                
                // Only watch clicks while at most one row is ticked, since only then can one click
                // change whether anything is ticked. With 0 ticked, ticking this cell makes the
                // state true. With 1 ticked, only unticking that same cell makes it false, so an
                // unticked cell is skipped.
                m_needCheckState = cntSelected < 2;

                if (m_needCheckState && cntSelected == 1 && !m_editingCellState)
                {
                    m_needCheckState = false;                    
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Builds the controls, applies text, layout and error-icon settings from the resource
        /// file, and adds the five grid columns in the order other methods index by. It wires the
        /// toolbar click and the grid CellEnter, CellContentClick and CellContentDoubleClick
        /// handlers. The TextChanged, RowStateChanged and CellValueChanged handlers are attached in
        /// OnLoad instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectAttributesForTrendControl));
            this.m_pbTrending = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_pbNonTrending = new System.Windows.Forms.PictureBox();
            this.m_cbHistoryGroupName = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_toolBar = new System.Windows.Forms.ToolStrip();
            this.m_tbtnSelectTrending = new System.Windows.Forms.ToolStripButton();
            this.m_tbtnUnSelect = new System.Windows.Forms.ToolStripButton();
            this.m_dgvAttributes = new System.Windows.Forms.DataGridView();
            this.m_stateImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.Using = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.AttributeName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.dataGridViewCheckBoxColumn1 = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbTrending)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbNonTrending)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.m_toolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvAttributes)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pbTrending
            // 
            this.m_pbTrending.AccessibleDescription = null;
            this.m_pbTrending.AccessibleName = null;
            resources.ApplyResources(this.m_pbTrending, "m_pbTrending");
            this.m_pbTrending.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_pbTrending, resources.GetString("m_pbTrending.Error"));
            this.m_pbTrending.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_pbTrending, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pbTrending.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_pbTrending, ((int)(resources.GetObject("m_pbTrending.IconPadding"))));
            this.m_pbTrending.ImageLocation = null;
            this.m_pbTrending.Name = "m_pbTrending";
            this.m_pbTrending.TabStop = false;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.m_errorProvider.SetError(this.label1, resources.GetString("label1.Error"));
            this.label1.Font = null;
            this.m_errorProvider.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.label1, ((int)(resources.GetObject("label1.IconPadding"))));
            this.label1.Name = "label1";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.m_errorProvider.SetError(this.label3, resources.GetString("label3.Error"));
            this.label3.Font = null;
            this.m_errorProvider.SetIconAlignment(this.label3, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label3.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.label3, ((int)(resources.GetObject("label3.IconPadding"))));
            this.label3.Name = "label3";
            // 
            // m_pbNonTrending
            // 
            this.m_pbNonTrending.AccessibleDescription = null;
            this.m_pbNonTrending.AccessibleName = null;
            resources.ApplyResources(this.m_pbNonTrending, "m_pbNonTrending");
            this.m_pbNonTrending.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_pbNonTrending, resources.GetString("m_pbNonTrending.Error"));
            this.m_pbNonTrending.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_pbNonTrending, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_pbNonTrending.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_pbNonTrending, ((int)(resources.GetObject("m_pbNonTrending.IconPadding"))));
            this.m_pbNonTrending.ImageLocation = null;
            this.m_pbNonTrending.Name = "m_pbNonTrending";
            this.m_pbNonTrending.TabStop = false;
            // 
            // m_cbHistoryGroupName
            // 
            this.m_cbHistoryGroupName.AccessibleDescription = null;
            this.m_cbHistoryGroupName.AccessibleName = null;
            resources.ApplyResources(this.m_cbHistoryGroupName, "m_cbHistoryGroupName");
            this.m_cbHistoryGroupName.BackgroundImage = null;
            this.m_errorProvider.SetError(this.m_cbHistoryGroupName, resources.GetString("m_cbHistoryGroupName.Error"));
            this.m_cbHistoryGroupName.Font = null;
            this.m_cbHistoryGroupName.FormattingEnabled = true;
            this.m_errorProvider.SetIconAlignment(this.m_cbHistoryGroupName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_cbHistoryGroupName.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_cbHistoryGroupName, ((int)(resources.GetObject("m_cbHistoryGroupName.IconPadding"))));
            this.m_cbHistoryGroupName.Name = "m_cbHistoryGroupName";
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.m_errorProvider.SetError(this.label4, resources.GetString("label4.Error"));
            this.label4.Font = null;
            this.m_errorProvider.SetIconAlignment(this.label4, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label4.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.label4, ((int)(resources.GetObject("label4.IconPadding"))));
            this.label4.Name = "label4";
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.m_toolBar);
            this.groupBox1.Controls.Add(this.m_dgvAttributes);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_pbNonTrending);
            this.groupBox1.Controls.Add(this.m_pbTrending);
            this.groupBox1.Controls.Add(this.label1);
            this.m_errorProvider.SetError(this.groupBox1, resources.GetString("groupBox1.Error"));
            this.groupBox1.Font = null;
            this.m_errorProvider.SetIconAlignment(this.groupBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // m_toolBar
            // 
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_toolBar.CanOverflow = false;
            this.m_errorProvider.SetError(this.m_toolBar, resources.GetString("m_toolBar.Error"));
            this.m_toolBar.Font = null;
            this.m_toolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_errorProvider.SetIconAlignment(this.m_toolBar, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_toolBar.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_toolBar, ((int)(resources.GetObject("m_toolBar.IconPadding"))));
            this.m_toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tbtnSelectTrending,
            this.m_tbtnUnSelect});
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_toolBar_ItemClicked);
            // 
            // m_tbtnSelectTrending
            // 
            this.m_tbtnSelectTrending.AccessibleDescription = null;
            this.m_tbtnSelectTrending.AccessibleName = null;
            resources.ApplyResources(this.m_tbtnSelectTrending, "m_tbtnSelectTrending");
            this.m_tbtnSelectTrending.BackgroundImage = null;
            this.m_tbtnSelectTrending.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tbtnSelectTrending.Name = "m_tbtnSelectTrending";
            // 
            // m_tbtnUnSelect
            // 
            this.m_tbtnUnSelect.AccessibleDescription = null;
            this.m_tbtnUnSelect.AccessibleName = null;
            resources.ApplyResources(this.m_tbtnUnSelect, "m_tbtnUnSelect");
            this.m_tbtnUnSelect.BackgroundImage = null;
            this.m_tbtnUnSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_tbtnUnSelect.Name = "m_tbtnUnSelect";
            // 
            // m_dgvAttributes
            // 
            this.m_dgvAttributes.AccessibleDescription = null;
            this.m_dgvAttributes.AccessibleName = null;
            this.m_dgvAttributes.AllowUserToAddRows = false;
            this.m_dgvAttributes.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_dgvAttributes, "m_dgvAttributes");
            this.m_dgvAttributes.BackgroundImage = null;
            this.m_dgvAttributes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvAttributes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_stateImage,
            this.Using,
            this.AttributeName,
            this.UserName,
            this.Type});
            this.m_errorProvider.SetError(this.m_dgvAttributes, resources.GetString("m_dgvAttributes.Error"));
            this.m_dgvAttributes.Font = null;
            this.m_errorProvider.SetIconAlignment(this.m_dgvAttributes, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_dgvAttributes.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dgvAttributes, ((int)(resources.GetObject("m_dgvAttributes.IconPadding"))));
            this.m_dgvAttributes.Name = "m_dgvAttributes";
            this.m_dgvAttributes.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dgvAttributes_CellContentDoubleClick);
            this.m_dgvAttributes.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dgvAttributes_CellEnter);
            this.m_dgvAttributes.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_dgvAttributes_CellContentClick);
            // 
            // m_stateImage
            // 
            resources.ApplyResources(this.m_stateImage, "m_stateImage");
            this.m_stateImage.Name = "m_stateImage";
            this.m_stateImage.ReadOnly = true;
            // 
            // Using
            // 
            resources.ApplyResources(this.Using, "Using");
            this.Using.Name = "Using";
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
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.m_cbHistoryGroupName);
            this.groupBox2.Controls.Add(this.label4);
            this.m_errorProvider.SetError(this.groupBox2, resources.GetString("groupBox2.Error"));
            this.groupBox2.Font = null;
            this.m_errorProvider.SetIconAlignment(this.groupBox2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox2.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.groupBox2, ((int)(resources.GetObject("groupBox2.IconPadding"))));
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // dataGridViewImageColumn1
            // 
            resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.ReadOnly = true;
            // 
            // dataGridViewCheckBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewCheckBoxColumn1, "dataGridViewCheckBoxColumn1");
            this.dataGridViewCheckBoxColumn1.Name = "dataGridViewCheckBoxColumn1";
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // SelectAttributesForTrendControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this.m_errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "SelectAttributesForTrendControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_pbTrending)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbNonTrending)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.m_toolBar.ResumeLayout(false);
            this.m_toolBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvAttributes)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
