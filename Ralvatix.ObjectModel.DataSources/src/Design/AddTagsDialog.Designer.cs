namespace Ralvatix.ObjectModel.DataSources.Design
{
    partial class AddTagsDialog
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddTagsDialog));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_listCommandsToolBar = new System.Windows.Forms.ToolStrip();
            this.m_selectObjBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_maskEdit = new System.Windows.Forms.ToolStripTextBox();
            this.m_selectByMaskButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_checkByMaskButton = new System.Windows.Forms.ToolStripButton();
            this.m_uncheckByMaskButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_checkAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_uncheckAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_checkAllTagsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_attributesLabel = new System.Windows.Forms.Label();
            this.m_attributesGrid = new System.Windows.Forms.DataGridView();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_commandsToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_isSelectedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_nameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_attributeDescriptorViewModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_listCommandsToolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_attributesGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_attributeDescriptorViewModelBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_listCommandsToolBar);
            this.m_splitContainer.Panel1.Controls.Add(this.m_checkAllTagsCheckBox);
            this.m_splitContainer.Panel1.Controls.Add(this.m_tabControl);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_attributesLabel);
            this.m_splitContainer.Panel2.Controls.Add(this.m_attributesGrid);
            // 
            // m_listCommandsToolBar
            // 
            resources.ApplyResources(this.m_listCommandsToolBar, "m_listCommandsToolBar");
            this.m_listCommandsToolBar.BackColor = System.Drawing.SystemColors.Control;
            this.m_listCommandsToolBar.GripMargin = new System.Windows.Forms.Padding(0);
            this.m_listCommandsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_selectObjBtn,
            this.toolStripSeparator3,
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
            this.m_listCommandsToolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnListCommandsToolBar);
            // 
            // m_selectObjBtn
            // 
            resources.ApplyResources(this.m_selectObjBtn, "m_selectObjBtn");
            this.m_selectObjBtn.Name = "m_selectObjBtn";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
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
            // m_checkAllTagsCheckBox
            // 
            resources.ApplyResources(this.m_checkAllTagsCheckBox, "m_checkAllTagsCheckBox");
            this.m_checkAllTagsCheckBox.Checked = true;
            this.m_checkAllTagsCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_checkAllTagsCheckBox.Name = "m_checkAllTagsCheckBox";
            this.m_checkAllTagsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_tabControl
            // 
            resources.ApplyResources(this.m_tabControl, "m_tabControl");
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            // 
            // m_attributesLabel
            // 
            resources.ApplyResources(this.m_attributesLabel, "m_attributesLabel");
            this.m_attributesLabel.Name = "m_attributesLabel";
            // 
            // m_attributesGrid
            // 
            this.m_attributesGrid.AllowUserToAddRows = false;
            this.m_attributesGrid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_attributesGrid, "m_attributesGrid");
            this.m_attributesGrid.AutoGenerateColumns = false;
            this.m_attributesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_attributesGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_attributesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_attributesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_isSelectedColumn,
            this.m_nameColumn});
            this.m_attributesGrid.DataSource = this.m_attributeDescriptorViewModelBindingSource;
            this.m_attributesGrid.Name = "m_attributesGrid";
            this.m_attributesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_attributesGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.AttributesGridCellValueChanged);
            this.m_attributesGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClick);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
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
            this.m_commandsToolBarImageList.Images.SetKeyName(5, "TaggedObject.ico");
            // 
            // m_isSelectedColumn
            // 
            this.m_isSelectedColumn.DataPropertyName = "IsSelected";
            resources.ApplyResources(this.m_isSelectedColumn, "m_isSelectedColumn");
            this.m_isSelectedColumn.Name = "m_isSelectedColumn";
            // 
            // m_nameColumn
            // 
            this.m_nameColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
            this.m_nameColumn.Name = "m_nameColumn";
            this.m_nameColumn.ReadOnly = true;
            // 
            // m_attributeDescriptorViewModelBindingSource
            // 
            this.m_attributeDescriptorViewModelBindingSource.DataSource = typeof(AttributeDescriptorViewModel);
            // 
            // AddTagsDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_splitContainer);
            this.MinimizeBox = false;
            this.Name = "AddTagsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.Panel2.PerformLayout();
            this.m_splitContainer.ResumeLayout(false);
            this.m_listCommandsToolBar.ResumeLayout(false);
            this.m_listCommandsToolBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_attributesGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_attributeDescriptorViewModelBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.DataGridView m_attributesGrid;
        private System.Windows.Forms.BindingSource m_attributeDescriptorViewModelBindingSource;
        private System.Windows.Forms.CheckBox m_checkAllTagsCheckBox;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Label m_attributesLabel;
        private System.Windows.Forms.ImageList m_commandsToolBarImageList;
        private System.Windows.Forms.ToolStrip m_listCommandsToolBar;
        private System.Windows.Forms.ToolStripTextBox m_maskEdit;
        private System.Windows.Forms.ToolStripButton m_selectByMaskButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton m_checkByMaskButton;
        private System.Windows.Forms.ToolStripButton m_uncheckByMaskButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton m_checkAllButton;
        private System.Windows.Forms.ToolStripButton m_uncheckAllButton;
        private System.Windows.Forms.ToolStripButton m_selectObjBtn;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.DataGridViewCheckBoxColumn m_isSelectedColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_nameColumn;
    }
}
