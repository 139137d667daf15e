/*
 * Shows a list of exceptions as a one-column, virtual-mode list of their messages, each row with
 * the same icon. The constructor keeps the list and sets the row count, and the list view then
 * asks OnRetrieveVirtualItem for each row it draws. The toolbar offers two commands: copy every
 * message to the clipboard, or write them to an XML file that is passed to
 * TechnicalSupportUtilities.Send. Both commands read the list when clicked, and they log failures
 * as warnings instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	public class AddPenErrorsDialog : Form
	{
		/// <summary>
		/// The caller's list itself is kept, so the copy and send commands see later changes to it,
		/// but the row count does not.
		/// </summary>
		private readonly IList<Exception> m_errors;
		private System.ComponentModel.IContainer components;
		private Button m_OKButton;
		private Label m_bottomLabel;
		private Label m_warningLabel;
		private ListView m_listView;
		private ColumnHeader m_errorDescriptionColumn;
		private ToolBar m_commandsToolBar;
		private ToolBarButton m_copyToolBarButton;
		private ToolBarButton m_sendToolBarButton;
		private ImageList m_listViewImageList;
		private ImageList m_toolbarImageList;
		
		public AddPenErrorsDialog(IList<Exception> errors)
		{
			Constraints.CheckNotNull(errors, "errors");
			
			m_errors = errors;
			InitializeComponent();
			// The list view exists only after InitializeComponent, and in virtual mode its rows
			// come from OnRetrieveVirtualItem, so the row count is fixed here at construction.
			m_listView.VirtualListSize = errors.Count;
		}

		private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			// The index is checked against the current count, since the row count was taken at
			// construction.
			if (e.ItemIndex < m_errors.Count)
			{
				// Image index 0 is the only icon in m_listViewImageList.
				e.Item = new ListViewItem(new string[] { m_errors[e.ItemIndex].Message }, 0);
			}
		}

		/// <summary>
		/// Buttons are matched by reference, and clicks on any other button are ignored.
		/// </summary>
		private void OnCommandsToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == m_copyToolBarButton)
			{
				CopyToClipboard();
			}
			else if (e.Button == m_sendToolBarButton)
			{
				SendInformation();
			}
		}

		private void CopyToClipboard()
		{
			try
			{
				var builder = new System.Text.StringBuilder();

				foreach (var error in m_errors)
				{
					builder.AppendLine(error.Message);
				}

				// With no errors the text is empty, which Clipboard.SetText rejects with an
				// exception that is only logged.
				Clipboard.SetText(builder.ToString());
			}
			catch (Exception ex)
			{
				Log.TraceWarning(HistoricalServiceInterfaces.HistoricalServiceLog.Trace, ex, this);
			}
		}

		private void SendInformation()
		{
			try
			{
				// Each send overwrites the same file.
				var filePath = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "AddPenErrors.xml");

				// The output is an AddPenErrors root holding one Error element per exception, each
				// with a Message child. With no errors the root is left empty.
				using (var writer = new XmlTextWriter(filePath, System.Text.Encoding.UTF8))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("AddPenErrors");

					foreach (var error in m_errors)
					{
						writer.WriteStartElement("Error");
						writer.WriteElementString("Message", error.Message);
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.WriteEndDocument();

				}

				// Sent only after the writer is disposed, so the file is complete and closed.
				TechnicalSupportUtilities.Send(filePath);
			}
			catch (Exception ex)
			{
				Log.TraceWarning(HistoricalServiceInterfaces.HistoricalServiceLog.Trace, ex);
			}
		}

		/// <summary>
		/// Only the two image lists are owned by components, while the base Form disposes the child
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Text, sizes and positions are filled in from the resource file by ApplyResources, so
		/// they are changed there.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPenErrorsDialog));
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_warningLabel = new System.Windows.Forms.Label();
			this.m_listView = new System.Windows.Forms.ListView();
			this.m_errorDescriptionColumn = new System.Windows.Forms.ColumnHeader();
			this.m_listViewImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
			this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_OKButton
			// 
			this.m_OKButton.AccessibleDescription = null;
			this.m_OKButton.AccessibleName = null;
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.BackgroundImage = null;
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Font = null;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_bottomLabel
			// 
			this.m_bottomLabel.AccessibleDescription = null;
			this.m_bottomLabel.AccessibleName = null;
			resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
			this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_bottomLabel.Font = null;
			this.m_bottomLabel.Name = "m_bottomLabel";
			// 
			// m_warningLabel
			// 
			this.m_warningLabel.AccessibleDescription = null;
			this.m_warningLabel.AccessibleName = null;
			resources.ApplyResources(this.m_warningLabel, "m_warningLabel");
			this.m_warningLabel.Font = null;
			this.m_warningLabel.Name = "m_warningLabel";
			// 
			// m_listView
			// 
			this.m_listView.AccessibleDescription = null;
			this.m_listView.AccessibleName = null;
			resources.ApplyResources(this.m_listView, "m_listView");
			this.m_listView.BackgroundImage = null;
			this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_errorDescriptionColumn});
			this.m_listView.Font = null;
			this.m_listView.GridLines = true;
			this.m_listView.Name = "m_listView";
			this.m_listView.SmallImageList = this.m_listViewImageList;
			this.m_listView.UseCompatibleStateImageBehavior = false;
			this.m_listView.View = System.Windows.Forms.View.Details;
			this.m_listView.VirtualMode = true;
			this.m_listView.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnRetrieveVirtualItem);
			// 
			// m_errorDescriptionColumn
			// 
			resources.ApplyResources(this.m_errorDescriptionColumn, "m_errorDescriptionColumn");
			// 
			// m_listViewImageList
			// 
			this.m_listViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_listViewImageList.ImageStream")));
			this.m_listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_listViewImageList.Images.SetKeyName(0, "critical.ico");
			// 
			// m_commandsToolBar
			// 
			this.m_commandsToolBar.AccessibleDescription = null;
			this.m_commandsToolBar.AccessibleName = null;
			resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
			this.m_commandsToolBar.BackgroundImage = null;
			this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_copyToolBarButton,
            this.m_sendToolBarButton});
			this.m_commandsToolBar.Divider = false;
			this.m_commandsToolBar.Font = null;
			this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
			this.m_commandsToolBar.Name = "m_commandsToolBar";
			this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBarButtonClick);
			// 
			// m_copyToolBarButton
			// 
			resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
			this.m_copyToolBarButton.Name = "m_copyToolBarButton";
			// 
			// m_sendToolBarButton
			// 
			resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
			this.m_sendToolBarButton.Name = "m_sendToolBarButton";
			// 
			// m_toolbarImageList
			// 
			this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
			this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_toolbarImageList.Images.SetKeyName(0, "Copy.ico");
			this.m_toolbarImageList.Images.SetKeyName(1, "Mail.ico");
			// 
			// AddPenErrorsDialog
			// 
			this.AcceptButton = this.m_OKButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.m_commandsToolBar);
			this.Controls.Add(this.m_listView);
			this.Controls.Add(this.m_warningLabel);
			this.Controls.Add(this.m_bottomLabel);
			this.Controls.Add(this.m_OKButton);
			this.Font = null;
			this.MinimizeBox = false;
			this.Name = "AddPenErrorsDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
