/*
 * Shows a list of remote errors, newest first, with toolbar commands to copy them all, open
 * details for the selected one, or send them all to technical support. Each row stores its
 * Exception in Tag, and the copy, details and send actions read it back from there. ErrorMessage
 * pairs an exception with the local time its wrapper was created.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel;

namespace Ralvatix.SCADA.RuntimeClient
{
	internal class RemoteErrorDetailsForm : Form
	{
        private ErrorMessage[] m_messages;

        /// <summary>
        /// Each message is inserted at index 0, which reverses the array order so the last message
        /// is at the top. Once the list grows past 500 rows the bottom row is dropped, keeping at
        /// most 500. For example, 502 messages leave messages[501] down to messages[2] shown.
        /// </summary>
        public RemoteErrorDetailsForm(ErrorMessage[] messages)
        {            
            m_messages = messages;

            InitializeComponent();

            foreach(ErrorMessage message in m_messages)
            {
                // The first column holds the short date and time and the second the exception
                // message; image index 0 is the critical icon in the shared image list.
                ListViewItem item = new ListViewItem( 
                    new String[] {message.DateTime.ToShortDateString() + " " + message.DateTime.ToShortTimeString(),message.Error.Message},0);
                item.Tag = message.Error;

                m_errorsListView.Items.Insert(0,item);

                if (m_errorsListView.Items.Count > 500)
                {
                    m_errorsListView.Items.RemoveAt(m_errorsListView.Items.Count-1);
                }
            }
        }

        /// <summary>
        /// Buttons are matched by reference; a click on any other button does nothing.
        /// </summary>
        private void OnCommandsToolBar(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == m_copyToolBarButton)
            {
                CopyToClipboard();
                
                return;
            }
            if (e.Button == m_infoToolBarButton)
            {
                ShowErrorInformation();

                return;
            }
            if (e.Button == m_sendToolBarButton)
            {
                SendErrorsInformation();

                return;
            }            
        }

        private void OnErrorsListViewDoubleClick(Object sender, EventArgs e)
        {
            ShowErrorInformation();
        }

        private void OnErrorRaised(object sender, RemoteErrorEventArgs e)
        {
            // ignore this event
        }

        /// <summary>
        /// Each row becomes its first-column text, a space, the full string form of the Tag
        /// exception, and a blank line. A clipboard failure is logged as a warning instead of being
        /// thrown.
        /// </summary>
        private void CopyToClipboard()
        {
            StringBuilder builder = new StringBuilder();
            
            foreach (ListViewItem item in m_errorsListView.Items)
            {
                builder.Append(item.Text);
                builder.Append(" ");
                builder.AppendLine(item.Tag.ToString());
                builder.AppendLine();
            }

            try
            {
                Clipboard.SetText(builder.ToString());
            }
            catch (Exception exception)
            {           
                Log.TraceWarning(ObjectModelLog.Trace, exception, this);
            }
        }       

        /// <summary>
        /// MultiSelect is off, so at most one row is selected; without a selection nothing happens.
        /// </summary>
        private void ShowErrorInformation()
        {
            if (m_errorsListView.SelectedItems.Count > 0)
            {
                using (ExceptionDetailsDialog dialog = new ExceptionDetailsDialog(
                    (Exception)m_errorsListView.SelectedItems[0].Tag, false))
                {
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Exceptions are gathered in list order, so the newest is sent first.
        /// </summary>
        private void SendErrorsInformation()
        {
            Exception[] exceptions = new Exception[m_errorsListView.Items.Count];

            for (Int32 index = 0; index < exceptions.Length; index++)
            {
                exceptions[index] = (Exception)m_errorsListView.Items[index].Tag;
            }

            TechnicalSupportUtilities.SendExceptions(exceptions, false);
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                RemoteErrorPublisher.ErrorRaised -= OnErrorRaised;
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteErrorDetailsForm));
            this.m_errorsListView = new System.Windows.Forms.ListView();
            this.m_dateTimeColumn = new System.Windows.Forms.ColumnHeader();
            this.m_messageColumn = new System.Windows.Forms.ColumnHeader();
            this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_infoToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_waitFoCloseTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // m_errorsListView
            // 
            this.m_errorsListView.AccessibleDescription = null;
            this.m_errorsListView.AccessibleName = null;
            resources.ApplyResources(this.m_errorsListView, "m_errorsListView");
            this.m_errorsListView.BackgroundImage = null;
            this.m_errorsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_dateTimeColumn,
            this.m_messageColumn});
            this.m_errorsListView.Font = null;
            this.m_errorsListView.FullRowSelect = true;
            this.m_errorsListView.GridLines = true;
            this.m_errorsListView.MultiSelect = false;
            this.m_errorsListView.Name = "m_errorsListView";
            this.m_errorsListView.SmallImageList = this.m_toolbarImageList;
            this.m_errorsListView.UseCompatibleStateImageBehavior = false;
            this.m_errorsListView.View = System.Windows.Forms.View.Details;
            this.m_errorsListView.DoubleClick += new System.EventHandler(this.OnErrorsListViewDoubleClick);
            // 
            // m_dateTimeColumn
            // 
            resources.ApplyResources(this.m_dateTimeColumn, "m_dateTimeColumn");
            // 
            // m_messageColumn
            // 
            resources.ApplyResources(this.m_messageColumn, "m_messageColumn");
            // 
            // m_toolbarImageList
            // 
            this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
            this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolbarImageList.Images.SetKeyName(0, "critical.ico");
            this.m_toolbarImageList.Images.SetKeyName(1, "Copy.ico");
            this.m_toolbarImageList.Images.SetKeyName(2, "Properties.ico");
            this.m_toolbarImageList.Images.SetKeyName(3, "Mail.ico");
            // 
            // m_commandsToolBar
            // 
            this.m_commandsToolBar.AccessibleDescription = null;
            this.m_commandsToolBar.AccessibleName = null;
            resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
            this.m_commandsToolBar.BackgroundImage = null;
            this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_copyToolBarButton,
            this.m_infoToolBarButton,
            this.m_sendToolBarButton});
            this.m_commandsToolBar.Divider = false;
            this.m_commandsToolBar.Font = null;
            this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
            this.m_commandsToolBar.Name = "m_commandsToolBar";
            this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBar);
            // 
            // m_copyToolBarButton
            // 
            resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
            // 
            // m_infoToolBarButton
            // 
            resources.ApplyResources(this.m_infoToolBarButton, "m_infoToolBarButton");
            // 
            // m_sendToolBarButton
            // 
            resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
            // 
            // m_waitFoCloseTimer
            // 
            this.m_waitFoCloseTimer.Interval = 5000;
            // 
            // RemoteErrorDetailsForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_commandsToolBar);
            this.Controls.Add(this.m_errorsListView);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "RemoteErrorDetailsForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView m_errorsListView;
        private System.Windows.Forms.ImageList m_toolbarImageList;
        private System.Windows.Forms.ToolBar m_commandsToolBar;
        private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
        private System.Windows.Forms.ToolBarButton m_infoToolBarButton;
        private System.Windows.Forms.ToolBarButton m_sendToolBarButton;
        private System.Windows.Forms.ColumnHeader m_dateTimeColumn;
        private System.Windows.Forms.ColumnHeader m_messageColumn;
        private System.Windows.Forms.Timer m_waitFoCloseTimer;
    }

    /// <summary>
    /// Timestamps use DateTime.Now, the local time at which this wrapper is constructed.
    /// </summary>
    internal class ErrorMessage
    {
        public DateTime DateTime;
        public Exception Error;

        public ErrorMessage(Exception error)
        {
            DateTime = DateTime.Now;
            Error = error;
        }
    }
}
