/*
 * Offers a checked list of the configurator's groups minus those whose IDs the caller passes in,
 * and after the dialog returns the checked ones as RoleInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.WinClinet.RolesManagement
{
    /// <summary>Lists the groups not yet listed by the caller; OK gives the checked ones.</summary>
    internal class SelectGroupForm : Form
    {
        private readonly CheckedListBox _roles = new CheckedListBox { Height = 150 };

        public SelectGroupForm(SecurityConfigurator securityConfigurator, List<Guid> excludedRoles)
        {
            RoleInfo[] roles;
            // When GetRolesList fails or gives null, the list stays empty and the dialog still
            // opens; excludedRoles must not be null, since Contains is called on it for each
            // group.
            if (securityConfigurator.GetRolesList(out roles) && roles != null)
                foreach (RoleInfo role in roles)
                    if (!excludedRoles.Contains(role.ID))
                        _roles.Items.Add(role);
            DialogLayout.Build(this, "Select groups", new string[] { null }, new Control[] { _roles });
            // Set after Build, so it replaces any client size Build may have set.
            ClientSize = new System.Drawing.Size(360, 200);
        }

        public List<RoleInfo> RoleInfos
        {
            get
            {
                List<RoleInfo> result = new List<RoleInfo>();
                // CheckedItems follows list order, so the result keeps the configurator's order of
                // groups.
                foreach (RoleInfo role in _roles.CheckedItems)
                    result.Add(role);
                return result;
            }
        }
    }
}
