namespace Ralvatix.Tools.Logging
{
    partial class LogGlobalConfigurationEditorControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox m_logFileGroupBox;
        private System.Windows.Forms.Button m_selectFolderButton;
        private System.Windows.Forms.Label m_logFolderLabel;
        private System.Windows.Forms.TextBox m_logFolderText;
        private System.Windows.Forms.NumericUpDown m_maxLogFileSizeUpDown;
        private System.Windows.Forms.Label m_maxLogFileSizeLabel;
        private System.Windows.Forms.GroupBox m_techSupportGroupBox;
        private System.Windows.Forms.Button m_senInformationToSuppotButton;
        private System.Windows.Forms.GroupBox m_traceSourcesGroupBox;
        private System.Windows.Forms.DataGridView m_traceSourcesGrid;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.DataGridViewTextBoxColumn m_traceSourceColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn m_levelColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn m_enableProfilingColumn;
        private System.Windows.Forms.DataGridViewButtonColumn m_showLogColumn;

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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogGlobalConfigurationEditorControl));
            this.m_logFileGroupBox = new System.Windows.Forms.GroupBox();
            this.m_maxLogFileSizeUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_selectFolderButton = new System.Windows.Forms.Button();
            this.m_maxLogFileSizeLabel = new System.Windows.Forms.Label();
            this.m_logFolderLabel = new System.Windows.Forms.Label();
            this.m_logFolderText = new System.Windows.Forms.TextBox();
            this.m_techSupportGroupBox = new System.Windows.Forms.GroupBox();
            this.m_senInformationToSuppotButton = new System.Windows.Forms.Button();
            this.m_traceSourcesGroupBox = new System.Windows.Forms.GroupBox();
            this.m_traceSourcesGrid = new System.Windows.Forms.DataGridView();
            this.m_traceSourceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_levelColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.m_enableProfilingColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_showLogColumn = new System.Windows.Forms.DataGridViewButtonColumn();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_logFileGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxLogFileSizeUpDown)).BeginInit();
            this.m_techSupportGroupBox.SuspendLayout();
            this.m_traceSourcesGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_traceSourcesGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_logFileGroupBox
            // 
            resources.ApplyResources(this.m_logFileGroupBox, "m_logFileGroupBox");
            this.m_logFileGroupBox.Controls.Add(this.m_maxLogFileSizeUpDown);
            this.m_logFileGroupBox.Controls.Add(this.m_selectFolderButton);
            this.m_logFileGroupBox.Controls.Add(this.m_maxLogFileSizeLabel);
            this.m_logFileGroupBox.Controls.Add(this.m_logFolderLabel);
            this.m_logFileGroupBox.Controls.Add(this.m_logFolderText);
            this.m_logFileGroupBox.Name = "m_logFileGroupBox";
            this.m_logFileGroupBox.TabStop = false;
            // 
            // m_maxLogFileSizeUpDown
            // 
            resources.ApplyResources(this.m_maxLogFileSizeUpDown, "m_maxLogFileSizeUpDown");
            this.m_maxLogFileSizeUpDown.Name = "m_maxLogFileSizeUpDown";
            this.m_maxLogFileSizeUpDown.ValueChanged += new System.EventHandler(this.OnMaxLogFileSizeUpDownValueChanged);
            // 
            // m_selectFolderButton
            // 
            resources.ApplyResources(this.m_selectFolderButton, "m_selectFolderButton");
            this.m_selectFolderButton.Name = "m_selectFolderButton";
            this.m_selectFolderButton.UseVisualStyleBackColor = true;
            this.m_selectFolderButton.Click += new System.EventHandler(this.OnSelectFolder);
            // 
            // m_maxLogFileSizeLabel
            // 
            resources.ApplyResources(this.m_maxLogFileSizeLabel, "m_maxLogFileSizeLabel");
            this.m_maxLogFileSizeLabel.Name = "m_maxLogFileSizeLabel";
            // 
            // m_logFolderLabel
            // 
            resources.ApplyResources(this.m_logFolderLabel, "m_logFolderLabel");
            this.m_logFolderLabel.Name = "m_logFolderLabel";
            // 
            // m_logFolderText
            // 
            resources.ApplyResources(this.m_logFolderText, "m_logFolderText");
            this.m_logFolderText.Name = "m_logFolderText";
            this.m_logFolderText.TextChanged += new System.EventHandler(this.LogFolderTextChanged);
            // 
            // m_techSupportGroupBox
            // 
            resources.ApplyResources(this.m_techSupportGroupBox, "m_techSupportGroupBox");
            this.m_techSupportGroupBox.Controls.Add(this.m_senInformationToSuppotButton);
            this.m_techSupportGroupBox.Name = "m_techSupportGroupBox";
            this.m_techSupportGroupBox.TabStop = false;
            // 
            // m_senInformationToSuppotButton
            // 
            resources.ApplyResources(this.m_senInformationToSuppotButton, "m_senInformationToSuppotButton");
            this.m_senInformationToSuppotButton.Name = "m_senInformationToSuppotButton";
            this.m_senInformationToSuppotButton.UseVisualStyleBackColor = true;
            this.m_senInformationToSuppotButton.Click += new System.EventHandler(this.OnSendInformationToSuppot);
            // 
            // m_traceSourcesGroupBox
            // 
            resources.ApplyResources(this.m_traceSourcesGroupBox, "m_traceSourcesGroupBox");
            this.m_traceSourcesGroupBox.Controls.Add(this.m_traceSourcesGrid);
            this.m_traceSourcesGroupBox.Name = "m_traceSourcesGroupBox";
            this.m_traceSourcesGroupBox.TabStop = false;
            // 
            // m_traceSourcesGrid
            // 
            this.m_traceSourcesGrid.AllowUserToAddRows = false;
            this.m_traceSourcesGrid.AllowUserToDeleteRows = false;
            this.m_traceSourcesGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.m_traceSourcesGrid, "m_traceSourcesGrid");
            this.m_traceSourcesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_traceSourcesGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_traceSourcesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_traceSourcesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_traceSourceColumn,
            this.m_levelColumn,
            this.m_enableProfilingColumn,
            this.m_showLogColumn});
            this.m_traceSourcesGrid.Name = "m_traceSourcesGrid";
            this.m_traceSourcesGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnTraceSourcesGridCellValueChanged);
            this.m_traceSourcesGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnTraceSourcesGridCellContentClick);
            // 
            // m_traceSourceColumn
            // 
            resources.ApplyResources(this.m_traceSourceColumn, "m_traceSourceColumn");
            this.m_traceSourceColumn.Name = "m_traceSourceColumn";
            this.m_traceSourceColumn.ReadOnly = true;
            // 
            // m_levelColumn
            // 
            this.m_levelColumn.AutoComplete = false;
            resources.ApplyResources(this.m_levelColumn, "m_levelColumn");
            this.m_levelColumn.Name = "m_levelColumn";
            // 
            // m_enableProfilingColumn
            // 
            resources.ApplyResources(this.m_enableProfilingColumn, "m_enableProfilingColumn");
            this.m_enableProfilingColumn.Name = "m_enableProfilingColumn";
            // 
            // m_showLogColumn
            // 
            resources.ApplyResources(this.m_showLogColumn, "m_showLogColumn");
            this.m_showLogColumn.Name = "m_showLogColumn";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // LogGlobalConfigurationEditorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_traceSourcesGroupBox);
            this.Controls.Add(this.m_techSupportGroupBox);
            this.Controls.Add(this.m_logFileGroupBox);
            this.Name = "LogGlobalConfigurationEditorControl";
            this.m_logFileGroupBox.ResumeLayout(false);
            this.m_logFileGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_maxLogFileSizeUpDown)).EndInit();
            this.m_techSupportGroupBox.ResumeLayout(false);
            this.m_traceSourcesGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_traceSourcesGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
