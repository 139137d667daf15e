namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class ActionEnabledCheckedControl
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
            this._enableCheck = new System.Windows.Forms.CheckBox();
            this._validRbtn = new System.Windows.Forms.RadioButton();
            this._invalidRbtn = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // _enableCheck
            // 
            this._enableCheck.AutoSize = true;
            this._enableCheck.Location = new System.Drawing.Point(3, 3);
            this._enableCheck.Name = "_enableCheck";
            this._enableCheck.Size = new System.Drawing.Size(80, 17);
            this._enableCheck.TabIndex = 0;
            this._enableCheck.Text = "checkBox1";
            this._enableCheck.UseVisualStyleBackColor = true;
            this._enableCheck.CheckedChanged += new System.EventHandler(this.CheckBox_CheckedChanged);
            // 
            // _validRbtn
            // 
            this._validRbtn.AutoSize = true;
            this._validRbtn.Location = new System.Drawing.Point(21, 26);
            this._validRbtn.Name = "_validRbtn";
            this._validRbtn.Size = new System.Drawing.Size(85, 17);
            this._validRbtn.TabIndex = 1;
            this._validRbtn.TabStop = true;
            this._validRbtn.Text = "radioButton1";
            this._validRbtn.UseVisualStyleBackColor = true;
            // 
            // _invalidRbtn
            // 
            this._invalidRbtn.AutoSize = true;
            this._invalidRbtn.Location = new System.Drawing.Point(21, 49);
            this._invalidRbtn.Name = "_invalidRbtn";
            this._invalidRbtn.Size = new System.Drawing.Size(85, 17);
            this._invalidRbtn.TabIndex = 2;
            this._invalidRbtn.TabStop = true;
            this._invalidRbtn.Text = "radioButton2";
            this._invalidRbtn.UseVisualStyleBackColor = true;
            // 
            // ActionEnabledCheckedControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this._invalidRbtn);
            this.Controls.Add(this._validRbtn);
            this.Controls.Add(this._enableCheck);
            this.Name = "ActionEnabledCheckedControl";
            this.Size = new System.Drawing.Size(100, 70);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckBox _enableCheck;
        private System.Windows.Forms.RadioButton _validRbtn;
        private System.Windows.Forms.RadioButton _invalidRbtn;
    }
}
