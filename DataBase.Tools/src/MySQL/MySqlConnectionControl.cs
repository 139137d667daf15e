#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks;

#endregion

using MySql.Data.MySqlClient;


namespace DataBase.Tools.MySQL
{
    /// <summary>This control builds a connection string to a MySQL database and sets typical fields like
    /// server and login, etc.</summary>
    public partial class MySqlConnectionControl :
        UserControl,
        IConnectionString,
        Ralvatix.Tools.UIBlocks.Wizard.IWizardPage
    {
        /// <summary>Initializes a new instance of the MySqlConnectionControl class.</summary>
        public MySqlConnectionControl()
        {
            this.InitializeComponent();
        }

        #region IConnectionString Members

        /// <summary>Return the connection string once the user has entered the information needed.</summary>
        public string ConnectionString
        {
            get
            {
                MySqlConnectionStringBuilder conn = new MySqlConnectionStringBuilder();

                // An empty database name is left out of the string entirely.
                if (!string.IsNullOrEmpty(this.dataBaseComboBox.Text))
                {
                    conn.Database = this.dataBaseComboBox.Text;
                }

                conn.Server = this.computerNameTextBox.Text;

                // With the default box ticked, no port is written, so the builder's default
                // applies.
                if (!this.defaultPortCheckBox.Checked)
                {
                    // The designer limits the value to 1 through 65535, so the conversion to uint
                    // cannot overflow.
                    conn.Port = Convert.ToUInt32(this.portNumericUpDown.Value);
                }

                conn.UserID = this.loginTextBox.Text;

                // When blank is ticked, any text in the password box is ignored.
                if (!this.blankPasswordCheckBox.Checked)
                {
                    conn.Password = this.passwordTextBox.Text;
                }

                return conn.ToString();
            }
            set
            {
                // Read the connection string and initialise our UI
                if (!string.IsNullOrEmpty(value))
                {
                    var conn = new MySqlConnectionStringBuilder(value);

                    this.computerNameTextBox.Text = conn.Server;
                    this.dataBaseComboBox.Text = conn.Database;

                    // Only a port other than 3306 unticks the default box. With 3306, the box
                    // is ticked.
                    if (conn.Port != 3306)
                    {
                        this.defaultPortCheckBox.Checked = false;
                        this.portNumericUpDown.Value = (decimal)conn.Port;
                    }
                    else
                    {
                        this.defaultPortCheckBox.Checked = true;
                    }

                    this.loginTextBox.Text = conn.UserID;

                    // An empty password ticks the blank box. The password text box is left as it
                    // was in that case.
                    if (string.IsNullOrEmpty(conn.Password))
                    {
                        this.blankPasswordCheckBox.Checked = true;
                    }
                    else
                    {
                        this.blankPasswordCheckBox.Checked = false;
                        this.passwordTextBox.Text = conn.Password;
                    }
                }
            }
        }
        #endregion

        #region IWizardPage Members

        /// <summary>Controls which function must be use to verify the correction of the information provided.</summary>
        /// <param name="action">Wizard actions.</param>
        /// <returns>Return true if all the required information is provided
        /// and false if not.</returns>
        public bool Verify(Ralvatix.Tools.UIBlocks.Wizard.WizardAction action)
        {
            // if there's no server name.
            if (string.IsNullOrEmpty(this.computerNameTextBox.Text))
            {
                // Fields are checked in order: server, login, password, database. Only the first
                // failure is reported and focused.
                return ShowMessage(MySQLStrings.ServerNameEmpty, this.computerNameTextBox);
            }

            // If there's no login. 
            if (string.IsNullOrEmpty(this.loginTextBox.Text))
            {
                return ShowMessage(MySQLStrings.LoginEmpty, this.loginTextBox);
            }

            // If there's no password.
            if (string.IsNullOrEmpty(this.passwordTextBox.Text) && !this.blankPasswordCheckBox.Checked)
            {
                return ShowMessage(MySQLStrings.PasswordEmpty, this.passwordTextBox);
            }

            // if there's no dataBaseName.
            if (string.IsNullOrEmpty(this.dataBaseComboBox.Text))
            {
                return ShowMessage(MySQLStrings.DataBaseNameEmpty, this.dataBaseComboBox);
            }

            return true;
        }

        /// <summary>On event display the message box with the good error message.</summary>
        /// <param name="message">Message to display.</param>
        /// <param name="control">Control to set focus.</param>
        /// <returns>Always false.</returns>
        private bool ShowMessage(string message, Control control)
        {
            MessageBox.Show(this, message, MySQLStrings.Attention, MessageBoxButtons.OK, MessageBoxIcon.Error);
            control.Focus();

            // Returning false lets Verify return this call's result directly.
            return false;
        }

        /// <summary>Event when we change the "defaultPortCheckBox" state;
        /// allowing or disallowing the user to change the port number.</summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">Parameter unused.</param>
        private void DefaultPortCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The port can be edited only while the default is not used.
            this.portNumericUpDown.Enabled = !this.defaultPortCheckBox.Checked;
        }

        /// <summary>Event when we change the "blankPasswordCheckBox" state; allowing or disallowing the user to change
        /// the password and show the password if he change it.</summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">Parameter unused.</param>
        private void BlankPasswordCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.passwordTextBox.Enabled = !this.blankPasswordCheckBox.Checked;
            this.showPasswordCheckBox.Enabled = !this.blankPasswordCheckBox.Checked;
            this.DataChanged();
        }

        /// <summary>Event when we change the "showPasswordCheckBox" state; enabling or disabling the password not hidden.</summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">Parameter unused.</param>
        private void ShowPasswordCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.passwordTextBox.UseSystemPasswordChar = !this.showPasswordCheckBox.Checked;
        }

        /// <summary>Event when we click on "dataBaseComboBox"; fill this ComboBox with the name of all dataBase.</summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">Parameter unused.</param>
        private void DataBaseComboBox_DropDown(object sender, EventArgs e)
        {
            // The database list is fetched once per server name, unless a fetch returns nothing.
            // The flag is cleared when the
            // server name changes, and both server name and login must be filled in before any
            // fetch. SetCallback must have been called first.
            if (!this.m_isLoadDb && this.computerNameTextBox.Text.Length > 0 && this.loginTextBox.Text.Length > 0)
            {
                List<String> dbName = new List<string>();
                // The connection string is read from the controls here, before the work delegate
                // is built, so the delegate reads no control state itself.
                var connectionString = this.ConnectionString;
                using (LongProcessUI2 ui = new LongProcessUI2(MySQLStrings.RefreshDataBase, () =>
                {
                    dbName = this.m_callback.GetDataBasesNames(connectionString);
                }))
                {
                    ui.Execute();
                }

                // The list stays empty if the delegate never assigns a result, so nothing is added
                // in that case.
                this.dataBaseComboBox.Items.AddRange(dbName.ToArray());
                this.m_isLoadDb = dbName.Count > 0;
            }
        }

        /// <summary>Event when the text is changed.</summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">Parameter unused.</param>
        private void ComoputerNameTextBox_TextChanged(object sender, EventArgs e)
        {
            // A new server name makes the cached list stale, so the list is cleared and the next
            // drop-down fetches again.
            this.m_isLoadDb = false;
            this.dataBaseComboBox.Items.Clear();
            this.DataChanged();
        }

        /// <summary>Event when the text is changed.</summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">Parameter unused.</param>
        private void LoginTextBox_TextChanged(object sender, EventArgs e)
        {
            this.DataChanged();
        }

        /// <summary>Event when the value is changed.</summary>
        /// <param name="sender">sender object.</param>
        /// <param name="e">Parameter unused.</param>
        private void portNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            this.DataChanged();
        }

        /// <summary>Implements set dirty event.</summary>
        private void DataChanged()
        {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null call.
            Ralvatix.Tools.UIBlocks.Wizard.SetDirtyDelegate del = this.SetDirtyEvent;
            if (del != null)
            {
                del();
            }
        }
        #endregion

        #region implementation of Ifield

        /// <summary>Set the use control.</summary>
        public Control Control { get { return this; } }
        #endregion

        #region Implementation of clause SetDirtyEvent

        /// <summary>Implementation event Delegate.</summary>
        public event Ralvatix.Tools.UIBlocks.Wizard.SetDirtyDelegate SetDirtyEvent;
        #endregion

        private bool m_isLoadDb = false;
        private IMySQLConnectionStringCallback m_callback;
        public void SetCallback(IMySQLConnectionStringCallback callback)
        {
            this.m_callback = callback;
        }

    }
}
