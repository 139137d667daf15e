/*
 * Shows a group's description for editing, titled with the group's name, and on closing with OK
 * copies the text into the RoleInfo it was given and passes that object to SetRoleInfo.
 */
using System;
using System.Windows.Forms;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.WinClinet.RolesManagement
{
    /// <summary>Edits a group's description; OK writes the group through the configurator.</summary>
    internal class EditRoleForm : Form
    {
        private readonly SecurityConfigurator _securityConfigurator;
        private RoleInfo _roleInfo;
        private readonly TextBox _description = new TextBox();

        public EditRoleForm(RoleInfo roleInfo, SecurityConfigurator securityConfigurator)
        {
            _roleInfo = roleInfo;
            _securityConfigurator = securityConfigurator;
            _description.Text = roleInfo.Description;
            DialogLayout.Build(this, roleInfo.Name, new string[] { "Description" }, new Control[] { _description });
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Cancel or a closed window leaves both the RoleInfo and the configurator untouched.
            if (DialogResult != DialogResult.OK)
                return;
            // The caller's own RoleInfo object is changed before SetRoleInfo runs, so the caller
            // sees the new description whatever the configurator returns.
            _roleInfo.Description = _description.Text;
            _securityConfigurator.SetRoleInfo(_roleInfo);
        }
    }
}
