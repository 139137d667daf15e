/*
 * Implements a watch panel for the script debugger. It is a grid of name, value and type, and the
 * user adds names from the context menu, by typing, or by dropping text onto it. When a row is
 * added, removed or edited, every name is reduced to a bare identifier by GetVariableName, and the
 * whole list is sent out through the RequestVariables event. The host answers by calling
 * LoadWatches or RefreshWatches with DebugVariable objects. These are matched to rows by cleaned
 * name and fill in the value column, the type column and each row's Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    /// <summary>
    /// 变量窗口
    /// </summary>
    public class WatchControl : UserControl
    {
        /// <summary>
        /// 变量改变请求处理
        /// </summary>
        public event EventHandler<RequestVariablesEventArgs> RequestVariables;

        public WatchControl()
        {
            // InitializeComponent must run first because it creates m_contextMenuStrip and
            // m_watchGridView, which are null until then.
            InitializeComponent();

            Renderer.SetContextMenuStripRenderer(m_contextMenuStrip);

            // The designer code never sets AllowDrop, so without this line DragEnter and DragDrop
            // would not be raised.
            m_watchGridView.AllowDrop = true;
        }

        /// <summary>
        /// 得到变量名
        /// </summary>
        private static string GetVariableName(string name)
        {
            string varName = string.Empty;

            // Splits on punctuation and spaces and keeps the first token that is not all digits.
            // "obj.count + 1" gives "obj"; "3 + x" gives "x"; "my_var" gives "my" because '_' is a
            // separator. Returns an empty string when no token qualifies. Tabs and newlines are
            // also separators.
            string[] nameArr = name.Split("!@#$%^&*()_-+=[{]};:>|./? \t\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);

            foreach (string n in nameArr)
            {
                if (string.IsNullOrEmpty(n))
                    continue;

                // A token made only of digits splits into zero pieces and is skipped, so "42" is
                // passed over while "a1" is kept.
                if (n.Split("1234567890".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length == 0)
                    continue;

                varName = n;
                break;
            }

            return varName;
        }

        /// <summary>
        /// 启用或禁用变量编辑
        /// </summary>
        private void EnableEditingVariables(bool enable)
        {
            // Turning off both the grid and its menu stops the user from adding, editing or
            // removing rows while it is off.
            m_watchGridView.Enabled = enable;

            m_contextMenuStrip.Enabled = enable;
        }

        /// <summary>
        /// 加入一个变量
        /// </summary>
        private void AddVariable(DebugVariable variable, string name, string value, string type)
        {
            DataGridViewRow row = new DataGridViewRow();

            // Cells follow the column order name, value, type, and the rest of the class reads
            // indexes 0, 1 and 2 on that basis.
            DataGridViewTextBoxCell[] cell = new DataGridViewTextBoxCell[]{
                    new DataGridViewTextBoxCell() { Value = name},
                    new DataGridViewTextBoxCell() { Value = value},
                    new DataGridViewTextBoxCell() { Value = type}
                };

            row.Cells.AddRange(cell);

            // Tag holds the DebugVariable behind the row; rows added by the user or by dropping
            // start with null until RefreshWatches matches them.
            row.Tag = variable;

            // Adding the row raises RowsAdded, which runs TryResolveVariables, so each added row
            // sends a new request to the host.
            this.m_watchGridView.Rows.Add(row);
        }

        /// <summary>
        /// 通知环境重新查询变量内容
        /// </summary>
        private void TryResolveVariables()
        {
            if (this.m_watchGridView.Rows == null)
                return;

            System.Collections.Generic.List<string> fieldList = new System.Collections.Generic.List<string>();

            foreach (DataGridViewRow row in this.m_watchGridView.Rows)
            {
                if (row.Cells == null || row.Cells[0].Value == null)
                    continue;

                // Writing the cleaned name back makes the row show the same name that is sent and
                // later compared, e.g. "obj.count" becomes "obj".
                row.Cells[0].Value = GetVariableName(row.Cells[0].Value.ToString());

                fieldList.Add(row.Cells[0].Value.ToString());
            }

            //通知变量改变
            if (fieldList.Count >= 0 && this.RequestVariables != null)
            {
                RequestVariablesEventArgs e = new RequestVariablesEventArgs();
                // When no row has a name value the list is empty, and handlers are still called
                // with it.
                e.VarNames = fieldList;
                this.RequestVariables(this, e);
            }
        }

        /// <summary>
        /// 判断列表中是否存在某变量
        /// </summary>
        private bool TryFindExistVar(string name)
        {
            bool result = false;

            foreach (DataGridViewRow row in this.m_watchGridView.Rows)
            {
                if (row.Cells == null || row.Cells[0].Value == null)
                    continue;

                // The comparison is exact and case-sensitive against the shown text, so "Obj" and
                // "obj" count as different names.
                if (row.Cells[0].Value.ToString() != name)
                    continue;

                result = true;

                break;
            }

            return result;
        }

        /// <summary>
        /// 格式化表达式文本
        /// </summary>
        private static string FormatExpression(string expression)
        {
            string content = expression;

            // Example: "a{b}" becomes "a\n{\n\tb\n}\n"; braces and whitespace are separators in
            // GetVariableName, so that text still yields "a".
            content = content.Replace("{", "\n{\n\t");
            content = content.Replace("}", "\n}\n");

            return content;
        }

        #region GridView 事件

        /// <summary>
        /// 单元格数据发生变化
        /// </summary>
        private void m_watchGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Also raised when code sets a cell value, such as the value and type writes in
            // RefreshWatches.
            TryResolveVariables();
        }

        /// <summary>
        /// 加入了一行
        /// </summary>
        private void m_watchGridView_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            TryResolveVariables();
        }

        /// <summary>
        /// 删除掉一行
        /// </summary>
        private void m_watchGridView_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // Covers removals from the Delete menu item and from the empty-name cleanup in
            // CellEndEdit, so the host gets the shorter list.
            TryResolveVariables();
        }

        /// <summary>
        /// 结束编辑单元格
        /// </summary>
        private void m_watchGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // With MultiSelect off and full-row selection, at most one row is selected, and it is
            // the edited row unless the selection has moved.
            DataGridViewSelectedRowCollection selectedRows = this.m_watchGridView.SelectedRows;

            if (selectedRows.Count <= 0)
                return;

            //变量名为空则删除该行
            if (selectedRows[0].Cells == null || selectedRows[0].Cells[0].Value == null || selectedRows[0].Cells[0].Value.ToString() == string.Empty)
            {
                // The removal raises RowsRemoved, which sends the request, so returning here
                // avoids asking twice.
                // The edited row is removed once the edit has ended; the selection may have
                // moved on by then. The grid's new row cannot be removed.
                DataGridViewRow emptyRow = selectedRows[0];
                // BeginInvoke queues the removal on the UI thread to run after this handler has
                // returned.
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    if (emptyRow.DataGridView != null && !emptyRow.IsNewRow)
                        this.m_watchGridView.Rows.Remove(emptyRow);
                }));
                return;
            }

            TryResolveVariables();
        }

        /// <summary>
        /// 文本拖拽
        /// </summary>
        private void m_watchGridView_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data == null)
                return;

            // Dropped text passes through FormatExpression and then GetVariableName, so dropping
            // "obj.count" adds a row for "obj".
            string varName = GetVariableName(FormatExpression(e.Data.GetData(DataFormats.Text).ToString()));

            // Empty results and names already listed are ignored, so a drop never adds a second
            // row with the same name.
            if (string.IsNullOrEmpty(varName) || TryFindExistVar(varName))
                return;

            AddVariable(null, varName, string.Empty, string.Empty);
        }

        /// <summary>
        /// 进入拖拽范围
        /// </summary>
        private void m_watchGridView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                // Only text drags are accepted; for any other format the effect is None.
                e.Effect = DragDropEffects.Copy | DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        #endregion

        #region Menu 事件

        /// <summary>
        /// 增加一个变量监视
        /// </summary>
        private void AddItem_Click(object sender, EventArgs e)
        {
            // The new row has an empty name; if the user leaves it empty, CellEndEdit removes it.
            this.AddVariable(null, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// 删除变量监视
        /// </summary>
        private void DelItem_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection selectedRows = this.m_watchGridView.SelectedRows;

            if (selectedRows.Count <= 0)
                return;

            // With MultiSelect off this loop removes at most one row, and that removal raises
            // RowsRemoved, which sends a new request.
            foreach (DataGridViewRow x in selectedRows)
            {
                try
                {
                    this.m_watchGridView.Rows.Remove(x);
                }
                catch
                {

                }
            }

        }

        #endregion

        #region Public 函数

        /// <summary>
        /// 清空列表
        /// </summary>
        public void ClearList()
        {
            // Only disables the grid and menu; rows stay in place, and LoadWatches relies on this
            // to skip variables already listed.
            EnableEditingVariables(false);
        }

        /// <summary>
        /// 载入监视变量列表
        /// </summary>
        public void LoadWatches(List<DebugVariable> vars)
        {
            // Editing stays off while rows are added here and comes back on once loading is done.
            ClearList();

            if (vars != null)
            {
                foreach (DebugVariable v in vars)
                {
                    // Matching uses the cleaned name, the same one the row shows.
                    bool find = false;

                    foreach (DataGridViewRow row in this.m_watchGridView.Rows)
                    {
                        if (row.Cells == null || row.Cells[0].Value == null)
                            continue;

                        if (GetVariableName(v.Name) != row.Cells[0].Value.ToString())
                            continue;

                        find = true;

                        break;
                    }

                    //已经存在则忽略
                    if (find)
                        continue;

                    //添加监视
                    this.AddVariable(v, GetVariableName(v.Name), v.Value, v.TypeName);
                }
            }

            // Re-enables editing even when vars is null, so a null load still leaves the panel
            // usable.
            EnableEditingVariables(true);

            // New rows already carry their value and type; this pass also updates older rows with
            // a matching name and sets their Tag.
            RefreshWatches(vars);
        }

        /// <summary>
        /// 刷新变量显示
        /// </summary>
        public void RefreshWatches(List<DebugVariable> vars)
        {
            EnableEditingVariables(true);

            // A null or empty list leaves every row as it is, but editing has already been turned
            // back on above.
            if (vars == null || vars.Count <= 0 || this.m_watchGridView.Rows == null)
                return;

            foreach (DebugVariable vari in vars)
            {
                //更新显示
                foreach (DataGridViewRow row in this.m_watchGridView.Rows)
                {
                    if (row.Cells == null || row.Cells[0].Value == null)
                        continue;

                    // A match of the cleaned name, the one the row shows, updates every row with
                    // that name, not only the first.
                    if (GetVariableName(vari.Name) == row.Cells[0].Value.ToString())
                    {
                        // Index 1 is the value and index 2 is the type; both columns are read-only
                        // in the designer code, so users cannot edit them.
                        row.Cells[1].Value = vari.Value;
                        row.Cells[2].Value = vari.TypeName;

                        row.Tag = vari;
                    }
                }
            }
        }

        /// <summary>
        /// 得到有效的变量名
        /// </summary>
        public List<string> GetActualVarNames()
        {
            List<string> varNames = new List<string>();

            foreach (DataGridViewRow row in this.m_watchGridView.Rows)
            {
                if (row.Cells == null || row.Cells[0].Value == null)
                    continue;

                // Names come back as shown, already cleaned; a row whose name is an empty string
                // is still included.
                varNames.Add(row.Cells[0].Value.ToString());
            }

            // Returns null rather than an empty list when no row has a name value, so callers must
            // check for null.
            if (varNames.Count <= 0)
                return null;

            return varNames;
        }

        #endregion

        #region 由编辑器生成的代码

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns the context menu created in InitializeComponent, so the menu is
                // disposed together with this control.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        ///
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WatchControl));
            this.m_watchGridView = new System.Windows.Forms.DataGridView();
            this.VarNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VarValueCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VarTypeCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AddItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DelItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.m_watchGridView)).BeginInit();
            this.m_contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_watchGridView
            // 
            this.m_watchGridView.AccessibleDescription = null;
            this.m_watchGridView.AccessibleName = null;
            resources.ApplyResources(this.m_watchGridView, "m_watchGridView");
            this.m_watchGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_watchGridView.BackgroundImage = null;
            this.m_watchGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_watchGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.VarNameCol,
            this.VarValueCol,
            this.VarTypeCol});
            this.m_watchGridView.Font = null;
            this.m_watchGridView.MultiSelect = false;
            this.m_watchGridView.Name = "m_watchGridView";
            this.m_watchGridView.RowHeadersVisible = false;
            this.m_watchGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_watchGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_watchGridView_CellValueChanged);
            this.m_watchGridView.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.m_watchGridView_RowsAdded);
            this.m_watchGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.m_watchGridView_CellEndEdit);
            this.m_watchGridView.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_watchGridView_DragEnter);
            this.m_watchGridView.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.m_watchGridView_RowsRemoved);
            this.m_watchGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_watchGridView_DragDrop);
            // 
            // VarNameCol
            // 
            resources.ApplyResources(this.VarNameCol, "VarNameCol");
            this.VarNameCol.Name = "VarNameCol";
            // 
            // VarValueCol
            // 
            resources.ApplyResources(this.VarValueCol, "VarValueCol");
            this.VarValueCol.Name = "VarValueCol";
            this.VarValueCol.ReadOnly = true;
            // 
            // VarTypeCol
            // 
            resources.ApplyResources(this.VarTypeCol, "VarTypeCol");
            this.VarTypeCol.Name = "VarTypeCol";
            this.VarTypeCol.ReadOnly = true;
            // 
            // m_contextMenuStrip
            // 
            this.m_contextMenuStrip.AccessibleDescription = null;
            this.m_contextMenuStrip.AccessibleName = null;
            resources.ApplyResources(this.m_contextMenuStrip, "m_contextMenuStrip");
            this.m_contextMenuStrip.BackgroundImage = null;
            this.m_contextMenuStrip.Font = null;
            this.m_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddItem,
            this.DelItem});
            this.m_contextMenuStrip.Name = "contextMenuStrip1";
            // 
            // AddItem
            // 
            this.AddItem.AccessibleDescription = null;
            this.AddItem.AccessibleName = null;
            resources.ApplyResources(this.AddItem, "AddItem");
            this.AddItem.BackgroundImage = null;
            this.AddItem.Name = "AddItem";
            this.AddItem.ShortcutKeyDisplayString = null;
            this.AddItem.Click += new System.EventHandler(this.AddItem_Click);
            // 
            // DelItem
            // 
            this.DelItem.AccessibleDescription = null;
            this.DelItem.AccessibleName = null;
            resources.ApplyResources(this.DelItem, "DelItem");
            this.DelItem.BackgroundImage = null;
            this.DelItem.Name = "DelItem";
            this.DelItem.ShortcutKeyDisplayString = null;
            this.DelItem.Click += new System.EventHandler(this.DelItem_Click);
            // 
            // WatchControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.ContextMenuStrip = this.m_contextMenuStrip;
            this.Controls.Add(this.m_watchGridView);
            this.Font = null;
            this.Name = "WatchControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_watchGridView)).EndInit();
            this.m_contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Container created in InitializeComponent that owns the context menu; it is disposed in
        /// Dispose.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Holds all watch rows; column 0 is the editable name, and columns 1 and 2 are read-only
        /// value and type.
        /// </summary>
        private DataGridView m_watchGridView;
        private DataGridViewTextBoxColumn VarNameCol;
        private DataGridViewTextBoxColumn VarValueCol;
        private DataGridViewTextBoxColumn VarTypeCol;
        /// <summary>
        /// Context menu shown on the control, holding the add and delete items; it is disabled
        /// together with the grid.
        /// </summary>
        private ContextMenuStrip m_contextMenuStrip;
        private ToolStripMenuItem AddItem;
        private ToolStripMenuItem DelItem;
        #endregion
    }
}
