using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using TD.SandBar;


namespace Ralvatix.Tools.Security.Design
{
	partial class SecurityCollectionEditor
	{
		private IContainer components;

		private GroupBox m_gbElementList;
		private ListView m_lvElementsList;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
	    private TD.SandBar.ToolBar m_toolBar;
        private ButtonItem m_tbtnAdd;
        private ButtonItem m_tbtnRemove;
        private ButtonItem m_tbtnEdit;
		private ImageList m_imageList;

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityCollectionEditor));
			this.m_gbElementList = new System.Windows.Forms.GroupBox();
			this.m_toolBar = new TD.SandBar.ToolBar();
			this.m_tbtnAdd = new TD.SandBar.ButtonItem();
			this.m_tbtnRemove = new TD.SandBar.ButtonItem();
			this.m_tbtnEdit = new TD.SandBar.ButtonItem();
			this.m_lvElementsList = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_gbElementList.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_gbElementList
			// 
			resources.ApplyResources(this.m_gbElementList, "m_gbElementList");
			this.m_gbElementList.Controls.Add(this.m_toolBar);
			this.m_gbElementList.Controls.Add(this.m_lvElementsList);
			this.m_gbElementList.Name = "m_gbElementList";
			this.m_gbElementList.TabStop = false;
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
			this.m_lvElementsList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.m_lvElementsList_MouseDoubleClick);
			this.m_lvElementsList.SelectedIndexChanged += new System.EventHandler(this.m_lvElementsList_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader2
			// 
			resources.ApplyResources(this.columnHeader2, "columnHeader2");
			// 
			// m_imageList
			// 
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			resources.ApplyResources(this.m_imageList, "m_imageList");
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// SecurityCollectionEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_gbElementList);
			this.Name = "SecurityCollectionEditor";
			this.m_gbElementList.ResumeLayout(false);
			this.ResumeLayout(false);

		}



	}
}
