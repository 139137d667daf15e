/*
 * Wraps an embedded PostgreSQL settings control in a dialog and passes its connection string,
 * description and superuser login pair back to the caller. The constructor loads the caller's
 * connection string after InitializeComponent has applied the designer defaults, so the caller's
 * values replace them. OK closes the dialog only when the control's validation returns no message,
 * and the help button opens a fixed help topic.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    /// <summary/>
    public class PostgreSQLCreateDataBaseDialog : Form
    {
        #region Public constructors

        /// <summary/>
        public PostgreSQLCreateDataBaseDialog(string connectionString)
        {
            InitializeComponent();

            m_dataBaseConnectionEditorControl.ConnectionString = connectionString;
        }

        #endregion

        #region Public properties

        /// <summary/>
        public string ConnectionString
        {
            get { return m_dataBaseConnectionEditorControl.ConnectionString; }
        }

        /// <summary/>
        public String Description
        {
            get { return m_dataBaseConnectionEditorControl.Description; }
        }

        /// <summary/>
        public KeyValuePair<string, string> SuperUserLoginPsw
        {
            get
            {
                return m_dataBaseConnectionEditorControl.SuperUserLoginPsw;
            }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// The dialog result is set here rather than on the button, so failed validation keeps the
        /// dialog open. Any non-empty message counts as failure and is shown after the
        /// SettingsNotCorrect prefix.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            string message;
            m_dataBaseConnectionEditorControl.Validate(out message);
            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(Strings.SettingsNotCorrect + message);
                return;
            }

            DialogResult = DialogResult.OK;
        }

        private void m_btnHelp_Click(object sender, EventArgs e)
        {
            // The help button does not cause validation, so help opens even while the fields are
            // invalid.
            Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic(this, HelpTopic);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostgreSQLCreateDataBaseDialog));
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_dataBaseConnectionEditorControl = new Ralvatix.Tools.DataBaseTools.PostgreSQL.Design.PostgreSQLDataBaseCreateStorageControl();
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
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
            // 
            // m_dataBaseConnectionEditorControl
            // 
            resources.ApplyResources(this.m_dataBaseConnectionEditorControl, "m_dataBaseConnectionEditorControl");
            this.m_dataBaseConnectionEditorControl.ComputerName = "localhost";
            this.m_dataBaseConnectionEditorControl.ConnectionString = "Application Name=\"DataRate\r\n\";Port=5432;Integrated Security=True;Host=localhost;" +
    "Database=;Username=;Password=";
            this.m_dataBaseConnectionEditorControl.DataBaseName = "";
            this.m_dataBaseConnectionEditorControl.Description = "";
            this.m_dataBaseConnectionEditorControl.IsDirty = true;
            this.m_dataBaseConnectionEditorControl.IsUseWindowsAuth = true;
            this.m_dataBaseConnectionEditorControl.Name = "m_dataBaseConnectionEditorControl";
            this.m_dataBaseConnectionEditorControl.Port = 5432;
            this.m_dataBaseConnectionEditorControl.StorageUserName = "";
            this.m_dataBaseConnectionEditorControl.StorageUserPassword = "";
            this.m_dataBaseConnectionEditorControl.SuperUserName = "";
            this.m_dataBaseConnectionEditorControl.SuperUserPassword = "";
            // 
            // m_btnHelp
            // 
            resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
            this.m_btnHelp.CausesValidation = false;
            this.m_btnHelp.Name = "m_btnHelp";
            this.m_btnHelp.UseVisualStyleBackColor = true;
            this.m_btnHelp.Click += new System.EventHandler(this.m_btnHelp_Click);
            // 
            // PostgreSQLCreateDataBaseDialog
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
            this.Name = "PostgreSQLCreateDataBaseDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);

        }

        #endregion

        #region Private members

        private const string HelpTopic = "StorageConnectionsSettings";
        private System.ComponentModel.IContainer components;
        private PostgreSQLDataBaseCreateStorageControl m_dataBaseConnectionEditorControl;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private Button m_btnHelp;
        #endregion
    }
}
