namespace Ralvatix.Tools.Security.Design
{
	partial class UsersCollectionEditor
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListView m_lvElementsList;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private TD.SandBar.ToolBar m_toolBar;
		private TD.SandBar.ButtonItem m_tbtnAdd;
		private TD.SandBar.ButtonItem m_tbtnRemove;
		private TD.SandBar.ButtonItem m_tbtnEdit;
		private System.Windows.Forms.ImageList m_imageList;
		private System.Windows.Forms.CheckBox m_cbIsEditUsersInRuntime;
		private System.Windows.Forms.Button m_setRuntimePasswordBtn;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code.

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersCollectionEditor));
			this.m_toolBar = new TD.SandBar.ToolBar();
			this.m_tbtnAdd = new TD.SandBar.ButtonItem();
			this.m_tbtnRemove = new TD.SandBar.ButtonItem();
			this.m_tbtnEdit = new TD.SandBar.ButtonItem();
			this.m_setRuntimePasswordBtn = new System.Windows.Forms.Button();
			this.m_lvElementsList = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.m_cbIsEditUsersInRuntime = new System.Windows.Forms.CheckBox();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_toolBar
			// 
			this.m_toolBar.Guid = new System.Guid("b7a83bd3-12d8-4127-a805-b75f3914fcbb");
			this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
				this.m_tbtnAdd,
				this.m_tbtnRemove,
				this.m_tbtnEdit});
			resources.ApplyResources(this.m_toolBar, "m_toolBar");
			this.m_toolBar.Movable = false;
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			// 
			// m_setRuntimePasswordBtn
			// 
			resources.ApplyResources(this.m_setRuntimePasswordBtn, "m_setRuntimePasswordBtn");
			this.m_setRuntimePasswordBtn.Name = "m_setRuntimePasswordBtn";
			this.m_setRuntimePasswordBtn.UseVisualStyleBackColor = true;
			this.m_setRuntimePasswordBtn.Click += new System.EventHandler(this.SetRuntimePasswordBtn_Click);
			// 
			// m_lvElementsList
			// 
			resources.ApplyResources(this.m_lvElementsList, "m_lvElementsList");
			this.m_lvElementsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2});
			this.m_lvElementsList.FullRowSelect = true;
			this.m_lvElementsList.GridLines = true;
			this.m_lvElementsList.HideSelection = false;
			this.m_lvElementsList.Name = "m_lvElementsList";
			this.m_lvElementsList.UseCompatibleStateImageBehavior = false;
			this.m_lvElementsList.View = System.Windows.Forms.View.Details;
			this.m_lvElementsList.SelectedIndexChanged += new System.EventHandler(this.m_lvElementsList_SelectedIndexChanged);
			this.m_lvElementsList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_lvElementsList_MouseDoubleClick);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// m_cbIsEditUsersInRuntime
			// 
			resources.ApplyResources(this.m_cbIsEditUsersInRuntime, "m_cbIsEditUsersInRuntime");
			this.m_cbIsEditUsersInRuntime.Name = "m_cbIsEditUsersInRuntime";
			this.m_cbIsEditUsersInRuntime.UseVisualStyleBackColor = true;
			this.m_cbIsEditUsersInRuntime.CheckedChanged += new System.EventHandler(this.IsEditUsersInRuntime_CheckedChanged);
			// 
			// m_imageList
			// 
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.m_imageList, "m_imageList");
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// UsersCollectionEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_toolBar);
			this.Controls.Add(this.m_lvElementsList);
			this.Controls.Add(this.m_setRuntimePasswordBtn);
			this.Controls.Add(this.m_cbIsEditUsersInRuntime);
			this.Name = "UsersCollectionEditor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
