/*
 * Builds one text from every licence of LicenseManager: its component name, its licensed
 * parameters and a blank line. The text is shown in a read-only, scrolling text box that fills the
 * window above a Close button.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ralvatix.SCADA.Core.Resources;
using Ralvatix.Tools.Security;

namespace Ralvatix.SCADA.Core.ViewControllers
{
	/// <summary>
	/// Missing from the first commit: shows what the registration allows, component by component
	/// (each registered licence's licensed parameters), read only.
	/// </summary>
	internal sealed class LicensedParamsViewerForm : Form
	{
		public LicensedParamsViewerForm()
		{
			Text = Strings.LicensedParams;
			Size = new Size(480, 360);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;

			var text = new StringBuilder();
			foreach (LicenseBase license in LicenseManager.Licenses)
			{
				text.AppendLine(license.ComponentName);
				text.AppendLine(license.GetLicensedParamsInfo());
				text.AppendLine();
			}

			var box = new TextBox
			{
				Dock = DockStyle.Fill,
				Multiline = true,
				ReadOnly = true,
				ScrollBars = ScrollBars.Both,
				Text = text.ToString()
			};
			var closeButton = new Button { Text = Strings.Close, DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			// The Fill text box is added before the Bottom button, so the button takes its strip
			// and the text box fills the rest.
			Controls.Add(box);
			Controls.Add(closeButton);
			// With CancelButton set and a DialogResult on the button, both the button and Esc
			// close the dialog when it is shown modally.
			CancelButton = closeButton;
		}
	}
}
