namespace Ralvatix.ObjectModel.NotificationService.Design
{
	partial class SMSNotificationSettingsEditor
	{
		/// <summary>
		/// <para>Контейнер компонентов.</para>
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// <para>Освобождает используемые ресурсы.</para>
		/// </summary>
		/// <param name="disposing"> Признак освобождения управляемых ресурсов. </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SMSNotificationSettingsEditor));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this._groupBox_gsmDevice = new System.Windows.Forms.GroupBox();
			this._panel_gsmDevice = new System.Windows.Forms.Panel();
			this._button_test = new System.Windows.Forms.Button();
			this._textBox_test = new System.Windows.Forms.TextBox();
			this._textBox_balance = new System.Windows.Forms.TextBox();
			this._button_balance = new System.Windows.Forms.Button();
			this._comboBox_gsmDevice = new System.Windows.Forms.ComboBox();
			this._bindingSource_gsmDevices = new System.Windows.Forms.BindingSource(this.components);
			this._label_selectedGSMDevice = new System.Windows.Forms.Label();
			this._button_editGSMDevices = new System.Windows.Forms.Button();
			this._groupBox_adresses = new System.Windows.Forms.GroupBox();
			this._dataGridView_recipients = new System.Windows.Forms.DataGridView();
			this._column_recipientName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._column_phoneNumber = new Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewMaskedTextBoxColumn();
			this._column_recipientMail = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this._bindingSource_recipients = new System.Windows.Forms.BindingSource(this.components);
			this._toolStrip_addresses = new System.Windows.Forms.ToolStrip();
			this._button_addRecipient = new System.Windows.Forms.ToolStripButton();
			this._button_removeRecipient = new System.Windows.Forms.ToolStripButton();
			this._button_moveUpRecipient = new System.Windows.Forms.ToolStripButton();
			this._button_moveDownRecipient = new System.Windows.Forms.ToolStripButton();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._groupBox_smtp = new System.Windows.Forms.GroupBox();
			this._button_edit = new System.Windows.Forms.Button();
			this._comboBox_smtp = new System.Windows.Forms.ComboBox();
			this._label_smtp = new System.Windows.Forms.Label();
			this._groupBox_gsmDevice.SuspendLayout();
			this._panel_gsmDevice.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource_gsmDevices)).BeginInit();
			this._groupBox_adresses.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._dataGridView_recipients)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource_recipients)).BeginInit();
			this._toolStrip_addresses.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._groupBox_smtp.SuspendLayout();
			this.SuspendLayout();
			// 
			// _groupBox_gsmDevice
			// 
			this._groupBox_gsmDevice.AccessibleDescription = null;
			this._groupBox_gsmDevice.AccessibleName = null;
			resources.ApplyResources(this._groupBox_gsmDevice, "_groupBox_gsmDevice");
			this._groupBox_gsmDevice.BackgroundImage = null;
			this._groupBox_gsmDevice.Controls.Add(this._panel_gsmDevice);
			this._groupBox_gsmDevice.Controls.Add(this._comboBox_gsmDevice);
			this._groupBox_gsmDevice.Controls.Add(this._label_selectedGSMDevice);
			this._groupBox_gsmDevice.Controls.Add(this._button_editGSMDevices);
			this._errorProvider.SetError(this._groupBox_gsmDevice, resources.GetString("_groupBox_gsmDevice.Error"));
			this._groupBox_gsmDevice.Font = null;
			this._errorProvider.SetIconAlignment(this._groupBox_gsmDevice, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox_gsmDevice.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._groupBox_gsmDevice, ((int)(resources.GetObject("_groupBox_gsmDevice.IconPadding"))));
			this._groupBox_gsmDevice.Name = "_groupBox_gsmDevice";
			this._groupBox_gsmDevice.TabStop = false;
			// 
			// _panel_gsmDevice
			// 
			this._panel_gsmDevice.AccessibleDescription = null;
			this._panel_gsmDevice.AccessibleName = null;
			resources.ApplyResources(this._panel_gsmDevice, "_panel_gsmDevice");
			this._panel_gsmDevice.BackgroundImage = null;
			this._panel_gsmDevice.Controls.Add(this._button_test);
			this._panel_gsmDevice.Controls.Add(this._textBox_test);
			this._panel_gsmDevice.Controls.Add(this._textBox_balance);
			this._panel_gsmDevice.Controls.Add(this._button_balance);
			this._errorProvider.SetError(this._panel_gsmDevice, resources.GetString("_panel_gsmDevice.Error"));
			this._panel_gsmDevice.Font = null;
			this._errorProvider.SetIconAlignment(this._panel_gsmDevice, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_panel_gsmDevice.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._panel_gsmDevice, ((int)(resources.GetObject("_panel_gsmDevice.IconPadding"))));
			this._panel_gsmDevice.Name = "_panel_gsmDevice";
			// 
			// _button_test
			// 
			this._button_test.AccessibleDescription = null;
			this._button_test.AccessibleName = null;
			resources.ApplyResources(this._button_test, "_button_test");
			this._button_test.BackgroundImage = null;
			this._errorProvider.SetError(this._button_test, resources.GetString("_button_test.Error"));
			this._button_test.Font = null;
			this._errorProvider.SetIconAlignment(this._button_test, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_button_test.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._button_test, ((int)(resources.GetObject("_button_test.IconPadding"))));
			this._button_test.Name = "_button_test";
			this._button_test.UseVisualStyleBackColor = true;
			this._button_test.Click += new System.EventHandler(this.OnButton_test_Click);
			// 
			// _textBox_test
			// 
			this._textBox_test.AccessibleDescription = null;
			this._textBox_test.AccessibleName = null;
			resources.ApplyResources(this._textBox_test, "_textBox_test");
			this._textBox_test.BackgroundImage = null;
			this._errorProvider.SetError(this._textBox_test, resources.GetString("_textBox_test.Error"));
			this._textBox_test.Font = null;
			this._errorProvider.SetIconAlignment(this._textBox_test, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBox_test.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBox_test, ((int)(resources.GetObject("_textBox_test.IconPadding"))));
			this._textBox_test.Name = "_textBox_test";
			this._textBox_test.ReadOnly = true;
			// 
			// _textBox_balance
			// 
			this._textBox_balance.AccessibleDescription = null;
			this._textBox_balance.AccessibleName = null;
			resources.ApplyResources(this._textBox_balance, "_textBox_balance");
			this._textBox_balance.BackgroundImage = null;
			this._errorProvider.SetError(this._textBox_balance, resources.GetString("_textBox_balance.Error"));
			this._textBox_balance.Font = null;
			this._errorProvider.SetIconAlignment(this._textBox_balance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_textBox_balance.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._textBox_balance, ((int)(resources.GetObject("_textBox_balance.IconPadding"))));
			this._textBox_balance.Name = "_textBox_balance";
			this._textBox_balance.ReadOnly = true;
			// 
			// _button_balance
			// 
			this._button_balance.AccessibleDescription = null;
			this._button_balance.AccessibleName = null;
			resources.ApplyResources(this._button_balance, "_button_balance");
			this._button_balance.BackgroundImage = null;
			this._errorProvider.SetError(this._button_balance, resources.GetString("_button_balance.Error"));
			this._button_balance.Font = null;
			this._errorProvider.SetIconAlignment(this._button_balance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_button_balance.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._button_balance, ((int)(resources.GetObject("_button_balance.IconPadding"))));
			this._button_balance.Name = "_button_balance";
			this._button_balance.UseVisualStyleBackColor = true;
			this._button_balance.Click += new System.EventHandler(this.OnButton_balance_Click);
			// 
			// _comboBox_gsmDevice
			// 
			this._comboBox_gsmDevice.AccessibleDescription = null;
			this._comboBox_gsmDevice.AccessibleName = null;
			resources.ApplyResources(this._comboBox_gsmDevice, "_comboBox_gsmDevice");
			this._comboBox_gsmDevice.BackgroundImage = null;
			this._comboBox_gsmDevice.DataSource = this._bindingSource_gsmDevices;
			this._comboBox_gsmDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._errorProvider.SetError(this._comboBox_gsmDevice, resources.GetString("_comboBox_gsmDevice.Error"));
			this._comboBox_gsmDevice.Font = null;
			this._comboBox_gsmDevice.FormattingEnabled = true;
			this._errorProvider.SetIconAlignment(this._comboBox_gsmDevice, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_comboBox_gsmDevice.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._comboBox_gsmDevice, ((int)(resources.GetObject("_comboBox_gsmDevice.IconPadding"))));
			this._comboBox_gsmDevice.Name = "_comboBox_gsmDevice";
			this._comboBox_gsmDevice.SelectedIndexChanged += new System.EventHandler(this.OnComboBox_gsmDevice_SelectedIndexChanged);
			// 
			// _label_selectedGSMDevice
			// 
			this._label_selectedGSMDevice.AccessibleDescription = null;
			this._label_selectedGSMDevice.AccessibleName = null;
			resources.ApplyResources(this._label_selectedGSMDevice, "_label_selectedGSMDevice");
			this._errorProvider.SetError(this._label_selectedGSMDevice, resources.GetString("_label_selectedGSMDevice.Error"));
			this._label_selectedGSMDevice.Font = null;
			this._errorProvider.SetIconAlignment(this._label_selectedGSMDevice, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_label_selectedGSMDevice.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._label_selectedGSMDevice, ((int)(resources.GetObject("_label_selectedGSMDevice.IconPadding"))));
			this._label_selectedGSMDevice.Name = "_label_selectedGSMDevice";
			// 
			// _button_editGSMDevices
			// 
			this._button_editGSMDevices.AccessibleDescription = null;
			this._button_editGSMDevices.AccessibleName = null;
			resources.ApplyResources(this._button_editGSMDevices, "_button_editGSMDevices");
			this._button_editGSMDevices.BackgroundImage = null;
			this._errorProvider.SetError(this._button_editGSMDevices, resources.GetString("_button_editGSMDevices.Error"));
			this._button_editGSMDevices.Font = null;
			this._errorProvider.SetIconAlignment(this._button_editGSMDevices, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_button_editGSMDevices.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._button_editGSMDevices, ((int)(resources.GetObject("_button_editGSMDevices.IconPadding"))));
			this._button_editGSMDevices.Name = "_button_editGSMDevices";
			this._button_editGSMDevices.UseVisualStyleBackColor = true;
			this._button_editGSMDevices.Click += new System.EventHandler(this.OnButton_editGSMDevices_Click);
			// 
			// _groupBox_adresses
			// 
			this._groupBox_adresses.AccessibleDescription = null;
			this._groupBox_adresses.AccessibleName = null;
			resources.ApplyResources(this._groupBox_adresses, "_groupBox_adresses");
			this._groupBox_adresses.BackgroundImage = null;
			this._groupBox_adresses.Controls.Add(this._dataGridView_recipients);
			this._groupBox_adresses.Controls.Add(this._toolStrip_addresses);
			this._errorProvider.SetError(this._groupBox_adresses, resources.GetString("_groupBox_adresses.Error"));
			this._groupBox_adresses.Font = null;
			this._errorProvider.SetIconAlignment(this._groupBox_adresses, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_groupBox_adresses.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._groupBox_adresses, ((int)(resources.GetObject("_groupBox_adresses.IconPadding"))));
			this._groupBox_adresses.Name = "_groupBox_adresses";
			this._groupBox_adresses.TabStop = false;
			// 
			// _dataGridView_recipients
			// 
			this._dataGridView_recipients.AccessibleDescription = null;
			this._dataGridView_recipients.AccessibleName = null;
			this._dataGridView_recipients.AllowUserToAddRows = false;
			this._dataGridView_recipients.AllowUserToDeleteRows = false;
			this._dataGridView_recipients.AllowUserToResizeRows = false;
			resources.ApplyResources(this._dataGridView_recipients, "_dataGridView_recipients");
			this._dataGridView_recipients.AutoGenerateColumns = false;
			this._dataGridView_recipients.BackgroundColor = System.Drawing.SystemColors.Window;
			this._dataGridView_recipients.BackgroundImage = null;
			this._dataGridView_recipients.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
			this._dataGridView_recipients.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this._dataGridView_recipients.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this._column_recipientName,
			this._column_phoneNumber,
			this._column_recipientMail});
			this._dataGridView_recipients.DataSource = this._bindingSource_recipients;
			this._errorProvider.SetError(this._dataGridView_recipients, resources.GetString("_dataGridView_recipients.Error"));
			this._dataGridView_recipients.Font = null;
			this._errorProvider.SetIconAlignment(this._dataGridView_recipients, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_dataGridView_recipients.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._dataGridView_recipients, ((int)(resources.GetObject("_dataGridView_recipients.IconPadding"))));
			this._dataGridView_recipients.Name = "_dataGridView_recipients";
			this._dataGridView_recipients.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this._dataGridView_recipients.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this._dataGridView_recipients.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnDataGridView_recipients_CellValueChanged);
			this._dataGridView_recipients.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnDataGridView_recipients_CellValidating);
			this._dataGridView_recipients.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.OnDataGridView_recipients_RowsAdded);
			this._dataGridView_recipients.SelectionChanged += new System.EventHandler(this.OnDataGridView_recipients_SelectionChanged);
			// 
			// _column_recipientName
			// 
			this._column_recipientName.DataPropertyName = "Name";
			resources.ApplyResources(this._column_recipientName, "_column_recipientName");
			this._column_recipientName.Name = "_column_recipientName";
			// 
			// _column_phoneNumber
			// 
			this._column_phoneNumber.DataPropertyName = "PhoneNumber";
			dataGridViewCellStyle1.Format = "+#(###)###-####";
			dataGridViewCellStyle1.NullValue = null;
			this._column_phoneNumber.DefaultCellStyle = dataGridViewCellStyle1;
			resources.ApplyResources(this._column_phoneNumber, "_column_phoneNumber");
			this._column_phoneNumber.Name = "_column_phoneNumber";
			// 
			// _column_recipientMail
			// 
			this._column_recipientMail.DataPropertyName = "eMail";
			this._column_recipientMail.FillWeight = 230F;
			resources.ApplyResources(this._column_recipientMail, "_column_recipientMail");
			this._column_recipientMail.Name = "_column_recipientMail";
			// 
			// _bindingSource_recipients
			// 
			this._bindingSource_recipients.DataSource = typeof(Ralvatix.ObjectModel.NotificationService.Sms.SMSNotificationRecipient);
			this._bindingSource_recipients.AddingNew += new System.ComponentModel.AddingNewEventHandler(this.OnBindingSource_recipients_AddingNew);
			this._bindingSource_recipients.ListChanged += new System.ComponentModel.ListChangedEventHandler(this.OnBindingSource_recipients_ListChanged);
			// 
			// _toolStrip_addresses
			// 
			this._toolStrip_addresses.AccessibleDescription = null;
			this._toolStrip_addresses.AccessibleName = null;
			resources.ApplyResources(this._toolStrip_addresses, "_toolStrip_addresses");
			this._toolStrip_addresses.BackgroundImage = null;
			this._errorProvider.SetError(this._toolStrip_addresses, resources.GetString("_toolStrip_addresses.Error"));
			this._toolStrip_addresses.Font = null;
			this._toolStrip_addresses.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._errorProvider.SetIconAlignment(this._toolStrip_addresses, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_toolStrip_addresses.IconAlignment"))));
			this._errorProvider.SetIconPadding(this._toolStrip_addresses, ((int)(resources.GetObject("_toolStrip_addresses.IconPadding"))));
			this._toolStrip_addresses.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._button_addRecipient,
			this._button_removeRecipient,
			this._button_moveUpRecipient,
			this._button_moveDownRecipient});
			this._toolStrip_addresses.Name = "_toolStrip_addresses";
			this._toolStrip_addresses.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// _button_addRecipient
			// 
			this._button_addRecipient.AccessibleDescription = null;
			this._button_addRecipient.AccessibleName = null;
			resources.ApplyResources(this._button_addRecipient, "_button_addRecipient");
			this._button_addRecipient.BackgroundImage = null;
			this._button_addRecipient.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_addRecipient.Name = "_button_addRecipient";
			this._button_addRecipient.Click += new System.EventHandler(this.OnButton_addRecipient_Click);
			// 
			// _button_removeRecipient
			// 
			this._button_removeRecipient.AccessibleDescription = null;
			this._button_removeRecipient.AccessibleName = null;
			resources.ApplyResources(this._button_removeRecipient, "_button_removeRecipient");
			this._button_removeRecipient.BackgroundImage = null;
			this._button_removeRecipient.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_removeRecipient.Name = "_button_removeRecipient";
			this._button_removeRecipient.Click += new System.EventHandler(this.OnButton_removeRecipient_Click);
			// 
			// _button_moveUpRecipient
			// 
			this._button_moveUpRecipient.AccessibleDescription = null;
			this._button_moveUpRecipient.AccessibleName = null;
			resources.ApplyResources(this._button_moveUpRecipient, "_button_moveUpRecipient");
			this._button_moveUpRecipient.BackgroundImage = null;
			this._button_moveUpRecipient.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_moveUpRecipient.Name = "_button_moveUpRecipient";
			this._button_moveUpRecipient.Click += new System.EventHandler(this.OnButton_moveUpRecipient_Click);
			// 
			// _button_moveDownRecipient
			// 
			this._button_moveDownRecipient.AccessibleDescription = null;
			this._button_moveDownRecipient.AccessibleName = null;
			resources.ApplyResources(this._button_moveDownRecipient, "_button_moveDownRecipient");
			this._button_moveDownRecipient.BackgroundImage = null;
			this._button_moveDownRecipient.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this._button_moveDownRecipient.Name = "_button_moveDownRecipient";
			this._button_moveDownRecipient.Click += new System.EventHandler(this.OnButton_moveDownRecipient_Click);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			resources.ApplyResources(this._errorProvider, "_errorProvider");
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
			this._button_edit.Click += new System.EventHandler(this.OnButtonEditSmtp_Click);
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
			// SMSNotificationSettingsEditor
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this._groupBox_adresses);
			this.Controls.Add(this._groupBox_smtp);
			this.Controls.Add(this._groupBox_gsmDevice);
			this._errorProvider.SetError(this, resources.GetString("$this.Error"));
			this.Font = null;
			this._errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
			this._errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
			this.Name = "SMSNotificationSettingsEditor";
			this.Load += new System.EventHandler(this.OnSMSNotificationSettingsEditor_Load);
			this._groupBox_gsmDevice.ResumeLayout(false);
			this._groupBox_gsmDevice.PerformLayout();
			this._panel_gsmDevice.ResumeLayout(false);
			this._panel_gsmDevice.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource_gsmDevices)).EndInit();
			this._groupBox_adresses.ResumeLayout(false);
			this._groupBox_adresses.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._dataGridView_recipients)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource_recipients)).EndInit();
			this._toolStrip_addresses.ResumeLayout(false);
			this._toolStrip_addresses.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._groupBox_smtp.ResumeLayout(false);
			this._groupBox_smtp.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.GroupBox _groupBox_gsmDevice;
		private System.Windows.Forms.TextBox _textBox_balance;
		private System.Windows.Forms.Button _button_balance;
		private System.Windows.Forms.TextBox _textBox_test;
		private System.Windows.Forms.Button _button_test;
		private System.Windows.Forms.ComboBox _comboBox_gsmDevice;
		private System.Windows.Forms.Button _button_editGSMDevices;
		private System.Windows.Forms.GroupBox _groupBox_adresses;
		private System.Windows.Forms.ToolStrip _toolStrip_addresses;
		private System.Windows.Forms.ToolStripButton _button_addRecipient;
		private System.Windows.Forms.ToolStripButton _button_removeRecipient;
		private System.Windows.Forms.ToolStripButton _button_moveUpRecipient;
		private System.Windows.Forms.ToolStripButton _button_moveDownRecipient;
		private System.Windows.Forms.DataGridView _dataGridView_recipients;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.BindingSource _bindingSource_recipients;
		private System.Windows.Forms.Label _label_selectedGSMDevice;
		private System.Windows.Forms.BindingSource _bindingSource_gsmDevices;
		private System.Windows.Forms.Panel _panel_gsmDevice;
		private System.Windows.Forms.DataGridViewTextBoxColumn _column_recipientName;
		private Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewMaskedTextBoxColumn _column_phoneNumber;
		private System.Windows.Forms.DataGridViewTextBoxColumn _column_recipientMail;
		private System.Windows.Forms.GroupBox _groupBox_smtp;
		private System.Windows.Forms.Button _button_edit;
		private System.Windows.Forms.ComboBox _comboBox_smtp;
		private System.Windows.Forms.Label _label_smtp;
	}
}
