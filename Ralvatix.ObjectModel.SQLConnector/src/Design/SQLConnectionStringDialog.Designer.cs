namespace Ralvatix.ObjectModel.SQLConnector.Design
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralvatix.Tools.DataBaseTools.MSSQLServer.Design;

    /// <summary>
    /// Summary description for SQLConnectionStringDialog.
    /// </summary>
    public class SQLConnectionStringDialog : System.Windows.Forms.Form
    {
        #region Поля
        private System.ComponentModel.IContainer components;
        private DataBaseConnectionEditorControl m_dataBaseConnectionEditorControl;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        #endregion
        //---------------------------------------------------------------------------------------------------------------
        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        public SQLConnectionStringDialog(string connectionString)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_dataBaseConnectionEditorControl.ConnectionString = connectionString;
        }
        #endregion
        //---------------------------------------------------------------------------------------------------------------
        #region Свойства
        /// <summary>
        /// Строка соединения
        /// </summary>
        public string ConnectionString 
        {
            get { return m_dataBaseConnectionEditorControl.ConnectionString; }
        }
        #endregion
        //---------------------------------------------------------------------------------------------------------------
        #region Private методы
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SQLConnectionStringDialog));
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_dataBaseConnectionEditorControl = new DataBaseConnectionEditorControl();
            this.SuspendLayout();
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AccessibleDescription = null;
            this.m_cancelButton.AccessibleName = null;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.BackgroundImage = null;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Font = null;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Font = null;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_dataBaseConnectionEditorControl
            // 
            this.m_dataBaseConnectionEditorControl.AccessibleDescription = null;
            this.m_dataBaseConnectionEditorControl.AccessibleName = null;
            resources.ApplyResources(this.m_dataBaseConnectionEditorControl, "m_dataBaseConnectionEditorControl");
            this.m_dataBaseConnectionEditorControl.BackgroundImage = null;
            this.m_dataBaseConnectionEditorControl.ComputerName = "";
            this.m_dataBaseConnectionEditorControl.ConnectionString = "Data Source=;Initial Catalog=;Integrated Security=True;User ID=;Password=";
            this.m_dataBaseConnectionEditorControl.DataBaseName = "";
            this.m_dataBaseConnectionEditorControl.Font = null;
            this.m_dataBaseConnectionEditorControl.IsDirty = false;
            this.m_dataBaseConnectionEditorControl.IsUseWindowsAuth = true;
            this.m_dataBaseConnectionEditorControl.Name = "m_dataBaseConnectionEditorControl";
            this.m_dataBaseConnectionEditorControl.UserName = "";
            this.m_dataBaseConnectionEditorControl.UserPassword = "";
            // 
            // SQLConnectionStringDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_dataBaseConnectionEditorControl);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "SQLConnectionStringDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
        }
	    #endregion
        #endregion
        //---------------------------------------------------------------------------------------------------------------
    }
}
