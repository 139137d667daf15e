/*
 * Loads a user's details and the full group list into a dialog, checking the groups the user
 * already belongs to. On closing with OK, it writes the user and then the group changes through
 * the configurator. The group IDs read at opening are kept in _userRoles as the baseline. Only
 * groups whose check state differs from that baseline produce an AssignUserRole or TakeOffUserRole
 * call.
 */
namespace OBRETIX.SecurityModule.WinClinet.UsersManagement
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Common;

    /// <summary>
    /// Edits a user's full name, description, whether it is enabled and the groups it belongs to; OK
    /// writes the user through the configurator and assigns or takes off the groups that changed.
    /// </summary>
    internal class EditUserForm : Form
    {
        private readonly SecurityConfigurator _securityConfigurator;
        private UserInfo _userInfo;
        private readonly TextBox _fullName = new TextBox();
        private readonly TextBox _description = new TextBox();
        private readonly CheckBox _enable = new CheckBox { Text = "Enabled" };
        private readonly CheckedListBox _roles = new CheckedListBox { Height = 90 };
        private readonly List<Guid> _userRoles = new List<Guid>();

        public EditUserForm(UserInfo userInfo, SecurityConfigurator securityConfigurator)
        {
            _userInfo = userInfo;
            _securityConfigurator = securityConfigurator;
            _fullName.Text = userInfo.FullName;
            _description.Text = userInfo.Description;
            _enable.Checked = userInfo.Enable;
            // A system user's enabled state cannot be changed here: the box shows it but is
            // disabled.
            _enable.Enabled = !userInfo.System;

            RoleInfo[] roles;
            Guid[] userRoles;
            // Both reads must succeed for the list to be filled; if either fails, the list stays
            // empty, and on OK the group loop has no items, so no group calls are made.
            if (securityConfigurator.GetRolesList(out roles) && securityConfigurator.GetUserRolesIds(userInfo.ID, out userRoles))
            {
                if (userRoles != null)
                    _userRoles.AddRange(userRoles);
                if (roles != null)
                    foreach (RoleInfo role in roles)
                        _roles.Items.Add(role, _userRoles.Contains(role.ID));
            }

            DialogLayout.Build(this, userInfo.Login, new string[] { "Full name", "Description", null, "Groups" },
                new Control[] { _fullName, _description, _enable, _roles });
            ClientSize = new System.Drawing.Size(360, 230);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (DialogResult != DialogResult.OK)
                return;

            _userInfo.FullName = _fullName.Text;
            _userInfo.Description = _description.Text;
            _userInfo.Enable = _enable.Checked;
            // If SetUserInfo fails, the group changes are skipped, but the caller's UserInfo
            // already holds the edited values.
            if (!_securityConfigurator.SetUserInfo(_userInfo))
                return;

            for (int i = 0; i < _roles.Items.Count; i++)
            {
                RoleInfo role = (RoleInfo)_roles.Items[i];
                bool check = _roles.GetItemChecked(i);
                // Checked now but not held at opening calls AssignUserRole; unchecked now but held
                // at opening calls TakeOffUserRole; unchanged groups make no call.
                if (check && !_userRoles.Contains(role.ID))
                    _securityConfigurator.AssignUserRole(_userInfo.ID, role.ID);
                else if (!check && _userRoles.Contains(role.ID))
                    _securityConfigurator.TakeOffUserRole(_userInfo.ID, role.ID);
            }
        }
    }
}
