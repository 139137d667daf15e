using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
	/// <summary>
	/// <para>Редактор настроек SMS-оповещения.</para>
	/// </summary>
	public sealed partial class SMSNotificationSettingsEditor : UserControl, IPropertySheet
	{
		/// <summary>
		/// <para>Создает экземпляр.</para>
		/// </summary>
		public SMSNotificationSettingsEditor()
		{
			InitializeComponent();

			_dataGridView_recipients.AutoGenerateColumns = false;

			// In MaskedTextBox mask syntax, 0 is a required digit and 9 an optional one.
			_column_phoneNumber.Mask = "+0(999)000-00-00";

			IsHelpAvailable = true;
		}

		/// <summary>
		/// <para>Создает экземпляр.</para>
		/// </summary>
		/// <param name="notificationManager"> Менеджер оповещений. </param>
		/// <param name="settings"> Настройки. </param>
		public SMSNotificationSettingsEditor(INotificationManager notificationManager, SMSNotificationSettings settings) : this()
		{
			NotificationManager = notificationManager;
			Settings = settings;
		}

		#region Свойства

		/// <summary>
		/// <para>Возвращает менеджер оповещений.</para>
		/// </summary>
		public INotificationManager NotificationManager { get; private set; }

		/// <summary>
		/// <para>Возвращает настройки.</para>
		/// </summary>
		public SMSNotificationSettings Settings { get; private set; }

		#endregion

		#region Методы

		/// <summary>
		/// <para>Редактирует настройки SMS-оповещения.</para>
		/// </summary>
		/// <param name="isReadOnly"> Признак возможности только просмотра. </param>
		/// <param name="undoPolicy"> Политика функции отмены/повторения. </param>
		/// <param name="notificationManager"> Менеджер оповещений. </param>
		/// <param name="settings"> Настройки. </param>
		public static void EditSmsSettings(bool isReadOnly, UndoPolicy undoPolicy, INotificationManager notificationManager, ISmsNotificationSettings settings)
		{
			using (var dialog = new PropertySheetSimpleDialog(isReadOnly))
			{
				dialog.Text = string.Format("{0} - {1}", Strings.SMSNotificationSettingsGroup, settings.Name);
				dialog.UndoPolicy = undoPolicy;
				dialog.UndoMessage = Strings.SMSNotificationSettingsChanged;
				dialog.Size = new Size(800, 550);
				dialog.Icon = LR.GetIcon("sms.ico");
				dialog.ShowInTaskbar = false;
				// The cast requires the concrete SMSNotificationSettings type. Any other
				// ISmsNotificationSettings implementation throws InvalidCastException here.
				dialog.SetControl(new SMSNotificationSettingsEditor(notificationManager, (SMSNotificationSettings)settings));

				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// <para>Буфер получателей.</para>
		/// </summary>
		private readonly BindingList<SMSNotificationRecipient> _recipients = new BindingList<SMSNotificationRecipient>();

		#region IPropertySheet Members

		/// <summary>
		/// <para>Возвращает признак наличия внесенных изменений в настройки.</para>
		/// </summary>
		public bool IsDirty { get; set; }

		/// <summary>
		/// <para>Возвращает признак наличия вызова справки.</para>
		/// </summary>
		public bool IsHelpAvailable { get; private set; }

		/// <summary>
		/// <para>Отображает справку.</para>
		/// </summary>
		public void ShowHelp()
		{
			HelpUtilities.ShowTopic(this, "SMSNotificationSettings");
		}

		/// <summary>
		/// <para>Проверяет значения настроек.</para>
		/// </summary>
		/// <param name="message"> Сообщение об ошибке. </param>
		/// <returns> Индикатор успеха. </returns>
		public bool Validate(out string message)
		{
			StringBuilder builder = new StringBuilder();
			if (!ValidateRecipients(out message))
			{
				builder.AppendLine(message);
			}

			message = builder.ToString();
			// AppendLine adds a line break, so any failure yields a non-empty message, and an
			// empty message means success.
			return String.IsNullOrEmpty(message);
		}

		/// <summary>
		/// <para>Сохраняет внесенные в настройки изменения.</para>
		/// </summary>
		public void ApplyChanges()
		{
			if (Settings != null)
			{
				// Through ValueMember, SelectedValue is the item's Name.
				Settings.GsmDeviceName = (string)_comboBox_gsmDevice.SelectedValue;
				Settings.SmtpServerName = (string)_comboBox_smtp.SelectedValue;
				// The list is cleared and then refilled in grid order, so reordering in the grid
				// is kept.
				Settings.Recipients.Clear();
				foreach (SMSNotificationRecipient recipient in _recipients)
				{
					Settings.Recipients.Add(recipient);
				}
			}
		}

		#endregion

		#endregion

		#region Обработка событий формы

		/// <summary>
		/// <para>Происходит при загрузке формы.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnSMSNotificationSettingsEditor_Load(object sender, EventArgs e)
		{
			if (Settings != null)
			{
				foreach (SMSNotificationRecipient recipient in Settings.Recipients)
				{
					// The grid edits clones, so Settings.Recipients stays untouched until
					// ApplyChanges copies the buffer back. Closing without applying leaves the
					// settings as they were.
					_recipients.Add((SMSNotificationRecipient)recipient.Clone());
				}

				_bindingSource_recipients.DataSource = _recipients;

				_bindingSource_gsmDevices.DataSource = FillGsmDevices();
				_comboBox_gsmDevice.DisplayMember = "FullName";
				_comboBox_gsmDevice.ValueMember = "Name";
				if (!String.IsNullOrEmpty(Settings.GsmDeviceName))
				{
					_comboBox_gsmDevice.SelectedValue = Settings.GsmDeviceName;
				}

				_comboBox_smtp.DataSource = new BindingList<SMTPServerSettings>(GetSMTPServers().ToArray());
				_comboBox_smtp.DisplayMember = "Name";
				_comboBox_smtp.ValueMember = "Name";
				if (!String.IsNullOrEmpty(Settings.SmtpServerName))
				{
					_comboBox_smtp.SelectedValue = Settings.SmtpServerName;
				}
			}

			UpdateToolbar();

			// The whole editor is disabled when there is no settings object or service, or when
			// the service is read-only.
			Enabled = Settings != null && Settings.SmsNotificationService != null && !Settings.SmsNotificationService.IsReadOnly;

			// Filling the binding sources and setting SelectedValue above raise ListChanged and
			// SelectedIndexChanged, and both handlers set IsDirty. It is reset last so that a
			// freshly loaded editor starts clean.
			IsDirty = false;

		}

		#region Получатели - действия с получателями

		/// <summary>
		/// <para>Фильтрует доступные шлюзы GSM-сети.</para>
		/// </summary>
		/// <returns> Отфильтрованные шлюзы. </returns>
		private BindingList<GSMDeviceInfo> FillGsmDevices()
		{
			// The placeholder always sits at index 0, so SelectedIndex > 0 means a real device is
			// chosen. Its Name is the not-selected caption, and ApplyChanges stores it through
			// ValueMember like any other item.
			BindingList<GSMDeviceInfo> result = new BindingList<GSMDeviceInfo>
			{
				new GSMDeviceInfo { Name = Strings.GSMDeviceNotSelected, BaudRate = 0, PortName = String.Empty, TimeOutMilliseconds = 0 }
			};

			foreach (IGsmDevice gsmDevice in Settings.SmsNotificationService.GSMDevices)
			{
				result.Add((GSMDeviceInfo)gsmDevice);
			}

			return result;
		}

		private IEnumerable<SMTPServerSettings> GetSMTPServers()
		{
			IEmailNotificationService emailService = (IEmailNotificationService)NotificationManager.GetService(typeof(IEmailNotificationService));
			if (emailService != null)
			{
				// The placeholder is listed first so it lands at index 0. Union also drops
				// duplicates by equality. When no e-mail service is registered, the list is empty
				// and has no placeholder.
				return new[] { new SMTPServerSettings(Strings.SMTPServerNotSelected) }.Union(emailService.SMTPServers.OfType<SMTPServerSettings>());
			}
			return Enumerable.Empty<SMTPServerSettings>();
		}

		/// <summary>
		/// <para>Происходит при нажатии кнопки перемещения выделенного получателя вверх.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButton_moveUpRecipient_Click(object sender, EventArgs e)
		{
			if (_bindingSource_recipients.Position < 0 || _bindingSource_recipients.Position > _bindingSource_recipients.Count)
			{
				return;
			}

			// Перемещаем пункт вверх.
			ArrayUtilities.Move(_recipients, _bindingSource_recipients.Position, true /* вверх */);

			// Selection follows the moved item. The button is enabled only when CanMoveItem allows
			// the step.
			_bindingSource_recipients.Position--;
		}

		/// <summary>
		/// <para>Происходит при нажатии кнопки перемещения выделенного получателя вниз.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButton_moveDownRecipient_Click(object sender, EventArgs e)
		{
			if (_bindingSource_recipients.Position < 0 || _bindingSource_recipients.Position > _bindingSource_recipients.Count)
			{
				return;
			}

			// Перемещаем пункт вниз.
			ArrayUtilities.Move(_recipients, _bindingSource_recipients.Position, false /* вниз */);

			_bindingSource_recipients.Position++;
		}

		/// <summary>
		/// <para>Происходит при добавлении получателя.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButton_addRecipient_Click(object sender, EventArgs e)
		{
			_bindingSource_recipients.AddNew();
		}

		/// <summary>
		/// <para>Происходит при удалении выделенных получателей.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButton_removeRecipient_Click(object sender, EventArgs e)
		{
			// Rows are removed from the highest index down, so each removal leaves the lower
			// indexes still to be removed unchanged. With rows 1 and 3 selected, row 3 goes first
			// and then row 1. In ascending order, removing 1 would shift the old row 3 to index 2,
			// and RemoveAt(3) would hit the wrong row or run past the end.
			foreach (DataGridViewRow row in _dataGridView_recipients.SelectedRows.OfType<DataGridViewRow>().OrderByDescending(row => row.Index))
			{
				_bindingSource_recipients.RemoveAt(row.Index);
			}
		}

		#endregion

		#region Шлюзы GSM-сети - действия со шлюзами

		/// <summary>
		/// <para>Происходит при нажатии кнопки "Проверка баланса".</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButton_balance_Click(object sender, EventArgs e)
		{
			GSMDeviceInfo gsmDevice = (GSMDeviceInfo)_comboBox_gsmDevice.SelectedItem;

			if (String.IsNullOrEmpty(gsmDevice.BalanceRequestCommand))
			{
				MessageBox.Show(this, Strings.GSMDeviceBalanceRequestCommandNotSet, Strings.GSMDeviceSettings, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}

			using (new AutoWaitCursor())
			{
				string balanceResponse;
				if (!SMSNotificationUtilities.GetBalance(gsmDevice, out balanceResponse))
				{
					balanceResponse = String.Format(Strings.GSMDeviceBalanceNotObtained, balanceResponse);
				}

				// The response may span lines, and it is flattened to fit one text line.
				_textBox_balance.Text = balanceResponse.Replace(Environment.NewLine, " ");
			}
		}

		/// <summary>
		/// <para>Происходит при нажатии на кнопку "Тестировать".</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButton_test_Click(object sender, EventArgs e)
		{
			GSMDeviceInfo gsmDevice = (GSMDeviceInfo)_comboBox_gsmDevice.SelectedItem;

			_textBox_test.Text = SMSNotificationUtilities.IsGsmDeviceConnected(gsmDevice.PortName, gsmDevice.BaudRate, gsmDevice.TimeOutMilliseconds)
				? Strings.GSMDeviceIsConnected
				: Strings.GSMDeviceIsNotConnected;
		}

		/// <summary>
		/// <para>Происходит при нажатии на кнопку настройки.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButton_editGSMDevices_Click(object sender, EventArgs e)
		{
			if (Settings == null)
			{
				return;
			}

			try
			{
				// Undo is enabled only for the nested editor's lifetime. The finally block
				// disables it again even if that editor throws.
				UndoPolicy.Current.EnableUndo();

				// The read-only state is derived from Enabled, which the Load handler sets from
				// the service's IsReadOnly.
				GSMDevicesEditor.EditGsmDevices(!Enabled, UndoPolicy.Current, (ISmsNotificationService)Settings.NotificationService);
			}
			finally
			{
				UndoPolicy.Current.DisableUndo();
			}

			int position = _bindingSource_gsmDevices.Position;
			_bindingSource_gsmDevices.DataSource = FillGsmDevices();
			// The previous position is kept if it still exists and otherwise falls back to 0, the
			// placeholder. For example, position 3 in a list that now has 3 items becomes 0.
			_bindingSource_gsmDevices.Position = position < _bindingSource_gsmDevices.Count ? position : 0;

			// The |= keeps an earlier dirty state. The editor also becomes dirty if the device
			// list or any single device changed in the nested editor.
			IsDirty |= Settings.SmsNotificationService.GSMDevices.IsDirty || Settings.SmsNotificationService.GSMDevices.Any(d => d.IsDirty);
		}


		/// <summary>
		/// <para>Происходит при нажатии кнопки редактирования списка SMTP-серверов.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnButtonEditSmtp_Click(object sender, EventArgs e)
		{
			if (Settings == null)
			{
				return;
			}

			IEmailNotificationService emailService = (IEmailNotificationService)NotificationManager.GetService(typeof(IEmailNotificationService));
			if (emailService == null)
			{
				return;
			}

			try
			{
				UndoPolicy.Current.EnableUndo();

				SmtpServersEditor.EditSmtpServers(!Enabled, UndoPolicy.Current, emailService);
			}
			finally
			{
				UndoPolicy.Current.DisableUndo();
			}


			string selectedName = _comboBox_smtp.SelectedValue as string;
			SMTPServerSettings[] servers = GetSMTPServers().ToArray();
			_comboBox_smtp.DataSource = new BindingList<SMTPServerSettings>(servers);
			// The choice is kept by name, not by position. If the name is gone, it falls back to 0.
			int position = Array.FindIndex(servers, server => server.Name == selectedName);
			_comboBox_smtp.SelectedIndex = position >= 0 ? position : 0;

			IsDirty |= emailService.SMTPServers.IsDirty || emailService.SMTPServers.Any(s => s.IsDirty);
		}

		#endregion

		#region Обработка события грида

		private void OnBindingSource_recipients_AddingNew(object sender, AddingNewEventArgs e)
		{
			// The default name is made unique among the existing names, so a new row passes the
			// name check.
			string name = ArrayUtilities.CreateUniqueName(this._bindingSource_recipients.List
				.OfType<ISmsNotificationRecipient>()
				.Select(recipient => recipient.Name).ToArray(), Strings.RecipientDefaultName);

			// The binding source adds this object instead of constructing one itself.
			e.NewObject = new SMSNotificationRecipient(name);
		}

		private void OnBindingSource_recipients_ListChanged(object sender, ListChangedEventArgs e)
		{
			IsDirty = true;
		}

		private void OnDataGridView_recipients_SelectionChanged(object sender, EventArgs e)
		{
			// A selection change also re-runs validation so the error marks stay current.
			UpdateToolbar();
			string message;
			Validate(out message);
		}

		private void OnDataGridView_recipients_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			string message;
			Validate(out message);
		}

		private void OnDataGridView_recipients_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
		{
			string message;
			Validate(out message);
		}

		private void OnDataGridView_recipients_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			if (e.ColumnIndex == this._column_recipientName.Index)
			{
				string message;
				ValidateRecipientName((string)e.FormattedValue, out message);
				// Cancelling keeps the user in the cell until the name is non-empty.
				e.Cancel = !String.IsNullOrEmpty(message);
				_dataGridView_recipients.Rows[e.RowIndex].ErrorText = message;
			}
		}

		#endregion
		#endregion

		/// <summary>
		/// <para>Обновляет состояние кнопок панели инструментов.</para>
		/// </summary>
		private void UpdateToolbar()
		{
			this._button_removeRecipient.Enabled = this._dataGridView_recipients.SelectedRows.Count > 0;

			// Moving is offered only with exactly one row selected.
			this._button_moveUpRecipient.Enabled = this._dataGridView_recipients.SelectedRows.Count == 1 && ArrayUtilities.CanMoveItem(this._recipients, this._bindingSource_recipients.Current, -1);
			this._button_moveDownRecipient.Enabled = this._dataGridView_recipients.SelectedRows.Count == 1 && ArrayUtilities.CanMoveItem(this._recipients, this._bindingSource_recipients.Current, +1);
		}

		#region Работа с параметрами получателя

		/// <summary>
		/// <para>Проверяет корректность задания электронной почты.</para>
		/// </summary>
		/// <param name="email"> Адрес электронной почты. </param>
		/// <param name="message"> Сообщение об ошибке. </param>
		/// <returns> Признак корректности адреса. </returns>
		private static bool ValidateEmail(string email, out string message)
		{
			// An empty address is allowed, and only a non-empty one must pass VerifyEmail.
			message = String.IsNullOrEmpty(email) || EmailUtilities.VerifyEmail(email) ? null : Strings.EmailAddressNotCorrect;
			return String.IsNullOrEmpty(message);
		}

		/// <summary>
		/// <para>Проверяет корректность задания телефонного номера.</para>
		/// </summary>
		/// <param name="phoneNumber"> Телефонный номер. </param>
		/// <param name="message"> Сообщение об ошибке. </param>
		/// <returns> Признак корректности телефонного номера. </returns>
		private static bool ValidatePhoneNumber(string phoneNumber, out string message)
		{
			message = null;
			// An empty number is allowed, and only a non-empty one is checked.
			if (!string.IsNullOrEmpty(phoneNumber) && !SMSNotificationUtilities.IsPhoneNumberCorrect(phoneNumber))
			{
				message = Strings.PhoneNumberNotCorrect;
			}

			return String.IsNullOrEmpty(message);
		}

		/// <summary>
		/// <para>Проверяет корректность задания имени получателя.</para>
		/// </summary>
		/// <param name="name"> Имя получателя. </param>
		/// <param name="message"> Сообщение об ошибке. </param>
		/// <returns> Признак корректности имени. </returns>
		private static bool ValidateRecipientName(string name, out string message)
		{
			message = null;
			if (String.IsNullOrEmpty(name))
			{
				message = Strings.RecipientNameNotSet;
			}

			return String.IsNullOrEmpty(message);
		}

		#endregion

		/// <summary>
		/// <para>Происходит при смене настроек шлюза GSM-сети.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnComboBox_gsmDevice_SelectedIndexChanged(object sender, EventArgs e)
		{
			_panel_gsmDevice.Enabled = _comboBox_gsmDevice.SelectedIndex > 0;
			if (_panel_gsmDevice.Enabled)
			{
				IGsmDevice gsmDevice = (IGsmDevice)_comboBox_gsmDevice.SelectedItem;
				// The balance button is enabled only when a balance request command is set. The
				// click handler checks this again.
				_button_balance.Enabled = !String.IsNullOrEmpty(gsmDevice.BalanceRequestCommand);
			}

			_errorProvider.SetError(_comboBox_gsmDevice, null);

			IsDirty = true;
		}

		/// <summary>
		/// <para>Происходит при смене SMTP-сервера.</para>
		/// </summary>
		/// <param name="sender"> Источник события. </param>
		/// <param name="e"> Аргументы события. </param>
		private void OnComboBox_smtp_SelectionChangeCommitted(object sender, EventArgs e)
		{
			IsDirty = true;
		}

		/// <summary>
		/// <para>Проверяет значения получателей.</para>
		/// </summary>
		/// <param name="message"> Сообщение об ошибке. </param>
		/// <returns> Индикатор успеха проверки. </returns>
		private bool ValidateRecipients(out string message)
		{
			message = null;

			foreach (DataGridViewRow row in _dataGridView_recipients.Rows)
			{
				// Old marks are cleared first so that cells fixed since the last pass lose their
				// error.
				row.ErrorText = null;
				foreach (DataGridViewCell cell in row.Cells)
				{
					cell.ErrorText = null;
				}


				SMSNotificationRecipient recipient = (SMSNotificationRecipient)row.DataBoundItem;

				// Each check overwrites message, so after the loop it holds only the last check's
				// result. The summary below decides success from the ErrorText marks instead.
				if (!ValidateRecipientName(recipient.Name, out message))
				{
					row.Cells[_column_recipientName.Index].ErrorText = message;
				}

				if (!ValidatePhoneNumber(recipient.PhoneNumber, out message))
				{
					row.Cells[_column_phoneNumber.Index].ErrorText = message;
				}

				if (!ValidateEmail(recipient.eMail, out message))
				{
					row.Cells[_column_recipientMail.Index].ErrorText = message;
				}
			}

			// Success is judged only by the error marks left on rows and cells.
			if (_dataGridView_recipients.Rows.OfType<DataGridViewRow>().Any(row => !string.IsNullOrEmpty(row.ErrorText) || row.Cells.OfType<DataGridViewCell>().Any(cell => !string.IsNullOrEmpty(cell.ErrorText))))
			{
				message = Strings.RecipientsContainsError;

			}

			return String.IsNullOrEmpty(message);
		}
	}
}
