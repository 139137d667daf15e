using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Email;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{	
    /// <summary>
	/// <para>Represents a class that provides Smtp Server Settings operations.</para>
	/// </summary>
	internal sealed class SmtpServerSettingsViewController : ViewController
	{
		/// <summary>
		/// <para>Represents the edit verb identifier.</para>
		/// </summary>
		internal static readonly Guid EDIT_VERB_ID = new Guid("325C0336-19D1-4609-B20B-436310DA2E40");

		/// <summary>
		/// <para>Function is called to determine if a given verb is currently enabled.</para>
		/// </summary>
		/// <returns>
		/// <para>Whether the verb is enabled. </para>
		/// </returns>
		/// <param name="verb"><para>Verb to check. </para></param>
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Editing is allowed only when the settings are not read-only.
			if (verb.Id == EDIT_VERB_ID)
			{
				return !IsModelItemReadOnly;
			}

			return base.IsVerbEnabledImpl(verb);
		}

		/// <summary>
		/// <para>Performs a given verb operation on the given object.</para>
		/// </summary>
		/// <param name="verbId"><para>Verb identifier. </para></param>
		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == EDIT_VERB_ID)
			{
				// Returns so the base does not also handle the edit verb.
				DoEditVerb();
				return;
			}

			base.DoVerbImpl(verbId);
		}

		/// <summary>
		/// <para>Performs the edit verb operation.</para>
		/// </summary>
		private void DoEditVerb()
		{
			ISMTPServerSettings smtpServerSettings = (ISMTPServerSettings)ModelItem;
			// The simple dialog is opened read-only for read-only items so the values can still be
			// viewed.
			using (PropertySheetSimpleDialog sheet = new PropertySheetSimpleDialog(IsModelItemReadOnly))
			{
				sheet.Text = String.Format("{0} - {1}",
											Strings.SMTPServerSettings,
											smtpServerSettings.Name);
				// Changes made in the sheet are recorded with the current undo policy under this
				// message.
				sheet.UndoPolicy = UndoPolicy.Current;
				sheet.UndoMessage = Strings.SMTPServerSettingsChanged;
				sheet.Icon = LR.GetIcon("Mail2.ico");
				sheet.ShowInTaskbar = false;
				// A fixed, non-maximizable 470 by 332 dialog; MinimumSize is cleared first so the
				// fixed size applies.
				sheet.FormBorderStyle = FormBorderStyle.FixedDialog;
				sheet.MaximizeBox = false;
				sheet.MinimumSize = new System.Drawing.Size(0, 0);
				sheet.Size = new System.Drawing.Size(470, 332);

				SmtpServerInfoEditor editor =
					new SmtpServerInfoEditor(smtpServerSettings);

				sheet.SetControl(editor);
				sheet.ShowDialog();
			}
		}
	}
}
