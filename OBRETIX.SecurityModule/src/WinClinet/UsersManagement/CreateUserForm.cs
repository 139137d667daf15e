/*
 * Collects a new user's login, password, full name and description in a dialog built by
 * DialogLayout.Build, and turns them into an enabled UserInfo on request.
 */
namespace OBRETIX.SecurityModule.WinClinet.UsersManagement
{
    using System;
    using System.Windows.Forms;
    using Common;

    /// <summary>Asks for the login, password, full name and description of a new user.</summary>
    internal class CreateUserForm : Form
    {
        private readonly TextBox _login = new TextBox();
        private readonly TextBox _password = new TextBox();
        private readonly TextBox _fullName = new TextBox();
        private readonly TextBox _description = new TextBox();

        public CreateUserForm()
        {
            // Masks the password with the system password character; unlike SetUserPasswordForm,
            // there is no second box to confirm it.
            _password.UseSystemPasswordChar = true;
            DialogLayout.Build(this, "New user",
                new string[] { "Login", "Password", "Full name", "Description" },
                new Control[] { _login, _password, _fullName, _description });
        }

        /// <summary>The new user, enabled, with a new ID.</summary>
        public UserInfo UserInfo
        {
            get
            {
                UserInfo info = new UserInfo();
                // A new Guid on every read of UserInfo: reading it twice gives two users with
                // different IDs, so keep the first result.
                info.ID = Guid.NewGuid();
                info.Login = _login.Text;
                info.Password = _password.Text;
                info.FullName = _fullName.Text;
                info.Description = _description.Text;
                info.Enable = true;
                return info;
            }
        }
    }
}
