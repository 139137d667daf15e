/*
 * A modal Yes/No dialog that lists tags in a ConfirmTagDeletingControl and reports the user's
 * choice through DialogResult. Tags passes straight through to the embedded control, so the caller
 * sets it before showing the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.TDS.Tools.Verification
{
    public class ConfirmTagDeletingForm : Form
    {

        public ConfirmTagDeletingForm()
        {
            InitializeComponent();
        }

        public List<TagToDelete> Tags
        {
            get { return _ctrlTags.Tags; }
            // InitializeComponent starts the embedded control with Tags set to null, so the list
            // stays empty until a caller assigns it.
            set { _ctrlTags.Tags = value; }
        }

        #region UI event handlers

        private void _btnYes_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close lets ShowDialog return Yes to the caller; the No
            // button mirrors this with No.
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        private void _btnNo_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.No;
            this.Close();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            
            base.Dispose(disposing);
        }
        #endregion

        #region Control Generated Code

        private System.ComponentModel.IContainer components;
        private Label _lb;
        private ConfirmTagDeletingControl _ctrlTags;
        private Button _btnYes;
        private Button _btnNo;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmTagDeletingForm));
            this._lb = new System.Windows.Forms.Label();
            this._ctrlTags = new ConfirmTagDeletingControl();
            this._btnYes = new System.Windows.Forms.Button();
            this._btnNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _lb
            // 
            resources.ApplyResources(this._lb, "_lb");
            this._lb.Name = "_lb";
            // 
            // _ctrlTags
            // 
            resources.ApplyResources(this._ctrlTags, "_ctrlTags");
            this._ctrlTags.MinimumSize = new System.Drawing.Size(320, 240);
            this._ctrlTags.Name = "_ctrlTags";
            this._ctrlTags.Tags = null;
            // 
            // _btnYes
            // 
            resources.ApplyResources(this._btnYes, "_btnYes");
            this._btnYes.Name = "_btnYes";
            this._btnYes.UseVisualStyleBackColor = true;
            this._btnYes.Click += new System.EventHandler(this._btnYes_Click);
            // 
            // _btnNo
            // 
            resources.ApplyResources(this._btnNo, "_btnNo");
            this._btnNo.Name = "_btnNo";
            this._btnNo.UseVisualStyleBackColor = true;
            this._btnNo.Click += new System.EventHandler(this._btnNo_Click);
            // 
            // ConfirmTagDeletingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnNo);
            this.Controls.Add(this._btnYes);
            this.Controls.Add(this._ctrlTags);
            this.Controls.Add(this._lb);
            this.MinimizeBox = false;
            this.Name = "ConfirmTagDeletingForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
