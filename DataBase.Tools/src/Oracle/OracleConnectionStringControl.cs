/*
 * Presents a wizard page that builds an Oracle connection string from a server filter, a data
 * source list, an authentication choice and two option flags, and converts between those controls
 * and a string through OracleConnectionStringBuilder. SetTools must run first, because it loads
 * the server-to-database list that the setter, the server filter and the refresh button all read.
 * Every code path that fills controls shares the m_isLoad flag. While it is false, control events
 * neither raise the dirty event nor refilter the data source list. Verify checks the required
 * fields before the wizard moves on.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Logging;
using System.Diagnostics;
using Ralvatix.Tools.Utilities;
using System.Data.OracleClient;

namespace DataBase.Tools.Oracle
{
    public partial class OracleConnectionStringControl : UserControl, IConnectionString, IWizardPage
    {
        /// <summary>
        /// True while control events should be acted on; each code path that fills controls sets it
        /// to false first and back to true afterwards.
        /// </summary>
        bool m_isLoad = true;

        public OracleConnectionStringControl()
        {
            InitializeComponent();
        }

        #region IConnectionString Members

        /// <summary>
        /// Настройки строки подключения.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Starts from an empty builder so only the keys set below appear; with Windows
                // authentication chosen, for example, no user ID or password is written.
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder();

                if (oracleAuthenticationRadioButton.Checked)
                {
                    builder.UserID = loginTextBox.Text;
                    builder.Password = passwordTextBox.Text;
                }
                
                // The data source comes from optionsNameComboBox; serverComboBox only narrows that
                // list and is never written into the string.
                builder.DataSource = optionsNameComboBox.Text;
                builder.IntegratedSecurity = windowsAuthenticationRadioButton.Checked;
                builder.PersistSecurityInfo = securityCheckBox.Checked;
                builder.Unicode = useUnicodeCheckBox.Checked;

                return builder.ToString();
            }
            set
            {
                // A null or empty value leaves every control as it is.
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        // Suppresses SetDirty and the server filter while the controls below are
                        // set, so setting the server text does not shrink the data source list
                        // before the data source is selected.
                        m_isLoad = false;

                        OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(value);

                        // A data source that is not in the loaded list is skipped and the current
                        // selection kept; the authentication and option fields are still applied.
                        if (optionsNameComboBox.Items.Contains(builder.DataSource))
                        {
                            foreach (OracleServer os in m_dbAndServer)
                            {
                                // Each server listing the data source sets the server text in
                                // turn, so with several matches the last one in the list stays
                                // selected.
                                if (os.DataBase.Contains(builder.DataSource))
                                {
                                    serverComboBox.Text = os.ServerName;
                                }
                            }
                            optionsNameComboBox.Text = builder.DataSource;
                        }

                        if (builder.IntegratedSecurity)
                        {
                            windowsAuthenticationRadioButton.Checked = true;
                        }
                        else
                        {
                            oracleAuthenticationRadioButton.Checked = true;
                            loginTextBox.Text = builder.UserID;
                            passwordTextBox.Text = builder.Password;
                        }

                        securityCheckBox.Checked = builder.PersistSecurityInfo;
                        useUnicodeCheckBox.Checked = builder.Unicode;
                    }
                    catch (Exception err)
                    {
                        // A string the builder cannot parse ends up here; fields set before the
                        // failure keep their new values.
                        DBEnvironment.Instance.WriteException(err);
                        MessageBox.Show(
                            string.Format(OracleStrings.ConnectionString_Error, err.Message),
                            OracleStrings.Attention,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    finally
                    {
                        // Runs on success and failure alike, so events are acted on again once the
                        // setter returns.
                        m_isLoad = true;
                    }
                }
            }
        }

        /// <summary>
        /// Контрол с опциями.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }
        #endregion

        private SetDirtyDelegate m_setDirty;
        /// <summary>
        /// Событие изменения состояния страницы мастера.
        /// </summary>
        public event SetDirtyDelegate SetDirtyEvent
        {
            // Both accessors lock on the instance, so handlers added and removed from different
            // threads are not lost.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_setDirty += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_setDirty -= value; }
        }

        /// <summary>
        /// Always returns false so Verify can report a failed check and return in one statement;
        /// focus moves to the offending control after the message box closes.
        /// </summary>
        private bool ShowMessage(string message, Control control)
        {
            MessageBox.Show(this, message, OracleStrings.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            control.Focus();

            return false;
        }

        #region IWizardPage Members

        /// <summary>
        /// Проверка параметров страницы мастера.
        /// </summary>
        /// <param name="action">Действие мастера.</param>
        /// <returns>Результат проверки параметров.</returns>
        public bool Verify(WizardAction action)
        {
            // Checks run in this order and stop at the first failure, so only one message is shown
            // at a time.
            if (string.IsNullOrEmpty(optionsNameComboBox.Text))
                return ShowMessage(OracleStrings.EmptyDBName, optionsNameComboBox);

            // Under Windows authentication the login and password are not required.
            if (oracleAuthenticationRadioButton.Checked)
            {
                if (string.IsNullOrEmpty(loginTextBox.Text))
                    return ShowMessage(OracleStrings.EmptyUserName, loginTextBox);

                if (string.IsNullOrEmpty(passwordTextBox.Text))
                    return ShowMessage(OracleStrings.EmptyPassword, passwordTextBox);
            }

            return true;
        }

        #endregion

        private void SetDirty()
        {
            // Events raised while controls are filled in code are not reported as user changes.
            if (!m_isLoad)
                return;

            // Copies the delegate before the null check so a handler removed in between cannot
            // leave a null to invoke.
            SetDirtyDelegate sd = m_setDirty;
            if (sd != null)
                sd();
        }

        /// <summary>
        /// Loaded by SetTools and replaced by refreshButton_Click; stays null if loading fails
        /// before the first successful fetch.
        /// </summary>
        List<OracleServer> m_dbAndServer = null;
        IOracleConnectionStringTools m_oracleConnectionStringTools;

        /// <summary>
        /// Установка параметров строки подключения.
        /// </summary>
        /// <param name="tools">Параметры строки подключения.</param>
        public void SetTools(IOracleConnectionStringTools tools)
        {
            Constraints.CheckNotNull(tools, "tools");

            // Keeps the filter handler from running while the server list is filled, so the data
            // source list ends up holding every database of every server.
            m_isLoad = false;
            m_oracleConnectionStringTools = tools;
            
            try
            {
                m_dbAndServer = m_oracleConnectionStringTools.GetDbAndServer();
               
                // The all-servers entry comes first and is selected, matching the unfiltered data
                // source list built below.
                serverComboBox.Items.Add(OracleStrings.AllServers);
                serverComboBox.Text = OracleStrings.AllServers;

                foreach (OracleServer os in m_dbAndServer)
                {
                    serverComboBox.Items.Add(os.ServerName);
                    optionsNameComboBox.Items.AddRange(os.DataBase.ToArray());
                }
            }
            catch(Exception err)
            {
                // A failed fetch is logged and swallowed; the lists keep whatever was added so far
                // and the page stays usable.
                Log.TraceException(Log.System, TraceEventType.Error, err, this);
                DBEnvironment.Instance.WriteException(err);
            }

            m_isLoad = true;
        }

        #region Events
        private void oracleAuthenticationRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Login and password boxes are enabled only while the Oracle authentication option is
            // checked.
            loginTextBox.Enabled = passwordTextBox.Enabled = oracleAuthenticationRadioButton.Checked;
            SetDirty();
        }

        /// <summary>
        /// Also wired to both option check boxes, so toggling either one marks the page dirty.
        /// </summary>
        private void windowsAuthenticationRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            SetDirty();
        }

        /// <summary>
        /// Also shared by the login box and both combo boxes, so a text change in any of them marks
        /// the page dirty.
        /// </summary>
        private void passwordTextBox_TextChanged(object sender, EventArgs e)
        {
            SetDirty();
        }

        private void serverComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while controls are filled in code, so callers can set the server without the
            // data source list being rebuilt.
            if (!m_isLoad)
                return;

            // Saved before the list is cleared and restored only if it is still present. Example:
            // server A holds db1 and db2, server B holds db3; with db3 chosen, picking A leaves
            // db1 and db2 listed and nothing selected.
            string item = optionsNameComboBox.Text;

            optionsNameComboBox.Items.Clear();

            if (serverComboBox.Text.Equals(OracleStrings.AllServers))
            {
                foreach (OracleServer os in m_dbAndServer)
                {
                    optionsNameComboBox.Items.AddRange(os.DataBase.ToArray());
                }
                if (optionsNameComboBox.Items.Contains(item))
                {
                    optionsNameComboBox.Text = item;
                }
            }
            else
            {
                foreach (OracleServer tm in m_dbAndServer)
                {
                    // Only the first server with this name feeds the list.
                    if (tm.ServerName.Equals(serverComboBox.Text))
                    {
                        optionsNameComboBox.Items.AddRange(tm.DataBase.ToArray());
                        if (optionsNameComboBox.Items.Contains(item))
                        {
                            optionsNameComboBox.Text = item;
                        }
                        break;
                    }
                }
            }
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            // Captured before the lists are cleared, since clearing a drop-down list also empties
            // its text.
            string activeServer = serverComboBox.Text;
            string activeDB = optionsNameComboBox.Text;

            try
            {
                m_dbAndServer = m_oracleConnectionStringTools.GetDbAndServer();

                // Clearing happens only after the fetch returns, so a failed fetch leaves both
                // lists with their previous items.
                serverComboBox.Items.Clear();
                optionsNameComboBox.Items.Clear();

                serverComboBox.Items.Add(OracleStrings.AllServers);
                // The all-servers entry always survives a refresh, so it counts as found from the
                // start.
                bool isExist = activeServer.Equals(OracleStrings.AllServers);

                foreach (OracleServer os in m_dbAndServer)
                {
                    serverComboBox.Items.Add(os.ServerName);
                    optionsNameComboBox.Items.AddRange(os.DataBase.ToArray());
                    if (os.ServerName.Equals(activeServer))
                    {
                        isExist = true;
                    }
                }

                // If the previous server is gone, neither selection is restored and the list shows
                // every database with none chosen.
                if (isExist)
                {
                    // The server is restored before the data source because selecting it runs the
                    // filter handler, which rebuilds the data source list; the data source is then
                    // checked against that filtered list.
                    serverComboBox.Text = activeServer;
                    if(optionsNameComboBox.Items.Contains(activeDB))
                    {
                        optionsNameComboBox.Text = activeDB;
                    }
                }
            }
            catch (Exception err)
            {
                DBEnvironment.Instance.WriteException(err);
                Log.TraceException(Log.System, TraceEventType.Error, err, this);
            }
        }

        private void optionsNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetDirty();
        }
        #endregion
    }
}
