namespace DataBase.Tools
{
    partial class SqlQueryWizardPage4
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlQueryWizardPage4));
            this._label1 = new System.Windows.Forms.Label();
            this._label2 = new System.Windows.Forms.Label();
            this._combo1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // _label1
            // 
            resources.ApplyResources(this._label1, "_label1");
            this._label1.Name = "_label1";
            // 
            // _label2
            // 
            resources.ApplyResources(this._label2, "_label2");
            this._label2.Name = "_label2";
            // 
            // _combo1
            // 
            resources.ApplyResources(this._combo1, "_combo1");
            this._combo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._combo1.FormattingEnabled = true;
            this._combo1.Name = "_combo1";
            this._combo1.SelectedIndexChanged += new System.EventHandler(this._combo1_SelectedIndexChanged);
            // 
            // SqlQueryWizardPage4
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._combo1);
            this.Controls.Add(this._label2);
            this.Controls.Add(this._label1);
            this.Name = "SqlQueryWizardPage4";
            this.Load += new System.EventHandler(this.SqlQueryWizardPage4_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _label1;
        private System.Windows.Forms.Label _label2;
        private System.Windows.Forms.ComboBox _combo1;
    }
}
