namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
    partial class ParameterValueBindingControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterValueBindingControl));
            this.m_labelFieldAvailComboBox = new System.Windows.Forms.ComboBox();
            this.m_labelFieldAvailTextLabel = new System.Windows.Forms.Label();
            this.m_valueFieldAvailComboBox = new System.Windows.Forms.ComboBox();
            this.m_valueFieldAvailTextLabel = new System.Windows.Forms.Label();
            this.m_bindingBtn = new System.Windows.Forms.Button();
            this.m_bindingTextBox = new System.Windows.Forms.TextBox();
            this.m_pbBindingState = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).BeginInit();
            this.SuspendLayout();
            // 
            // m_labelFieldAvailComboBox
            // 
            resources.ApplyResources(this.m_labelFieldAvailComboBox, "m_labelFieldAvailComboBox");
            this.m_labelFieldAvailComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_labelFieldAvailComboBox.FormattingEnabled = true;
            this.m_labelFieldAvailComboBox.Name = "m_labelFieldAvailComboBox";
            this.m_labelFieldAvailComboBox.SelectedIndexChanged += new System.EventHandler(this.m_labelFieldAvailComboBox_SelectedIndexChanged);
            // 
            // m_labelFieldAvailTextLabel
            // 
            resources.ApplyResources(this.m_labelFieldAvailTextLabel, "m_labelFieldAvailTextLabel");
            this.m_labelFieldAvailTextLabel.Name = "m_labelFieldAvailTextLabel";
            // 
            // m_valueFieldAvailComboBox
            // 
            this.m_valueFieldAvailComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_valueFieldAvailComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.m_valueFieldAvailComboBox, "m_valueFieldAvailComboBox");
            this.m_valueFieldAvailComboBox.Name = "m_valueFieldAvailComboBox";
            this.m_valueFieldAvailComboBox.SelectedIndexChanged += new System.EventHandler(this.m_valueFieldAvailComboBox_SelectedIndexChanged);
            // 
            // m_valueFieldAvailTextLabel
            // 
            resources.ApplyResources(this.m_valueFieldAvailTextLabel, "m_valueFieldAvailTextLabel");
            this.m_valueFieldAvailTextLabel.Name = "m_valueFieldAvailTextLabel";
            // 
            // m_bindingBtn
            // 
            resources.ApplyResources(this.m_bindingBtn, "m_bindingBtn");
            this.m_bindingBtn.Name = "m_bindingBtn";
            this.m_bindingBtn.UseVisualStyleBackColor = true;
            this.m_bindingBtn.Click += new System.EventHandler(this.m_bindingBtn_Click);
            // 
            // m_bindingTextBox
            // 
            resources.ApplyResources(this.m_bindingTextBox, "m_bindingTextBox");
            this.m_bindingTextBox.Name = "m_bindingTextBox";
            this.m_bindingTextBox.ReadOnly = true;
            // 
            // m_pbBindingState
            // 
            resources.ApplyResources(this.m_pbBindingState, "m_pbBindingState");
            this.m_pbBindingState.Name = "m_pbBindingState";
            this.m_pbBindingState.TabStop = false;
            // 
            // ParameterValueBindingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_pbBindingState);
            this.Controls.Add(this.m_bindingTextBox);
            this.Controls.Add(this.m_bindingBtn);
            this.Controls.Add(this.m_valueFieldAvailTextLabel);
            this.Controls.Add(this.m_labelFieldAvailComboBox);
            this.Controls.Add(this.m_valueFieldAvailComboBox);
            this.Controls.Add(this.m_labelFieldAvailTextLabel);
            this.Name = "ParameterValueBindingControl";
            ((System.ComponentModel.ISupportInitialize)(this.m_pbBindingState)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox m_labelFieldAvailComboBox;
        private System.Windows.Forms.Label m_labelFieldAvailTextLabel;
        private System.Windows.Forms.ComboBox m_valueFieldAvailComboBox;
        private System.Windows.Forms.Label m_valueFieldAvailTextLabel;
        private System.Windows.Forms.Button m_bindingBtn;
        private System.Windows.Forms.TextBox m_bindingTextBox;
        private System.Windows.Forms.PictureBox m_pbBindingState;
    }
}
