namespace Ralvatix.SCADA.WebControl.Design
{
	public partial class WebControlApplicationServerForm
	{
	    private System.ComponentModel.IContainer components = null;
		private System.Diagnostics.EventLog m_eventLog;
		private System.Windows.Forms.ErrorProvider m_errorProvider;
		private System.Windows.Forms.ImageList m_imageList;
		private System.Windows.Forms.TabPage m_statusTabPage;
		private Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.PropertySheetContainerControl m_propertysControl;
		private System.Windows.Forms.TreeView m_stateTreeView;
		private System.Windows.Forms.NotifyIcon m_notifyIcon;
		private System.Windows.Forms.TabPage m_settingsTabPage;
		private System.Windows.Forms.TabControl m_tabControl;
		private WebControlConfigurationControl webControlConfigurationControl1;
        private System.Windows.Forms.MenuStrip _menuStrip;
        private System.Windows.Forms.ToolStripMenuItem _fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _closeToTrayToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _parametersToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _contentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _aboutToolStripMenuItem;
        private System.Windows.Forms.HelpProvider _helpProvider;
		private System.Windows.Forms.Timer m_timerUpdate;

		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Код, автоматически созданный конструктором форм Windows

		/// <summary>
		/// Требуемый метод для поддержки конструктора форм - не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebControlApplicationServerForm));
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(components);
			this.m_statusTabPage = new System.Windows.Forms.TabPage();
			this.m_propertysControl = new Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets.PropertySheetContainerControl();
			this.m_stateTreeView = new System.Windows.Forms.TreeView();
			this.m_settingsTabPage = new System.Windows.Forms.TabPage();
			this.webControlConfigurationControl1 = new Ralvatix.SCADA.WebControl.Design.WebControlConfigurationControl();
			this.m_tabControl = new System.Windows.Forms.TabControl();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this._menuStrip = new System.Windows.Forms.MenuStrip();
			this._fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._closeToTrayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._parametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.m_eventLog = new System.Diagnostics.EventLog();
			this.m_notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this._helpProvider = new System.Windows.Forms.HelpProvider();
			this.m_timerUpdate = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.m_statusTabPage.SuspendLayout();
			this.m_settingsTabPage.SuspendLayout();
			this.m_tabControl.SuspendLayout();
			this._menuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_eventLog)).BeginInit();
			this.SuspendLayout();
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// m_statusTabPage
			// 
			this.m_statusTabPage.Controls.Add(this.m_propertysControl);
			resources.ApplyResources(this.m_statusTabPage, "m_statusTabPage");
			this.m_statusTabPage.Name = "m_statusTabPage";
			this._helpProvider.SetShowHelp(this.m_statusTabPage, ((bool)(resources.GetObject("m_statusTabPage.ShowHelp"))));
			this.m_statusTabPage.UseVisualStyleBackColor = true;
			// 
			// m_propertysControl
			// 
			resources.ApplyResources(this.m_propertysControl, "m_propertysControl");
			this.m_propertysControl.IsDirty = false;
			this.m_propertysControl.Name = "m_propertysControl";
			this._helpProvider.SetShowHelp(this.m_propertysControl, ((bool)(resources.GetObject("m_propertysControl.ShowHelp"))));
			// 
			// m_stateTreeView
			// 
			this.m_stateTreeView.LineColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.m_stateTreeView, "m_stateTreeView");
			this.m_stateTreeView.Name = "m_stateTreeView";
			this._helpProvider.SetShowHelp(this.m_stateTreeView, ((bool)(resources.GetObject("m_stateTreeView.ShowHelp"))));
			// 
			// m_settingsTabPage
			// 
			this.m_settingsTabPage.Controls.Add(this.webControlConfigurationControl1);
			resources.ApplyResources(this.m_settingsTabPage, "m_settingsTabPage");
			this.m_settingsTabPage.Name = "m_settingsTabPage";
			this._helpProvider.SetShowHelp(this.m_settingsTabPage, ((bool)(resources.GetObject("m_settingsTabPage.ShowHelp"))));
			this.m_settingsTabPage.UseVisualStyleBackColor = true;
			// 
			// webControlConfigurationControl1
			// 
			resources.ApplyResources(this.webControlConfigurationControl1, "webControlConfigurationControl1");
			this.webControlConfigurationControl1.MinimumSize = new System.Drawing.Size(280, 210);
			this.webControlConfigurationControl1.Name = "webControlConfigurationControl1";
			this._helpProvider.SetShowHelp(this.webControlConfigurationControl1, ((bool)(resources.GetObject("webControlConfigurationControl1.ShowHelp"))));
			// 
			// m_tabControl
			// 
			resources.ApplyResources(this.m_tabControl, "m_tabControl");
			this.m_tabControl.Controls.Add(this.m_statusTabPage);
			this.m_tabControl.Controls.Add(this.m_settingsTabPage);
			this.m_tabControl.ImageList = this.m_imageList;
			this.m_tabControl.Multiline = true;
			this.m_tabControl.Name = "m_tabControl";
			this.m_tabControl.SelectedIndex = 0;
			this._helpProvider.SetShowHelp(this.m_tabControl, ((bool)(resources.GetObject("m_tabControl.ShowHelp"))));
			// 
			// m_imageList
			// 
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			resources.ApplyResources(this.m_imageList, "m_imageList");
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _menuStrip
			// 
			this._menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._fileToolStripMenuItem,
            this.settingsToolStripMenuItem,
            this.helpToolStripMenuItem});
			resources.ApplyResources(this._menuStrip, "_menuStrip");
			this._menuStrip.Name = "_menuStrip";
			this._menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this._helpProvider.SetShowHelp(this._menuStrip, ((bool)(resources.GetObject("_menuStrip.ShowHelp"))));
			// 
			// _fileToolStripMenuItem
			// 
			this._fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._closeToTrayToolStripMenuItem,
            this._exitToolStripMenuItem});
			this._fileToolStripMenuItem.Name = "_fileToolStripMenuItem";
			resources.ApplyResources(this._fileToolStripMenuItem, "_fileToolStripMenuItem");
			// 
			// _closeToTrayToolStripMenuItem
			// 
			this._closeToTrayToolStripMenuItem.Name = "_closeToTrayToolStripMenuItem";
			resources.ApplyResources(this._closeToTrayToolStripMenuItem, "_closeToTrayToolStripMenuItem");
			this._closeToTrayToolStripMenuItem.Click += new System.EventHandler(this.OnCloseToTray_Click);
			// 
			// _exitToolStripMenuItem
			// 
			this._exitToolStripMenuItem.Name = "_exitToolStripMenuItem";
			resources.ApplyResources(this._exitToolStripMenuItem, "_exitToolStripMenuItem");
			this._exitToolStripMenuItem.Click += new System.EventHandler(this.OnExit_Click);
			// 
			// settingsToolStripMenuItem
			// 
			this.settingsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._parametersToolStripMenuItem});
			this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
			resources.ApplyResources(this.settingsToolStripMenuItem, "settingsToolStripMenuItem");
			// 
			// _parametersToolStripMenuItem
			// 
			this._parametersToolStripMenuItem.Name = "_parametersToolStripMenuItem";
			resources.ApplyResources(this._parametersToolStripMenuItem, "_parametersToolStripMenuItem");
			this._parametersToolStripMenuItem.Click += new System.EventHandler(this.OnSettingsClick);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._contentsToolStripMenuItem,
            this._aboutToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			// 
			// _contentsToolStripMenuItem
			// 
			this._contentsToolStripMenuItem.Name = "_contentsToolStripMenuItem";
			resources.ApplyResources(this._contentsToolStripMenuItem, "_contentsToolStripMenuItem");
			this._contentsToolStripMenuItem.Click += new System.EventHandler(this.OnHelpContentsClick);
			// 
			// _aboutToolStripMenuItem
			// 
			this._aboutToolStripMenuItem.Name = "_aboutToolStripMenuItem";
			resources.ApplyResources(this._aboutToolStripMenuItem, "_aboutToolStripMenuItem");
			this._aboutToolStripMenuItem.Click += new System.EventHandler(this.OnAboutClick);
			// 
            // m_eventLog
            // 
			this.m_eventLog.SynchronizingObject = this;
			// 
			// m_notifyIcon
			// 
			resources.ApplyResources(this.m_notifyIcon, "m_notifyIcon");
			this.m_notifyIcon.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NotifyIcon_MouseMove);
			this.m_notifyIcon.DoubleClick += new System.EventHandler(this.NotifyIcon_DoubleClick);
			// 
			// m_timerUpdate
			// 
			this.m_timerUpdate.Tick += new System.EventHandler(this.m_timerUpdate_Tick);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_tabControl);
			this.Controls.Add(this._menuStrip);
			this.MainMenuStrip = this._menuStrip;
			this.Name = "WebControlApplicationServerForm";
			this._helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.WebControlApplicationServerForm_FormClosing);
			this.Resize += new System.EventHandler(this.WebControlApplicationServerForm_Resize);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.m_statusTabPage.ResumeLayout(false);
			this.m_settingsTabPage.ResumeLayout(false);
			this.m_tabControl.ResumeLayout(false);
			this._menuStrip.ResumeLayout(false);
			this._menuStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_eventLog)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
