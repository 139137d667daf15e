/*
 * Handles the SMS notification message object in the UI, mirroring the email notification
 * controller with SMS icons, control and settings dialog. Its select verb opens a dialog for
 * choosing SMS notification settings from the service found through the notification. Its edit
 * verb opens or reuses a docked editor window. Rename events from the notification and its
 * grandparent tree node are subscribed when a window is created and unsubscribed when it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSms;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using System.ComponentModel;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
	/// <summary>
	/// The edit verb is inherited from the base class and overridden here.
	/// </summary>
	internal sealed class NotificationSMSViewController : NotificationViewController
	{
		/// <summary>
		/// Identifies the settings-selection verb recognized only by this controller.
		/// </summary>
		internal static readonly Guid SELECT_VERB_ID = new Guid("6D6D799C-04B4-428d-9321-C367F22251A5");

		/// <summary>
		/// A typed view of ModelItem, recast on each read.
		/// </summary>
		public Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS NotificationSMS
		{
			get { return (Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS)ModelItem; }
		}

		/// <summary>
		/// Holds the editor control only when DoEditVerb created the window itself.
		/// </summary>
		private NotificationSMSControl NotificationSMSControl { get; set; }

		/// <summary>
		/// Override for library icon
		/// </summary>
		protected override Icon NormalIcon
		{
			get { return LR.GetIcon("sms.ico"); }
		}

		/// <summary>
		/// Override for library icon
		/// </summary>
		protected override Icon LibraryPartIcon
		{
			get { return LR.GetIcon("smslinked.ico"); }
		}

		protected override void OnWindowClosed()
		{
			// Removal must match the two subscriptions added in CreateWindow, or a closed window's
			// handler would stay attached.
			NotificationSMS.NameChanged -= OnNotificationSMS_NameChanged;
			((ObjectModel.Trees.ObjectTreeNode)NotificationSMS.Owner.Owner).NameChanged -= OnNotificationSMS_NameChanged;

			base.OnWindowClosed();
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (SELECT_VERB_ID == verb.Id)
			{
				// Always enabled, regardless of read-only state.
				return true;
			}
			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (SELECT_VERB_ID == verbId)
			{
				DoSelectionVerb();
			}
			// The base implementation runs after the selection dialog closes as well.
			base.DoVerbImpl(verbId);
		}

		public override IWnd CreateWindow(WindowInfo windowInfo)
		{
			// Owner.Owner is cast to ObjectTreeNode, so the notification must sit two levels below
			// a tree node.
			NotificationSMS.NameChanged += OnNotificationSMS_NameChanged;
			((ObjectModel.Trees.ObjectTreeNode)NotificationSMS.Owner.Owner).NameChanged += OnNotificationSMS_NameChanged;

			return base.CreateWindow(windowInfo);
		}

		protected override void DoEditVerb()
		{
			// Looks for a window the shell already holds for this model item before building one.
			Window = Shell.Instance.GetWnd(ModelItem);
			if (Window == null)
			{
				NotificationSMSControl = new NotificationSMSControl
				{
					Dock = DockStyle.Fill,
					Text = ((Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS)ModelItem).FullName
				};

				NotificationSMSControl.OpenNotification(NotificationSMS);

				Window = CreateWindow(ModelItem, NotificationSMSControl, NotificationSMSControl);
                // Sets a 16x16 SMS bitmap as the window icon.
                Window.Icon = new Bitmap(LR.GetIcon("sms.ico").ToBitmap(), 16, 16);
			}

			Window.Show();
		}

		private void OnNotificationSMS_NameChanged(object sender, PropertyChangedEventArgs e)
		{
			// Skips the title update when no window is held.
			if (Window == null)
			{
				return;
			}

			// The title joins the tree node name and the notification name with a dot, for example
			// "Line2.LowLevel".
			Window.Text = ((ObjectModel.Trees.ObjectTreeNode)NotificationSMS.Owner.Owner).Name + "." + NotificationSMS.Name;
		}

		/// <summary>
		/// Selection verb for notification SMS.
		/// </summary>
		private void DoSelectionVerb()
		{
			var notification = (Ralvatix.ObjectModel.NotificationManaging.NotificationSms.NotificationSMS)ModelItem;

			// The result of the service lookup is handed to the selection editor as is.
			ISmsNotificationService settings = (ISmsNotificationService)notification.GetService(typeof(ISmsNotificationService));

			using (PropertySheetSimpleDialog dialog = new PropertySheetSimpleDialog(IsModelItemReadOnly))
			{
				dialog.Verbose = false;
				dialog.Icon = LR.GetIcon("sms.ico");
				dialog.Text = Strings.SMSNotificationSettingsSelection;
				dialog.ShowInTaskbar = false;

				// The editor receives both the SMS service to choose settings from and the
				// notification to apply them to.
				var editor = new SmsNotificationSettingsSelection
											{
												SmsNotificationService = settings,
												NotificationSMS = notification
											};
				dialog.SetControl(editor);

				dialog.ShowDialog();
			}
		}
	}
}
