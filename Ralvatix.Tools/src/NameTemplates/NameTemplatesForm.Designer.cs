namespace Ralvatix.Tools.NameTemplates
{
    partial class NameTemplatesForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NameTemplatesForm));
            this._panel = new System.Windows.Forms.Panel();
            this.nameTemplateControl1 = new NameTemplateControl();
            this._pnlControls = new System.Windows.Forms.Panel();
            this._helpBtn = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._panel.SuspendLayout();
            this._pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panel
            // 
            this._panel.AccessibleDescription = null;
            this._panel.AccessibleName = null;
            resources.ApplyResources(this._panel, "_panel");
            this._panel.BackgroundImage = null;
            this._panel.Controls.Add(this.nameTemplateControl1);
            this._panel.Font = null;
            this._panel.Name = "_panel";
            // 
            // nameTemplateControl1
            // 
            this.nameTemplateControl1.AccessibleDescription = null;
            this.nameTemplateControl1.AccessibleName = null;
            resources.ApplyResources(this.nameTemplateControl1, "nameTemplateControl1");
            this.nameTemplateControl1.BackgroundImage = null;
            this.nameTemplateControl1.Font = null;
            this.nameTemplateControl1.Name = "nameTemplateControl1";
            // 
            // _pnlControls
            // 
            this._pnlControls.AccessibleDescription = null;
            this._pnlControls.AccessibleName = null;
            resources.ApplyResources(this._pnlControls, "_pnlControls");
            this._pnlControls.BackgroundImage = null;
            this._pnlControls.Controls.Add(this._helpBtn);
            this._pnlControls.Controls.Add(this._btnOk);
            this._pnlControls.Controls.Add(this._btnCancel);
            this._pnlControls.Font = null;
            this._pnlControls.Name = "_pnlControls";
            // 
            // _helpBtn
            // 
            this._helpBtn.AccessibleDescription = null;
            this._helpBtn.AccessibleName = null;
            resources.ApplyResources(this._helpBtn, "_helpBtn");
            this._helpBtn.BackgroundImage = null;
            this._helpBtn.Font = null;
            this._helpBtn.Name = "_helpBtn";
            this._helpBtn.UseVisualStyleBackColor = true;
            this._helpBtn.Click += new System.EventHandler(this._helpBtn_Click);
            // 
            // _btnOk
            // 
            this._btnOk.AccessibleDescription = null;
            this._btnOk.AccessibleName = null;
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.BackgroundImage = null;
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Font = null;
            this._btnOk.Name = "_btnOk";
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.AccessibleDescription = null;
            this._btnCancel.AccessibleName = null;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.BackgroundImage = null;
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Font = null;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // NameTemplatesForm
            // 
            this.AcceptButton = this._btnOk;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._pnlControls);
            this.Controls.Add(this._panel);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "NameTemplatesForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.NameTemplatesForm_Load);
            this._panel.ResumeLayout(false);
            this._pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel _panel;
        private System.Windows.Forms.Panel _pnlControls;
        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.Button _btnCancel;
        private NameTemplateControl nameTemplateControl1;
        private System.Windows.Forms.Button _helpBtn;
    }
}
