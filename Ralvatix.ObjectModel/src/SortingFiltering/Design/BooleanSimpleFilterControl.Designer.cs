namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class BooleanSimpleFilterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BooleanSimpleFilterControl));
            this.BoolGroupBox = new System.Windows.Forms.GroupBox();
            this.FalseRadioButton = new System.Windows.Forms.RadioButton();
            this.TrueRadioButton = new System.Windows.Forms.RadioButton();
            this.BoolGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // BoolGroupBox
            // 
            this.BoolGroupBox.AccessibleDescription = null;
            this.BoolGroupBox.AccessibleName = null;
            resources.ApplyResources(this.BoolGroupBox, "BoolGroupBox");
            this.BoolGroupBox.BackgroundImage = null;
            this.BoolGroupBox.Controls.Add(this.FalseRadioButton);
            this.BoolGroupBox.Controls.Add(this.TrueRadioButton);
            this.BoolGroupBox.Font = null;
            this.BoolGroupBox.Name = "BoolGroupBox";
            this.BoolGroupBox.TabStop = false;
            // 
            // FalseRadioButton
            // 
            this.FalseRadioButton.AccessibleDescription = null;
            this.FalseRadioButton.AccessibleName = null;
            resources.ApplyResources(this.FalseRadioButton, "FalseRadioButton");
            this.FalseRadioButton.BackgroundImage = null;
            this.FalseRadioButton.Font = null;
            this.FalseRadioButton.Name = "FalseRadioButton";
            this.FalseRadioButton.UseVisualStyleBackColor = true;
            // 
            // TrueRadioButton
            // 
            this.TrueRadioButton.AccessibleDescription = null;
            this.TrueRadioButton.AccessibleName = null;
            resources.ApplyResources(this.TrueRadioButton, "TrueRadioButton");
            this.TrueRadioButton.BackgroundImage = null;
            this.TrueRadioButton.Checked = true;
            this.TrueRadioButton.Font = null;
            this.TrueRadioButton.Name = "TrueRadioButton";
            this.TrueRadioButton.TabStop = true;
            this.TrueRadioButton.UseVisualStyleBackColor = true;
            this.TrueRadioButton.CheckedChanged += new System.EventHandler(this.TrueRadioButton_CheckedChanged);
            // 
            // BooleanSimpleFilterControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.BoolGroupBox);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(270, 120);
            this.Name = "BooleanSimpleFilterControl";
            this.BoolGroupBox.ResumeLayout(false);
            this.BoolGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox BoolGroupBox;
        private System.Windows.Forms.RadioButton FalseRadioButton;
        private System.Windows.Forms.RadioButton TrueRadioButton;
    }
}
