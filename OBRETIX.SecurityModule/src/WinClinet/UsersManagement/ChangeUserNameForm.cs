namespace OBRETIX.SecurityModule.WinClinet.UsersManagement
{
    using System.Windows.Forms;

    /// <summary>Asks for a user's new login, starting from the current one.</summary>
    internal class ChangeUserNameForm : Form
    {
        private readonly TextBox _name = new TextBox();

        public ChangeUserNameForm(string userName)
        {
            _name.Text = userName;
            DialogLayout.Build(this, "Rename user", new string[] { "Login" }, new Control[] { _name });
        }

        public string NewUserName
        {
            get { return _name.Text; }
        }
    }
}
