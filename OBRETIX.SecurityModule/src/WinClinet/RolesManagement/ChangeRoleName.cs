using System.Windows.Forms;

namespace OBRETIX.SecurityModule.WinClinet.RolesManagement
{
    /// <summary>Asks for a group's new name, starting from the current one.</summary>
    internal class ChangeRoleName : Form
    {
        private readonly TextBox _name = new TextBox();

        public ChangeRoleName(string roleName)
        {
            _name.Text = roleName;
            DialogLayout.Build(this, "Rename group", new string[] { "Name" }, new Control[] { _name });
        }

        public string NewRoleName
        {
            get { return _name.Text; }
        }
    }
}
