namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	partial class ParameterBooleanDefValueControl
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
			this.BoolValueComboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// BoolValueComboBox
			// 
			this.BoolValueComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BoolValueComboBox.FormattingEnabled = true;
			this.BoolValueComboBox.Location = new System.Drawing.Point(0, 0);
			this.BoolValueComboBox.Name = "BoolValueComboBox";
			this.BoolValueComboBox.Size = new System.Drawing.Size(272, 21);
			this.BoolValueComboBox.TabIndex = 0;
			// 
			// ParameterBooleanDefValueControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.BoolValueComboBox);
			this.Name = "PаrameterBooleanDefValueControl";
			this.Size = new System.Drawing.Size(272, 28);
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ComboBox BoolValueComboBox;
	}
}
