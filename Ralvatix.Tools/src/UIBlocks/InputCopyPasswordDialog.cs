/*
 * Builds a fixed-size dialog in code with a project number box, a masked password box, and OK and
 * Cancel buttons. OK stays disabled until the project number holds some non-space text. The caller
 * reads ProjectNumber and Password after the dialog returns.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// Asks for the project number and the password that lock or unlock a copy of a project, beside
	/// <see cref="InputPasswordDialog"/>; OK needs a project number.
	/// </summary>
	public class InputCopyPasswordDialog : Form
	{
		private readonly TextBox m_projectNumberTextBox;
		private readonly TextBox m_passwordTextBox;
		private readonly Button m_okButton;

		public InputCopyPasswordDialog()
		{
			var numberLabel = new Label { Text = "Project number:", AutoSize = true, Location = new Point(12, 15) };
			m_projectNumberTextBox = new TextBox { Location = new Point(120, 12), Size = new Size(200, 20) };
			var passwordLabel = new Label { Text = "Password:", AutoSize = true, Location = new Point(12, 45) };
			m_passwordTextBox = new TextBox { Location = new Point(120, 42), Size = new Size(200, 20), UseSystemPasswordChar = true };
			m_okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(164, 75), Enabled = false };
			var cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(245, 75) };
			// Only non-space characters count, so a number made only of spaces keeps OK disabled.
			m_projectNumberTextBox.TextChanged += (sender, e) => m_okButton.Enabled = m_projectNumberTextBox.Text.Trim().Length > 0;

			Controls.AddRange(new Control[] { numberLabel, m_projectNumberTextBox, passwordLabel, m_passwordTextBox, m_okButton, cancelButton });
			// Enter and Escape map to the two buttons, whose DialogResult values close the dialog
			// with that result.
			AcceptButton = m_okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(332, 110);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Copy protection";
		}

		public string ProjectNumber
		{
			// Trimmed the same way as in the check that enables OK.
			get { return m_projectNumberTextBox.Text.Trim(); }
		}

		public string Password
		{
			// Returned exactly as typed, with no trimming.
			get { return m_passwordTextBox.Text; }
		}
	}
}
