namespace Ralvatix.ObjectModel.AlarmService.Printing.Design
{
    partial class PrintSettingsForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintSettingsForm));
            this.printerSet_button = new System.Windows.Forms.Button();
            this.pageSet_button = new System.Windows.Forms.Button();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.columnSettingsEditorControl1 = new ColumnsSettingsEditorControl();
            this.isPrintHeader = new System.Windows.Forms.CheckBox();
            this.isPrintPageNumber = new System.Windows.Forms.CheckBox();
            this.ok_button = new System.Windows.Forms.Button();
            this.cancel_button = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.settingsName = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this._helpButton = new System.Windows.Forms.Button();
            this._grayScaleColored = new System.Windows.Forms.CheckBox();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewNumericUpDownColumn1 = new Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewNumericUpDownColumn();
            this.dataGridComboBoxColumn1 = new Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridComboBoxColumn();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // printerSet_button
            // 
            this.printerSet_button.AccessibleDescription = null;
            this.printerSet_button.AccessibleName = null;
            resources.ApplyResources(this.printerSet_button, "printerSet_button");
            this.printerSet_button.BackgroundImage = null;
            this.errorProvider1.SetError(this.printerSet_button, resources.GetString("printerSet_button.Error"));
            this.printerSet_button.Font = null;
            this.helpProvider1.SetHelpKeyword(this.printerSet_button, null);
            this.helpProvider1.SetHelpNavigator(this.printerSet_button, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("printerSet_button.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.printerSet_button, null);
            this.errorProvider1.SetIconAlignment(this.printerSet_button, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("printerSet_button.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.printerSet_button, ((int)(resources.GetObject("printerSet_button.IconPadding"))));
            this.printerSet_button.Name = "printerSet_button";
            this.helpProvider1.SetShowHelp(this.printerSet_button, ((bool)(resources.GetObject("printerSet_button.ShowHelp"))));
            this.printerSet_button.UseVisualStyleBackColor = true;
            this.printerSet_button.Click += new System.EventHandler(this.OnPrinterSettingsClick);
            // 
            // pageSet_button
            // 
            this.pageSet_button.AccessibleDescription = null;
            this.pageSet_button.AccessibleName = null;
            resources.ApplyResources(this.pageSet_button, "pageSet_button");
            this.pageSet_button.BackgroundImage = null;
            this.errorProvider1.SetError(this.pageSet_button, resources.GetString("pageSet_button.Error"));
            this.pageSet_button.Font = null;
            this.helpProvider1.SetHelpKeyword(this.pageSet_button, null);
            this.helpProvider1.SetHelpNavigator(this.pageSet_button, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("pageSet_button.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.pageSet_button, null);
            this.errorProvider1.SetIconAlignment(this.pageSet_button, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("pageSet_button.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.pageSet_button, ((int)(resources.GetObject("pageSet_button.IconPadding"))));
            this.pageSet_button.Name = "pageSet_button";
            this.helpProvider1.SetShowHelp(this.pageSet_button, ((bool)(resources.GetObject("pageSet_button.ShowHelp"))));
            this.pageSet_button.UseVisualStyleBackColor = true;
            this.pageSet_button.Click += new System.EventHandler(this.OnPageSettingsClick);
            // 
            // textBox1
            // 
            this.textBox1.AccessibleDescription = null;
            this.textBox1.AccessibleName = null;
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.BackgroundImage = null;
            this.errorProvider1.SetError(this.textBox1, resources.GetString("textBox1.Error"));
            this.textBox1.Font = null;
            this.helpProvider1.SetHelpKeyword(this.textBox1, null);
            this.helpProvider1.SetHelpNavigator(this.textBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("textBox1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.textBox1, null);
            this.errorProvider1.SetIconAlignment(this.textBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBox1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBox1, ((int)(resources.GetObject("textBox1.IconPadding"))));
            this.textBox1.Name = "textBox1";
            this.helpProvider1.SetShowHelp(this.textBox1, ((bool)(resources.GetObject("textBox1.ShowHelp"))));
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.errorProvider1.SetError(this.label1, resources.GetString("label1.Error"));
            this.label1.Font = null;
            this.helpProvider1.SetHelpKeyword(this.label1, null);
            this.helpProvider1.SetHelpNavigator(this.label1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.label1, null);
            this.errorProvider1.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label1, ((int)(resources.GetObject("label1.IconPadding"))));
            this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = null;
            this.groupBox1.AccessibleName = null;
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.BackgroundImage = null;
            this.groupBox1.Controls.Add(this.columnSettingsEditorControl1);
            this.errorProvider1.SetError(this.groupBox1, resources.GetString("groupBox1.Error"));
            this.groupBox1.Font = null;
            this.helpProvider1.SetHelpKeyword(this.groupBox1, null);
            this.helpProvider1.SetHelpNavigator(this.groupBox1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("groupBox1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.groupBox1, null);
            this.errorProvider1.SetIconAlignment(this.groupBox1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("groupBox1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.groupBox1, ((int)(resources.GetObject("groupBox1.IconPadding"))));
            this.groupBox1.Name = "groupBox1";
            this.helpProvider1.SetShowHelp(this.groupBox1, ((bool)(resources.GetObject("groupBox1.ShowHelp"))));
            this.groupBox1.TabStop = false;
            // 
            // columnSettingsEditorControl1
            // 
            this.columnSettingsEditorControl1.AccessibleDescription = null;
            this.columnSettingsEditorControl1.AccessibleName = null;
            resources.ApplyResources(this.columnSettingsEditorControl1, "columnSettingsEditorControl1");
            this.columnSettingsEditorControl1.BackgroundImage = null;
            this.errorProvider1.SetError(this.columnSettingsEditorControl1, resources.GetString("columnSettingsEditorControl1.Error"));
            this.columnSettingsEditorControl1.Font = null;
            this.helpProvider1.SetHelpKeyword(this.columnSettingsEditorControl1, null);
            this.helpProvider1.SetHelpNavigator(this.columnSettingsEditorControl1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("columnSettingsEditorControl1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.columnSettingsEditorControl1, null);
            this.errorProvider1.SetIconAlignment(this.columnSettingsEditorControl1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("columnSettingsEditorControl1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.columnSettingsEditorControl1, ((int)(resources.GetObject("columnSettingsEditorControl1.IconPadding"))));
            this.columnSettingsEditorControl1.Name = "columnSettingsEditorControl1";
            this.helpProvider1.SetShowHelp(this.columnSettingsEditorControl1, ((bool)(resources.GetObject("columnSettingsEditorControl1.ShowHelp"))));
            // 
            // isPrintHeader
            // 
            this.isPrintHeader.AccessibleDescription = null;
            this.isPrintHeader.AccessibleName = null;
            resources.ApplyResources(this.isPrintHeader, "isPrintHeader");
            this.isPrintHeader.BackgroundImage = null;
            this.errorProvider1.SetError(this.isPrintHeader, resources.GetString("isPrintHeader.Error"));
            this.isPrintHeader.Font = null;
            this.helpProvider1.SetHelpKeyword(this.isPrintHeader, null);
            this.helpProvider1.SetHelpNavigator(this.isPrintHeader, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("isPrintHeader.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.isPrintHeader, null);
            this.errorProvider1.SetIconAlignment(this.isPrintHeader, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("isPrintHeader.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.isPrintHeader, ((int)(resources.GetObject("isPrintHeader.IconPadding"))));
            this.isPrintHeader.Name = "isPrintHeader";
            this.helpProvider1.SetShowHelp(this.isPrintHeader, ((bool)(resources.GetObject("isPrintHeader.ShowHelp"))));
            this.isPrintHeader.UseVisualStyleBackColor = true;
            // 
            // isPrintPageNumber
            // 
            this.isPrintPageNumber.AccessibleDescription = null;
            this.isPrintPageNumber.AccessibleName = null;
            resources.ApplyResources(this.isPrintPageNumber, "isPrintPageNumber");
            this.isPrintPageNumber.BackgroundImage = null;
            this.errorProvider1.SetError(this.isPrintPageNumber, resources.GetString("isPrintPageNumber.Error"));
            this.isPrintPageNumber.Font = null;
            this.helpProvider1.SetHelpKeyword(this.isPrintPageNumber, null);
            this.helpProvider1.SetHelpNavigator(this.isPrintPageNumber, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("isPrintPageNumber.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.isPrintPageNumber, null);
            this.errorProvider1.SetIconAlignment(this.isPrintPageNumber, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("isPrintPageNumber.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.isPrintPageNumber, ((int)(resources.GetObject("isPrintPageNumber.IconPadding"))));
            this.isPrintPageNumber.Name = "isPrintPageNumber";
            this.helpProvider1.SetShowHelp(this.isPrintPageNumber, ((bool)(resources.GetObject("isPrintPageNumber.ShowHelp"))));
            this.isPrintPageNumber.UseVisualStyleBackColor = true;
            // 
            // ok_button
            // 
            this.ok_button.AccessibleDescription = null;
            this.ok_button.AccessibleName = null;
            resources.ApplyResources(this.ok_button, "ok_button");
            this.ok_button.BackgroundImage = null;
            this.ok_button.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.errorProvider1.SetError(this.ok_button, resources.GetString("ok_button.Error"));
            this.ok_button.Font = null;
            this.helpProvider1.SetHelpKeyword(this.ok_button, null);
            this.helpProvider1.SetHelpNavigator(this.ok_button, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("ok_button.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.ok_button, null);
            this.errorProvider1.SetIconAlignment(this.ok_button, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ok_button.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.ok_button, ((int)(resources.GetObject("ok_button.IconPadding"))));
            this.ok_button.Name = "ok_button";
            this.helpProvider1.SetShowHelp(this.ok_button, ((bool)(resources.GetObject("ok_button.ShowHelp"))));
            this.ok_button.UseVisualStyleBackColor = true;
            this.ok_button.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // cancel_button
            // 
            this.cancel_button.AccessibleDescription = null;
            this.cancel_button.AccessibleName = null;
            resources.ApplyResources(this.cancel_button, "cancel_button");
            this.cancel_button.BackgroundImage = null;
            this.cancel_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.errorProvider1.SetError(this.cancel_button, resources.GetString("cancel_button.Error"));
            this.cancel_button.Font = null;
            this.helpProvider1.SetHelpKeyword(this.cancel_button, null);
            this.helpProvider1.SetHelpNavigator(this.cancel_button, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("cancel_button.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.cancel_button, null);
            this.errorProvider1.SetIconAlignment(this.cancel_button, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("cancel_button.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.cancel_button, ((int)(resources.GetObject("cancel_button.IconPadding"))));
            this.cancel_button.Name = "cancel_button";
            this.helpProvider1.SetShowHelp(this.cancel_button, ((bool)(resources.GetObject("cancel_button.ShowHelp"))));
            this.cancel_button.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.errorProvider1.SetError(this.label2, resources.GetString("label2.Error"));
            this.label2.Font = null;
            this.helpProvider1.SetHelpKeyword(this.label2, null);
            this.helpProvider1.SetHelpNavigator(this.label2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("label2.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.label2, null);
            this.errorProvider1.SetIconAlignment(this.label2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label2.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label2, ((int)(resources.GetObject("label2.IconPadding"))));
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
            // 
            // settingsName
            // 
            this.settingsName.AccessibleDescription = null;
            this.settingsName.AccessibleName = null;
            resources.ApplyResources(this.settingsName, "settingsName");
            this.settingsName.BackgroundImage = null;
            this.errorProvider1.SetError(this.settingsName, resources.GetString("settingsName.Error"));
            this.settingsName.Font = null;
            this.helpProvider1.SetHelpKeyword(this.settingsName, null);
            this.helpProvider1.SetHelpNavigator(this.settingsName, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("settingsName.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.settingsName, null);
            this.errorProvider1.SetIconAlignment(this.settingsName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("settingsName.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.settingsName, ((int)(resources.GetObject("settingsName.IconPadding"))));
            this.settingsName.Name = "settingsName";
            this.helpProvider1.SetShowHelp(this.settingsName, ((bool)(resources.GetObject("settingsName.ShowHelp"))));
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            // 
            // _helpButton
            // 
            this._helpButton.AccessibleDescription = null;
            this._helpButton.AccessibleName = null;
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._helpButton.BackgroundImage = null;
            this.errorProvider1.SetError(this._helpButton, resources.GetString("_helpButton.Error"));
            this._helpButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this._helpButton, null);
            this.helpProvider1.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this._helpButton, null);
            this.errorProvider1.SetIconAlignment(this._helpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_helpButton.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this._helpButton, ((int)(resources.GetObject("_helpButton.IconPadding"))));
            this._helpButton.Name = "_helpButton";
            this.helpProvider1.SetShowHelp(this._helpButton, ((bool)(resources.GetObject("_helpButton.ShowHelp"))));
            this._helpButton.UseVisualStyleBackColor = true;
            this._helpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // _grayScaleColored
            // 
            this._grayScaleColored.AccessibleDescription = null;
            this._grayScaleColored.AccessibleName = null;
            resources.ApplyResources(this._grayScaleColored, "_grayScaleColored");
            this._grayScaleColored.BackgroundImage = null;
            this.errorProvider1.SetError(this._grayScaleColored, resources.GetString("_grayScaleColored.Error"));
            this._grayScaleColored.Font = null;
            this.helpProvider1.SetHelpKeyword(this._grayScaleColored, null);
            this.helpProvider1.SetHelpNavigator(this._grayScaleColored, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grayScaleColored.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this._grayScaleColored, null);
            this.errorProvider1.SetIconAlignment(this._grayScaleColored, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grayScaleColored.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this._grayScaleColored, ((int)(resources.GetObject("_grayScaleColored.IconPadding"))));
            this._grayScaleColored.Name = "_grayScaleColored";
            this.helpProvider1.SetShowHelp(this._grayScaleColored, ((bool)(resources.GetObject("_grayScaleColored.ShowHelp"))));
            this._grayScaleColored.UseVisualStyleBackColor = true;
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = null;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.Frozen = true;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewNumericUpDownColumn1
            // 
            this.dataGridViewNumericUpDownColumn1.Frozen = true;
            resources.ApplyResources(this.dataGridViewNumericUpDownColumn1, "dataGridViewNumericUpDownColumn1");
            this.dataGridViewNumericUpDownColumn1.Name = "dataGridViewNumericUpDownColumn1";
            this.dataGridViewNumericUpDownColumn1.ReadOnly = true;
            // 
            // dataGridComboBoxColumn1
            // 
            this.dataGridComboBoxColumn1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.dataGridComboBoxColumn1.Frozen = true;
            resources.ApplyResources(this.dataGridComboBoxColumn1, "dataGridComboBoxColumn1");
            this.dataGridComboBoxColumn1.Items = ((System.Collections.Generic.List<object>)(resources.GetObject("dataGridComboBoxColumn1.Items")));
            this.dataGridComboBoxColumn1.Name = "dataGridComboBoxColumn1";
            this.dataGridComboBoxColumn1.ReadOnly = true;
            // 
            // PrintSettingsForm
            // 
            this.AcceptButton = this.ok_button;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.cancel_button;
            this.Controls.Add(this._grayScaleColored);
            this.Controls.Add(this.isPrintHeader);
            this.Controls.Add(this.isPrintPageNumber);
            this.Controls.Add(this._helpButton);
            this.Controls.Add(this.settingsName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cancel_button);
            this.Controls.Add(this.ok_button);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.pageSet_button);
            this.Controls.Add(this.printerSet_button);
            this.Font = null;
            this.helpProvider1.SetHelpKeyword(this, null);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this, null);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PrintSettingsForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button printerSet_button;
        private System.Windows.Forms.Button pageSet_button;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewNumericUpDownColumn dataGridViewNumericUpDownColumn1;
        private Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridComboBoxColumn dataGridComboBoxColumn1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox isPrintHeader;
        private System.Windows.Forms.CheckBox isPrintPageNumber;
        private System.Windows.Forms.Button ok_button;
        private System.Windows.Forms.Button cancel_button;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox settingsName;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.Button _helpButton;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private ColumnsSettingsEditorControl columnSettingsEditorControl1;
        private System.Windows.Forms.CheckBox _grayScaleColored;
    }
}
