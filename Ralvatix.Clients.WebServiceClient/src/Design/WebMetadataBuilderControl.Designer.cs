#region Using directives

using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Ralvatix.Clients.WebServiceClient.Design
{
    partial class WebMetadataBuilderControl
    {
        
        // Идентификатор раздела справки, который предлагается программой.
        private static string _helpTopicId = "CreateWebService";
        
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private IContainer components;
        
        #region Component Designer generated code
        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WebMetadataBuilderControl));
            this.ctrl_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.ctrl_ToolStripBottom = new System.Windows.Forms.ToolStrip();
            this.ctrl_ToolStripButtonScript = new System.Windows.Forms.ToolStripButton();
            this.ctrl_RichTextBox = new System.Windows.Forms.RichTextBox();
            this.cmpt_HelpProvider = new System.Windows.Forms.HelpProvider();
            this.ctrl_SplitContainer.Panel1.SuspendLayout();
            this.ctrl_SplitContainer.Panel2.SuspendLayout();
            this.ctrl_SplitContainer.SuspendLayout();
            this.ctrl_ToolStripBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // ctrl_SplitContainer
            // 
            resources.ApplyResources(this.ctrl_SplitContainer, "ctrl_SplitContainer");
            this.ctrl_SplitContainer.Name = "ctrl_SplitContainer";
            // 
            // ctrl_SplitContainer.Panel1
            // 
            this.ctrl_SplitContainer.Panel1.Controls.Add(this.ctrl_ToolStripBottom);
            // 
            // ctrl_SplitContainer.Panel2
            // 
            this.ctrl_SplitContainer.Panel2.Controls.Add(this.ctrl_RichTextBox);
            // 
            // ctrl_ToolStripBottom
            // 
            resources.ApplyResources(this.ctrl_ToolStripBottom, "ctrl_ToolStripBottom");
            this.ctrl_ToolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ctrl_ToolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctrl_ToolStripButtonScript});
            this.ctrl_ToolStripBottom.Name = "ctrl_ToolStripBottom";
            // 
            // ctrl_ToolStripButtonScript
            // 
            this.ctrl_ToolStripButtonScript.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ctrl_ToolStripButtonScript.Checked = true;
            this.ctrl_ToolStripButtonScript.CheckOnClick = true;
            this.ctrl_ToolStripButtonScript.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ctrl_ToolStripButtonScript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.ctrl_ToolStripButtonScript, "ctrl_ToolStripButtonScript");
            this.ctrl_ToolStripButtonScript.Name = "ctrl_ToolStripButtonScript";
            this.ctrl_ToolStripButtonScript.CheckedChanged += new System.EventHandler(this.ctrl_ToolStripButtonScript_CheckedChanged);
            // 
            // ctrl_RichTextBox
            // 
            this.ctrl_RichTextBox.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(this.ctrl_RichTextBox, "ctrl_RichTextBox");
            this.ctrl_RichTextBox.Name = "ctrl_RichTextBox";
            this.ctrl_RichTextBox.ReadOnly = true;
            // 
            // WebMetadataBuilderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctrl_SplitContainer);
            this.Name = "WebMetadataBuilderControl";
            this.ctrl_ToolStripBottom.ResumeLayout(false);
            this.ctrl_ToolStripBottom.PerformLayout();
            this.ctrl_SplitContainer.Panel1.ResumeLayout(false);
            this.ctrl_SplitContainer.Panel1.PerformLayout();
            this.ctrl_SplitContainer.Panel2.ResumeLayout(false);
            this.ctrl_SplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private SplitContainer ctrl_SplitContainer;
        private ToolStrip ctrl_ToolStripBottom;
        private ToolStripButton ctrl_ToolStripButtonScript;
        private RichTextBox ctrl_RichTextBox;
        private HelpProvider cmpt_HelpProvider;
        private IMetadataBuilderController m_Controller;
    }
}
