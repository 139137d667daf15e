namespace DataBase.Tools.MSSQL
{
   partial class MSSQLConnectionStringControl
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MSSQLConnectionStringControl));
         this._lbServerName = new System.Windows.Forms.Label();
         this._cmbServerName = new System.Windows.Forms.ComboBox();
         this._btnServerNameRefresh = new System.Windows.Forms.Button();
         this._lbLogin = new System.Windows.Forms.Label();
         this._rdbUseWindowsNTLogin = new System.Windows.Forms.RadioButton();
         this._rdbUseUserNameAndPassword = new System.Windows.Forms.RadioButton();
         this._lbUserName = new System.Windows.Forms.Label();
         this._txtUserName = new System.Windows.Forms.TextBox();
         this._lbPassword = new System.Windows.Forms.Label();
         this._txtPassword = new System.Windows.Forms.TextBox();
         this._chkEmptyPassword = new System.Windows.Forms.CheckBox();
         this._lbDataBaseName = new System.Windows.Forms.Label();
         this._cmbDataBaseName = new System.Windows.Forms.ComboBox();
         this._btnDataBaseNameRefresh = new System.Windows.Forms.Button();
         this.cbShowPassword = new System.Windows.Forms.CheckBox();
         this.SuspendLayout();
         // 
         // _lbServerName
         // 
         this._lbServerName.AccessibleDescription = null;
         this._lbServerName.AccessibleName = null;
         resources.ApplyResources(this._lbServerName, "_lbServerName");
         this._lbServerName.Font = null;
         this._lbServerName.Name = "_lbServerName";
         // 
         // _cmbServerName
         // 
         this._cmbServerName.AccessibleDescription = null;
         this._cmbServerName.AccessibleName = null;
         resources.ApplyResources(this._cmbServerName, "_cmbServerName");
         this._cmbServerName.BackgroundImage = null;
         this._cmbServerName.Font = null;
         this._cmbServerName.FormattingEnabled = true;
         this._cmbServerName.Name = "_cmbServerName";
         this._cmbServerName.Sorted = true;
         this._cmbServerName.SelectedIndexChanged += new System.EventHandler(this._cmbServerName_SelectedIndexChanged);
         this._cmbServerName.Leave += new System.EventHandler(this._cmbServerName_Leave);
         this._cmbServerName.DropDown += new System.EventHandler(this._cmbServerName_DropDown);
         // 
         // _btnServerNameRefresh
         // 
         this._btnServerNameRefresh.AccessibleDescription = null;
         this._btnServerNameRefresh.AccessibleName = null;
         resources.ApplyResources(this._btnServerNameRefresh, "_btnServerNameRefresh");
         this._btnServerNameRefresh.BackgroundImage = null;
         this._btnServerNameRefresh.Font = null;
         this._btnServerNameRefresh.Name = "_btnServerNameRefresh";
         this._btnServerNameRefresh.UseVisualStyleBackColor = true;
         this._btnServerNameRefresh.Click += new System.EventHandler(this._btnServerNameRefresh_Click);
         // 
         // _lbLogin
         // 
         this._lbLogin.AccessibleDescription = null;
         this._lbLogin.AccessibleName = null;
         resources.ApplyResources(this._lbLogin, "_lbLogin");
         this._lbLogin.Font = null;
         this._lbLogin.Name = "_lbLogin";
         // 
         // _rdbUseWindowsNTLogin
         // 
         this._rdbUseWindowsNTLogin.AccessibleDescription = null;
         this._rdbUseWindowsNTLogin.AccessibleName = null;
         resources.ApplyResources(this._rdbUseWindowsNTLogin, "_rdbUseWindowsNTLogin");
         this._rdbUseWindowsNTLogin.BackgroundImage = null;
         this._rdbUseWindowsNTLogin.Font = null;
         this._rdbUseWindowsNTLogin.Name = "_rdbUseWindowsNTLogin";
         this._rdbUseWindowsNTLogin.TabStop = true;
         this._rdbUseWindowsNTLogin.UseVisualStyleBackColor = true;
         this._rdbUseWindowsNTLogin.CheckedChanged += new System.EventHandler(this._rdbUseWindowsNTLogin_CheckedChanged);
         // 
         // _rdbUseUserNameAndPassword
         // 
         this._rdbUseUserNameAndPassword.AccessibleDescription = null;
         this._rdbUseUserNameAndPassword.AccessibleName = null;
         resources.ApplyResources(this._rdbUseUserNameAndPassword, "_rdbUseUserNameAndPassword");
         this._rdbUseUserNameAndPassword.BackgroundImage = null;
         this._rdbUseUserNameAndPassword.Font = null;
         this._rdbUseUserNameAndPassword.Name = "_rdbUseUserNameAndPassword";
         this._rdbUseUserNameAndPassword.TabStop = true;
         this._rdbUseUserNameAndPassword.UseVisualStyleBackColor = true;
         this._rdbUseUserNameAndPassword.CheckedChanged += new System.EventHandler(this._rdbUseUserNameAndPassword_CheckedChanged);
         // 
         // _lbUserName
         // 
         this._lbUserName.AccessibleDescription = null;
         this._lbUserName.AccessibleName = null;
         resources.ApplyResources(this._lbUserName, "_lbUserName");
         this._lbUserName.Font = null;
         this._lbUserName.Name = "_lbUserName";
         // 
         // _txtUserName
         // 
         this._txtUserName.AccessibleDescription = null;
         this._txtUserName.AccessibleName = null;
         resources.ApplyResources(this._txtUserName, "_txtUserName");
         this._txtUserName.BackgroundImage = null;
         this._txtUserName.Font = null;
         this._txtUserName.MaximumSize = new System.Drawing.Size(250, 100);
         this._txtUserName.Name = "_txtUserName";
         this._txtUserName.TextChanged += new System.EventHandler(this._txtUserName_TextChanged);
         // 
         // _lbPassword
         // 
         this._lbPassword.AccessibleDescription = null;
         this._lbPassword.AccessibleName = null;
         resources.ApplyResources(this._lbPassword, "_lbPassword");
         this._lbPassword.Font = null;
         this._lbPassword.Name = "_lbPassword";
         // 
         // _txtPassword
         // 
         this._txtPassword.AccessibleDescription = null;
         this._txtPassword.AccessibleName = null;
         resources.ApplyResources(this._txtPassword, "_txtPassword");
         this._txtPassword.BackgroundImage = null;
         this._txtPassword.Font = null;
         this._txtPassword.MaximumSize = new System.Drawing.Size(250, 100);
         this._txtPassword.Name = "_txtPassword";
         this._txtPassword.UseSystemPasswordChar = true;
         this._txtPassword.TextChanged += new System.EventHandler(this._txtPassword_TextChanged);
         // 
         // _chkEmptyPassword
         // 
         this._chkEmptyPassword.AccessibleDescription = null;
         this._chkEmptyPassword.AccessibleName = null;
         resources.ApplyResources(this._chkEmptyPassword, "_chkEmptyPassword");
         this._chkEmptyPassword.BackgroundImage = null;
         this._chkEmptyPassword.Font = null;
         this._chkEmptyPassword.Name = "_chkEmptyPassword";
         this._chkEmptyPassword.UseVisualStyleBackColor = true;
         this._chkEmptyPassword.CheckedChanged += new System.EventHandler(this._chkEmptyPassword_CheckedChanged);
         // 
         // _lbDataBaseName
         // 
         this._lbDataBaseName.AccessibleDescription = null;
         this._lbDataBaseName.AccessibleName = null;
         resources.ApplyResources(this._lbDataBaseName, "_lbDataBaseName");
         this._lbDataBaseName.Font = null;
         this._lbDataBaseName.Name = "_lbDataBaseName";
         // 
         // _cmbDataBaseName
         // 
         this._cmbDataBaseName.AccessibleDescription = null;
         this._cmbDataBaseName.AccessibleName = null;
         resources.ApplyResources(this._cmbDataBaseName, "_cmbDataBaseName");
         this._cmbDataBaseName.BackgroundImage = null;
         this._cmbDataBaseName.Font = null;
         this._cmbDataBaseName.FormattingEnabled = true;
         this._cmbDataBaseName.Name = "_cmbDataBaseName";
         this._cmbDataBaseName.Sorted = true;
         this._cmbDataBaseName.DropDown += new System.EventHandler(this._cmbDataBaseName_DropDown);
         this._cmbDataBaseName.TextChanged += new System.EventHandler(this._cmbDataBaseName_TextChanged);
         // 
         // _btnDataBaseNameRefresh
         // 
         this._btnDataBaseNameRefresh.AccessibleDescription = null;
         this._btnDataBaseNameRefresh.AccessibleName = null;
         resources.ApplyResources(this._btnDataBaseNameRefresh, "_btnDataBaseNameRefresh");
         this._btnDataBaseNameRefresh.BackgroundImage = null;
         this._btnDataBaseNameRefresh.Font = null;
         this._btnDataBaseNameRefresh.Name = "_btnDataBaseNameRefresh";
         this._btnDataBaseNameRefresh.UseVisualStyleBackColor = true;
         this._btnDataBaseNameRefresh.Click += new System.EventHandler(this._btnDataBaseNameRefresh_Click);
         // 
         // cbShowPassword
         // 
         this.cbShowPassword.AccessibleDescription = null;
         this.cbShowPassword.AccessibleName = null;
         resources.ApplyResources(this.cbShowPassword, "cbShowPassword");
         this.cbShowPassword.BackgroundImage = null;
         this.cbShowPassword.Font = null;
         this.cbShowPassword.Name = "cbShowPassword";
         this.cbShowPassword.UseVisualStyleBackColor = true;
         this.cbShowPassword.CheckedChanged += new System.EventHandler(this.cbShowPassword_CheckedChanged);
         // 
         // MSSQLConnectionStringControl
         // 
         this.AccessibleDescription = null;
         this.AccessibleName = null;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackgroundImage = null;
         this.Controls.Add(this.cbShowPassword);
         this.Controls.Add(this._cmbDataBaseName);
         this.Controls.Add(this._lbDataBaseName);
         this.Controls.Add(this._chkEmptyPassword);
         this.Controls.Add(this._txtPassword);
         this.Controls.Add(this._lbPassword);
         this.Controls.Add(this._txtUserName);
         this.Controls.Add(this._lbUserName);
         this.Controls.Add(this._rdbUseUserNameAndPassword);
         this.Controls.Add(this._rdbUseWindowsNTLogin);
         this.Controls.Add(this._lbLogin);
         this.Controls.Add(this._btnDataBaseNameRefresh);
         this.Controls.Add(this._btnServerNameRefresh);
         this.Controls.Add(this._cmbServerName);
         this.Controls.Add(this._lbServerName);
         this.Font = null;
         this.MinimumSize = new System.Drawing.Size(346, 250);
         this.Name = "MSSQLConnectionStringControl";
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.Label _lbServerName;
      private System.Windows.Forms.ComboBox _cmbServerName;
      private System.Windows.Forms.Button _btnServerNameRefresh;
      private System.Windows.Forms.Label _lbLogin;
      private System.Windows.Forms.RadioButton _rdbUseWindowsNTLogin;
      private System.Windows.Forms.RadioButton _rdbUseUserNameAndPassword;
      private System.Windows.Forms.Label _lbUserName;
      private System.Windows.Forms.TextBox _txtUserName;
      private System.Windows.Forms.Label _lbPassword;
      private System.Windows.Forms.TextBox _txtPassword;
      private System.Windows.Forms.CheckBox _chkEmptyPassword;
      private System.Windows.Forms.Label _lbDataBaseName;
      private System.Windows.Forms.ComboBox _cmbDataBaseName;
      private System.Windows.Forms.Button _btnDataBaseNameRefresh;
      private System.Windows.Forms.CheckBox cbShowPassword;



   }
}
