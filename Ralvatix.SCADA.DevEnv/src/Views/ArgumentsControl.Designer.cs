namespace Ralvatix.SCADA.Devenv.Views
{
   partial class ArgumentsControl
   {
      private System.ComponentModel.IContainer components = null;

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ArgumentsControl));
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
         System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
         this.m_toolBar = new TD.SandBar.ToolBar();
         this.m_addButton = new TD.SandBar.ButtonItem();
         this.m_removeButton = new TD.SandBar.ButtonItem();
         this.m_toolBarButtonUp = new TD.SandBar.ButtonItem();
         this.m_toolBarButtonDown = new TD.SandBar.ButtonItem();
         this.m_dataGridView = new ArgumentsDataGridView();
         this.m_isValidLocatorColumn = new System.Windows.Forms.DataGridViewImageColumn();
         this.m_scriptNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.m_typeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
         this.m_startScriptColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
         this.m_bindingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
         ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).BeginInit();
         this.SuspendLayout();
         //
         // m_toolBar
         //
         this.m_toolBar.AccessibleDescription = null;
         this.m_toolBar.AccessibleName = null;
         resources.ApplyResources(this.m_toolBar, "m_toolBar");
         this.m_toolBar.BackgroundImage = null;
         this.m_toolBar.Font = null;
         this.m_toolBar.Guid = new System.Guid("282e5ab5-af2c-4aec-b4cf-7833f46b4aab");
         this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.m_addButton,
            this.m_removeButton,
            this.m_toolBarButtonUp,
            this.m_toolBarButtonDown});
         this.m_toolBar.Name = "m_toolBar";
         this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
         //
         // m_addButton
         //
         this.m_addButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_addButton.Icon")));
         resources.ApplyResources(this.m_addButton, "m_addButton");
         this.m_addButton.Activate += new System.EventHandler(this.OnAddButton);
         //
         // m_removeButton
         //
         this.m_removeButton.Icon = ((System.Drawing.Icon)(resources.GetObject("m_removeButton.Icon")));
         resources.ApplyResources(this.m_removeButton, "m_removeButton");
         this.m_removeButton.Activate += new System.EventHandler(this.OnRemoveButton);
         //
         // m_toolBarButtonUp
         //
         this.m_toolBarButtonUp.BeginGroup = true;
         this.m_toolBarButtonUp.Enabled = false;
         this.m_toolBarButtonUp.Icon = ((System.Drawing.Icon)(resources.GetObject("m_toolBarButtonUp.Icon")));
         resources.ApplyResources(this.m_toolBarButtonUp, "m_toolBarButtonUp");
         this.m_toolBarButtonUp.Activate += new System.EventHandler(this.OnButtonUp_Activate);
         //
         // m_toolBarButtonDown
         //
         this.m_toolBarButtonDown.Enabled = false;
         this.m_toolBarButtonDown.Icon = ((System.Drawing.Icon)(resources.GetObject("m_toolBarButtonDown.Icon")));
         resources.ApplyResources(this.m_toolBarButtonDown, "m_toolBarButtonDown");
         this.m_toolBarButtonDown.Activate += new System.EventHandler(this.OnButtonDown_Activate);
         //
         // m_dataGridView
         //
         this.m_dataGridView.AccessibleDescription = null;
         this.m_dataGridView.AccessibleName = null;
         this.m_dataGridView.AllowDrop = true;
         this.m_dataGridView.AllowUserToAddRows = false;
         this.m_dataGridView.AllowUserToDeleteRows = false;
         this.m_dataGridView.AllowUserToResizeRows = false;
         resources.ApplyResources(this.m_dataGridView, "m_dataGridView");
         this.m_dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
         this.m_dataGridView.BackgroundImage = null;
         this.m_dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
         this.m_dataGridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
         this.m_dataGridView.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
         this.m_dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.m_dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_isValidLocatorColumn,
            this.m_scriptNameColumn,
            this.m_nameColumn,
            this.m_typeColumn,
            this.m_startScriptColumn,
            this.m_bindingColumn});
         this.m_dataGridView.Font = null;
         this.m_dataGridView.Name = "m_dataGridView";
         this.m_dataGridView.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
         this.m_dataGridView.RowHeadersVisible = false;
         this.m_dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
         this.m_dataGridView.ShowEditingIcon = false;
         this.m_dataGridView.VirtualMode = true;
         this.m_dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellDoubleClick);
         this.m_dataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValueNeeded);
         this.m_dataGridView.DragOver += new System.Windows.Forms.DragEventHandler(this.OnDragOver);
         this.m_dataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnCellValueValidating);
         this.m_dataGridView.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
         this.m_dataGridView.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.OnCellValuePushed);
         this.m_dataGridView.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
         this.m_dataGridView.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
         this.m_dataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
         //
         // m_isValidLocatorColumn
         //
         resources.ApplyResources(this.m_isValidLocatorColumn, "m_isValidLocatorColumn");
         this.m_isValidLocatorColumn.Name = "m_isValidLocatorColumn";
         //
         // m_scriptNameColumn
         //
         resources.ApplyResources(this.m_scriptNameColumn, "m_scriptNameColumn");
         this.m_scriptNameColumn.Name = "m_scriptNameColumn";
         //
         // m_nameColumn
         //
         resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
         this.m_nameColumn.Name = "m_nameColumn";
         //
         // m_typeColumn
         //
         resources.ApplyResources(this.m_typeColumn, "m_typeColumn");
         this.m_typeColumn.Name = "m_typeColumn";
         //
         // m_startScriptColumn
         //
         resources.ApplyResources(this.m_startScriptColumn, "m_startScriptColumn");
         this.m_startScriptColumn.Name = "m_startScriptColumn";
         //
         // m_bindingColumn
         //
         dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.m_bindingColumn.DefaultCellStyle = dataGridViewCellStyle1;
         resources.ApplyResources(this.m_bindingColumn, "m_bindingColumn");
         this.m_bindingColumn.Name = "m_bindingColumn";
         this.m_bindingColumn.ReadOnly = true;
         this.m_bindingColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.m_bindingColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         //
         // dataGridViewTextBoxColumn1
         //
         resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
         this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
         //
         // dataGridViewTextBoxColumn2
         //
         resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
         this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
         //
         // dataGridViewTextBoxColumn3
         //
         dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this.dataGridViewTextBoxColumn3.DefaultCellStyle = dataGridViewCellStyle2;
         resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
         this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
         this.dataGridViewTextBoxColumn3.ReadOnly = true;
         this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
         this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
         //
         // ArgumentsControl
         //
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackgroundImage = null;
         this.Controls.Add(this.m_dataGridView);
         this.Controls.Add(this.m_toolBar);
         this.Font = null;
         this.Name = "ArgumentsControl";
         this.Load += new System.EventHandler(this.OnLoad);
         ((System.ComponentModel.ISupportInitialize)(this.m_dataGridView)).EndInit();
         this.ResumeLayout(false);
      }

      private TD.SandBar.ToolBar m_toolBar;
      private ArgumentsDataGridView m_dataGridView;
      private TD.SandBar.ButtonItem m_addButton;
      private TD.SandBar.ButtonItem m_removeButton;
      private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
      private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
      private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
      private System.Windows.Forms.DataGridViewImageColumn m_isValidLocatorColumn;
      private System.Windows.Forms.DataGridViewTextBoxColumn m_scriptNameColumn;
      private System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
      private System.Windows.Forms.DataGridViewComboBoxColumn m_typeColumn;
      private System.Windows.Forms.DataGridViewCheckBoxColumn m_startScriptColumn;
      private System.Windows.Forms.DataGridViewTextBoxColumn m_bindingColumn;
      private TD.SandBar.ButtonItem m_toolBarButtonUp;
      private TD.SandBar.ButtonItem m_toolBarButtonDown;
   }
}
