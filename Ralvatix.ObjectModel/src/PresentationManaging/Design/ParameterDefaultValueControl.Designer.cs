namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    partial class ParameterDefaultValueControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel m_defaultValuePanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_defValueTypeComboBox;
        private System.Windows.Forms.GroupBox groupBox1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterDefaultValueControl));
            this.m_defaultValuePanel = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.m_defValueTypeComboBox = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_defaultValuePanel
            // 
            resources.ApplyResources(this.m_defaultValuePanel, "m_defaultValuePanel");
            this.m_defaultValuePanel.Name = "m_defaultValuePanel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_defValueTypeComboBox
            // 
            resources.ApplyResources(this.m_defValueTypeComboBox, "m_defValueTypeComboBox");
            this.m_defValueTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_defValueTypeComboBox.FormattingEnabled = true;
            this.m_defValueTypeComboBox.Name = "m_defValueTypeComboBox";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.m_defaultValuePanel);
            this.groupBox1.Controls.Add(this.m_defValueTypeComboBox);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // ParameterDefaultValueControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "ParameterDefaultValueControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
