/*
 * Dialog that edits which roles may perform which actions on one secured object. Initialize loads
 * the object's actions into the grid and the configured roles into the list, then keeps every edit
 * only in memory. Three collections hold that state: the permissions each listed role will have,
 * the permissions waiting to be deleted, and the roles removed from the list. Selecting a role
 * refreshes the grid's check boxes from memory. Clicking an Allow cell moves a permission between
 * the first two collections. Apply or OK pushes all three collections to the SecurityConfigurator
 * through SaveAll.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OBRETIX.SecurityModule.Common;
using OBRETIX.SecurityModule.Server;
using OBRETIX.SecurityModule.WinClinet.RolesManagement;

namespace OBRETIX.SecurityModule.WinClinet
{
    public partial class PermissionsConfiguratorWindow : Form
    {
        /// <summary>
        /// Null until Initialize succeeds and again after DeInitialize; almost every handler
        /// dereferences it without a null check.
        /// </summary>
        private SecurityConfigurator _securityConfigurator;
        /// <summary>
        /// Cached description of the secured object; its ID becomes the OwnerID of every permission
        /// created here.
        /// </summary>
        private Ralvatix.TDS.Tools.Security.ISecurityActions _controlledObjectInfoCache;
        /// <summary>
        /// Guards the handlers: selection and cell events do nothing until Initialize has finished
        /// loading.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Role ID mapped to the permissions the role will hold after saving, that is, the stored
        /// ones plus any added. The role list shows exactly these keys.
        /// </summary>
        private readonly Dictionary<Guid, List<ActionPermissionInfo>> _roleActionPermission = new Dictionary<Guid, List<ActionPermissionInfo>>();
        /// <summary>
        /// Role ID mapped to stored permissions the user has unticked; SaveAll sends them for
        /// deletion.
        /// </summary>
        private readonly Dictionary<Guid, List<ActionPermissionInfo>> _roleActionPermissionRemove = new Dictionary<Guid, List<ActionPermissionInfo>>();
        /// <summary>
        /// Roles taken off the list. On save, all of their permissions on this object are removed.
        /// </summary>
        private readonly List<Guid> _removedRoles = new List<Guid>();

        /// <summary>
        /// The selection handler is attached here rather than in the designer file.
        /// </summary>
        public PermissionsConfiguratorWindow()
        {
            InitializeComponent();
            userOrRolePermissionsForLabel.Text = Properties.Resources.Permissions;
            rolesAndUsersListView.SelectedIndexChanged += rolesAndUsersListView_SelectedIndexChanged;
        }

        /// <summary>
        /// Returns false if the dialog is already initialized, if the cache cannot be built, or if
        /// loading fails. A second call needs DeInitialize first.
        /// </summary>
        public bool Initialize(SecurityConfigurator securityConfigurator, Ralvatix.TDS.Tools.Security.ISecurityActions securedObjectInfo)
        {
            if(_isInitialized)
                return false;

            _securityConfigurator = securityConfigurator;

            _controlledObjectInfoCache = SecuredObjectInfoCache.CreateSecuredObjectCache(securedObjectInfo);
            if(_controlledObjectInfoCache == null)
                return false;

            Text = String.Format("{0} {1} {2}", Properties.Resources.Permissions, Properties.Resources.For, _controlledObjectInfoCache.Name);

            // Only the configurator can still be null at this point, because a null cache already
            // returned earlier.
            if(_securityConfigurator == null || _controlledObjectInfoCache == null)
            {
                DeInitialize();
                return false;
            }


            try
            {
                // Clearing first leaves no rows or roles from an earlier initialization.
                rolesAndUsersListView.Clear();
                actionsPermissionsDataGridView.Rows.Clear();

                Ralvatix.TDS.Tools.Security.ActionInfo[] actionsList;
                ((SecuredObjectInfoCache)_controlledObjectInfoCache).GetActionsList(out actionsList);
                // Each grid row gets its ActionInfo twice: as the cell value that
                // RefreshActionsPermissionsDataGridView reads, and as the row Tag that the click
                // handler reads.
                actionsPermissionsDataGridView.Rows.Add(actionsList.Length);
                for (int i = 0; i < actionsList.Length; i++)
                {
                    actionsPermissionsDataGridView.Rows[i].Cells[ActionColumn.Name].Value = actionsList[i];
                    actionsPermissionsDataGridView.Rows[i].Tag = actionsList[i];
                }

                RoleInfo[] roles;
                if(!_securityConfigurator.GetConfiguratedRolesList(securedObjectInfo.ID, out roles))
                {
                    DeInitialize();
                    applyButton.Enabled = false;
                    return _isInitialized;
                }

                // Permissions are read from the store here. AddRolesToList may select the first
                // item, but the selection handler ignores it because _isInitialized is still
                // false, and the next line clears the selection anyway.
                AddRolesToList(new List<RoleInfo>(roles), true);
                rolesAndUsersListView.SelectedIndices.Clear();

                // Set before RefreshAll, because the grid refresh returns immediately while this
                // is false.
                _isInitialized = true;

                RefreshAll();
            }
            catch(Exception)
            {
                DeInitialize();
            }

            // Freshly loaded state matches the store, so there is nothing to apply yet.
            applyButton.Enabled = false;
            return _isInitialized;
        }


        /// <summary>
        /// Discards every unsaved change and drops the configurator and cache, so Initialize can
        /// run again.
        /// </summary>
        public void DeInitialize()
        {
            _isInitialized = false;

            rolesAndUsersListView.SelectedItems.Clear();
            rolesAndUsersListView.Clear();
            actionsPermissionsDataGridView.Rows.Clear();

            _roleActionPermission.Clear();
            _roleActionPermissionRemove.Clear();
            _removedRoles.Clear();

            _securityConfigurator = null;
            _controlledObjectInfoCache = null;
        }


        /// <summary>
        /// Updates the grid, the Remove button and the caption. Remove is enabled only while
        /// exactly one role is selected.
        /// </summary>
        private void RefreshAll()
        {
            RefreshActionsPermissionsDataGridView();
            if(_isRoleSelected)
            {
                removeButton.Enabled = true;
                userOrRolePermissionsForLabel.Text = Properties.Resources.Permissions + " " 
                    + Properties.Resources.For + " " + _selectedRoleInfo.Name;
            }
            else
            {
                removeButton.Enabled = false;
                userOrRolePermissionsForLabel.Text = Properties.Resources.Permissions;
            }
        }

        /// <summary>
        /// If the security manager is unavailable, shows an error and adds nothing. Each role ID
        /// must not already be a key; otherwise Dictionary.Add throws.
        /// </summary>
        private void AddRolesToList(IList<RoleInfo> rolesList, bool updateRolesActionPermissionsFromDB)
        {
            if(!_securityConfigurator.IsSecurityManagerAvailable)
            {
                MessageBox.Show(Properties.Resources.ErrorApply, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            bool listEmpty = rolesAndUsersListView.Items.Count == 0;
            for (int i = 0; i < rolesList.Count; i++)
            {
                // Image index 0 is the first entry in the designer's image list.
                rolesAndUsersListView.Items.Add(rolesList[i].Name, 0).Tag = rolesList[i];

                ActionPermissionInfo[] actionPermisions;
                if(updateRolesActionPermissionsFromDB)
                    _securityConfigurator.GetRoleActionPermissions(rolesList[i].ID, _controlledObjectInfoCache.ID, out actionPermisions);
                else
                    actionPermisions = new ActionPermissionInfo[0];

                _roleActionPermission.Add(rolesList[i].ID, new List<ActionPermissionInfo>(actionPermisions));
                _roleActionPermissionRemove.Add(rolesList[i].ID, new List<ActionPermissionInfo>());

                // Re-adding a role that was removed earlier cancels its pending full removal at
                // save time.
                if (_removedRoles.Contains(rolesList[i].ID))
                    _removedRoles.Remove(rolesList[i].ID);
            }
            // Only the first batch added to an empty list selects an item; later additions leave
            // the selection alone.
            if (listEmpty && rolesAndUsersListView.Items.Count > 0)
            {
                rolesAndUsersListView.Items[0].Selected = true;
            }
        }


        /// <summary>
        /// Sets the check boxes from memory for the selected role, or unticks everything when no
        /// role is selected.
        /// </summary>
        private void RefreshActionsPermissionsDataGridView()
        {
            if(!_isInitialized)
                return;

            if(_isRoleSelected)
            {
                RoleInfo role = (RoleInfo)rolesAndUsersListView.SelectedItems[0].Tag;
                // The administrator role is shown with every action allowed, and the grid is
                // locked, whatever its stored permissions are.
                if(role.ID == Server.SecurityModule._AdministratorRoleID)
                {
                    foreach (DataGridViewRow row in actionsPermissionsDataGridView.Rows)
                    {
                        DataGridViewCheckBoxCell allowCell = (DataGridViewCheckBoxCell)row.Cells[AllowColumn.Name];
                        allowCell.Value = CheckState.Checked;
                    }
                    actionsPermissionsDataGridView.ReadOnly = true;

                    return;
                }

                actionsPermissionsDataGridView.ReadOnly = false;


                List<ActionPermissionInfo> roleActionPermission;
                if(_roleActionPermission.ContainsKey(role.ID))
                    roleActionPermission = _roleActionPermission[role.ID];
                else
                    roleActionPermission = new List<ActionPermissionInfo>();

                foreach (DataGridViewRow row in actionsPermissionsDataGridView.Rows)
                {
                    bool find = false;

                    DataGridViewCheckBoxCell allowCell = (DataGridViewCheckBoxCell) row.Cells[AllowColumn.Name];
                    Ralvatix.TDS.Tools.Security.ActionInfo action = (Ralvatix.TDS.Tools.Security.ActionInfo)row.Cells[ActionColumn.Name].Value;

                    // Matches on ActionID only. Example: if the role's list holds a permission
                    // with ActionID equal to this row's action, the row is ticked; otherwise it is
                    // unticked.
                    for(int j = 0; j < roleActionPermission.Count; j++)
                    {
                        ActionPermissionInfo ownerInfo = roleActionPermission[j];
                        if(action.ID == ownerInfo.ActionID)
                        {
                            allowCell.Value = CheckState.Checked;
                            // Also sets the editing value, so a cell that is currently being
                            // edited shows the same state.
                            allowCell.EditingCellFormattedValue = true;
                            find = true;
                            break;
                        }
                    }

                    if(find == false)
                    {
                        allowCell.Value = CheckState.Unchecked;
                        allowCell.EditingCellFormattedValue = false;
                        continue;
                    }
                }
                return;
            }

            foreach (DataGridViewRow row in actionsPermissionsDataGridView.Rows)
            {
                var allowCell = row.Cells[AllowColumn.Name] as DataGridViewCheckBoxCell;
                if (allowCell == null) continue;
                allowCell.Value = CheckState.Unchecked;
            }
        }

        /// <summary>
        /// Handles both single and double clicks on cell content. Each call flips one action for
        /// the selected role. System roles and clicks outside the Allow column, including the
        /// header row with index -1, are ignored.
        /// </summary>
        private void ChangeRoleActionPermissionAllowState(object sender, DataGridViewCellEventArgs e)
        {
            if(!_isInitialized)
                return;
            if(!_isRoleSelected)
                return;
            if (_selectedRoleInfo.System)
                return;

            if(e.RowIndex >= 0 && actionsPermissionsDataGridView.Columns[e.ColumnIndex] == AllowColumn)
            {
                // Creates the role's entries if they are missing, so that the lookups below cannot
                // fail.
                if(!_roleActionPermission.ContainsKey(_selectedRoleInfo.ID))
                {
                    _roleActionPermission.Add(_selectedRoleInfo.ID, new List<ActionPermissionInfo>());
                    _roleActionPermissionRemove.Add(_selectedRoleInfo.ID, new List<ActionPermissionInfo>());

                    if(_removedRoles.Contains(_selectedRoleInfo.ID))
                        _removedRoles.Remove(_selectedRoleInfo.ID);
                }

                Ralvatix.TDS.Tools.Security.ActionInfo actionInfo = (Ralvatix.TDS.Tools.Security.ActionInfo)actionsPermissionsDataGridView.Rows[e.RowIndex].Tag;
                bool removeActionPermission = false;
                ActionPermissionInfo currentRoleActionPermission = new ActionPermissionInfo();

                // Looks for an existing permission on this object for the clicked action. If one
                // is found, the click means "disallow".
                foreach (ActionPermissionInfo roleActionPermission in _roleActionPermission[_selectedRoleInfo.ID])
                {
                    if(roleActionPermission.OwnerID == _controlledObjectInfoCache.ID && roleActionPermission.ActionID == actionInfo.ID)
                    {
                        removeActionPermission = true;
                        currentRoleActionPermission = roleActionPermission;
                        break;
                    }
                }
                if(removeActionPermission)
                {
                    // Moves the permission into the pending-removal list, so SaveAll deletes it
                    // from the store.
                    _roleActionPermissionRemove[_selectedRoleInfo.ID].Add(currentRoleActionPermission);
                    _roleActionPermission[_selectedRoleInfo.ID].Remove(currentRoleActionPermission);
                }
                else
                {
                    // Builds a new grant that is tied to the selected role, this object and the
                    // clicked action.
                    ActionPermissionInfo newRoleActionPermission = new ActionPermissionInfo();
                    newRoleActionPermission.RoleID = _selectedRoleInfo.ID;
                    newRoleActionPermission.OwnerID = _controlledObjectInfoCache.ID;
                    newRoleActionPermission.ActionID = actionInfo.ID;
                    _roleActionPermission[_selectedRoleInfo.ID].Add(newRoleActionPermission);

                    // Re-ticking an action that was unticked earlier drops its pending removal.
                    // Example: stored permission, one click puts it in the remove list, a second
                    // click takes it out again.
                    foreach (ActionPermissionInfo roleActionPermission in _roleActionPermissionRemove[_selectedRoleInfo.ID])
                    {
                        if(roleActionPermission.OwnerID == _controlledObjectInfoCache.ID && roleActionPermission.ActionID == actionInfo.ID)
                        {
                            _roleActionPermissionRemove[_selectedRoleInfo.ID].Remove(roleActionPermission);
                            // Breaking right after Remove keeps the foreach from stepping on with
                            // an enumerator whose list has been modified.
                            break;
                        }
                    }
                }
                RefreshActionsPermissionsDataGridView();
                applyButton.Enabled = true;
            }
        }


        /// <summary>
        /// Returns false if the manager is unavailable, if assignment fails, or if any call throws.
        /// Steps run in a fixed order: grant every permission currently held (not only new ones),
        /// then delete pending removals, then clear removed roles for this object.
        /// </summary>
        private bool SaveAll()
        {
            if(!_securityConfigurator.IsSecurityManagerAvailable)
            {
                return false;
            }

            try
            {
                List<ActionPermissionInfo> toSave = new List<ActionPermissionInfo>();
                foreach(KeyValuePair<Guid,List<ActionPermissionInfo>> pair in _roleActionPermission)
                {
                    foreach(ActionPermissionInfo action in pair.Value)
                    {
                        toSave.Add(action);
                    }
                }
                if(toSave.Count > 0)
                {
                    if(!_securityConfigurator.AssignActionPermissions(toSave.ToArray()))
                        return false;
                }


                toSave.Clear();
                foreach(KeyValuePair<Guid,List<ActionPermissionInfo>> pair in _roleActionPermissionRemove)
                {
                    foreach(ActionPermissionInfo action in pair.Value)
                    {
                        toSave.Add(action);
                    }
                }
                if(toSave.Count > 0)
                {
                    // Unlike assignment, the result of this call does not change the return value.
                    _securityConfigurator.RemoveActionPermissions(toSave.ToArray());
                }
                foreach(Guid removeID in _removedRoles)
                {
                    _securityConfigurator.RemoveRoleActionPermissions(removeID, _controlledObjectInfoCache.ID);
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes off the list every role whose permission list is empty, which also marks those
        /// roles for full removal on save.
        /// </summary>
        private void RemoveRolesWithoutAnyActionPermissionFromList()
        {
            List<Guid> rolesToRemove = new List<Guid>();
            foreach(KeyValuePair<Guid,List<ActionPermissionInfo>> pair in _roleActionPermission)
            {
                if(pair.Value.Count == 0)
                {
                    rolesToRemove.Add(pair.Key);
                }
            }

            RemoveRolesFromList(rolesToRemove);
            rolesToRemove.Clear();
        }

        /// <summary>
        /// Removes roles from memory and from the list, then selects the first item again or the
        /// previously selected role, if that role survives.
        /// </summary>
        private void RemoveRolesFromList(ICollection<Guid> roleIDsToRemove)
        {
            Guid selectedUserID = Guid.Empty;
            var roleInfo = new RoleInfo();

            if (rolesAndUsersListView.SelectedItems.Count == 1)
            {
                roleInfo = (RoleInfo) rolesAndUsersListView.SelectedItems[0].Tag;
                // Remembers the current selection only if its Tag differs from a default RoleInfo
                // and the role is not itself being removed.
                if (!roleInfo.Equals(new RoleInfo()) && !roleIDsToRemove.Contains(roleInfo.ID))
                {
                    selectedUserID = roleInfo.ID;
                }
            }

            List<ListViewItem> removedItems = new List<ListViewItem>();
            foreach(Guid id in roleIDsToRemove)
            {
                _roleActionPermission.Remove(id);
                _roleActionPermissionRemove.Remove(id);
                // Marks the role so that SaveAll deletes all of its permissions on this object.
                _removedRoles.Add(id);

                // Matching items are collected first and removed afterwards, because removing
                // items while enumerating Items would break the enumeration.
                foreach (ListViewItem item in rolesAndUsersListView.Items)
                {
                    if(((RoleInfo)item.Tag).ID == id)
                    {
                        removedItems.Add(item);
                    }
                }
                foreach (ListViewItem item in removedItems)
                {
                    rolesAndUsersListView.Items.Remove(item);
                }
                removedItems.Clear();
            }

            if (selectedUserID == Guid.Empty)
            {
                if(rolesAndUsersListView.Items.Count > 0)
                    rolesAndUsersListView.Items[0].Selected = true;
            }
            else
            {
                foreach (ListViewItem item in rolesAndUsersListView.Items)
                {
                    if(selectedUserID.Equals(((RoleInfo) item.Tag).ID))
                        item.Selected = true;
                }
            }
        }



        /// <summary>
        /// Both buttons stay disabled while saving. On success only OK is enabled again; Apply
        /// stays off until the next edit.
        /// </summary>
        private void applyButton_Click(object sender, EventArgs e)
        {
            applyButton.Enabled = false;
            okButton.Enabled = false;

            if (!SaveAll())
            {
                MessageBox.Show(Properties.Resources.ErrorApply, Properties.Resources.Error, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                applyButton.Enabled = true;
                okButton.Enabled = true;
                return;
            }

            okButton.Enabled = true;
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            if(!_securityConfigurator.IsSecurityManagerAvailable)
            {
                MessageBox.Show(Properties.Resources.ErrorApply, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The IDs already listed are passed to the picker form. Adding one of them again would
            // make AddRolesToList throw on the duplicate key.
            using(SelectGroupForm form = new SelectGroupForm(_securityConfigurator, new List<Guid>(_roleActionPermission.Keys)))
            {
                if(form.ShowDialog() == DialogResult.OK)
                {
                    if(form.RoleInfos.Count > 0)
                    {
                        AddRolesToList(form.RoleInfos, false);

                        applyButton.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected role from memory. Its stored permissions are deleted only when the
        /// changes are saved.
        /// </summary>
        private void removeButton_Click(object sender, EventArgs e)
        {
            if(_isRoleSelected)
            {
                if(_selectedRoleInfo.System)
                {
                    MessageBox.Show(Properties.Resources.ErrorApply, Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                List<Guid> removedIDs = new List<Guid>();
                removedIDs.Add(_selectedRoleInfo.ID);
                RemoveRolesFromList(removedIDs);

                applyButton.Enabled = true;
                return;
            }
        }

        /// <summary>
        /// Saves even when Apply is disabled. On failure, it restores the previous Apply state and
        /// keeps the dialog open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            okButton.Enabled = false;

            bool isEnebleApply = applyButton.Enabled;
            applyButton.Enabled = false;
            if(!SaveAll())
            {
                MessageBox.Show(Properties.Resources.ErrorApply, Properties.Resources.Error, 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                okButton.Enabled = true;
                applyButton.Enabled = isEnebleApply;
                return;
            }

            okButton.Enabled = true;
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Ignores selection changes that happen while Initialize is still populating the list.
        /// </summary>
        void rolesAndUsersListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(!_isInitialized)
                return;

            RefreshAll();
        }


        /// <summary>
        /// The designer sets MultiSelect to false, so the count is only ever 0 or 1.
        /// </summary>
        private bool _isRoleSelected
        {
            get
            {
                return (rolesAndUsersListView.SelectedItems.Count == 1);
            }
        }

        /// <summary>
        /// Throws when nothing is selected; every caller checks _isRoleSelected first.
        /// </summary>
        private RoleInfo _selectedRoleInfo
        {
            get
            {
                return (RoleInfo)rolesAndUsersListView.SelectedItems[0].Tag;
            }
        }

        public bool IsInitialized { get { return _isInitialized; } }
    }
}
