namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    partial class GroupTrendTagsDataSourceSelectTagForm
    {
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupTrendTagsDataSourceSelectTagForm));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_browserControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControlEx();
            this.m_bottomPanel = new System.Windows.Forms.Panel();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_attributesControl = new Ralvatix.ObjectModel.HistoricalService.DataSources.Design.SelectAttributesForGroupTrendTagsControl();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_bottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_browserControl);
            this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel1, ((bool)(resources.GetObject("m_splitContainer.Panel1.ShowHelp"))));
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_attributesControl);
            this.helpProvider1.SetShowHelp(this.m_splitContainer.Panel2, ((bool)(resources.GetObject("m_splitContainer.Panel2.ShowHelp"))));
            this.helpProvider1.SetShowHelp(this.m_splitContainer, ((bool)(resources.GetObject("m_splitContainer.ShowHelp"))));
            // 
            // m_browserControl
            // 
            this.m_browserControl.Caption = "Select data group in SQL connector:";
            this.m_browserControl.CurrentPeekStyle = Ralvatix.ObjectModel.Trees.Design.PeekStyle.PeekBoth;
            resources.ApplyResources(this.m_browserControl, "m_browserControl");
            this.m_browserControl.MultiSelect = false;
            this.m_browserControl.Name = "m_browserControl";
            this.m_browserControl.SelectedElement = null;
            this.helpProvider1.SetShowHelp(this.m_browserControl, ((bool)(resources.GetObject("m_browserControl.ShowHelp"))));
            this.m_browserControl.TypeToSelect = null;
            // 
            // m_bottomPanel
            // 
            this.m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.m_bottomPanel.Controls.Add(this.m_bottomLabel);
            this.m_bottomPanel.Controls.Add(this.m_helpButton);
            this.m_bottomPanel.Controls.Add(this.m_cancelButton);
            this.m_bottomPanel.Controls.Add(this.m_OKButton);
            resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
            this.m_bottomPanel.Name = "m_bottomPanel";
            this.helpProvider1.SetShowHelp(this.m_bottomPanel, ((bool)(resources.GetObject("m_bottomPanel.ShowHelp"))));
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            // 
            // m_attributesControl
            // 
            resources.ApplyResources(this.m_attributesControl, "m_attributesControl");
            this.m_attributesControl.IsSingleSelection = true;
            this.m_attributesControl.LibrarySetingsGroupNames = ((System.Collections.Generic.IEnumerable<string>)(resources.GetObject("m_attributesControl.LibrarySetingsGroupNames")));
            this.m_attributesControl.Name = "m_attributesControl";
            this.m_attributesControl.SelectedAttributes = new Ralvatix.ObjectModel.HistoricalService.DataSources.Design.SelectedTagSourceInfo[0];
            this.helpProvider1.SetShowHelp(this.m_attributesControl, ((bool)(resources.GetObject("m_attributesControl.ShowHelp"))));
            this.m_attributesControl.SystemSetingsGroupNames = ((System.Collections.Generic.IEnumerable<string>)(resources.GetObject("m_attributesControl.SystemSetingsGroupNames")));
            this.m_attributesControl.TrendType = Ralvatix.ObjectModel.HistoricalService.DataSources.Design.TypeSelectedObjects.None;
            this.m_attributesControl.TrendContext = null;
            // 
            // GroupTrendTagsDataSourceSelectTagForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_bottomPanel);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "GroupTrendTagsDataSourceSelectTagForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.GroupTrendTagsDataSourceSelectTagForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GroupTrendTagsDataSourceSelectTagForm_FormClosing);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel m_bottomPanel;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControlEx m_browserControl;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private Ralvatix.ObjectModel.HistoricalService.DataSources.Design.SelectAttributesForGroupTrendTagsControl m_attributesControl;
    }
}
