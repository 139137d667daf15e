namespace Ralvatix.ObjectModel.Binding.Design
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    sealed partial class AttributeAndConditionBinderQuickWizardForm
    {
        IContainer components;
        ImageList m_commandsToolBarImageList;
        ToolStrip m_listCommandsToolBar;
        ToolStripTextBox m_maskEdit;
        ToolStripButton m_selectByMaskButton;
        ToolStripSeparator toolStripSeparator2;
        ToolStripButton m_checkByMaskButton;
        ToolStripButton m_uncheckByMaskButton;
        ToolStripSeparator toolStripSeparator1;
        ToolStripButton m_checkAllButton;
        ToolStripButton m_uncheckAllButton;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeAndConditionBinderQuickWizardForm));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_applyToAllTagsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_tpAttributes = new System.Windows.Forms.TabPage();
            this.m_attributeSelectorTabControl = new Ralvatix.ObjectModel.Binding.Design.AttributeSelectorTabControl();
            this.m_tpConditions = new System.Windows.Forms.TabPage();
            this.m_conditionsTabControl = new Ralvatix.ObjectModel.Binding.Design.ConditionPropertiesSelectorTabControl();
            this.m_listCommandsToolBar = new System.Windows.Forms.ToolStrip();
            this.m_maskEdit = new System.Windows.Forms.ToolStripTextBox();
            this.m_selectByMaskButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_checkByMaskButton = new System.Windows.Forms.ToolStripButton();
            this.m_uncheckByMaskButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_checkAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_uncheckAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_commandsToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_tabControl.SuspendLayout();
            this.m_tpAttributes.SuspendLayout();
            this.m_tpConditions.SuspendLayout();
            this.m_listCommandsToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            // 
            // m_applyToAllTagsCheckBox
            // 
            this.m_applyToAllTagsCheckBox.BackColor = System.Drawing.SystemColors.Control;
            this.m_applyToAllTagsCheckBox.Checked = true;
            this.m_applyToAllTagsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.m_applyToAllTagsCheckBox, "m_applyToAllTagsCheckBox");
            this.m_applyToAllTagsCheckBox.Name = "m_applyToAllTagsCheckBox";
            this.helpProvider1.SetShowHelp(this.m_applyToAllTagsCheckBox, ((bool)(resources.GetObject("m_applyToAllTagsCheckBox.ShowHelp"))));
            this.m_applyToAllTagsCheckBox.UseVisualStyleBackColor = false;
            this.m_applyToAllTagsCheckBox.CheckedChanged += new System.EventHandler(this.OnApplyToAllTagsCheckBox);
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Controls.Add(this.m_tpAttributes);
            this.m_tabControl.Controls.Add(this.m_tpConditions);
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.m_tabControl, ((bool)(resources.GetObject("m_tabControl.ShowHelp"))));
            // 
            // m_tpAttributes
            // 
            this.m_tpAttributes.BackColor = System.Drawing.Color.Transparent;
            this.m_tpAttributes.Controls.Add(this.m_attributeSelectorTabControl);
            this.m_tpAttributes.Controls.Add(this.m_applyToAllTagsCheckBox);
            resources.ApplyResources(this.m_tpAttributes, "m_tpAttributes");
            this.m_tpAttributes.Name = "m_tpAttributes";
            this.helpProvider1.SetShowHelp(this.m_tpAttributes, ((bool)(resources.GetObject("m_tpAttributes.ShowHelp"))));
            this.m_tpAttributes.UseVisualStyleBackColor = true;
            // 
            // m_attributeSelectorTabControl
            // 
            resources.ApplyResources(this.m_attributeSelectorTabControl, "m_attributeSelectorTabControl");
            this.m_attributeSelectorTabControl.IsApplySelectionToAlllTabs = false;
            this.m_attributeSelectorTabControl.IsSingleSelection = false;
            this.m_attributeSelectorTabControl.Name = "m_attributeSelectorTabControl";
            this.m_attributeSelectorTabControl.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.m_attributeSelectorTabControl, ((bool)(resources.GetObject("m_attributeSelectorTabControl.ShowHelp"))));
            // 
            // m_tpConditions
            // 
            this.m_tpConditions.BackColor = System.Drawing.Color.Transparent;
            this.m_tpConditions.Controls.Add(this.m_conditionsTabControl);
            resources.ApplyResources(this.m_tpConditions, "m_tpConditions");
            this.m_tpConditions.Name = "m_tpConditions";
            this.helpProvider1.SetShowHelp(this.m_tpConditions, ((bool)(resources.GetObject("m_tpConditions.ShowHelp"))));
            this.m_tpConditions.UseVisualStyleBackColor = true;
            // 
            // m_conditionsTabControl
            // 
            resources.ApplyResources(this.m_conditionsTabControl, "m_conditionsTabControl");
            this.m_conditionsTabControl.IsSingleSelection = false;
            this.m_conditionsTabControl.Name = "m_conditionsTabControl";
            this.m_conditionsTabControl.SelectedIndex = 0;
            this.helpProvider1.SetShowHelp(this.m_conditionsTabControl, ((bool)(resources.GetObject("m_conditionsTabControl.ShowHelp"))));
            // 
            // m_listCommandsToolBar
            // 
            resources.ApplyResources(this.m_listCommandsToolBar, "m_listCommandsToolBar");
            this.m_listCommandsToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.m_listCommandsToolBar.GripMargin = new System.Windows.Forms.Padding(0);
            this.m_listCommandsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_maskEdit,
            this.m_selectByMaskButton,
            this.toolStripSeparator2,
            this.m_checkByMaskButton,
            this.m_uncheckByMaskButton,
            this.toolStripSeparator1,
            this.m_checkAllButton,
            this.m_uncheckAllButton});
            this.m_listCommandsToolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.m_listCommandsToolBar.Name = "m_listCommandsToolBar";
            this.helpProvider1.SetShowHelp(this.m_listCommandsToolBar, ((bool)(resources.GetObject("m_listCommandsToolBar.ShowHelp"))));
            this.m_listCommandsToolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnListCommandsToolBar);
            // 
            // m_maskEdit
            // 
            resources.ApplyResources(this.m_maskEdit, "m_maskEdit");
            this.m_maskEdit.Name = "m_maskEdit";
            this.m_maskEdit.TextChanged += new System.EventHandler(this.OnMaskTextChanged);
            // 
            // m_selectByMaskButton
            // 
            this.m_selectByMaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_selectByMaskButton, "m_selectByMaskButton");
            this.m_selectByMaskButton.Name = "m_selectByMaskButton";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // m_checkByMaskButton
            // 
            this.m_checkByMaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_checkByMaskButton, "m_checkByMaskButton");
            this.m_checkByMaskButton.Name = "m_checkByMaskButton";
            // 
            // m_uncheckByMaskButton
            // 
            this.m_uncheckByMaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_uncheckByMaskButton, "m_uncheckByMaskButton");
            this.m_uncheckByMaskButton.Name = "m_uncheckByMaskButton";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // m_checkAllButton
            // 
            this.m_checkAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_checkAllButton, "m_checkAllButton");
            this.m_checkAllButton.Name = "m_checkAllButton";
            // 
            // m_uncheckAllButton
            // 
            this.m_uncheckAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_uncheckAllButton, "m_uncheckAllButton");
            this.m_uncheckAllButton.Name = "m_uncheckAllButton";
            // 
            // m_commandsToolBarImageList
            // 
            this.m_commandsToolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_commandsToolBarImageList.ImageStream")));
            this.m_commandsToolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_commandsToolBarImageList.Images.SetKeyName(0, "EditMask.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(1, "CheckByMask.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(2, "UnCheckByMask.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(3, "CheckAll.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(4, "UnCheckAll.ico");
            // 
            // AttributeAndConditionBinderQuickWizardForm
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_listCommandsToolBar);
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_OKButton);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "AttributeAndConditionBinderQuickWizardForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnAttributeAndConditionBinderQuickWizardForm_FormClosing);
            this.m_tabControl.ResumeLayout(false);
            this.m_tpAttributes.ResumeLayout(false);
            this.m_tpConditions.ResumeLayout(false);
            this.m_listCommandsToolBar.ResumeLayout(false);
            this.m_listCommandsToolBar.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
