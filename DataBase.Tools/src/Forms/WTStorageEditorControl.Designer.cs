namespace DataBase.Tools.Forms
{
    partial class WTStorageEditorControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WTStorageEditorControl));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.keeperListBox = new System.Windows.Forms.ListBox();
            this.noTagLabel = new System.Windows.Forms.Label();
            this.tagDataGridView = new System.Windows.Forms.DataGridView();
            this.TagName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TagCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AttributeCount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tagContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editTagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTagToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deletePointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.connectToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.disconnectToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.keeperInfoToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.keeperOptionsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.editTagToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.deleteTagTroolStripButton = new System.Windows.Forms.ToolStripButton();
            this.deletePointToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.noConnectedStorageLabel = new System.Windows.Forms.Label();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tagDataGridView)).BeginInit();
            this.tagContextMenuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.AccessibleDescription = null;
            this.splitContainer1.AccessibleName = null;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.BackgroundImage = null;
            this.splitContainer1.Font = null;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AccessibleDescription = null;
            this.splitContainer1.Panel1.AccessibleName = null;
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.BackgroundImage = null;
            this.splitContainer1.Panel1.Controls.Add(this.keeperListBox);
            this.splitContainer1.Panel1.Font = null;
            this.toolTip.SetToolTip(this.splitContainer1.Panel1, resources.GetString("splitContainer1.Panel1.ToolTip"));
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AccessibleDescription = null;
            this.splitContainer1.Panel2.AccessibleName = null;
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.BackgroundImage = null;
            this.splitContainer1.Panel2.Controls.Add(this.noTagLabel);
            this.splitContainer1.Panel2.Controls.Add(this.tagDataGridView);
            this.splitContainer1.Panel2.Font = null;
            this.toolTip.SetToolTip(this.splitContainer1.Panel2, resources.GetString("splitContainer1.Panel2.ToolTip"));
            this.toolTip.SetToolTip(this.splitContainer1, resources.GetString("splitContainer1.ToolTip"));
            // 
            // keeperListBox
            // 
            this.keeperListBox.AccessibleDescription = null;
            this.keeperListBox.AccessibleName = null;
            resources.ApplyResources(this.keeperListBox, "keeperListBox");
            this.keeperListBox.BackgroundImage = null;
            this.keeperListBox.Font = null;
            this.keeperListBox.FormattingEnabled = true;
            this.keeperListBox.Name = "keeperListBox";
            this.toolTip.SetToolTip(this.keeperListBox, resources.GetString("keeperListBox.ToolTip"));
            this.keeperListBox.SelectedIndexChanged += new System.EventHandler(this.keeperListBox_SelectedIndexChanged);
            // 
            // noTagLabel
            // 
            this.noTagLabel.AccessibleDescription = null;
            this.noTagLabel.AccessibleName = null;
            resources.ApplyResources(this.noTagLabel, "noTagLabel");
            this.noTagLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.noTagLabel.Name = "noTagLabel";
            this.toolTip.SetToolTip(this.noTagLabel, resources.GetString("noTagLabel.ToolTip"));
            // 
            // tagDataGridView
            // 
            this.tagDataGridView.AccessibleDescription = null;
            this.tagDataGridView.AccessibleName = null;
            this.tagDataGridView.AllowUserToAddRows = false;
            this.tagDataGridView.AllowUserToDeleteRows = false;
            this.tagDataGridView.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.tagDataGridView, "tagDataGridView");
            this.tagDataGridView.BackgroundImage = null;
            this.tagDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.tagDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TagName,
            this.TagCode,
            this.AttributeCount});
            this.tagDataGridView.ContextMenuStrip = this.tagContextMenuStrip;
            this.tagDataGridView.Font = null;
            this.tagDataGridView.Name = "tagDataGridView";
            this.tagDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.tagDataGridView.ShowEditingIcon = false;
            this.toolTip.SetToolTip(this.tagDataGridView, resources.GetString("tagDataGridView.ToolTip"));
            this.tagDataGridView.VirtualMode = true;
            this.tagDataGridView.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.tagDataGridView_CellValueNeeded);
            this.tagDataGridView.SelectionChanged += new System.EventHandler(this.tagDataGridView_SelectionChanged);
            // 
            // TagName
            // 
            resources.ApplyResources(this.TagName, "TagName");
            this.TagName.Name = "TagName";
            this.TagName.ReadOnly = true;
            // 
            // TagCode
            // 
            resources.ApplyResources(this.TagCode, "TagCode");
            this.TagCode.Name = "TagCode";
            this.TagCode.ReadOnly = true;
            // 
            // AttributeCount
            // 
            resources.ApplyResources(this.AttributeCount, "AttributeCount");
            this.AttributeCount.Name = "AttributeCount";
            this.AttributeCount.ReadOnly = true;
            // 
            // tagContextMenuStrip
            // 
            this.tagContextMenuStrip.AccessibleDescription = null;
            this.tagContextMenuStrip.AccessibleName = null;
            resources.ApplyResources(this.tagContextMenuStrip, "tagContextMenuStrip");
            this.tagContextMenuStrip.BackgroundImage = null;
            this.tagContextMenuStrip.Font = null;
            this.tagContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editTagToolStripMenuItem,
            this.deleteTagToolStripMenuItem,
            this.deletePointToolStripMenuItem});
            this.tagContextMenuStrip.Name = "tagContextMenuStrip";
            this.toolTip.SetToolTip(this.tagContextMenuStrip, resources.GetString("tagContextMenuStrip.ToolTip"));
            // 
            // editTagToolStripMenuItem
            // 
            this.editTagToolStripMenuItem.AccessibleDescription = null;
            this.editTagToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.editTagToolStripMenuItem, "editTagToolStripMenuItem");
            this.editTagToolStripMenuItem.BackgroundImage = null;
            this.editTagToolStripMenuItem.Name = "editTagToolStripMenuItem";
            this.editTagToolStripMenuItem.ShortcutKeyDisplayString = null;
            // 
            // deleteTagToolStripMenuItem
            // 
            this.deleteTagToolStripMenuItem.AccessibleDescription = null;
            this.deleteTagToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.deleteTagToolStripMenuItem, "deleteTagToolStripMenuItem");
            this.deleteTagToolStripMenuItem.BackgroundImage = null;
            this.deleteTagToolStripMenuItem.Name = "deleteTagToolStripMenuItem";
            this.deleteTagToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.deleteTagToolStripMenuItem.Click += new System.EventHandler(this.deleteTagTroolStripButton_Click);
            // 
            // deletePointToolStripMenuItem
            // 
            this.deletePointToolStripMenuItem.AccessibleDescription = null;
            this.deletePointToolStripMenuItem.AccessibleName = null;
            resources.ApplyResources(this.deletePointToolStripMenuItem, "deletePointToolStripMenuItem");
            this.deletePointToolStripMenuItem.BackgroundImage = null;
            this.deletePointToolStripMenuItem.Name = "deletePointToolStripMenuItem";
            this.deletePointToolStripMenuItem.ShortcutKeyDisplayString = null;
            this.deletePointToolStripMenuItem.Click += new System.EventHandler(this.deletePointToolStripButton_Click);
            // 
            // toolStrip
            // 
            this.toolStrip.AccessibleDescription = null;
            this.toolStrip.AccessibleName = null;
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.BackgroundImage = null;
            this.toolStrip.Font = null;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripButton,
            this.disconnectToolStripButton,
            this.toolStripSeparator1,
            this.keeperInfoToolStripButton,
            this.keeperOptionsToolStripButton,
            this.toolStripSeparator3,
            this.editTagToolStripButton,
            this.deleteTagTroolStripButton,
            this.deletePointToolStripButton,
            this.toolStripSeparator2});
            this.toolStrip.Name = "toolStrip";
            this.toolTip.SetToolTip(this.toolStrip, resources.GetString("toolStrip.ToolTip"));
            // 
            // connectToolStripButton
            // 
            this.connectToolStripButton.AccessibleDescription = null;
            this.connectToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.connectToolStripButton, "connectToolStripButton");
            this.connectToolStripButton.BackgroundImage = null;
            this.connectToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.connectToolStripButton.Name = "connectToolStripButton";
            this.connectToolStripButton.Click += new System.EventHandler(this.connectToolStripButton_Click);
            // 
            // disconnectToolStripButton
            // 
            this.disconnectToolStripButton.AccessibleDescription = null;
            this.disconnectToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.disconnectToolStripButton, "disconnectToolStripButton");
            this.disconnectToolStripButton.BackgroundImage = null;
            this.disconnectToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.disconnectToolStripButton.Name = "disconnectToolStripButton";
            this.disconnectToolStripButton.Click += new System.EventHandler(this.disconnectToolStripButton_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AccessibleDescription = null;
            this.toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // keeperInfoToolStripButton
            // 
            this.keeperInfoToolStripButton.AccessibleDescription = null;
            this.keeperInfoToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.keeperInfoToolStripButton, "keeperInfoToolStripButton");
            this.keeperInfoToolStripButton.BackgroundImage = null;
            this.keeperInfoToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.keeperInfoToolStripButton.Name = "keeperInfoToolStripButton";
            this.keeperInfoToolStripButton.Click += new System.EventHandler(this.keeperInfoToolStripButton_Click);
            // 
            // keeperOptionsToolStripButton
            // 
            this.keeperOptionsToolStripButton.AccessibleDescription = null;
            this.keeperOptionsToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.keeperOptionsToolStripButton, "keeperOptionsToolStripButton");
            this.keeperOptionsToolStripButton.BackgroundImage = null;
            this.keeperOptionsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.keeperOptionsToolStripButton.Name = "keeperOptionsToolStripButton";
            this.keeperOptionsToolStripButton.Click += new System.EventHandler(this.keeperOptionsToolStripButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.AccessibleDescription = null;
            this.toolStripSeparator3.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // editTagToolStripButton
            // 
            this.editTagToolStripButton.AccessibleDescription = null;
            this.editTagToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.editTagToolStripButton, "editTagToolStripButton");
            this.editTagToolStripButton.BackgroundImage = null;
            this.editTagToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editTagToolStripButton.Name = "editTagToolStripButton";
            // 
            // deleteTagTroolStripButton
            // 
            this.deleteTagTroolStripButton.AccessibleDescription = null;
            this.deleteTagTroolStripButton.AccessibleName = null;
            resources.ApplyResources(this.deleteTagTroolStripButton, "deleteTagTroolStripButton");
            this.deleteTagTroolStripButton.BackgroundImage = null;
            this.deleteTagTroolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteTagTroolStripButton.Name = "deleteTagTroolStripButton";
            this.deleteTagTroolStripButton.Click += new System.EventHandler(this.deleteTagTroolStripButton_Click);
            // 
            // deletePointToolStripButton
            // 
            this.deletePointToolStripButton.AccessibleDescription = null;
            this.deletePointToolStripButton.AccessibleName = null;
            resources.ApplyResources(this.deletePointToolStripButton, "deletePointToolStripButton");
            this.deletePointToolStripButton.BackgroundImage = null;
            this.deletePointToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deletePointToolStripButton.Name = "deletePointToolStripButton";
            this.deletePointToolStripButton.Click += new System.EventHandler(this.deletePointToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AccessibleDescription = null;
            this.toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // noConnectedStorageLabel
            // 
            this.noConnectedStorageLabel.AccessibleDescription = null;
            this.noConnectedStorageLabel.AccessibleName = null;
            resources.ApplyResources(this.noConnectedStorageLabel, "noConnectedStorageLabel");
            this.noConnectedStorageLabel.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.noConnectedStorageLabel.Name = "noConnectedStorageLabel";
            this.toolTip.SetToolTip(this.noConnectedStorageLabel, resources.GetString("noConnectedStorageLabel.ToolTip"));
            // 
            // WTStorageEditorControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.noConnectedStorageLabel);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.splitContainer1);
            this.Font = null;
            this.Name = "WTStorageEditorControl";
            this.toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tagDataGridView)).EndInit();
            this.tagContextMenuStrip.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListBox keeperListBox;
        private System.Windows.Forms.DataGridView tagDataGridView;
        private System.Windows.Forms.ToolStripButton connectToolStripButton;
        private System.Windows.Forms.ToolStripButton disconnectToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton editTagToolStripButton;
        private System.Windows.Forms.ToolStripButton deleteTagTroolStripButton;
        private System.Windows.Forms.ToolStripButton deletePointToolStripButton;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.ToolStripButton keeperInfoToolStripButton;
        private System.Windows.Forms.ToolStripButton keeperOptionsToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.DataGridViewTextBoxColumn TagName;
        private System.Windows.Forms.DataGridViewTextBoxColumn TagCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn AttributeCount;
        private System.Windows.Forms.Label noConnectedStorageLabel;
        private System.Windows.Forms.ContextMenuStrip tagContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem editTagToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteTagToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deletePointToolStripMenuItem;
        private System.Windows.Forms.Label noTagLabel;
    }
}
