namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    partial class EditSortFilterSettingsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditSortFilterSettingsForm));
            this.label1 = new System.Windows.Forms.Label();
            this._tbxName = new System.Windows.Forms.TextBox();
            this._chbxVisibility = new System.Windows.Forms.CheckBox();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOk = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbxName
            // 
            resources.ApplyResources(this._tbxName, "_tbxName");
            this._tbxName.Name = "_tbxName";
            this._tbxName.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // _chbxVisibility
            // 
            resources.ApplyResources(this._chbxVisibility, "_chbxVisibility");
            this._chbxVisibility.Name = "_chbxVisibility";
            this._chbxVisibility.UseVisualStyleBackColor = true;
            this._chbxVisibility.CheckedChanged += new System.EventHandler(this.OnVisibilityChanged);
            // 
            // _btnCancel
            // 
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOk
            // 
            resources.ApplyResources(this._btnOk, "_btnOk");
            this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOk.Name = "_btnOk";
            this._btnOk.UseVisualStyleBackColor = true;
            this._btnOk.Click += new System.EventHandler(this.OnSaveClick);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // EditSortFilterSettingsForm
            // 
            this.AcceptButton = this._btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._chbxVisibility);
            this.Controls.Add(this._tbxName);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditSortFilterSettingsForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _tbxName;
        private System.Windows.Forms.CheckBox _chbxVisibility;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.ErrorProvider _errorProvider;

        private readonly Ralvatix.Tools.SortFilterSelect.SortFilterSettings _settings;
        private readonly System.Collections.Generic.List<string> _projectNames = new System.Collections.Generic.List<string>();
        private readonly System.Collections.Generic.List<string> _globalNames = new System.Collections.Generic.List<string>();
    }
}
