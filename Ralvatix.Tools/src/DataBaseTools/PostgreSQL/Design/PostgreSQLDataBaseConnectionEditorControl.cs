/*
 * Edits a PostgreSQL connection string through text boxes, an authentication radio pair and a port
 * spinner, with an NpgsqlConnectionStringBuilder as the backing model. The ConnectionString setter
 * parses a string into the builder and spreads it over the controls. The getter writes the
 * controls back into the same builder and serialises it. Text and radio change handlers raise the
 * dirty flag, and the setter clears it as its last step. Two buttons open server and database
 * pickers, the database picker receiving the current string, and a test button opens a real
 * connection with that string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Npgsql;
using System.Data.Common;

namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    public partial class PostgreSQLDataBaseConnectionEditorControl : UserControl, Ralvatix.Tools.DataBaseTools.Design.IDataBaseConnectionEditorControl, IDirtyState
    {
        /// <summary>
        /// The ConnectionString setter replaces this builder whole, and the getter overwrites it
        /// field by field, so keywords parsed from a loaded string that no control shows are
        /// carried into the output.
        /// </summary>
        private NpgsqlConnectionStringBuilder m_stringBuilder = new NpgsqlConnectionStringBuilder();
        private bool m_isDirty;

        //Конструктор
        public PostgreSQLDataBaseConnectionEditorControl()
        {
            // The defaults below override the designer's values, and the ComputerName and UserName
            // assignments fire TextChanged, so a new control is dirty until a ConnectionString is
            // assigned.
            InitializeComponent();

            // initial state
            this.ComputerName = "localhost";
            this.Port = 5432;
            this.UserName = "postgres";
        }

        #region IDataBaseConnectionEditorControl Members

        // флаг "грязности"
        public bool IsDirty
        {
            get { return m_isDirty; }
            set { m_isDirty = value; }
        }

        /// <summary>
        /// Always returns a pair of two empty strings; this editor collects no separate superuser
        /// login.
        /// </summary>
        public KeyValuePair<string, string> SuperUserLoginPsw
        {
            get
            {
                return new KeyValuePair<string, string>(string.Empty, string.Empty);
            }
        }

        //Строка подключения
        public string ConnectionString
        {
            get 
            {
                // Every read pushes the current control values into the shared builder before
                // serialising, so the result reflects unsaved edits, and the application name is
                // taken from a resource string each time.
                m_stringBuilder.ApplicationName = Ralvatix.Tools.Resources.Strings.SQLClientApplicationName;
                m_stringBuilder.Host = this.ComputerName;
                m_stringBuilder.Database = this.DataBaseName;
                m_stringBuilder.Port = this.Port;

                PostgreSQLConnectionStrings.SetIntegratedSecurity(m_stringBuilder, this.IsUseWindowsAuth);

                // With Windows authentication the name and password are blanked, so values typed
                // earlier or parsed from a loaded string are not written into the result.
                if (!this.IsUseWindowsAuth)
                {
                    m_stringBuilder.Username = this.UserName;
                    m_stringBuilder.Password = this.UserPassword;
                }
                else
                {
                    m_stringBuilder.Username = string.Empty;
                    m_stringBuilder.Password = string.Empty;
                }

                return m_stringBuilder.ToString();
            }
            set
            {
                // Starts from the current builder's flag, so a null or empty value keeps the
                // existing builder and reloads the controls from it instead of clearing them.
                bool integratedSecurity = m_stringBuilder.IntegratedSecurity;
                if (!string.IsNullOrEmpty(value))
                {
                    // "Integrated Security=True" is read here even where Npgsql cannot hold it (Mono).
                    m_stringBuilder = PostgreSQLConnectionStrings.CreateBuilder(value, out integratedSecurity);
                }

                // Each assignment below fires the controls' change handlers, which set m_isDirty
                // and, through OnAuthRadioChanged, enable or disable the credential boxes.
                this.ComputerName = m_stringBuilder.Host;
                this.IsUseWindowsAuth = integratedSecurity;
                this.UserName = m_stringBuilder.Username;
                this.UserPassword = m_stringBuilder.Password;
                this.DataBaseName = m_stringBuilder.Database;
                this.Port = m_stringBuilder.Port;


                // Must stay after the assignments above, because they raise TextChanged and
                // CheckedChanged, whose handlers set the flag back to true.
                m_isDirty = false;
            }
        }

        //Имя сервера
        public string ComputerName
        {
            get { return this.m_computerNameEdit.Text; }
            set { this.m_computerNameEdit.Text = value; }
        }

        //Использовать авторизацию Windows
        public bool IsUseWindowsAuth
        {
            get { return this.m_authWindowsRadio.Checked; }
            set
            {
                // Both radios are set explicitly so the pair is opposite after this setter; the
                // CheckedChanged that follows enables or disables the name and password boxes.
                this.m_authWindowsRadio.Checked = value;
                this.m_authSQLServerRadio.Checked = !value;
            }
        }

        //Имя пользователя
        public string UserName
        {
            get { return this.m_authNameEdit.Text; }
            set { this.m_authNameEdit.Text = value; }
        }

        /// <summary>
        /// No ValueChanged handler is attached to the spinner, so changing only the port does not
        /// mark the control dirty.
        /// </summary>
        public int Port
        {
            // Must stay within the up-down's range, 1 to 65535; NumericUpDown throws on values
            // outside it.
            get { return (int)this.m_portUpDown.Value; }
            set { this.m_portUpDown.Value = value; }
        }

        //Пароль пользователя
        public string UserPassword
        {
            get { return this.m_authPasswordEdit.Text; }
            set { this.m_authPasswordEdit.Text = value; }
        }

        //Имя базы данных
        public string DataBaseName
        {
            get { return this.m_dataBaseNameEdit.Text; }
            set { this.m_dataBaseNameEdit.Text = value; }
        }

        //Проверяет корректность введенных данных
        public bool Validate(out string message)
        {
            // Runs every check instead of stopping at the first failure and marks each failing
            // control with the error provider; Clear removes marks left by earlier calls, and the
            // result is false if any check failed.
            bool result = true;
            message = String.Empty;
            m_errorProvider.Clear();

            // A 128-character limit applies to the server, user, password and database names; the
            // server error is marked on the picker button, not the text box.
            if (ComputerName.Length > 128)
            {
                message = Ralvatix.Tools.Resources.Strings.ComputerNameIsTooLong;
                m_errorProvider.SetError(m_computerNameButton, message);
                result = false;
            }

            // A user name is required only for password authentication. The empty-field checks
            // append their text after a space, so a missing user and a missing database give a
            // message that starts with a space followed by both texts.
            if (!this.IsUseWindowsAuth && UserName.Length == 0)
            {
                message += " " + Ralvatix.Tools.Resources.Strings.EnterUserName;
                m_errorProvider.SetError(m_authNameEdit, message);
                result = false;
            }

            // The too-long checks assign rather than append, so each replaces the message built so
            // far; with a server name that is too long and a missing user the message is the
            // server text plus the user text, but a later password failure would leave only its
            // own text.
            if (UserName.Length > 128)
            {
                message = Ralvatix.Tools.Resources.Strings.UserNameIsTooLong;
                m_errorProvider.SetError(m_authNameEdit, message);
                result = false;
            }

            if (UserPassword.Length > 128)
            {
                message = Ralvatix.Tools.Resources.Strings.UserPasswordIsTooLong;
                m_errorProvider.SetError(m_authPasswordEdit, message);
                result = false;
            }

            if (DataBaseName.Length == 0)
            {
                message += " " + Ralvatix.Tools.Resources.Strings.EnterDataBaserName;
                m_errorProvider.SetError(m_dataBaseNameButton, message);
                result = false;
            }

            if (this.DataBaseName.Length > 128)
            {
                message = Ralvatix.Tools.Resources.Strings.DataBaseNameIsTooLong;
                m_errorProvider.SetError(this.m_dataBaseNameButton, message);
                result = false;
            }

            return result;
        }
        #endregion

        // помечает объект как "грязный" при изменении текста
        private void OnTextChanged(object sender, EventArgs e)
        {
            // Shared by all four text boxes; only edits made after the ConnectionString setter
            // finishes leave the flag raised.
            m_isDirty = true;
        }

        //Обработчик изменения положения переключателей
        private void OnAuthRadioChanged(object sender, EventArgs e)
        {
            // Both radios raise this handler, so one click runs it twice, once for the radio
            // losing its check and once for the one gaining it; the credential boxes are editable
            // only with password authentication.
            m_isDirty = true;
            m_authNameEdit.Enabled = !this.IsUseWindowsAuth;
            m_authPasswordEdit.Enabled = !this.IsUseWindowsAuth;
        }
        
        //Обработчик кнопки выбора сервера
        private void OnComputerNameButton(object sender, EventArgs e)
        {
            // Only an OK result copies the chosen server in, and it clears every error mark, not
            // just the server's; cancelling leaves the field unchanged.
            using (PostgreSQLServerDialog dialog = new PostgreSQLServerDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    this.ComputerName = dialog.SelectedServer;
                    m_errorProvider.Clear();
                }
            }
        }

        //Обработчик кнопки выбора базы данных
        private void OnDataBaseNameButton(object sender, EventArgs e)
        {
            // The picker receives the full string from the getter, which also refreshes the
            // builder; the picker itself clears the database name before listing.
            if (!String.IsNullOrEmpty(this.ConnectionString))
            {
                using (PostgreSQLSelectDataBaseDialog dialog = new PostgreSQLSelectDataBaseDialog(this.ConnectionString))
                {
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        this.DataBaseName = dialog.SelectedDatabase;
                        m_errorProvider.Clear();
                    }
                }
            }
        }

        //Обработчик кнопки "Тест подключения"
        private void OnTestConnectionButton(object sender, EventArgs e)
        {
            // Only the database name is checked before connecting; a failure shows the built
            // message in a box and stops.
            bool result = true;
            string message = String.Empty;
            m_errorProvider.Clear();

            //Проверка заполненности имени базы данных
            if (DataBaseName.Length == 0)
            {
                message += " " + Ralvatix.Tools.Resources.Strings.EnterDataBaserName;
                m_errorProvider.SetError(m_dataBaseNameButton, message);
                result = false;
            }

            if (DataBaseName.Length > 128)
            {
                message = Ralvatix.Tools.Resources.Strings.DataBaseNameIsTooLong;
                m_errorProvider.SetError(this.m_dataBaseNameButton, message);
                result = false;
            }


            if (!result)
            {
                MessageBox.Show(message, HostFramework.HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // The connection is opened only to prove that it can be; the using block closes it
            // immediately.
            using (UIBlocks.AutoWaitCursor cursor = new UIBlocks.AutoWaitCursor())
            {
                try
                {
                    using (NpgsqlConnection connection = new NpgsqlConnection())
                    {
                        // An empty server name is not attempted: it is flagged on the server
                        // picker button and the method returns without a message box.
                        if (!String.IsNullOrEmpty(this.ComputerName))
                        {
                            connection.ConnectionString = this.ConnectionString;
                            connection.Open();
                        }
                        else
                        {
                            message = Ralvatix.Tools.Resources.Strings.ConnectionStringIsEmpty;
                            m_errorProvider.SetError(this.m_computerNameButton, message);
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed open is logged as a warning that wraps the driver exception, and
                    // the success box below is skipped.
                    Ralvatix.Tools.Logging.Log.TraceWarning(Ralvatix.Tools.Logging.Log.System, new ApplicationException(Ralvatix.Tools.Resources.Strings.ErrorWhenConnectingToDataBase, ex), this);
                    return;
                }
            }

            // Reached only when the connection opened; the message box options are derived from
            // the clicked button.
            MessageBox.Show(Ralvatix.Tools.Resources.Strings.DBConnectionOK, Ralvatix.Tools.HostFramework.HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, Ralvatix.Tools.Utilities.UIUtilities.CreateMessageBoxOptions(sender));
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
