/*
 * Shows the roles of a SecurityConfigurator in a details list and lets the user create, delete,
 * rename and edit them through the toolbar buttons and the context menu wired in
 * InitializeComponent. Initialize must succeed before any handler runs, because every handler
 * reaches the configurator through _securityConfigurator. The action handlers only open dialogs
 * and pass requests to the configurator. Rows change only in the configurator's event handlers
 * (subscribed when synchronUpdate is true) or in OnRefreshUI, which reconciles the list with a
 * fresh role list. UpdateState enables or hides commands to match the current selection.
 */
using System;
using OBRETIX.SecurityModule.Common;
using System.Windows.Forms;
using System.Collections.Generic;
using OBRETIX.SecurityModule.WinClinet;

namespace OBRETIX.SecurityModule.WinClinet.RolesManagement
{
    internal partial class RolesManagerConfiguratorControl : UserControl
    {
        private SecurityConfigurator _securityConfigurator;
        /// <summary>
        /// Records whether the configurator events were subscribed, so Deinitialize unsubscribes
        /// exactly what Initialize added.
        /// </summary>
        private bool _synchronUpdate;
        private bool _isInitialized;
        /// <summary>
        /// Configurator state code that the list was last reconciled against; OnRefreshUI returns
        /// early while the two match.
        /// </summary>
        private Guid _stateCode=Guid.Empty;
       public RolesManagerConfiguratorControl()
        {
            InitializeComponent();
        }
        #region overrride and Initialize
        /// <summary>
        /// Deinitialize unhooks the configurator events, so the configurator's event delegates stop
        /// referencing this disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                Deinitialize();
            }
            base.Dispose(disposing);

        }
        /// <summary>
        /// Returns false if already initialized, if the configurator is null, or if GetRolesList
        /// fails; no events are subscribed in those cases.
        /// </summary>
        public bool Initialize(SecurityConfigurator securityConfigurator, bool synchronUpdate)
        {

            if (_isInitialized || securityConfigurator == null)
                return false;

            _securityConfigurator = securityConfigurator;
            _synchronUpdate = synchronUpdate;

            RoleInfo[] _rolesList;
            if (!securityConfigurator.GetRolesList(out _rolesList))
                return false;

            // A null list leaves the view empty, but initialization still succeeds.
            if (_rolesList != null)
                foreach (RoleInfo ri in _rolesList)
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.Tag = ri;
                    lvi.Text = ri.Name;
                    lvi.SubItems.Add(ri.Description);
                    lvi.ImageIndex = 0;
                    rolesListView.Items.Add(lvi);
                }

            // Without synchronUpdate no handlers are attached, and rows catch up only when
            // OnRefreshUI is called.
            if (_synchronUpdate)
            {
                _securityConfigurator.RoleAdded += OnRoleAdded;
                _securityConfigurator.RoleRemoved += OnRoleRemoved;
                _securityConfigurator.SetRoleInfoAction += OnSetRoleInfoAction;
            }

            rolesListView.SelectedIndexChanged += rolesListView_SelectedIndexChanged;
            // Nothing is selected yet, so this puts the commands into their no-selection state.
            UpdateState();

            // The flag is set last, so an early return leaves the control uninitialized and
            // Initialize can be called again.
            _isInitialized = true;
            return _isInitialized;
        }
        private void Deinitialize()
        {
            if (!_isInitialized)
                return;

            _isInitialized = false;

            if (_synchronUpdate)
            {
                _synchronUpdate = false;
                _securityConfigurator.RoleAdded -= OnRoleAdded;
                _securityConfigurator.RoleRemoved -= OnRoleRemoved;
                _securityConfigurator.SetRoleInfoAction -= OnSetRoleInfoAction;
            }

            _securityConfigurator = null;
        }
        #endregion


        /// <summary>
        /// Reconciles the rows with the configurator in three passes: drop rows whose ID is gone,
        /// append and select rows for new IDs, then refresh Tag, name and description on every row.
        /// Example: rows A and B with roles B and C returned gives A removed, C added and selected,
        /// and B and C refreshed.
        /// </summary>
        public void OnRefreshUI()
        {
            if (_stateCode==_securityConfigurator.StateCode)
                return;

            Guid stateCode = _securityConfigurator.StateCode;

            RoleInfo[] roles;
            if (!_securityConfigurator.GetRolesList(out roles) || roles == null)
                return;

            // The code is stored only after a successful fetch, so a failed fetch is retried on
            // the next call.
            _stateCode = stateCode;

            Dictionary<Guid, RoleInfo> rolesDictionary = new Dictionary<Guid, RoleInfo>();
            // Dictionary.Add throws ArgumentException if two roles share an ID.
            foreach (RoleInfo ui in roles)
                rolesDictionary.Add(ui.ID, ui);

            {
                //обновление 
                List<ListViewItem> removeItems = new List<ListViewItem>();
                // Rows are copied first so that no row is removed while Items itself is being
                // enumerated.
                foreach (ListViewItem lvi in rolesListView.Items)
                    removeItems.Add(lvi);

                foreach (ListViewItem lvi in removeItems)
                    if (!rolesDictionary.ContainsKey(((RoleInfo)lvi.Tag).ID))
                        lvi.Remove();
                removeItems.Clear();

                List<Guid> guidList = new List<Guid>();
                foreach (ListViewItem lvi in rolesListView.Items)
                    guidList.Add(((RoleInfo)lvi.Tag).ID);

                foreach (KeyValuePair<Guid, RoleInfo> kvp in rolesDictionary)
                {
                    if (!guidList.Contains(kvp.Key))
                    {
                        ListViewItem lvi = new ListViewItem();
                        lvi.Tag = kvp.Value;
                        lvi.Text = kvp.Value.Name;
                        lvi.SubItems.Add(kvp.Value.Description);
                        lvi.ImageIndex = 0;
                        rolesListView.Items.Add(lvi);
                        // With MultiSelect off, selecting the new row clears the previous
                        // selection and triggers UpdateState.
                        lvi.Selected = true;
                    }
                }

                // After the removal pass every row's ID is a dictionary key, so these lookups
                // cannot miss; SubItems[1] exists because every row is created with one
                // description sub-item.
                foreach (ListViewItem lvi in rolesListView.Items)
                {
                    RoleInfo ui = (RoleInfo)lvi.Tag;
                    lvi.Tag = rolesDictionary[ui.ID];
                    lvi.Text = rolesDictionary[ui.ID].Name;
                    lvi.SubItems[1].Text = rolesDictionary[ui.ID].Description;
                }
            }
        }
        #region UI обработчики

        private void rolesListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateState();
        }
        #region new role
        /// <summary>
        /// The new row does not appear here; it arrives through OnRoleAdded or the next
        /// OnRefreshUI.
        /// </summary>
        private void OnNewRoleButton(object sender, EventArgs e)
        {

            using (CreateRoleForm createRoleForm = new CreateRoleForm())
                if (DialogResult.OK == createRoleForm.ShowDialog())
                {
                    _securityConfigurator.AddRole(createRoleForm.ExistenceRoleInfo);
                }
        }
        /// <summary>
        /// Appends and selects the added role, so the commands switch to the single-selection
        /// state.
        /// </summary>
        private void OnRoleAdded(object sender, RoleEventArgs e)
        {
            RoleInfo roleInfo = e.RoleInfo;
            ListViewItem lvi = new ListViewItem();
            lvi.Tag = roleInfo;
            lvi.Text = roleInfo.Name;
            lvi.SubItems.Add(roleInfo.Description);
            lvi.ImageIndex = 0;
            rolesListView.Items.Add(lvi);

            lvi.Selected = true;
        }
        #endregion
        #region remove role
        /// <summary>
        /// Removal happens only after the user confirms in DeleteRoleForm; the row disappears
        /// later, through OnRoleRemoved.
        /// </summary>
        private void OnRemoveRole(object sender, EventArgs e)
        {
            if (rolesListView.SelectedItems.Count == 0)
                return;
            RoleInfo roleInfo = (RoleInfo)rolesListView.SelectedItems[0].Tag;
            using (DeleteRoleForm deleteRoleForm=new DeleteRoleForm(roleInfo.Name))
                if (DialogResult.OK == deleteRoleForm.ShowDialog())
                    _securityConfigurator.RemoveRole(roleInfo.ID);
        }
        /// <summary>
        /// Finds the row by role ID; if no row matches, nothing happens.
        /// </summary>
        private void OnRoleRemoved(object sender, RoleEventArgs e)
        {
            ListViewItem lvi = null;
            foreach (ListViewItem _lvi in rolesListView.Items)
            {
                RoleInfo roleInfo = (RoleInfo)_lvi.Tag;
                if (roleInfo.ID == e.RoleInfo.ID)
                {
                    lvi = _lvi;
                    break;
                }
            }
            if (lvi != null)
                rolesListView.Items.Remove(lvi);
        }
        #endregion
        #region edit role
        /// <summary>
        /// The dialog result is ignored; any changes reach the list through the configurator events
        /// or OnRefreshUI.
        /// </summary>
        private void buttonItemEditRole_Activate(object sender, EventArgs e)
        {
            if (rolesListView.SelectedItems.Count == 0)
                return;
            RoleInfo roleInfo = (RoleInfo)rolesListView.SelectedItems[0].Tag;
            using (EditRoleForm editRoleForm=new EditRoleForm(roleInfo,_securityConfigurator))
                editRoleForm.ShowDialog();
        }
        #endregion
        #region rename role
        /// <summary>
        /// Renames from a freshly fetched RoleInfo instead of the row's Tag, so the dialog starts
        /// with the configurator's current name.
        /// </summary>
        private void OnRenameRoleButton(object sender, EventArgs e)
        {
            if (rolesListView.SelectedItems.Count == 0)
                return;
            RoleInfo roleInfo = (RoleInfo)rolesListView.SelectedItems[0].Tag;

            RoleInfo newRoleInfo;
            try
            {
                _securityConfigurator.GetRoleInfo(roleInfo.ID, out newRoleInfo);
            }
            catch
            {
                // Any failure while fetching the role silently cancels the rename.
                return;
            }

            using (ChangeRoleName editRoleForm = new ChangeRoleName(newRoleInfo.Name))
                if (DialogResult.OK == editRoleForm.ShowDialog())
                {
                    // Only Name changes; every other field goes back to SetRoleInfo exactly as it
                    // was fetched.
                    newRoleInfo.Name = editRoleForm.NewRoleName;
                    try
                    {
                        _securityConfigurator.SetRoleInfo(newRoleInfo);
                    }
                    catch (Exception ex)
                    {
                        // A failed save is reported; the row keeps its old name because only the
                        // event updates it.
                        MessageBox.Show(this, ex.Message, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
        }
        #endregion
        /// <summary>
        /// Replaces the matching row's Tag and texts with the updated role; if no row matches,
        /// nothing happens.
        /// </summary>
        private void OnSetRoleInfoAction(object sender, RoleEventArgs e)
        {
            RoleInfo roleInfo;
            foreach (ListViewItem lvi in rolesListView.Items)
            {
                roleInfo=(RoleInfo)lvi.Tag;
                if (roleInfo.ID == e.RoleInfo.ID)
                {
                    lvi.Tag = e.RoleInfo;
                    lvi.Text = e.RoleInfo.Name;
                    lvi.SubItems[1].Text = e.RoleInfo.Description;
                    break;
                }
            }
        }
        #endregion
        /// <summary>
        /// With nothing selected, toolbar commands except New are disabled and the context menu
        /// shows only the create item. With exactly one selected, remove and edit are enabled and
        /// rename is enabled only for non-System roles. Toolbar buttons are only disabled, while
        /// menu items are also hidden.
        /// </summary>
        private void UpdateState()
        {

            if (rolesListView.SelectedItems.Count == 0)
            {
                createNewGroupToolStripMenuItem.Visible = true;

                buttonItemRemoveRole.Enabled = false;

                deleteToolStripMenuItem.Enabled = false;
                deleteToolStripMenuItem.Visible = false;

                buttonItemRenameRole.Enabled = false;

                renameToolStripMenuItem.Enabled = false;
                renameToolStripMenuItem.Visible = false;

                toolStripSeparator2.Visible = false;
                buttonItemEditRole.Enabled = false;

                propertiesToolStripMenuItem.Enabled = false;
                propertiesToolStripMenuItem.Visible = false;

                return;
            }

            if (rolesListView.SelectedItems.Count == 1)
            {
                createNewGroupToolStripMenuItem.Visible = false;

                RoleInfo roleInfo = (RoleInfo)rolesListView.SelectedItems[0].Tag;

                buttonItemRemoveRole.Enabled = true;

                deleteToolStripMenuItem.Enabled = true;
                deleteToolStripMenuItem.Visible = true;

                buttonItemRenameRole.Enabled = !roleInfo.System;

                renameToolStripMenuItem.Enabled = !roleInfo.System;
                renameToolStripMenuItem.Visible = true;

                toolStripSeparator2.Visible = true;
                buttonItemEditRole.Enabled = true;

                propertiesToolStripMenuItem.Enabled = true;
                propertiesToolStripMenuItem.Visible = true;
            }
        }

        private void rolesListView_DoubleClick(object sender, EventArgs e)
        {
            // Double-click opens the editor only when one row is selected and UpdateState has
            // enabled editing.
            if (rolesListView.SelectedItems.Count == 1 && buttonItemEditRole.Enabled)
                buttonItemEditRole_Activate(sender, e);
        }


    }
}
