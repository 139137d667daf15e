/*
 * A WinForms editor for the settings of a new PostgreSQL storage: server host and port, superuser
 * credentials, database name, the storage user's login and password, and a description. The
 * ConnectionString getter builds an Npgsql string from host, port, database and storage user into
 * one shared builder, while the setter reads back only host and port. Text and radio handlers set
 * the shared dirty flag and place per-field icons through one ErrorProvider, and leaving the
 * superuser password box opens a trial connection as the superuser. Validate rechecks every field
 * at once but first refuses while an icon left by those handlers remains on any of four fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Npgsql;

using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.DataBaseTools.Design;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    public partial class PostgreSQLDataBaseCreateStorageControl : UserControl, IDataBaseConnectionEditorControl, IDirtyState
    {
        /// <summary>
        /// Set to true by every change handler and by the validating handler. Apart from the
        /// IsDirty setter, only the end of the ConnectionString setter clears it.
        /// </summary>
        private bool m_isDirty;
        /// <summary>
        /// Shared by both ConnectionString accessors. The getter writes into it and the setter
        /// replaces it when given a non-empty string. CheckAdminPass builds its own builder and
        /// never touches this one.
        /// </summary>
        private NpgsqlConnectionStringBuilder m_stringBuilder = new NpgsqlConnectionStringBuilder();
        /// <summary>
        /// Holds the ErrorProvider, which InitializeComponent creates with this container. Dispose
        /// releases the container.
        /// </summary>
        private IContainer components;
        private RadioButton m_authWindowsRadio;
        private RadioButton m_authSQLServerRadio;
        private Label m_authNameLabel;
        private TextBox m_authNameEdit;
        private Label m_authPasswordLabel;
        private TextBox m_authPasswordEdit;
        private Label m_dataBaseNameLabel;
        private TextBox m_dataBaseNameEdit;
        private Button m_testConnectionButton;
        private Label m_computerNameLabel;
        private TextBox m_computerNameEdit;
        private Button m_computerNameButton;
        private GroupBox m_authGroup;
        private GroupBox m_dataBaseNameGroup;
        private GroupBox m_computerNameGroup;
        /// <summary>
        /// Every check in this control reports through this one provider. Validate reads its errors
        /// on the database, storage login, storage password and superuser password boxes to decide
        /// whether to refuse at once.
        /// </summary>
        private ErrorProvider m_errorProvider;
        private Button m_dataBaseNameButton;
        private Label m_portLabel;
        /// <summary>
        /// InitializeComponent limits this box to 1 through 65535 and starts it at 5432.
        /// </summary>
        private NumericUpDown m_portUpDown;
        private GroupBox m_userGroupBox;
        private Label m_userPswLabel;
        private TextBox m_userLoginTextBox;
        private Label label1;
        private TextBox m_userPassword;
        private Label m_descriptionLabel;
        private TextBox m_descriptionTextBox;

        /// <summary>
        /// The assignments below fire the change handlers, so the control starts with IsDirty set.
        /// </summary>
        public PostgreSQLDataBaseCreateStorageControl()
        {
            // Must run before the assignments below, because each property reads or writes a
            // control that this call creates.
            InitializeComponent();
            ComputerName = "localhost";
            Port = 5432; // default port for postgresql
            SuperUserName = "postgres"; // default root user
            // InitializeComponent already leaves the name-and-password radio checked and the
            // Windows radio unchecked, so this assignment changes neither button and raises no
            // CheckedChanged. The superuser boxes therefore keep their designer Enabled state.
            IsUseWindowsAuth = false;
        }

        #region IDirtyState Members

        /// <summary>
        /// The setter stores the flag and nothing else. No field is read or reset.
        /// </summary>
        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        #endregion

        #region IDataBaseConnectionEditorControl Members

        /// <summary>
        /// The getter always reflects the current field values. Reading it has a side effect: it
        /// rewrites keys in m_stringBuilder.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // The shared builder is updated in place, so keys from a string given to the
                // setter that are not overwritten here remain in the result.
                m_stringBuilder.ApplicationName = Strings.SQLClientApplicationName;
                m_stringBuilder.Host = ComputerName;
                m_stringBuilder.Database = DataBaseName;
                m_stringBuilder.Port = Port;
                // Whatever this helper does to the builder, the credential keys are written next,
                // to match the chosen mode.
                PostgreSQLConnectionStrings.SetIntegratedSecurity(m_stringBuilder, IsUseWindowsAuth);
                if (!IsUseWindowsAuth)
                {
                    m_stringBuilder.Username = StorageUserName;
                    if (!String.IsNullOrEmpty(StorageUserPassword))
                    {
                        m_stringBuilder.Password = StorageUserPassword;
                    }
                    else
                    {
                        // With no storage password entered, the storage user name is sent as the
                        // password.
                        m_stringBuilder.Password = StorageUserName;
                    }
                }
                else
                {
                    // The builder is shared, so without this a name or password from an earlier
                    // read or from a loaded string would remain in the Windows-mode result.
                    m_stringBuilder.Username = String.Empty;
                    m_stringBuilder.Password = String.Empty;
                }
                // The result also holds any other keys the builder got from a string passed to the
                // setter.
                return m_stringBuilder.ToString();
            }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // A null or empty value keeps the previous builder, and the fields below are
                    // reloaded from it.
                    m_stringBuilder = PostgreSQLConnectionStrings.CreateBuilder(value);
                }
                // Only host and port are taken from the string. The database name and storage user
                // fields are left as they are, authentication is forced to name and password, and
                // the superuser reverts to "postgres".
                ComputerName = m_stringBuilder.Host;
                IsUseWindowsAuth = false;
                // The port box accepts 1 to 65535, so a port outside that range makes NumericUpDown
                // throw ArgumentOutOfRangeException.
                Port = m_stringBuilder.Port;
                SuperUserName = "postgres";
                Port = m_stringBuilder.Port;
                // Must stay last. The assignments above fire TextChanged and CheckedChanged
                // handlers that set the flag, so clearing it any earlier would leave the control
                // dirty right after loading.
                m_isDirty = false;
            }
        }

        /// <summary>
        /// Not stored in the connection string. ConnectionString neither reads nor writes this box.
        /// </summary>
        public string Description
        {
            get { return m_descriptionTextBox.Text; }
            set { m_descriptionTextBox.Text = value; }
        }

        /// <summary>
        /// Becomes Host in both connection strings. An empty value stops the test connection and
        /// the superuser check before they try to connect.
        /// </summary>
        public string ComputerName
        {
            get { return m_computerNameEdit.Text; }
            set { m_computerNameEdit.Text = value; }
        }

        /// <summary>
        /// The getter reads only the Windows radio. The setter keeps the two buttons opposite.
        /// </summary>
        public bool IsUseWindowsAuth
        {
            get { return m_authWindowsRadio.Checked; }
            set
            {
                // Both buttons are set explicitly. Each change raises OnAuthRadioChanged, which
                // marks the control dirty.
                m_authWindowsRadio.Checked = value;
                m_authSQLServerRadio.Checked = !value;
            }
        }

        /// <summary>
        /// Used only by CheckAdminPass, Validate and SuperUserLoginPsw, never by ConnectionString.
        /// </summary>
        public string SuperUserName
        {
            get { return m_authNameEdit.Text; }
            set { m_authNameEdit.Text = value; }
        }

        /// <summary>
        /// Passed to the server only by CheckAdminPass.
        /// </summary>
        public string SuperUserPassword
        {
            get { return m_authPasswordEdit.Text; }
            set { m_authPasswordEdit.Text = value; }
        }

        /// <summary>
        /// Typed input is lowercased by the text box.
        /// </summary>
        public string StorageUserName
        {
            get { return m_userLoginTextBox.Text; }
            set { m_userLoginTextBox.Text = value; }
        }

        /// <summary>
        /// An empty value makes ConnectionString send StorageUserName as the password, which
        /// Validate rejects.
        /// </summary>
        public string StorageUserPassword
        {
            get { return m_userPassword.Text; }
            set { m_userPassword.Text = value; }
        }

        /// <summary>
        /// The box is limited to 1 to 65535, so the cast to int cannot overflow. Setting a value
        /// outside that range throws.
        /// </summary>
        public int Port
        {
            get
            {
                return (int)m_portUpDown.Value;
            }
            set
            {
                m_portUpDown.Value = (decimal)value;
            }
        }

        /// <summary>
        /// Typed input is lowercased by the text box.
        /// </summary>
        public string DataBaseName
        {
            // Empty or longer than 128 characters is flagged by CheckDataBaseName as soon as the
            // text changes.
            get { return m_dataBaseNameEdit.Text; }
            set { m_dataBaseNameEdit.Text = value; }
        }

        /// <summary>
        /// Key is the superuser name, value its password.
        /// </summary>
        public KeyValuePair<string, string> SuperUserLoginPsw
        {
            // Built on each read from the current text of both superuser boxes.
            get
            {
                return new KeyValuePair<string, string>(SuperUserName, SuperUserPassword);
            }
        }

        #endregion

        /// <summary>
        /// Wired to the superuser name and host boxes. The superuser check places its icon on the
        /// password box and depends on both of these values, so an edit here removes that icon
        /// without running the check again.
        /// </summary>
        private void OnTextChanged(object sender, EventArgs e)
        {
            m_errorProvider.SetError(m_authPasswordEdit, String.Empty);
            m_isDirty = true;
        }

        /// <summary>
        /// Both radio buttons are wired here, so one switch runs this twice. The superuser fields
        /// are editable only with name and password authentication.
        /// </summary>
        private void OnAuthRadioChanged(object sender, EventArgs e)
        {
            m_isDirty = true;

            // Reads the radio after its change. In Windows mode both superuser boxes are disabled
            // but keep their text.
            m_authNameEdit.Enabled = !IsUseWindowsAuth;
            m_authPasswordEdit.Enabled = !IsUseWindowsAuth;
        }

        /// <summary>
        /// On Cancel nothing changes. On OK the new host text fires OnTextChanged, which marks the
        /// control dirty, and then every icon is removed.
        /// </summary>
        private void OnComputerNameButton(object sender, EventArgs e)
        {
            using (PostgreSQLServerDialog dlg = new PostgreSQLServerDialog())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    ComputerName = dlg.SelectedServer;
                    m_errorProvider.Clear();
                }
            }
        }

        private void OnDataBaseNameButton(object sender, EventArgs e)
        {
            // The database list dialog receives the storage user's connection string, including
            // the database name typed so far.
            if (!String.IsNullOrEmpty(ConnectionString))
            {
                using (PostgreSQLSelectDataBaseDialog dlg = new PostgreSQLSelectDataBaseDialog(ConnectionString))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        // Setting the name runs m_dataBaseNameEdit_TextChanged, which may place an
                        // icon. The Clear that follows then removes that icon along with every
                        // other one.
                        DataBaseName = dlg.SelectedDatabase;
                        m_errorProvider.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Only the database name is checked before connecting. The test uses ConnectionString, so
        /// it logs in as the storage user, not the superuser.
        /// </summary>
        private void OnTestConnectionButton(object sender, EventArgs e)
        {
            bool isOK = true;
            String message = String.Empty;
            m_errorProvider.Clear();
            // For an empty name the message becomes a space followed by the prompt text. The two
            // checks cannot both match, so only one message is ever shown.
            if (DataBaseName.Length == 0)
            {
                message = message + " " + Strings.EnterDataBaserName;
                m_errorProvider.SetError(m_dataBaseNameButton, message);
                isOK = false;
            }
            if (DataBaseName.Length > 128)
            {
                message = Strings.DataBaseNameIsTooLong;
                m_errorProvider.SetError(m_dataBaseNameButton, message);
                isOK = false;
            }
            if (!isOK)
            {
                MessageBox.Show(
                    message,
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                return;
            }

            // Disposed at the end of the using block, whichever return path is taken.
            using (AutoWaitCursor dlg = new AutoWaitCursor())
            {
                try
                {
                    // The connection is opened and closed straight away. Success is judged only by
                    // Open not throwing.
                    using (NpgsqlConnection connection = new NpgsqlConnection())
                    {
                        if (!String.IsNullOrEmpty(ComputerName))
                        {
                            connection.ConnectionString = ConnectionString;
                            connection.Open();
                            connection.Close();
                        }
                        else
                        {
                            // An empty host marks the server button but shows no message box.
                            message = Strings.ConnectionStringIsEmpty;
                            m_errorProvider.SetError(m_computerNameButton, message);
                            return;
                        }
                    }
                }
                catch (Exception error)
                {
                    // A failed connection is only logged. No message is shown and the success box
                    // is skipped.
                    Log.TraceWarning(
                        Log.System,
                        new ApplicationException(Strings.ErrorWhenConnectingToDataBase, error),
                        this);

                    return;
                }
            }

            // Reached only after a successful Open. The message box options are derived from the
            // clicked button.
            MessageBox.Show(
                Strings.DBConnectionOK,
                HostConfiguration.Instance.Name,
                MessageBoxButtons.OK,
                MessageBoxIcon.Information,
                MessageBoxDefaultButton.Button1,
                UIUtilities.CreateMessageBoxOptions(sender));
        }

        private void m_dataBaseNameEdit_TextChanged(object sender, EventArgs e)
        {
            // Clear removes the icons of all controls, not just this box, whenever this box had
            // one.
            if (!String.IsNullOrEmpty(m_errorProvider.GetError(m_dataBaseNameEdit)))
            {
                m_errorProvider.Clear();
            }

            // Stays null when the check passes. The check fills it with the control that should
            // carry the icon and the text to show.
            KeyValuePair<Control, string>? message;
            // The icon goes on the control the check names, which need not be the sender.
            if (!CheckDataBaseName(out message))
            {
                if (message.HasValue)
                {
                    m_errorProvider.SetError(message.Value.Key, message.Value.Value);
                }
            }

            // Marked dirty even when this handler runs because of a property assignment, not
            // typing.
            m_isDirty = true;
        }

        private void m_authPasswordEdit_TextChanged(object sender, EventArgs e)
        {
            // Marks the control dirty only. The connection-based check runs from Validating rather
            // than on every keystroke.
            m_isDirty = true;
        }

        /// <summary>
        /// Runs when focus leaves the password box. e.Cancel is never set, so focus moves on even
        /// when the check fails.
        /// </summary>
        private void m_authPasswordEdit_Validating(object sender, CancelEventArgs e)
        {
            if (!String.IsNullOrEmpty(m_errorProvider.GetError(m_authPasswordEdit)))
            {
                m_errorProvider.Clear();
            }

            KeyValuePair<Control, string>? message;
            // A false result with a null error, when host, name or password is empty, leaves no
            // icon.
            if (!CheckAdminPass(out message))
            {
                if (message.HasValue)
                {
                    m_errorProvider.SetError(message.Value.Key, message.Value.Value);
                }
            }

            // Runs on every focus exit, so the control is marked dirty even if the password did
            // not change.
            m_isDirty = true;
        }

        private void m_userLoginTextBox_TextChanged(object sender, EventArgs e)
        {
            // The password check compares against this name, so the old password icon is dropped
            // first. The password itself is not rechecked here. Example: name "app" with password
            // "app" shows the icon, and typing "app2" removes it.
            m_errorProvider.SetError(m_userPassword, String.Empty);
            if (!String.IsNullOrEmpty(m_errorProvider.GetError(m_userLoginTextBox)))
            {
                m_errorProvider.Clear();
            }

            KeyValuePair<Control, string>? message;
            if (!CheckUserLogin(out message))
            {
                if (message.HasValue)
                {
                    m_errorProvider.SetError(message.Value.Key, message.Value.Value);
                }
            }

            m_isDirty = true;
        }

        private void m_userPassword_TextChanged(object sender, EventArgs e)
        {
            // Clear removes the icons of every control, not only this box, when this box had one.
            if (!String.IsNullOrEmpty(m_errorProvider.GetError(m_userPassword)))
            {
                m_errorProvider.Clear();
            }

            KeyValuePair<Control, string>? message;
            if (!CheckUserPassword(out message))
            {
                if (message.HasValue)
                {
                    m_errorProvider.SetError(message.Value.Key, message.Value.Value);
                }
            }

            m_isDirty = true;
        }

        #region IDataBaseConnectionEditorControl Members

        /// <summary>
        /// Unlike the per-field handlers, this method checks all fields in one pass and never opens
        /// a connection. It returns false together with a message describing what failed.
        /// </summary>
        public bool Validate(out String message)
        {
            bool isOK = true;
            message = String.Empty;

            // Errors left by the per-field handlers block validation before any field is
            // rechecked.
            if (!String.IsNullOrEmpty(m_errorProvider.GetError(m_dataBaseNameEdit)) ||
                !String.IsNullOrEmpty(m_errorProvider.GetError(m_userLoginTextBox)) ||
                !String.IsNullOrEmpty(m_errorProvider.GetError(m_userPassword)) ||
                !String.IsNullOrEmpty(m_errorProvider.GetError(m_authPasswordEdit)))
            {
                isOK = false;
                message = Strings.HasStorageConnectionErrors;
                return isOK;
            }

            // This removes every icon, so each check below sets its own again. A later SetError on
            // the same control replaces the earlier text.
            m_errorProvider.Clear();
            // TextBox.Text is never null, so the Length checks below are reached safely even after
            // this one matches.
            if (String.IsNullOrEmpty(ComputerName))
            {
                message = Strings.ComputerNameIsEmpty;
                m_errorProvider.SetError(m_computerNameButton, message);
                isOK = false;
            }
            // Replaces any message text built so far.
            if (ComputerName.Length > 128)
            {
                message = Strings.ComputerNameIsTooLong;
                m_errorProvider.SetError(m_computerNameButton, message);
                isOK = false;
            }
            if (!IsUseWindowsAuth && SuperUserName.Length == 0)
            {
                // Trace with name-and-password mode, both superuser boxes empty and all other
                // fields valid: the message becomes a space plus EnterUserName, then that text
                // plus a space plus EnterAdminPassword. The password box's icon shows that whole
                // joined text.
                message = message + " " + Strings.EnterUserName;
                m_errorProvider.SetError(m_authNameEdit, message);
                isOK = false;

            }
            // The 128-character limits apply whatever the authentication mode.
            if (SuperUserName.Length > 128)
            {
                // This text and the later tooLong or equals texts are appended without a
                // separating space.
                message = message + Strings.UserNameIsTooLong;
                m_errorProvider.SetError(m_authNameEdit, message);
                isOK = false;
            }
            if (!IsUseWindowsAuth && SuperUserPassword.Length == 0)
            {
                message = message + " " + Strings.EnterAdminPassword;
                m_errorProvider.SetError(m_authPasswordEdit, message);
                isOK = false;
            }
            if (SuperUserPassword.Length > 128)
            {
                message = message + Strings.UserPasswordIsTooLong;
                m_errorProvider.SetError(m_authPasswordEdit, message);
                isOK = false;
            }
            // Runs in both authentication modes. A superuser password equal to its non-empty name
            // is refused even though Windows mode never sends it.
            if (SuperUserName.Length > 0 && SuperUserPassword.Equals(SuperUserName))
            {
                message = message + Strings.SuperUserPasswordIsEquals;
                m_errorProvider.SetError(m_authPasswordEdit, message);
                isOK = false;
            }


            if (DataBaseName.Length == 0)
            {
                message = message + " " + Strings.EnterDataBaserName;
                m_errorProvider.SetError(m_dataBaseNameButton, message);
                isOK = false;
            }
            if (DataBaseName.Length > 128)
            {
                // This message replaces the text gathered so far instead of extending it.
                message = Strings.DataBaseNameIsTooLong;
                m_errorProvider.SetError(m_dataBaseNameButton, message);
                isOK = false;
            }


            // DataBase user fields
            if (!IsUseWindowsAuth && StorageUserName.Length == 0)
            {
                message = message + " " + Strings.EnterUserName;
                m_errorProvider.SetError(m_userLoginTextBox, message);
                isOK = false;
            }
            if (StorageUserName.Length > 128)
            {
                // Like the database name limit, this replaces the message gathered so far.
                message = Strings.UserNameIsTooLong;
                m_errorProvider.SetError(m_userLoginTextBox, message);
                isOK = false;
            }
            if (StorageUserPassword.Length > 128)
            {
                message = Strings.UserPasswordIsTooLong;
                m_errorProvider.SetError(m_userPassword, message);
                isOK = false;
            }
            // An empty password box sends the user name (see ConnectionString), so it is refused too.
            if (StorageUserName.Length > 0 && (StorageUserPassword.Length == 0 || StorageUserPassword.Equals(StorageUserName)))
            {
                message = message + Strings.StorageUserPasswordIsEquals;
                m_errorProvider.SetError(m_userPassword, message);
                isOK = false;
            }

            // True only if no check above matched. Icons stay on the fields for each check that
            // did match.
            return isOK;
        }

        #endregion

        #region Other

        /// <summary>
        /// Checks the database name as typed: not empty and at most 128 characters.
        /// </summary>
        bool CheckDataBaseName(out KeyValuePair<Control, string>? error)
        {
            error = null;
            // The else-if stops at the first failure, so at most one error is returned. The icon
            // goes on the text box, not the browse button that Validate uses.
            if (DataBaseName.Length == 0)
                error = new KeyValuePair<Control, string>(m_dataBaseNameEdit, Strings.EnterDataBaserName);
            else if (DataBaseName.Length > 128)
                error = new KeyValuePair<Control, string>(m_dataBaseNameEdit, Strings.DataBaseNameIsTooLong);
            return error == null;
        }

        /// <summary>
        /// Checks the storage user name as typed: given unless Windows authentication is used, and
        /// at most 128 characters.
        /// </summary>
        bool CheckUserLogin(out KeyValuePair<Control, string>? error)
        {
            error = null;
            // Uses the same rules as Validate, but in a single else-if chain, so an empty name in
            // Windows mode passes.
            if (!IsUseWindowsAuth && StorageUserName.Length == 0)
                error = new KeyValuePair<Control, string>(m_userLoginTextBox, Strings.EnterUserName);
            else if (StorageUserName.Length > 128)
                error = new KeyValuePair<Control, string>(m_userLoginTextBox, Strings.UserNameIsTooLong);
            return error == null;
        }

        /// <summary>
        /// Checks the storage user password as typed: at most 128 characters and not the user name.
        /// </summary>
        bool CheckUserPassword(out KeyValuePair<Control, string>? error)
        {
            error = null;
            // The length check comes first, so a long password that equals the name reports only
            // the length error. An empty password is not flagged here, unlike in Validate.
            if (StorageUserPassword.Length > 128)
                error = new KeyValuePair<Control, string>(m_userPassword, Strings.UserPasswordIsTooLong);
            else if (StorageUserName.Length > 0 && StorageUserPassword.Equals(StorageUserName))
                error = new KeyValuePair<Control, string>(m_userPassword, Strings.StorageUserPasswordIsEquals);
            return error == null;
        }

        /// <summary>
        /// Checks the superuser credentials by connecting to the server without a database name.
        /// Returns true only when the connection opens.
        /// </summary>
        bool CheckAdminPass(out KeyValuePair<Control, string>? error)
        {
            bool checkAdminPass = false;
            error = null;
            // If host, superuser name or password is empty, no connection is tried and the result
            // is false with a null error, so the caller sets no icon.
            if (!String.IsNullOrEmpty(SuperUserName) && !String.IsNullOrEmpty(SuperUserPassword) &&
                !String.IsNullOrEmpty(ComputerName))
            {
                HostConfiguration.Instance.ApplyLanguageToThread();
                // A new builder keeps the superuser credentials out of m_stringBuilder, which
                // ConnectionString shares. It also carries no database key.
                NpgsqlConnectionStringBuilder stringBuilder = new NpgsqlConnectionStringBuilder();
                stringBuilder.ApplicationName = Strings.SQLClientApplicationName;
                stringBuilder.Host = ComputerName;
                stringBuilder.Port = Port;
                PostgreSQLConnectionStrings.SetIntegratedSecurity(stringBuilder, IsUseWindowsAuth);
                // In Windows mode the name and password must still be non-empty to get this far,
                // but they are not placed in the string.
                if (!IsUseWindowsAuth)
                {
                    stringBuilder.Username = SuperUserName;
                    stringBuilder.Password = SuperUserPassword;
                }
                
                String connectionString = stringBuilder.ToString();
                using (NpgsqlConnection adminConnection = new NpgsqlConnection())
                {
                    adminConnection.ConnectionString = connectionString;
                    try
                    {
                        // The connection is opened on the UI thread, so the check waits as long as
                        // the server takes to accept or refuse. Any failure, not only bad
                        // credentials, yields the same login-and-password message.
                        adminConnection.Open();
                        // Set only when Open returns without throwing. Both the catch and the
                        // finally close the connection.
                        checkAdminPass = true;
                    }
                    catch (Exception )
                    {
                        adminConnection.Close();
                        error = new KeyValuePair<Control, string>(m_authPasswordEdit, Strings.EnterCorrectAdminLoginAndPass);
                    }
                    finally
                    {
                        adminConnection.Close();
                    }
                }
            }

            // False either because a precondition failed (with a null error) or because Open threw
            // (with the error aimed at the superuser password box).
            return checkAdminPass;
        }


        #endregion

        /// <summary>
        /// The components container owns the ErrorProvider. The child controls are released by the
        /// base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostgreSQLDataBaseCreateStorageControl));
            this.m_authWindowsRadio = new System.Windows.Forms.RadioButton();
            this.m_authSQLServerRadio = new System.Windows.Forms.RadioButton();
            this.m_authNameLabel = new System.Windows.Forms.Label();
            this.m_authNameEdit = new System.Windows.Forms.TextBox();
            this.m_authPasswordLabel = new System.Windows.Forms.Label();
            this.m_authPasswordEdit = new System.Windows.Forms.TextBox();
            this.m_dataBaseNameLabel = new System.Windows.Forms.Label();
            this.m_dataBaseNameEdit = new System.Windows.Forms.TextBox();
            this.m_testConnectionButton = new System.Windows.Forms.Button();
            this.m_computerNameLabel = new System.Windows.Forms.Label();
            this.m_computerNameEdit = new System.Windows.Forms.TextBox();
            this.m_computerNameButton = new System.Windows.Forms.Button();
            this.m_authGroup = new System.Windows.Forms.GroupBox();
            this.m_dataBaseNameGroup = new System.Windows.Forms.GroupBox();
            this.m_descriptionLabel = new System.Windows.Forms.Label();
            this.m_descriptionTextBox = new System.Windows.Forms.TextBox();
            this.m_dataBaseNameButton = new System.Windows.Forms.Button();
            this.m_computerNameGroup = new System.Windows.Forms.GroupBox();
            this.m_portUpDown = new System.Windows.Forms.NumericUpDown();
            this.m_portLabel = new System.Windows.Forms.Label();
            this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_userGroupBox = new System.Windows.Forms.GroupBox();
            this.m_userPassword = new System.Windows.Forms.TextBox();
            this.m_userPswLabel = new System.Windows.Forms.Label();
            this.m_userLoginTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_authGroup.SuspendLayout();
            this.m_dataBaseNameGroup.SuspendLayout();
            this.m_computerNameGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_portUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
            this.m_userGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_authWindowsRadio
            // 
            resources.ApplyResources(this.m_authWindowsRadio, "m_authWindowsRadio");
            this.m_errorProvider.SetError(this.m_authWindowsRadio, resources.GetString("m_authWindowsRadio.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_authWindowsRadio, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_authWindowsRadio.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_authWindowsRadio, ((int)(resources.GetObject("m_authWindowsRadio.IconPadding"))));
            this.m_authWindowsRadio.Name = "m_authWindowsRadio";
            this.m_authWindowsRadio.UseVisualStyleBackColor = true;
            this.m_authWindowsRadio.CheckedChanged += new System.EventHandler(this.OnAuthRadioChanged);
            // 
            // m_authSQLServerRadio
            // 
            resources.ApplyResources(this.m_authSQLServerRadio, "m_authSQLServerRadio");
            this.m_authSQLServerRadio.Checked = true;
            this.m_errorProvider.SetError(this.m_authSQLServerRadio, resources.GetString("m_authSQLServerRadio.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_authSQLServerRadio, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_authSQLServerRadio.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_authSQLServerRadio, ((int)(resources.GetObject("m_authSQLServerRadio.IconPadding"))));
            this.m_authSQLServerRadio.Name = "m_authSQLServerRadio";
            this.m_authSQLServerRadio.TabStop = true;
            this.m_authSQLServerRadio.UseVisualStyleBackColor = true;
            this.m_authSQLServerRadio.CheckedChanged += new System.EventHandler(this.OnAuthRadioChanged);
            // 
            // m_authNameLabel
            // 
            resources.ApplyResources(this.m_authNameLabel, "m_authNameLabel");
            this.m_errorProvider.SetError(this.m_authNameLabel, resources.GetString("m_authNameLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_authNameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_authNameLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_authNameLabel, ((int)(resources.GetObject("m_authNameLabel.IconPadding"))));
            this.m_authNameLabel.Name = "m_authNameLabel";
            // 
            // m_authNameEdit
            // 
            resources.ApplyResources(this.m_authNameEdit, "m_authNameEdit");
            this.m_errorProvider.SetError(this.m_authNameEdit, resources.GetString("m_authNameEdit.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_authNameEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_authNameEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_authNameEdit, ((int)(resources.GetObject("m_authNameEdit.IconPadding"))));
            this.m_authNameEdit.Name = "m_authNameEdit";
            this.m_authNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_authPasswordLabel
            // 
            resources.ApplyResources(this.m_authPasswordLabel, "m_authPasswordLabel");
            this.m_errorProvider.SetError(this.m_authPasswordLabel, resources.GetString("m_authPasswordLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_authPasswordLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_authPasswordLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_authPasswordLabel, ((int)(resources.GetObject("m_authPasswordLabel.IconPadding"))));
            this.m_authPasswordLabel.Name = "m_authPasswordLabel";
            // 
            // m_authPasswordEdit
            // 
            resources.ApplyResources(this.m_authPasswordEdit, "m_authPasswordEdit");
            this.m_errorProvider.SetError(this.m_authPasswordEdit, resources.GetString("m_authPasswordEdit.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_authPasswordEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_authPasswordEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_authPasswordEdit, ((int)(resources.GetObject("m_authPasswordEdit.IconPadding"))));
            this.m_authPasswordEdit.Name = "m_authPasswordEdit";
            this.m_authPasswordEdit.UseSystemPasswordChar = true;
            this.m_authPasswordEdit.TextChanged += new System.EventHandler(this.m_authPasswordEdit_TextChanged);
            this.m_authPasswordEdit.Validating += new System.ComponentModel.CancelEventHandler(this.m_authPasswordEdit_Validating);
            // 
            // m_dataBaseNameLabel
            // 
            resources.ApplyResources(this.m_dataBaseNameLabel, "m_dataBaseNameLabel");
            this.m_errorProvider.SetError(this.m_dataBaseNameLabel, resources.GetString("m_dataBaseNameLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_dataBaseNameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_dataBaseNameLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dataBaseNameLabel, ((int)(resources.GetObject("m_dataBaseNameLabel.IconPadding"))));
            this.m_dataBaseNameLabel.Name = "m_dataBaseNameLabel";
            // 
            // m_dataBaseNameEdit
            // 
            resources.ApplyResources(this.m_dataBaseNameEdit, "m_dataBaseNameEdit");
            this.m_errorProvider.SetError(this.m_dataBaseNameEdit, resources.GetString("m_dataBaseNameEdit.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_dataBaseNameEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_dataBaseNameEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dataBaseNameEdit, ((int)(resources.GetObject("m_dataBaseNameEdit.IconPadding"))));
            this.m_dataBaseNameEdit.Name = "m_dataBaseNameEdit";
            this.m_dataBaseNameEdit.CharacterCasing = CharacterCasing.Lower;
            this.m_dataBaseNameEdit.TextChanged += new System.EventHandler(this.m_dataBaseNameEdit_TextChanged);
            // 
            // m_testConnectionButton
            // 
            resources.ApplyResources(this.m_testConnectionButton, "m_testConnectionButton");
            this.m_errorProvider.SetError(this.m_testConnectionButton, resources.GetString("m_testConnectionButton.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_testConnectionButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_testConnectionButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_testConnectionButton, ((int)(resources.GetObject("m_testConnectionButton.IconPadding"))));
            this.m_testConnectionButton.Name = "m_testConnectionButton";
            this.m_testConnectionButton.UseVisualStyleBackColor = true;
            this.m_testConnectionButton.Click += new System.EventHandler(this.OnTestConnectionButton);
            // 
            // m_computerNameLabel
            // 
            resources.ApplyResources(this.m_computerNameLabel, "m_computerNameLabel");
            this.m_errorProvider.SetError(this.m_computerNameLabel, resources.GetString("m_computerNameLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_computerNameLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_computerNameLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_computerNameLabel, ((int)(resources.GetObject("m_computerNameLabel.IconPadding"))));
            this.m_computerNameLabel.Name = "m_computerNameLabel";
            // 
            // m_computerNameEdit
            // 
            resources.ApplyResources(this.m_computerNameEdit, "m_computerNameEdit");
            this.m_errorProvider.SetError(this.m_computerNameEdit, resources.GetString("m_computerNameEdit.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_computerNameEdit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_computerNameEdit.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_computerNameEdit, ((int)(resources.GetObject("m_computerNameEdit.IconPadding"))));
            this.m_computerNameEdit.Name = "m_computerNameEdit";
            this.m_computerNameEdit.TextChanged += new System.EventHandler(this.OnTextChanged);
            // 
            // m_computerNameButton
            // 
            resources.ApplyResources(this.m_computerNameButton, "m_computerNameButton");
            this.m_errorProvider.SetError(this.m_computerNameButton, resources.GetString("m_computerNameButton.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_computerNameButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_computerNameButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_computerNameButton, ((int)(resources.GetObject("m_computerNameButton.IconPadding"))));
            this.m_computerNameButton.Name = "m_computerNameButton";
            this.m_computerNameButton.UseVisualStyleBackColor = true;
            this.m_computerNameButton.Click += new System.EventHandler(this.OnComputerNameButton);
            // 
            // m_authGroup
            // 
            resources.ApplyResources(this.m_authGroup, "m_authGroup");
            this.m_authGroup.Controls.Add(this.m_authPasswordEdit);
            this.m_authGroup.Controls.Add(this.m_authNameLabel);
            this.m_authGroup.Controls.Add(this.m_authWindowsRadio);
            this.m_authGroup.Controls.Add(this.m_authPasswordLabel);
            this.m_authGroup.Controls.Add(this.m_authSQLServerRadio);
            this.m_authGroup.Controls.Add(this.m_testConnectionButton);
            this.m_authGroup.Controls.Add(this.m_authNameEdit);
            this.m_errorProvider.SetError(this.m_authGroup, resources.GetString("m_authGroup.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_authGroup, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_authGroup.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_authGroup, ((int)(resources.GetObject("m_authGroup.IconPadding"))));
            this.m_authGroup.Name = "m_authGroup";
            this.m_authGroup.TabStop = false;
            // 
            // m_dataBaseNameGroup
            // 
            resources.ApplyResources(this.m_dataBaseNameGroup, "m_dataBaseNameGroup");
            this.m_dataBaseNameGroup.Controls.Add(this.m_descriptionLabel);
            this.m_dataBaseNameGroup.Controls.Add(this.m_descriptionTextBox);
            this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameEdit);
            this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameLabel);
            this.m_dataBaseNameGroup.Controls.Add(this.m_dataBaseNameButton);
            this.m_errorProvider.SetError(this.m_dataBaseNameGroup, resources.GetString("m_dataBaseNameGroup.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_dataBaseNameGroup, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_dataBaseNameGroup.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dataBaseNameGroup, ((int)(resources.GetObject("m_dataBaseNameGroup.IconPadding"))));
            this.m_dataBaseNameGroup.Name = "m_dataBaseNameGroup";
            this.m_dataBaseNameGroup.TabStop = false;
            // 
            // m_descriptionLabel
            // 
            resources.ApplyResources(this.m_descriptionLabel, "m_descriptionLabel");
            this.m_errorProvider.SetError(this.m_descriptionLabel, resources.GetString("m_descriptionLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_descriptionLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_descriptionLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_descriptionLabel, ((int)(resources.GetObject("m_descriptionLabel.IconPadding"))));
            this.m_descriptionLabel.Name = "m_descriptionLabel";
            // 
            // m_descriptionTextBox
            // 
            resources.ApplyResources(this.m_descriptionTextBox, "m_descriptionTextBox");
            this.m_errorProvider.SetError(this.m_descriptionTextBox, resources.GetString("m_descriptionTextBox.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_descriptionTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_descriptionTextBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_descriptionTextBox, ((int)(resources.GetObject("m_descriptionTextBox.IconPadding"))));
            this.m_descriptionTextBox.Name = "m_descriptionTextBox";
            // 
            // m_dataBaseNameButton
            // 
            resources.ApplyResources(this.m_dataBaseNameButton, "m_dataBaseNameButton");
            this.m_errorProvider.SetError(this.m_dataBaseNameButton, resources.GetString("m_dataBaseNameButton.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_dataBaseNameButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_dataBaseNameButton.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_dataBaseNameButton, ((int)(resources.GetObject("m_dataBaseNameButton.IconPadding"))));
            this.m_dataBaseNameButton.Name = "m_dataBaseNameButton";
            this.m_dataBaseNameButton.UseVisualStyleBackColor = true;
            this.m_dataBaseNameButton.Click += new System.EventHandler(this.OnDataBaseNameButton);
            // 
            // m_computerNameGroup
            // 
            resources.ApplyResources(this.m_computerNameGroup, "m_computerNameGroup");
            this.m_computerNameGroup.Controls.Add(this.m_portUpDown);
            this.m_computerNameGroup.Controls.Add(this.m_portLabel);
            this.m_computerNameGroup.Controls.Add(this.m_computerNameEdit);
            this.m_computerNameGroup.Controls.Add(this.m_computerNameLabel);
            this.m_computerNameGroup.Controls.Add(this.m_computerNameButton);
            this.m_errorProvider.SetError(this.m_computerNameGroup, resources.GetString("m_computerNameGroup.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_computerNameGroup, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_computerNameGroup.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_computerNameGroup, ((int)(resources.GetObject("m_computerNameGroup.IconPadding"))));
            this.m_computerNameGroup.Name = "m_computerNameGroup";
            this.m_computerNameGroup.TabStop = false;
            // 
            // m_portUpDown
            // 
            resources.ApplyResources(this.m_portUpDown, "m_portUpDown");
            this.m_errorProvider.SetError(this.m_portUpDown, resources.GetString("m_portUpDown.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_portUpDown, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_portUpDown.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_portUpDown, ((int)(resources.GetObject("m_portUpDown.IconPadding"))));
            this.m_portUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.m_portUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_portUpDown.Name = "m_portUpDown";
            this.m_portUpDown.Value = new decimal(new int[] {
            5432,
            0,
            0,
            0});
            // 
            // m_portLabel
            // 
            resources.ApplyResources(this.m_portLabel, "m_portLabel");
            this.m_errorProvider.SetError(this.m_portLabel, resources.GetString("m_portLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_portLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_portLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_portLabel, ((int)(resources.GetObject("m_portLabel.IconPadding"))));
            this.m_portLabel.Name = "m_portLabel";
            // 
            // m_errorProvider
            // 
            this.m_errorProvider.ContainerControl = this;
            resources.ApplyResources(this.m_errorProvider, "m_errorProvider");
            // 
            // m_userGroupBox
            // 
            resources.ApplyResources(this.m_userGroupBox, "m_userGroupBox");
            this.m_userGroupBox.Controls.Add(this.m_userPassword);
            this.m_userGroupBox.Controls.Add(this.m_userPswLabel);
            this.m_userGroupBox.Controls.Add(this.m_userLoginTextBox);
            this.m_userGroupBox.Controls.Add(this.label1);
            this.m_errorProvider.SetError(this.m_userGroupBox, resources.GetString("m_userGroupBox.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_userGroupBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_userGroupBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_userGroupBox, ((int)(resources.GetObject("m_userGroupBox.IconPadding"))));
            this.m_userGroupBox.Name = "m_userGroupBox";
            this.m_userGroupBox.TabStop = false;
            // 
            // m_userPassword
            // 
            resources.ApplyResources(this.m_userPassword, "m_userPassword");
            this.m_errorProvider.SetError(this.m_userPassword, resources.GetString("m_userPassword.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_userPassword, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_userPassword.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_userPassword, ((int)(resources.GetObject("m_userPassword.IconPadding"))));
            this.m_userPassword.Name = "m_userPassword";
            this.m_userPassword.UseSystemPasswordChar = true;
            this.m_userPassword.TextChanged += new System.EventHandler(this.m_userPassword_TextChanged);
            // 
            // m_userPswLabel
            // 
            resources.ApplyResources(this.m_userPswLabel, "m_userPswLabel");
            this.m_errorProvider.SetError(this.m_userPswLabel, resources.GetString("m_userPswLabel.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_userPswLabel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_userPswLabel.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_userPswLabel, ((int)(resources.GetObject("m_userPswLabel.IconPadding"))));
            this.m_userPswLabel.Name = "m_userPswLabel";
            // 
            // m_userLoginTextBox
            // 
            resources.ApplyResources(this.m_userLoginTextBox, "m_userLoginTextBox");
            this.m_errorProvider.SetError(this.m_userLoginTextBox, resources.GetString("m_userLoginTextBox.Error"));
            this.m_errorProvider.SetIconAlignment(this.m_userLoginTextBox, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("m_userLoginTextBox.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.m_userLoginTextBox, ((int)(resources.GetObject("m_userLoginTextBox.IconPadding"))));
            this.m_userLoginTextBox.Name = "m_userLoginTextBox";
            this.m_userLoginTextBox.CharacterCasing = CharacterCasing.Lower;
            this.m_userLoginTextBox.TextChanged += new System.EventHandler(this.m_userLoginTextBox_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.m_errorProvider.SetError(this.label1, resources.GetString("label1.Error"));
            this.m_errorProvider.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this.label1, ((int)(resources.GetObject("label1.IconPadding"))));
            this.label1.Name = "label1";
            // 
            // PostgreSQLDataBaseCreateStorageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_userGroupBox);
            this.Controls.Add(this.m_computerNameGroup);
            this.Controls.Add(this.m_dataBaseNameGroup);
            this.Controls.Add(this.m_authGroup);
            this.m_errorProvider.SetError(this, resources.GetString("$this.Error"));
            this.m_errorProvider.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.m_errorProvider.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "PostgreSQLDataBaseCreateStorageControl";
            this.m_authGroup.ResumeLayout(false);
            this.m_authGroup.PerformLayout();
            this.m_dataBaseNameGroup.ResumeLayout(false);
            this.m_dataBaseNameGroup.PerformLayout();
            this.m_computerNameGroup.ResumeLayout(false);
            this.m_computerNameGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_portUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
            this.m_userGroupBox.ResumeLayout(false);
            this.m_userGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
