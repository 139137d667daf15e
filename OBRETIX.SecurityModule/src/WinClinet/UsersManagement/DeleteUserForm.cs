namespace OBRETIX.SecurityModule.WinClinet.UsersManagement
{
    using System;
    using System.Windows.Forms;

    /// <summary>Asks whether the user is to be removed; OK confirms.</summary>
    internal class DeleteUserForm : Form
    {
        public DeleteUserForm(string userName)
        {
            Label question = new Label { Text = String.Format(Properties.Resources.AskRemoveUser, userName), AutoSize = true };
            DialogLayout.Build(this, "Delete user", new string[] { null }, new Control[] { question });
        }
    }
}
