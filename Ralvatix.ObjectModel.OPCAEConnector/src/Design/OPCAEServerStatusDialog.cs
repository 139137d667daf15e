/*
 * Shows the identity and current status of an OPC AE server in a two-column list, filled on load
 * and on each Refresh press. RefreshStatus starts a BackgroundWorker and blocks behind a modal
 * wait dialog. The worker opens a server connection, queries its status and stores it in a field.
 * The completion handler then rebuilds the list, sets the success or failure icon, records any
 * error and closes the wait dialog, which ends the modal wait. The Copy command joins the list
 * rows and the last error into plain text for the clipboard.
 */
#region Using directives
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Clients.OPCClient;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;


#endregion

namespace Ralvatix.ObjectModel.OPCAEConnector.Design
{
    /// <summary>
    /// A dialog that displays the status of an OPC AE server.
    /// </summary>
    public class OPCAEServerStatusDialog : Form
    {
        #region Constructors, Destructors, and Helper Methods
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public OPCAEServerStatusDialog(OPCServerInfo serverInfo, string computerName)
        {
            m_serverInfo = serverInfo;
            this.m_computerName = computerName;
            InitializeComponent();

            // Initial rows shown until the first query completes. OnWorkerCompleted clears the
            // list and rebuilds these labels from its own values.
            AddProperty(Strings.IdProperty, m_serverInfo.Name);
            AddProperty(Strings.NameProperty, m_serverInfo.ProgramId);
            AddProperty(Strings.ComputerProperty, computerName);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The first query runs inside Load, so the wait dialog appears before this form is first
        /// displayed.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are matched by reference, and a click on any other button falls through and
            // does nothing.
            if (e.Button == m_refreshToolBarButton)
            {
                RefreshStatus();
                return;
            }

            if (e.Button == m_copyToolBarButton)
            {
                CopyToClipboard();
                return;
            }
        }

        #endregion

        private OPCServerInfo m_serverInfo;
        private readonly string m_computerName;
        /// <summary>
        /// Written on the worker thread and read only in OnWorkerCompleted after the work has
        /// finished. The failure path never reads it, so a value left from an earlier run is not
        /// shown.
        /// </summary>
        private ServerStatus m_serverHistStatus = null;
        private WaitAsyncOperationDialog m_waitDialog;
        /// <summary>
        /// Holds the error from the latest refresh, or null after a success, so Copy appends only
        /// the current error.
        /// </summary>
        private Exception m_lastError = null;


        private void OnWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // The worker runs on a thread other than the UI thread, so the host's language is
            // applied to it before any work.
            HostConfiguration.Instance.ApplyLanguageToThread();
            // The connection lives only for this one query and is disposed even if QueryStatus
            // throws. Such an exception reaches OnWorkerCompleted as e.Error.
            using (OPCAEServer aeServer = OPCAEServer.Create(m_serverInfo.Id, m_computerName))
            {
                m_serverHistStatus = aeServer.QueryStatus();
            }
        }

        private void OnWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread and rebuilds the list from scratch, so rows from earlier
            // refreshes do not pile up.
            m_listView.Items.Clear();

            AddProperty(Strings.IdProperty, m_serverInfo.Id.ToString("B"));
            AddProperty(Strings.NameProperty, m_serverInfo.Name);
            AddProperty(Strings.ComputerProperty, m_computerName);

            m_lastError = e.Error;
            // Each refresh creates a new bitmap through ToBitmap, so the previous one is disposed
            // before it is replaced.
            if (m_statePictureBox.Image != null)
            {
                m_statePictureBox.Image.Dispose();
            }
            if (e.Error != null)
            {
                m_statePictureBox.Image = LR.GetIcon("critical.ico").ToBitmap();
                m_stateLabel.Text = Strings.StatusFailed;

                // The failure is wrapped with a context message and logged as a warning, while the
                // dialog itself shows only the failed state.
                Log.TraceWarning(OPCAEClientLog.Trace, new OPCException(Strings.ErrorWhenGetServerInfo, e.Error), null);

                // Closing the wait dialog ends its ShowDialog call in RefreshStatus. Both the
                // failure and success paths must do this, or RefreshStatus stays blocked.
                m_waitDialog.Close();

                return;
            }

            m_statePictureBox.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
            m_stateLabel.Text = Strings.StatusOK;

            // Server times are converted to local time and formatted with the UI culture.
            AddProperty(Strings.StartTimeProperty, m_serverHistStatus.StartTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
            AddProperty(Strings.CurrentTimeProperty, m_serverHistStatus.CurrentTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
            // The server state appears as its enum display name rather than the raw value.
            AddProperty(Strings.ServerStateProperty, TypeUtilities.GetEnumValueDisplayName(m_serverHistStatus.ServerState, typeof(ServerState)));
            AddProperty(Strings.VersionProperty, m_serverHistStatus.ProductVersion);
            AddProperty(Strings.VendorInfoProperty, m_serverHistStatus.VendorInfo);

            m_waitDialog.Close();
        }

        private void RefreshStatus()
        {
            // The using disposes the wait dialog after ShowDialog returns. It is kept in a field
            // so OnWorkerCompleted can close it.
            using (m_waitDialog = new WaitAsyncOperationDialog())
            {
                m_waitDialog.IsCancelButtonVisible = false;
                m_waitDialog.WaitDescription = Strings.WaitGetOPCAEServersState;
                // The worker must start before ShowDialog, which blocks. The completion event
                // reaches this thread through the wait dialog's message loop.
                m_getServerStateBackgroundWorker.RunWorkerAsync();
                m_waitDialog.ShowDialog();
            }
        }

        private void AddProperty(string name, string value)
        {
            // The name goes in the first column and the value in the second, as the single
            // subitem.
            ListViewItem item = new ListViewItem(name);
            item.SubItems.Add(value);
            m_listView.Items.Add(item);
        }

        private void CopyToClipboard()
        {
            StringBuilder buffer = new StringBuilder();

            // Each row becomes one line, so a row ("Computer", "HOST1") yields "Computer : HOST1".
            foreach (ListViewItem item in m_listView.Items)
            {
                buffer.Append(item.Text);
                buffer.Append(" : ");
                // SubItems[1] exists for every row because each row is built by AddProperty, which
                // adds exactly one subitem.
                buffer.AppendLine(item.SubItems[1].Text);
            }

            // add the last error.
            if (m_lastError != null)
            {
                // A blank line separates the property rows from the exception text.
                buffer.AppendLine();
                buffer.AppendLine(m_lastError.ToString());
            }

            // Setting the clipboard can fail, for instance when another process holds it open, so
            // the failure is logged instead of being raised.
            try
            {
                Clipboard.SetText(buffer.ToString());
            }
            catch (Exception e)
            {
                Log.TraceWarning(OPCAEClientLog.Trace, e, null);
            }
        }

        #region Designer generated code

        //===================================================================================
        // Dispose

        /// <summary>
        /// Disposes of the resources used by the object.
        /// </summary>
        /// <param name="disposing">Set to true to release all resources including memory.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the toolbar image list, so disposing it releases the images.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region InitializeComponent

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPCAEServerStatusDialog));
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_groupBox = new System.Windows.Forms.GroupBox();
			this.m_stateLabel = new System.Windows.Forms.Label();
			this.m_statePictureBox = new System.Windows.Forms.PictureBox();
			this.m_listView = new System.Windows.Forms.ListView();
			this.m_nameColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_valueColumnHeader = new System.Windows.Forms.ColumnHeader();
			this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
			this.m_refreshToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_getServerStateBackgroundWorker = new System.ComponentModel.BackgroundWorker();
			this.m_groupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_statePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// m_OKButton
			// 
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_groupBox
			// 
			resources.ApplyResources(this.m_groupBox, "m_groupBox");
			this.m_groupBox.Controls.Add(this.m_stateLabel);
			this.m_groupBox.Controls.Add(this.m_statePictureBox);
			this.m_groupBox.Controls.Add(this.m_listView);
			this.m_groupBox.Name = "m_groupBox";
			this.m_groupBox.TabStop = false;
			// 
			// m_stateLabel
			// 
			resources.ApplyResources(this.m_stateLabel, "m_stateLabel");
			this.m_stateLabel.Name = "m_stateLabel";
			// 
			// m_statePictureBox
			// 
			resources.ApplyResources(this.m_statePictureBox, "m_statePictureBox");
			this.m_statePictureBox.Name = "m_statePictureBox";
			this.m_statePictureBox.TabStop = false;
			// 
			// m_listView
			// 
			resources.ApplyResources(this.m_listView, "m_listView");
			this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_nameColumnHeader,
            this.m_valueColumnHeader});
			this.m_listView.FullRowSelect = true;
			this.m_listView.GridLines = true;
			this.m_listView.MultiSelect = false;
			this.m_listView.Name = "m_listView";
			this.m_listView.UseCompatibleStateImageBehavior = false;
			this.m_listView.View = System.Windows.Forms.View.Details;
			// 
			// m_nameColumnHeader
			// 
			resources.ApplyResources(this.m_nameColumnHeader, "m_nameColumnHeader");
			// 
			// m_valueColumnHeader
			// 
			resources.ApplyResources(this.m_valueColumnHeader, "m_valueColumnHeader");
			// 
			// m_commandsToolBar
			// 
			resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
			this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_refreshToolBarButton,
            this.m_copyToolBarButton});
			this.m_commandsToolBar.Divider = false;
			this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
			this.m_commandsToolBar.Name = "m_commandsToolBar";
			this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBar);
			// 
			// m_refreshToolBarButton
			// 
			resources.ApplyResources(this.m_refreshToolBarButton, "m_refreshToolBarButton");
			this.m_refreshToolBarButton.Name = "m_refreshToolBarButton";
			// 
			// m_copyToolBarButton
			// 
			resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
			this.m_copyToolBarButton.Name = "m_copyToolBarButton";
			// 
			// m_toolbarImageList
			// 
			this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
			this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolbarImageList.Images.SetKeyName(0, "Copy.ico");
            this.m_toolbarImageList.Images.SetKeyName(1, "Refresh.ico");
			// 
			// m_getServerStateBackgroundWorker
			// 
			this.m_getServerStateBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnWorkerDoWork);
			this.m_getServerStateBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnWorkerCompleted);
			// 
			// OPCAEServerStatusDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_commandsToolBar);
			this.Controls.Add(this.m_groupBox);
			this.Controls.Add(this.m_OKButton);
			this.MinimizeBox = false;
			this.Name = "OPCAEServerStatusDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.OnLoad);
			this.m_groupBox.ResumeLayout(false);
			this.m_groupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_statePictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion
        #endregion

        #region Private Fields

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.GroupBox m_groupBox;
        private System.Windows.Forms.ToolBar m_commandsToolBar;
        private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
        private System.Windows.Forms.ImageList m_toolbarImageList;
        /// <summary>
        /// Runs the status query off the UI thread. Its DoWork and RunWorkerCompleted handlers are
        /// wired in InitializeComponent.
        /// </summary>
        private System.ComponentModel.BackgroundWorker m_getServerStateBackgroundWorker;
        private System.Windows.Forms.Label m_stateLabel;
        private System.Windows.Forms.PictureBox m_statePictureBox;
        private System.Windows.Forms.ListView m_listView;
        private System.Windows.Forms.ColumnHeader m_nameColumnHeader;
        private System.Windows.Forms.ColumnHeader m_valueColumnHeader;
		private System.Windows.Forms.ToolBarButton m_refreshToolBarButton;
        #endregion
    }
}
