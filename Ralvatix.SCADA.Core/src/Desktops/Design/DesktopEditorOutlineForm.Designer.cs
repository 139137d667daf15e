namespace Ralvatix.SCADA.Core.Desktops.Design
{
	using System.Windows.Forms;
	using SCADA.Core.Resources;

	partial class DesktopEditorOutlineForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Label m_treeLabel;
		private System.Windows.Forms.TreeView m_treeView;
		private System.Windows.Forms.ToolBar m_toolBar;
		private System.Windows.Forms.PropertyGrid m_propertyGrid;
		private System.Windows.Forms.Label m_propertiesLabel;
		private System.Windows.Forms.ImageList m_imageList;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.Windows.Forms.Timer m_highlightTimer;
		private ToolBarButton m_showHightLightButton;
		private ToolBarButton m_expandDesktopButton;
		private HelpProvider helpProvider1;
		private ToolBarButton m_helpButton;
		private ToolBarButton m_expandAreaButton;
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesktopEditorOutlineForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.m_treeView = new System.Windows.Forms.TreeView();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_toolBar = new System.Windows.Forms.ToolBar();
			this.m_expandDesktopButton = new System.Windows.Forms.ToolBarButton();
			this.m_expandAreaButton = new System.Windows.Forms.ToolBarButton();
			this.m_showHightLightButton = new System.Windows.Forms.ToolBarButton();
			this.m_helpButton = new System.Windows.Forms.ToolBarButton();
			this.m_treeLabel = new System.Windows.Forms.Label();
			this.m_propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.m_propertiesLabel = new System.Windows.Forms.Label();
			this.m_highlightTimer = new System.Windows.Forms.Timer(this.components);
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.m_treeView);
			this.splitContainer1.Panel1.Controls.Add(this.m_toolBar);
			this.splitContainer1.Panel1.Controls.Add(this.m_treeLabel);
			this.helpProvider1.SetShowHelp(this.splitContainer1.Panel1, ((bool)(resources.GetObject("splitContainer1.Panel1.ShowHelp"))));
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.m_propertyGrid);
			this.splitContainer1.Panel2.Controls.Add(this.m_propertiesLabel);
			this.helpProvider1.SetShowHelp(this.splitContainer1.Panel2, ((bool)(resources.GetObject("splitContainer1.Panel2.ShowHelp"))));
			this.helpProvider1.SetShowHelp(this.splitContainer1, ((bool)(resources.GetObject("splitContainer1.ShowHelp"))));
			// 
			// m_treeView
			// 
			resources.ApplyResources(this.m_treeView, "m_treeView");
			this.m_treeView.HideSelection = false;
			this.m_treeView.ImageList = this.m_imageList;
			this.m_treeView.Name = "m_treeView";
			this.helpProvider1.SetShowHelp(this.m_treeView, ((bool)(resources.GetObject("m_treeView.ShowHelp"))));
			this.m_treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterSelect);
			this.m_treeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnTreeViewBeforeSelect);
			// 
			// m_imageList
			// 
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imageList.Images.SetKeyName(0, "");
			this.m_imageList.Images.SetKeyName(1, "");
			this.m_imageList.Images.SetKeyName(2, "");
			this.m_imageList.Images.SetKeyName(3, "");
			this.m_imageList.Images.SetKeyName(4, "");
			this.m_imageList.Images.SetKeyName(5, "");
			this.m_imageList.Images.SetKeyName(6, "ExpandDesktop.ico");
			this.m_imageList.Images.SetKeyName(7, "Help.ico");
			this.m_imageList.Images.SetKeyName(8, "0014a.ico");
			// 
			// m_toolBar
			// 
			resources.ApplyResources(this.m_toolBar, "m_toolBar");
			this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_expandDesktopButton,
            this.m_expandAreaButton,
            this.m_showHightLightButton,
            this.m_helpButton});
			this.m_toolBar.Divider = false;
			this.m_toolBar.ImageList = this.m_imageList;
			this.m_toolBar.Name = "m_toolBar";
			this.helpProvider1.SetShowHelp(this.m_toolBar, ((bool)(resources.GetObject("m_toolBar.ShowHelp"))));
			this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBarButtonClick);
			// 
			// m_expandDesktopButton
			// 
			resources.ApplyResources(this.m_expandDesktopButton, "m_expandDesktopButton");
			this.m_expandDesktopButton.Name = "m_expandDesktopButton";
			// 
			// m_expandAreaButton
			// 
			resources.ApplyResources(this.m_expandAreaButton, "m_expandAreaButton");
			this.m_expandAreaButton.Name = "m_expandAreaButton";
			// 
			// m_showHightLightButton
			// 
			resources.ApplyResources(this.m_showHightLightButton, "m_showHightLightButton");
			this.m_showHightLightButton.Name = "m_showHightLightButton";
			this.m_showHightLightButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// m_helpButton
			// 
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
			// 
			// m_treeLabel
			// 
			resources.ApplyResources(this.m_treeLabel, "m_treeLabel");
			this.m_treeLabel.Name = "m_treeLabel";
			this.helpProvider1.SetShowHelp(this.m_treeLabel, ((bool)(resources.GetObject("m_treeLabel.ShowHelp"))));
			// 
			// m_propertyGrid
			// 
			resources.ApplyResources(this.m_propertyGrid, "m_propertyGrid");
			this.m_propertyGrid.Name = "m_propertyGrid";
			this.m_propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			this.helpProvider1.SetShowHelp(this.m_propertyGrid, ((bool)(resources.GetObject("m_propertyGrid.ShowHelp"))));
			// 
			// m_propertiesLabel
			// 
			resources.ApplyResources(this.m_propertiesLabel, "m_propertiesLabel");
			this.m_propertiesLabel.Name = "m_propertiesLabel";
			this.helpProvider1.SetShowHelp(this.m_propertiesLabel, ((bool)(resources.GetObject("m_propertiesLabel.ShowHelp"))));
			// 
			// m_highlightTimer
			// 
			this.m_highlightTimer.Tick += new System.EventHandler(this.OnHightLightTimer);
			// 
			// DesktopEditorOutlineForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MinimizeBox = false;
			this.Name = "DesktopEditorOutlineForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnLoad);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion	
	}
}
