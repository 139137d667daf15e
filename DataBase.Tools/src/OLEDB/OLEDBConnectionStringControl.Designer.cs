namespace DataBase.Tools.OLEDB
{
    partial class OLEDBConnectionStringControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OLEDBConnectionStringControl));
            this._lbConnectionString = new System.Windows.Forms.Label();
            this._txtConnectionString = new System.Windows.Forms.TextBox();
            this.m_controlPanel = new System.Windows.Forms.Panel();
            this.m_btnConfigOLEDBConnectionString = new System.Windows.Forms.Button();
            this.m_controlPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lbConnectionString
            // 
            this._lbConnectionString.AccessibleDescription = null;
            this._lbConnectionString.AccessibleName = null;
            resources.ApplyResources(this._lbConnectionString, "_lbConnectionString");
            this._lbConnectionString.Font = null;
            this._lbConnectionString.Name = "_lbConnectionString";
            // 
            // _txtConnectionString
            // 
            this._txtConnectionString.AccessibleDescription = null;
            this._txtConnectionString.AccessibleName = null;
            resources.ApplyResources(this._txtConnectionString, "_txtConnectionString");
            this._txtConnectionString.BackgroundImage = null;
            this._txtConnectionString.Font = null;
            this._txtConnectionString.Name = "_txtConnectionString";
            this._txtConnectionString.Leave += new System.EventHandler(this._txtConnectionString_Leave);
            // 
            // m_controlPanel
            // 
            this.m_controlPanel.AccessibleDescription = null;
            this.m_controlPanel.AccessibleName = null;
            resources.ApplyResources(this.m_controlPanel, "m_controlPanel");
            this.m_controlPanel.BackgroundImage = null;
            this.m_controlPanel.Controls.Add(this.m_btnConfigOLEDBConnectionString);
            this.m_controlPanel.Font = null;
            this.m_controlPanel.Name = "m_controlPanel";
            // 
            // m_btnConfigOLEDBConnectionString
            // 
            this.m_btnConfigOLEDBConnectionString.AccessibleDescription = null;
            this.m_btnConfigOLEDBConnectionString.AccessibleName = null;
            resources.ApplyResources(this.m_btnConfigOLEDBConnectionString, "m_btnConfigOLEDBConnectionString");
            this.m_btnConfigOLEDBConnectionString.BackgroundImage = null;
            this.m_btnConfigOLEDBConnectionString.Font = null;
            this.m_btnConfigOLEDBConnectionString.Name = "m_btnConfigOLEDBConnectionString";
            this.m_btnConfigOLEDBConnectionString.UseVisualStyleBackColor = true;
            this.m_btnConfigOLEDBConnectionString.Click += new System.EventHandler(this.m_btnConfigOLEDBConnectionString_Click);
            // 
            // OLEDBConnectionStringControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._txtConnectionString);
            this.Controls.Add(this._lbConnectionString);
            this.Controls.Add(this.m_controlPanel);
            this.Font = null;
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "OLEDBConnectionStringControl";
            this.Load += new System.EventHandler(this.OLEDBConnectionStringControl_Load);
            this.m_controlPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _lbConnectionString;
        private System.Windows.Forms.TextBox _txtConnectionString;
        private System.Windows.Forms.Panel m_controlPanel;
        private System.Windows.Forms.Button m_btnConfigOLEDBConnectionString;
    }
}
