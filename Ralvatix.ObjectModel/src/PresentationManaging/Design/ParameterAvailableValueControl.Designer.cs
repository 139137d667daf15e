namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    partial class ParameterAvailableValueControl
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterAvailableValueControl));
            this.label1 = new System.Windows.Forms.Label();
            this.m_availableValuePanel = new System.Windows.Forms.Panel();
            this.m_availableValueTypeComboBox = new System.Windows.Forms.ComboBox();
            this.m_groupBox = new System.Windows.Forms.GroupBox();
            this.m_groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_availableValuePanel
            // 
            resources.ApplyResources(this.m_availableValuePanel, "m_availableValuePanel");
            this.m_availableValuePanel.Name = "m_availableValuePanel";
            // 
            // m_availableValueTypeComboBox
            // 
            resources.ApplyResources(this.m_availableValueTypeComboBox, "m_availableValueTypeComboBox");
            this.m_availableValueTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_availableValueTypeComboBox.FormattingEnabled = true;
            this.m_availableValueTypeComboBox.Name = "m_availableValueTypeComboBox";
            // 
            // m_groupBox
            // 
            this.m_groupBox.BackColor = System.Drawing.SystemColors.Control;
            this.m_groupBox.Controls.Add(this.label1);
            this.m_groupBox.Controls.Add(this.m_availableValueTypeComboBox);
            this.m_groupBox.Controls.Add(this.m_availableValuePanel);
            resources.ApplyResources(this.m_groupBox, "m_groupBox");
            this.m_groupBox.Name = "m_groupBox";
            this.m_groupBox.TabStop = false;
            // 
            // ParameterAvailableValueControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_groupBox);
            this.Name = "ParameterAvailableValueControl";
            this.m_groupBox.ResumeLayout(false);
            this.m_groupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel m_availableValuePanel;
        private System.Windows.Forms.ComboBox m_availableValueTypeComboBox;
        private System.Windows.Forms.GroupBox m_groupBox;
    }
}
