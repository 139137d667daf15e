/*
 * Collects a new group's name and description in a dialog built by DialogLayout.Build and turns
 * them into a RoleInfo on request.
 */
using System;
using System.Windows.Forms;
using OBRETIX.SecurityModule.Common;

namespace OBRETIX.SecurityModule.WinClinet.RolesManagement
{
    /// <summary>Asks for the name and description of a new group.</summary>
    internal class CreateRoleForm : Form
    {
        private readonly TextBox _name = new TextBox();
        private readonly TextBox _description = new TextBox();

        public CreateRoleForm()
        {
            DialogLayout.Build(this, "New group", new string[] { "Name", "Description" }, new Control[] { _name, _description });
        }

        /// <summary>The new group, with a new ID.</summary>
        public RoleInfo ExistenceRoleInfo
        {
            get
            {
                RoleInfo info = new RoleInfo();
                // Every read of ExistenceRoleInfo makes a new Guid, so reading it twice gives two
                // groups with different IDs; read it once and keep the result.
                info.ID = Guid.NewGuid();
                info.Name = _name.Text;
                info.Description = _description.Text;
                return info;
            }
        }
    }
}
