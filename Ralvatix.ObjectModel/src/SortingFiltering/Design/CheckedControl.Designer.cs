namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class CheckedControl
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
            this._checkedRbtn = new System.Windows.Forms.RadioButton();
            this._uncheckedRbtn = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // _checkedRbtn
            // 
            this._checkedRbtn.AutoSize = true;
            this._checkedRbtn.Location = new System.Drawing.Point(7, 5);
            this._checkedRbtn.Name = "_checkedRbtn";
            this._checkedRbtn.Size = new System.Drawing.Size(85, 17);
            this._checkedRbtn.TabIndex = 0;
            this._checkedRbtn.TabStop = true;
            this._checkedRbtn.Text = "radioButton1";
            this._checkedRbtn.UseVisualStyleBackColor = true;
            this._checkedRbtn.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // _uncheckedRbtn
            // 
            this._uncheckedRbtn.AutoSize = true;
            this._uncheckedRbtn.Location = new System.Drawing.Point(7, 28);
            this._uncheckedRbtn.Name = "_uncheckedRbtn";
            this._uncheckedRbtn.Size = new System.Drawing.Size(85, 17);
            this._uncheckedRbtn.TabIndex = 1;
            this._uncheckedRbtn.TabStop = true;
            this._uncheckedRbtn.Text = "radioButton2";
            this._uncheckedRbtn.UseVisualStyleBackColor = true;
            this._uncheckedRbtn.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
            // 
            // CheckedControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._uncheckedRbtn);
            this.Controls.Add(this._checkedRbtn);
            this.MinimumSize = new System.Drawing.Size(270, 49);
            this.Name = "CheckedControl";
            this.Size = new System.Drawing.Size(270, 51);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton _checkedRbtn;
        private System.Windows.Forms.RadioButton _uncheckedRbtn;
    }
}
