/*
 * Edits the SMS notification service's GSM devices as a grid over cloned copies, with add and
 * remove buttons. EditGsmDevices shows it in a modal property sheet dialog with the given undo
 * policy. Validate rejects empty or repeated names. ApplyChanges replaces the service's device
 * list with the edited copies.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
	/// <summary>
	/// Lists the GSM devices of the SMS notification service in a grid (name, port, baud rate,
	/// timeout, description, balance command); the list is written back as a whole on apply.
	/// </summary>
	public sealed class GSMDevicesEditor : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		/// <summary>
		/// Working copies; the service's own devices are untouched until apply.
		/// </summary>
		private readonly BindingList<GSMDeviceInfo> _gsmDevices = new BindingList<GSMDeviceInfo>();
		private readonly DataGridView _dataGridView = new DataGridView();
		private readonly ToolStrip _toolStrip = new ToolStrip();

		public GSMDevicesEditor(ISmsNotificationService notificationService, bool modelIsReadOnly)
		{
			NotificationService = notificationService;
			foreach (IGsmDevice device in notificationService.GSMDevices)
				_gsmDevices.Add((GSMDeviceInfo)device.Clone());
			// Subscribed after filling, so the initial copies do not mark the sheet dirty.
			_gsmDevices.ListChanged += (sender, e) => IsDirty = true;

			_toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			// A read-only model disables both the buttons and the grid cells.
			_toolStrip.Enabled = !modelIsReadOnly;
			_toolStrip.Items.Add("+", null, (sender, e) => _gsmDevices.Add(new GSMDeviceInfo { Name = GetUniqueName() }));
			// A minus sign: a ToolStrip makes a separator of an item named "-".
			_toolStrip.Items.Add("\u2212", null, OnButton_remove_Click);

			_dataGridView.Dock = DockStyle.Fill;
			_dataGridView.ReadOnly = modelIsReadOnly;
			// Rows come only from the add button, which gives each new device a unique name.
			_dataGridView.AllowUserToAddRows = false;
			_dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			// The device's settings under the names its editor gives them, not every property of the device.
			_dataGridView.AutoGenerateColumns = false;
			// Each pair is the bound property name and its column header.
			foreach (string[] column in new[] { new[] { "Name", "Name" }, new[] { "PortName", "Port" }, new[] { "BaudRate", "Baud rate" }, new[] { "TimeOutMilliseconds", "Timeout, ms" }, new[] { "Description", "Description" }, new[] { "BalanceRequestCommand", "Balance request" } })
				_dataGridView.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column[0], HeaderText = column[1] });
			_dataGridView.DataSource = _gsmDevices;

			Controls.Add(_dataGridView);
			Controls.Add(_toolStrip);
		}

		public static void EditGsmDevices(bool isReadOnly, UndoPolicy undoPolicy, ISmsNotificationService notificationService)
		{
			Constraints.ParameterNotNull(notificationService, "notificationService");

			using (var dialog = new PropertySheetSimpleDialog(isReadOnly))
			{
				dialog.Text = Strings.GSMDevicesSettings;
				dialog.UndoPolicy = undoPolicy;
				dialog.UndoMessage = Strings.GSMDevicesSettingsChanged;
				dialog.Icon = LR.GetIcon("sms.ico");
				dialog.Size = new Size(600, 400);
				dialog.ShowInTaskbar = false;

				dialog.SetControl(new GSMDevicesEditor(notificationService, isReadOnly));
				dialog.ShowDialog();
			}
		}

		public ISmsNotificationService NotificationService { get; private set; }
		public bool IsDirty { get; set; }

		public bool IsHelpAvailable
		{
			get { return false; }
		}

		public void ShowHelp()
		{
		}

		/// <summary>
		/// Empty names are reported before duplicates. Names are compared case-sensitively, so
		/// "Modem" and "modem" both pass, while two "Modem" entries give NameIsNotUnique.
		/// </summary>
		public bool Validate(out string message)
		{
			message = null;
			if (_gsmDevices.Any(device => string.IsNullOrEmpty(device.Name)))
				message = Strings.NameIsEmpty;
			else if (_gsmDevices.GroupBy(device => device.Name).Any(group => group.Count() > 1))
				message = Strings.NameIsNotUnique;
			return message == null;
		}

		public void ApplyChanges()
		{
			// The service ends up holding the edited copies themselves, not the devices it had
			// before.
			NotificationService.GSMDevices.Clear();
			foreach (GSMDeviceInfo device in _gsmDevices)
				NotificationService.GSMDevices.Add(device);
		}

		private void OnButton_remove_Click(object sender, EventArgs e)
		{
			// The selection is copied to an array first, because removing from the bound list
			// changes SelectedRows during enumeration; each row's Index is read when that row is
			// removed.
			foreach (DataGridViewRow row in _dataGridView.SelectedRows.Cast<DataGridViewRow>().ToArray())
				_gsmDevices.RemoveAt(row.Index);
		}

		private string GetUniqueName()
		{
			// Tries the default name, then the default name followed by 1, 2 and so on; if the
			// default name and the default name with 1 are taken, it returns the default name with
			// 2.
			string name = Strings.GsmDeviceDefaultName;
			for (int i = 1; _gsmDevices.Any(device => device.Name == name); i++)
				name = Strings.GsmDeviceDefaultName + i;
			return name;
		}
	}
}
