namespace OBRETIX.SecurityModule.WinClinet.RolesManagement
{
    partial class RolesManagerConfiguratorControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RolesManagerConfiguratorControl));
            this.rolesListView = new System.Windows.Forms.ListView();
            this.roleNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolBarMain = new TD.SandBar.ToolBar();
            this.buttonItemNewRole = new TD.SandBar.ButtonItem();
            this.buttonItemRemoveRole = new TD.SandBar.ButtonItem();
            this.buttonItemRenameRole = new TD.SandBar.ButtonItem();
            this.buttonItemEditRole = new TD.SandBar.ButtonItem();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createNewGroupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // rolesListView
            // 
            resources.ApplyResources(this.rolesListView, "rolesListView");
            this.rolesListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.roleNameColumnHeader,
            this.descriptionColumnHeader});
            this.rolesListView.ContextMenuStrip = this.contextMenuStrip;
            this.rolesListView.FullRowSelect = true;
            this.rolesListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.rolesListView.HideSelection = false;
            this.rolesListView.MultiSelect = false;
            this.rolesListView.Name = "rolesListView";
            this.rolesListView.SmallImageList = this.imageList;
            this.rolesListView.UseCompatibleStateImageBehavior = false;
            this.rolesListView.View = System.Windows.Forms.View.Details;
            this.rolesListView.DoubleClick += new System.EventHandler(this.rolesListView_DoubleClick);
            // 
            // roleNameColumnHeader
            // 
            resources.ApplyResources(this.roleNameColumnHeader, "roleNameColumnHeader");
            // 
            // descriptionColumnHeader
            // 
            resources.ApplyResources(this.descriptionColumnHeader, "descriptionColumnHeader");
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Users.png");
            this.imageList.Images.SetKeyName(1, "Users_Options.ico");
            this.imageList.Images.SetKeyName(2, "Users_Delete.ico");
            this.imageList.Images.SetKeyName(3, "Users_Edit.ico");
            this.imageList.Images.SetKeyName(4, "Users_New.ico");
            // 
            // toolBarMain
            // 
            this.toolBarMain.Guid = new System.Guid("9732efa7-b6a8-4e95-b2ca-75a4df637165");
            this.toolBarMain.ImageList = this.imageList;
            this.toolBarMain.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.buttonItemNewRole,
            this.buttonItemRemoveRole,
            this.buttonItemRenameRole,
            this.buttonItemEditRole});
            resources.ApplyResources(this.toolBarMain, "toolBarMain");
            this.toolBarMain.Name = "toolBarMain";
            // 
            // buttonItemNewRole
            // 
            this.buttonItemNewRole.ImageIndex = 4;
            resources.ApplyResources(this.buttonItemNewRole, "buttonItemNewRole");
            this.buttonItemNewRole.Activate += new System.EventHandler(this.OnNewRoleButton);
            // 
            // buttonItemRemoveRole
            // 
            this.buttonItemRemoveRole.BeginGroup = true;
            this.buttonItemRemoveRole.ImageIndex = 2;
            resources.ApplyResources(this.buttonItemRemoveRole, "buttonItemRemoveRole");
            this.buttonItemRemoveRole.Activate += new System.EventHandler(this.OnRemoveRole);
            // 
            // buttonItemRenameRole
            // 
            this.buttonItemRenameRole.ImageIndex = 3;
            resources.ApplyResources(this.buttonItemRenameRole, "buttonItemRenameRole");
            this.buttonItemRenameRole.Activate += new System.EventHandler(this.OnRenameRoleButton);
            // 
            // buttonItemEditRole
            // 
            this.buttonItemEditRole.BeginGroup = true;
            this.buttonItemEditRole.ImageIndex = 1;
            resources.ApplyResources(this.buttonItemEditRole, "buttonItemEditRole");
            this.buttonItemEditRole.Activate += new System.EventHandler(this.buttonItemEditRole_Activate);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createNewGroupToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.toolStripSeparator2,
            this.propertiesToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // createNewGroupToolStripMenuItem
            // 
            this.createNewGroupToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.Users_New;
            this.createNewGroupToolStripMenuItem.Name = "createNewGroupToolStripMenuItem";
            resources.ApplyResources(this.createNewGroupToolStripMenuItem, "createNewGroupToolStripMenuItem");
            this.createNewGroupToolStripMenuItem.Click += new System.EventHandler(this.OnNewRoleButton);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.Users_Delete;
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.OnRemoveRole);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.Users_Edit;
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.OnRenameRoleButton);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.Users_Options;
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            resources.ApplyResources(this.propertiesToolStripMenuItem, "propertiesToolStripMenuItem");
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.buttonItemEditRole_Activate);
            // 
            // RolesManagerConfiguratorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolBarMain);
            this.Controls.Add(this.rolesListView);
            this.Name = "RolesManagerConfiguratorControl";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        private System.Windows.Forms.ListView rolesListView;
        private System.Windows.Forms.ColumnHeader roleNameColumnHeader;
        private System.Windows.Forms.ColumnHeader descriptionColumnHeader;
        private System.Windows.Forms.ImageList imageList;
        private global::TD.SandBar.ToolBar toolBarMain;
        private global::TD.SandBar.ButtonItem buttonItemNewRole;
        private global::TD.SandBar.ButtonItem buttonItemEditRole;
        private global::TD.SandBar.ButtonItem buttonItemRenameRole;
        private global::TD.SandBar.ButtonItem buttonItemRemoveRole;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem createNewGroupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem propertiesToolStripMenuItem;
    }
}
