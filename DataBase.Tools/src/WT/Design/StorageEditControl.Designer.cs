namespace DataBase.Tools.WT.Design
{
	partial class StorageEditControl
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StorageEditControl));
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.lbKeepers = new System.Windows.Forms.ListBox();
			this.dgvTags = new System.Windows.Forms.DataGridView();
			this.cTagID = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.cName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.cAttributesCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.tsButtons = new System.Windows.Forms.ToolStrip();
			this.tsbCreateConnection = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbCreateStorage = new System.Windows.Forms.ToolStripButton();
			this.tsbEditStorage = new System.Windows.Forms.ToolStripButton();
			this.tsbDeleteKeeperAndData = new System.Windows.Forms.ToolStripButton();
			this.tsbDeleteKeeper = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbCreateTag = new System.Windows.Forms.ToolStripButton();
			this.tsbEditTag = new System.Windows.Forms.ToolStripButton();
			this.tsbDeleteTags = new System.Windows.Forms.ToolStripButton();
			this.tsbDeletePoints = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.tsbTimeoutTextBox = new System.Windows.Forms.ToolStripTextBox();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tstbFilter = new System.Windows.Forms.ToolStripTextBox();
			this.tsbSwitchFilter = new System.Windows.Forms.ToolStripButton();
			this.tsTagsCountLabel = new System.Windows.Forms.ToolStripLabel();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvTags)).BeginInit();
			this.tsButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.AccessibleDescription = null;
			this.splitContainer.AccessibleName = null;
			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.BackgroundImage = null;
			this.splitContainer.Font = null;
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.AccessibleDescription = null;
			this.splitContainer.Panel1.AccessibleName = null;
			resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
			this.splitContainer.Panel1.BackgroundImage = null;
			this.splitContainer.Panel1.Controls.Add(this.lbKeepers);
			this.splitContainer.Panel1.Font = null;
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.AccessibleDescription = null;
			this.splitContainer.Panel2.AccessibleName = null;
			resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
			this.splitContainer.Panel2.BackgroundImage = null;
			this.splitContainer.Panel2.Controls.Add(this.dgvTags);
			this.splitContainer.Panel2.Font = null;
			// 
			// lbKeepers
			// 
			this.lbKeepers.AccessibleDescription = null;
			this.lbKeepers.AccessibleName = null;
			resources.ApplyResources(this.lbKeepers, "lbKeepers");
			this.lbKeepers.BackgroundImage = null;
			this.lbKeepers.Font = null;
			this.lbKeepers.FormattingEnabled = true;
			this.lbKeepers.Name = "lbKeepers";
			this.lbKeepers.SelectedIndexChanged += new System.EventHandler(this.lbKeepers_SelectedIndexChanged);
			this.lbKeepers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lbKeepers_KeyDown);
			// 
			// dgvTags
			// 
			this.dgvTags.AccessibleDescription = null;
			this.dgvTags.AccessibleName = null;
			this.dgvTags.AllowUserToAddRows = false;
			this.dgvTags.AllowUserToDeleteRows = false;
			resources.ApplyResources(this.dgvTags, "dgvTags");
			this.dgvTags.BackgroundImage = null;
			this.dgvTags.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvTags.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.cTagID,
			this.cName,
			this.cAttributesCount});
			this.dgvTags.Font = null;
			this.dgvTags.Name = "dgvTags";
			this.dgvTags.RowHeadersVisible = false;
			this.dgvTags.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgvTags.VirtualMode = true;
			this.dgvTags.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvTags_CellValueNeeded);
			// 
			// cTagID
			// 
			resources.ApplyResources(this.cTagID, "cTagID");
			this.cTagID.Name = "cTagID";
			this.cTagID.ReadOnly = true;
			// 
			// cName
			// 
			resources.ApplyResources(this.cName, "cName");
			this.cName.Name = "cName";
			this.cName.ReadOnly = true;
			// 
			// cAttributesCount
			// 
			resources.ApplyResources(this.cAttributesCount, "cAttributesCount");
			this.cAttributesCount.Name = "cAttributesCount";
			this.cAttributesCount.ReadOnly = true;
			// 
			// tsButtons
			// 
			this.tsButtons.AccessibleDescription = null;
			this.tsButtons.AccessibleName = null;
			resources.ApplyResources(this.tsButtons, "tsButtons");
			this.tsButtons.BackgroundImage = null;
			this.tsButtons.Font = null;
			this.tsButtons.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbCreateConnection,
			this.toolStripSeparator1,
			this.tsbCreateStorage,
			this.tsbEditStorage,
			this.tsbDeleteKeeperAndData,
			this.tsbDeleteKeeper,
			this.toolStripSeparator2,
			this.tsbCreateTag,
			this.tsbEditTag,
			this.tsbDeleteTags,
			this.tsbDeletePoints,
			this.toolStripSeparator3,
			this.toolStripLabel1,
			this.tsbTimeoutTextBox,
			this.toolStripSeparator4,
			this.tstbFilter,
			this.tsbSwitchFilter,
			this.tsTagsCountLabel});
			this.tsButtons.Name = "tsButtons";
			this.tsButtons.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// tsbCreateConnection
			// 
			this.tsbCreateConnection.AccessibleDescription = null;
			this.tsbCreateConnection.AccessibleName = null;
			resources.ApplyResources(this.tsbCreateConnection, "tsbCreateConnection");
			this.tsbCreateConnection.BackgroundImage = null;
			this.tsbCreateConnection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCreateConnection.Name = "tsbCreateConnection";
			this.tsbCreateConnection.Click += new System.EventHandler(this.tsbCreateConnection_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.AccessibleDescription = null;
			this.toolStripSeparator1.AccessibleName = null;
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// tsbCreateStorage
			// 
			this.tsbCreateStorage.AccessibleDescription = null;
			this.tsbCreateStorage.AccessibleName = null;
			resources.ApplyResources(this.tsbCreateStorage, "tsbCreateStorage");
			this.tsbCreateStorage.BackgroundImage = null;
			this.tsbCreateStorage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCreateStorage.Name = "tsbCreateStorage";
			this.tsbCreateStorage.Click += new System.EventHandler(this.tsbCreateStorage_Click);
			// 
			// tsbEditStorage
			// 
			this.tsbEditStorage.AccessibleDescription = null;
			this.tsbEditStorage.AccessibleName = null;
			resources.ApplyResources(this.tsbEditStorage, "tsbEditStorage");
			this.tsbEditStorage.BackgroundImage = null;
			this.tsbEditStorage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbEditStorage.Name = "tsbEditStorage";
			this.tsbEditStorage.Click += new System.EventHandler(this.tsbEditStorage_Click);
			// 
			// tsbDeleteKeeperAndData
			// 
			this.tsbDeleteKeeperAndData.AccessibleDescription = null;
			this.tsbDeleteKeeperAndData.AccessibleName = null;
			resources.ApplyResources(this.tsbDeleteKeeperAndData, "tsbDeleteKeeperAndData");
			this.tsbDeleteKeeperAndData.BackgroundImage = null;
			this.tsbDeleteKeeperAndData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbDeleteKeeperAndData.Name = "tsbDeleteKeeperAndData";
			this.tsbDeleteKeeperAndData.Click += new System.EventHandler(this.tsbDeleteKeeperAndData_Click);
			// 
			// tsbDeleteKeeper
			// 
			this.tsbDeleteKeeper.AccessibleDescription = null;
			this.tsbDeleteKeeper.AccessibleName = null;
			resources.ApplyResources(this.tsbDeleteKeeper, "tsbDeleteKeeper");
			this.tsbDeleteKeeper.BackgroundImage = null;
			this.tsbDeleteKeeper.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbDeleteKeeper.Name = "tsbDeleteKeeper";
			this.tsbDeleteKeeper.Click += new System.EventHandler(this.tsbDeleteKeeper_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.AccessibleDescription = null;
			this.toolStripSeparator2.AccessibleName = null;
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// tsbCreateTag
			// 
			this.tsbCreateTag.AccessibleDescription = null;
			this.tsbCreateTag.AccessibleName = null;
			resources.ApplyResources(this.tsbCreateTag, "tsbCreateTag");
			this.tsbCreateTag.BackgroundImage = null;
			this.tsbCreateTag.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCreateTag.Name = "tsbCreateTag";
			this.tsbCreateTag.Click += new System.EventHandler(this.tsbCreateTag_Click);
			// 
			// tsbEditTag
			// 
			this.tsbEditTag.AccessibleDescription = null;
			this.tsbEditTag.AccessibleName = null;
			resources.ApplyResources(this.tsbEditTag, "tsbEditTag");
			this.tsbEditTag.BackgroundImage = null;
			this.tsbEditTag.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbEditTag.Name = "tsbEditTag";
			this.tsbEditTag.Click += new System.EventHandler(this.tsbEditTag_Click);
			// 
			// tsbDeleteTags
			// 
			this.tsbDeleteTags.AccessibleDescription = null;
			this.tsbDeleteTags.AccessibleName = null;
			resources.ApplyResources(this.tsbDeleteTags, "tsbDeleteTags");
			this.tsbDeleteTags.BackgroundImage = null;
			this.tsbDeleteTags.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbDeleteTags.Name = "tsbDeleteTags";
			this.tsbDeleteTags.Click += new System.EventHandler(this.tsbDeleteTags_Click);
			// 
			// tsbDeletePoints
			// 
			this.tsbDeletePoints.AccessibleDescription = null;
			this.tsbDeletePoints.AccessibleName = null;
			resources.ApplyResources(this.tsbDeletePoints, "tsbDeletePoints");
			this.tsbDeletePoints.BackgroundImage = null;
			this.tsbDeletePoints.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbDeletePoints.Name = "tsbDeletePoints";
			this.tsbDeletePoints.Click += new System.EventHandler(this.tsbDeletePoints_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.AccessibleDescription = null;
			this.toolStripSeparator3.AccessibleName = null;
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.AccessibleDescription = null;
			this.toolStripLabel1.AccessibleName = null;
			resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
			this.toolStripLabel1.BackgroundImage = null;
			this.toolStripLabel1.Name = "toolStripLabel1";
			// 
			// tsbTimeoutTextBox
			// 
			this.tsbTimeoutTextBox.AccessibleDescription = null;
			this.tsbTimeoutTextBox.AccessibleName = null;
			resources.ApplyResources(this.tsbTimeoutTextBox, "tsbTimeoutTextBox");
			this.tsbTimeoutTextBox.Name = "tsbTimeoutTextBox";
			this.tsbTimeoutTextBox.Leave += new System.EventHandler(this.tsbTimeoutTextBox_Leave);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.AccessibleDescription = null;
			this.toolStripSeparator4.AccessibleName = null;
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// tstbFilter
			// 
			this.tstbFilter.AccessibleDescription = null;
			this.tstbFilter.AccessibleName = null;
			resources.ApplyResources(this.tstbFilter, "tstbFilter");
			this.tstbFilter.Name = "tstbFilter";
			this.tstbFilter.Leave += new System.EventHandler(this.tstbFilter_Leave);
			this.tstbFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tstbFilter_KeyPress);
			// 
			// tsbSwitchFilter
			// 
			this.tsbSwitchFilter.AccessibleDescription = null;
			this.tsbSwitchFilter.AccessibleName = null;
			resources.ApplyResources(this.tsbSwitchFilter, "tsbSwitchFilter");
			this.tsbSwitchFilter.BackgroundImage = null;
			this.tsbSwitchFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSwitchFilter.Name = "tsbSwitchFilter";
			this.tsbSwitchFilter.Click += new System.EventHandler(this.tsbSwitchFilter_Click);
			// 
			// tsTagsCountLabel
			// 
			this.tsTagsCountLabel.AccessibleDescription = null;
			this.tsTagsCountLabel.AccessibleName = null;
			resources.ApplyResources(this.tsTagsCountLabel, "tsTagsCountLabel");
			this.tsTagsCountLabel.BackgroundImage = null;
			this.tsTagsCountLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tsTagsCountLabel.Name = "tsTagsCountLabel";
			// 
			// dataGridViewTextBoxColumn1
			// 
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn2
			// 
			resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn3
			// 
			resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.ReadOnly = true;
			// 
			// StorageEditControl
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.tsButtons);
			this.DoubleBuffered = true;
			this.Font = null;
			this.Name = "StorageEditControl";
			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgvTags)).EndInit();
			this.tsButtons.ResumeLayout(false);
			this.tsButtons.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.DataGridView dgvTags;
		private System.Windows.Forms.ToolStrip tsButtons;
		private System.Windows.Forms.ToolStripButton tsbCreateConnection;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton tsbEditTag;
		private System.Windows.Forms.ToolStripButton tsbDeleteTags;
		private System.Windows.Forms.SplitContainer splitContainer;
		private System.Windows.Forms.ListBox lbKeepers;
		private System.Windows.Forms.ToolStripButton tsbDeletePoints;
		private System.Windows.Forms.DataGridViewTextBoxColumn cTagID;
		private System.Windows.Forms.DataGridViewTextBoxColumn cName;
		private System.Windows.Forms.DataGridViewTextBoxColumn cAttributesCount;
		private System.Windows.Forms.ToolStripButton tsbCreateStorage;
		private System.Windows.Forms.ToolStripButton tsbEditStorage;
		private System.Windows.Forms.ToolStripButton tsbCreateTag;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton tsbDeleteKeeperAndData;
		private System.Windows.Forms.ToolStripButton tsbDeleteKeeper;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private System.Windows.Forms.ToolStripTextBox tstbFilter;
		private System.Windows.Forms.ToolStripButton tsbSwitchFilter;
		private System.Windows.Forms.ToolStripLabel tsTagsCountLabel;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripLabel toolStripLabel1;
		private System.Windows.Forms.ToolStripTextBox tsbTimeoutTextBox;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
	}
}
