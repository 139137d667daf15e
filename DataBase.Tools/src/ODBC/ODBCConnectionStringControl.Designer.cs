namespace DataBase.Tools.ODBC
{
    partial class ODBCConnectionStringControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ODBCConnectionStringControl));
            this._lbConnectionString = new System.Windows.Forms.Label();
            this._txtConnectionString = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _lbConnectionString
            // 
            resources.ApplyResources(this._lbConnectionString, "_lbConnectionString");
            this._lbConnectionString.Name = "_lbConnectionString";
            // 
            // _txtConnectionString
            // 
            resources.ApplyResources(this._txtConnectionString, "_txtConnectionString");
            this._txtConnectionString.Name = "_txtConnectionString";
            this._txtConnectionString.Leave += new System.EventHandler(this._txtConnectionString_Leave);
            // 
            // ODBCConnectionStringControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._txtConnectionString);
            this.Controls.Add(this._lbConnectionString);
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "ODBCConnectionStringControl";
            this.Load += new System.EventHandler(this.ODBCConnectionStringControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label _lbConnectionString;
        private System.Windows.Forms.TextBox _txtConnectionString;
    }
}
