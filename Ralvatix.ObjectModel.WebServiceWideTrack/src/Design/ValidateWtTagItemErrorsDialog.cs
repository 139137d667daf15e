using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Ralvatix.ObjectModel.WebServiceWideTrack.Design
{
	/// <summary>
	/// The dialog for displaying errors that occurred during validation
	/// </summary>
	public sealed class ValidateWtTagItemErrorsDialog : Form
	{
		/// <summary>
		/// The Wt tag item verification result array
		/// </summary>
		private readonly WtTagItemVerificationResult[] m_Errors;
		/// <summary>
		/// Win32 error provider
		/// </summary>
		private readonly IWebSvcWin32ErrorProvider m_ErrorProvider;
		/// <summary>
		/// The path separator
		/// </summary>
		private const string PathSeparator = @"\";

		#region Windows Form Designer generated code
		
		private System.ComponentModel.IContainer components;
		private Label m_TopLabel;
		private ListView m_ListViewErrors;
		private Label m_BottomLine;
		private Button m_CancelButton;
		private Button m_OKButton;
		private ColumnHeader m_NameColumn;
		private ColumnHeader m_ErrorCodeColumn;
		private ColumnHeader m_ErrorDescriptionColumn;
		private ColumnHeader m_SourceColumn;
		private ColumnHeader m_FullPathColumn;
		private Label m_BottomLabel;
		private ToolStrip m_ToolStrip;
		private ToolStripButton m_CopyToolStripButton;
		private ToolStripButton m_SendToolStripButton;
		private ImageList m_ToolStripImageList;
		private ImageList m_ListViewImageList;
		#endregion

		/// <summary>
		/// Initialize an instance of the ValidateWtTagItemErrorsDialog<br />
		/// with the specified Wt tag item verification result array and Win32 error provider
		/// </summary>
		/// <param name="errors">The array of validation errors</param>
		/// <param name="provider">The Win32 error provider</param>
		public ValidateWtTagItemErrorsDialog(WtTagItemVerificationResult[] errors, IWebSvcWin32ErrorProvider provider)
		{
			// Both arguments are required; a null array or provider throws here, before any
			// control is created.
			Constraints.CheckNotNull(errors, "errors");
			Constraints.CheckNotNull(provider, "provider");

			m_Errors = errors;
			m_ErrorProvider = provider;
			InitializeComponent();

			Icon = LR.GetIcon("ErrorsList.ico");
			m_ToolStrip.ImageList = m_ToolStripImageList;
			// Places the tool strip on the left edge of the list, on the same row as the OK
			// button.
			m_ToolStrip.Location = new Point(m_ListViewErrors.Location.X, m_OKButton.Location.Y);
			// Indexes follow the key order in m_ToolStripImageList: 0 is the copy icon, 1 the mail
			// icon.
			m_CopyToolStripButton.ImageIndex = 0;
			m_SendToolStripButton.ImageIndex = 1;

			m_ListViewErrors.View = View.Details;
			m_ListViewErrors.LabelEdit = false;
			m_ListViewErrors.MultiSelect = false;
			m_ListViewErrors.Sorting = SortOrder.None;
			m_ListViewErrors.FullRowSelect = true;
			m_ListViewErrors.CheckBoxes = false;
			// Row icons are chosen by severity; the list holds four images, indexes 0 to 3.
			m_ListViewErrors.SmallImageList = m_ListViewImageList;
		}

		/// <summary>
		/// Releases the unmanaged resources used and optionally releases the managed resources
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Drops list items and image list references before the components container
				// disposes the image lists. A virtual list holds no items of its own; Mono refuses
				// Clear on it.
				if (!m_ListViewErrors.VirtualMode)
					m_ListViewErrors.Items.Clear();
				m_ListViewErrors.SmallImageList = null;
				m_ToolStrip.ImageList = null;
				Icon = null;

				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Get or set a value that indicates whether to display confirmation cancel button
		/// </summary>
		public bool CancelButtonVisible
		{
			get { return m_CancelButton.Visible; }
			set
			{
				// With Cancel shown, OK moves left by its own width plus 6 pixels to sit beside
				// Cancel; hidden, OK takes Cancel's place.
				var offSet = value ? m_OKButton.Size.Width + 6 : 0;
				m_OKButton.Location = new Point(m_CancelButton.Location.X - offSet, m_OKButton.Location.Y);
				m_CancelButton.Visible = value;
			}
		}
		/// <summary>
		/// Get or set the caption
		/// </summary>
		public string Caption
		{
			get { return Text; }
			set { Text = value; }
		}
		/// <summary>
		/// Get or set the top line text
		/// </summary>
		public string TopLabelText
		{
			get { return m_TopLabel.Text; }
			set { m_TopLabel.Text = value; }
		}
		/// <summary>
		/// Get or set the bottom line text
		/// </summary>
		public string BottomLabelText
		{
			get { return m_BottomLabel.Text; }
			set { m_BottomLabel.Text = value; }
		}
		/// <summary>
		/// Get or set the confirmation button text (OK by default)
		/// </summary>
		public string OkButtonText
		{
			get { return m_OKButton.Text; }
			set { m_OKButton.Text = value; }
		}
		/// <summary>
		/// Get or set the cancelation button text (CANCEL by default)
		/// </summary>
		public string CancelButtonText
		{
			get { return m_CancelButton.Text; }
			set { m_CancelButton.Text = value; }
		}

		/// <summary>
		/// Retrieves virtual item on a list-view mode of the ListView control
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event information</param>
		private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			// Guards against a request past the end of the array, for example if VirtualListSize
			// is larger than m_Errors.
			if (e.ItemIndex >= m_Errors.Length)
			{
				return;
			}

			var error = m_Errors[e.ItemIndex];
			// Cell order must match the column order: name, code, description, source, path.
			e.Item = new ListViewItem(new string[] {
				error.Item.TagName,
				"0x" + error.ErrorCode.ToString("X", CultureInfo.CurrentUICulture),
				m_ErrorProvider[error.ErrorCode],
				m_ErrorProvider.GetFacilityName(error.ErrorCode),
				error.Item.GetPathBySeparator(PathSeparator) }, (int)m_ErrorProvider.GetSeverity(error.ErrorCode));
		}

		/// <summary>
		/// Execute when a tool-strip button is clicked
		/// </summary>
		/// <param name="sender">Event sender</param>
		/// <param name="e">Event information</param>
		private void OnToolStripItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (e.ClickedItem == m_CopyToolStripButton)
			{
				CopyToClipboard();
			}
			else if (e.ClickedItem == m_SendToolStripButton)
			{
				SendInformation();
			}
		}

		/// <summary>
		/// Raises the OnLoad event
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Setting VirtualListSize here starts the RetrieveVirtualItem calls; with an empty
			// array the list shows no rows.
			m_ListViewErrors.VirtualListSize = m_Errors.Length;
		}

		/// <summary>
		/// Copy the content of list to clipboard in format:<br />
		/// - Severity<br />
		/// - Tag name<br />
		/// - Error code in hexadecimal format<br />
		/// - Error description<br />
		/// - Source (COM Facility)<br />
		/// - Path<br />
		/// </summary>
		private void CopyToClipboard()
		{
			// Failures, such as the clipboard being held by another process, are logged as
			// warnings and do not reach the user.
			try
			{
				var errorDescription = new StringBuilder();
				foreach (var error in m_Errors)
				{
					// One tab-separated line per error, so the text pastes as columns into a
					// spreadsheet; the code is written as hexadecimal, e.g. 255 becomes 0xFF.
					errorDescription.AppendFormat(
						CultureInfo.CurrentUICulture,
						"{0}\t{1}\t0x{2}\t{3}\t{4}\t{5}",
						m_ErrorProvider.GetSeverityName(error.ErrorCode),
						error.Item.TagName,
						error.ErrorCode.ToString("X", CultureInfo.CurrentUICulture),
						m_ErrorProvider[error.ErrorCode],
						m_ErrorProvider.GetFacilityName(error.ErrorCode),
						error.Item.GetPathBySeparator(PathSeparator)
					);
					errorDescription.AppendLine();
				}
				Clipboard.SetText(errorDescription.ToString());
			}
			catch (Exception ex)
			{
				WebServiceClientLog.Trace.TraceWarning(ex, this);
			}
		}

		/// <summary>
		/// Build XML and send it to technical support
		/// </summary>
		private void SendInformation()
		{
			try
			{
				// Always the same file under the local settings folder, so each send overwrites
				// the previous report.
				var xmlFilePath = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "ValidateWtTagItemErrors.xml");
				// The writer must be closed by the using block before the file is handed to Send,
				// or the XML may be incomplete.
				using (var writer = new XmlTextWriter(xmlFilePath, Encoding.UTF8))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("ValidateWtTagItemErrors");
					foreach (var error in m_Errors)
					{
						writer.WriteStartElement("Error");
						writer.WriteElementString("Severity", m_ErrorProvider.GetSeverityName(error.ErrorCode));
						writer.WriteElementString("TagName", error.Item.TagName);
						writer.WriteElementString("Code", "0x" + error.ErrorCode.ToString("X", CultureInfo.CurrentUICulture));
						writer.WriteElementString("Description", m_ErrorProvider[error.ErrorCode]);
						writer.WriteElementString("Source", m_ErrorProvider.GetFacilityName(error.ErrorCode));
						writer.WriteElementString("Path", error.Item.GetPathBySeparator(PathSeparator));
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					writer.WriteEndDocument();
				}
				// Any failure writing or sending is only logged as a warning.
				TechnicalSupportUtilities.Send(xmlFilePath);
			}
			catch (Exception ex)
			{
				WebServiceClientLog.Trace.TraceWarning(ex, null, false);
			}
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ValidateWtTagItemErrorsDialog));
			m_TopLabel = new System.Windows.Forms.Label();
			m_ListViewErrors = new System.Windows.Forms.ListView();
			m_NameColumn = new System.Windows.Forms.ColumnHeader();
			m_ErrorCodeColumn = new System.Windows.Forms.ColumnHeader();
			m_ErrorDescriptionColumn = new System.Windows.Forms.ColumnHeader();
			m_SourceColumn = new System.Windows.Forms.ColumnHeader();
			m_FullPathColumn = new System.Windows.Forms.ColumnHeader();
			m_ListViewImageList = new System.Windows.Forms.ImageList(this.components);
			m_BottomLine = new System.Windows.Forms.Label();
			m_CancelButton = new System.Windows.Forms.Button();
			m_OKButton = new System.Windows.Forms.Button();
			m_ToolStrip = new System.Windows.Forms.ToolStrip();
			m_CopyToolStripButton = new System.Windows.Forms.ToolStripButton();
			m_SendToolStripButton = new System.Windows.Forms.ToolStripButton();
			m_ToolStripImageList = new System.Windows.Forms.ImageList(this.components);
			m_BottomLabel = new System.Windows.Forms.Label();
			m_ToolStrip.SuspendLayout();
			SuspendLayout();
			// 
			// m_TopLabel
			// 
			resources.ApplyResources(m_TopLabel, "m_TopLabel");
			m_TopLabel.Name = "m_TopLabel";
			// 
			// m_ListViewErrors
			// 
			resources.ApplyResources(m_ListViewErrors, "m_ListViewErrors");
			m_ListViewErrors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            m_NameColumn,
            m_ErrorCodeColumn,
            m_ErrorDescriptionColumn,
            m_SourceColumn,
            m_FullPathColumn});
			m_ListViewErrors.GridLines = true;
			m_ListViewErrors.Name = "m_ListViewErrors";
			m_ListViewErrors.UseCompatibleStateImageBehavior = false;
			m_ListViewErrors.View = System.Windows.Forms.View.Details;
			m_ListViewErrors.VirtualMode = true;
			m_ListViewErrors.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnRetrieveVirtualItem);
			// 
			// m_NameColumn
			// 
			resources.ApplyResources(m_NameColumn, "m_NameColumn");
			// 
			// m_ErrorCodeColumn
			// 
			resources.ApplyResources(m_ErrorCodeColumn, "m_ErrorCodeColumn");
			// 
			// m_ErrorDescriptionColumn
			// 
			resources.ApplyResources(m_ErrorDescriptionColumn, "m_ErrorDescriptionColumn");
			// 
			// m_SourceColumn
			// 
			resources.ApplyResources(m_SourceColumn, "m_SourceColumn");
			// 
			// m_FullPathColumn
			// 
			resources.ApplyResources(m_FullPathColumn, "m_FullPathColumn");
			// 
			// m_ListViewImageList
			// 
			m_ListViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ListViewImageList.ImageStream")));
			m_ListViewImageList.TransparentColor = System.Drawing.Color.Transparent;
			m_ListViewImageList.Images.SetKeyName(0, "Ok_small.ico");
			m_ListViewImageList.Images.SetKeyName(1, "InformationBlue.ico");
			m_ListViewImageList.Images.SetKeyName(2, "exclamation.ico");
			m_ListViewImageList.Images.SetKeyName(3, "critical.ico");
			// 
			// m_BottomLine
			// 
			resources.ApplyResources(m_BottomLine, "m_BottomLine");
			m_BottomLine.BorderStyle = BorderStyle.Fixed3D;
			m_BottomLine.Name = "m_BottomLine";
			// 
			// m_CancelButton
			// 
			resources.ApplyResources(m_CancelButton, "m_CancelButton");
			m_CancelButton.DialogResult = DialogResult.Cancel;
			m_CancelButton.Name = "m_CancelButton";
			m_CancelButton.UseVisualStyleBackColor = true;
			// 
			// m_OKButton
			// 
			resources.ApplyResources(m_OKButton, "m_OKButton");
			m_OKButton.DialogResult = DialogResult.OK;
			m_OKButton.Name = "m_OKButton";
			m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_ToolStrip
			// 
			resources.ApplyResources(m_ToolStrip, "m_ToolStrip");
			m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            m_CopyToolStripButton,
            m_SendToolStripButton});
			m_ToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			m_ToolStrip.Name = "m_ToolStrip";
			m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			m_ToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnToolStripItemClicked);
			// 
			// m_CopyToolStripButton
			// 
			m_CopyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(m_CopyToolStripButton, "m_CopyToolStripButton");
			m_CopyToolStripButton.Name = "m_CopyToolStripButton";
			// 
			// m_SendToolStripButton
			// 
			m_SendToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(m_SendToolStripButton, "m_SendToolStripButton");
			m_SendToolStripButton.Name = "m_SendToolStripButton";
			// 
			// m_ToolStripImageList
			// 
			m_ToolStripImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ToolStripImageList.ImageStream")));
			m_ToolStripImageList.TransparentColor = System.Drawing.Color.Transparent;
			m_ToolStripImageList.Images.SetKeyName(0, "Copy.ico");
			m_ToolStripImageList.Images.SetKeyName(1, "Mail.ico");
			// 
			// m_BottomLabel
			// 
			resources.ApplyResources(m_BottomLabel, "m_BottomLabel");
			m_BottomLabel.Name = "m_BottomLabel";
			// 
			// ValidateWtTagItemErrorsDialog
			// 
			AcceptButton = m_OKButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(m_BottomLabel);
			Controls.Add(m_ToolStrip);
			Controls.Add(m_OKButton);
			Controls.Add(m_CancelButton);
			Controls.Add(m_BottomLine);
			Controls.Add(m_ListViewErrors);
			Controls.Add(m_TopLabel);
			MinimizeBox = false;
			Name = "ValidateWtTagItemErrorsDialog";
			ShowInTaskbar = false;
			SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			m_ToolStrip.ResumeLayout(false);
			m_ToolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();

		}
	}
}
