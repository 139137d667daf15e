/*
 * Shows the SMS notification service's settings groups as a checkbox list and writes the checked
 * set back into the notification's SMS settings. On load it fills the list from
 * SmsNotificationService, ticking groups whose name already appears in NotificationSMS, then
 * clears IsDirty; later checking or unchecking an item sets it again. ApplyChanges matches by
 * name, adding checked groups that are missing and removing entries that are no longer checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
	public sealed partial class SmsNotificationSettingsSelection : UserControl, IPropertySheet, IDirtyState, IHelpAvailable
	{
		public SmsNotificationSettingsSelection()
		{
			InitializeComponent();

			IsHelpAvailable = true;
		}

		#region public properties

		public NotificationServiceInterfaces.Sms.ISmsNotificationService SmsNotificationService { get; set; }
		public NotificationManaging.NotificationSms.INotificationSms NotificationSMS { get; set; }

		public NotificationServiceInterfaces.INotificationSettings[] CheckedItems
		{
			get
			{
				// Each item's Tag holds the settings object stored by CreateSettingsItem, which
				// this cast relies on.
				return _listView_settings.CheckedItems.OfType<ListViewItem>().Select(item => (NotificationServiceInterfaces.INotificationSettings)item.Tag).ToArray();
			}
		}

		public bool IsDirty { get; set; }

		#endregion

		public bool IsHelpAvailable { get; private set; }
		public void ShowHelp() { }

		public bool Validate(out string message)
		{
			message = null;
			return true;
		}

		public void ApplyChanges()
		{
			if (NotificationSMS != null)
			{
				// For example, a checked group "Ops" with no SMSsettings entry named "Ops" gets a
				// new SettingsInfo.
				foreach (var checkedSettings in CheckedItems.Where(checkedSettings => NotificationSMS.SMSsettings.All(settings => settings.SettingsGroupName != checkedSettings.Name)))
					NotificationSMS.SMSsettings.Add(new NotificationManaging.NotificationSms.SettingsInfo(checkedSettings.Name));

				// ToArray takes a snapshot first, so removing entries does not change the
				// collection being enumerated.
				foreach (var settings in NotificationSMS.SMSsettings.Where(settings => CheckedItems.All(checkedSettings => checkedSettings.Name != settings.SettingsGroupName)).ToArray())
					NotificationSMS.SMSsettings.Remove(settings);
			}
		}

		void OnSmsNotificationSettingsSelection_Load(object sender, EventArgs e)
		{
			FillSettingsList();

			// Reset after filling, because adding pre-checked items can raise ItemChecked and mark
			// the page dirty.
			IsDirty = false;
		}

		void OnListView_settings_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			IsDirty = true;
		}

		void FillSettingsList()
		{
			try
			{
				_listView_settings.BeginUpdate();
				_listView_settings.Items.Clear();

				// Without a service the list stays empty, and the finally block still ends the
				// update.
				if (SmsNotificationService == null)
					return;

				foreach (var settings in SmsNotificationService.Settings)
					_listView_settings.Items.Add(CreateSettingsItem(settings));
			}
			finally
			{
				_listView_settings.EndUpdate();
			}
		}

		ListViewItem CreateSettingsItem(NotificationServiceInterfaces.Sms.ISmsNotificationSettings settings)
		{
			return new ListViewItem(new[] {settings.Name, settings.GetRecipientsDescription()})
			{
				Tag = settings,
				Checked = NotificationSMS != null && NotificationSMS.SMSsettings.Any(smsSettings => smsSettings.SettingsGroupName == settings.Name)
			};
		}
	}
}
