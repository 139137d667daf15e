namespace Ralvatix.ObjectModel.DataSources {
  partial class TagGroupDataSourceControl {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.ImageList m_imageList;
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagGroupDataSourceControl));
      this.m_dataGridView = new System.Windows.Forms.DataGridView();
      this.m_validColumn = new System.Windows.Forms.DataGridViewImageColumn();
      this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.m_locatorColumn = new System.Windows.Forms.DataGridViewButtonColumn();
      this.m_locatorBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this.m_selectTagsLabel = new System.Windows.Forms.Label();
      this.dataGridViewButtonColumn1 = new System.Windows.Forms.DataGridViewButtonColumn();
      this.m_toolBar = new System.Windows.Forms.ToolBar();
      this.m_addButton = new System.Windows.Forms.ToolBarButton();
      this.m_deleteButton = new System.Windows.Forms.ToolBarButton();
      this.m_separator = new System.Windows.Forms.ToolBarButton();
      this.m_upButton = new System.Windows.Forms.ToolBarButton();
      this.m_downButton = new System.Windows.Forms.ToolBarButton();
      m_imageList = new System.Windows.Forms.ImageList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_locatorBindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // m_imageList
      // 
      m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
      m_imageList.TransparentColor = System.Drawing.Color.Transparent;
      m_imageList.Images.SetKeyName(0, "NewItem.ico");
      m_imageList.Images.SetKeyName(1, "DeleteItem.ico");
      m_imageList.Images.SetKeyName(2, "UpArrow.ico");
      m_imageList.Images.SetKeyName(3, "DownArrow.ico");
      // 
      // m_dataGridView
      // 
      this.m_dataGridView.AccessibleDescription = null;
      this.m_dataGridView.AccessibleName = null;
      this.m_dataGridView.AllowUserToAddRows = false;
      resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
      this.m_dataGridView.AutoGenerateColumns = false;
      this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
      this.m_dataGridView.BackgroundImage = null;
      this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_validColumn,
            this.m_nameColumn,
            this.m_locatorColumn});
      this.m_dataGridView.DataSource = this.m_locatorBindingSource;
      this.m_dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
      this.m_dataGridView.Font = null;
      this.m_dataGridView.Name = "m_dataGridView";
      this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.m_dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
      this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
      // 
      // m_validColumn
      // 
      this.m_validColumn.DataPropertyName = "Valid";
      resources.ApplyResources(this.m_validColumn, "m_validColumn");
      this.m_validColumn.Name = "m_validColumn";
      this.m_validColumn.ReadOnly = true;
      // 
      // m_nameColumn
      // 
      this.m_nameColumn.DataPropertyName = "Name";
      resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
      this.m_nameColumn.Name = "m_nameColumn";
      this.m_nameColumn.ReadOnly = true;
      // 
      // m_locatorColumn
      // 
      this.m_locatorColumn.DataPropertyName = "Locator";
      resources.ApplyResources(this.m_locatorColumn, "m_locatorColumn");
      this.m_locatorColumn.Name = "m_locatorColumn";
      this.m_locatorColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.m_locatorColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      this.m_locatorColumn.Text = "Редактировать";
      this.m_locatorColumn.UseColumnTextForButtonValue = true;
      // 
      // m_locatorBindingSource
      // 
      this.m_locatorBindingSource.AllowNew = true;
      this.m_locatorBindingSource.DataSource = typeof(Ralvatix.Tools.Binding.LocatorAdapter);
      this.m_locatorBindingSource.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnAddingNew);
      this.m_locatorBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnListChanged);
      // 
      // m_selectTagsLabel
      // 
      this.m_selectTagsLabel.AccessibleDescription = null;
      this.m_selectTagsLabel.AccessibleName = null;
      resources.ApplyResources(this.m_selectTagsLabel, "m_selectTagsLabel");
      this.m_selectTagsLabel.Font = null;
      this.m_selectTagsLabel.Name = "m_selectTagsLabel";
      // 
      // dataGridViewButtonColumn1
      // 
      this.dataGridViewButtonColumn1.DataPropertyName = "Locator";
      resources.ApplyResources(this.dataGridViewButtonColumn1, "dataGridViewButtonColumn1");
      this.dataGridViewButtonColumn1.Name = "dataGridViewButtonColumn1";
      this.dataGridViewButtonColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridViewButtonColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      this.dataGridViewButtonColumn1.Text = "Редактировать";
      this.dataGridViewButtonColumn1.UseColumnTextForButtonValue = true;
      // 
      // m_toolBar
      // 
      this.m_toolBar.AccessibleDescription = null;
      this.m_toolBar.AccessibleName = null;
      resources.ApplyResources(this.m_toolBar, "m_toolBar");
      this.m_toolBar.BackgroundImage = null;
      this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_addButton,
            this.m_deleteButton,
            this.m_separator,
            this.m_upButton,
            this.m_downButton});
      this.m_toolBar.Divider = false;
      this.m_toolBar.Font = null;
      this.m_toolBar.ImageList = m_imageList;
      this.m_toolBar.Name = "m_toolBar";
      this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolbarButtonClick);
      // 
      // m_addButton
      // 
      resources.ApplyResources(this.m_addButton, "m_addButton");
      this.m_addButton.Name = "m_addButton";
      // 
      // m_deleteButton
      // 
      resources.ApplyResources(this.m_deleteButton, "m_deleteButton");
      this.m_deleteButton.Name = "m_deleteButton";
      // 
      // m_separator
      // 
      resources.ApplyResources(this.m_separator, "m_separator");
      this.m_separator.Name = "m_separator";
      this.m_separator.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // m_upButton
      // 
      resources.ApplyResources(this.m_upButton, "m_upButton");
      this.m_upButton.Name = "m_upButton";
      // 
      // m_downButton
      // 
      resources.ApplyResources(this.m_downButton, "m_downButton");
      this.m_downButton.Name = "m_downButton";
      // 
      // TagGroupDataSourceControl
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.m_toolBar);
      this.Controls.Add(this.m_selectTagsLabel);
      this.Controls.Add(this.m_dataGridView);
      this.Font = null;
      this.Name = "TagGroupDataSourceControl";
      ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_locatorBindingSource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.DataGridView m_dataGridView;
    private System.Windows.Forms.BindingSource m_locatorBindingSource;
    private System.Windows.Forms.Label m_selectTagsLabel;
    private System.Windows.Forms.DataGridViewImageColumn m_validColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
    private System.Windows.Forms.DataGridViewButtonColumn m_locatorColumn;
    private System.Windows.Forms.DataGridViewButtonColumn dataGridViewButtonColumn1;
    private System.Windows.Forms.ToolBar m_toolBar;
    private System.Windows.Forms.ToolBarButton m_addButton;
    private System.Windows.Forms.ToolBarButton m_deleteButton;
    private System.Windows.Forms.ToolBarButton m_separator;
    private System.Windows.Forms.ToolBarButton m_upButton;
    private System.Windows.Forms.ToolBarButton m_downButton;
  }
}
