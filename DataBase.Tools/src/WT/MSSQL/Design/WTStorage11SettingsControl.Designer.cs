namespace DataBase.Tools.WT.MSSQL.Design
{
    partial class WTStorage11SettingsControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WTStorage11SettingsControl));
            this.twoDataBaseRadioButton = new System.Windows.Forms.RadioButton();
            this.oneDataBaseGroupBox = new System.Windows.Forms.GroupBox();
            this.keepingDepthComboBox = new System.Windows.Forms.ComboBox();
            this.keepingDepthLabel = new System.Windows.Forms.Label();
            this.oneDataBaseRadioButton = new System.Windows.Forms.RadioButton();
            this.twoDataBaseGroupBox = new System.Windows.Forms.GroupBox();
            this.keepingDepthADBComboBox = new System.Windows.Forms.ComboBox();
            this.keepingDepthODBComboBox = new System.Windows.Forms.ComboBox();
            this.keepingDepthADBLabel = new System.Windows.Forms.Label();
            this.keepingDepthODBLabel = new System.Windows.Forms.Label();
            this.oneDataBaseGroupBox.SuspendLayout();
            this.twoDataBaseGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // twoDataBaseRadioButton
            // 
            this.twoDataBaseRadioButton.AccessibleDescription = null;
            this.twoDataBaseRadioButton.AccessibleName = null;
            resources.ApplyResources(this.twoDataBaseRadioButton, "twoDataBaseRadioButton");
            this.twoDataBaseRadioButton.BackgroundImage = null;
            this.twoDataBaseRadioButton.Font = null;
            this.twoDataBaseRadioButton.Name = "twoDataBaseRadioButton";
            this.twoDataBaseRadioButton.UseVisualStyleBackColor = true;
            this.twoDataBaseRadioButton.CheckedChanged += new System.EventHandler(this.twoDataBaseRadioButton_CheckedChanged);
            // 
            // oneDataBaseGroupBox
            // 
            this.oneDataBaseGroupBox.AccessibleDescription = null;
            this.oneDataBaseGroupBox.AccessibleName = null;
            resources.ApplyResources(this.oneDataBaseGroupBox, "oneDataBaseGroupBox");
            this.oneDataBaseGroupBox.BackgroundImage = null;
            this.oneDataBaseGroupBox.Controls.Add(this.keepingDepthComboBox);
            this.oneDataBaseGroupBox.Controls.Add(this.keepingDepthLabel);
            this.oneDataBaseGroupBox.Font = null;
            this.oneDataBaseGroupBox.Name = "oneDataBaseGroupBox";
            this.oneDataBaseGroupBox.TabStop = false;
            // 
            // keepingDepthComboBox
            // 
            this.keepingDepthComboBox.AccessibleDescription = null;
            this.keepingDepthComboBox.AccessibleName = null;
            resources.ApplyResources(this.keepingDepthComboBox, "keepingDepthComboBox");
            this.keepingDepthComboBox.BackgroundImage = null;
            this.keepingDepthComboBox.DisplayMember = "4";
            this.keepingDepthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.keepingDepthComboBox.Font = null;
            this.keepingDepthComboBox.FormattingEnabled = true;
            this.keepingDepthComboBox.Name = "keepingDepthComboBox";
            this.keepingDepthComboBox.SelectedIndexChanged += new System.EventHandler(this.keepingDepthComboBox_SelectedIndexChanged);
            // 
            // keepingDepthLabel
            // 
            this.keepingDepthLabel.AccessibleDescription = null;
            this.keepingDepthLabel.AccessibleName = null;
            resources.ApplyResources(this.keepingDepthLabel, "keepingDepthLabel");
            this.keepingDepthLabel.Font = null;
            this.keepingDepthLabel.Name = "keepingDepthLabel";
            // 
            // oneDataBaseRadioButton
            // 
            this.oneDataBaseRadioButton.AccessibleDescription = null;
            this.oneDataBaseRadioButton.AccessibleName = null;
            resources.ApplyResources(this.oneDataBaseRadioButton, "oneDataBaseRadioButton");
            this.oneDataBaseRadioButton.BackgroundImage = null;
            this.oneDataBaseRadioButton.Checked = true;
            this.oneDataBaseRadioButton.Font = null;
            this.oneDataBaseRadioButton.Name = "oneDataBaseRadioButton";
            this.oneDataBaseRadioButton.TabStop = true;
            this.oneDataBaseRadioButton.UseVisualStyleBackColor = true;
            this.oneDataBaseRadioButton.CheckedChanged += new System.EventHandler(this.oneDataBaseRadioButton_CheckedChanged);
            // 
            // twoDataBaseGroupBox
            // 
            this.twoDataBaseGroupBox.AccessibleDescription = null;
            this.twoDataBaseGroupBox.AccessibleName = null;
            resources.ApplyResources(this.twoDataBaseGroupBox, "twoDataBaseGroupBox");
            this.twoDataBaseGroupBox.BackgroundImage = null;
            this.twoDataBaseGroupBox.Controls.Add(this.keepingDepthADBComboBox);
            this.twoDataBaseGroupBox.Controls.Add(this.keepingDepthODBComboBox);
            this.twoDataBaseGroupBox.Controls.Add(this.keepingDepthADBLabel);
            this.twoDataBaseGroupBox.Controls.Add(this.keepingDepthODBLabel);
            this.twoDataBaseGroupBox.Font = null;
            this.twoDataBaseGroupBox.Name = "twoDataBaseGroupBox";
            this.twoDataBaseGroupBox.TabStop = false;
            // 
            // keepingDepthADBComboBox
            // 
            this.keepingDepthADBComboBox.AccessibleDescription = null;
            this.keepingDepthADBComboBox.AccessibleName = null;
            resources.ApplyResources(this.keepingDepthADBComboBox, "keepingDepthADBComboBox");
            this.keepingDepthADBComboBox.BackgroundImage = null;
            this.keepingDepthADBComboBox.DisplayMember = "4";
            this.keepingDepthADBComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.keepingDepthADBComboBox.Font = null;
            this.keepingDepthADBComboBox.FormattingEnabled = true;
            this.keepingDepthADBComboBox.Name = "keepingDepthADBComboBox";
            this.keepingDepthADBComboBox.SelectedIndexChanged += new System.EventHandler(this.keepingDepthComboBox_SelectedIndexChanged);
            // 
            // keepingDepthODBComboBox
            // 
            this.keepingDepthODBComboBox.AccessibleDescription = null;
            this.keepingDepthODBComboBox.AccessibleName = null;
            resources.ApplyResources(this.keepingDepthODBComboBox, "keepingDepthODBComboBox");
            this.keepingDepthODBComboBox.BackgroundImage = null;
            this.keepingDepthODBComboBox.DisplayMember = "4";
            this.keepingDepthODBComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.keepingDepthODBComboBox.Font = null;
            this.keepingDepthODBComboBox.FormattingEnabled = true;
            this.keepingDepthODBComboBox.Name = "keepingDepthODBComboBox";
            this.keepingDepthODBComboBox.SelectedIndexChanged += new System.EventHandler(this.keepingDepthComboBox_SelectedIndexChanged);
            // 
            // keepingDepthADBLabel
            // 
            this.keepingDepthADBLabel.AccessibleDescription = null;
            this.keepingDepthADBLabel.AccessibleName = null;
            resources.ApplyResources(this.keepingDepthADBLabel, "keepingDepthADBLabel");
            this.keepingDepthADBLabel.AutoEllipsis = true;
            this.keepingDepthADBLabel.Font = null;
            this.keepingDepthADBLabel.Name = "keepingDepthADBLabel";
            // 
            // keepingDepthODBLabel
            // 
            this.keepingDepthODBLabel.AccessibleDescription = null;
            this.keepingDepthODBLabel.AccessibleName = null;
            resources.ApplyResources(this.keepingDepthODBLabel, "keepingDepthODBLabel");
            this.keepingDepthODBLabel.AutoEllipsis = true;
            this.keepingDepthODBLabel.Font = null;
            this.keepingDepthODBLabel.Name = "keepingDepthODBLabel";
            // 
            // WTStorage11SettingsControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.twoDataBaseRadioButton);
            this.Controls.Add(this.oneDataBaseRadioButton);
            this.Controls.Add(this.oneDataBaseGroupBox);
            this.Controls.Add(this.twoDataBaseGroupBox);
            this.Font = null;
            this.Name = "WTStorage11SettingsControl";
            this.oneDataBaseGroupBox.ResumeLayout(false);
            this.oneDataBaseGroupBox.PerformLayout();
            this.twoDataBaseGroupBox.ResumeLayout(false);
            this.twoDataBaseGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton twoDataBaseRadioButton;
        private System.Windows.Forms.GroupBox oneDataBaseGroupBox;
        private System.Windows.Forms.ComboBox keepingDepthComboBox;
        private System.Windows.Forms.RadioButton oneDataBaseRadioButton;
        private System.Windows.Forms.Label keepingDepthLabel;
        private System.Windows.Forms.GroupBox twoDataBaseGroupBox;
        private System.Windows.Forms.ComboBox keepingDepthADBComboBox;
        private System.Windows.Forms.ComboBox keepingDepthODBComboBox;
        private System.Windows.Forms.Label keepingDepthADBLabel;
        private System.Windows.Forms.Label keepingDepthODBLabel;
    }
}
