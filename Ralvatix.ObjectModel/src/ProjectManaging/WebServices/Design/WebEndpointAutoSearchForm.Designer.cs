namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Design
{
    public partial class WebEndpointAutoSearchForm
    {
        private const string HelpTopicId = "WebServiceScriptGeneration";

        private readonly EndpointCollectionAutoBuilder m_Builder;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Label ctrl_LabelMetaData;

        private System.Windows.Forms.Button ctrl_ButtonSearch;

        private System.Windows.Forms.ListView ctrl_ListViewEndPoints;

        private System.Windows.Forms.ColumnHeader cmpt_ColumnAddress;

        private System.Windows.Forms.ColumnHeader cmpt_ColumnBinding;

        private System.Windows.Forms.ColumnHeader cmpt_ColumnContract;

        private System.Windows.Forms.Button ctrl_ButtonOk;

        private System.Windows.Forms.Button ctrl_ButtonCancel;

        private System.Windows.Forms.TextBox ctrl_TextBoxMetaData;

        private System.Windows.Forms.ErrorProvider cmpt_ErrorProvider;

        private System.Windows.Forms.SplitContainer ctrl_SplitContainer;

        private System.Windows.Forms.Label m_bottomLineLabel;

        private System.Windows.Forms.RichTextBox ctrl_RichTextBox;

        private System.Windows.Forms.Button ctrl_ButtonHelp;

        private System.Windows.Forms.ToolStrip ctrl_ToolStripBottom;

        private System.Windows.Forms.ToolStripButton ctrl_ToolStripButtonScript;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebEndpointAutoSearchForm));
            this.ctrl_SplitContainer = new System.Windows.Forms.SplitContainer(); 
            this.ctrl_ToolStripBottom = new System.Windows.Forms.ToolStrip (); 
            this.ctrl_ToolStripButtonScript = new System.Windows.Forms.ToolStripButton (); 
            this.ctrl_LabelMetaData = new System.Windows.Forms.Label(); 
            this.ctrl_TextBoxMetaData = new System.Windows.Forms.TextBox(); 
            this.ctrl_ListViewEndPoints = new System.Windows.Forms.ListView(); 
            this.cmpt_ColumnAddress = new System.Windows.Forms.ColumnHeader(); 
            this.cmpt_ColumnBinding = new System.Windows.Forms.ColumnHeader(); 
            this.cmpt_ColumnContract = new System.Windows.Forms.ColumnHeader(); 
            this.ctrl_ButtonSearch = new System.Windows.Forms.Button(); 
            this.ctrl_RichTextBox = new System.Windows.Forms.RichTextBox(); 
            this.ctrl_ButtonOk = new System.Windows.Forms.Button(); 
            this.ctrl_ButtonCancel = new System.Windows.Forms.Button(); 
            this.cmpt_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components); 
            this.m_bottomLineLabel = new System.Windows.Forms.Label(); 
            this.ctrl_ButtonHelp = new System.Windows.Forms.Button(); 
            this.ctrl_SplitContainer.Panel1.SuspendLayout(); 
            this.ctrl_SplitContainer.Panel2.SuspendLayout(); 
            this.ctrl_SplitContainer.SuspendLayout(); 
            this.ctrl_ToolStripBottom.SuspendLayout(); 
            ((System.ComponentModel.ISupportInitialize)(this.cmpt_ErrorProvider)).BeginInit(); 
            this.SuspendLayout(); 
            // 
            // ctrl_SplitContainer
            // 
            this.ctrl_SplitContainer.AccessibleDescription = null; 
            this.ctrl_SplitContainer.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_SplitContainer, "ctrl_SplitContainer"); 
            this.ctrl_SplitContainer.BackgroundImage = null; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_SplitContainer, resources.GetString("ctrl_SplitContainer.Error")); 
            this.ctrl_SplitContainer.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_SplitContainer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_SplitContainer.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_SplitContainer, ((int)(resources.GetObject("ctrl_SplitContainer.IconPadding")))); 
            this.ctrl_SplitContainer.Name = "ctrl_SplitContainer"; 
            // 
            // ctrl_SplitContainer.Panel1
            // 
            this.ctrl_SplitContainer.Panel1.AccessibleDescription = null; 
            this.ctrl_SplitContainer.Panel1.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_SplitContainer.Panel1, "ctrl_SplitContainer.Panel1"); 
            this.ctrl_SplitContainer.Panel1.BackgroundImage = null; 
            this.ctrl_SplitContainer.Panel1.Controls.Add(this.ctrl_ToolStripBottom); 
            this.ctrl_SplitContainer.Panel1.Controls.Add(this.ctrl_LabelMetaData); 
            this.ctrl_SplitContainer.Panel1.Controls.Add(this.ctrl_TextBoxMetaData); 
            this.ctrl_SplitContainer.Panel1.Controls.Add(this.ctrl_ListViewEndPoints); 
            this.ctrl_SplitContainer.Panel1.Controls.Add(this.ctrl_ButtonSearch); 
            this.cmpt_ErrorProvider.SetError(this.ctrl_SplitContainer.Panel1, resources.GetString("ctrl_SplitContainer.Panel1.Error")); 
            this.ctrl_SplitContainer.Panel1.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_SplitContainer.Panel1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_SplitContainer.Panel1.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_SplitContainer.Panel1, ((int)(resources.GetObject("ctrl_SplitContainer.Panel1.IconPadding")))); 
            // 
            // ctrl_SplitContainer.Panel2
            // 
            this.ctrl_SplitContainer.Panel2.AccessibleDescription = null; 
            this.ctrl_SplitContainer.Panel2.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_SplitContainer.Panel2, "ctrl_SplitContainer.Panel2"); 
            this.ctrl_SplitContainer.Panel2.BackgroundImage = null; 
            this.ctrl_SplitContainer.Panel2.Controls.Add(this.ctrl_RichTextBox); 
            this.cmpt_ErrorProvider.SetError(this.ctrl_SplitContainer.Panel2, resources.GetString("ctrl_SplitContainer.Panel2.Error")); 
            this.ctrl_SplitContainer.Panel2.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_SplitContainer.Panel2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_SplitContainer.Panel2.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_SplitContainer.Panel2, ((int)(resources.GetObject("ctrl_SplitContainer.Panel2.IconPadding")))); 
            // 
            // ctrl_ToolStripBottom
            // 
            this.ctrl_ToolStripBottom.AccessibleDescription = null; 
            this.ctrl_ToolStripBottom.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_ToolStripBottom, "ctrl_ToolStripBottom"); 
            this.ctrl_ToolStripBottom.BackgroundImage = null; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_ToolStripBottom, resources.GetString("ctrl_ToolStripBottom.Error")); 
            this.ctrl_ToolStripBottom.Font = null; 
            this.ctrl_ToolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ToolStripBottom, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ToolStripBottom.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ToolStripBottom, ((int)(resources.GetObject("ctrl_ToolStripBottom.IconPadding")))); 
            this.ctrl_ToolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctrl_ToolStripButtonScript}); 
            this.ctrl_ToolStripBottom.Name = "ctrl_ToolStripBottom"; 
            // 
            // ctrl_ToolStripButtonScript
            // 
            this.ctrl_ToolStripButtonScript.AccessibleDescription = null; 
            this.ctrl_ToolStripButtonScript.AccessibleName = null; 
            this.ctrl_ToolStripButtonScript.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right; 
            resources.ApplyResources(this.ctrl_ToolStripButtonScript, "ctrl_ToolStripButtonScript"); 
            this.ctrl_ToolStripButtonScript.BackgroundImage = null; 
            this.ctrl_ToolStripButtonScript.Checked = true; 
            this.ctrl_ToolStripButtonScript.CheckOnClick = true; 
            this.ctrl_ToolStripButtonScript.CheckState = System.Windows.Forms.CheckState.Checked; 
            this.ctrl_ToolStripButtonScript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text; 
            this.ctrl_ToolStripButtonScript.Name = "ctrl_ToolStripButtonScript"; 
            this.ctrl_ToolStripButtonScript.CheckedChanged += new System.EventHandler(this.m_toolStripButtonScript_CheckedChanged); 
            // 
            // ctrl_LabelMetaData
            // 
            this.ctrl_LabelMetaData.AccessibleDescription = null; 
            this.ctrl_LabelMetaData.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_LabelMetaData, "ctrl_LabelMetaData"); 
            this.cmpt_ErrorProvider.SetError(this.ctrl_LabelMetaData, resources.GetString("ctrl_LabelMetaData.Error")); 
            this.ctrl_LabelMetaData.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_LabelMetaData, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_LabelMetaData.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_LabelMetaData, ((int)(resources.GetObject("ctrl_LabelMetaData.IconPadding")))); 
            this.ctrl_LabelMetaData.Name = "ctrl_LabelMetaData"; 
            // 
            // ctrl_TextBoxMetaData
            // 
            this.ctrl_TextBoxMetaData.AccessibleDescription = null; 
            this.ctrl_TextBoxMetaData.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_TextBoxMetaData, "ctrl_TextBoxMetaData"); 
            this.ctrl_TextBoxMetaData.BackgroundImage = null; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_TextBoxMetaData, resources.GetString("ctrl_TextBoxMetaData.Error")); 
            this.ctrl_TextBoxMetaData.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_TextBoxMetaData, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_TextBoxMetaData.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_TextBoxMetaData, ((int)(resources.GetObject("ctrl_TextBoxMetaData.IconPadding")))); 
            this.ctrl_TextBoxMetaData.Name = "ctrl_TextBoxMetaData"; 
            this.ctrl_TextBoxMetaData.TextChanged += new System.EventHandler(this.ctrl_TextBoxMetaData_TextChanged); 
            // 
            // ctrl_ListViewEndPoints
            // 
            this.ctrl_ListViewEndPoints.AccessibleDescription = null; 
            this.ctrl_ListViewEndPoints.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_ListViewEndPoints, "ctrl_ListViewEndPoints"); 
            this.ctrl_ListViewEndPoints.BackgroundImage = null; 
            this.ctrl_ListViewEndPoints.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.cmpt_ColumnAddress,
            this.cmpt_ColumnBinding,
            this.cmpt_ColumnContract}); 
            this.cmpt_ErrorProvider.SetError(this.ctrl_ListViewEndPoints, resources.GetString("ctrl_ListViewEndPoints.Error")); 
            this.ctrl_ListViewEndPoints.Font = null; 
            this.ctrl_ListViewEndPoints.FullRowSelect = true; 
            this.ctrl_ListViewEndPoints.GridLines = true; 
            this.ctrl_ListViewEndPoints.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ListViewEndPoints, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ListViewEndPoints.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ListViewEndPoints, ((int)(resources.GetObject("ctrl_ListViewEndPoints.IconPadding")))); 
            this.ctrl_ListViewEndPoints.MultiSelect = false; 
            this.ctrl_ListViewEndPoints.Name = "ctrl_ListViewEndPoints"; 
            this.ctrl_ListViewEndPoints.ShowGroups = false; 
            this.ctrl_ListViewEndPoints.UseCompatibleStateImageBehavior = false; 
            this.ctrl_ListViewEndPoints.View = System.Windows.Forms.View.Details; 
            this.ctrl_ListViewEndPoints.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ctrl_ListViewEndPoints_ItemChecked); 
            // 
            // cmpt_ColumnAddress
            // 
            resources.ApplyResources(this.cmpt_ColumnAddress, "cmpt_ColumnAddress"); 
            // 
            // cmpt_ColumnBinding
            // 
            resources.ApplyResources(this.cmpt_ColumnBinding, "cmpt_ColumnBinding"); 
            // 
            // cmpt_ColumnContract
            // 
            resources.ApplyResources(this.cmpt_ColumnContract, "cmpt_ColumnContract"); 
            // 
            // ctrl_ButtonSearch
            // 
            this.ctrl_ButtonSearch.AccessibleDescription = null; 
            this.ctrl_ButtonSearch.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_ButtonSearch, "ctrl_ButtonSearch"); 
            this.ctrl_ButtonSearch.BackgroundImage = null; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_ButtonSearch, resources.GetString("ctrl_ButtonSearch.Error")); 
            this.ctrl_ButtonSearch.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ButtonSearch, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonSearch.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ButtonSearch, ((int)(resources.GetObject("ctrl_ButtonSearch.IconPadding")))); 
            this.ctrl_ButtonSearch.Name = "ctrl_ButtonSearch"; 
            this.ctrl_ButtonSearch.UseVisualStyleBackColor = true; 
            this.ctrl_ButtonSearch.Click += new System.EventHandler(this.ctrl_ButtonSearch_Click); 
            // 
            // ctrl_RichTextBox
            // 
            this.ctrl_RichTextBox.AccessibleDescription = null; 
            this.ctrl_RichTextBox.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_RichTextBox, "ctrl_RichTextBox"); 
            this.ctrl_RichTextBox.BackColor = System.Drawing.SystemColors.ControlLight; 
            this.ctrl_RichTextBox.BackgroundImage = null; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_RichTextBox, resources.GetString("ctrl_RichTextBox.Error")); 
            this.ctrl_RichTextBox.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_RichTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_RichTextBox.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_RichTextBox, ((int)(resources.GetObject("ctrl_RichTextBox.IconPadding")))); 
            this.ctrl_RichTextBox.Name = "ctrl_RichTextBox"; 
            this.ctrl_RichTextBox.ReadOnly = true; 
            // 
            // ctrl_ButtonOk
            // 
            this.ctrl_ButtonOk.AccessibleDescription = null; 
            this.ctrl_ButtonOk.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_ButtonOk, "ctrl_ButtonOk"); 
            this.ctrl_ButtonOk.BackgroundImage = null; 
            this.ctrl_ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_ButtonOk, resources.GetString("ctrl_ButtonOk.Error")); 
            this.ctrl_ButtonOk.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ButtonOk, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonOk.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ButtonOk, ((int)(resources.GetObject("ctrl_ButtonOk.IconPadding")))); 
            this.ctrl_ButtonOk.Name = "ctrl_ButtonOk";
            this.ctrl_ButtonOk.UseVisualStyleBackColor = true; 
            this.ctrl_ButtonOk.Click += new System.EventHandler(this.ctrl_ButtonOk_Click);
            // 
            // ctrl_ButtonCancel
            // 
            this.ctrl_ButtonCancel.AccessibleDescription = null; 
            this.ctrl_ButtonCancel.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_ButtonCancel, "ctrl_ButtonCancel"); 
            this.ctrl_ButtonCancel.BackgroundImage = null; 
            this.ctrl_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_ButtonCancel, resources.GetString("ctrl_ButtonCancel.Error")); 
            this.ctrl_ButtonCancel.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ButtonCancel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonCancel.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ButtonCancel, ((int)(resources.GetObject("ctrl_ButtonCancel.IconPadding")))); 
            this.ctrl_ButtonCancel.Name = "ctrl_ButtonCancel"; 
            this.ctrl_ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // cmpt_ErrorProvider
            // 
            this.cmpt_ErrorProvider.ContainerControl = this; 
            resources.ApplyResources(this.cmpt_ErrorProvider, "cmpt_ErrorProvider");
            // 
            // m_bottomLineLabel
            // 
            this.m_bottomLineLabel.AccessibleDescription = null; 
            this.m_bottomLineLabel.AccessibleName = null; 
            resources.ApplyResources(this.m_bottomLineLabel, "m_bottomLineLabel"); 
            this.m_bottomLineLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D; 
            this.cmpt_ErrorProvider.SetError(this.m_bottomLineLabel, resources.GetString("m_bottomLineLabel.Error")); 
            this.m_bottomLineLabel.Font = null; 
            this.cmpt_ErrorProvider.SetIconAlignment(this.m_bottomLineLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_bottomLineLabel.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.m_bottomLineLabel, ((int)(resources.GetObject("m_bottomLineLabel.IconPadding")))); 
            this.m_bottomLineLabel.Name = "m_bottomLineLabel"; 
            // 
            // ctrl_ButtonHelp
            // 
            this.ctrl_ButtonHelp.AccessibleDescription = null; 
            this.ctrl_ButtonHelp.AccessibleName = null; 
            resources.ApplyResources(this.ctrl_ButtonHelp, "ctrl_ButtonHelp"); 
            this.ctrl_ButtonHelp.BackgroundImage = null; 
            this.cmpt_ErrorProvider.SetError(this.ctrl_ButtonHelp, resources.GetString("ctrl_ButtonHelp.Error")); 
            this.ctrl_ButtonHelp.Font = null;
            this.cmpt_ErrorProvider.SetIconAlignment(this.ctrl_ButtonHelp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ctrl_ButtonHelp.IconAlignment")))); 
            this.cmpt_ErrorProvider.SetIconPadding(this.ctrl_ButtonHelp, ((int)(resources.GetObject("ctrl_ButtonHelp.IconPadding")))); 
            this.ctrl_ButtonHelp.Name = "ctrl_ButtonHelp";
            this.ctrl_ButtonHelp.UseVisualStyleBackColor = true; 
            this.ctrl_ButtonHelp.Click += new System.EventHandler(this.ctrl_ButtonHelp_Click); 
            // 
            // WebEndpointAutoSearchForm
            // 
            this.AcceptButton = this.ctrl_ButtonOk; 
            this.AccessibleDescription = null; 
            this.AccessibleName = null; 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null; 
            this.CancelButton = this.ctrl_ButtonCancel;
            this.Controls.Add(this.ctrl_ButtonHelp);
            this.Controls.Add(this.m_bottomLineLabel);
            this.Controls.Add(this.ctrl_SplitContainer);
            this.Controls.Add(this.ctrl_ButtonCancel);
            this.Controls.Add(this.ctrl_ButtonOk);
            this.Font = null; 
            this.Icon = null; 
            this.MinimizeBox = false; 
            this.Name = "WebEndpointAutoSearchForm";
            this.ctrl_SplitContainer.Panel1.ResumeLayout(false); 
            this.ctrl_SplitContainer.Panel1.PerformLayout(); 
            this.ctrl_SplitContainer.Panel2.ResumeLayout(false); 
            this.ctrl_SplitContainer.ResumeLayout(false); 
            this.ctrl_ToolStripBottom.ResumeLayout(false); 
            this.ctrl_ToolStripBottom.PerformLayout(); 
            ((System.ComponentModel.ISupportInitialize)(this.cmpt_ErrorProvider)).EndInit(); 
            this.ResumeLayout(false);
        }
    }
}
