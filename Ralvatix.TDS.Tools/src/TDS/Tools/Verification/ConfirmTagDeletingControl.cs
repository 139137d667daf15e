/*
 * Lets the user tick which tags to delete, in a grid backed directly by the caller's list. The
 * caller assigns Tags before the control loads; OnLoad sorts that same list in place and sets the
 * row count. Toolbar buttons and the check column write Checked straight into the caller's
 * TagToDelete objects, so the caller reads the choice from its own list afterwards. Header clicks
 * change the shared comparer's column or direction and sort the list again, carrying the selection
 * across by object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.TDS.Tools.Verification
{
    /// <summary>
    /// Shows Tags in a virtual-mode grid. Rows hold no data and each cell is read from _tags by row
    /// index, so the list order is the row order. The grid must be invalidated after any change to
    /// the list.
    /// </summary>
    public class ConfirmTagDeletingControl : UserControl
    {
        #region fields

        /// <summary>
        /// The caller's own list, not a copy: it is sorted in place and its Checked flags are
        /// changed here.
        /// </summary>
        private List<TagToDelete> _tags;
        /// <summary>
        /// One comparer lives as long as the control, so the last column and direction carry over
        /// from one header click to the next; it starts at column 0, ascending.
        /// </summary>
        private TagComparer _comparer = new TagComparer();

        #endregion

        #region inner clases

            /// <summary>
            /// Sorts by the chosen column, then breaks ties with the other columns. Column 0 is the
            /// check state, 1 the name, 2 the user name and 3 the group name. Any other value makes
            /// every pair compare equal.
            /// </summary>
            private class TagComparer : IComparer<TagToDelete>
            {
                #region fields

                private int _column;
                /// <summary>
                /// True means ascending. It flips every key, tie-breakers included, not just the
                /// first.
                /// </summary>
                private bool _order = true;

                #endregion

                #region properties

                /// <summary>
                /// Any int is accepted here; the header click handler passes the clicked column
                /// index straight in.
                /// </summary>
                public int Column
                {
                    get { return _column; }
                    set { _column = value; }
                }
                
                public bool Order
                {
                    get { return _order; }
                    set { _order = value; }
                }

                #endregion

                #region IComparer<TagToDelete> Members

                /// <summary>
                /// Example with column 1 ascending: two tags both named "A", user names "b" and
                /// "a", compare by user name next, so x comes after y and Compare returns a
                /// positive value.
                /// </summary>
                public int Compare(TagToDelete x, TagToDelete y)
                {
                    int _rezultat = 0;
                    
                    if (_column == 0) // sortere dupa checked
                    {
                        _rezultat = CompareChecked(x, y);
                        
                        if (_rezultat == 0)
                            _rezultat = CompareName(x, y);
                        
                        if (_rezultat == 0)
                            _rezultat = CompareUserName(x, y);
                        
                        if (_rezultat == 0)
                            _rezultat = CompareGroupName(x, y);
                    }
                    else if (_column == 1) // sortare dupa name
                    {
                        _rezultat = CompareName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareUserName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareGroupName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareChecked(x, y);
                    }
                    else if (_column == 2) // sortare dupa user name
                    {
                        _rezultat = CompareUserName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareGroupName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareChecked(x, y);
                    }
                    else if (_column == 3) // sortare dupa group name
                    {
                        _rezultat = CompareGroupName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareUserName(x, y);

                        if (_rezultat == 0)
                            _rezultat = CompareChecked(x, y);
                    }

                    return _rezultat;
                }
                
                #endregion

                #region private methods

                private int CompareChecked(TagToDelete x, TagToDelete y)
                {
                    if (_order)
                    {
                        // Ascending order puts unchecked tags before checked ones.
                        if (x.Checked == true && y.Checked == false)
                            return 1;
                        else if (x.Checked == false && y.Checked == true)
                            return -1;
                        else
                            return 0;
                    }
                    else
                    {
                        // Descending puts checked tags first, the mirror of the ascending case.
                        if (x.Checked == true && y.Checked == false)
                            return -1;
                        else if (x.Checked == false && y.Checked == true)
                            return 1;
                        else
                            return 0;
                    }
                }

                /// <summary>
                /// String CompareTo is culture-sensitive. x.Name must not be null; a null y.Name
                /// compares lower, so in ascending order it sorts first.
                /// </summary>
                private int CompareName(TagToDelete x, TagToDelete y)
                {
                    if (_order)
                        return x.Name.CompareTo(y.Name);
                    else
                        return -1 * x.Name.CompareTo(y.Name);
                }

                private int CompareUserName(TagToDelete x, TagToDelete y)
                {
                    if (_order)
                        return x.UserName.CompareTo(y.UserName);
                    else
                        return -1 * x.UserName.CompareTo(y.UserName);
                }
                
                private int CompareGroupName(TagToDelete x, TagToDelete y)
                {
                    if (_order)
                        return x.GroupName.CompareTo(y.GroupName);
                    else
                        return -1 * x.GroupName.CompareTo(y.GroupName);
                }

                #endregion
            }

        #endregion

        #region public properties

        /// <summary>
        /// The setter keeps the reference only. RowCount is set only in OnLoad, so a list assigned
        /// or resized after loading does not change the number of rows.
        /// </summary>
        public List<TagToDelete> Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        #endregion

        #region constructors
        /// <summary>
        /// InitializeComponent wires the Load handler and every grid and toolbar event used below.
        /// </summary>
        public ConfirmTagDeletingControl()
        {
            InitializeComponent();
        }
        #endregion

        #region private methods

        #region UI event handlers

        /// <summary>
        /// Tags must be set before the control loads. With no tags, the grid and all buttons stay
        /// disabled.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            if (_tags == null || _tags.Count == 0)
            {
                _dgv.Enabled = false;
                _tbbCheck.Enabled = false;
                _tbbUncheck.Enabled = false;
                _tbbCheckAll.Enabled = false;
                _tbbUnCheckAll.Enabled = false;
            }
            else
            {
                // Sorted by the comparer's starting state, which is check state, ascending.
                _tags.Sort(_comparer);
                // Setting RowCount makes the grid ask CellValueNeeded for each visible cell; no
                // values are stored in the rows.
                _dgv.Enabled = true;
                _dgv.RowCount = _tags.Count;
                _dgv.Invalidate();
                // Clears the selection the grid may place on the first row, so no tag starts
                // selected and the single-row buttons stay disabled until the user selects one.
                _dgv.Rows[0].Selected = false;
                // The two all-tag buttons need only a non-empty list; the single-row ones are left
                // to the selection handler.
                _tbbCheckAll.Enabled = true;
                _tbbUnCheckAll.Enabled = true;
            }
        }

        private void _tbbCheck_Click(object sender, EventArgs e)
        {
            // A row index is also the list index, because the rows mirror _tags.
            if (_dgv.SelectedRows.Count > 0)
                foreach (DataGridViewRow _dgvr in _dgv.SelectedRows)
                {
                    _tags[_dgvr.Index].Checked = true;
                }

            _dgv.Invalidate();
        }

        private void _tbbUncheck_Click(object sender, EventArgs e)
        {
            if (_dgv.SelectedRows.Count > 0)
                foreach (DataGridViewRow _dgvr in _dgv.SelectedRows)
                {
                    _tags[_dgvr.Index].Checked = false;
                }

            _dgv.Invalidate();
        }
        
        /// <summary>
        /// Acts on every tag whatever is selected; the button is enabled only when the list has
        /// tags.
        /// </summary>
        private void _tbbCheckAll_Click(object sender, EventArgs e)
        {
            foreach (TagToDelete _t in _tags)
                _t.Checked = true;

            _dgv.Invalidate();
        }

        private void _tbbUnCheckAll_Click(object sender, EventArgs e)
        {
            foreach (TagToDelete _t in _tags)
                _t.Checked = false;

            _dgv.Invalidate();
        }

        /// <summary>
        /// Rows outside _tags get no value. A column past the four known ones shows "Error".
        /// </summary>
        private void _dgv_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if ((e.RowIndex != -1) &&
                (e.RowIndex >= 0) && (e.RowIndex < _tags.Count))
            {
                if (e.ColumnIndex == 0) // checked
                {
                    e.Value = _tags[e.RowIndex].Checked;
                }
                else if (e.ColumnIndex == 1) // tag name 
                {
                    e.Value = _tags[e.RowIndex].Name;
                }
                else if (e.ColumnIndex == 2) // user name
                {
                    e.Value = _tags[e.RowIndex].UserName;
                }
                else if (e.ColumnIndex == 3) // group name
                {
                    e.Value = _tags[e.RowIndex].GroupName;
                }
                else
                {
                    e.Value = "Error";
                }
            }
        }

        /// <summary>
        /// Only the check column is editable because the others are read-only, so only its edits
        /// arrive here.
        /// </summary>
        private void _dgv_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if ((e.RowIndex != -1) &&
                (e.RowIndex >= 0) && (e.RowIndex < _tags.Count))
            {
                if (e.ColumnIndex == 0) // checked
                {
                    // The check column is a checkbox column, so the pushed value is a bool and is
                    // written straight into the caller's tag.
                    _tags[e.RowIndex].Checked = (bool)e.Value;
                }
            }
        }
        
        /// <summary>
        /// The single-row check buttons act on the selection, so they are enabled only while a row
        /// is selected.
        /// </summary>
        private void _dgv_SelectionChanged(object sender, EventArgs e)
        {
            if (_dgv.SelectedRows.Count > 0)
            {
                _tbbCheck.Enabled = true;
                _tbbUncheck.Enabled = true;
            }
            else
            {
                _tbbCheck.Enabled = false;
                _tbbUncheck.Enabled = false;
            }
        }

        /// <summary>
        /// Example: with column 1 ascending, clicking header 1 switches to descending, and then
        /// clicking header 2 switches to column 2, ascending.
        /// </summary>
        private void _dgv_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking the same column again reverses the order. A new column starts ascending.
            if (e.ColumnIndex == _comparer.Column)
            {
                _comparer.Order = !_comparer.Order;
            }
            else
            {
                _comparer.Column = e.ColumnIndex;
                _comparer.Order = true;
            }

            // The selection is kept as tag objects before sorting. Rows are positions in _tags and
            // would point at other tags afterwards.
            List<TagToDelete> _selectedTags = new List<TagToDelete>();

            if (_dgv.SelectedRows.Count > 0)
                foreach (DataGridViewRow _dgvr in _dgv.SelectedRows)
                {
                    _selectedTags.Add(_tags[_dgvr.Index]);
                }

            // Sorting reorders the caller's list too, since _tags is that list.
            _tags.Sort(_comparer);
            
            // Every row is cleared first, so rows that held the old selection do not stay selected
            // at their old positions.
            foreach (DataGridViewRow _dgvr in _dgv.Rows)
            {
                _dgvr.Selected = false;
            }

            foreach (TagToDelete _t in _selectedTags)
            {
                // IndexOf finds each kept tag's new position after the sort.
                _dgv.Rows[_tags.IndexOf(_t)].Selected = true;
            }

            // Redraw so each row shows the tag that now sits at its index.
            _dgv.Invalidate();
        }

        #endregion
        #endregion

        #region Dispose

        /// <summary>
        /// Child components are disposed only on an explicit Dispose, not from a finalizer; the
        /// base control is disposed last either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }
        #endregion

        #region Control Generated Code

        private System.ComponentModel.IContainer components;
        private ToolStrip _tb;
        private ToolStripButton _tbbCheck;
        private ToolStripButton _tbbUncheck;
        private ToolStripButton _tbbCheckAll;
        private ToolStripButton _tbbUnCheckAll;
        private System.Windows.Forms.DataGridView _dgv;
        private DataGridViewCheckBoxColumn _dgvcChecked;
        private DataGridViewTextBoxColumn _dgvcName;
        private DataGridViewTextBoxColumn _dgvcUserName;
        private DataGridViewTextBoxColumn _dgvcGroupName;

        /// <summary>
        /// Sets up virtual mode with the value-needed and value-pushed handlers, full-row selection
        /// so SelectedRows holds whole rows, and read-only text columns so only the check column
        /// can be edited; ApplyResources loads each part's text, images and layout from the
        /// resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmTagDeletingControl));
            this._tb = new System.Windows.Forms.ToolStrip();
            this._tbbCheck = new System.Windows.Forms.ToolStripButton();
            this._tbbUncheck = new System.Windows.Forms.ToolStripButton();
            this._tbbCheckAll = new System.Windows.Forms.ToolStripButton();
            this._tbbUnCheckAll = new System.Windows.Forms.ToolStripButton();
            this._dgv = new System.Windows.Forms.DataGridView();
            this._dgvcChecked = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this._dgvcName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._dgvcUserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._dgvcGroupName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._tb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dgv)).BeginInit();
            this.SuspendLayout();
            // 
            // _tb
            // 
            this._tb.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tbbCheck,
            this._tbbUncheck,
            this._tbbCheckAll,
            this._tbbUnCheckAll});
            resources.ApplyResources(this._tb, "_tb");
            this._tb.Name = "_tb";
            // 
            // _tbbCheck
            // 
            this._tbbCheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tbbCheck, "_tbbCheck");
            this._tbbCheck.Name = "_tbbCheck";
            this._tbbCheck.Click += new System.EventHandler(this._tbbCheck_Click);
            // 
            // _tbbUncheck
            // 
            this._tbbUncheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tbbUncheck, "_tbbUncheck");
            this._tbbUncheck.Name = "_tbbUncheck";
            this._tbbUncheck.Click += new System.EventHandler(this._tbbUncheck_Click);
            // 
            // _tbbCheckAll
            // 
            this._tbbCheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tbbCheckAll, "_tbbCheckAll");
            this._tbbCheckAll.Name = "_tbbCheckAll";
            this._tbbCheckAll.Click += new System.EventHandler(this._tbbCheckAll_Click);
            // 
            // _tbbUnCheckAll
            // 
            this._tbbUnCheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._tbbUnCheckAll, "_tbbUnCheckAll");
            this._tbbUnCheckAll.Name = "_tbbUnCheckAll";
            this._tbbUnCheckAll.Click += new System.EventHandler(this._tbbUnCheckAll_Click);
            // 
            // _dgv
            // 
            this._dgv.AllowUserToAddRows = false;
            this._dgv.AllowUserToDeleteRows = false;
            this._dgv.AllowUserToResizeRows = false;
            resources.ApplyResources(this._dgv, "_dgv");
            this._dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._dgvcChecked,
            this._dgvcName,
            this._dgvcUserName,
            this._dgvcGroupName});
            this._dgv.Name = "_dgv";
            this._dgv.RowHeadersVisible = false;
            this._dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._dgv.VirtualMode = true;
            this._dgv.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this._dgv_ColumnHeaderMouseClick);
            this._dgv.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this._dgv_CellValueNeeded);
            this._dgv.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this._dgv_CellValuePushed);
            this._dgv.SelectionChanged += new System.EventHandler(this._dgv_SelectionChanged);
            // 
            // _dgvcChecked
            // 
            resources.ApplyResources(this._dgvcChecked, "_dgvcChecked");
            this._dgvcChecked.Name = "_dgvcChecked";
            // 
            // _dgvcName
            // 
            resources.ApplyResources(this._dgvcName, "_dgvcName");
            this._dgvcName.Name = "_dgvcName";
            this._dgvcName.ReadOnly = true;
            // 
            // _dgvcUserName
            // 
            resources.ApplyResources(this._dgvcUserName, "_dgvcUserName");
            this._dgvcUserName.Name = "_dgvcUserName";
            this._dgvcUserName.ReadOnly = true;
            // 
            // _dgvcGroupName
            // 
            resources.ApplyResources(this._dgvcGroupName, "_dgvcGroupName");
            this._dgvcGroupName.Name = "_dgvcGroupName";
            this._dgvcGroupName.ReadOnly = true;
            // 
            // ConfirmTagDeletingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._dgv);
            this.Controls.Add(this._tb);
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "ConfirmTagDeletingControl";
            this.Load += new System.EventHandler(this.OnLoad);
            this._tb.ResumeLayout(false);
            this._tb.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dgv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
