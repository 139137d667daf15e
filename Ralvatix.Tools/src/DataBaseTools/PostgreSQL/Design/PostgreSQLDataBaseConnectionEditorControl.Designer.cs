namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    partial class PostgreSQLDataBaseConnectionEditorControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton m_authWindowsRadio;
        private System.Windows.Forms.RadioButton m_authSQLServerRadio;
        private System.Windows.Forms.Label m_authNameLabel;
        private System.Windows.Forms.TextBox m_authNameEdit;
        private System.Windows.Forms.Label m_authPasswordLabel;
        private System.Windows.Forms.TextBox m_authPasswordEdit;
        private System.Windows.Forms.Label m_dataBaseNameLabel;
        private System.Windows.Forms.TextBox m_dataBaseNameEdit;
        private System.Windows.Forms.Button m_testConnectionButton;
        private System.Windows.Forms.Label m_computerNameLabel;
        private System.Windows.Forms.TextBox m_computerNameEdit;
        private System.Windows.Forms.Button m_computerNameButton;
        private System.Windows.Forms.GroupBox m_authGroup;
        private System.Windows.Forms.GroupBox m_dataBaseNameGroup;
        private System.Windows.Forms.GroupBox m_computerNameGroup;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.Button m_dataBaseNameButton;
        private System.Windows.Forms.Label m_portLabel;
        private System.Windows.Forms.NumericUpDown m_portUpDown;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostgreSQLDataBaseConnectionEditorControl));
            this.m_authWindowsRadio = new System.Windows.Forms.RadioButton();
            this.m_authSQLServerRadio = new System.Windows.Forms.RadioButton();
            this.m_authNameLabel = new System.Windows.Forms.Label();
            this.m_authNameEdit = new System.Windows.Forms.TextBox();
            this.m_authPasswordLabel = new System.Windows.Forms.Label();
            this.m_authPasswordEdit = new System.Windows.Forms.TextBox();
            this.m_dataBaseNameLabel = new System.Windows.Forms.Label();
            this.m_dataBaseNameEdit = new System.Windows.Forms.TextBox();
            this.m_testConnectionButton = new System.Windows.Forms.Button();
            this.m_computerNameLabel = new System.Windows.Forms.Label();
            this.m_computerNameEdit = new System.Windows.Forms.TextBox();
            this.m_computerNameButton = new System.Windows.Forms.Button();
            this.m_authGroup = new System.Windows.Forms.GroupBox();
            this.m_dataBaseNameGroup = new System.Windows.Forms.GroupBox();
            this.m_dataBaseNameButton = new System.Windows.Forms.Button();
            this.m_computerNameGroup = new System.Windows.Forms.GroupBox();
            this.m_portUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_portLabel = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_authGroup.SuspendLayout();
            this.m_dataBaseNameGroup.SuspendLayout();
            this.m_computerNameGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_portUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_authWindowsRadio
            // 
            resources.ApplyResources(this.m_authWindowsRadio, "m_authWindowsRadio");
            this.m_authWindowsRadio.Checked = true;
            this.m_authWindowsRadio.Name = "m_authWindowsRadio";
            this.m_authWindowsRadio.TabStop = true;
            this.m_authWindowsRadio.UseVisualStyleBackColor = true;
            this.m_authWindowsRadio.CheckedChanged += new System.EventHandler(this.OnAuthRadioChanged);
            // 
            // m_authSQLServerRadio
            // 
            resources.ApplyResources(this.m_authSQLServerRadio, "m_authSQLServerRadio");
            this.m_authSQLServerRadio.Name = "m_authSQLServerRadio";
            this.m_authSQLServerRadio.UseVisualStyleBackColor = true;
            this.m_authSQLServerRadio.CheckedChanged += new System.EventHandler(this.OnAuthRadioChanged);
            // 
            // m_authNameLabel
            // 
            resources.ApplyResources(this.m_authNameLabel, "m_authNameLabel");
            this.m_authNameLabel.Name = "m_authNameLabel";
            // 
            // m_authNameEdit
            // 
            resources.ApplyResources(this.m_authNameEdit, "m_authNameEdit");
            this.m_authNameEdit.Name = "m_authNameEdit";
            this.m_authNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_authPasswordLabel
            // 
            resources.ApplyResources(this.m_authPasswordLabel, "m_authPasswordLabel");
            this.m_authPasswordLabel.Name = "m_authPasswordLabel";
            // 
            // m_authPasswordEdit
            // 
            resources.ApplyResources(this.m_authPasswordEdit, "m_authPasswordEdit");
            this.m_authPasswordEdit.Name = "m_authPasswordEdit";
            this.m_authPasswordEdit.UseSystemPasswordChar = true;
            this.m_authPasswordEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_dataBaseNameLabel
            // 
            resources.ApplyResources(this.m_dataBaseNameLabel, "m_dataBaseNameLabel");
            this.m_dataBaseNameLabel.Name = "m_dataBaseNameLabel";
            // 
            // m_dataBaseNameEdit
            // 
            resources.ApplyResources(this.m_dataBaseNameEdit, "m_dataBaseNameEdit");
            this.m_dataBaseNameEdit.Name = "m_dataBaseNameEdit";
            this.m_dataBaseNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_testConnectionButton
            // 
            resources.ApplyResources(this.m_testConnectionButton, "m_testConnectionButton");
            this.m_testConnectionButton.Name = "m_testConnectionButton";
            this.m_testConnectionButton.UseVisualStyleBackColor = true;
            this.m_testConnectionButton.Click += new System.EventHandler(this.OnTestConnectionButton);
            // 
            // m_computerNameLabel
            // 
            resources.ApplyResources(this.m_computerNameLabel, "m_computerNameLabel");
            this.m_computerNameLabel.Name = "m_computerNameLabel";
            // 
            // m_computerNameEdit
            // 
            resources.ApplyResources(this.m_computerNameEdit, "m_computerNameEdit");
            this.m_computerNameEdit.Name = "m_computerNameEdit";
            this.m_computerNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_computerNameButton
            // 
            resources.ApplyResources(this.m_computerNameButton, "m_computerNameButton");
            this.m_computerNameButton.Name = "m_computerNameButton";
            this.m_computerNameButton.UseVisualStyleBackColor = true;
            this.m_computerNameButton.Click += new System.EventHandler(this.OnComputerNameButton);
            // 
            // m_authGroup
            // 
            resources.ApplyResources(this.m_authGroup, "m_authGroup");
            this.m_authGroup.Controls.Add(this.m_authPasswordEdit);
            this.m_authGroup.Controls.Add(this.m_authNameLabel);
            this.m_authGroup.Controls.Add(this.m_authWindowsRadio);
            this.m_authGroup.Controls.Add(this.m_authPasswordLabel);
            this.m_authGroup.Controls.Add(this.m_authSQLServerRadio);
            this.m_authGroup.Controls.Add(this.m_authNameEdit);
            this.m_authGroup.Name = "m_authGroup";
            this.m_authGroup.TabStop = false;
            // 
            // m_dataBaseNameGroup
            // 
            resources.ApplyResources(this.m_dataBaseNameGroup, "m_dataBaseNameGroup");
            this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameEdit);
            this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameLabel);
            this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameButton);
            this.m_dataBaseNameGroup.Name = "m_dataBaseNameGroup";
            this.m_dataBaseNameGroup.TabStop = false;
            // 
            // m_dataBaseNameButton
            // 
            resources.ApplyResources(this.m_dataBaseNameButton, "m_dataBaseNameButton");
            this.m_dataBaseNameButton.Name = "m_dataBaseNameButton";
            this.m_dataBaseNameButton.UseVisualStyleBackColor = true;
            this.m_dataBaseNameButton.Click += new System.EventHandler(this.OnDataBaseNameButton);
            // 
            // m_computerNameGroup
            // 
            resources.ApplyResources(this.m_computerNameGroup, "m_computerNameGroup");
            this.m_computerNameGroup.Controls.Add(this.m_portUpDown);
            this.m_computerNameGroup.Controls.Add(this.m_portLabel);
            this.m_computerNameGroup.Controls.Add(this.m_computerNameEdit);
            this.m_computerNameGroup.Controls.Add(this.m_computerNameLabel);
            this.m_computerNameGroup.Controls.Add(this.m_computerNameButton);
            this.m_computerNameGroup.Name = "m_computerNameGroup";
            this.m_computerNameGroup.TabStop = false;
            // 
            // m_portUpDown
            // 
            resources.ApplyResources(this.m_portUpDown, "m_portUpDown");
            this.m_portUpDown.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.m_portUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.m_portUpDown.Name = "m_portUpDown";
            this.m_portUpDown.Value = new decimal(new int[] { 5432, 0, 0, 0 });
            // 
            // m_portLabel
            // 
            resources.ApplyResources(this.m_portLabel, "m_portLabel");
            this.m_portLabel.Name = "m_portLabel";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // PostgreSQLDataBaseConnectionEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_computerNameGroup);
            this.Controls.Add(this.m_dataBaseNameGroup);
            this.Controls.Add(this.m_authGroup);
            this.Controls.Add(this.m_testConnectionButton);
            this.Name = "PostgreSQLDataBaseConnectionEditorControl";
            this.m_authGroup.ResumeLayout(false);
            this.m_authGroup.PerformLayout();
            this.m_dataBaseNameGroup.ResumeLayout(false);
            this.m_dataBaseNameGroup.PerformLayout();
            this.m_computerNameGroup.ResumeLayout(false);
            this.m_computerNameGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_portUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
