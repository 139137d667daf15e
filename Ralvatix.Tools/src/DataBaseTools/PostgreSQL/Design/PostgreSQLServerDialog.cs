/*
 * Shows a list of server names for the user to pick one, with OK and Cancel closing the dialog
 * with those results. The names are held in a static list shared by every instance, so a later
 * dialog reuses a filled list instead of refreshing. RefreshList clears that list, shows a
 * placeholder, locks the buttons and starts a marquee while the background worker runs. The
 * completion handler unlocks the controls and copies the shared list into the list box. Closing is
 * refused while the worker is busy.
 */
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.Tools.DataBaseTools.PostgreSQL.Design
{
    /// <summary>
    /// Represents a dialog with a list of SQL Servers.
    /// </summary>
    public partial class PostgreSQLServerDialog : Form
    {
        #region Private Members
        /// <summary>
        /// Shared by all dialog instances; when it is null or empty, OnLoad starts a refresh.
        /// </summary>
        private static List<string> s_servers;
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="PostgreSQLServerDialog"/> class.
        /// </summary>
        public PostgreSQLServerDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the selected server.
        /// </summary>
        public string SelectedServer
        {
            get
            {
                // -1 means nothing is selected, which includes an empty list, so callers get an
                // empty string then.
                if (m_computerListBox.SelectedIndex != -1)
                    return (string) m_computerListBox.Items[m_computerListBox.SelectedIndex];

                return string.Empty;
            }
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Private Methods
        private void OnLoad(object sender, EventArgs e)
        {
            // See if we can find any SQL Servers.
            if (s_servers == null || s_servers.Count == 0)
            {
                RefreshList();
            }
            else
            {
                // Reuses the cached names without running the worker; passing null is harmless
                // because the handler never reads its event arguments.
                OnBackgroundWorkerRunWorkerCompleted(sender, null);
            }
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Blocks every way of closing, including the title bar and Escape, until the worker
            // finishes, because its completion handler still updates this form's controls.
            e.Cancel = m_backgroundWorker.IsBusy;
        }

        private void OnRefreshButton(object sender, EventArgs e)
        {
            RefreshList();
        }

        private void OnBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // DoWork runs on a thread-pool thread, so the host language is applied to that thread
            // here.
            HostConfiguration.Instance.ApplyLanguageToThread();
        }

        private void OnBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_computerListBox.Items.Clear();
            m_OKButton.Enabled = true;
            m_cancelButton.Enabled = true;
            m_refreshButton.Enabled = true;
            m_refreshButton.Visible = true;
            m_progressBar.Visible = false;
            m_progressBar.MarqueeAnimationSpeed = 0;

            // When the list is null, the box stays empty with no selection, and SelectedServer
            // returns an empty string.
            if (s_servers != null)
            {
                foreach (string stringServer in s_servers)
                {
                    m_computerListBox.Items.Add(stringServer);
                }

                if (m_computerListBox.Items.Count > 0)
                {
                    m_computerListBox.SelectedIndex = 0;
                }
                else
                {
                    // An empty list leaves nothing to accept, so OK stays disabled while Refresh
                    // remains available.
                    m_OKButton.Enabled = false;
                }
            }
        }

        private void RefreshList()
        {
            s_servers = null;
            m_computerListBox.Items.Clear();
            m_computerListBox.Items.Add(Strings.RefreshList);
            m_OKButton.Enabled = false;
            m_cancelButton.Enabled = false;
            m_refreshButton.Enabled = false;
            m_refreshButton.Visible = false;
            m_progressBar.Visible = true;
            m_progressBar.MarqueeAnimationSpeed = 100;
            // The controls stay locked until the completion handler reverses each of these
            // settings. RunWorkerAsync throws if the worker is already busy, which the hidden and
            // disabled Refresh button prevents.
            m_backgroundWorker.RunWorkerAsync();
        }
        #endregion
    }
}
