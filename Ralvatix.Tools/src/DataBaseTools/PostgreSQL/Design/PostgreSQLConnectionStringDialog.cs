/*
 * Wraps the PostgreSQL connection editor control in a modal form. The constructor loads a
 * connection string into the editor, and ConnectionString rebuilds it from the editor's current
 * fields on every read, so callers read it after ShowDialog returns OK.
 */
using System;
using System.Windows.Forms;


namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    /// <summary>
    /// Диалог настройки строки подключения к PostgreSQL.
    /// </summary>
    public partial class PostgreSQLConnectionStringDialog : Form
    {
        const string HelpTopic = "StorageConnectionsSettings";

        #region Constructors
        public PostgreSQLConnectionStringDialog(string connectionString)
        {
            InitializeComponent();

            m_dataBaseConnectionEditorControl.ConnectionString = connectionString;
        }
        #endregion

        #region Auto properties
        public string ConnectionString
        {
            get
            {
                return m_dataBaseConnectionEditorControl.ConnectionString;
            }
        }
        #endregion

        #region Event handlers
        private void m_btnHelp_Click(object sender, EventArgs e)
        {
            // Opens the help topic named by HelpTopic, with this form as owner.
            Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic(this, HelpTopic);
        }
        #endregion
    }
}
