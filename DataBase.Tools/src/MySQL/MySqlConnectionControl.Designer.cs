namespace DataBase.Tools.MySQL
{
    partial class MySqlConnectionControl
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Composite Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MySqlConnectionControl));
            this.userSecurityGroupBox = new System.Windows.Forms.GroupBox();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.loginTextBox = new System.Windows.Forms.TextBox();
            this.showPasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.blankPasswordCheckBox = new System.Windows.Forms.CheckBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.serverGroupBox = new System.Windows.Forms.GroupBox();
            this.portNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.computerNameTextBox = new System.Windows.Forms.TextBox();
            this.defaultPortCheckBox = new System.Windows.Forms.CheckBox();
            this.portLabel = new System.Windows.Forms.Label();
            this.computerNameLabel = new System.Windows.Forms.Label();
            this.dataBaseGroupBox = new System.Windows.Forms.GroupBox();
            this.dataBaseComboBox = new System.Windows.Forms.ComboBox();
            this.userSecurityGroupBox.SuspendLayout();
            this.serverGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).BeginInit();
            this.dataBaseGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // userSecurityGroupBox
            // 
            this.userSecurityGroupBox.AccessibleDescription = null;
            this.userSecurityGroupBox.AccessibleName = null;
            resources.ApplyResources(this.userSecurityGroupBox, "userSecurityGroupBox");
            this.userSecurityGroupBox.BackgroundImage = null;
            this.userSecurityGroupBox.Controls.Add(this.passwordTextBox);
            this.userSecurityGroupBox.Controls.Add(this.loginTextBox);
            this.userSecurityGroupBox.Controls.Add(this.showPasswordCheckBox);
            this.userSecurityGroupBox.Controls.Add(this.blankPasswordCheckBox);
            this.userSecurityGroupBox.Controls.Add(this.passwordLabel);
            this.userSecurityGroupBox.Controls.Add(this.userNameLabel);
            this.userSecurityGroupBox.Font = null;
            this.userSecurityGroupBox.Name = "userSecurityGroupBox";
            this.userSecurityGroupBox.TabStop = false;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.AccessibleDescription = null;
            this.passwordTextBox.AccessibleName = null;
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.BackgroundImage = null;
            this.passwordTextBox.Font = null;
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.LoginTextBox_TextChanged);
            // 
            // loginTextBox
            // 
            this.loginTextBox.AccessibleDescription = null;
            this.loginTextBox.AccessibleName = null;
            resources.ApplyResources(this.loginTextBox, "loginTextBox");
            this.loginTextBox.BackgroundImage = null;
            this.loginTextBox.Font = null;
            this.loginTextBox.Name = "loginTextBox";
            this.loginTextBox.TextChanged += new System.EventHandler(this.LoginTextBox_TextChanged);
            // 
            // showPasswordCheckBox
            // 
            this.showPasswordCheckBox.AccessibleDescription = null;
            this.showPasswordCheckBox.AccessibleName = null;
            resources.ApplyResources(this.showPasswordCheckBox, "showPasswordCheckBox");
            this.showPasswordCheckBox.BackgroundImage = null;
            this.showPasswordCheckBox.Font = null;
            this.showPasswordCheckBox.Name = "showPasswordCheckBox";
            this.showPasswordCheckBox.UseVisualStyleBackColor = true;
            this.showPasswordCheckBox.CheckedChanged += new System.EventHandler(this.ShowPasswordCheckBox_CheckedChanged);
            // 
            // blankPasswordCheckBox
            // 
            this.blankPasswordCheckBox.AccessibleDescription = null;
            this.blankPasswordCheckBox.AccessibleName = null;
            resources.ApplyResources(this.blankPasswordCheckBox, "blankPasswordCheckBox");
            this.blankPasswordCheckBox.BackgroundImage = null;
            this.blankPasswordCheckBox.Font = null;
            this.blankPasswordCheckBox.Name = "blankPasswordCheckBox";
            this.blankPasswordCheckBox.UseVisualStyleBackColor = true;
            this.blankPasswordCheckBox.CheckedChanged += new System.EventHandler(this.BlankPasswordCheckBox_CheckedChanged);
            // 
            // passwordLabel
            // 
            this.passwordLabel.AccessibleDescription = null;
            this.passwordLabel.AccessibleName = null;
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Font = null;
            this.passwordLabel.Name = "passwordLabel";
            // 
            // userNameLabel
            // 
            this.userNameLabel.AccessibleDescription = null;
            this.userNameLabel.AccessibleName = null;
            resources.ApplyResources(this.userNameLabel, "userNameLabel");
            this.userNameLabel.Font = null;
            this.userNameLabel.Name = "userNameLabel";
            // 
            // serverGroupBox
            // 
            this.serverGroupBox.AccessibleDescription = null;
            this.serverGroupBox.AccessibleName = null;
            resources.ApplyResources(this.serverGroupBox, "serverGroupBox");
            this.serverGroupBox.BackgroundImage = null;
            this.serverGroupBox.Controls.Add(this.portNumericUpDown);
            this.serverGroupBox.Controls.Add(this.computerNameTextBox);
            this.serverGroupBox.Controls.Add(this.defaultPortCheckBox);
            this.serverGroupBox.Controls.Add(this.portLabel);
            this.serverGroupBox.Controls.Add(this.computerNameLabel);
            this.serverGroupBox.Font = null;
            this.serverGroupBox.Name = "serverGroupBox";
            this.serverGroupBox.TabStop = false;
            // 
            // portNumericUpDown
            // 
            this.portNumericUpDown.AccessibleDescription = null;
            this.portNumericUpDown.AccessibleName = null;
            resources.ApplyResources(this.portNumericUpDown, "portNumericUpDown");
            this.portNumericUpDown.Font = null;
            this.portNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.portNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.portNumericUpDown.Name = "portNumericUpDown";
            this.portNumericUpDown.Value = new decimal(new int[] {
            3306,
            0,
            0,
            0});
            this.portNumericUpDown.ValueChanged += new System.EventHandler(this.portNumericUpDown_ValueChanged);
            // 
            // computerNameTextBox
            // 
            this.computerNameTextBox.AccessibleDescription = null;
            this.computerNameTextBox.AccessibleName = null;
            resources.ApplyResources(this.computerNameTextBox, "computerNameTextBox");
            this.computerNameTextBox.BackgroundImage = null;
            this.computerNameTextBox.Font = null;
            this.computerNameTextBox.Name = "computerNameTextBox";
            this.computerNameTextBox.TextChanged += new System.EventHandler(this.ComoputerNameTextBox_TextChanged);
            // 
            // defaultPortCheckBox
            // 
            this.defaultPortCheckBox.AccessibleDescription = null;
            this.defaultPortCheckBox.AccessibleName = null;
            resources.ApplyResources(this.defaultPortCheckBox, "defaultPortCheckBox");
            this.defaultPortCheckBox.BackgroundImage = null;
            this.defaultPortCheckBox.Checked = true;
            this.defaultPortCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.defaultPortCheckBox.Font = null;
            this.defaultPortCheckBox.Name = "defaultPortCheckBox";
            this.defaultPortCheckBox.UseVisualStyleBackColor = true;
            this.defaultPortCheckBox.CheckedChanged += new System.EventHandler(this.DefaultPortCheckBox_CheckedChanged);
            // 
            // portLabel
            // 
            this.portLabel.AccessibleDescription = null;
            this.portLabel.AccessibleName = null;
            resources.ApplyResources(this.portLabel, "portLabel");
            this.portLabel.Font = null;
            this.portLabel.Name = "portLabel";
            // 
            // computerNameLabel
            // 
            this.computerNameLabel.AccessibleDescription = null;
            this.computerNameLabel.AccessibleName = null;
            resources.ApplyResources(this.computerNameLabel, "computerNameLabel");
            this.computerNameLabel.Font = null;
            this.computerNameLabel.Name = "computerNameLabel";
            // 
            // dataBaseGroupBox
            // 
            this.dataBaseGroupBox.AccessibleDescription = null;
            this.dataBaseGroupBox.AccessibleName = null;
            resources.ApplyResources(this.dataBaseGroupBox, "dataBaseGroupBox");
            this.dataBaseGroupBox.BackgroundImage = null;
            this.dataBaseGroupBox.Controls.Add(this.dataBaseComboBox);
            this.dataBaseGroupBox.Font = null;
            this.dataBaseGroupBox.Name = "dataBaseGroupBox";
            this.dataBaseGroupBox.TabStop = false;
            // 
            // dataBaseComboBox
            // 
            this.dataBaseComboBox.AccessibleDescription = null;
            this.dataBaseComboBox.AccessibleName = null;
            resources.ApplyResources(this.dataBaseComboBox, "dataBaseComboBox");
            this.dataBaseComboBox.BackgroundImage = null;
            this.dataBaseComboBox.Font = null;
            this.dataBaseComboBox.FormattingEnabled = true;
            this.dataBaseComboBox.Name = "dataBaseComboBox";
            this.dataBaseComboBox.DropDown += new System.EventHandler(this.DataBaseComboBox_DropDown);
            this.dataBaseComboBox.TextChanged += new System.EventHandler(this.LoginTextBox_TextChanged);
            // 
            // MySqlConnectionControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.serverGroupBox);
            this.Controls.Add(this.userSecurityGroupBox);
            this.Controls.Add(this.dataBaseGroupBox);
            this.Font = null;
            this.Name = "MySqlConnectionControl";
            this.userSecurityGroupBox.ResumeLayout(false);
            this.userSecurityGroupBox.PerformLayout();
            this.serverGroupBox.ResumeLayout(false);
            this.serverGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.portNumericUpDown)).EndInit();
            this.dataBaseGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox userSecurityGroupBox;
        private System.Windows.Forms.CheckBox blankPasswordCheckBox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordTextBox;
        private System.Windows.Forms.Label userNameLabel;
        private System.Windows.Forms.TextBox loginTextBox;
        private System.Windows.Forms.CheckBox showPasswordCheckBox;
        private System.Windows.Forms.GroupBox serverGroupBox;
        private System.Windows.Forms.TextBox computerNameTextBox;
        private System.Windows.Forms.Label computerNameLabel;
        private System.Windows.Forms.Label portLabel;
        private System.Windows.Forms.NumericUpDown portNumericUpDown;
        private System.Windows.Forms.CheckBox defaultPortCheckBox;
        private System.Windows.Forms.GroupBox dataBaseGroupBox;
        private System.Windows.Forms.ComboBox dataBaseComboBox;
    }
}
