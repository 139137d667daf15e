namespace DataBase.Tools.Oracle
{
    partial class OracleConnectionStringControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OracleConnectionStringControl));
            this.bdNameLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.authenticationGroupBox = new System.Windows.Forms.GroupBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.loginTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.loginLabel = new System.Windows.Forms.Label();
            this.oracleAuthenticationRadioButton = new System.Windows.Forms.RadioButton();
            this.windowsAuthenticationRadioButton = new System.Windows.Forms.RadioButton();
            this.additionalOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.useUnicodeCheckBox = new System.Windows.Forms.CheckBox();
            this.securityCheckBox = new System.Windows.Forms.CheckBox();
            this.serverComboBox = new System.Windows.Forms.ComboBox();
            this.optionsNameComboBox = new System.Windows.Forms.ComboBox();
            this.refreshButton = new System.Windows.Forms.Button();
            this.authenticationGroupBox.SuspendLayout();
            this.additionalOptionsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // bdNameLabel
            // 
            this.bdNameLabel.AccessibleDescription = null;
            this.bdNameLabel.AccessibleName = null;
            resources.ApplyResources(this.bdNameLabel, "bdNameLabel");
            this.bdNameLabel.Font = null;
            this.bdNameLabel.Name = "bdNameLabel";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // authenticationGroupBox
            // 
            this.authenticationGroupBox.AccessibleDescription = null;
            this.authenticationGroupBox.AccessibleName = null;
            resources.ApplyResources(this.authenticationGroupBox, "authenticationGroupBox");
            this.authenticationGroupBox.BackgroundImage = null;
            this.authenticationGroupBox.Controls.Add(this.passwordTextBox);
            this.authenticationGroupBox.Controls.Add(this.loginTextBox);
            this.authenticationGroupBox.Controls.Add(this.passwordLabel);
            this.authenticationGroupBox.Controls.Add(this.loginLabel);
            this.authenticationGroupBox.Controls.Add(this.oracleAuthenticationRadioButton);
            this.authenticationGroupBox.Controls.Add(this.windowsAuthenticationRadioButton);
            this.authenticationGroupBox.Font = null;
            this.authenticationGroupBox.Name = "authenticationGroupBox";
            this.authenticationGroupBox.TabStop = false;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.AccessibleDescription = null;
            this.passwordTextBox.AccessibleName = null;
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.BackgroundImage = null;
            this.passwordTextBox.Font = null;
            this.passwordTextBox.MinimumSize = new System.Drawing.Size(95, 20);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
            // 
            // loginTextBox
            // 
            this.loginTextBox.AccessibleDescription = null;
            this.loginTextBox.AccessibleName = null;
            resources.ApplyResources(this.loginTextBox, "loginTextBox");
            this.loginTextBox.BackgroundImage = null;
            this.loginTextBox.Font = null;
            this.loginTextBox.MinimumSize = new System.Drawing.Size(95, 20);
            this.loginTextBox.Name = "loginTextBox";
            this.loginTextBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
            // 
            // passwordLabel
            // 
            this.passwordLabel.AccessibleDescription = null;
            this.passwordLabel.AccessibleName = null;
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Font = null;
            this.passwordLabel.Name = "passwordLabel";
            // 
            // loginLabel
            // 
            this.loginLabel.AccessibleDescription = null;
            this.loginLabel.AccessibleName = null;
            resources.ApplyResources(this.loginLabel, "loginLabel");
            this.loginLabel.Font = null;
            this.loginLabel.Name = "loginLabel";
            // 
            // oracleAuthenticationRadioButton
            // 
            this.oracleAuthenticationRadioButton.AccessibleDescription = null;
            this.oracleAuthenticationRadioButton.AccessibleName = null;
            resources.ApplyResources(this.oracleAuthenticationRadioButton, "oracleAuthenticationRadioButton");
            this.oracleAuthenticationRadioButton.BackgroundImage = null;
            this.oracleAuthenticationRadioButton.Checked = true;
            this.oracleAuthenticationRadioButton.Font = null;
            this.oracleAuthenticationRadioButton.Name = "oracleAuthenticationRadioButton";
            this.oracleAuthenticationRadioButton.TabStop = true;
            this.oracleAuthenticationRadioButton.UseVisualStyleBackColor = true;
            this.oracleAuthenticationRadioButton.CheckedChanged += new System.EventHandler(this.oracleAuthenticationRadioButton_CheckedChanged);
            // 
            // windowsAuthenticationRadioButton
            // 
            this.windowsAuthenticationRadioButton.AccessibleDescription = null;
            this.windowsAuthenticationRadioButton.AccessibleName = null;
            resources.ApplyResources(this.windowsAuthenticationRadioButton, "windowsAuthenticationRadioButton");
            this.windowsAuthenticationRadioButton.BackgroundImage = null;
            this.windowsAuthenticationRadioButton.Font = null;
            this.windowsAuthenticationRadioButton.Name = "windowsAuthenticationRadioButton";
            this.windowsAuthenticationRadioButton.UseVisualStyleBackColor = true;
            this.windowsAuthenticationRadioButton.CheckedChanged += new System.EventHandler(this.windowsAuthenticationRadioButton_CheckedChanged);
            // 
            // additionalOptionsGroupBox
            // 
            this.additionalOptionsGroupBox.AccessibleDescription = null;
            this.additionalOptionsGroupBox.AccessibleName = null;
            resources.ApplyResources(this.additionalOptionsGroupBox, "additionalOptionsGroupBox");
            this.additionalOptionsGroupBox.BackgroundImage = null;
            this.additionalOptionsGroupBox.Controls.Add(this.useUnicodeCheckBox);
            this.additionalOptionsGroupBox.Controls.Add(this.securityCheckBox);
            this.additionalOptionsGroupBox.Font = null;
            this.additionalOptionsGroupBox.Name = "additionalOptionsGroupBox";
            this.additionalOptionsGroupBox.TabStop = false;
            // 
            // useUnicodeCheckBox
            // 
            this.useUnicodeCheckBox.AccessibleDescription = null;
            this.useUnicodeCheckBox.AccessibleName = null;
            resources.ApplyResources(this.useUnicodeCheckBox, "useUnicodeCheckBox");
            this.useUnicodeCheckBox.BackgroundImage = null;
            this.useUnicodeCheckBox.Font = null;
            this.useUnicodeCheckBox.Name = "useUnicodeCheckBox";
            this.useUnicodeCheckBox.UseVisualStyleBackColor = true;
            this.useUnicodeCheckBox.CheckedChanged += new System.EventHandler(this.windowsAuthenticationRadioButton_CheckedChanged);
            // 
            // securityCheckBox
            // 
            this.securityCheckBox.AccessibleDescription = null;
            this.securityCheckBox.AccessibleName = null;
            resources.ApplyResources(this.securityCheckBox, "securityCheckBox");
            this.securityCheckBox.BackgroundImage = null;
            this.securityCheckBox.Font = null;
            this.securityCheckBox.Name = "securityCheckBox";
            this.securityCheckBox.UseVisualStyleBackColor = true;
            this.securityCheckBox.CheckedChanged += new System.EventHandler(this.windowsAuthenticationRadioButton_CheckedChanged);
            // 
            // serverComboBox
            // 
            this.serverComboBox.AccessibleDescription = null;
            this.serverComboBox.AccessibleName = null;
            resources.ApplyResources(this.serverComboBox, "serverComboBox");
            this.serverComboBox.BackgroundImage = null;
            this.serverComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.serverComboBox.Font = null;
            this.serverComboBox.FormattingEnabled = true;
            this.serverComboBox.MinimumSize = new System.Drawing.Size(152, 0);
            this.serverComboBox.Name = "serverComboBox";
            this.serverComboBox.SelectedIndexChanged += new System.EventHandler(this.serverComboBox_SelectedIndexChanged);
            this.serverComboBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
            // 
            // optionsNameComboBox
            // 
            this.optionsNameComboBox.AccessibleDescription = null;
            this.optionsNameComboBox.AccessibleName = null;
            resources.ApplyResources(this.optionsNameComboBox, "optionsNameComboBox");
            this.optionsNameComboBox.BackgroundImage = null;
            this.optionsNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.optionsNameComboBox.Font = null;
            this.optionsNameComboBox.FormattingEnabled = true;
            this.optionsNameComboBox.MinimumSize = new System.Drawing.Size(153, 0);
            this.optionsNameComboBox.Name = "optionsNameComboBox";
            this.optionsNameComboBox.SelectedIndexChanged += new System.EventHandler(this.optionsNameComboBox_SelectedIndexChanged);
            this.optionsNameComboBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
            // 
            // refreshButton
            // 
            this.refreshButton.AccessibleDescription = null;
            this.refreshButton.AccessibleName = null;
            resources.ApplyResources(this.refreshButton, "refreshButton");
            this.refreshButton.BackgroundImage = null;
            this.refreshButton.Font = null;
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // OracleConnectionStringControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.optionsNameComboBox);
            this.Controls.Add(this.serverComboBox);
            this.Controls.Add(this.additionalOptionsGroupBox);
            this.Controls.Add(this.authenticationGroupBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.bdNameLabel);
            this.Font = null;
            this.Name = "OracleConnectionStringControl";
            this.authenticationGroupBox.ResumeLayout(false);
            this.authenticationGroupBox.PerformLayout();
            this.additionalOptionsGroupBox.ResumeLayout(false);
            this.additionalOptionsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label bdNameLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox authenticationGroupBox;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.TextBox loginTextBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.Label loginLabel;
        private System.Windows.Forms.RadioButton oracleAuthenticationRadioButton;
        private System.Windows.Forms.RadioButton windowsAuthenticationRadioButton;
        private System.Windows.Forms.GroupBox additionalOptionsGroupBox;
        private System.Windows.Forms.ComboBox serverComboBox;
        private System.Windows.Forms.ComboBox optionsNameComboBox;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.CheckBox useUnicodeCheckBox;
        private System.Windows.Forms.CheckBox securityCheckBox;
    }
}
