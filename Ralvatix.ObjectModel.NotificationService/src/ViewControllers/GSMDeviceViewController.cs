using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.NotificationService.Design;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationService.Sms;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Sms;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.NotificationService.ViewControllers
{
	/// <summary>
	/// <para>Represents a class that provides GSM Device operations.</para>
	/// </summary>
	internal sealed class GSMDeviceViewController : ViewController
	{
		/// <summary>
		/// <para>Represents the edit verb identifier.</para>
		/// </summary>
		internal static readonly Guid EDIT_VERB_ID = new Guid("018E235D-1C0F-4703-A9E4-891B343577F7");

		/// <summary>
		/// <para>Function is called to determine if a given verb is currently enabled.</para>
		/// </summary>
		/// <returns>
		/// <para>Whether the verb is enabled. </para>
		/// </returns>
		/// <param name="verb"><para>Verb to check. </para></param>
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Editing is allowed only when the device is not read-only.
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
			// The cast requires the model item to be a GSMDeviceInfo, not just any IGsmDevice.
			var gsmDevice = (GSMDeviceInfo)ModelItem;
			using (PropertySheetSimpleDialog sheet = new PropertySheetSimpleDialog(IsModelItemReadOnly))
			{
				sheet.Text = String.Format("{0} - {1}",
											Strings.GSMDeviceSettings,
											gsmDevice.Name);
				// Device changes are recorded with the current undo policy under this message.
				sheet.UndoPolicy = UndoPolicy.Current;
				sheet.UndoMessage = Strings.GSMDeviceChanged;
				sheet.Icon = LR.GetIcon("sms.ico");
				sheet.ShowInTaskbar = false;
				
				GSMDeviceInfoEditor editor = new GSMDeviceInfoEditor(gsmDevice);
				sheet.SetControl(editor);

				sheet.ShowDialog();
			}
		}
	}
}
