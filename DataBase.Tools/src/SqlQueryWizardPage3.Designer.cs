namespace DataBase.Tools
{
    partial class SqlQueryWizardPage3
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlQueryWizardPage3));
            this._label1 = new System.Windows.Forms.Label();
            this._combo1 = new System.Windows.Forms.ComboBox();
            this._combo2 = new System.Windows.Forms.ComboBox();
            this._combo3 = new System.Windows.Forms.ComboBox();
            this._label2 = new System.Windows.Forms.Label();
            this._label3 = new System.Windows.Forms.Label();
            this._label4 = new System.Windows.Forms.Label();
            this._label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _label1
            // 
            resources.ApplyResources(this._label1, "_label1");
            this._label1.Name = "_label1";
            // 
            // _combo1
            // 
            resources.ApplyResources(this._combo1, "_combo1");
            this._combo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._combo1.FormattingEnabled = true;
            this._combo1.Name = "_combo1";
            this._combo1.SelectedIndexChanged += new System.EventHandler(this._combo1_SelectedIndexChanged);
            // 
            // _combo2
            // 
            this._combo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._combo2.FormattingEnabled = true;
            resources.ApplyResources(this._combo2, "_combo2");
            this._combo2.Name = "_combo2";
            this._combo2.SelectedIndexChanged += new System.EventHandler(this._combo2_SelectedIndexChanged);
            // 
            // _combo3
            // 
            resources.ApplyResources(this._combo3, "_combo3");
            this._combo3.FormattingEnabled = true;
            this._combo3.Name = "_combo3";
            this._combo3.SelectedIndexChanged += new System.EventHandler(this._combo3_SelectedIndexChanged);
            this._combo3.TextChanged += new System.EventHandler(this._combo3_TextChanged);
            // 
            // _label2
            // 
            resources.ApplyResources(this._label2, "_label2");
            this._label2.Name = "_label2";
            // 
            // _label3
            // 
            resources.ApplyResources(this._label3, "_label3");
            this._label3.Name = "_label3";
            // 
            // _label4
            // 
            resources.ApplyResources(this._label4, "_label4");
            this._label4.Name = "_label4";
            // 
            // _label5
            // 
            resources.ApplyResources(this._label5, "_label5");
            this._label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._label5.Name = "_label5";
            // 
            // SqlQueryWizardPage3
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._label5);
            this.Controls.Add(this._label4);
            this.Controls.Add(this._label3);
            this.Controls.Add(this._label2);
            this.Controls.Add(this._combo3);
            this.Controls.Add(this._combo2);
            this.Controls.Add(this._combo1);
            this.Controls.Add(this._label1);
            this.Name = "SqlQueryWizardPage3";
            this.Load += new System.EventHandler(this.SqlQueryWizardPage3_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _label1;
        private System.Windows.Forms.ComboBox _combo1;
        private System.Windows.Forms.ComboBox _combo2;
        private System.Windows.Forms.ComboBox _combo3;
        private System.Windows.Forms.Label _label2;
        private System.Windows.Forms.Label _label3;
        private System.Windows.Forms.Label _label4;
        private System.Windows.Forms.Label _label5;
    }
}
