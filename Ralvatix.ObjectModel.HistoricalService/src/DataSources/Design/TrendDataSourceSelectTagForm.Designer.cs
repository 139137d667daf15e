using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources.Design
{
    partial class TrendDataSourceSelectTagForm
    {
        private System.ComponentModel.IContainer components = null;
        private SplitContainer m_splitContainer;
        private ProjectBrowserControlEx m_browserControl;
        private SelectAttributesForTrendControl m_selectAttributesControl;
        private Panel m_bottomPanel;
        private Label m_bottomLabel;
        private Button m_helpButton;
        private Button m_cancelButton;
        private Button m_OKButton;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendDataSourceSelectTagForm));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_browserControl = new ProjectBrowserControlEx();
            this.m_selectAttributesControl = new SelectAttributesForTrendControl();
            this.m_bottomPanel = new System.Windows.Forms.Panel();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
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
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_selectAttributesControl);
            // 
            // m_browserControl
            // 
            resources.ApplyResources(this.m_browserControl, "m_browserControl");
            this.m_browserControl.Name = "m_browserControl";
            // 
            // m_selectAttributesControl
            // 
            resources.ApplyResources(this.m_selectAttributesControl, "m_selectAttributesControl");
            this.m_selectAttributesControl.Name = "m_selectAttributesControl";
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
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
            // 
            // TrendDataSourceSelectTagForm
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_bottomPanel);
            this.Controls.Add(this.m_splitContainer);
            this.Name = "TrendDataSourceSelectTagForm";
            this.ShowInTaskbar = false;
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_bottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
