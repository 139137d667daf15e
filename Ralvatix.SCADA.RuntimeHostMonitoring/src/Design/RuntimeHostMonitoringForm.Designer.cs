namespace Ralvatix.SCADA.RuntimeHostMonitoring.Design
{
	partial class RuntimeHostMonitoringForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.NotifyIcon systemTrayIcon;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem startToolStripMenuItem;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.Label lblRuntimeHostProjectPath;
		private System.Windows.Forms.Button btnRuntimeHostProjectNameSelect;
		private System.Windows.Forms.TextBox tbRuntimeHostProjectName;
		private System.Windows.Forms.CheckBox cbRuntimeClientHost;
		private System.Windows.Forms.CheckBox cbRuntimeHost;
		private System.Windows.Forms.NumericUpDown projectClosingTimeoutUpDown;
		private System.Windows.Forms.Label lblProjectClosingTimeout;
		private System.Windows.Forms.NumericUpDown projectOpeningTimeoutUpDown;
		private System.Windows.Forms.Label lblProjectOpeningTimeout;
		private System.Windows.Forms.GroupBox gbRuntimeClientHost;
		private System.Windows.Forms.Label lblRuntimeClientHostProjectName;
		private System.Windows.Forms.GroupBox gbRuntimeHost;
		private System.Windows.Forms.ComboBox cbRuntimeClientHostProjectName;
		private System.Windows.Forms.StatusStrip statusStrip;
		private System.Windows.Forms.ToolStripStatusLabel statusToolStripLabel;
		private System.Windows.Forms.GroupBox gbxEventsLog;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnStartService;
		private System.Windows.Forms.Button btnStopService;
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.NumericUpDown portUpDown;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown restartTimeoutUpDown;
		private System.Windows.Forms.Label lblRestartTimeout;
		private System.Windows.Forms.NumericUpDown maxCountRestartUpDown;
		private System.Windows.Forms.Label lblMaxCountRestart;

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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RuntimeHostMonitoringForm));
			this.systemTrayIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.startToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.projectOpeningTimeoutUpDown = new System.Windows.Forms.NumericUpDown();
			this.lblProjectOpeningTimeout = new System.Windows.Forms.Label();
			this.projectClosingTimeoutUpDown = new System.Windows.Forms.NumericUpDown();
			this.lblProjectClosingTimeout = new System.Windows.Forms.Label();
			this.lblRuntimeHostProjectPath = new System.Windows.Forms.Label();
			this.btnRuntimeHostProjectNameSelect = new System.Windows.Forms.Button();
			this.tbRuntimeHostProjectName = new System.Windows.Forms.TextBox();
			this.cbRuntimeClientHost = new System.Windows.Forms.CheckBox();
			this.cbRuntimeHost = new System.Windows.Forms.CheckBox();
			this.gbRuntimeClientHost = new System.Windows.Forms.GroupBox();
			this.cbRuntimeClientHostProjectName = new System.Windows.Forms.ComboBox();
			this.lblRuntimeClientHostProjectName = new System.Windows.Forms.Label();
			this.gbRuntimeHost = new System.Windows.Forms.GroupBox();
			this.restartTimeoutUpDown = new System.Windows.Forms.NumericUpDown();
			this.lblRestartTimeout = new System.Windows.Forms.Label();
			this.maxCountRestartUpDown = new System.Windows.Forms.NumericUpDown();
			this.lblMaxCountRestart = new System.Windows.Forms.Label();
			this.portUpDown = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.statusToolStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.gbxEventsLog = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnStartService = new System.Windows.Forms.Button();
			this.btnStopService = new System.Windows.Forms.Button();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.contextMenuStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.projectOpeningTimeoutUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.projectClosingTimeoutUpDown)).BeginInit();
			this.gbRuntimeClientHost.SuspendLayout();
			this.gbRuntimeHost.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.restartTimeoutUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.maxCountRestartUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.portUpDown)).BeginInit();
			this.statusStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// systemTrayIcon
			// 
			this.systemTrayIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			resources.ApplyResources(this.systemTrayIcon, "systemTrayIcon");
			this.systemTrayIcon.ContextMenuStrip = this.contextMenuStrip;
			this.systemTrayIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnSystemTrayIconMouseDoubleClick);
			// 
			// contextMenuStrip
			// 
			resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
			this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startToolStripMenuItem,
            this.stopToolStripMenuItem,
            this.exitToolStripMenuItem});
			this.contextMenuStrip.Name = "contextMenuStrip";
			// 
			// startToolStripMenuItem
			// 
			resources.ApplyResources(this.startToolStripMenuItem, "startToolStripMenuItem");
			this.startToolStripMenuItem.Name = "startToolStripMenuItem";
			this.startToolStripMenuItem.Click += new System.EventHandler(this.OnStartService);
			// 
			// stopToolStripMenuItem
			// 
			resources.ApplyResources(this.stopToolStripMenuItem, "stopToolStripMenuItem");
			this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
			this.stopToolStripMenuItem.Click += new System.EventHandler(this.OnStopService);
			// 
			// exitToolStripMenuItem
			// 
			resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.OnExitToolStripMenuItemClick);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "WatchDogMonitoringStarted.ico");
			this.imageList.Images.SetKeyName(1, "WatchDogMonitoringStopped.ico");
			// 
			// openFileDialog
			// 
			resources.ApplyResources(this.openFileDialog, "openFileDialog");
			// 
			// projectOpeningTimeoutUpDown
			// 
			resources.ApplyResources(this.projectOpeningTimeoutUpDown, "projectOpeningTimeoutUpDown");
			this.projectOpeningTimeoutUpDown.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.projectOpeningTimeoutUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.projectOpeningTimeoutUpDown.Name = "projectOpeningTimeoutUpDown";
			this.projectOpeningTimeoutUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// lblProjectOpeningTimeout
			// 
			resources.ApplyResources(this.lblProjectOpeningTimeout, "lblProjectOpeningTimeout");
			this.lblProjectOpeningTimeout.Name = "lblProjectOpeningTimeout";
			// 
			// projectClosingTimeoutUpDown
			// 
			resources.ApplyResources(this.projectClosingTimeoutUpDown, "projectClosingTimeoutUpDown");
			this.projectClosingTimeoutUpDown.Maximum = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.projectClosingTimeoutUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.projectClosingTimeoutUpDown.Name = "projectClosingTimeoutUpDown";
			this.projectClosingTimeoutUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// lblProjectClosingTimeout
			// 
			resources.ApplyResources(this.lblProjectClosingTimeout, "lblProjectClosingTimeout");
			this.lblProjectClosingTimeout.Name = "lblProjectClosingTimeout";
			// 
			// lblRuntimeHostProjectPath
			// 
			resources.ApplyResources(this.lblRuntimeHostProjectPath, "lblRuntimeHostProjectPath");
			this.lblRuntimeHostProjectPath.Name = "lblRuntimeHostProjectPath";
			// 
			// btnRuntimeHostProjectNameSelect
			// 
			resources.ApplyResources(this.btnRuntimeHostProjectNameSelect, "btnRuntimeHostProjectNameSelect");
			this.btnRuntimeHostProjectNameSelect.Name = "btnRuntimeHostProjectNameSelect";
			this.btnRuntimeHostProjectNameSelect.UseVisualStyleBackColor = true;
			this.btnRuntimeHostProjectNameSelect.Click += new System.EventHandler(this.OnRuntimeHostProjectNameSelect);
			// 
			// tbRuntimeHostProjectName
			// 
			resources.ApplyResources(this.tbRuntimeHostProjectName, "tbRuntimeHostProjectName");
			this.tbRuntimeHostProjectName.Name = "tbRuntimeHostProjectName";
			// 
			// cbRuntimeClientHost
			// 
			resources.ApplyResources(this.cbRuntimeClientHost, "cbRuntimeClientHost");
			this.cbRuntimeClientHost.Name = "cbRuntimeClientHost";
			this.cbRuntimeClientHost.Tag = "";
			this.cbRuntimeClientHost.UseVisualStyleBackColor = true;
			this.cbRuntimeClientHost.CheckedChanged += new System.EventHandler(this.OnRuntimeHostClientCheckedChanged);
			// 
			// cbRuntimeHost
			// 
			resources.ApplyResources(this.cbRuntimeHost, "cbRuntimeHost");
			this.cbRuntimeHost.Name = "cbRuntimeHost";
			this.cbRuntimeHost.Tag = "";
			this.cbRuntimeHost.UseVisualStyleBackColor = true;
			this.cbRuntimeHost.CheckedChanged += new System.EventHandler(this.OnRuntimeHostCheckedChanged);
			// 
			// gbRuntimeClientHost
			// 
			resources.ApplyResources(this.gbRuntimeClientHost, "gbRuntimeClientHost");
			this.gbRuntimeClientHost.Controls.Add(this.cbRuntimeClientHostProjectName);
			this.gbRuntimeClientHost.Controls.Add(this.cbRuntimeClientHost);
			this.gbRuntimeClientHost.Controls.Add(this.lblRuntimeClientHostProjectName);
			this.gbRuntimeClientHost.Name = "gbRuntimeClientHost";
			this.gbRuntimeClientHost.TabStop = false;
			// 
			// cbRuntimeClientHostProjectName
			// 
			resources.ApplyResources(this.cbRuntimeClientHostProjectName, "cbRuntimeClientHostProjectName");
			this.cbRuntimeClientHostProjectName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbRuntimeClientHostProjectName.FormattingEnabled = true;
			this.cbRuntimeClientHostProjectName.Name = "cbRuntimeClientHostProjectName";
			// 
			// lblRuntimeClientHostProjectName
			// 
			resources.ApplyResources(this.lblRuntimeClientHostProjectName, "lblRuntimeClientHostProjectName");
			this.lblRuntimeClientHostProjectName.Name = "lblRuntimeClientHostProjectName";
			// 
			// gbRuntimeHost
			// 
			resources.ApplyResources(this.gbRuntimeHost, "gbRuntimeHost");
			this.gbRuntimeHost.Controls.Add(this.restartTimeoutUpDown);
			this.gbRuntimeHost.Controls.Add(this.lblRestartTimeout);
			this.gbRuntimeHost.Controls.Add(this.maxCountRestartUpDown);
			this.gbRuntimeHost.Controls.Add(this.lblMaxCountRestart);
			this.gbRuntimeHost.Controls.Add(this.portUpDown);
			this.gbRuntimeHost.Controls.Add(this.label2);
			this.gbRuntimeHost.Controls.Add(this.projectOpeningTimeoutUpDown);
			this.gbRuntimeHost.Controls.Add(this.btnRuntimeHostProjectNameSelect);
			this.gbRuntimeHost.Controls.Add(this.lblProjectOpeningTimeout);
			this.gbRuntimeHost.Controls.Add(this.tbRuntimeHostProjectName);
			this.gbRuntimeHost.Controls.Add(this.projectClosingTimeoutUpDown);
			this.gbRuntimeHost.Controls.Add(this.lblRuntimeHostProjectPath);
			this.gbRuntimeHost.Controls.Add(this.lblProjectClosingTimeout);
			this.gbRuntimeHost.Controls.Add(this.cbRuntimeHost);
			this.gbRuntimeHost.Name = "gbRuntimeHost";
			this.gbRuntimeHost.TabStop = false;
			// 
			// restartTimeoutUpDown
			// 
			resources.ApplyResources(this.restartTimeoutUpDown, "restartTimeoutUpDown");
			this.restartTimeoutUpDown.Maximum = new decimal(new int[] {
            300,
            0,
            0,
            0});
			this.restartTimeoutUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.restartTimeoutUpDown.Name = "restartTimeoutUpDown";
			this.restartTimeoutUpDown.Value = new decimal(new int[] {
            3,
            0,
            0,
            0});
			// 
			// lblRestartTimeout
			// 
			resources.ApplyResources(this.lblRestartTimeout, "lblRestartTimeout");
			this.lblRestartTimeout.Name = "lblRestartTimeout";
			// 
			// maxCountRestartUpDown
			// 
			resources.ApplyResources(this.maxCountRestartUpDown, "maxCountRestartUpDown");
			this.maxCountRestartUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.maxCountRestartUpDown.Name = "maxCountRestartUpDown";
			this.maxCountRestartUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// lblMaxCountRestart
			// 
			resources.ApplyResources(this.lblMaxCountRestart, "lblMaxCountRestart");
			this.lblMaxCountRestart.Name = "lblMaxCountRestart";
			// 
			// portUpDown
			// 
			resources.ApplyResources(this.portUpDown, "portUpDown");
			this.portUpDown.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.portUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.portUpDown.Name = "portUpDown";
			this.portUpDown.Value = new decimal(new int[] {
            4312,
            0,
            0,
            0});
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// statusStrip
			// 
			resources.ApplyResources(this.statusStrip, "statusStrip");
			this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusToolStripLabel});
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.SizingGrip = false;
			// 
			// statusToolStripLabel
			// 
			resources.ApplyResources(this.statusToolStripLabel, "statusToolStripLabel");
			this.statusToolStripLabel.Name = "statusToolStripLabel";
			// 
			// gbxEventsLog
			// 
			resources.ApplyResources(this.gbxEventsLog, "gbxEventsLog");
			this.gbxEventsLog.Name = "gbxEventsLog";
			this.gbxEventsLog.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnStartService
			// 
			resources.ApplyResources(this.btnStartService, "btnStartService");
			this.btnStartService.ImageList = this.imageList;
			this.btnStartService.Name = "btnStartService";
			this.btnStartService.UseVisualStyleBackColor = true;
			this.btnStartService.Click += new System.EventHandler(this.OnStartService);
			// 
			// btnStopService
			// 
			resources.ApplyResources(this.btnStopService, "btnStopService");
			this.btnStopService.ImageList = this.imageList;
			this.btnStopService.Name = "btnStopService";
			this.btnStopService.UseVisualStyleBackColor = true;
			this.btnStopService.Click += new System.EventHandler(this.OnStopService);
			// 
			// m_bottomLabel
			// 
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// RuntimeHostMonitoringForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_bottomLabel);
			this.Controls.Add(this.btnStopService);
			this.Controls.Add(this.btnStartService);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.gbxEventsLog);
			this.Controls.Add(this.statusStrip);
			this.Controls.Add(this.gbRuntimeHost);
			this.Controls.Add(this.gbRuntimeClientHost);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RuntimeHostMonitoringForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OnHelpClick);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnMainFormClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.Resize += new System.EventHandler(this.OnMainFormResize);
			this.contextMenuStrip.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.projectOpeningTimeoutUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.projectClosingTimeoutUpDown)).EndInit();
			this.gbRuntimeClientHost.ResumeLayout(false);
			this.gbRuntimeClientHost.PerformLayout();
			this.gbRuntimeHost.ResumeLayout(false);
			this.gbRuntimeHost.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.restartTimeoutUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.maxCountRestartUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.portUpDown)).EndInit();
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
