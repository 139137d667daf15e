using System;
using System.Windows.Forms;

namespace OBRETIX.SecurityModule.WinClinet.RolesManagement
{
    /// <summary>Asks whether the group is to be removed; OK confirms.</summary>
    internal class DeleteRoleForm : Form
    {
        public DeleteRoleForm(string roleName)
        {
            Label question = new Label { Text = String.Format(Properties.Resources.AskRemoveGroup, roleName), AutoSize = true };
            DialogLayout.Build(this, "Delete group", new string[] { null }, new Control[] { question });
        }
    }
}
