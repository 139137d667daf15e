namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    partial class PostgreSQLConnectionStringDialog
    {
        private System.ComponentModel.IContainer components = null;
        private PostgreSQLDataBaseConnectionEditorControl m_dataBaseConnectionEditorControl;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_btnHelp;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostgreSQLConnectionStringDialog));
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_dataBaseConnectionEditorControl = new PostgreSQLDataBaseConnectionEditorControl();
            this.m_btnHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_dataBaseConnectionEditorControl
            // 
            this.m_dataBaseConnectionEditorControl.ComputerName = "";
            this.m_dataBaseConnectionEditorControl.ConnectionString = "Application Name=\"DataRate\r\n\";Port=5432;Integrated Security=True;Host=;Database=;Username=;Password=";
            this.m_dataBaseConnectionEditorControl.DataBaseName = "";
            this.m_dataBaseConnectionEditorControl.IsDirty = true;
            this.m_dataBaseConnectionEditorControl.IsUseWindowsAuth = true;
            resources.ApplyResources(this.m_dataBaseConnectionEditorControl, "m_dataBaseConnectionEditorControl");
            this.m_dataBaseConnectionEditorControl.Name = "m_dataBaseConnectionEditorControl";
            this.m_dataBaseConnectionEditorControl.Port = 5432;
            this.m_dataBaseConnectionEditorControl.UserName = "";
            this.m_dataBaseConnectionEditorControl.UserPassword = "";
            // 
            // m_btnHelp
            // 
            resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
            this.m_btnHelp.CausesValidation = false;
            this.m_btnHelp.Name = "m_btnHelp";
            this.m_btnHelp.UseVisualStyleBackColor = true;
            this.m_btnHelp.Click += new System.EventHandler(this.m_btnHelp_Click);
            // 
            // PostgreSQLConnectionStringDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_dataBaseConnectionEditorControl);
            this.MinimizeBox = false;
            this.Name = "PostgreSQLConnectionStringDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
