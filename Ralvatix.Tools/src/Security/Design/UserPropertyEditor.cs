/*
 * A Windows Forms dialog that edits one ProjectUser: its name, its description, and either a local
 * password or a domain login chosen from the current Active Directory forest. The constructor
 * builds the controls, and Initialize then fills them from the user and the project settings. OK
 * runs Validate, and only on success does AcceptChanges copy the controls back into the user. In
 * domain mode, LoadDomainsForest lists the forest's domains, and choosing a domain runs
 * LoadDomainUsers, which lists that domain's people. The m_loadingDomainUsers flag, together with
 * detaching and reattaching UsersComboSelectedIndexChanged, stops these programmatic reloads from
 * overwriting the name and description fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security.Design
{
    /// <summary>
    /// Modal editor shared by the add and edit flows; m_isNew picks the title, icon, help topic and
    /// whether a password is required.
    /// </summary>
    internal class UserPropertyEditor : Form
    {
        /// <summary>
        /// Topic given to the help provider for F1; the Help button shows its own add or edit topic
        /// instead.
        /// </summary>
        private const string HelpTopicId = "ProjectUsersSettings";

        /// <summary>
        /// True while code fills or selects entries in the users combo, so
        /// UsersComboSelectedIndexChanged ignores those selection changes.
        /// </summary>
        private bool m_loadingDomainUsers;
        /// <summary>
        /// The object being edited. Apart from AuthenticationType on load, it is written only by
        /// AcceptChanges.
        /// </summary>
        private ProjectUser m_user;
        private readonly ProjectSecuritySettings m_settings;
        private readonly bool m_isNew;
        /// <summary>
        /// Set only when the change-password dialog returns OK; until then AcceptChanges leaves the
        /// stored password alone.
        /// </summary>
        private bool m_isPasswordChanged;
        /// <summary>
        /// Entered password, held here until AcceptChanges passes it to SetPassword; Validate reads
        /// it to require one for new local users.
        /// </summary>
        private string m_password;

        private IContainer components;
        private GroupBox m_gbUser;
        private Label label5;
        private TextBox m_tbDescription;
        private Label label2;
        private TextBox m_tbName;
        private Label label1;
        private Label label6;
        private CheckedListBox m_chlbSelectedRolesGroups;
        private CheckedListBox m_chlbSelectedRoles;
        private Button m_btnOk;
        private Button m_btnCancel;
        private Label label7;
        private Button m_btnChangePassword;
        private Button m_btnHelp;
        private HelpProvider helpProvider1;
        private GroupBox groupBox1;
        private Label m_lbDomainUser;
        private ComboBox m_usersComboBox;
        private RadioButton m_rbtnActiveDirectoryAuth;
        private RadioButton m_rbtnLocalAuth;
        private ComboBox m_domainsComboBox;

        /// <summary>
        /// Display text is the name followed by the login in parentheses with no space, e.g.
        /// "Ann(ab@cd)". Matching uses LoginName only.
        /// </summary>
        private class ComboBoxItem
        {
            /// <summary>
            /// LoginName returns this same value; ComboBoxItem matching always compares against it.
            /// </summary>
            public readonly string m_loginName;
            private readonly string m_name;

            public ComboBoxItem(string name, string loginName)
            {
                m_loginName = loginName;
                m_name = name;
            }

            public string LoginName => m_loginName;

            public override string ToString()
            {
                var toString = m_name + "(" + LoginName + ")";
                return toString;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because Initialize and the help setup work on the
        /// created controls; helpProvider1 is passed by ref, so InitHelpProvider can replace the
        /// instance.
        /// </summary>
        public UserPropertyEditor(ProjectUser user, ProjectSecuritySettings settings, bool isNew)
        {
            InitializeComponent();

            // With both lists disabled, the user cannot change their check state, so the checks
            // come only from Initialize.
            m_chlbSelectedRoles.Enabled = false;
            m_chlbSelectedRolesGroups.Enabled = false;

            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            m_user = user;
            m_settings = settings;
            m_isNew = isNew;

            Initialize();
        }

        /// <summary>
        /// On failure the dialog stays open. m_user is updated only after validation passes.
        /// </summary>
        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (!Validate(out var errorMessage))
            {
                // The header line is followed by one line per failure from Validate, e.g. the
                // empty-name and empty-password messages when both fail.
                MessageBox.Show(Strings.CannotSaveUserSetting + Environment.NewLine + errorMessage, Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            AcceptChanges();

            // Setting DialogResult before Close lets the caller that showed the dialog see OK;
            // Cancel is set through the cancel button instead.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Copies the dialog state into m_user; only m_btnOk_Click calls it, and only after
        /// Validate succeeds.
        /// </summary>
        private void AcceptChanges()
        {
            m_user.Name = m_tbName.Text;
            m_user.Description = m_tbDescription.Text;

            var isActiveDirectory = m_rbtnActiveDirectoryAuth.Checked;
            if (isActiveDirectory)
            {
                m_user.AuthenticationType = AuthenticationType.ActiveDirectory;
                // The domain is the text of the selected forest entry.
                m_user.DomainName = m_domainsComboBox.SelectedItem.ToString();
                // Validate already rejects domain mode with no selected user; this check still
                // keeps a null selection from overwriting the stored login.
                if (m_usersComboBox.SelectedItem != null)
                {
                    m_user.DomainUser = ((ComboBoxItem)m_usersComboBox.SelectedItem).LoginName;
                }
                // Every domain user saved from this dialog gets Negotiate, whatever value it had
                // before.
                m_user.DomainAuthType = System.DirectoryServices.Protocols.AuthType.Negotiate;
            }
            else
            {
                m_user.AuthenticationType = AuthenticationType.Local;
                // When no new password was confirmed, the user's stored password is kept.
                if (m_isPasswordChanged)
                {
                    m_user.SetPassword(m_password);
                }
            }

            var roles = new List<ProjectRole>();

            foreach (var item in m_chlbSelectedRoles.CheckedItems)
            {
                roles.Add((ProjectRole)item);
            }

            // Role ids come from the checked items of the role list, converted by
            // SecurityHelper.GetIdentifiers.
            m_user.RolesId = SecurityHelper.GetIdentifiers(roles);

            var groups = new List<ProjectRolesGroup>();

            foreach (var item in m_chlbSelectedRolesGroups.CheckedItems)
            {
                groups.Add((ProjectRolesGroup)item);
            }

            // Both lists are disabled in the constructor, so the ids written here are the ones
            // derived in Initialize.
            m_user.RolesGroupsId = SecurityHelper.GetIdentifiers(groups);
        }

        /// <summary>
        /// Runs once from the constructor. It sets the title and icon, copies the text fields, sets
        /// up the authentication mode (loading domains and users if needed), and then fills both
        /// check lists from m_settings.
        /// </summary>
        private void Initialize()
        {
            if (m_isNew)
            {
                Text = Strings.ProjectUserAdd;
                Icon = LR.GetIcon("NewItem.ico");
            }
            else
            {
                Text = Strings.ProjectUserEdit;
                Icon = LR.GetIcon("Properties.ico");
            }

            m_tbName.Text = m_user.Name;
            m_tbDescription.Text = m_user.Description;

            var isActiveDirectory = m_user.AuthenticationType == AuthenticationType.ActiveDirectory;

            // Password editing and the domain controls are mutually exclusive, following the
            // stored authentication type.
            m_btnChangePassword.Enabled = !isActiveDirectory;
            m_lbDomainUser.Enabled = isActiveDirectory;
            m_usersComboBox.Enabled = isActiveDirectory;
            m_domainsComboBox.Enabled = isActiveDirectory;

            if (isActiveDirectory)
            {
                // Checking this unchecks m_rbtnLocalAuth in the same group box, which raises
                // m_rbtnLocalAuth_CheckedChanged; that handler already loads domains and users
                // once before the lines below run.
                m_rbtnActiveDirectoryAuth.Checked = true;
                m_loadingDomainUsers = true;

                // Selecting the stored domain in LoadDomainsForest runs the domain handler, which
                // already loads users and ends with m_loadingDomainUsers false. The steps below
                // repeat the load with the user handler detached.
                LoadDomainsForest();
                // UsersComboSelectedIndexChanged is attached only at the end of a domain or
                // auth-mode switch. Detaching a handler that is not attached does nothing.
                m_usersComboBox.SelectedIndexChanged -= UsersComboSelectedIndexChanged;
                m_usersComboBox.SelectedText = string.Empty;
                LoadDomainUsers();
                foreach (ComboBoxItem item in m_usersComboBox.Items)
                {
                    // The loop does not break, so if several items share the login, the last match
                    // is selected. A null DomainUser selects nothing.
                    if (m_user.DomainUser != null && m_user.DomainUser.Equals(item.LoginName))
                    {
                        m_usersComboBox.SelectedItem = item;
                    }
                }
                m_loadingDomainUsers = false;
            }
            else
            {
                m_rbtnLocalAuth.Checked = true;

                // Unlike the other fields, this is written to m_user on load, before OK. Any type
                // other than ActiveDirectory becomes Local.
                m_user.AuthenticationType = AuthenticationType.Local;
                if (m_isPasswordChanged)
                {
                    m_user.SetPassword(m_password);
                }
            }
            // From here on, a password is applied only if the change-password dialog is confirmed.
            m_isPasswordChanged = false;

            foreach (var role in m_settings.Roles)
            {
                // Each project role is listed, and it is checked when its Id is in the user's
                // RolesId.
                m_chlbSelectedRoles.Items.Add(role, m_user.RolesId.Contains(role.Id));
            }

            // A group is checked when it shares at least one role id with the user, not from
            // m_user.RolesGroupsId. Example: a group holding roles 3 and 7, for a user with role
            // 7, is checked.
            foreach (var group in m_settings.RolesGroups)
            {
                var isChecked = false;

                foreach (var rolId in m_user.RolesId)
                {
                    if (group.RolesId.Contains(rolId))
                    {
                        isChecked = true;
                        break;
                    }
                }

                m_chlbSelectedRolesGroups.Items.Add(group, isChecked);
            }
        }

        /// <summary>
        /// Fills the domain combo from the current forest. Both combos are disabled if the lookup
        /// fails or finds no domains. Selecting a domain here raises
        /// m_domainsComboBox_SelectedIndexChanged, which loads that domain's users.
        /// </summary>
        private void LoadDomainsForest()
        {
            var stopwatch = new Stopwatch();
            stopwatch = Stopwatch.StartNew();

            m_domainsComboBox.Items.Clear();
            m_domainsComboBox.Enabled = true;
            m_usersComboBox.Enabled = true;

            var res = false;
            var forestList = new List<string>();

            // res and forestList are read only after Execute returns, so Execute must have run the
            // delegate to completion by then.
            using (var longProcess = new LongProcessUI2(Strings.LoadDomainsForest, delegate ()
            {
                res = GetDomainForest(forestList);
                return;
            }))
            {
                // The directory lookup runs inside LongProcessUI2 with the LoadDomainsForest
                // caption.
                longProcess.Execute();
            }

            if (res)
            {
                // Domain names are shown in the order given by AlphanumStringComparer.
                forestList.Sort(new AlphanumStringComparer());

                if (forestList.Count > 0)
                {
                    foreach (var item in forestList)
                    {
                        m_domainsComboBox.Items.Add(item);
                    }
                }
                else
                {
                    m_domainsComboBox.Enabled = false;
                    m_usersComboBox.Enabled = false;
                }

                if (m_domainsComboBox.Items.Count > 0)
                {
                    // A domain user whose stored domain is absent gets no selection, so no users
                    // load. A local user switching over gets the first domain.
                    if (m_user.AuthenticationType == AuthenticationType.ActiveDirectory)
                    {
                        // The match is exact string equality on the stored domain name; an empty
                        // or null name selects nothing.
                        if (m_domainsComboBox.Items.Contains(m_user.DomainName) && !string.IsNullOrEmpty(m_user.DomainName))
                        {
                            m_domainsComboBox.SelectedItem = m_user.DomainName;
                        }
                    }
                    else
                    {
                        // Setting the index raises the domain handler, so the first domain's users
                        // load at once.
                        m_domainsComboBox.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                m_domainsComboBox.Enabled = false;
                m_usersComboBox.Enabled = false;
            }

            stopwatch.Stop();
        }

        /// <summary>
        /// Adds the name of each domain in the current forest and returns true. An
        /// ActiveDirectoryOperationException is traced and gives false, possibly after some names
        /// were already added; other exceptions reach the caller.
        /// </summary>
        private static bool GetDomainForest(List<string> forestList)
        {
            bool result;

            try
            {
                using (var currentForest = Forest.GetCurrentForest())
                {
                    foreach (Domain domain in currentForest.Domains)
                    {
                        forestList.Add(domain.Name);

                        // Each Domain is disposed as soon as its name is read. The Forest is
                        // disposed by the using.
                        domain.Dispose();
                    }
                    result = true;
                }
            }
            catch (ActiveDirectoryOperationException ex)
            {
                result = false;
                Trace.WriteLine(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// As an iterator, FindAll runs only when enumeration starts, and the result collection is
        /// disposed when enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<SearchResult> SafeFindAll(DirectorySearcher searcher)
        {
            using (var results = searcher.FindAll())
            {
                foreach (SearchResult result in results)
                {
                    yield return result;
                }
            }
        }

        /// <summary>
        /// Queries the selected domain for person-class users, pairs each display name with its
        /// userPrincipalName, sorts the pairs and binds them as ComboBoxItems. Any exception is
        /// logged through Log.System and swallowed, so the combo keeps its previous contents.
        /// </summary>
        private void LoadDomainUsers()
        {
            try
            {
                if (m_domainsComboBox.SelectedItem != null)
                {
                    var domaindName = m_domainsComboBox.SelectedItem.ToString();
                    if (!string.IsNullOrEmpty(domaindName))
                    {
                        List<SearchResult> results;
                        using (var domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, domaindName)))
                        using (var entry = domain.GetDirectoryEntry())
                        using (var searcher = new DirectorySearcher(entry))
                        {
                            searcher.PropertiesToLoad.Add("name");
                            searcher.PropertiesToLoad.Add("userPrincipalName");
                            // Matches entries whose category is User and whose class is person.
                            searcher.Filter = "(&(objectCategory=User)(objectClass=person))";
                            // A non-zero page size makes the search paged, so more results than
                            // the server's per-query limit are returned.
                            searcher.PageSize = 1000;

                            // The list is filled inside the using, so the searcher is still open
                            // while results are enumerated. SafeFindAll disposes the result
                            // collection when enumeration ends.
                            results = new List<SearchResult>(SafeFindAll(searcher));
                        }

                        if (results != null && results.Count > 0)
                        {
                            var users = new List<KeyValuePair<string, string>>();
                            foreach (var result in results)
                            {
                                // Entries lacking either attribute are skipped. Only the first
                                // value of each attribute is used.
                                if (result.Properties.Contains("userPrincipalName") && result.Properties.Contains("name"))
                                {
                                    // Only the first value of each attribute is used. Example:
                                    // name "Ann" with principal "ab@cd" becomes the item
                                    // "Ann(ab@cd)".
                                    var name = result.Properties["name"][0].ToString();
                                    var loginName = result.Properties["userPrincipalName"][0].ToString();
                                    users.Add(new KeyValuePair<string, string>(name, loginName));
                                }
                            }
                            // The pairs are ordered with AlphanumStringKeyComparer before binding.
                            users.Sort(new AlphanumStringKeyComparer());
                            // With no usable entries the DataSource is left as it was. The
                            // domain-change handler nulls it first.
                            if (users.Count > 0)
                            {
                                var usersComboBoxItems = new List<ComboBoxItem>();
                                foreach (var user in users)
                                {
                                    var userCombo = new ComboBoxItem(user.Key, user.Value);
                                    usersComboBoxItems.Add(userCombo);
                                }
                                m_usersComboBox.SelectedText = string.Empty;
                                // Binding a new DataSource selects an item and raises
                                // SelectedIndexChanged, which is why callers raise
                                // m_loadingDomainUsers or detach the handler first.
                                m_usersComboBox.DataSource = usersComboBoxItems;
                                m_usersComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                                // Autocomplete suggests from the list items' text, which is the
                                // ComboBoxItem ToString form.
                                m_usersComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
                                m_usersComboBox.SelectedText = string.Empty;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.System.TraceData(TraceEventType.Error, 0, ex);
            }
        }

        /// <summary>
        /// Fills defaults from the picked login. With login "ab@cd": an empty description becomes
        /// "ab@cd". A description "Sales" becomes "Salesab@cd", with no separator. A description
        /// that already contains the login or any '@' is left unchanged.
        /// </summary>
        private void UsersComboSelectedIndexChanged(object sender, EventArgs e)
        {
            var comboBoxItem = (ComboBoxItem)m_usersComboBox.SelectedItem;
            if (comboBoxItem != null && !m_loadingDomainUsers)
            {
                var loginName = comboBoxItem.LoginName;
                if (!string.IsNullOrEmpty(loginName))
                {
                    if (StringUtilities.IsEmpty(m_tbDescription.Text))
                    {
                        m_tbDescription.Text = loginName;
                    }
                    else if (!m_tbDescription.Text.Contains(loginName) && !m_tbDescription.Text.Contains("@"))
                    {
                        m_tbDescription.Text += loginName;
                    }

                    // The name is replaced only while it still equals the default new-user text,
                    // so a typed name is kept. It takes the part before the first '@', or the
                    // whole login if there is none.
                    if (m_tbName.Text.Equals(Strings.NewProjectUserName))
                    {
                        // Example: "ab@cd" splits to "ab" and "cd", and the name becomes "ab".
                        var splitted = loginName.Split('@');
                        m_tbName.Text = splitted[0];
                    }
                }
            }
        }

        /// <summary>
        /// Collects every failure, one per line. An empty message means valid.
        /// </summary>
        private bool Validate(out string errorMessage)
        {
            // Every check runs, so several messages can pile up. The result is true only if none
            // were added.
            errorMessage = string.Empty;

            if (string.IsNullOrEmpty(m_tbName.Text))
            {
                errorMessage += Strings.UserNameCannotBeEmpty + Environment.NewLine;
            }

            // A name must be unique across users, roles and role groups together. Example: naming
            // a user "Admin" fails while a role named "Admin" exists.
            if (ContainsProjectUser(m_tbName.Text))
            {
                errorMessage += Strings.UserNameAlreadyExist + Environment.NewLine;
            }

            if (ContainsProjectRole(m_tbName.Text))
            {
                errorMessage += Strings.RoleNameAlreadyExist + Environment.NewLine;
            }

            if (ContainsProjectGroupRole(m_tbName.Text))
            {
                errorMessage += Strings.RolesGroupNameAlreadyExist + Environment.NewLine;
            }

            // A password is required only for new local users. An edited user keeps its stored
            // password if none is entered.
            if (m_isNew && string.IsNullOrEmpty(m_password) && !m_rbtnActiveDirectoryAuth.Checked)
            {
                errorMessage += Strings.PasswordCannotBeEmpty + Environment.NewLine;
            }

            // Domain mode needs a user selected in the combo, whatever the domain combo shows.
            if (m_usersComboBox.SelectedItem == null && m_rbtnActiveDirectoryAuth.Checked)
            {
                errorMessage += Strings.UserCannotBeEmpty + Environment.NewLine;
            }

            return (string.IsNullOrEmpty(errorMessage));
        }

        /// <summary>
        /// m_user itself is excluded by Id, so saving an unchanged name is not a clash. Comparison
        /// is ordinal and case-sensitive.
        /// </summary>
        private bool ContainsProjectUser(string name)
        {
            foreach (var user in m_settings.Users)
            {
                if (user.Name == name && user.Id != m_user.Id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match against every role. No item is excluded, because the edited
        /// object is a user and not a role.
        /// </summary>
        private bool ContainsProjectRole(string name)
        {
            foreach (var role in m_settings.Roles)
            {
                if (role.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same exact match as ContainsProjectRole, applied to role group names.
        /// </summary>
        private bool ContainsProjectGroupRole(string name)
        {
            foreach (var group in m_settings.RolesGroups)
            {
                if (group.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Replacing the user after construction changes what AcceptChanges writes to, but the
        /// controls still show the user passed to the constructor.
        /// </summary>
        public ProjectUser User
        {
            get { return m_user; }
            set { m_user = value; }
        }

        /// <summary>
        /// The password stays in m_password until OK. Cancelling the prompt leaves the earlier
        /// state.
        /// </summary>
        private void m_btnChangePassword_Click(object sender, EventArgs e)
        {
            // The password dialog is disposed whether it was confirmed or not.
            using (var dialog = new InputPasswordDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    m_password = dialog.Password;
                    m_isPasswordChanged = true;
                }
            }
        }

        private void m_btnHelp_Click(object sender, EventArgs e)
        {
            // The add and edit flows open different help topics, chosen by m_isNew.
            if (m_isNew)
            {
                HelpUtilities.ShowTopic(this, "ProjectUserAdd");
            }
            else
            {
                HelpUtilities.ShowTopic(this, "ProjectUserEdit");
            }
        }

        /// <summary>
        /// Runs on every change of domain selection, including the ones made by code in
        /// LoadDomainsForest. It reloads users with the description and name autofill blocked,
        /// reselects the stored login, and only then enables autofill.
        /// </summary>
        private void m_domainsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_loadingDomainUsers = true;

            m_usersComboBox.SelectedIndexChanged -= UsersComboSelectedIndexChanged;

            // Nulling first means an empty or failed load shows no users rather than the previous
            // domain's users.
            m_usersComboBox.DataSource = null;

            LoadDomainUsers();

            m_usersComboBox.SelectedText = string.Empty;
            // Clearing the text keeps the previous domain's text from showing when the stored
            // login is absent from this domain.
            m_usersComboBox.Text = string.Empty;
            foreach (ComboBoxItem item in m_usersComboBox.Items)
            {
                // The stored login is reselected only if the new domain lists it; otherwise the
                // list keeps whatever selection the binding made.
                if (m_user.DomainUser != null && m_user.DomainUser.Equals(item.LoginName))
                {
                    m_usersComboBox.SelectedItem = item;
                }
            }

            m_loadingDomainUsers = false;

            // From here on, picking a user fills in name and description.
            m_usersComboBox.SelectedIndexChanged += UsersComboSelectedIndexChanged;
        }

        /// <summary>
        /// Raised both when local is checked and when it is unchecked by picking domain mode, so
        /// one handler covers both directions.
        /// </summary>
        private void m_rbtnLocalAuth_CheckedChanged(object sender, EventArgs e)
        {
            var isLocalAuth = m_rbtnLocalAuth.Checked;

            m_btnChangePassword.Enabled = isLocalAuth;
            m_lbDomainUser.Enabled = !isLocalAuth;
            m_usersComboBox.Enabled = !isLocalAuth;
            m_domainsComboBox.Enabled = !isLocalAuth;

            // Switching to local mode loads nothing and leaves the domain and user lists as they
            // were, only disabled.
            if (m_domainsComboBox.Enabled)
            {
                m_usersComboBox.SelectedIndexChanged -= UsersComboSelectedIndexChanged;
                LoadDomainsForest();
                // Selecting a domain inside LoadDomainsForest raises
                // m_domainsComboBox_SelectedIndexChanged, which reattaches
                // UsersComboSelectedIndexChanged. So this flag, not the detach above, keeps the
                // user reload from editing name and description.
                m_loadingDomainUsers = true;
                LoadDomainUsers();
                m_usersComboBox.SelectedText = string.Empty;
                m_usersComboBox.Text = string.Empty;
                foreach (ComboBoxItem item in m_usersComboBox.Items)
                {
                    if (m_user.DomainUser != null && m_user.DomainUser.Equals(item.LoginName))
                    {
                        m_usersComboBox.SelectedItem = item;
                    }
                }
                m_loadingDomainUsers = false;
                m_usersComboBox.SelectedIndexChanged += UsersComboSelectedIndexChanged;
            }
        }

        /// <summary>
        /// Disposes the designer component container if there is one, then the base form and its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every name must have a HelpNavigator resource. Unboxing a missing one throws.
        /// </summary>
        private void ApplyHelp(ComponentResourceManager resources, Control control, string name)
        {
            // Reads the three help values from resource keys built from the name. Example:
            // "m_tbName" reads "m_tbName.HelpKeyword", "m_tbName.HelpNavigator" and
            // "m_tbName.HelpString".
            helpProvider1.SetHelpKeyword(control, resources.GetString(name + ".HelpKeyword"));
            helpProvider1.SetHelpNavigator(control, (HelpNavigator)resources.GetObject(name + ".HelpNavigator"));
            helpProvider1.SetHelpString(control, resources.GetString(name + ".HelpString"));
        }

        /// <summary>
        /// Builds and lays out every control from the form's resources. m_rbtnLocalAuth is checked
        /// before its CheckedChanged handler is attached, so construction raises no handler. The
        /// users combo gets no handler here; the domain and auth-mode handlers attach it later.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(UserPropertyEditor));
            m_gbUser = new GroupBox();
            groupBox1 = new GroupBox();
            m_domainsComboBox = new ComboBox();
            m_lbDomainUser = new Label();
            m_usersComboBox = new ComboBox();
            m_rbtnActiveDirectoryAuth = new RadioButton();
            m_rbtnLocalAuth = new RadioButton();
            m_btnChangePassword = new Button();
            m_chlbSelectedRolesGroups = new CheckedListBox();
            label6 = new Label();
            m_chlbSelectedRoles = new CheckedListBox();
            label5 = new Label();
            m_tbDescription = new TextBox();
            label2 = new Label();
            m_tbName = new TextBox();
            label1 = new Label();
            m_btnOk = new Button();
            m_btnCancel = new Button();
            label7 = new Label();
            m_btnHelp = new Button();
            helpProvider1 = new HelpProvider();
            m_gbUser.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            //
            // m_gbUser
            //
            resources.ApplyResources(m_gbUser, "m_gbUser");
            m_gbUser.Controls.Add(groupBox1);
            m_gbUser.Controls.Add(m_chlbSelectedRolesGroups);
            m_gbUser.Controls.Add(label6);
            m_gbUser.Controls.Add(m_chlbSelectedRoles);
            m_gbUser.Controls.Add(label5);
            m_gbUser.Controls.Add(m_tbDescription);
            m_gbUser.Controls.Add(label2);
            m_gbUser.Controls.Add(m_tbName);
            m_gbUser.Controls.Add(label1);
            ApplyHelp(resources, m_gbUser, "m_gbUser");
            m_gbUser.Name = "m_gbUser";
            helpProvider1.SetShowHelp(m_gbUser, (bool)resources.GetObject("m_gbUser.ShowHelp"));
            m_gbUser.TabStop = false;
            //
            // groupBox1
            //
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(m_domainsComboBox);
            groupBox1.Controls.Add(m_lbDomainUser);
            groupBox1.Controls.Add(m_usersComboBox);
            groupBox1.Controls.Add(m_rbtnActiveDirectoryAuth);
            groupBox1.Controls.Add(m_rbtnLocalAuth);
            groupBox1.Controls.Add(m_btnChangePassword);
            ApplyHelp(resources, groupBox1, "groupBox1");
            groupBox1.Name = "groupBox1";
            helpProvider1.SetShowHelp(groupBox1, (bool)resources.GetObject("groupBox1.ShowHelp"));
            groupBox1.TabStop = false;
            //
            // m_domainsComboBox
            //
            resources.ApplyResources(m_domainsComboBox, "m_domainsComboBox");
            ApplyHelp(resources, m_domainsComboBox, "m_domainsComboBox");
            m_domainsComboBox.Name = "m_domainsComboBox";
            helpProvider1.SetShowHelp(m_domainsComboBox, (bool)resources.GetObject("m_domainsComboBox.ShowHelp"));
            m_domainsComboBox.SelectedIndexChanged += m_domainsComboBox_SelectedIndexChanged;
            //
            // m_lbDomainUser
            //
            resources.ApplyResources(m_lbDomainUser, "m_lbDomainUser");
            ApplyHelp(resources, m_lbDomainUser, "m_lbDomainUser");
            m_lbDomainUser.Name = "m_lbDomainUser";
            helpProvider1.SetShowHelp(m_lbDomainUser, (bool)resources.GetObject("m_lbDomainUser.ShowHelp"));
            //
            // m_usersComboBox
            //
            resources.ApplyResources(m_usersComboBox, "m_usersComboBox");
            ApplyHelp(resources, m_usersComboBox, "m_usersComboBox");
            m_usersComboBox.Name = "m_usersComboBox";
            helpProvider1.SetShowHelp(m_usersComboBox, (bool)resources.GetObject("m_usersComboBox.ShowHelp"));
            //
            // m_rbtnActiveDirectoryAuth
            //
            resources.ApplyResources(m_rbtnActiveDirectoryAuth, "m_rbtnActiveDirectoryAuth");
            ApplyHelp(resources, m_rbtnActiveDirectoryAuth, "m_rbtnActiveDirectoryAuth");
            m_rbtnActiveDirectoryAuth.Name = "m_rbtnActiveDirectoryAuth";
            helpProvider1.SetShowHelp(m_rbtnActiveDirectoryAuth, (bool)resources.GetObject("m_rbtnActiveDirectoryAuth.ShowHelp"));
            m_rbtnActiveDirectoryAuth.UseVisualStyleBackColor = true;
            //
            // m_rbtnLocalAuth
            //
            resources.ApplyResources(m_rbtnLocalAuth, "m_rbtnLocalAuth");
            m_rbtnLocalAuth.Checked = true;
            ApplyHelp(resources, m_rbtnLocalAuth, "m_rbtnLocalAuth");
            m_rbtnLocalAuth.Name = "m_rbtnLocalAuth";
            helpProvider1.SetShowHelp(m_rbtnLocalAuth, (bool)resources.GetObject("m_rbtnLocalAuth.ShowHelp"));
            m_rbtnLocalAuth.TabStop = true;
            m_rbtnLocalAuth.UseVisualStyleBackColor = true;
            m_rbtnLocalAuth.CheckedChanged += m_rbtnLocalAuth_CheckedChanged;
            //
            // m_btnChangePassword
            //
            resources.ApplyResources(m_btnChangePassword, "m_btnChangePassword");
            ApplyHelp(resources, m_btnChangePassword, "m_btnChangePassword");
            m_btnChangePassword.Name = "m_btnChangePassword";
            helpProvider1.SetShowHelp(m_btnChangePassword, (bool)resources.GetObject("m_btnChangePassword.ShowHelp"));
            m_btnChangePassword.UseVisualStyleBackColor = true;
            m_btnChangePassword.Click += m_btnChangePassword_Click;
            //
            // m_chlbSelectedRolesGroups
            //
            resources.ApplyResources(m_chlbSelectedRolesGroups, "m_chlbSelectedRolesGroups");
            m_chlbSelectedRolesGroups.CheckOnClick = true;
            m_chlbSelectedRolesGroups.FormattingEnabled = true;
            ApplyHelp(resources, m_chlbSelectedRolesGroups, "m_chlbSelectedRolesGroups");
            m_chlbSelectedRolesGroups.Name = "m_chlbSelectedRolesGroups";
            helpProvider1.SetShowHelp(m_chlbSelectedRolesGroups, (bool)resources.GetObject("m_chlbSelectedRolesGroups.ShowHelp"));
            //
            // label6
            //
            resources.ApplyResources(label6, "label6");
            ApplyHelp(resources, label6, "label6");
            label6.Name = "label6";
            helpProvider1.SetShowHelp(label6, (bool)resources.GetObject("label6.ShowHelp"));
            //
            // m_chlbSelectedRoles
            //
            resources.ApplyResources(m_chlbSelectedRoles, "m_chlbSelectedRoles");
            m_chlbSelectedRoles.CheckOnClick = true;
            m_chlbSelectedRoles.FormattingEnabled = true;
            ApplyHelp(resources, m_chlbSelectedRoles, "m_chlbSelectedRoles");
            m_chlbSelectedRoles.Name = "m_chlbSelectedRoles";
            helpProvider1.SetShowHelp(m_chlbSelectedRoles, (bool)resources.GetObject("m_chlbSelectedRoles.ShowHelp"));
            //
            // label5
            //
            resources.ApplyResources(label5, "label5");
            ApplyHelp(resources, label5, "label5");
            label5.Name = "label5";
            helpProvider1.SetShowHelp(label5, (bool)resources.GetObject("label5.ShowHelp"));
            //
            // m_tbDescription
            //
            resources.ApplyResources(m_tbDescription, "m_tbDescription");
            ApplyHelp(resources, m_tbDescription, "m_tbDescription");
            m_tbDescription.Name = "m_tbDescription";
            helpProvider1.SetShowHelp(m_tbDescription, (bool)resources.GetObject("m_tbDescription.ShowHelp"));
            //
            // label2
            //
            resources.ApplyResources(label2, "label2");
            ApplyHelp(resources, label2, "label2");
            label2.Name = "label2";
            helpProvider1.SetShowHelp(label2, (bool)resources.GetObject("label2.ShowHelp"));
            //
            // m_tbName
            //
            resources.ApplyResources(m_tbName, "m_tbName");
            ApplyHelp(resources, m_tbName, "m_tbName");
            m_tbName.Name = "m_tbName";
            helpProvider1.SetShowHelp(m_tbName, (bool)resources.GetObject("m_tbName.ShowHelp"));
            //
            // label1
            //
            resources.ApplyResources(label1, "label1");
            ApplyHelp(resources, label1, "label1");
            label1.Name = "label1";
            helpProvider1.SetShowHelp(label1, (bool)resources.GetObject("label1.ShowHelp"));
            //
            // m_btnOk
            //
            resources.ApplyResources(m_btnOk, "m_btnOk");
            ApplyHelp(resources, m_btnOk, "m_btnOk");
            m_btnOk.Name = "m_btnOk";
            helpProvider1.SetShowHelp(m_btnOk, (bool)resources.GetObject("m_btnOk.ShowHelp"));
            m_btnOk.UseVisualStyleBackColor = true;
            m_btnOk.Click += m_btnOk_Click;
            //
            // m_btnCancel
            //
            resources.ApplyResources(m_btnCancel, "m_btnCancel");
            m_btnCancel.DialogResult = DialogResult.Cancel;
            ApplyHelp(resources, m_btnCancel, "m_btnCancel");
            m_btnCancel.Name = "m_btnCancel";
            helpProvider1.SetShowHelp(m_btnCancel, (bool)resources.GetObject("m_btnCancel.ShowHelp"));
            m_btnCancel.UseVisualStyleBackColor = true;
            //
            // label7
            //
            resources.ApplyResources(label7, "label7");
            label7.BorderStyle = BorderStyle.Fixed3D;
            ApplyHelp(resources, label7, "label7");
            label7.Name = "label7";
            helpProvider1.SetShowHelp(label7, (bool)resources.GetObject("label7.ShowHelp"));
            //
            // m_btnHelp
            //
            resources.ApplyResources(m_btnHelp, "m_btnHelp");
            ApplyHelp(resources, m_btnHelp, "m_btnHelp");
            m_btnHelp.Name = "m_btnHelp";
            helpProvider1.SetShowHelp(m_btnHelp, (bool)resources.GetObject("m_btnHelp.ShowHelp"));
            m_btnHelp.UseVisualStyleBackColor = true;
            m_btnHelp.Click += m_btnHelp_Click;
            //
            // helpProvider1
            //
            resources.ApplyResources(helpProvider1, "helpProvider1");
            //
            // UserPropertyEditor
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btnCancel;
            Controls.Add(m_btnHelp);
            Controls.Add(label7);
            Controls.Add(m_btnCancel);
            Controls.Add(m_btnOk);
            Controls.Add(m_gbUser);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ApplyHelp(resources, this, "$this");
            MinimizeBox = false;
            Name = "UserPropertyEditor";
            helpProvider1.SetShowHelp(this, (bool)resources.GetObject("$this.ShowHelp"));
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            m_gbUser.ResumeLayout(false);
            m_gbUser.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
