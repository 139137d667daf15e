/*
 * Lists the databases on a PostgreSQL server so the user can pick one. The constructor removes the
 * database from the given connection string and remembers it. On load and on Refresh, a
 * BackgroundWorker queries pg_database off the UI thread into m_servers, and the completion
 * handler fills the list box, preselecting the remembered database when it is present. While a
 * query runs, the buttons are disabled and the form refuses to close.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using Npgsql;
using System.Data;

namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    /// <summary>
    /// Диалог выбора доступной базы данных
    /// </summary>
    public partial class PostgreSQLSelectDataBaseDialog : Form
    {
        #region Private data

        /// <summary>
        /// The incoming connection string with an empty database name, used for every listing
        /// query.
        /// </summary>
        readonly string m_connectionString;
        /// <summary>
        /// Holds the names from the latest successful query; RefreshList resets it to null before
        /// each run, so a failed run shows no stale names.
        /// </summary>
        List<string> m_servers;
        /// <summary>
        /// The database named in the incoming string; it is preselected when it appears in the
        /// results.
        /// </summary>
        readonly string _previousInitialCatalog;

        #endregion

        #region Constructors

        public PostgreSQLSelectDataBaseDialog(string connectionString)
        {
            InitializeComponent();

            // Only the database keyword is cleared; host, port and credentials pass through
            // unchanged.
            NpgsqlConnectionStringBuilder builder = PostgreSQLConnectionStrings.CreateBuilder(connectionString);
            _previousInitialCatalog = builder.Database;
            builder.Database = String.Empty;

            m_connectionString = builder.ToString();
        }

        #endregion

        #region Auto properties

        public string SelectedDatabase
        {
            get
            {
                // Returns an empty string when nothing is selected, as after a failed query leaves
                // the list empty.
                if (m_databseListBox.SelectedIndex != -1)
                    return (string)m_databseListBox.Items[m_databseListBox.SelectedIndex];
                else
                    return String.Empty;
            }
        }

        #endregion

        #region Event handlers

        private void OnLoad(object sender, EventArgs e)
        {
            RefreshList();
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Refuses every close while the worker is busy, including through the window's close
            // box, since Cancel is also disabled during a run.
            e.Cancel = m_backgroundWorker.IsBusy;
        }

        private void OnRefreshButton(object sender, EventArgs e)
        {
            RefreshList();
        }

        private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();

            DataTable dtbs = new DataTable();
            dtbs.Locale = System.Globalization.CultureInfo.CurrentCulture;

            // An exception is rethrown after the connection closes, and BackgroundWorker passes it
            // to the completion handler as e.Error.
            using (NpgsqlConnection connection = new NpgsqlConnection())
            {
                NpgsqlCommand command = connection.CreateCommand();
                command.CommandText = "SELECT datname from pg_database";
                connection.ConnectionString = m_connectionString;
                try
                {
                    connection.Open();
                    using (IDataReader reader = command.ExecuteReader())
                        dtbs.Load(reader);
                }
                catch (Exception)
                {
                    connection.Close();
                    throw;
                }
            }

            // The list is built locally and published to m_servers only after all rows are read,
            // so a failure partway through leaves m_servers null.
            List<string> servers = new List<string>(dtbs.Rows.Count);
            for (int i = 0; i < dtbs.Rows.Count; i++)
            {
                servers.Add(dtbs.Rows[i]["datname"].ToString());
            }
            m_servers = servers;
        }

        private void OnBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread; the placeholder item added by RefreshList is removed whatever
            // the outcome.
            m_databseListBox.Items.Clear();

            if (e.Error != null)
            {
                Ralvatix.Tools.Logging.Log.TraceWarning(Ralvatix.Tools.Logging.Log.System, new ApplicationException(Ralvatix.Tools.Resources.Strings.ErrorWhenConnectingToDataBase, e.Error), this);
            }

            m_OKButton.Enabled = true;
            m_cancelButton.Enabled = true;

            m_refreshButton.Enabled = true;
            m_refreshButton.Visible = true;
            m_progressBar.Visible = false;
            m_progressBar.MarqueeAnimationSpeed = 0;

            List<string> servers = m_servers;

            // On error nothing is added, so the list stays empty and OK is disabled below.
            if (e.Error == null && servers != null)
            {
                foreach (string serverInstance in servers)
                {
                    m_databseListBox.Items.Add(serverInstance);
                }
            }

            if (m_databseListBox.Items.Count > 0)
            {
                // For example, with a remembered "sales" and results "postgres" and "sales",
                // "sales" is selected; without a match the first item is selected.
                if (_previousInitialCatalog != null && m_databseListBox.Items.Contains(_previousInitialCatalog))
                {
                    m_databseListBox.SelectedItem = _previousInitialCatalog;
                }
                else
                {
                    m_databseListBox.SelectedIndex = 0;
                }
            }
            else
            {
                m_OKButton.Enabled = false;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// RunWorkerAsync throws if the worker is still busy, and disabling Refresh here stops the
        /// UI from starting a second run; the placeholder item stays until the completion handler
        /// clears it.
        /// </summary>
        void RefreshList()
        {
            m_servers = null;
            m_databseListBox.Items.Clear();
            m_databseListBox.Items.Add(Resources.Strings.RefreshList);
            m_OKButton.Enabled = false;
            m_cancelButton.Enabled = false;

            m_refreshButton.Enabled = false;
            m_refreshButton.Visible = false;
            m_progressBar.Visible = true;
            m_progressBar.MarqueeAnimationSpeed = 100;

            m_backgroundWorker.RunWorkerAsync();
        }
        #endregion
    }
}
