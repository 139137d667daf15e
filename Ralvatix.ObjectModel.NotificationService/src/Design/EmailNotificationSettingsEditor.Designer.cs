namespace Ralvatix.ObjectModel.NotificationService.Design
{
    partial class EmailNotificationSettingsEditor
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox _groupBox_smtp;
        private System.Windows.Forms.GroupBox _groupBox_recipients;
        private System.Windows.Forms.Button _button_edit;
        private System.Windows.Forms.ComboBox _comboBox_smtp;
        private System.Windows.Forms.Label _label_smtp;
        private System.Windows.Forms.DataGridView _dataGridView_recipients;
        private System.Windows.Forms.ToolStrip _toolStrip_recipients;
        private System.Windows.Forms.BindingSource _bindingSource_recipients;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolStripButton _button_add;
        private System.Windows.Forms.ToolStripButton _button_remove;
        private System.Windows.Forms.ToolStripButton _button_moveUp;
        private System.Windows.Forms.ToolStripButton _button_moveDown;
        private System.Windows.Forms.DataGridViewTextBoxColumn _column_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn _column_address;

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailNotificationSettingsEditor));
            this._groupBox_smtp = new System.Windows.Forms.GroupBox();
            this._button_edit = new System.Windows.Forms.Button();
            this._comboBox_smtp = new System.Windows.Forms.ComboBox();
            this._label_smtp = new System.Windows.Forms.Label();
            this._groupBox_recipients = new System.Windows.Forms.GroupBox();
            this._dataGridView_recipients = new System.Windows.Forms.DataGridView();
            this._column_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._column_address = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._bindingSource_recipients = new System.Windows.Forms.BindingSource(this.components);
            this._toolStrip_recipients = new System.Windows.Forms.ToolStrip();
            this._button_add = new System.Windows.Forms.ToolStripButton();
            this._button_remove = new System.Windows.Forms.ToolStripButton();
            this._button_moveUp = new System.Windows.Forms.ToolStripButton();
            this._button_moveDown = new System.Windows.Forms.ToolStripButton();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._groupBox_smtp.SuspendLayout();
            this._groupBox_recipients.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView_recipients)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource_recipients)).BeginInit();
            this._toolStrip_recipients.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _groupBox_smtp
            // 
            this._groupBox_smtp.AccessibleDescription = null;
            this._groupBox_smtp.AccessibleName = null;
            resources.ApplyResources(this._groupBox_smtp, "_groupBox_smtp");
            this._groupBox_smtp.BackgroundImage = null;
            this._groupBox_smtp.Controls.Add(this._button_edit);
            this._groupBox_smtp.Controls.Add(this._comboBox_smtp);
            this._groupBox_smtp.Controls.Add(this._label_smtp);
            this._errorProvider.SetError(this._groupBox_smtp, resources.GetString("_groupBox_smtp.Error"));
            this._groupBox_smtp.Font = null;
            this._errorProvider.SetIconAlignment(this._groupBox_smtp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox_smtp.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._groupBox_smtp, ((int)(resources.GetObject("_groupBox_smtp.IconPadding"))));
            this._groupBox_smtp.Name = "_groupBox_smtp";
            this._groupBox_smtp.TabStop = false;
            // 
            // _button_edit
            // 
            this._button_edit.AccessibleDescription = null;
            this._button_edit.AccessibleName = null;
            resources.ApplyResources(this._button_edit, "_button_edit");
            this._button_edit.BackgroundImage = null;
            this._errorProvider.SetError(this._button_edit, resources.GetString("_button_edit.Error"));
            this._button_edit.Font = null;
            this._errorProvider.SetIconAlignment(this._button_edit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_button_edit.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._button_edit, ((int)(resources.GetObject("_button_edit.IconPadding"))));
            this._button_edit.Name = "_button_edit";
            this._button_edit.UseVisualStyleBackColor = true;
            this._button_edit.Click += new System.EventHandler(this.OnButton_edit_Click);
            // 
            // _comboBox_smtp
            // 
            this._comboBox_smtp.AccessibleDescription = null;
            this._comboBox_smtp.AccessibleName = null;
            resources.ApplyResources(this._comboBox_smtp, "_comboBox_smtp");
            this._comboBox_smtp.BackgroundImage = null;
            this._comboBox_smtp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider.SetError(this._comboBox_smtp, resources.GetString("_comboBox_smtp.Error"));
            this._comboBox_smtp.Font = null;
            this._comboBox_smtp.FormattingEnabled = true;
            this._errorProvider.SetIconAlignment(this._comboBox_smtp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_comboBox_smtp.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._comboBox_smtp, ((int)(resources.GetObject("_comboBox_smtp.IconPadding"))));
            this._comboBox_smtp.Name = "_comboBox_smtp";
            this._comboBox_smtp.SelectionChangeCommitted += new System.EventHandler(this.OnComboBox_smtp_SelectionChangeCommitted);
            // 
            // _label_smtp
            // 
            this._label_smtp.AccessibleDescription = null;
            this._label_smtp.AccessibleName = null;
            resources.ApplyResources(this._label_smtp, "_label_smtp");
            this._errorProvider.SetError(this._label_smtp, resources.GetString("_label_smtp.Error"));
            this._label_smtp.Font = null;
            this._errorProvider.SetIconAlignment(this._label_smtp, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label_smtp.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._label_smtp, ((int)(resources.GetObject("_label_smtp.IconPadding"))));
            this._label_smtp.Name = "_label_smtp";
            // 
            // _groupBox_recipients
            // 
            this._groupBox_recipients.AccessibleDescription = null;
            this._groupBox_recipients.AccessibleName = null;
            resources.ApplyResources(this._groupBox_recipients, "_groupBox_recipients");
            this._groupBox_recipients.BackgroundImage = null;
            this._groupBox_recipients.Controls.Add(this._dataGridView_recipients);
            this._groupBox_recipients.Controls.Add(this._toolStrip_recipients);
            this._errorProvider.SetError(this._groupBox_recipients, resources.GetString("_groupBox_recipients.Error"));
            this._groupBox_recipients.Font = null;
            this._errorProvider.SetIconAlignment(this._groupBox_recipients, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox_recipients.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._groupBox_recipients, ((int)(resources.GetObject("_groupBox_recipients.IconPadding"))));
            this._groupBox_recipients.Name = "_groupBox_recipients";
            this._groupBox_recipients.TabStop = false;
            // 
            // _dataGridView_recipients
            // 
            this._dataGridView_recipients.AccessibleDescription = null;
            this._dataGridView_recipients.AccessibleName = null;
            this._dataGridView_recipients.AllowUserToAddRows = false;
            this._dataGridView_recipients.AllowUserToOrderColumns = true;
            this._dataGridView_recipients.AllowUserToResizeRows = false;
            resources.ApplyResources(this._dataGridView_recipients, "_dataGridView_recipients");
            this._dataGridView_recipients.AutoGenerateColumns = false;
            this._dataGridView_recipients.BackgroundColor = System.Drawing.SystemColors.Window;
            this._dataGridView_recipients.BackgroundImage = null;
            this._dataGridView_recipients.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._dataGridView_recipients.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this._dataGridView_recipients.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dataGridView_recipients.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._column_name,
            this._column_address});
            this._dataGridView_recipients.DataSource = this._bindingSource_recipients;
            this._errorProvider.SetError(this._dataGridView_recipients, resources.GetString("_dataGridView_recipients.Error"));
            this._dataGridView_recipients.Font = null;
            this._errorProvider.SetIconAlignment(this._dataGridView_recipients, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_dataGridView_recipients.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._dataGridView_recipients, ((int)(resources.GetObject("_dataGridView_recipients.IconPadding"))));
            this._dataGridView_recipients.Name = "_dataGridView_recipients";
            this._dataGridView_recipients.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._dataGridView_recipients.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView_recipients_CellValueChanged);
            this._dataGridView_recipients.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnDataGridView_recipients_CellValidating);
            this._dataGridView_recipients.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.OnDataGridView_recipients_RowsAdded);
            this._dataGridView_recipients.SelectionChanged += new System.EventHandler(this.OnDataGridView_recipients_SelectionChanged);
            // 
            // _column_name
            // 
            this._column_name.DataPropertyName = "Name";
            resources.ApplyResources(this._column_name, "_column_name");
            this._column_name.Name = "_column_name";
            // 
            // _column_address
            // 
            this._column_address.DataPropertyName = "eMail";
            resources.ApplyResources(this._column_address, "_column_address");
            this._column_address.Name = "_column_address";
            // 
            // _bindingSource_recipients
            // 
            this._bindingSource_recipients.DataSource = typeof(Ralvatix.ObjectModel.NotificationService.Email.EmailNotificationRecipient);
            this._bindingSource_recipients.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnBindingSource_recipients_AddingNew);
            this._bindingSource_recipients.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnBindingSource_recipients_ListChanged);
            // 
            // _toolStrip_recipients
            // 
            this._toolStrip_recipients.AccessibleDescription = null;
            this._toolStrip_recipients.AccessibleName = null;
            resources.ApplyResources(this._toolStrip_recipients, "_toolStrip_recipients");
            this._toolStrip_recipients.BackgroundImage = null;
            this._errorProvider.SetError(this._toolStrip_recipients, resources.GetString("_toolStrip_recipients.Error"));
            this._toolStrip_recipients.Font = null;
            this._toolStrip_recipients.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._errorProvider.SetIconAlignment(this._toolStrip_recipients, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_toolStrip_recipients.IconAlignment"))));
            this._errorProvider.SetIconPadding(this._toolStrip_recipients, ((int)(resources.GetObject("_toolStrip_recipients.IconPadding"))));
            this._toolStrip_recipients.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._button_add,
            this._button_remove,
            this._button_moveUp,
            this._button_moveDown});
            this._toolStrip_recipients.Name = "_toolStrip_recipients";
            this._toolStrip_recipients.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // _button_add
            // 
            this._button_add.AccessibleDescription = null;
            this._button_add.AccessibleName = null;
            resources.ApplyResources(this._button_add, "_button_add");
            this._button_add.BackgroundImage = null;
            this._button_add.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._button_add.Name = "_button_add";
            this._button_add.Click += new System.EventHandler(this.OnToolStripButton_addRecipient_Click);
            // 
            // _button_remove
            // 
            this._button_remove.AccessibleDescription = null;
            this._button_remove.AccessibleName = null;
            resources.ApplyResources(this._button_remove, "_button_remove");
            this._button_remove.BackgroundImage = null;
            this._button_remove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._button_remove.Name = "_button_remove";
            this._button_remove.Click += new System.EventHandler(this.OnToolStripButton_removeRecipients_Click);
            // 
            // _button_moveUp
            // 
            this._button_moveUp.AccessibleDescription = null;
            this._button_moveUp.AccessibleName = null;
            resources.ApplyResources(this._button_moveUp, "_button_moveUp");
            this._button_moveUp.BackgroundImage = null;
            this._button_moveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._button_moveUp.Name = "_button_moveUp";
            this._button_moveUp.Click += new System.EventHandler(this.OnToolStripButton_up_Click);
            // 
            // _button_moveDown
            // 
            this._button_moveDown.AccessibleDescription = null;
            this._button_moveDown.AccessibleName = null;
            resources.ApplyResources(this._button_moveDown, "_button_moveDown");
            this._button_moveDown.BackgroundImage = null;
            this._button_moveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._button_moveDown.Name = "_button_moveDown";
            this._button_moveDown.Click += new System.EventHandler(this.OnToolStripButton_down_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // EmailNotificationSettingsEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._groupBox_recipients);
            this.Controls.Add(this._groupBox_smtp);
            this._errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.Font = null;
            this._errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this._errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "EmailNotificationSettingsEditor";
            this.Load += new System.EventHandler(this.OnEmailNotificationSettingsEditor_Load);
            this._groupBox_smtp.ResumeLayout(false);
            this._groupBox_smtp.PerformLayout();
            this._groupBox_recipients.ResumeLayout(false);
            this._groupBox_recipients.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dataGridView_recipients)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource_recipients)).EndInit();
            this._toolStrip_recipients.ResumeLayout(false);
            this._toolStrip_recipients.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
