namespace OBRETIX.SecurityModule.WinClinet
{
    partial class PermissionsConfiguratorWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PermissionsConfiguratorWindow));
            System.Windows.Forms.DataGridViewCellStyle columnHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.rolesAndUsersListView = new System.Windows.Forms.ListView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.actionsPermissionsDataGridView = new System.Windows.Forms.DataGridView();
            this.applyButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.userOrRolePermissionsForLabel = new System.Windows.Forms.Label();
            this.ActionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AllowColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.actionsPermissionsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // rolesAndUsersListView
            // 
            resources.ApplyResources(this.rolesAndUsersListView, "rolesAndUsersListView");
            this.rolesAndUsersListView.FullRowSelect = true;
            this.rolesAndUsersListView.HideSelection = false;
            this.rolesAndUsersListView.MultiSelect = false;
            this.rolesAndUsersListView.Name = "rolesAndUsersListView";
            this.rolesAndUsersListView.SmallImageList = this.imageList;
            this.rolesAndUsersListView.UseCompatibleStateImageBehavior = false;
            this.rolesAndUsersListView.View = System.Windows.Forms.View.List;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Users.png");
            this.imageList.Images.SetKeyName(1, "User.png");
            this.imageList.Images.SetKeyName(2, "User-Add.png");
            this.imageList.Images.SetKeyName(3, "User-Options.png");
            this.imageList.Images.SetKeyName(4, "User-Remove.png");
            this.imageList.Images.SetKeyName(5, "db-add.png");
            this.imageList.Images.SetKeyName(6, "db-delete.png");
            // 
            // addButton
            // 
            resources.ApplyResources(this.addButton, "addButton");
            this.addButton.ImageList = this.imageList;
            this.addButton.Name = "addButton";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // removeButton
            // 
            resources.ApplyResources(this.removeButton, "removeButton");
            this.removeButton.ImageList = this.imageList;
            this.removeButton.Name = "removeButton";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // actionsPermissionsDataGridView
            // 
            this.actionsPermissionsDataGridView.AllowUserToAddRows = false;
            this.actionsPermissionsDataGridView.AllowUserToDeleteRows = false;
            this.actionsPermissionsDataGridView.AllowUserToResizeColumns = false;
            this.actionsPermissionsDataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(this.actionsPermissionsDataGridView, "actionsPermissionsDataGridView");
            this.actionsPermissionsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.actionsPermissionsDataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.actionsPermissionsDataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.actionsPermissionsDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            columnHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            columnHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            columnHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.actionsPermissionsDataGridView.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            this.actionsPermissionsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.actionsPermissionsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ActionColumn,
            this.AllowColumn});
            this.actionsPermissionsDataGridView.MultiSelect = false;
            this.actionsPermissionsDataGridView.Name = "actionsPermissionsDataGridView";
            this.actionsPermissionsDataGridView.ReadOnly = true;
            this.actionsPermissionsDataGridView.RowHeadersVisible = false;
            this.actionsPermissionsDataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.actionsPermissionsDataGridView.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ChangeRoleActionPermissionAllowState);
            this.actionsPermissionsDataGridView.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.ChangeRoleActionPermissionAllowState);
            // 
            // applyButton
            // 
            resources.ApplyResources(this.applyButton, "applyButton");
            this.applyButton.Name = "applyButton";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // userOrRolePermissionsForLabel
            // 
            resources.ApplyResources(this.userOrRolePermissionsForLabel, "userOrRolePermissionsForLabel");
            this.userOrRolePermissionsForLabel.Name = "userOrRolePermissionsForLabel";
            // 
            // ActionColumn
            // 
            this.ActionColumn.FillWeight = 190.5241F;
            resources.ApplyResources(this.ActionColumn, "ActionColumn");
            this.ActionColumn.Name = "ActionColumn";
            this.ActionColumn.ReadOnly = true;
            // 
            // AllowColumn
            // 
            this.AllowColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.AllowColumn.FalseValue = "false";
            this.AllowColumn.FillWeight = 70F;
            resources.ApplyResources(this.AllowColumn, "AllowColumn");
            this.AllowColumn.Name = "AllowColumn";
            this.AllowColumn.ReadOnly = true;
            this.AllowColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.AllowColumn.TrueValue = "true";
            // 
            // PermissionsConfiguratorWindow
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.userOrRolePermissionsForLabel);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.actionsPermissionsDataGridView);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.addButton);
            this.Controls.Add(this.rolesAndUsersListView);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PermissionsConfiguratorWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.actionsPermissionsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView rolesAndUsersListView;
        private System.Windows.Forms.Button addButton;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridView actionsPermissionsDataGridView;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Label userOrRolePermissionsForLabel;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.DataGridViewTextBoxColumn ActionColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn AllowColumn;
    }
}
