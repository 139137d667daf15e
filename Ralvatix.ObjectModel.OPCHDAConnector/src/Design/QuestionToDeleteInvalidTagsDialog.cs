/*
 * Builds its whole layout in the constructor: a details list of rejected items fills the form
 * above a bottom panel of Yes and No buttons, whose DialogResult values end the modal dialog as OK
 * or Cancel.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;

namespace Ralvatix.ObjectModel.OPCHDAConnector.Design
{
	/// <summary>
	/// Lists the items the server rejected with their error codes; OK means the caller removes
	/// their tags.
	/// </summary>
	internal sealed class QuestionToDeleteInvalidTagsDialog : Form
	{
		public QuestionToDeleteInvalidTagsDialog(List<KeyValuePair<string, int>> invalidItems)
		{
			Text = Strings.RemoveOldTags;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(480, 320);

			var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			list.Columns.Add(Strings.OPCItemId, 320);
			list.Columns.Add(Strings.ErrorMessage, 120);
			// Each value is shown as unsigned hex, so 255 reads "0xFF" and a negative code such as
			// -1 reads "0xFFFFFFFF".
			foreach (KeyValuePair<string, int> item in invalidItems)
				list.Items.Add(new ListViewItem(new[] { item.Key, "0x" + item.Value.ToString("X", CultureInfo.InvariantCulture) }));

			var okButton = new Button { Text = Strings.Yes, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
			var cancelButton = new Button { Text = Strings.No, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
			var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
			buttons.Controls.Add(okButton);
			buttons.Controls.Add(cancelButton);

			// The bottom panel, added last, is docked first, so the filling list takes only the
			// space left above it.
			Controls.Add(list);
			Controls.Add(buttons);
			// Enter and Escape then close the dialog with OK or Cancel.
			AcceptButton = okButton;
			CancelButton = cancelButton;
		}
	}
}
