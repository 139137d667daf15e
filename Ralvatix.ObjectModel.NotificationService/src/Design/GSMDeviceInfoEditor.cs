/*
 * Edits one GSM device through a two-column form of labels and editors. The constructor copies the
 * device's values into the editors and builds the rows. ApplyChanges writes every editor's value
 * back to the same device instance. Validate only rejects an empty name.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
	/// <summary>
	/// Edits one GSM device: name, serial port, baud rate, timeout, description and the balance
	/// request command; the values are written to the device on apply.
	/// </summary>
	public sealed class GSMDeviceInfoEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		private readonly GSMDeviceInfo _gsmDevice;
		private readonly TextBox _textBox_name = new TextBox();
		private readonly ComboBox _comboBox_port = new ComboBox();
		/// <summary>
		/// The minimum stays at the NumericUpDown default of zero.
		/// </summary>
		private readonly NumericUpDown _numeric_baudRate = new NumericUpDown { Maximum = 921600 };
		private readonly NumericUpDown _numeric_timeout = new NumericUpDown { Maximum = 600000 };
		private readonly TextBox _textBox_description = new TextBox();
		private readonly TextBox _textBox_balanceCommand = new TextBox();

		public GSMDeviceInfoEditor(GSMDeviceInfo gsmDevice)
		{
			Constraints.ParameterNotNull(gsmDevice, "gsmDevice");
			_gsmDevice = gsmDevice;

			// Offers the serial ports found on this machine.
			_comboBox_port.Items.AddRange(SerialPort.GetPortNames());
			_textBox_name.Text = gsmDevice.Name;
			// Setting Text keeps a stored port name even if it is not in the list.
			_comboBox_port.Text = gsmDevice.PortName;
			// NumericUpDown throws when Value falls outside its range, so a stored rate above
			// 921600 or below zero fails here.
			_numeric_baudRate.Value = gsmDevice.BaudRate;
			_numeric_timeout.Value = gsmDevice.TimeOutMilliseconds;
			_textBox_description.Text = gsmDevice.Description;
			_textBox_balanceCommand.Text = gsmDevice.BalanceRequestCommand;

			// With two columns, controls added in sequence fill label then editor, one row per
			// setting.
			var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
			AddRow(layout, "Name", _textBox_name);
			AddRow(layout, "Port", _comboBox_port);
			AddRow(layout, "Baud rate", _numeric_baudRate);
			AddRow(layout, "Timeout, ms", _numeric_timeout);
			AddRow(layout, "Description", _textBox_description);
			AddRow(layout, "Balance request", _textBox_balanceCommand);
			Controls.Add(layout);
		}

		public bool IsDirty { get; set; }

		public bool IsHelpAvailable
		{
			get { return false; }
		}

		public void ShowHelp()
		{
		}

		public bool Validate(out string message)
		{
			// Only the name is checked; an empty port or command is accepted.
			message = string.IsNullOrEmpty(_textBox_name.Text) ? Strings.NameIsEmpty : null;
			return message == null;
		}

		public void ApplyChanges()
		{
			_gsmDevice.Name = _textBox_name.Text;
			_gsmDevice.PortName = _comboBox_port.Text;
			// The decimal values are whole numbers because no decimal places are set, so the cast
			// to int loses nothing.
			_gsmDevice.BaudRate = (int)_numeric_baudRate.Value;
			_gsmDevice.TimeOutMilliseconds = (int)_numeric_timeout.Value;
			_gsmDevice.Description = _textBox_description.Text;
			_gsmDevice.BalanceRequestCommand = _textBox_balanceCommand.Text;
		}

		/// <summary>
		/// Editors are hooked here, after the constructor has set their values, so loading does not
		/// mark the sheet dirty.
		/// </summary>
		private void AddRow(TableLayoutPanel layout, string label, Control editor)
		{
			editor.Dock = DockStyle.Fill;
			editor.TextChanged += (sender, e) => IsDirty = true;
			layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
			layout.Controls.Add(editor);
		}
	}
}
