/*
 * Shows a dialog that lists the identity and reported status of one OPC HDA server as name/value
 * rows. On load and on the Refresh button, RefreshStatus starts a background worker and blocks on
 * a modal wait dialog. The worker fetches the status through the callback. Its completion handler
 * runs back on the UI thread, rebuilds the list, shows an OK or failure icon and closes the wait
 * dialog, which ends the modal wait. The Copy button puts the rows, plus the last error if there
 * was one, on the clipboard as text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Clients.OPCClient.UI;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
    public partial class GetOPCHDAServerStatusDialog : Form
    {
        /// <summary>
        /// Source of the status; the short constructor supplies the default implementation, which
        /// opens a new server connection for each query.
        /// </summary>
        private readonly IGetOPCHDAServerStatusCallback m_callback;
        private OPCServerInfo m_serverInfo;
        private readonly string m_computerName;        
        /// <summary>
        /// Written on the worker thread and read by the completion handler, which reads it only
        /// when the worker raised no error.
        /// </summary>
        private OPCHDAHistorianStatus m_serverHistStatus;

        /// <summary>
        /// Set anew by every RefreshStatus; the completion handler closes it to end the modal wait.
        /// </summary>
        private WaitAsyncOperationDialog m_waitDialog;
        /// <summary>
        /// Replaced on every completion, so a successful refresh clears an earlier failure from
        /// what Copy puts on the clipboard.
        /// </summary>
        private Exception m_lastError;

        public GetOPCHDAServerStatusDialog(
            OPCServerInfo serverInfo, 
            string computerName)
            : this(new GetOPCHDAServerStatusCallback(), serverInfo, computerName)
        {
        }

        public GetOPCHDAServerStatusDialog(
            IGetOPCHDAServerStatusCallback callback, 
            OPCServerInfo serverInfo, 
            string computerName)
        {
            this.m_callback = callback;
            this.m_serverInfo = serverInfo;
            this.m_computerName = computerName;
            this.InitializeComponent();
            // The identity rows are shown from construction, before any status has been fetched;
            // "B" formats the Guid in braces.
            AddProperty(Strings.IdProperty, this.m_serverInfo.Id.ToString("B"));
            AddProperty(Strings.NameProperty, this.m_serverInfo.Name);
            AddProperty(Strings.ComputerProperty, computerName);
        }

        private void OnLoad(object sender, EventArgs e)
        {
            RefreshStatus();
        }
        private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == this.m_refreshToolBarButton)
            {
                RefreshStatus();
            }
            else if (e.Button == this.m_copyToolBarButton)
            {
                CopyToClipboard();
            }
        }
        private void OnGetServerStateBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread, so the host configuration is applied to this thread before
            // the callback runs.
            HostConfiguration.Instance.ApplyLanguageToThread();
            m_serverHistStatus = this.m_callback.GetServerStatus(this.m_serverInfo.Id, this.m_computerName);
        }
        private void OnGetServerStateBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Clearing and re-adding the identity rows keeps repeated refreshes from piling up
            // duplicate rows.
            m_listView.Items.Clear();
            AddProperty(Strings.IdProperty, this.m_serverInfo.Id.ToString("B"));
            AddProperty(Strings.NameProperty, this.m_serverInfo.Name);
            AddProperty(Strings.ComputerProperty, m_computerName);

            this.m_lastError = e.Error;
            if (e.Error != null)
            {
                this.m_statePictureBox.Image = LR.GetIcon("critical.ico").ToBitmap();                
                this.m_stateLabel.Text = Strings.StatusFailed;
                // The failure is logged wrapped in an OPCException; the dialog itself shows only
                // the failed status text.
                Log.TraceWarning(
                    OPCHDAClientLog.Trace, 
                    new OPCClient.OPCException(Strings.ErrorWhenGetServerInfo, e.Error),
                    null);
                // Both branches close the wait dialog; without this, ShowDialog in RefreshStatus
                // would never return.
                this.m_waitDialog.Close();
            }
            else
            {
                this.m_statePictureBox.Image = LR.GetIcon("Ok_small.ico").ToBitmap();                
                this.m_stateLabel.Text = Strings.StatusOK;
                
                // Any status value other than Down, Inderterminate and Up falls through to this
                // default text.
                string histStatus = Strings.Failed;
                switch (this.m_serverHistStatus.Status)
                {
                    case OPCHDAServerStatus.Down:
                        histStatus = Strings.HistStatusDown;
                        break;
                    case OPCHDAServerStatus.Inderterminate:
                        histStatus = Strings.HistStatusInderterminate;
                        break;
                    case OPCHDAServerStatus.Up:
                        histStatus = Strings.HistStatusUp;
                        break;
                }
                // ToLocalTime converts a UTC or unspecified-kind time to local time and leaves a
                // local one unchanged.
                AddProperty(Strings.StartTimeProperty, m_serverHistStatus.StartTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
                AddProperty(Strings.CurrentTimeProperty, m_serverHistStatus.CurrentTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
                AddProperty(Strings.ServerStateProperty, histStatus);
                // Example: major 3, minor 1, build 250 gives "3.1.250".
                AddProperty(Strings.VersionProperty, string.Format(
                    CultureInfo.CurrentUICulture,
                    "{0}.{1}.{2}",
                    this.m_serverHistStatus.MajorVersion,
                    this.m_serverHistStatus.MinorVersion,
                    this.m_serverHistStatus.BuildNumber));
                AddProperty(Strings.VendorInfoProperty, m_serverHistStatus.VendorInfo);
                this.m_waitDialog.Close();
            }
        }

        private void RefreshStatus()
        {
            // The using block disposes the wait dialog once ShowDialog returns, which happens
            // after the completion handler has closed it.
            using (this.m_waitDialog = new WaitAsyncOperationDialog())
            {
                this.m_waitDialog.IsCancelButtonVisible = false;
                this.m_waitDialog.WaitDescription = Strings.WaitGetOPCHDAServersState;
                // The worker starts before the modal dialog opens; its completion event is handled
                // through the modal dialog's message loop. Because the dialog is modal, Refresh
                // cannot be pressed again while the worker is still busy.
                this.m_getServerStateBackgroundWorker.RunWorkerAsync();
                this.m_waitDialog.ShowDialog();
            }             
        }
        /// <summary>
        /// Every row gets exactly one subitem, which CopyToClipboard relies on when it reads
        /// SubItems[1].
        /// </summary>
        private void AddProperty(string name, string value)
        {
            ListViewItem item = new ListViewItem(name);
            item.SubItems.Add(value);
            this.m_listView.Items.Add(item);
        }
        private void CopyToClipboard()
        {
            StringBuilder builder = new StringBuilder();
            foreach (ListViewItem item in this.m_listView.Items)
            {
                builder.Append(item.Text);
                builder.Append(" : ");
                // Each row becomes one line in the form "name : value".
                builder.AppendLine(item.SubItems[1].Text);
            }
            if (this.m_lastError != null)
            {
                builder.AppendLine();
                // The full exception text, including inner exceptions and stack trace, follows the
                // rows after a blank line.
                builder.AppendLine(this.m_lastError.ToString());
            }
            // A clipboard failure is only logged, so Copy never raises an error to the user.
            try
            {
                Clipboard.SetText(builder.ToString());
            }
            catch (Exception ex)
            {
                Log.TraceWarning(OPCHDAClientLog.Trace, ex, null);
            }
        }
    }
}
