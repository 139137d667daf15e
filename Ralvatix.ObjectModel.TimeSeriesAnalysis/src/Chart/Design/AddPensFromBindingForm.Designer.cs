namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
  partial class AddPensFromBindingForm
  {
    private System.ComponentModel.IContainer components;
    private PenBindingsTreeView _penBindingsTreeView;
    private System.Windows.Forms.SplitContainer _splitContainer;
    private System.Windows.Forms.ToolStrip _toolStrip_tree;
    private System.Windows.Forms.DataGridView _dataGridView_selected;
    private System.Windows.Forms.ToolStrip _toolStrip_selected;
    private System.Windows.Forms.Button _button_help;
    private System.Windows.Forms.Button _button_ok;
    private System.Windows.Forms.Button _button_cancel;
    private System.Windows.Forms.ToolStripTextBox _toolStripTextBox_filterPattern;
    private System.Windows.Forms.ToolStripButton _toolStripButton_applyFilter;
    private System.Windows.Forms.ToolStripButton _toolStripButton_Refresh;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripButton _toolStripButton_checkAll;
    private System.Windows.Forms.ToolStripButton _toolStripButton_uncheckAll;
    private System.Windows.Forms.ToolStripButton _toolStripButton_deleteAll;
    private System.Windows.Forms.ToolStripButton _toolStripButton_deleteSelected;
    private System.Windows.Forms.HelpProvider _helpProvider;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    private System.Windows.Forms.ImageList _imageList_validation;
    private System.Windows.Forms.ToolStripButton _toolStripButton_deleteInvalid;
    private System.Windows.Forms.ToolStripButton _toolStripButton_selectInvalid;
    private System.Windows.Forms.Timer _timer_selectionUpdate;
    private System.Windows.Forms.DataGridViewImageColumn _isValidColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn _penNameColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn _penBindingColumn;

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPensFromBindingForm));
      this._splitContainer = new System.Windows.Forms.SplitContainer();
      this._toolStrip_tree = new System.Windows.Forms.ToolStrip();
      this._toolStripButton_checkAll = new System.Windows.Forms.ToolStripButton();
      this._toolStripButton_uncheckAll = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._toolStripTextBox_filterPattern = new System.Windows.Forms.ToolStripTextBox();
      this._toolStripButton_applyFilter = new System.Windows.Forms.ToolStripButton();
      this._toolStripButton_Refresh = new System.Windows.Forms.ToolStripButton();
      this._dataGridView_selected = new System.Windows.Forms.DataGridView();
      this._toolStrip_selected = new System.Windows.Forms.ToolStrip();
      this._toolStripButton_selectInvalid = new System.Windows.Forms.ToolStripButton();
      this._toolStripButton_deleteInvalid = new System.Windows.Forms.ToolStripButton();
      this._toolStripButton_deleteSelected = new System.Windows.Forms.ToolStripButton();
      this._toolStripButton_deleteAll = new System.Windows.Forms.ToolStripButton();
      this._button_help = new System.Windows.Forms.Button();
      this._button_ok = new System.Windows.Forms.Button();
      this._button_cancel = new System.Windows.Forms.Button();
      this._helpProvider = new System.Windows.Forms.HelpProvider();
      this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._imageList_validation = new System.Windows.Forms.ImageList(this.components);
      this._timer_selectionUpdate = new System.Windows.Forms.Timer(this.components);
      this._isValidColumn = new System.Windows.Forms.DataGridViewImageColumn();
      this._penNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._penBindingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._penBindingsTreeView = new PenBindingsTreeView();
      this._splitContainer.Panel1.SuspendLayout();
      this._splitContainer.Panel2.SuspendLayout();
      this._splitContainer.SuspendLayout();
      this._toolStrip_tree.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dataGridView_selected)).BeginInit();
      this._toolStrip_selected.SuspendLayout();
      this.SuspendLayout();
      // 
      // _splitContainer
      // 
      this._splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
      this._splitContainer.Location = new System.Drawing.Point(0, 0);
      this._splitContainer.Name = "_splitContainer";
      this._splitContainer.Panel1.Controls.Add(this._penBindingsTreeView);
      this._splitContainer.Panel1.Controls.Add(this._toolStrip_tree);
      this._splitContainer.Panel2.Controls.Add(this._dataGridView_selected);
      this._splitContainer.Panel2.Controls.Add(this._toolStrip_selected);
      this._splitContainer.Size = new System.Drawing.Size(731, 421);
      this._splitContainer.SplitterDistance = 283;
      this._splitContainer.TabIndex = 2;
      // 
      // _toolStrip_tree
      // 
      this._toolStrip_tree.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStrip_tree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButton_checkAll,
            this._toolStripButton_uncheckAll,
            this.toolStripSeparator1,
            this._toolStripTextBox_filterPattern,
            this._toolStripButton_applyFilter,
            this._toolStripButton_Refresh});
      this._toolStrip_tree.Location = new System.Drawing.Point(0, 0);
      this._toolStrip_tree.Name = "_toolStrip_tree";
      this._toolStrip_tree.Size = new System.Drawing.Size(283, 25);
      this._toolStrip_tree.TabIndex = 2;
      // 
      // _toolStripButton_checkAll
      // 
      this._toolStripButton_checkAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_checkAll.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_checkAll.Image")));
      this._toolStripButton_checkAll.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_checkAll.Name = "_toolStripButton_checkAll";
      this._toolStripButton_checkAll.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_checkAll.Click += new System.EventHandler(this._toolStripButton_checkAll_Click);
      // 
      // _toolStripButton_uncheckAll
      // 
      this._toolStripButton_uncheckAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_uncheckAll.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_uncheckAll.Image")));
      this._toolStripButton_uncheckAll.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_uncheckAll.Name = "_toolStripButton_uncheckAll";
      this._toolStripButton_uncheckAll.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_uncheckAll.Click += new System.EventHandler(this._toolStripButton_uncheckAll_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
      // 
      // _toolStripTextBox_filterPattern
      // 
      this._toolStripTextBox_filterPattern.Name = "_toolStripTextBox_filterPattern";
      this._toolStripTextBox_filterPattern.ReadOnly = true;
      this._toolStripTextBox_filterPattern.Size = new System.Drawing.Size(150, 25);
      this._toolStripTextBox_filterPattern.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      // 
      // _toolStripButton_applyFilter
      // 
      this._toolStripButton_applyFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_applyFilter.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_applyFilter.Image")));
      this._toolStripButton_applyFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_applyFilter.Name = "_toolStripButton_applyFilter";
      this._toolStripButton_applyFilter.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_applyFilter.Click += new System.EventHandler(this._toolStripButton_applyFilter_Click);
      // 
      // _toolStripButton_Refresh
      // 
      this._toolStripButton_Refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_Refresh.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_Refresh.Image")));
      this._toolStripButton_Refresh.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_Refresh.Name = "_toolStripButton_Refresh";
      this._toolStripButton_Refresh.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_Refresh.Click += new System.EventHandler(this._toolStripButton_Refresh_Click);
      // 
      // _dataGridView_selected
      // 
      this._dataGridView_selected.AllowUserToAddRows = false;
      this._dataGridView_selected.AllowUserToDeleteRows = false;
      this._dataGridView_selected.AllowUserToResizeRows = false;
      this._dataGridView_selected.BackgroundColor = System.Drawing.SystemColors.Window;
      this._dataGridView_selected.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this._dataGridView_selected.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this._dataGridView_selected.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._isValidColumn,
            this._penNameColumn,
            this._penBindingColumn});
      this._dataGridView_selected.Dock = System.Windows.Forms.DockStyle.Fill;
      this._dataGridView_selected.Location = new System.Drawing.Point(0, 25);
      this._dataGridView_selected.Name = "_dataGridView_selected";
      this._dataGridView_selected.RowHeadersWidth = 20;
      this._dataGridView_selected.Size = new System.Drawing.Size(444, 396);
      this._dataGridView_selected.TabIndex = 1;
      this._dataGridView_selected.VirtualMode = true;
      this._dataGridView_selected.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this._dataGridView_selected_CellValueNeeded);
      // 
      // _toolStrip_selected
      // 
      this._toolStrip_selected.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStrip_selected.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._toolStripButton_selectInvalid,
            this._toolStripButton_deleteInvalid,
            this._toolStripButton_deleteSelected,
            this._toolStripButton_deleteAll});
      this._toolStrip_selected.Location = new System.Drawing.Point(0, 0);
      this._toolStrip_selected.Name = "_toolStrip_selected";
      this._toolStrip_selected.Size = new System.Drawing.Size(444, 25);
      this._toolStrip_selected.TabIndex = 0;
      // 
      // _toolStripButton_selectInvalid
      // 
      this._toolStripButton_selectInvalid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_selectInvalid.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_selectInvalid.Image")));
      this._toolStripButton_selectInvalid.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_selectInvalid.Name = "_toolStripButton_selectInvalid";
      this._toolStripButton_selectInvalid.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_selectInvalid.Click += new System.EventHandler(this._toolStripButton_selectInvalid_Click);
      // 
      // _toolStripButton_deleteInvalid
      // 
      this._toolStripButton_deleteInvalid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_deleteInvalid.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_deleteInvalid.Image")));
      this._toolStripButton_deleteInvalid.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_deleteInvalid.Name = "_toolStripButton_deleteInvalid";
      this._toolStripButton_deleteInvalid.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_deleteInvalid.Click += new System.EventHandler(this._toolStripButton_deleteInvalid_Click);
      // 
      // _toolStripButton_deleteSelected
      // 
      this._toolStripButton_deleteSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_deleteSelected.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_deleteSelected.Image")));
      this._toolStripButton_deleteSelected.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_deleteSelected.Name = "_toolStripButton_deleteSelected";
      this._toolStripButton_deleteSelected.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_deleteSelected.Click += new System.EventHandler(this._toolStripButton_deleteSelected_Click);
      // 
      // _toolStripButton_deleteAll
      // 
      this._toolStripButton_deleteAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this._toolStripButton_deleteAll.Image = ((System.Drawing.Image)(resources.GetObject("_toolStripButton_deleteAll.Image")));
      this._toolStripButton_deleteAll.ImageTransparentColor = System.Drawing.Color.Magenta;
      this._toolStripButton_deleteAll.Name = "_toolStripButton_deleteAll";
      this._toolStripButton_deleteAll.Size = new System.Drawing.Size(23, 22);
      this._toolStripButton_deleteAll.Click += new System.EventHandler(this._toolStripButton_deleteAll_Click);
      // 
      // _button_help
      // 
      this._button_help.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this._button_help.Location = new System.Drawing.Point(12, 427);
      this._button_help.Name = "_button_help";
      this._button_help.Size = new System.Drawing.Size(75, 23);
      this._button_help.TabIndex = 3;
      this._button_help.UseVisualStyleBackColor = true;
      this._button_help.Click += new System.EventHandler(this._button_help_Click);
      // 
      // _button_ok
      // 
      this._button_ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._button_ok.Location = new System.Drawing.Point(563, 427);
      this._button_ok.Name = "_button_ok";
      this._button_ok.Size = new System.Drawing.Size(75, 23);
      this._button_ok.TabIndex = 4;
      this._button_ok.UseVisualStyleBackColor = true;
      this._button_ok.Click += new System.EventHandler(this._button_ok_Click);
      // 
      // _button_cancel
      // 
      this._button_cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._button_cancel.Location = new System.Drawing.Point(644, 427);
      this._button_cancel.Name = "_button_cancel";
      this._button_cancel.Size = new System.Drawing.Size(75, 23);
      this._button_cancel.TabIndex = 5;
      this._button_cancel.UseVisualStyleBackColor = true;
      this._button_cancel.Click += new System.EventHandler(this._button_cancel_Click);
      // 
      // dataGridViewTextBoxColumn1
      // 
      this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
      this.dataGridViewTextBoxColumn1.HeaderText = "Name";
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.Visible = false;
      // 
      // dataGridViewTextBoxColumn2
      // 
      this.dataGridViewTextBoxColumn2.DataPropertyName = "PenName";
      this.dataGridViewTextBoxColumn2.FillWeight = 150F;
      this.dataGridViewTextBoxColumn2.HeaderText = "Name of pen";
      this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
      this.dataGridViewTextBoxColumn2.Width = 150;
      // 
      // dataGridViewTextBoxColumn3
      // 
      this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.dataGridViewTextBoxColumn3.DataPropertyName = "Binding";
      this.dataGridViewTextBoxColumn3.FillWeight = 200F;
      this.dataGridViewTextBoxColumn3.HeaderText = "Property_ChartPen_Bind";
      this.dataGridViewTextBoxColumn3.MinimumWidth = 200;
      this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
      // 
      // _imageList_validation
      // 
      this._imageList_validation.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this._imageList_validation.ImageSize = new System.Drawing.Size(16, 16);
      this._imageList_validation.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // _timer_selectionUpdate
      // 
      this._timer_selectionUpdate.Interval = 250;
      this._timer_selectionUpdate.Tick += new System.EventHandler(this._timer_selectionUpdate_Tick);
      // 
      // _isValidColumn
      // 
      this._isValidColumn.FillWeight = 50F;
      this._isValidColumn.HeaderText = "IsValid";
      this._isValidColumn.MinimumWidth = 50;
      this._isValidColumn.Name = "_isValidColumn";
      this._isValidColumn.Width = 50;
      // 
      // _penNameColumn
      // 
      this._penNameColumn.FillWeight = 150F;
      this._penNameColumn.HeaderText = "PenName";
      this._penNameColumn.MinimumWidth = 100;
      this._penNameColumn.Name = "_penNameColumn";
      this._penNameColumn.Width = 150;
      // 
      // _penBindingColumn
      // 
      this._penBindingColumn.FillWeight = 200F;
      this._penBindingColumn.HeaderText = "PenBinding";
      this._penBindingColumn.MinimumWidth = 150;
      this._penBindingColumn.Name = "_penBindingColumn";
      this._penBindingColumn.Width = 200;
      // 
      // _penBindingsTreeView
      // 
      this._penBindingsTreeView.CheckBoxes = true;
      this._penBindingsTreeView.Dock = System.Windows.Forms.DockStyle.Fill;
      this._penBindingsTreeView.HideSelection = false;
      this._penBindingsTreeView.ImageIndex = 0;
      this._penBindingsTreeView.Location = new System.Drawing.Point(0, 25);
      this._penBindingsTreeView.Name = "_penBindingsTreeView";
      this._penBindingsTreeView.SelectedImageIndex = 0;
      this._penBindingsTreeView.Size = new System.Drawing.Size(283, 396);
      this._penBindingsTreeView.TabIndex = 0;
      this._penBindingsTreeView.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this._penBindingsTreeView_AfterCheck);
      this._penBindingsTreeView.RefreshCompleted += new System.EventHandler(this._penBindingsTreeView_RefreshCompleted);
      // 
      // AddPensFromBindingForm
      // 
      this.AcceptButton = this._button_ok;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._button_cancel;
      this.ClientSize = new System.Drawing.Size(731, 462);
      this.Controls.Add(this._button_cancel);
      this.Controls.Add(this._button_ok);
      this.Controls.Add(this._button_help);
      this.Controls.Add(this._splitContainer);
      this._helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
      this.MinimumSize = new System.Drawing.Size(500, 500);
      this.Name = "AddPensFromBindingForm";
      this._helpProvider.SetShowHelp(this, true);
      this._splitContainer.Panel1.ResumeLayout(false);
      this._splitContainer.Panel1.PerformLayout();
      this._splitContainer.Panel2.ResumeLayout(false);
      this._splitContainer.Panel2.PerformLayout();
      this._splitContainer.ResumeLayout(false);
      this._toolStrip_tree.ResumeLayout(false);
      this._toolStrip_tree.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dataGridView_selected)).EndInit();
      this._toolStrip_selected.ResumeLayout(false);
      this._toolStrip_selected.PerformLayout();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
