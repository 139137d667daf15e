/*
 * Shows an OPC server's identity and live status in a two-column list, querying the server on a
 * background worker while a modal wait dialog blocks the form. The constructor adds identity rows,
 * and both Load and the Refresh toolbar button call RefreshStatus, which starts the worker and
 * then shows the wait dialog. The worker connects by program id when the CLSID is empty, otherwise
 * by CLSID, and stores the queried status in a shared field. The completion handler rebuilds the
 * list, records any error and closes the wait dialog. Copy puts the rows, plus any recorded error,
 * on the clipboard.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient.Resources;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;

namespace Ralvatix.Clients.OPCDAClient.Design
{
	/// <summary>
	/// A dialog displaying the status of an OPC server.
	/// </summary>
	public sealed class GetOPCServerStatusDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Creates a control displaying the status of an OPC server.
		/// </summary>
		public GetOPCServerStatusDialog(OPCServerInfo serverInfo, string computerName)
		{
			m_serverInfo = serverInfo;
			m_computerName = computerName;

			// Must run before AddProperty, because it creates the list view that the rows are
			// added to.
			InitializeComponent();

			// Show basic information
			AddProperty(Strings.IdProperty, m_serverInfo.Id.ToString("B"));
			AddProperty(Strings.NameProperty, m_serverInfo.Name);
			AddProperty(Strings.ComputerProperty, computerName);
		}


		#region Event Handlers

		/// <summary>
		/// Handles the load event.
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			// The identity rows added in the constructor are cleared and re-added once this query
			// completes.
			RefreshStatus();
		}

		/// <summary>
		/// Handles the command toolbar click.
		/// </summary>
		private void OnCommandsToolBar(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons are matched by reference, and a click on any other button does nothing.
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

		/// <summary>
		/// Handles the get server state do work on the background thread.
		/// </summary>
		private void OnGetServerStateBackgroundWorkerDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// apply the host configuration to the current thread.
			HostConfiguration.Instance.ApplyLanguageToThread();

			// An empty Id selects the program-id path; any other Id connects by CLSID, and the
			// program id is then not used.
			if (m_serverInfo.Id.Equals(Guid.Empty))
			{
				// connect to the server using its program id.
				// This is required for 1.0 servers which do not support CATIDs.
				using (OPCServer server = new OPCServer(m_serverInfo.ProgramId, m_computerName))
				{
					// The status goes into a field rather than e.Result, for the completion
					// handler to read. Any exception from connecting or querying reaches that
					// handler as e.Error, and the using block disposes the server before that.
					m_serverState = server.QueryStatus();
					return;
				}
			}
			else
			{
				// connect to the server using its CLSID.
				using (OPCServer server = new OPCServer(m_serverInfo.Id, m_computerName))
				{
					m_serverState = server.QueryStatus();
					return;
				}
			}
		}

		/// <summary>
		/// Handles the  get server state completed event on the main thread.
		/// </summary>
		private void OnGetServerStateBackgroundWorkerRunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// clear old results.
			m_listView.Items.Clear();

			// show basic information
			AddProperty(Strings.IdProperty, m_serverInfo.Id.ToString("B"));
			AddProperty(Strings.NameProperty, m_serverInfo.Name);
			AddProperty(Strings.ComputerProperty, m_computerName);

			// Kept for CopyToClipboard, and a successful refresh resets it to null.
			m_lastError = e.Error;

			// check if an error occured.
			if (e.Error != null)
			{
				m_statePictureBox.Image = LR.GetIcon("critical.ico").ToBitmap();
				m_stateLabel.Text = Strings.StatusFailed;

				// display error to user.
				Log.TraceWarning(OPCClientLog.Trace, new OPCException(Strings.ErrorWhenGetServerInfo, e.Error), this);

				// The wait dialog must be closed on both paths, or the ShowDialog call in
				// RefreshStatus never returns.
				m_waitDialog.Close();
				return;
			}
			
			// show status information
			m_statePictureBox.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
			m_stateLabel.Text = Strings.StatusOK;

			// Default text for any ServerState value not matched by the cases below.
			string state = Strings.Failed;

			switch (m_serverState.ServerState)
			{
				case OPCServerState.NoConfig:  { state = Strings.NoConfig;  break; }
				case OPCServerState.Running:   { state = Strings.Running;   break; }
				case OPCServerState.Suspended: { state = Strings.Suspended; break; }
				case OPCServerState.Test:      { state = Strings.Test;      break; }
			}

			// Times are converted to local time and formatted with the UI culture, so the
			// displayed and copied text depends on machine settings.
			AddProperty(Strings.StartTimeProperty, m_serverState.StartTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
			AddProperty(Strings.CurrentTimeProperty, m_serverState.CurrentTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
			AddProperty(Strings.LastUpdateTimeProperty, m_serverState.LastUpdateTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
			AddProperty(Strings.ServerStateProperty, state);
			// For example, major 2, minor 5 and build 104 are shown as 2.5.104.
			AddProperty(Strings.VersionProperty, String.Format(CultureInfo.CurrentUICulture, "{0}.{1}.{2}", m_serverState.MajorVersion, m_serverState.MinorVersion, m_serverState.BuildNumber));
			AddProperty(Strings.VendorInfoProperty, m_serverState.VendorInfo);

			m_waitDialog.Close();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Attempts to get the status of the server.
		/// </summary>
		private void RefreshStatus()
		{
			// The dialog is kept in a field so the completion handler can close it, and the using
			// block disposes it once ShowDialog returns.
			using (WaitAsyncOperationDialog dlg = m_waitDialog = new WaitAsyncOperationDialog())
			{
				m_waitDialog.IsCancelButtonVisible = false;
				m_waitDialog.WaitDescription = Strings.WaitGetOPCDAServersState;

				// connect to the OPC DA Server.
				m_getServerStateBackgroundWorker.RunWorkerAsync();

				// The worker is started first because this call blocks until the completion
				// handler closes the dialog.
				m_waitDialog.ShowDialog();
			}
		}

		/// <summary>
		/// The value is the row's only sub-item, which is why CopyToClipboard reads it as
		/// SubItems[1].
		/// </summary>
		private void AddProperty(string name, string value)
		{
			ListViewItem item = new ListViewItem(name);
			item.SubItems.Add(value);
			m_listView.Items.Add(item);
		}

		/// <summary>
		/// Copies the properties to the clipboard.
		/// </summary>
		private void CopyToClipboard()
		{
			StringBuilder buffer = new StringBuilder();

			// Each row becomes one line of the form "name : value", in list order.
			foreach (ListViewItem item in m_listView.Items)
			{
				buffer.Append(item.Text);
				buffer.Append(" : ");
				buffer.AppendLine(item.SubItems[1].Text);
			}

			if (m_lastError != null)
			{
				buffer.AppendLine();
				buffer.AppendLine(m_lastError.ToString());
			}

			// Clipboard access can fail, for example when another process holds the clipboard, and
			// the failure is only logged as a warning.
			try
			{
				Clipboard.SetText(buffer.ToString());
			}
			catch (Exception e)
			{
				Log.TraceWarning(OPCClientLog.Trace, e, this);
			}
		}
		#endregion

		/// <summary>
		/// Disposes the object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetOPCServerStatusDialog));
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
			// 
			// m_copyToolBarButton
			// 
			resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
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
			this.m_getServerStateBackgroundWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.OnGetServerStateBackgroundWorkerDoWork);
			this.m_getServerStateBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.OnGetServerStateBackgroundWorkerRunWorkerCompleted);
			// 
			// GetOPCServerStatusDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_commandsToolBar);
			this.Controls.Add(this.m_groupBox);
			this.Controls.Add(this.m_OKButton);
			this.MinimizeBox = false;
			this.Name = "GetOPCServerStatusDialog";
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

		#region Private Members

		private OPCClient.OPCServerInfo m_serverInfo;
		private readonly string m_computerName = null;
		/// <summary>
		/// Written on the worker thread and read by the completion handler only when the run ended
		/// without an error.
		/// </summary>
		private OPCServerStatus m_serverState;
		/// <summary>
		/// Refers to the wait dialog of the current RefreshStatus call.
		/// </summary>
		private WaitAsyncOperationDialog m_waitDialog = null;
		private Exception m_lastError = null;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.GroupBox m_groupBox;
		private System.Windows.Forms.ToolBar m_commandsToolBar;
		private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
		private System.Windows.Forms.ImageList m_toolbarImageList;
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
