/*
 * Collects a new password in two masked boxes and keeps the dialog open on OK until the two
 * entries match; the caller reads NewPassword and may set UserName to show the user in the title.
 */
namespace OBRETIX.SecurityModule.WinClinet.UsersManagement
{
    using System.Windows.Forms;

    /// <summary>Asks for a user's new password, twice; OK only when both entries match.</summary>
    internal class SetUserPasswordForm : Form
    {
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox _confirm = new TextBox { UseSystemPasswordChar = true };

        public SetUserPasswordForm()
        {
            DialogLayout.Build(this, "Set password", new string[] { "New password", "Confirm" }, new Control[] { _password, _confirm });
        }

        public string UserName
        {
            // Write-only: it only rewrites the window caption, and nothing reads the name back.
            set { Text = "Set password: " + value; }
        }

        public string NewPassword
        {
            get { return _password.Text; }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A mismatch, for example "abc" against "abd", cancels the close, so the dialog stays
            // open with both entries and shows no message; closing without OK is never blocked.
            if (DialogResult == DialogResult.OK && _password.Text != _confirm.Text)
                e.Cancel = true;
            base.OnClosing(e);
        }
    }
}
