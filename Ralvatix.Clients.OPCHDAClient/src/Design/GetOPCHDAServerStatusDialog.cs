/*
 * Queries an OPC HDA server's status on a background thread and shows the result as name/value
 * rows in a modal dialog. The dialog gets the status through an IGetOPCHDAServerStatusCallback. By
 * default that is GetOPCHDAServerStatusCallback, which opens an OPCHDAServer, calls QueryStatus
 * and packs the out values into an OPCHDAHistorianStatus. Load and the Refresh toolbar button both
 * call RefreshStatus, which starts the worker and blocks in a wait dialog. The completion handler
 * rebuilds the rows, sets the state icon and label, and closes that wait dialog. The worker's
 * result and error are kept in fields, and Copy reads them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
	/// <summary>
	/// Defines common interface for classes responsible for OPC HDA server status request.
	/// </summary>
	public interface IGetOPCHDAServerStatusCallback
	{
		/// <summary>
		/// Gets the OPC HDA server status.
		/// </summary>
		/// <param name="serverId">The OPC HDA server id.</param>
		/// <param name="computerName">The name of computer which has OPC HDA server.</param>
		/// <returns>The OPC HDA server status object.</returns>
		OPCHDAHistorianStatus GetServerStatus(Guid serverId, string computerName);
	}

	/// <summary>
	/// Implements OPC HDA server status request.
	/// </summary>
	public class GetOPCHDAServerStatusCallback : IGetOPCHDAServerStatusCallback
	{
		#region IGetOPCHDAServerStatusCallback Members

		/// <summary>
		/// Gets the OPC HDA server status.
		/// </summary>
		/// <param name="serverId">The OPC HDA server id.</param>
		/// <param name="computerName">The name of computer which has OPC HDA server.</param>
		/// <returns>The OPC HDA server status object.</returns>
		public OPCHDAHistorianStatus GetServerStatus(Guid serverId, string computerName)
		{
			OPCHDAHistorianStatus serverStatus = null;
			// The using block disposes the server even when QueryStatus throws, and the exception
			// then reaches the caller; in the dialog it arrives as the worker's e.Error.
			using (OPCHDAServer server = new OPCHDAServer(serverId, computerName))
			{
				OPCHDAServerStatus status;
				DateTime currentTime;
				DateTime startTime;
				int majorVersion;
				int minorVersion;
				int buildNumber;
				long maxReturnValues;
				string statusString;
				string vendorInfo;
				server.QueryStatus(
					out status,
					out currentTime,
					out startTime,
					out majorVersion,
					out minorVersion,
					out buildNumber,
					out maxReturnValues,
					out statusString,
					out vendorInfo);
				// These narrowing casts wrap in an unchecked context instead of throwing; for
				// example, a build number of 70000 becomes 70000 - 65536 = 4464.
				serverStatus = new OPCHDAHistorianStatus(
					status,
					currentTime,
					startTime,
					(short)majorVersion,
					(short)minorVersion,
					(short)buildNumber,
					(int)maxReturnValues,
					statusString,
					vendorInfo);
			}
			return serverStatus;
		}

		#endregion
	}

	/// <summary>
	/// Dialog which shows the status of an OPC HDA server.
	/// </summary>
	public class GetOPCHDAServerStatusDialog : Form
	{
		private readonly IGetOPCHDAServerStatusCallback m_callback;
		private OPCServerInfo m_serverInfo;
		private readonly string m_computerName;
		/// <summary>
		/// Written on the worker thread in DoWork and read on the UI thread in the completion
		/// handler; if the query throws, it keeps the earlier value, but the handler checks e.Error
		/// first.
		/// </summary>
		private OPCHDAHistorianStatus m_serverHistStatus;
		/// <summary>
		/// Created by RefreshStatus; the completion handler must close it so that ShowDialog
		/// returns.
		/// </summary>
		private WaitAsyncOperationDialog m_waitDialog;
		/// <summary>
		/// The error from the last refresh, or null after a success; CopyToClipboard appends it to
		/// the copied text.
		/// </summary>
		private Exception m_lastError;

		#region Controls

		private System.ComponentModel.IContainer components;
		private Button m_OKButton;
		private GroupBox m_groupBox;
		private ToolBar m_commandsToolBar;
		private ToolBarButton m_copyToolBarButton;
		private ImageList m_toolbarImageList;
		private BackgroundWorker m_getServerStateBackgroundWorker;
		private Label m_stateLabel;
		private PictureBox m_statePictureBox;
		private ListView m_listView;
		private ColumnHeader m_nameColumnHeader;
		private ColumnHeader m_valueColumnHeader;
		private ToolBarButton m_refreshToolBarButton;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="GetOPCHDAServerStatusDialog" /> class.
		/// </summary>
		/// <param name="serverInfo">The OPC server information structure.</param>
		/// <param name="computerName">The name of the computer on which OPC server runs. If set to null then local OPC server is retrieved.</param>
		public GetOPCHDAServerStatusDialog(OPCServerInfo serverInfo, string computerName)
			: this(new GetOPCHDAServerStatusCallback(), serverInfo, computerName)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GetOPCHDAServerStatusDialog" /> class.
		/// </summary>
		/// <param name="callback">The object used to get OPC HDA server status.</param>
		/// <param name="serverInfo">The OPC server information structure.</param>
		/// <param name="computerName">The name of the computer on which OPC server runs. If set to null then local OPC server is retrieved.</param>
		public GetOPCHDAServerStatusDialog(IGetOPCHDAServerStatusCallback callback, OPCServerInfo serverInfo, string computerName)
		{
			m_callback = callback;
			m_serverInfo = serverInfo;
			m_computerName = computerName;

			// Must run before AddProperty, because m_listView is created here.
			InitializeComponent();

			// The "B" format writes the GUID with hyphens inside braces. These rows show until the
			// first refresh completes, which clears and re-adds them.
			AddProperty(Strings.IdProperty, m_serverInfo.Id.ToString("B"));
			AddProperty(Strings.NameProperty, m_serverInfo.Name);
			AddProperty(Strings.ComputerProperty, computerName);
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// Runs before the form is shown, so the first query finishes (or fails) before the
			// dialog appears.
			RefreshStatus();
		}

		private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == m_refreshToolBarButton)
			{
				RefreshStatus();
			}
			else if (e.Button == m_copyToolBarButton)
			{
				CopyToClipboard();
			}
		}

		private void OnGetServerStateBackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			Ralvatix.Tools.HostFramework.HostConfiguration.Instance.ApplyLanguageToThread();
			// Any exception from the callback is caught by the BackgroundWorker and passed to the
			// completion handler as e.Error.
			m_serverHistStatus = m_callback.GetServerStatus(m_serverInfo.Id, m_computerName);
		}

		private void OnGetServerStateBackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Clearing first keeps repeated refreshes from duplicating rows.
			m_listView.Items.Clear();

			// Add server infos
			AddProperty(Strings.IdProperty, m_serverInfo.Id.ToString("B"));
			AddProperty(Strings.NameProperty, m_serverInfo.Name);
			AddProperty(Strings.ComputerProperty, m_computerName);

			m_lastError = e.Error;

			// A null status with no exception also counts as failure, but only an actual exception
			// is logged.
			if (e.Error != null || m_serverHistStatus == null)
			{
				m_statePictureBox.Image = LR.GetIcon("critical.ico").ToBitmap();
				m_stateLabel.Text = Strings.StatusFailed;
				if (e.Error != null)
				{
					Log.TraceWarning(
						OPCHDAClientLog.Trace,
						new OPCClient.OPCException(Strings.ErrorWhenGetServerInfo, e.Error),
						null);
				}
				// Closing the wait dialog ends its ShowDialog in RefreshStatus, which then
				// disposes it.
				m_waitDialog.Close();
				return;
			}

			m_statePictureBox.Image = LR.GetIcon("Ok_small.ico").ToBitmap();
			m_stateLabel.Text = Strings.StatusOK;

			// Add state string
			string status = Strings.Failed;
			switch (m_serverHistStatus.Status)
			{
				case OPCHDAServerStatus.Down:
					status = Strings.HistStatusDown;
					break;

				case OPCHDAServerStatus.Inderterminate:
					status = Strings.HistStatusInderterminate;
					break;

				case OPCHDAServerStatus.Up:
					status = Strings.HistStatusUp;
					break;
			}
			// ToLocalTime treats a DateTime of Unspecified kind as UTC when converting.
			AddProperty(Strings.StartTimeProperty, m_serverHistStatus.StartTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
			AddProperty(Strings.CurrentTimeProperty, m_serverHistStatus.CurrentTime.ToLocalTime().ToString(CultureInfo.CurrentUICulture));
			AddProperty(Strings.ServerStateProperty, status);
			// For example, versions 2, 1 and 305 give "2.1.305".
			AddProperty(
				Strings.VersionProperty, 
				String.Format(CultureInfo.CurrentUICulture, "{0}.{1}.{2}", m_serverHistStatus.MajorVersion, m_serverHistStatus.MinorVersion, m_serverHistStatus.BuildNumber));
			AddProperty(Strings.VendorInfoProperty, m_serverHistStatus.VendorInfo);

			m_waitDialog.Close();
		}

		private void RefreshStatus()
		{
			using (m_waitDialog = new WaitAsyncOperationDialog())
			{
				m_waitDialog.IsCancelButtonVisible = false;
				m_waitDialog.WaitDescription = Strings.WaitGetOPCHDAServersState;
				// The worker starts before ShowDialog, so its completion is handled by the modal
				// dialog's message loop on the UI thread, and that handler closes the dialog.
				m_getServerStateBackgroundWorker.RunWorkerAsync();
				m_waitDialog.ShowDialog();
			}
		}

		private void AddProperty(string name, string value)
		{
			ListViewItem lvItem = new ListViewItem(name);
			lvItem.SubItems.Add(value);
			m_listView.Items.Add(lvItem);
		}

		private void CopyToClipboard()
		{
			StringBuilder text = new StringBuilder();
			foreach (ListViewItem item in m_listView.Items)
			{
				text.Append(item.Text);
				text.Append(" : ");
				// Index 1 exists for every row because AddProperty always adds exactly one
				// subitem.
				text.AppendLine(item.SubItems[1].Text);
			}
			if (m_lastError != null)
			{
				text.AppendLine();
				text.AppendLine(m_lastError.ToString());
			}
			try
			{
				// Clipboard failures, such as the clipboard being held by another process, are
				// logged as warnings and not shown to the user.
				Clipboard.SetText(text.ToString());
			}
			catch (Exception ex)
			{
				Log.TraceWarning(OPCHDAClientLog.Trace, ex, null);
			}
		}

		#region Component Designer generated code

		/// <summary>Dispose of resources.</summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the toolbar image list, which is created with it as container.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>Required method for Designer support.</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GetOPCHDAServerStatusDialog));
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
			// GetOPCHDAServerStatusDialog
			// 
			this.AcceptButton = this.m_OKButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_commandsToolBar);
			this.Controls.Add(this.m_groupBox);
			this.Controls.Add(this.m_OKButton);
			this.MinimizeBox = false;
			this.Name = "GetOPCHDAServerStatusDialog";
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
	}
}
