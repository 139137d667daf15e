namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    partial class AxisLimitSetForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisLimitSetForm));
            this._grid = new System.Windows.Forms.DataGridView();
            this._penColorColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._nameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._loLimitCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._hiLimitCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._autoCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.separator1 = new Ralvatix.Tools.UIBlocks.Separator();
            this._btnClose = new System.Windows.Forms.Button();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.AllowUserToAddRows = false;
            this._grid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this._grid, "_grid");
            this._grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._grid.BackgroundColor = System.Drawing.SystemColors.Window;
            this._grid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._penColorColumn,
            this._nameCol,
            this._loLimitCol,
            this._hiLimitCol,
            this._autoCol});
            this._grid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this._grid.MultiSelect = false;
            this._grid.Name = "_grid";
            this._grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this._grid_CellValueChanged);
            this._grid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this._grid_CellValidating);
            this._grid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this._grid_CellEndEdit);
            this._grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._grid_CellContentClick);
            // 
            // _penColorColumn
            // 
            this._penColorColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this._penColorColumn.FillWeight = 101.5228F;
            resources.ApplyResources(this._penColorColumn, "_penColorColumn");
            this._penColorColumn.Name = "_penColorColumn";
            this._penColorColumn.ReadOnly = true;
            // 
            // _nameCol
            // 
            this._nameCol.FillWeight = 99.61929F;
            resources.ApplyResources(this._nameCol, "_nameCol");
            this._nameCol.Name = "_nameCol";
            this._nameCol.ReadOnly = true;
            // 
            // _loLimitCol
            // 
            this._loLimitCol.FillWeight = 99.61929F;
            resources.ApplyResources(this._loLimitCol, "_loLimitCol");
            this._loLimitCol.Name = "_loLimitCol";
            this._loLimitCol.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // _hiLimitCol
            // 
            this._hiLimitCol.FillWeight = 99.61929F;
            resources.ApplyResources(this._hiLimitCol, "_hiLimitCol");
            this._hiLimitCol.Name = "_hiLimitCol";
            // 
            // _autoCol
            // 
            this._autoCol.FillWeight = 99.61929F;
            resources.ApplyResources(this._autoCol, "_autoCol");
            this._autoCol.Name = "_autoCol";
            this._autoCol.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this._autoCol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // separator1
            // 
            resources.ApplyResources(this.separator1, "separator1");
            ((System.Windows.Forms.Label)(this.separator1)).BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            ((System.Windows.Forms.Control)(this.separator1)).MaximumSize = new System.Drawing.Size(2000, 2);
            ((System.Windows.Forms.Control)(this.separator1)).MinimumSize = new System.Drawing.Size(10, 2);
            ((System.Windows.Forms.Control)(this.separator1)).Name = "separator1";
            // 
            // _btnClose
            // 
            resources.ApplyResources(this._btnClose, "_btnClose");
            this._btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnClose.Name = "_btnClose";
            this._btnClose.UseVisualStyleBackColor = true;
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
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // AxisLimitSetForm
            // 
            this.AcceptButton = this._btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnClose);
            this.Controls.Add(this.separator1);
            this.Controls.Add(this._grid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AxisLimitSetForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView _grid;
        private Ralvatix.Tools.UIBlocks.Separator separator1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private System.Windows.Forms.Button _btnClose;
        private System.Windows.Forms.DataGridViewTextBoxColumn _penColorColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _nameCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn _loLimitCol;
        private System.Windows.Forms.DataGridViewTextBoxColumn _hiLimitCol;
        private System.Windows.Forms.DataGridViewCheckBoxColumn _autoCol;
    }
}
