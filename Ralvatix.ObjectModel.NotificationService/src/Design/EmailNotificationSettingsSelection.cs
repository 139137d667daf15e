/*
 * Shows the e-mail notification service's settings sets as a checkable list and records which ones
 * a notification uses. On load it fills one row per settings set (name and recipients), checking
 * those whose name is already in the notification's list. On apply it writes the names of the
 * checked rows back to the notification. Settings sets are matched by name only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
	/// <summary>
	/// Lets the user check the e-mail settings sets a notification sends to (the e-mail twin of
	/// SmsNotificationSettingsSelection).
	/// </summary>
	public sealed class EmailNotificationSettingsSelection : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		private readonly ListView _listView_settings = new ListView
		{
			CheckBoxes = true,
			Dock = DockStyle.Fill,
			FullRowSelect = true,
			View = View.Details
		};

		public EmailNotificationSettingsSelection()
		{
			_listView_settings.Columns.Add("Name", 150);
			_listView_settings.Columns.Add("Recipients", 300);
			// Any check change marks the sheet dirty, including the checks set while the list is
			// filled.
			_listView_settings.ItemChecked += (sender, e) => IsDirty = true;
			Controls.Add(_listView_settings);
			// The list is filled on Load, so NotificationService and Notification must be assigned
			// before the control is shown.
			Load += OnEmailNotificationSettingsSelection_Load;
		}

		#region public properties

		public IEmailNotificationService NotificationService { get; set; }
		public NotificationManaging.NotificationEmail.NotificationEmail Notification { get; set; }

		public bool IsDirty { get; set; }

		#endregion

		public bool IsHelpAvailable
		{
			get { return false; }
		}

		public void ShowHelp()
		{
		}

		public bool Validate(out string message)
		{
			message = null;
			return true;
		}

		public void ApplyChanges()
		{
			// With no notification assigned, nothing is written; otherwise the notification's list
			// is replaced by the names from the first column of the checked rows, in list order.
			if (Notification != null)
				Notification.EmailSettings = _listView_settings.CheckedItems.OfType<ListViewItem>().Select(item => item.Text).ToList();
		}

		private void OnEmailNotificationSettingsSelection_Load(object sender, EventArgs e)
		{
			_listView_settings.BeginUpdate();
			_listView_settings.Items.Clear();
			// With no service the list stays empty.
			if (NotificationService != null)
			{
				foreach (IEmailNotificationSettings settings in NotificationService.Settings)
				{
					_listView_settings.Items.Add(new ListViewItem(new[] { settings.Name, settings.GetRecipientsDescription() })
					{
						Tag = settings,
						Checked = Notification != null && Notification.EmailSettings.Contains(settings.Name)
					});
				}
			}
			_listView_settings.EndUpdate();
			// Reset here because filling the list fires ItemChecked and would otherwise leave the
			// sheet dirty.
			IsDirty = false;
		}
	}
}
