/*
 * Handles the email notification message object in the UI, with icons, a settings-selection verb
 * and an editor window. The edit verb reuses an open shell window for the model item or builds a
 * new one around a NotificationEmailControl. CreateWindow subscribes a shared handler to
 * NameChanged on both the notification and the tree node two owners above it. OnWindowClosed
 * removes both subscriptions. The handler keeps the window title as "node.notification" while the
 * window exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
	/// <summary>
	/// The base class supplies the edit verb that this class overrides.
	/// </summary>
	internal sealed class NotificationEmailViewController : NotificationViewController
	{
		/// <summary>
		/// The selection verb is handled here and is always enabled.
		/// </summary>
		internal static readonly Guid SELECT_VERB_ID = new Guid("9F7E44C4-E680-4355-A149-579A65136054");

		/// <summary>
		/// Casts ModelItem again on every access, with no caching.
		/// </summary>
		internal Ralvatix.ObjectModel.NotificationManaging.NotificationEmail.NotificationEmail NotificationEmail
		{
			get { return (Ralvatix.ObjectModel.NotificationManaging.NotificationEmail.NotificationEmail) ModelItem; }
		}

		/// <summary>
		/// Set only when DoEditVerb builds a new window; it stays unset when an existing window is
		/// reused.
		/// </summary>
		NotificationEmailControl NotificationEmailControl { get; set; }

		/// <summary>
		/// Override for library icon
		/// </summary>
		protected override Icon NormalIcon
		{
			// Icon for a notification that belongs to this item directly.
			get { return LR.GetIcon("Mail2.ico"); }
		}

		/// <summary>
		/// Override for library icon
		/// </summary>
		protected override Icon LibraryPartIcon
		{
			// Icon for a notification linked in from a library.
			get { return LR.GetIcon("Mail2linked.ico"); }
		}

		protected override void OnWindowClosed()
		{
			// Unsubscribes the same two events that CreateWindow subscribed, so closed windows no
			// longer react to renames.
			NotificationEmail.NameChanged -= OnNotificationEmail_NameChanged;
			((ObjectModel.Trees.ObjectTreeNode)NotificationEmail.Owner.Owner).NameChanged -= OnNotificationEmail_NameChanged;

			base.OnWindowClosed();
		}

		private void OnNotificationEmail_NameChanged(object sender, PropertyChangedEventArgs e)
		{
			// A rename that arrives while no window is held is ignored.
			if (Window == null)
			{
				return;
			}

			// For example, tree node "Pump1" and notification "Alarm" give the title
			// "Pump1.Alarm".
			Window.Text = ((ObjectModel.Trees.ObjectTreeNode)NotificationEmail.Owner.Owner).Name + "." + NotificationEmail.Name;
		}

		/// <summary>
		/// Selection verb for notification email.
		/// </summary>
		private void DoSelectionVerb()
		{
			NotificationManaging.NotificationEmail.NotificationEmail notification = (NotificationManaging.NotificationEmail.NotificationEmail) ModelItem;

			// The email service is looked up through the notification itself and passed to the
			// editor unchanged.
			IEmailNotificationService settings = (IEmailNotificationService) notification.GetService(typeof (IEmailNotificationService));

			// The dialog inherits the model item's read-only state, although the verb itself is
			// enabled either way.
			using (PropertySheetSimpleDialog dialog = new PropertySheetSimpleDialog(IsModelItemReadOnly))
			{
				dialog.Verbose = false;
				dialog.Icon = LR.GetIcon("Mail2.ico");
				dialog.Text = Strings.EmailNotificationSettingsSelection;
				dialog.ShowInTaskbar = false;

				EmailNotificationSettingsSelection editor = new EmailNotificationSettingsSelection
				                                            	{
				                                            		NotificationService = settings,
				                                            		Notification = notification
				                                            	};
				dialog.SetControl(editor);

				dialog.ShowDialog();
			}
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Selection stays enabled even for read-only items; read-only is enforced by the
			// dialog instead.
			if (SELECT_VERB_ID == verb.Id)
			{
				return true;
			}
			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			// There is no early return, so base.DoVerbImpl also receives the selection verb.
			if (SELECT_VERB_ID == verbId)
			{
				DoSelectionVerb();
			}
			base.DoVerbImpl(verbId);
		}

		public override IWnd CreateWindow(WindowInfo windowInfo)
		{
			// Both handlers are attached before the base creates the window, so renames during
			// creation already update its title.
			NotificationEmail.NameChanged += OnNotificationEmail_NameChanged;
			((ObjectModel.Trees.ObjectTreeNode)NotificationEmail.Owner.Owner).NameChanged += OnNotificationEmail_NameChanged;

			return base.CreateWindow(windowInfo);
		}

		protected override void DoEditVerb()
		{
			// An existing shell window for this model item is reused instead of opening a second
			// one.
			Window = Shell.Instance.GetWnd(ModelItem);
			if (Window == null)
			{
				NotificationEmailControl = new NotificationEmailControl
				{
					Dock = DockStyle.Fill,
					Text = ((Ralvatix.ObjectModel.NotificationManaging.NotificationEmail.NotificationEmail)ModelItem).FullName
				};

				// The notification is loaded into the control before the control is wrapped in a
				// window.
				NotificationEmailControl.OpenNotification(NotificationEmail);

				Window = CreateWindow(ModelItem, NotificationEmailControl, NotificationEmailControl);
                // The window icon is rescaled to 16x16 from the mail icon.
                Window.Icon = new Bitmap(LR.GetIcon("Mail2.ico").ToBitmap(), 16, 16);
			}

			// The window is shown in both cases, whether found or newly created.
			Window.Show();
		}
	}
}
