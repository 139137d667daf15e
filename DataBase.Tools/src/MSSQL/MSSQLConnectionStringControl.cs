/*
 * A WinForms user control for editing a SQL Server connection string. The ConnectionString setter
 * parses a string into the server, login, password and database controls, and the getter rebuilds
 * a string from them with SqlConnectionStringBuilder. m_loaded stays false while the setter runs,
 * so the change handlers raise no SetDirtyEvent for programmatic updates. Both the server list and
 * the database list are filled through the callback passed to SetTools. Changing the server clears
 * the database list, so it is fetched again for the new server, and Verify checks the same fields
 * the getter reads.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.Wizard;
using System.Data.SqlClient;
using Ralvatix.Tools.Logging;
using System.Diagnostics;

#endregion

namespace DataBase.Tools.MSSQL
{
   public partial class MSSQLConnectionStringControl: UserControl, IConnectionString, IWizardPage
   {
      #region Delegats And Events

      /// <summary>
      /// Raised through SetDirty when the user changes a field, and only after loading has
      /// finished.
      /// </summary>
      public event SetDirtyDelegate SetDirtyEvent;
      #endregion

      #region Fields

      private IMSSQLConnectionStringCallback m_callback;
      /// <summary>
      /// Server text as of the last commit; Leave and SelectedIndexChanged compare against it so
      /// the database list is cleared only when the server really changed.
      /// </summary>
      private string m_oldCmbServerName = String.Empty;
      /// <summary>
      /// Mirrors the radio buttons; the getter, Verify and the enable logic read this flag, not the
      /// controls.
      /// </summary>
      private bool m_useWindowsNtLogin = true;
      /// <summary>
      /// False until the setter finishes; SetDirty and the radio handlers ignore events while it is
      /// false.
      /// </summary>
      private bool m_loaded = false;
      /// <summary>
      /// Mirrors _chkEmptyPassword; with SQL login and this set, the password is written as empty
      /// and is not required.
      /// </summary>
      private bool m_emptyPassword = false;
      #endregion

      #region Constructor & Destructor

      public MSSQLConnectionStringControl()
      {
         InitializeComponent();
      }
      #endregion


      #region IConnectionString Members

      public string ConnectionString
      {
         // With Windows login the user ID and password are blanked; with SQL login "sa" and the
         // empty-password box checked, the password is empty whatever the password box holds.
         get
         {
            bool udtw = m_useWindowsNtLogin;
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder
            {
               DataSource = _cmbServerName.Text,
               IntegratedSecurity = udtw,
               UserID = udtw ? String.Empty : _txtUserName.Text,
               Password = (!udtw && !m_emptyPassword) ? _txtPassword.Text : String.Empty,
               InitialCatalog = _cmbDataBaseName.Text
            };
            return cs.ConnectionString;
         }
         set
         {
            // Cleared first so the control updates below raise no dirty event and the radio
            // handlers leave m_useWindowsNtLogin alone.
            m_loaded = false;
            try
            {
               // Null or empty input resets every field to its default; the finally block still
               // runs after this return.
               if (String.IsNullOrEmpty(value))
               {
                  SetDefault();
                  return;
               }
               SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(value);

               bool utd = cs.IntegratedSecurity;
               _cmbServerName.Text = cs.DataSource;
               // Records the loaded server so that leaving the combo without edits keeps the
               // database list.
               m_oldCmbServerName = _cmbServerName.Text;
               m_useWindowsNtLogin = utd;
               _rdbUseWindowsNTLogin.Checked = m_useWindowsNtLogin;
               _rdbUseUserNameAndPassword.Checked = !m_useWindowsNtLogin;
               _txtUserName.Text = utd ? String.Empty : cs.UserID;
               _txtPassword.Text = utd ? String.Empty : cs.Password;
               // m_emptyPassword is assigned before the check box, so the box's handler finds them
               // equal and does nothing. For example, a string with User ID=sa and no password
               // loads with the box checked.
               _chkEmptyPassword.Checked = m_emptyPassword = (!utd && String.IsNullOrEmpty(_txtPassword.Text));
               _cmbDataBaseName.Text = cs.InitialCatalog;
            }
            catch (Exception ex)
            {
               // A string the builder cannot parse is reported, logged and replaced with defaults.
               MessageBox.Show(string.Format(MSSQLStrings.ConnectionString_Error, ex.Message), MSSQLStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
               DBEnvironment.Instance.WriteException(ex);
               SetDefault();
            }
            finally
            {
               // Syncs the enabled state of the login controls to the loaded values, whichever
               // path was taken.
               DoChangeLogin();
               m_loaded = true;
            }
         }
      }

      public System.Windows.Forms.Control Control
      { get { return this; } }
      #endregion

      #region IWizardPage Members

      /// <summary>
      /// Always returns false, so Verify can return its result directly.
      /// </summary>
      private bool ShowMessage(string message, Control control)
      {
         MessageBox.Show(this, message, MSSQLStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Error);
         control.Focus();
         return false;
      }

      /// <summary>
      /// Checks the fields in on-screen order, stops at the first failure and focuses that control;
      /// the final name rule is left to MSSQLTools.CheckDBName. The action argument is not read.
      /// </summary>
      public bool Verify(WizardAction action)
      {
         if (String.IsNullOrEmpty(_cmbServerName.Text))
            return ShowMessage(MSSQLStrings.ServerName_Empty, _cmbServerName);
         if (!m_useWindowsNtLogin && String.IsNullOrEmpty(_txtUserName.Text))
            return ShowMessage(MSSQLStrings.UserName_Empty, _txtUserName);
         if (!m_useWindowsNtLogin && !m_emptyPassword && String.IsNullOrEmpty(_txtPassword.Text))
            return ShowMessage(MSSQLStrings.Password_Empty, _txtPassword);
         if (String.IsNullOrEmpty(_cmbDataBaseName.Text))
            return ShowMessage(MSSQLStrings.DataBaseName_Empty, _cmbDataBaseName);
         IDMSTools t = new MSSQLTools();
         return t.CheckDBName(_cmbDataBaseName.Text) ? true : ShowMessage(MSSQLStrings.InvalidDataBaseName, _cmbDataBaseName);
      }
      #endregion

      #region Serv Server Name

      /// <summary>
      /// The list is fetched on the first open only while it is empty; the refresh button fetches
      /// again.
      /// </summary>
      private void _cmbServerName_DropDown(object sender, EventArgs e)
      {
         if (_cmbServerName.Items.Count == 0)
            DoServerNameRefresh();
      }

      private void _cmbServerName_SelectedIndexChanged(object sender, EventArgs e)
      {
         // A selection index of -1 maps to an empty name, and the rest runs only when the text
         // differs.
         string servName = _cmbServerName.SelectedIndex == -1 ? String.Empty : (string)_cmbServerName.SelectedItem;
         if (_cmbServerName.Text != servName)
         {
            _cmbServerName.Text = servName;
            m_oldCmbServerName = _cmbServerName.Text;
            // The database items belong to the old server, so they are dropped and fetched again
            // on the next drop-down.
            _cmbDataBaseName.SelectedIndex = -1;
            _cmbDataBaseName.Items.Clear();
            SetDirty();
         }
      }

      /// <summary>
      /// Covers server names typed by hand, which do not raise SelectedIndexChanged.
      /// </summary>
      private void _cmbServerName_Leave(object sender, EventArgs e)
      {
         if (m_oldCmbServerName == _cmbServerName.Text)
            return;
         _cmbDataBaseName.SelectedIndex = -1;
         _cmbDataBaseName.Items.Clear();
         m_oldCmbServerName = _cmbServerName.Text;
         SetDirty();
      }

      private void _btnServerNameRefresh_Click(object sender, EventArgs e)
      {
         DoServerNameRefresh();
      }
      #endregion

      #region Serv Login

      private void _rdbUseWindowsNTLogin_CheckedChanged(object sender, EventArgs e)
      {
         if (!m_loaded)
            return;
         // Switching raises CheckedChanged on both radio buttons; this equality check lets only
         // the first one act.
         if (m_useWindowsNtLogin == _rdbUseWindowsNTLogin.Checked)
            return;
         m_useWindowsNtLogin = _rdbUseWindowsNTLogin.Checked;
         SetDirty();
         DoChangeLogin();
      }

      private void _rdbUseUserNameAndPassword_CheckedChanged(object sender, EventArgs e)
      {
         if (!m_loaded)
            return;
         // The flag is the inverse of this button, so equality here means the state has changed.
         if (m_useWindowsNtLogin == _rdbUseUserNameAndPassword.Checked)
         {
            m_useWindowsNtLogin = !_rdbUseUserNameAndPassword.Checked;
            SetDirty();
            DoChangeLogin();
         }
      }

      private void _txtUserName_TextChanged(object sender, EventArgs e)
      {
         SetDirty();
      }

      private void _txtPassword_TextChanged(object sender, EventArgs e)
      {
         SetDirty();
      }

      private void _chkEmptyPassword_CheckedChanged(object sender, EventArgs e)
      {
         // The comparison keeps the setter's programmatic change from raising a dirty event.
         if (m_emptyPassword != _chkEmptyPassword.Checked)
         {
            m_emptyPassword = _chkEmptyPassword.Checked;
            SetDirty();
            DoEmptyPassword();
         }
      }
      #endregion

      #region Serv DataBase Name

      private void _cmbDataBaseName_DropDown(object sender, EventArgs e)
      {
         if (_cmbDataBaseName.Items.Count == 0)
            DoDataBaseNameRefresh();
      }

      private void _cmbDataBaseName_TextChanged(object sender, EventArgs e)
      {
         SetDirty();
      }

      private void _btnDataBaseNameRefresh_Click(object sender, EventArgs e)
      {
         DoDataBaseNameRefresh();
      }

      #endregion

      #region Event Handlers
      private void cbShowPassword_CheckedChanged(object sender, EventArgs e)
      {
         // The password text is shown while the box is checked and masked otherwise.
         _txtPassword.UseSystemPasswordChar = !cbShowPassword.Checked;
      }
      #endregion

      #region Public Functions

      public void SetTools(IMSSQLConnectionStringCallback callback)
      {
         m_callback = callback;
      }
      #endregion

      #region Private Functions

      /// <summary>
      /// m_loaded is false on every call path, so the control updates here raise no dirty event.
      /// </summary>
      private void SetDefault()
      {
         _cmbServerName.Text = string.Empty;
         m_useWindowsNtLogin = true;
         _txtUserName.Text = string.Empty;
         _txtPassword.Text = string.Empty;
         m_emptyPassword = false;
         _cmbDataBaseName.Text = String.Empty;
         _rdbUseWindowsNTLogin.Checked = m_useWindowsNtLogin;
         _rdbUseUserNameAndPassword.Checked = !m_useWindowsNtLogin;
         _chkEmptyPassword.Checked = m_emptyPassword;
      }

      /// <summary>
      /// Copying the event into a local keeps the null check and the call on the same delegate.
      /// </summary>
      private void SetDirty()
      {
         if (!m_loaded)
            return;
         SetDirtyDelegate handler = SetDirtyEvent;
         if (handler != null)
            handler();
      }

      //Refresh

      private void DoServerNameRefresh()
      {
         try
         {
            List<string> serversNames = null;
            // The callback runs inside LongProcessUI2, and its result is copied into the combo
            // only after Execute returns. An exception that reaches the catch before Clear leaves
            // the old items in place.
            using (LongProcessUI2 lp = new LongProcessUI2(MSSQLStrings.RefreshServersNames, delegate ()
            {
               serversNames = m_callback.GetServersNames();
            }))
               lp.Execute();
            _cmbServerName.Items.Clear();
            foreach (string serv in serversNames)
               _cmbServerName.Items.Add(serv);
         }
         catch (Exception ex)
         {
            DBEnvironment.Instance.WriteException(ex);
            Log.TraceException(Log.System, TraceEventType.Error, ex, this);
         }
      }

      /// <summary>
      /// Same pattern as the server refresh, but uses the connection string passed in.
      /// </summary>
      private void DoDataBasesNamesRefresh(string connectionString)
      {
         try
         {
            List<string> dataBasesNames = null;
            using (LongProcessUI2 lp = new LongProcessUI2(MSSQLStrings.RefreshDatabaseNames, delegate ()
            {
               dataBasesNames = m_callback.GetDataBasesNames(connectionString);
            }))
               lp.Execute();
            _cmbDataBaseName.Items.Clear();
            foreach (string spid in dataBasesNames)
               _cmbDataBaseName.Items.Add(spid);
         }
         catch (Exception ex)
         {
            DBEnvironment.Instance.WriteException(ex);
            Log.TraceException(Log.System, TraceEventType.Error, ex, this);
         }
      }

      private void DoChangeLogin()
      {
         // Windows login disables the user name and empty-password controls; DoEmptyPassword then
         // sets the password controls.
         bool tdsw = !m_useWindowsNtLogin;
         _lbUserName.Enabled = _txtUserName.Enabled = _chkEmptyPassword.Enabled = tdsw;
         DoEmptyPassword();
      }

      private void DoEmptyPassword()
      {
         // The password controls are enabled only for SQL login without the empty-password flag.
         bool tdsw = !m_useWindowsNtLogin && !m_emptyPassword;
         _lbPassword.Enabled = _txtPassword.Enabled = cbShowPassword.Enabled = tdsw;
      }

      /// <summary>
      /// Repeats Verify's server and credential checks as warnings. It builds a string without
      /// InitialCatalog, since the database is the value being listed.
      /// </summary>
      private void DoDataBaseNameRefresh()
      {
         if (String.IsNullOrEmpty(_cmbServerName.Text))
         {
            MessageBox.Show(MSSQLStrings.ServerName_Empty, MSSQLStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            _cmbServerName.Focus();
            return;
         }
         if (!m_useWindowsNtLogin && String.IsNullOrEmpty(_txtUserName.Text))
         {
            MessageBox.Show(MSSQLStrings.UserName_Empty, MSSQLStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            _txtUserName.Focus();
            return;
         }
         if (!m_useWindowsNtLogin && !m_emptyPassword && String.IsNullOrEmpty(_txtPassword.Text))
         {
            MessageBox.Show(MSSQLStrings.Password_Empty, MSSQLStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            _txtPassword.Focus();
            return;
         }
         bool udtw = m_useWindowsNtLogin;
         SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder
         {
            DataSource = _cmbServerName.Text,
            IntegratedSecurity = udtw,
            UserID = udtw ? String.Empty : _txtUserName.Text,
            Password = (!udtw && !m_emptyPassword) ? _txtPassword.Text : String.Empty
         };
         DoDataBasesNamesRefresh(cs.ConnectionString);
      }
      #endregion
   }
}
