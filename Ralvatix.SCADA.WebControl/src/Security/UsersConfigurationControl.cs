/*
 * A Windows Forms control that lists the users of a bound Users collection and lets them be added,
 * edited or removed. Nothing is listed until the Users property is set; every set rebuilds the
 * list, and each list item carries its User object in Tag for the handlers to read back. Adding
 * and editing open AddEditUserForm dialogs and refresh the list only when the dialog returns OK,
 * while removing deletes from the collection directly. After each list rebuild and each selection
 * change, the three buttons are enabled from the current binding and selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.WebControl.Security
{
    /// <summary>
    ///  Контрол для конфигурирования пользователей.
    /// </summary>
    public class UsersConfigurationControl : UserControl
    {
        /// <summary>
        /// Null until the Users property is assigned; CanAdd and the list rebuild depend on that.
        /// </summary>
        private Users _users;

        private IContainer components;
        private ListView _usersListView;
        private Button buttonAdd;
        private Button buttonRemove;
        private Button buttonEdit;
        private ColumnHeader columnHeaderUserName;

        public UsersConfigurationControl()
        {
            InitializeComponent();
        }

        #region Private Button Event Handlers

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (!CanAdd)
            {
                return;
            }

            // Failures while creating or showing the add dialog are logged and swallowed, so the
            // control stays usable; the edit path has no such guard.
            try
            {
                using (AddEditUserForm form = AddEditUserForm.CreateAddUserForm(_users))
                {
                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        RefreshUsersListView();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.TraceError(WebControlLog.Trace,ex, this);
            }
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if (!CanRemove)
            {
                return;
            }

            // With several items selected, only the first selected user is removed.
            User user = _usersListView.SelectedItems[0].Tag as User;
            if (user == null)
            {
                return;
            }

            // Removal is by user name, not by object.
            _users.Remove(user.Name);
            // The selection is cleared before rebuilding so RefreshState sees no selection and
            // disables Remove and Edit.
            _usersListView.SelectedItems.Clear();

            RefreshUsersListView();
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            EditSelectedUser();
        }

        #endregion

        #region Private Event Handlers


        private void _usersListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshState();
        }

        private void _usersListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            EditSelectedUser();
        }

        #endregion
        private void EditSelectedUser()
        {
            if (!CanEdit)
            {
                return;
            }

            User user = _usersListView.SelectedItems[0].Tag as User;
            if (user == null)
            {
                return;
            }

            using (AddEditUserForm form = AddEditUserForm.CreateEditUserForm(user, _users))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    RefreshUsersListView();
                }
            }
        }

        private void RefreshState()
        {
            buttonAdd.Enabled = CanAdd;
            buttonRemove.Enabled = CanRemove;
            buttonEdit.Enabled = CanEdit;
            
        }

        #region Private Properties

        private bool CanAdd
        {
            get
            {
                return IsUsersBinded();
            }
        }

        private bool CanRemove
        {
            get
            {
                return _usersListView.SelectedItems.Count > 0;
            }
        }

        private bool CanEdit
        {
            get
            {
                // Editing needs exactly one selected item, unlike removal, which accepts any
                // non-empty selection.
                return _usersListView.SelectedItems.Count == 1;
            }
        }

        #endregion

        private void RefreshUsersListView()
        {
            // Every refresh rebuilds the items from scratch, so the view always mirrors the
            // collection's current contents.
            _usersListView.Clear();

            if (IsUsersBinded())
            {
                foreach (User user in _users.GetUsersList())
                {
                    ListViewItem item = new ListViewItem(user.Name);
                    // Handlers recover the user from Tag and return early if it is not a User.
                    item.Tag = user;
                    _usersListView.Items.Add(item);
                }
            }

            // Runs even when nothing is bound, which leaves only Add disabled and the list empty.
            RefreshState();
        }
        #region Public Properties

        public Users Users
        {
            get
            {
                return _users;
            }
            set
            {
                _users = value;
                // Assigning null empties the list and disables Add.
                this.RefreshUsersListView();
            }
        }

        #endregion

        #region Public Methods

        public bool IsUsersBinded()
        {
            // Only checks for a non-null collection; an empty collection still counts as bound.
            return _users != null;
        }
        #endregion

        #region Component Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Text, size and placement come from the control's resource file through ApplyResources;
        /// event handlers are wired here. HideSelection is off so the selection stays visible while
        /// focus is on a button.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(UsersConfigurationControl));
            _usersListView = new ListView();
            columnHeaderUserName = new ColumnHeader();
            buttonAdd = new Button();
            buttonRemove = new Button();
            buttonEdit = new Button();
            this.SuspendLayout();
            // 
            // _usersListView
            // 
            resources.ApplyResources(_usersListView, "_usersListView");
            _usersListView.Columns.AddRange(new ColumnHeader[] { columnHeaderUserName });
            _usersListView.FullRowSelect = true;
            _usersListView.HideSelection = false;
            _usersListView.Name = "_usersListView";
            _usersListView.UseCompatibleStateImageBehavior = false;
            _usersListView.View = View.List;
            _usersListView.MouseDoubleClick += new MouseEventHandler(_usersListView_MouseDoubleClick);
            _usersListView.SelectedIndexChanged += new EventHandler(_usersListView_SelectedIndexChanged);
            // 
            // columnHeaderUserName
            // 
            resources.ApplyResources(columnHeaderUserName, "columnHeaderUserName");
            // 
            // buttonAdd
            // 
            resources.ApplyResources(buttonAdd, "buttonAdd");
            buttonAdd.Name = "buttonAdd";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += new EventHandler(buttonAdd_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(buttonRemove, "buttonRemove");
            buttonRemove.Name = "buttonRemove";
            buttonRemove.UseVisualStyleBackColor = true;
            buttonRemove.Click += new EventHandler(buttonRemove_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(buttonEdit, "buttonEdit");
            buttonEdit.Name = "buttonEdit";
            buttonEdit.UseVisualStyleBackColor = true;
            buttonEdit.Click += new EventHandler(buttonEdit_Click);
            // 
            // UsersConfigurationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(buttonEdit);
            this.Controls.Add(buttonRemove);
            this.Controls.Add(buttonAdd);
            this.Controls.Add(_usersListView);
            this.Name = "UsersConfigurationControl";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
