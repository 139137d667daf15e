namespace Ralvatix.ObjectModel.TagBindingTemplates
{
	partial class TagToTrendTemplatesForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ToolStrip _mainToolStrip;

		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _projectTabPage;
		private System.Windows.Forms.TabPage _devEnvTabPage;
		private System.Windows.Forms.ToolStripButton _addButton;
		private System.Windows.Forms.ToolStripButton _addFromTagsButton;
		private System.Windows.Forms.ToolStripButton _removeButton;
		private System.Windows.Forms.ToolStripButton _moveUpButton;
		private System.Windows.Forms.ToolStripButton _moveDownButton;
		private System.Windows.Forms.ToolStripButton _importButton;
		private System.Windows.Forms.ToolStripButton _exportButton;

		private TagToTrendBindingTemplateControl _bindingTemplateControl;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.Panel _bottomPanel;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _OKButton;
		private System.Windows.Forms.Button _helpButton;
		private System.Windows.Forms.TreeView _projectTreeView;
		private System.Windows.Forms.TreeView _devEnvTreeView;
		private System.Windows.Forms.HelpProvider _helpProvider;
		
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
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagToTrendTemplatesForm));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._mainToolStrip = new System.Windows.Forms.ToolStrip();
			this._addButton = new System.Windows.Forms.ToolStripButton();
			this._addFromTagsButton = new System.Windows.Forms.ToolStripButton();
			this._removeButton = new System.Windows.Forms.ToolStripButton();
			this._moveUpButton = new System.Windows.Forms.ToolStripButton();
			this._moveDownButton = new System.Windows.Forms.ToolStripButton();
			this._exportButton = new System.Windows.Forms.ToolStripButton();
			this._importButton = new System.Windows.Forms.ToolStripButton();
			this._tabControl = new System.Windows.Forms.TabControl();
			this._projectTabPage = new System.Windows.Forms.TabPage();
			this._projectTreeView = new System.Windows.Forms.TreeView();
			this._devEnvTabPage = new System.Windows.Forms.TabPage();
			this._devEnvTreeView = new System.Windows.Forms.TreeView();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this._bottomPanel = new System.Windows.Forms.Panel();
			this._helpButton = new System.Windows.Forms.Button();
			this._OKButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._bindingTemplateControl = new Ralvatix.ObjectModel.TagBindingTemplates.TagToTrendBindingTemplateControl();
			this._helpProvider = new System.Windows.Forms.HelpProvider();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this._mainToolStrip.SuspendLayout();
			this._tabControl.SuspendLayout();
			this._projectTabPage.SuspendLayout();
			this._devEnvTabPage.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this._bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this._helpProvider.SetHelpKeyword(this.splitContainer1, resources.GetString("splitContainer1.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this.splitContainer1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.HelpNavigator"))));
			this._helpProvider.SetHelpString(this.splitContainer1, resources.GetString("splitContainer1.HelpString"));
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
			this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
			this._helpProvider.SetHelpKeyword(this.splitContainer1.Panel1, resources.GetString("splitContainer1.Panel1.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this.splitContainer1.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.Panel1.HelpNavigator"))));
			this._helpProvider.SetHelpString(this.splitContainer1.Panel1, resources.GetString("splitContainer1.Panel1.HelpString"));
			this._helpProvider.SetShowHelp(this.splitContainer1.Panel1, ((bool)(resources.GetObject("splitContainer1.Panel1.ShowHelp"))));
			// 
			// splitContainer1.Panel2
			// 
			resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
			this.splitContainer1.Panel2.Controls.Add(this._bindingTemplateControl);
			this._helpProvider.SetHelpKeyword(this.splitContainer1.Panel2, resources.GetString("splitContainer1.Panel2.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this.splitContainer1.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.Panel2.HelpNavigator"))));
			this._helpProvider.SetHelpString(this.splitContainer1.Panel2, resources.GetString("splitContainer1.Panel2.HelpString"));
			this._helpProvider.SetShowHelp(this.splitContainer1.Panel2, ((bool)(resources.GetObject("splitContainer1.Panel2.ShowHelp"))));
			this._helpProvider.SetShowHelp(this.splitContainer1, ((bool)(resources.GetObject("splitContainer1.ShowHelp"))));
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._mainToolStrip, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._tabControl, 0, 1);
			this._helpProvider.SetHelpKeyword(this.tableLayoutPanel1, resources.GetString("tableLayoutPanel1.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this.tableLayoutPanel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tableLayoutPanel1.HelpNavigator"))));
			this._helpProvider.SetHelpString(this.tableLayoutPanel1, resources.GetString("tableLayoutPanel1.HelpString"));
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this._helpProvider.SetShowHelp(this.tableLayoutPanel1, ((bool)(resources.GetObject("tableLayoutPanel1.ShowHelp"))));
			// 
			// _mainToolStrip
			// 
			resources.ApplyResources(this._mainToolStrip, "_mainToolStrip");
			this._helpProvider.SetHelpKeyword(this._mainToolStrip, resources.GetString("_mainToolStrip.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._mainToolStrip, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_mainToolStrip.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._mainToolStrip, resources.GetString("_mainToolStrip.HelpString"));
			this._mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._addButton,
            this._addFromTagsButton,
            this._removeButton,
            this._moveUpButton,
            this._moveDownButton,
            this._exportButton,
            this._importButton});
			this._mainToolStrip.Name = "_mainToolStrip";
			this._helpProvider.SetShowHelp(this._mainToolStrip, ((bool)(resources.GetObject("_mainToolStrip.ShowHelp"))));
			// 
			// _addButton
			// 
			resources.ApplyResources(this._addButton, "_addButton");
			this._addButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._addButton.Name = "_addButton";
			this._addButton.Click += new System.EventHandler(this.OnAddButtonClick);
			// 
			// _addFromTagsButton
			// 
			resources.ApplyResources(this._addFromTagsButton, "_addFromTagsButton");
			this._addFromTagsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._addFromTagsButton.Name = "_addFromTagsButton";
			this._addFromTagsButton.Click += new System.EventHandler(this.OnAddFromTagsButtonClick);
			// 
			// _removeButton
			// 
			resources.ApplyResources(this._removeButton, "_removeButton");
			this._removeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._removeButton.Name = "_removeButton";
			this._removeButton.Click += new System.EventHandler(this.OnRemoveButtonClick);
			// 
			// _moveUpButton
			// 
			resources.ApplyResources(this._moveUpButton, "_moveUpButton");
			this._moveUpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._moveUpButton.Name = "_moveUpButton";
			this._moveUpButton.Click += new System.EventHandler(this.OnMoveUpButtonClick);
			// 
			// _moveDownButton
			// 
			resources.ApplyResources(this._moveDownButton, "_moveDownButton");
			this._moveDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._moveDownButton.Name = "_moveDownButton";
			this._moveDownButton.Click += new System.EventHandler(this.OnMoveDownButtonClick);
			// 
			// _exportButton
			// 
			resources.ApplyResources(this._exportButton, "_exportButton");
			this._exportButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this._exportButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._exportButton.Name = "_exportButton";
			this._exportButton.Click += new System.EventHandler(this.OnExportButtonClick);
			// 
			// _importButton
			// 
			resources.ApplyResources(this._importButton, "_importButton");
			this._importButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this._importButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._importButton.Name = "_importButton";
			this._importButton.Click += new System.EventHandler(this.OnImportButtonClick);
			// 
			// _tabControl
			// 
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Controls.Add(this._projectTabPage);
			this._tabControl.Controls.Add(this._devEnvTabPage);
			this._helpProvider.SetHelpKeyword(this._tabControl, resources.GetString("_tabControl.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._tabControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_tabControl.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._tabControl, resources.GetString("_tabControl.HelpString"));
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._helpProvider.SetShowHelp(this._tabControl, ((bool)(resources.GetObject("_tabControl.ShowHelp"))));
			this._tabControl.SelectedIndexChanged += new System.EventHandler(this.OnTabControlSelectedIndexChanged);
			// 
			// _projectTabPage
			// 
			resources.ApplyResources(this._projectTabPage, "_projectTabPage");
			this._projectTabPage.Controls.Add(this._projectTreeView);
			this._helpProvider.SetHelpKeyword(this._projectTabPage, resources.GetString("_projectTabPage.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._projectTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_projectTabPage.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._projectTabPage, resources.GetString("_projectTabPage.HelpString"));
			this._projectTabPage.Name = "_projectTabPage";
			this._helpProvider.SetShowHelp(this._projectTabPage, ((bool)(resources.GetObject("_projectTabPage.ShowHelp"))));
			this._projectTabPage.UseVisualStyleBackColor = true;
			// 
			// _projectTreeView
			// 
			resources.ApplyResources(this._projectTreeView, "_projectTreeView");
			this._helpProvider.SetHelpKeyword(this._projectTreeView, resources.GetString("_projectTreeView.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._projectTreeView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_projectTreeView.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._projectTreeView, resources.GetString("_projectTreeView.HelpString"));
			this._projectTreeView.HideSelection = false;
			this._projectTreeView.Name = "_projectTreeView";
			this._helpProvider.SetShowHelp(this._projectTreeView, ((bool)(resources.GetObject("_projectTreeView.ShowHelp"))));
			this._projectTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnProjectTreeViewAfterLabelEdit);
			this._projectTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnProjectTreeViewBeforeSelect);
			this._projectTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnProjectTreeViewAfterSelect);
			this._projectTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnProjectTreeViewNodeMouseDoubleClick);
			// 
			// _devEnvTabPage
			// 
			resources.ApplyResources(this._devEnvTabPage, "_devEnvTabPage");
			this._devEnvTabPage.Controls.Add(this._devEnvTreeView);
			this._helpProvider.SetHelpKeyword(this._devEnvTabPage, resources.GetString("_devEnvTabPage.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._devEnvTabPage, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_devEnvTabPage.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._devEnvTabPage, resources.GetString("_devEnvTabPage.HelpString"));
			this._devEnvTabPage.Name = "_devEnvTabPage";
			this._helpProvider.SetShowHelp(this._devEnvTabPage, ((bool)(resources.GetObject("_devEnvTabPage.ShowHelp"))));
			this._devEnvTabPage.UseVisualStyleBackColor = true;
			// 
			// _devEnvTreeView
			// 
			resources.ApplyResources(this._devEnvTreeView, "_devEnvTreeView");
			this._helpProvider.SetHelpKeyword(this._devEnvTreeView, resources.GetString("_devEnvTreeView.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._devEnvTreeView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_devEnvTreeView.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._devEnvTreeView, resources.GetString("_devEnvTreeView.HelpString"));
			this._devEnvTreeView.HideSelection = false;
			this._devEnvTreeView.Name = "_devEnvTreeView";
			this._helpProvider.SetShowHelp(this._devEnvTreeView, ((bool)(resources.GetObject("_devEnvTreeView.ShowHelp"))));
			this._devEnvTreeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.OnDevEnvTreeViewAfterLabelEdit);
			this._devEnvTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnDevEnvTreeViewBeforeSelect);
			this._devEnvTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnDevEnvTreeViewAfterSelect);
			this._devEnvTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.OnDevEnvTreeViewNodeMouseDoubleClick);
			// 
			// _bindingTemplateControl
			// 
			resources.ApplyResources(this._bindingTemplateControl, "_bindingTemplateControl");
			this._bindingTemplateControl.Name = "_bindingTemplateControl";
			this._bindingTemplateControl.Template = null;
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(this.splitContainer1, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this._bottomPanel, 0, 1);
			this._helpProvider.SetHelpKeyword(this.tableLayoutPanel3, resources.GetString("tableLayoutPanel3.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this.tableLayoutPanel3, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tableLayoutPanel3.HelpNavigator"))));
			this._helpProvider.SetHelpString(this.tableLayoutPanel3, resources.GetString("tableLayoutPanel3.HelpString"));
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this._helpProvider.SetShowHelp(this.tableLayoutPanel3, ((bool)(resources.GetObject("tableLayoutPanel3.ShowHelp"))));
			// 
			// _bottomPanel
			// 
			resources.ApplyResources(this._bottomPanel, "_bottomPanel");
			this._bottomPanel.Controls.Add(this._helpButton);
			this._bottomPanel.Controls.Add(this._OKButton);
			this._bottomPanel.Controls.Add(this._cancelButton);
			this._helpProvider.SetHelpKeyword(this._bottomPanel, resources.GetString("_bottomPanel.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._bottomPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_bottomPanel.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._bottomPanel, resources.GetString("_bottomPanel.HelpString"));
			this._bottomPanel.Name = "_bottomPanel";
			this._helpProvider.SetShowHelp(this._bottomPanel, ((bool)(resources.GetObject("_bottomPanel.ShowHelp"))));
			// 
			// _helpButton
			// 
			resources.ApplyResources(this._helpButton, "_helpButton");
			this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
			this._helpButton.Name = "_helpButton";
			this._helpProvider.SetShowHelp(this._helpButton, ((bool)(resources.GetObject("_helpButton.ShowHelp"))));
			this._helpButton.UseVisualStyleBackColor = true;
			this._helpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
			// 
			// _OKButton
			// 
			resources.ApplyResources(this._OKButton, "_OKButton");
			this._OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._helpProvider.SetHelpKeyword(this._OKButton, resources.GetString("_OKButton.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_OKButton.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._OKButton, resources.GetString("_OKButton.HelpString"));
			this._OKButton.Name = "_OKButton";
			this._helpProvider.SetShowHelp(this._OKButton, ((bool)(resources.GetObject("_OKButton.ShowHelp"))));
			this._OKButton.UseVisualStyleBackColor = true;
			this._OKButton.Click += new System.EventHandler(this.OnOKButtonClick);
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this._cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cancelButton.HelpNavigator"))));
			this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
			this._cancelButton.Name = "_cancelButton";
			this._helpProvider.SetShowHelp(this._cancelButton, ((bool)(resources.GetObject("_cancelButton.ShowHelp"))));
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _helpProvider
			// 
			resources.ApplyResources(this._helpProvider, "_helpProvider");
			// 
			// TagToTrendTemplatesForm
			// 
			this.AcceptButton = this._OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this.tableLayoutPanel3);
			this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
			this._helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
			this.KeyPreview = true;
			this.Name = "TagToTrendTemplatesForm";
			this._helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TagToTrendTemplatesForm_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			this.splitContainer1.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this._mainToolStrip.ResumeLayout(false);
			this._mainToolStrip.PerformLayout();
			this._tabControl.ResumeLayout(false);
			this._projectTabPage.ResumeLayout(false);
			this._devEnvTabPage.ResumeLayout(false);
			this.tableLayoutPanel3.ResumeLayout(false);
			this._bottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
