namespace Ralvatix.ObjectModel.AlarmService.FileExport.Design
{
    partial class FileExportEventsDialog
    {
        /// <summary>
        /// Контейнер компонентов
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освобождение используемых ресурсов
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileExportEventsDialog));
            this.m_isPrintHeader = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_tpSecondTime = new System.Windows.Forms.DateTimePicker();
            this.m_tpFirstTime = new System.Windows.Forms.DateTimePicker();
            this.m_tpSecondDate = new System.Windows.Forms.DateTimePicker();
            this.label1 = new System.Windows.Forms.Label();
            this.m_tpFirstDate = new System.Windows.Forms.DateTimePicker();
            this.m_udLastCount = new System.Windows.Forms.NumericUpDown();
            this.m_rbDate = new System.Windows.Forms.RadioButton();
            this.m_rbLast = new System.Windows.Forms.RadioButton();
            this.m_rbAll = new System.Windows.Forms.RadioButton();
            this.m_rbInWindow = new System.Windows.Forms.RadioButton();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnOk = new System.Windows.Forms.Button();
            this.m_docSettingsGroupBox = new System.Windows.Forms.GroupBox();
            this.m_printingColumns = new Ralvatix.ObjectModel.AlarmService.Printing.Design.ColumnsSettingsEditorControl();
            this.m_btnExport = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.m_optionsComboBox = new System.Windows.Forms.ComboBox();
            this._helpButton = new System.Windows.Forms.Button();
            this.m_coloringEventsCheckBox = new System.Windows.Forms.CheckBox();
            this.m_nameTemplateSample = new System.Windows.Forms.Label();
            this.m_nameTemplateSampleEdit = new System.Windows.Forms.TextBox();
            this.m_nameTemplateButton = new System.Windows.Forms.Button();
            this.m_folderButton = new System.Windows.Forms.Button();
            this.m_folderLabel = new System.Windows.Forms.Label();
            this.m_nameTemplateLabel = new System.Windows.Forms.Label();
            this.m_folderEdit = new System.Windows.Forms.TextBox();
            this.m_nameTemplateEdit = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_descriptionTextBox = new System.Windows.Forms.TextBox();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.OpenFolderAfterExportCheckBox = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_cbOutputFormat = new System.Windows.Forms.ComboBox();
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_udLastCount)).BeginInit();
            this.m_docSettingsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_isPrintHeader
            // 
            resources.ApplyResources(this.m_isPrintHeader, "m_isPrintHeader");
            this.m_isPrintHeader.Name = "m_isPrintHeader";
            this.helpProvider1.SetShowHelp(this.m_isPrintHeader, ((bool)(resources.GetObject("m_isPrintHeader.ShowHelp"))));
            this.m_isPrintHeader.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.m_tpSecondTime);
            this.groupBox1.Controls.Add(this.m_tpFirstTime);
            this.groupBox1.Controls.Add(this.m_tpSecondDate);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.m_tpFirstDate);
            this.groupBox1.Controls.Add(this.m_udLastCount);
            this.groupBox1.Controls.Add(this.m_rbDate);
            this.groupBox1.Controls.Add(this.m_rbLast);
            this.groupBox1.Controls.Add(this.m_rbAll);
            this.groupBox1.Controls.Add(this.m_rbInWindow);
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // m_tpSecondTime
            // 
            this.m_tpSecondTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.m_tpSecondTime, "m_tpSecondTime");
            this.m_tpSecondTime.Name = "m_tpSecondTime";
            this.helpProvider1.SetShowHelp(this.m_tpSecondTime, ((bool)(resources.GetObject("m_tpSecondTime.ShowHelp"))));
            this.m_tpSecondTime.ShowUpDown = true;
            // 
            // m_tpFirstTime
            // 
            this.m_tpFirstTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.m_tpFirstTime, "m_tpFirstTime");
            this.m_tpFirstTime.Name = "m_tpFirstTime";
            this.helpProvider1.SetShowHelp(this.m_tpFirstTime, ((bool)(resources.GetObject("m_tpFirstTime.ShowHelp"))));
            this.m_tpFirstTime.ShowUpDown = true;
            // 
            // m_tpSecondDate
            // 
            resources.ApplyResources(this.m_tpSecondDate, "m_tpSecondDate");
            this.m_tpSecondDate.Name = "m_tpSecondDate";
            this.helpProvider1.SetShowHelp(this.m_tpSecondDate, ((bool)(resources.GetObject("m_tpSecondDate.ShowHelp"))));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // m_tpFirstDate
            // 
            resources.ApplyResources(this.m_tpFirstDate, "m_tpFirstDate");
            this.m_tpFirstDate.Name = "m_tpFirstDate";
            this.helpProvider1.SetShowHelp(this.m_tpFirstDate, ((bool)(resources.GetObject("m_tpFirstDate.ShowHelp"))));
            // 
            // m_udLastCount
            // 
            resources.ApplyResources(this.m_udLastCount, "m_udLastCount");
            this.m_udLastCount.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.m_udLastCount.Name = "m_udLastCount";
            this.helpProvider1.SetShowHelp(this.m_udLastCount, ((bool)(resources.GetObject("m_udLastCount.ShowHelp"))));
            this.m_udLastCount.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // m_rbDate
            // 
            resources.ApplyResources(this.m_rbDate, "m_rbDate");
            this.m_rbDate.Name = "m_rbDate";
            this.helpProvider1.SetShowHelp(this.m_rbDate, ((bool)(resources.GetObject("m_rbDate.ShowHelp"))));
            this.m_rbDate.TabStop = true;
            this.m_rbDate.UseVisualStyleBackColor = true;
            this.m_rbDate.CheckedChanged += new System.EventHandler(this.m_rbDate_CheckedChanged);
            // 
            // m_rbLast
            // 
            resources.ApplyResources(this.m_rbLast, "m_rbLast");
            this.m_rbLast.Name = "m_rbLast";
            this.helpProvider1.SetShowHelp(this.m_rbLast, ((bool)(resources.GetObject("m_rbLast.ShowHelp"))));
            this.m_rbLast.TabStop = true;
            this.m_rbLast.UseVisualStyleBackColor = true;
            this.m_rbLast.CheckedChanged += new System.EventHandler(this.m_rbLast_CheckedChanged);
            // 
            // m_rbAll
            // 
            resources.ApplyResources(this.m_rbAll, "m_rbAll");
            this.m_rbAll.Name = "m_rbAll";
            this.helpProvider1.SetShowHelp(this.m_rbAll, ((bool)(resources.GetObject("m_rbAll.ShowHelp"))));
            this.m_rbAll.TabStop = true;
            this.m_rbAll.UseVisualStyleBackColor = true;
            // 
            // m_rbInWindow
            // 
            resources.ApplyResources(this.m_rbInWindow, "m_rbInWindow");
            this.m_rbInWindow.Checked = true;
            this.m_rbInWindow.Name = "m_rbInWindow";
            this.helpProvider1.SetShowHelp(this.m_rbInWindow, ((bool)(resources.GetObject("m_rbInWindow.ShowHelp"))));
            this.m_rbInWindow.TabStop = true;
            this.m_rbInWindow.UseVisualStyleBackColor = true;
            // 
            // m_btnCancel
            // 
            resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Name = "m_btnCancel";
            this.helpProvider1.SetShowHelp(this.m_btnCancel, ((bool)(resources.GetObject("m_btnCancel.ShowHelp"))));
            this.m_btnCancel.UseVisualStyleBackColor = true;
            // 
            // m_btnOk
            // 
            resources.ApplyResources(this.m_btnOk, "m_btnOk");
            this.m_btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOk.Name = "m_btnOk";
            this.helpProvider1.SetShowHelp(this.m_btnOk, ((bool)(resources.GetObject("m_btnOk.ShowHelp"))));
            this.m_btnOk.UseVisualStyleBackColor = true;
            this.m_btnOk.Click += new System.EventHandler(this.m_btnOk_Click);
            // 
            // m_docSettingsGroupBox
            // 
            resources.ApplyResources(this.m_docSettingsGroupBox, "m_docSettingsGroupBox");
            this.m_docSettingsGroupBox.Controls.Add(this.m_printingColumns);
            this.m_docSettingsGroupBox.Name = "m_docSettingsGroupBox";
            this.helpProvider1.SetShowHelp(this.m_docSettingsGroupBox, ((bool)(resources.GetObject("m_docSettingsGroupBox.ShowHelp"))));
            this.m_docSettingsGroupBox.TabStop = false;
            // 
            // m_printingColumns
            // 
            resources.ApplyResources(this.m_printingColumns, "m_printingColumns");
            this.m_printingColumns.Name = "m_printingColumns";
            this.helpProvider1.SetShowHelp(this.m_printingColumns, ((bool)(resources.GetObject("m_printingColumns.ShowHelp"))));
            // 
            // m_btnExport
            // 
            resources.ApplyResources(this.m_btnExport, "m_btnExport");
            this.m_btnExport.Name = "m_btnExport";
            this.helpProvider1.SetShowHelp(this.m_btnExport, ((bool)(resources.GetObject("m_btnExport.ShowHelp"))));
            this.m_btnExport.UseVisualStyleBackColor = true;
            this.m_btnExport.Click += new System.EventHandler(this.m_btnExport_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
            // 
            // m_optionsComboBox
            // 
            resources.ApplyResources(this.m_optionsComboBox, "m_optionsComboBox");
            this.m_optionsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_optionsComboBox.FormattingEnabled = true;
            this.m_optionsComboBox.Name = "m_optionsComboBox";
            this.helpProvider1.SetShowHelp(this.m_optionsComboBox, ((bool)(resources.GetObject("m_optionsComboBox.ShowHelp"))));
            this.m_optionsComboBox.SelectedIndexChanged += new System.EventHandler(this.m_optionsComboBoxSelectedIndexChanged);
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._helpButton.Name = "_helpButton";
            this.helpProvider1.SetShowHelp(this._helpButton, ((bool)(resources.GetObject("_helpButton.ShowHelp"))));
            this._helpButton.UseVisualStyleBackColor = true;
            this._helpButton.Click += new System.EventHandler(this._helpButton_Click);
            // 
            // m_coloringEventsCheckBox
            // 
            resources.ApplyResources(this.m_coloringEventsCheckBox, "m_coloringEventsCheckBox");
            this.m_coloringEventsCheckBox.Name = "m_coloringEventsCheckBox";
            this.helpProvider1.SetShowHelp(this.m_coloringEventsCheckBox, ((bool)(resources.GetObject("m_coloringEventsCheckBox.ShowHelp"))));
            this.m_coloringEventsCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_nameTemplateSample
            // 
            resources.ApplyResources(this.m_nameTemplateSample, "m_nameTemplateSample");
            this.m_nameTemplateSample.Name = "m_nameTemplateSample";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateSample, ((bool)(resources.GetObject("m_nameTemplateSample.ShowHelp"))));
            // 
            // m_nameTemplateSampleEdit
            // 
            resources.ApplyResources(this.m_nameTemplateSampleEdit, "m_nameTemplateSampleEdit");
            this.m_nameTemplateSampleEdit.MinimumSize = new System.Drawing.Size(4, 50);
            this.m_nameTemplateSampleEdit.Name = "m_nameTemplateSampleEdit";
            this.m_nameTemplateSampleEdit.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.m_nameTemplateSampleEdit, ((bool)(resources.GetObject("m_nameTemplateSampleEdit.ShowHelp"))));
            // 
            // m_nameTemplateButton
            // 
            resources.ApplyResources(this.m_nameTemplateButton, "m_nameTemplateButton");
            this.m_nameTemplateButton.Name = "m_nameTemplateButton";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateButton, ((bool)(resources.GetObject("m_nameTemplateButton.ShowHelp"))));
            this.m_nameTemplateButton.UseVisualStyleBackColor = true;
            this.m_nameTemplateButton.Click += new System.EventHandler(this.m_nameTemplateButton_Click);
            // 
            // m_folderButton
            // 
            resources.ApplyResources(this.m_folderButton, "m_folderButton");
            this.m_folderButton.Name = "m_folderButton";
            this.helpProvider1.SetShowHelp(this.m_folderButton, ((bool)(resources.GetObject("m_folderButton.ShowHelp"))));
            this.m_folderButton.UseVisualStyleBackColor = true;
            this.m_folderButton.Click += new System.EventHandler(this.m_folderButton_Click);
            // 
            // m_folderLabel
            // 
            resources.ApplyResources(this.m_folderLabel, "m_folderLabel");
            this.m_folderLabel.Name = "m_folderLabel";
            this.helpProvider1.SetShowHelp(this.m_folderLabel, ((bool)(resources.GetObject("m_folderLabel.ShowHelp"))));
            // 
            // m_nameTemplateLabel
            // 
            resources.ApplyResources(this.m_nameTemplateLabel, "m_nameTemplateLabel");
            this.m_nameTemplateLabel.Name = "m_nameTemplateLabel";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateLabel, ((bool)(resources.GetObject("m_nameTemplateLabel.ShowHelp"))));
            // 
            // m_folderEdit
            // 
            resources.ApplyResources(this.m_folderEdit, "m_folderEdit");
            this.m_folderEdit.Name = "m_folderEdit";
            this.helpProvider1.SetShowHelp(this.m_folderEdit, ((bool)(resources.GetObject("m_folderEdit.ShowHelp"))));
            this.m_folderEdit.TextChanged += new System.EventHandler(this.m_folderEdit_TextChanged);
            this.m_folderEdit.Validating += new System.ComponentModel.CancelEventHandler(this.m_folderEdit_Validating);
            // 
            // m_nameTemplateEdit
            // 
            resources.ApplyResources(this.m_nameTemplateEdit, "m_nameTemplateEdit");
            this.m_nameTemplateEdit.Name = "m_nameTemplateEdit";
            this.helpProvider1.SetShowHelp(this.m_nameTemplateEdit, ((bool)(resources.GetObject("m_nameTemplateEdit.ShowHelp"))));
            this.m_nameTemplateEdit.TextChanged += new System.EventHandler(this.m_nameTemplateEdit_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            this.helpProvider1.SetShowHelp(this.label3, ((bool)(resources.GetObject("label3.ShowHelp"))));
            // 
            // m_descriptionTextBox
            // 
            resources.ApplyResources(this.m_descriptionTextBox, "m_descriptionTextBox");
            this.m_descriptionTextBox.Name = "m_descriptionTextBox";
            this.m_descriptionTextBox.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.m_descriptionTextBox, ((bool)(resources.GetObject("m_descriptionTextBox.ShowHelp"))));
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            // 
            // OpenFolderAfterExportCheckBox
            // 
            this.OpenFolderAfterExportCheckBox.Checked = true;
            this.OpenFolderAfterExportCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.OpenFolderAfterExportCheckBox, "OpenFolderAfterExportCheckBox");
            this.OpenFolderAfterExportCheckBox.Name = "OpenFolderAfterExportCheckBox";
            this.helpProvider1.SetShowHelp(this.OpenFolderAfterExportCheckBox, ((bool)(resources.GetObject("OpenFolderAfterExportCheckBox.ShowHelp"))));
            this.OpenFolderAfterExportCheckBox.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            this.helpProvider1.SetShowHelp(this.label4, ((bool)(resources.GetObject("label4.ShowHelp"))));
            this.label4.Click += new System.EventHandler(this.label4_Click);
            // 
            // m_cbOutputFormat
            // 
            resources.ApplyResources(this.m_cbOutputFormat, "m_cbOutputFormat");
            this.m_cbOutputFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbOutputFormat.FormattingEnabled = true;
            this.m_cbOutputFormat.Name = "m_cbOutputFormat";
            this.helpProvider1.SetShowHelp(this.m_cbOutputFormat, ((bool)(resources.GetObject("m_cbOutputFormat.ShowHelp"))));
            this.m_cbOutputFormat.SelectedIndexChanged += new System.EventHandler(this.m_cbOutputFormat_SelectedIndexChanged);
            // 
            // FileExportEventsDialog
            // 
            this.AcceptButton = this.m_btnExport;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_cbOutputFormat);
            this.Controls.Add(this.OpenFolderAfterExportCheckBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_descriptionTextBox);
            this.Controls.Add(this.m_nameTemplateSample);
            this.Controls.Add(this.m_nameTemplateSampleEdit);
            this.Controls.Add(this.m_nameTemplateButton);
            this.Controls.Add(this.m_folderButton);
            this.Controls.Add(this.m_folderLabel);
            this.Controls.Add(this.m_nameTemplateLabel);
            this.Controls.Add(this.m_folderEdit);
            this.Controls.Add(this.m_nameTemplateEdit);
            this.Controls.Add(this.m_coloringEventsCheckBox);
            this.Controls.Add(this._helpButton);
            this.Controls.Add(this.m_optionsComboBox);
            this.Controls.Add(this.m_isPrintHeader);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_btnExport);
            this.Controls.Add(this.m_docSettingsGroupBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOk);
            this.MinimizeBox = false;
            this.Name = "FileExportEventsDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.m_fileExportEventsDialogLoad);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_udLastCount)).EndInit();
            this.m_docSettingsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox m_isPrintHeader;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.GroupBox m_docSettingsGroupBox;
        private System.Windows.Forms.Button m_btnExport;
        private System.Windows.Forms.RadioButton m_rbDate;
        private System.Windows.Forms.RadioButton m_rbLast;
        private System.Windows.Forms.RadioButton m_rbAll;
        private System.Windows.Forms.RadioButton m_rbInWindow;
        private System.Windows.Forms.DateTimePicker m_tpSecondDate;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker m_tpFirstDate;
        private System.Windows.Forms.NumericUpDown m_udLastCount;
        private System.Windows.Forms.DateTimePicker m_tpSecondTime;
        private System.Windows.Forms.DateTimePicker m_tpFirstTime;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox m_optionsComboBox;
        private System.Windows.Forms.Button _helpButton;
        private System.Windows.Forms.CheckBox m_coloringEventsCheckBox;
        private System.Windows.Forms.Label m_nameTemplateSample;
        private System.Windows.Forms.TextBox m_nameTemplateSampleEdit;
        private System.Windows.Forms.Button m_nameTemplateButton;
        private System.Windows.Forms.Button m_folderButton;
        private System.Windows.Forms.Label m_folderLabel;
        private System.Windows.Forms.Label m_nameTemplateLabel;
        private System.Windows.Forms.TextBox m_folderEdit;
        private System.Windows.Forms.TextBox m_nameTemplateEdit;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox m_descriptionTextBox;
        private System.Windows.Forms.ErrorProvider m_errorProvider;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.ContextMenu m_contextMenu;
        private System.Windows.Forms.CheckBox OpenFolderAfterExportCheckBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox m_cbOutputFormat;
        private Ralvatix.ObjectModel.AlarmService.Printing.Design.ColumnsSettingsEditorControl m_printingColumns;
    }
}
