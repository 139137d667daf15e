/*
 * A WinForms user list with a toolbar and context menu, bound to one SecurityConfigurator.
 * Initialize loads the users into the list view and can subscribe to the configurator's add,
 * remove and update events. The toolbar and menu items open dialogs and then call the
 * configurator; they do not edit rows themselves. Rows change through the event handlers or
 * through OnRefreshUI, which rebuilds the list by comparing IDs. UpdateState sets which commands
 * are enabled and visible from the current selection. The handlers and OnRefreshUI read
 * _securityConfigurator, so they expect Initialize to have set it, and Dispose calls Deinitialize
 * to undo the setup.
 */
namespace OBRETIX.SecurityModule.WinClinet.UsersManagement
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Common;

    /// <summary>
    /// Lists users of a SecurityConfigurator and drives create, rename, delete, edit and password
    /// reset; when built with synchronUpdate it follows the configurator's user events, otherwise
    /// OnRefreshUI keeps the list current.
    /// </summary>
    internal class UsersManagerConfiguratorControl : UserControl
    {
        #region Fields (5)

        /// <summary>
        /// Starts as Guid.Empty so the first OnRefreshUI whose configurator state differs rebuilds
        /// the list.
        /// </summary>
        private Guid _stateCode = Guid.Empty;

        /// <summary>
        /// Becomes true only at the end of a successful Initialize, and Deinitialize or an
        /// access-denied failure sets it back to false. It blocks a second Initialize and makes
        /// Deinitialize return without doing anything.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Assigned in Initialize and set to null in Deinitialize. Every command handler and
        /// OnRefreshUI goes through it to read or change users.
        /// </summary>
        private SecurityConfigurator _securityConfigurator;

        /// <summary>
        /// Records whether the configurator events were subscribed, so Deinitialize unsubscribes
        /// only what Initialize added.
        /// </summary>
        private bool _synchronUpdate;

        /// <summary>
        /// Owns the context menu and the image list created in InitializeComponent, and is disposed
        /// in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView usersListView;
        private System.Windows.Forms.ColumnHeader userNameColumnHeader;
        private System.Windows.Forms.ColumnHeader userFullNameColumnHeader;
        private System.Windows.Forms.ColumnHeader descriptionColumnHeader;
        private TD.SandBar.ToolBar mainToolBar;
        private TD.SandBar.ButtonItem newUserButtonItem;
        private TD.SandBar.ButtonItem editUserButtonItem;
        private TD.SandBar.ButtonItem deleteUserButtonItem;
        private System.Windows.Forms.ImageList imageList;
        private TD.SandBar.ButtonItem changePasswordButtonItem;
        private TD.SandBar.ButtonItem changeUserNameButtonItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem createNewUserToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editUserPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeUserNameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem changeUserPasswordToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteUserToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;

        #endregion Fields 

        #region Constructors (1)

        /// <summary>
        /// Only builds the controls. The list stays empty and the configurator stays unset until
        /// Initialize is called.
        /// </summary>
        public UsersManagerConfiguratorControl()
        {
            this.InitializeComponent();
        }


        #endregion Constructors 
        #region Properties (1)

        /// <summary>
        /// Callers can check this to avoid calling Initialize a second time, since a second call
        /// just returns false.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return this._isInitialized;
            }
        }

        #endregion Properties 
        #region Methods (24)

        // Protected Methods (1) 

        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only when disposing is true, that is, from Dispose() and not
            // from a finalizer.
            if (disposing)
            {
                // Runs before the components are disposed, so the configurator events are removed
                // while the control is still whole.
                this.Deinitialize();

                if (this.components != null)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Private Methods (23) 

        private void Deinitialize()
        {
            // Makes repeated calls harmless; Dispose always calls this, even on a control that was
            // never initialized.
            if (!this._isInitialized)
                return;
            this._isInitialized = false;

            // Unsubscribing keeps the configurator from holding this control alive and calling it
            // after disposal.
            if (this._synchronUpdate)
            {
                this._synchronUpdate = false;
                this._securityConfigurator.UserAdded -= OnUserAdded;
                this._securityConfigurator.UserRemoved -= OnUserRemoved;
                this._securityConfigurator.SetUserInfoAction -= OnSetUserInfoAction;
            }
            this._securityConfigurator = null;
        }

        /// <summary>
        /// Bound only in InitializeComponent, so double-click works even before Initialize. Its
        /// command still needs the enable state that UpdateState sets.
        /// </summary>
        private void usersListView_DoubleClick(object sender, EventArgs e)
        {
            // Double-click only opens the editor when the edit button would also allow it, so both
            // paths share the enable rules set in UpdateState.
            if (this.usersListView.SelectedItems.Count == 1 &&
            this.editUserButtonItem.Enabled)
                this.OnEditUserButton(sender, e);
            
        } // end usersListView_DoubleClick

        /// <summary>
        /// Hooked in Initialize, so command states start to follow the selection only once the list
        /// has been loaded.
        /// </summary>
        private void usersListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateState();
        } // end usersListView_SelectedIndexChanged


        /// <summary>
        /// Designer layout. MultiSelect is false, so SelectedItems holds at most one row; this is
        /// why the handlers read index 0 and why UpdateState handles only counts zero and one. Each
        /// toolbar button and its matching menu item call the same handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersManagerConfiguratorControl));
            this.usersListView = new System.Windows.Forms.ListView();
            this.userNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.userFullNameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.descriptionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.createNewUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeUserPasswordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.changeUserNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteUserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.editUserPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.mainToolBar = new TD.SandBar.ToolBar();
            this.newUserButtonItem = new TD.SandBar.ButtonItem();
            this.changePasswordButtonItem = new TD.SandBar.ButtonItem();
            this.deleteUserButtonItem = new TD.SandBar.ButtonItem();
            this.changeUserNameButtonItem = new TD.SandBar.ButtonItem();
            this.editUserButtonItem = new TD.SandBar.ButtonItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // usersListView
            // 
            resources.ApplyResources(this.usersListView, "usersListView");
            this.usersListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.userNameColumnHeader,
            this.userFullNameColumnHeader,
            this.descriptionColumnHeader});
            this.usersListView.ContextMenuStrip = this.contextMenuStrip;
            this.usersListView.FullRowSelect = true;
            this.usersListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.usersListView.HideSelection = false;
            this.usersListView.MultiSelect = false;
            this.usersListView.Name = "usersListView";
            this.usersListView.SmallImageList = this.imageList;
            this.usersListView.UseCompatibleStateImageBehavior = false;
            this.usersListView.View = System.Windows.Forms.View.Details;
            this.usersListView.DoubleClick += new System.EventHandler(this.usersListView_DoubleClick);
            // 
            // userNameColumnHeader
            // 
            resources.ApplyResources(this.userNameColumnHeader, "userNameColumnHeader");
            // 
            // userFullNameColumnHeader
            // 
            resources.ApplyResources(this.userFullNameColumnHeader, "userFullNameColumnHeader");
            // 
            // descriptionColumnHeader
            // 
            resources.ApplyResources(this.descriptionColumnHeader, "descriptionColumnHeader");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createNewUserToolStripMenuItem,
            this.changeUserPasswordToolStripMenuItem,
            this.toolStripSeparator2,
            this.changeUserNameToolStripMenuItem,
            this.deleteUserToolStripMenuItem,
            this.toolStripSeparator3,
            this.editUserPropertiesToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // createNewUserToolStripMenuItem
            // 
            this.createNewUserToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.User_New;
            this.createNewUserToolStripMenuItem.Name = "createNewUserToolStripMenuItem";
            resources.ApplyResources(this.createNewUserToolStripMenuItem, "createNewUserToolStripMenuItem");
            this.createNewUserToolStripMenuItem.Click += new System.EventHandler(this.OnNewUserButton);
            // 
            // changeUserPasswordToolStripMenuItem
            // 
            this.changeUserPasswordToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.User_Password;
            this.changeUserPasswordToolStripMenuItem.Name = "changeUserPasswordToolStripMenuItem";
            resources.ApplyResources(this.changeUserPasswordToolStripMenuItem, "changeUserPasswordToolStripMenuItem");
            this.changeUserPasswordToolStripMenuItem.Click += new System.EventHandler(this.OnChangePasswordButton);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // changeUserNameToolStripMenuItem
            // 
            this.changeUserNameToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.User_Edit;
            this.changeUserNameToolStripMenuItem.Name = "changeUserNameToolStripMenuItem";
            resources.ApplyResources(this.changeUserNameToolStripMenuItem, "changeUserNameToolStripMenuItem");
            this.changeUserNameToolStripMenuItem.Click += new System.EventHandler(this.OnChangeUserNameButton);
            // 
            // deleteUserToolStripMenuItem
            // 
            this.deleteUserToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.User_Delete;
            this.deleteUserToolStripMenuItem.Name = "deleteUserToolStripMenuItem";
            resources.ApplyResources(this.deleteUserToolStripMenuItem, "deleteUserToolStripMenuItem");
            this.deleteUserToolStripMenuItem.Click += new System.EventHandler(this.OnDeleteUserButton);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // editUserPropertiesToolStripMenuItem
            // 
            this.editUserPropertiesToolStripMenuItem.Image = global::OBRETIX.SecurityModule.Properties.Resources.User_Options;
            this.editUserPropertiesToolStripMenuItem.Name = "editUserPropertiesToolStripMenuItem";
            resources.ApplyResources(this.editUserPropertiesToolStripMenuItem, "editUserPropertiesToolStripMenuItem");
            this.editUserPropertiesToolStripMenuItem.Click += new System.EventHandler(this.OnEditUserButton);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "User-Security.png");
            this.imageList.Images.SetKeyName(1, "User.png");
            this.imageList.Images.SetKeyName(2, "User-Add.png");
            this.imageList.Images.SetKeyName(3, "User-Delete.png");
            this.imageList.Images.SetKeyName(4, "User-Edit.png");
            this.imageList.Images.SetKeyName(5, "User-New.png");
            this.imageList.Images.SetKeyName(6, "User-Options.png");
            this.imageList.Images.SetKeyName(7, "User-Password.png");
            this.imageList.Images.SetKeyName(8, "User-Remove.png");
            this.imageList.Images.SetKeyName(9, "Users.png");
            this.imageList.Images.SetKeyName(10, "User-Search.png");
            // 
            // mainToolBar
            // 
            this.mainToolBar.Guid = new System.Guid("b9a242df-eeea-4f14-9c91-1a64aaf3ea3f");
            this.mainToolBar.ImageList = this.imageList;
            this.mainToolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this.newUserButtonItem,
            this.changePasswordButtonItem,
            this.deleteUserButtonItem,
            this.changeUserNameButtonItem,
            this.editUserButtonItem});
            resources.ApplyResources(this.mainToolBar, "mainToolBar");
            this.mainToolBar.Name = "mainToolBar";
            // 
            // newUserButtonItem
            // 
            this.newUserButtonItem.ImageIndex = 5;
            resources.ApplyResources(this.newUserButtonItem, "newUserButtonItem");
            this.newUserButtonItem.Activate += new System.EventHandler(this.OnNewUserButton);
            // 
            // changePasswordButtonItem
            // 
            this.changePasswordButtonItem.BeginGroup = true;
            this.changePasswordButtonItem.ImageIndex = 7;
            resources.ApplyResources(this.changePasswordButtonItem, "changePasswordButtonItem");
            this.changePasswordButtonItem.Activate += new System.EventHandler(this.OnChangePasswordButton);
            // 
            // deleteUserButtonItem
            // 
            this.deleteUserButtonItem.BeginGroup = true;
            this.deleteUserButtonItem.ImageIndex = 3;
            resources.ApplyResources(this.deleteUserButtonItem, "deleteUserButtonItem");
            this.deleteUserButtonItem.Activate += new System.EventHandler(this.OnDeleteUserButton);
            // 
            // changeUserNameButtonItem
            // 
            this.changeUserNameButtonItem.ImageIndex = 4;
            resources.ApplyResources(this.changeUserNameButtonItem, "changeUserNameButtonItem");
            this.changeUserNameButtonItem.Activate += new System.EventHandler(this.OnChangeUserNameButton);
            // 
            // editUserButtonItem
            // 
            this.editUserButtonItem.BeginGroup = true;
            this.editUserButtonItem.ImageIndex = 6;
            resources.ApplyResources(this.editUserButtonItem, "editUserButtonItem");
            this.editUserButtonItem.Activate += new System.EventHandler(this.OnEditUserButton);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainToolBar);
            this.Controls.Add(this.usersListView);
            this.Name = "UsersManagerConfiguratorControl";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces the stored UserInfo and refreshes its three columns; an ID not in the list is
        /// ignored.
        /// </summary>
        private void OnSetUserInfoAction(object sender, UserEventArgs e)
        {
            // Searches the rows one by one, reading each row's ID from the UserInfo kept in its
            // Tag.
            foreach (ListViewItem item in this.usersListView.Items)
            {
                UserInfo info = (UserInfo)item.Tag;
                if (info.ID == e.UserInfo.ID)
                {
                    item.Tag = e.UserInfo;

                    item.Text = e.UserInfo.Login;
                    // Every row gets exactly two subitems after its Text (full name, then
                    // description), so indices 1 and 2 point to those. Index 0 is the row text
                    // itself.
                    item.SubItems[1].Text = e.UserInfo.FullName;
                    item.SubItems[2].Text = e.UserInfo.Description;
                    break;
                }
            }
        }// end OnSetUserInfoAction
                
        /// <summary>
        /// Changes the selected user's password through a dialog and passes it to the configurator
        /// by ID.
        /// </summary>
        private void OnChangePasswordButton(object sender, EventArgs e)
        {
            if (this.usersListView.SelectedItems.Count == 0)
                return;

            UserInfo info = (UserInfo)usersListView.SelectedItems[0].Tag;
            using (SetUserPasswordForm f = new SetUserPasswordForm())
            {
                f.UserName = info.Login;
                if (DialogResult.OK == f.ShowDialog())
                {
                    // The local copy is updated before the configurator call, so it keeps the new
                    // password even if that call fails.
                    info.Password = f.NewPassword;
                    // The user is identified by ID and not by login, so a rename done elsewhere
                    // does not affect which account gets the new password.
                    this._securityConfigurator.ResetUserPassword(info.ID, f.NewPassword);
                }
            }
        }//end OnChangePasswordButton

        /// <summary>
        /// Asks for a new login for the selected user and sends the whole UserInfo back to the
        /// configurator.
        /// </summary>
        private void OnChangeUserNameButton(object sender, EventArgs e)
        {
            if (this.usersListView.SelectedItems.Count == 0)
                return;

            UserInfo info = (UserInfo)this.usersListView.SelectedItems[0].Tag;
            // The list is not changed here; the new login appears through OnSetUserInfoAction or
            // the next OnRefreshUI.
            using (ChangeUserNameForm f = new ChangeUserNameForm(info.Login))
                if (DialogResult.OK == f.ShowDialog())
                {
                    info.Login = f.NewUserName;
                    // SetUserInfo gets the full UserInfo with the changed Login; with
                    // synchronUpdate the configurator's SetUserInfoAction then refreshes the row.
                    this._securityConfigurator.SetUserInfo(info);
                }
            
        }// end OnChangeUserNameButton

        /// <summary>
        /// Removes at most one row, the first whose ID matches; an unknown ID changes nothing.
        /// </summary>
        private void OnUserRemoved(object sender, UserEventArgs e)
        {
            // Used only when Initialize subscribed with synchronUpdate; it handles the
            // configurator's UserRemoved event.
            foreach (ListViewItem item in this.usersListView.Items)
            {
                UserInfo info = (UserInfo)item.Tag;
                if (info.ID == e.UserInfo.ID)
                {
                    // Stopping the loop right after Remove keeps it from going on over the
                    // collection it has just changed.
                    item.Remove();
                    break;
                }
            }
        }//end OnUserRemoved

        /// <summary>
        /// Deletion of a system user is not offered, because UpdateState disables both delete
        /// commands when info.System is set.
        /// </summary>
        private void OnDeleteUserButton(object sender, EventArgs e)
        {
            if (this.usersListView.SelectedItems.Count == 0)
                return;

            UserInfo info = (UserInfo)this.usersListView.SelectedItems[0].Tag;

            // The row goes away only when the configurator reports the removal or the next refresh
            // sees it missing.
            using (DeleteUserForm f = new DeleteUserForm(info.Login))
                if (DialogResult.OK == f.ShowDialog())
                    this._securityConfigurator.RemoveUser(info.ID);
            
        }// end OnDeleteUserButton

    
        /// <summary>
        /// Selecting the new row fires SelectedIndexChanged, which updates the toolbar and menu
        /// state.
        /// </summary>
        private void OnUserAdded(object sender, UserEventArgs e)
        {
            // Builds the row the same way as Initialize and OnRefreshUI: login as text, then full
            // name and description, which keeps SubItems[1] and [2] valid for the update paths.
            UserInfo info = e.UserInfo;
            ListViewItem item = new ListViewItem();

            item.Tag = info;
            item.Text = info.Login;

            item.SubItems.Add(info.FullName);
            item.SubItems.Add(info.Description);
            // Index 1 in imageList is the plain user icon.
            item.ImageIndex = 1; //Normal User;
            this.usersListView.Items.Add(item);

            item.Selected = true;

        }// end OnUserAdded

        /// <summary>
        /// Creating a user does not need a selection, so in the context menu this is the only
        /// command shown when nothing is selected.
        /// </summary>
        private void OnNewUserButton(object sender, EventArgs e)
        {

            // The row is added by OnUserAdded or the next refresh, not here.
            using (CreateUserForm f = new CreateUserForm())
                if (DialogResult.OK == f.ShowDialog())
                    this._securityConfigurator.AddUser(f.UserInfo);
            
        }// end OnNewUserButton

        /// <summary>
        /// Returns false when already initialized, when the configurator is null, or when the user
        /// list cannot be read; an access-denied error is rethrown after clearing the initialized
        /// flag.
        /// </summary>
        public bool Initialize(SecurityConfigurator securityConfigurator, bool synchronUpdate)
        {
            // Checks both guards before any field is set, so a refused call leaves the existing
            // binding and list untouched.
            if (this._isInitialized || securityConfigurator == null)
                return false;

            this._securityConfigurator = securityConfigurator;
            this._synchronUpdate = synchronUpdate;

            try
            {
                UserInfo[] users;
                // GetUsersList reports success with its bool result and gives the users through
                // the out array.
                if (!this._securityConfigurator.GetUsersList(out  users))
                {
                    this._isInitialized = false;
                    return false;
                }

                // A successful read may still give a null array, which leaves the list empty.
                if(users != null)
                    foreach (UserInfo user in users)
                    {
                        ListViewItem item = new ListViewItem();

                        item.Tag = user;
                        item.Text = user.Login;
                        item.SubItems.Add(user.FullName);
                        item.SubItems.Add(user.Description);
                        // Same plain-user icon as OnUserAdded; image index 1 in imageList.
                        item.ImageIndex = 1; 
                        this.usersListView.Items.Add(item);
                    }

                // The synchronUpdate flag chosen here also decides, in Deinitialize, whether these
                // handlers are removed.
                if (this._synchronUpdate)
                {
                    this._securityConfigurator.UserAdded += OnUserAdded;
                    this._securityConfigurator.UserRemoved += OnUserRemoved;
                    this._securityConfigurator.SetUserInfoAction += OnSetUserInfoAction;
                }

                // Hooked only after the list is filled so loading does not trigger state updates;
                // UpdateState then sets the empty-selection state once.
                this.usersListView.SelectedIndexChanged += usersListView_SelectedIndexChanged;
                this.UpdateState();
            }
            catch(SecurityManagerAccessDeniedException)
            {
                // Only this exception type is caught; the flag is cleared and the exception goes
                // on to the caller unchanged.
                this._isInitialized = false;
                throw;
            }
        

            // This point is reached only after the list has been filled and the handlers hooked,
            // so IsInitialized true means a fully set up control.
            this._isInitialized = true;
            return this._isInitialized;
        }// end Initialize

        /// <summary>
        /// Syncs the list with the configurator only when its StateCode has changed since the last
        /// sync; the steps are remove, add, then update.
        /// </summary>
        public void OnRefreshUI()
        {
            // A matching StateCode means nothing has changed since the last successful sync, so
            // the whole list rebuild is skipped.
            if (this._stateCode == this._securityConfigurator.StateCode)
                return;

            // StateCode is read once, so the value stored below belongs to the state checked here
            // even if the configurator changes during the fetch.
            Guid stateCode = this._securityConfigurator.StateCode;

            //Get user info list
            UserInfo[] userInfos;
            // A failed fetch leaves the state unprocessed; a repeated ID throws in Dictionary.Add.
            if (!this._securityConfigurator.GetUsersList(out userInfos) || userInfos == null)
                return;

            // Saved only after a successful fetch, so a failed or null fetch leaves the old code
            // and the next call tries again.
            this._stateCode = stateCode;
            // Keyed by user ID, so the remove, add and update passes all look up users by ID.
            Dictionary<Guid, UserInfo> userInfoDictionary = new Dictionary<Guid, UserInfo>();
            foreach (UserInfo info in userInfos)
                userInfoDictionary.Add(info.ID, info);

            //Remove deleted users
            List<ListViewItem> itemsForRemove = new List<ListViewItem>();
            // Rows are copied out first because removing them while enumerating Items would break
            // the enumeration.
            foreach (ListViewItem item in this.usersListView.Items)
                itemsForRemove.Add(item);

            foreach (ListViewItem item in itemsForRemove)
            {
                // A row stays only if the configurator still lists its ID; login or name changes
                // are handled in the update pass.
                if (!userInfoDictionary.ContainsKey(((UserInfo)item.Tag).ID))
                    item.Remove();
            }

            itemsForRemove.Clear();


            //Add new users
            List<Guid> userIDs = new List<Guid>();
            // Taken after the remove pass, so this holds the IDs of the surviving rows only.
            foreach (ListViewItem item in this.usersListView.Items)
                userIDs.Add(((UserInfo)item.Tag).ID);

            // Example: list holds A,B and configurator returns B,C; A is removed, C is added, then
            // B and C are refreshed.
            foreach (KeyValuePair<Guid, UserInfo> item in userInfoDictionary)
            {
                // New users are added at the end of the list, in the dictionary's order.
                if (!userIDs.Contains(item.Key))
                {
                    ListViewItem newItem = new ListViewItem();
                    newItem.Tag = item.Value;
                    newItem.Text = item.Value.Login;
                    newItem.SubItems.Add(item.Value.FullName);
                    newItem.SubItems.Add(item.Value.Description);
                    // Rows added here use the same plain-user icon as the other row builders.
                    newItem.ImageIndex = 1;
                    this.usersListView.Items.Add(newItem);
                }
            }

            //Update users data
            foreach (ListViewItem item in this.usersListView.Items)
            {
                // After the remove pass every row's ID is in the dictionary, so the indexer
                // lookups below find a value for each row.
                UserInfo info = (UserInfo)item.Tag;
                // Replacing the Tag makes later handlers, such as rename and password reset, start
                // from the configurator's current data.
                item.Tag = userInfoDictionary[info.ID];
                item.Text = userInfoDictionary[info.ID].Login;
                item.SubItems[1].Text = userInfoDictionary[info.ID].FullName;
                item.SubItems[2].Text = userInfoDictionary[info.ID].Description;
            }
        }// end OnRefreshUI

        /// <summary>
        /// Opens the property editor for the selected user; both double-click and the edit commands
        /// end here.
        /// </summary>
        private void OnEditUserButton(object sender, EventArgs e)
        {
            if (this.usersListView.SelectedItems.Count == 0)
                return;

            UserInfo info = (UserInfo)this.usersListView.SelectedItems[0].Tag;

            // The editor gets the configurator and makes its own changes; the dialog result is not
            // used.
            using (EditUserForm f = new EditUserForm(info, this._securityConfigurator))
            {
                // The form gets the configurator itself, so no row is changed here; with
                // synchronUpdate a SetUserInfoAction updates the row, otherwise the next
                // OnRefreshUI does.
                f.ShowDialog();
            }
        }

        /// <summary>
        /// With no selection only "create" is shown in the context menu; with one selection create
        /// is hidden and the others shown. System users can't be renamed or deleted. Other counts
        /// leave the state unchanged.
        /// </summary>
        private void UpdateState()
        {
            // On an empty selection every per-user command is disabled and its menu item hidden,
            // together with both separators, so the context menu shows only the create item.
            if (this.usersListView.SelectedItems.Count == 0)
            {
                this.createNewUserToolStripMenuItem.Visible = true;
                this.changePasswordButtonItem.Enabled = false;
                this.changeUserPasswordToolStripMenuItem.Enabled = false;
                this.changeUserPasswordToolStripMenuItem.Visible = false;
                this.toolStripSeparator2.Visible = false;

                this.deleteUserButtonItem.Enabled = false;
                this.deleteUserToolStripMenuItem.Enabled = false;
                this.deleteUserToolStripMenuItem.Visible = false;

                this.changeUserNameButtonItem.Enabled = false;
                this.changeUserNameToolStripMenuItem.Enabled = false;
                this.changeUserNameToolStripMenuItem.Visible = false;
                this.toolStripSeparator3.Visible = false;

                this.editUserButtonItem.Enabled = false;
                this.editUserPropertiesToolStripMenuItem.Enabled = false;
                this.editUserPropertiesToolStripMenuItem.Visible = false;

                return;
            }

            if (this.usersListView.SelectedItems.Count == 1)
            {
                this.createNewUserToolStripMenuItem.Visible = false;
                // Reads the System flag of the one selected user to decide the rename and delete
                // states below.
                UserInfo info = (UserInfo)this.usersListView.SelectedItems[0].Tag;

                this.changePasswordButtonItem.Enabled = true;
                this.changeUserPasswordToolStripMenuItem.Enabled = true;
                this.changeUserPasswordToolStripMenuItem.Visible = true;
                this.toolStripSeparator2.Visible = true;

                // A system user can still have its password changed and its properties edited;
                // only rename and delete are disabled.
                this.changeUserNameButtonItem.Enabled = !info.System;
                this.changeUserNameToolStripMenuItem.Enabled = !info.System;
                this.changeUserNameToolStripMenuItem.Visible = true;

                this.deleteUserButtonItem.Enabled = !info.System;
                this.deleteUserToolStripMenuItem.Enabled = !info.System;
                this.deleteUserToolStripMenuItem.Visible = true;
                this.toolStripSeparator3.Visible = true;

                // Double-click depends on this flag, so editing is possible for every selected
                // user, system users included.
                this.editUserButtonItem.Enabled = true;
                this.editUserPropertiesToolStripMenuItem.Enabled = true;
                this.editUserPropertiesToolStripMenuItem.Visible = true;
            }
        }//end UpdateState


        #endregion Methods 
    }
}
