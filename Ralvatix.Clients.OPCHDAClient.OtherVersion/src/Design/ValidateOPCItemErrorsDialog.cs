/*
 * Shows a list of items that failed validation, with each item's id, error code in hex and a
 * description looked up through OPCErrors. Rows are built on demand from the caller's errors list,
 * which is set once in the constructor. Two toolbar actions walk the same list in order and use
 * the same code format: one copies it to the clipboard as tab-separated text, and the other writes
 * it as XML and passes the file to TechnicalSupportUtilities.Send. If either action fails, the
 * error is only logged as a warning.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient.Design
{
	/// <summary>
	/// Lists items that failed validation with hex code and description; OK and Ignore close it
	/// with the matching DialogResult.
	/// </summary>
	public class ValidateOPCItemErrorsDialog : Form
	{
		/// <summary>
		/// Pairs of item id and error code. The caller's list object itself is stored, and element
		/// i is shown as row i.
		/// </summary>
		private readonly IList<KeyValuePair<string, int>> m_errors;
		/// <summary>
		/// One lookup is shared by the list rows, the clipboard text and the XML file, so all three
		/// give the same description for a given code.
		/// </summary>
		private readonly OPCClient.OPCErrors m_opcErrors;

		#region Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.Label m_warningLabel;
		private ListView m_listView;
		private ColumnHeader m_nameColumn;
		private ColumnHeader m_errorCodeColumn;
		private ColumnHeader m_errorDescriptionColumn;
		private ToolBar m_commandsToolBar;
		private ToolBarButton m_copyToolBarButton;
		private ToolBarButton m_sendToolBarButton;
		private ImageList m_listViewImageList;
		private ImageList m_toolbarImageList;
		private Button m_ignoreButton;

		#endregion

		public ValidateOPCItemErrorsDialog(IList<KeyValuePair<string, int>> errors)
		{
			Constraints.CheckNotNull(errors, "errors");

			m_errors = errors;

			InitializeComponent();

			// Must follow InitializeComponent, which creates the list. The list is virtual, so
			// this count alone sets the rows; later changes to the errors list are not picked up.
			m_listView.VirtualListSize = errors.Count;
			m_opcErrors = new OPCClient.OPCErrors();
		}

		private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			// Indices past the end of m_errors produce no row.
			if (e.ItemIndex < m_errors.Count)
			{
				var key = m_errors[e.ItemIndex].Key;
				var value = m_errors[e.ItemIndex].Value;
				var errorDescription = m_opcErrors.GetOPCErrorDescriprion(value);
				// Codes show as unsigned hex, e.g. 255 gives "0xFF" and -1 gives "0xFFFFFFFF".
				// Image 0 is the list's only icon.
				var data = new[] { key, "0x" + value.ToString("X", System.Globalization.CultureInfo.CurrentUICulture), errorDescription };
				e.Item = new ListViewItem(data, 0);
			}
		}

		/// <summary>
		/// The handler tells the two actions apart by comparing the clicked button with the two
		/// fields. Any other button does nothing.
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
					var errorDescription = m_opcErrors.GetOPCErrorDescriprion(error.Value);
					// Each line has the form id, tab, code, tab, description. For example, item
					// "A" with code 255 gives "A", a tab, "0xFF", a tab and then its description.
					builder.AppendFormat(System.Globalization.CultureInfo.CurrentUICulture, "{0}\t0x{1}\t{2}", error.Key, error.Value.ToString("X", System.Globalization.CultureInfo.CurrentUICulture), errorDescription);
					builder.AppendLine();
				}
				// With no errors the text is empty and SetText throws; the catch logs it instead.
				Clipboard.SetText(builder.ToString());
			}
			catch (System.Exception ex)
			{
				// If the copy fails, the error is logged and the dialog stays open without telling
				// the user.
				Log.TraceWarning(Log.System, ex, null);
			}
		}

		private void SendInformation()
		{
			try
			{
				// A fixed file name, so each send overwrites the previous file.
				var filePath = System.IO.Path.Combine(Ralvatix.Tools.HostFramework.HostConfiguration.Instance.LocalSettingsPath, "ValidateOPCItemErrors.xml");
				// The XML has a ValidateOPCItemErrors root with one Error element per pair, in
				// list order. Each Error holds ItemId, Code and Description.
				using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(filePath, System.Text.Encoding.UTF8))
				{
					writer.WriteStartDocument();
					writer.WriteStartElement("ValidateOPCItemErrors");

					foreach (var error in m_errors)
					{
						writer.WriteStartElement("Error");
						writer.WriteElementString("ItemId", error.Key);
						writer.WriteElementString("Code", "0x" + error.Value.ToString("X", System.Globalization.CultureInfo.CurrentUICulture));
						var errorDescription = m_opcErrors.GetOPCErrorDescriprion(error.Value);
						writer.WriteElementString("Description", errorDescription);
						writer.WriteEndElement();
					}

					writer.WriteEndElement();
					writer.WriteEndDocument();
				}
				// Runs after the using block so the writer is closed and the file flushed before
				// it is sent.
				TechnicalSupportUtilities.Send(filePath);
			}
			catch (System.Exception ex)
			{
				// Any failure while building the path, writing the file or sending it ends up
				// here, and it is only logged.
				Log.TraceWarning(Log.System, ex, null, false);
			}
		}

		#region Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the two image lists created in InitializeComponent, so disposing it
			// releases them.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidateOPCItemErrorsDialog));
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_bottomLabel = new System.Windows.Forms.Label();
			this.m_warningLabel = new System.Windows.Forms.Label();
			this.m_listView = new System.Windows.Forms.ListView();
			this.m_nameColumn = new System.Windows.Forms.ColumnHeader();
			this.m_errorCodeColumn = new System.Windows.Forms.ColumnHeader();
			this.m_errorDescriptionColumn = new System.Windows.Forms.ColumnHeader();
			this.m_listViewImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
			this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_ignoreButton = new System.Windows.Forms.Button();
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
            this.m_nameColumn,
            this.m_errorCodeColumn,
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
			// m_nameColumn
			// 
			resources.ApplyResources(this.m_nameColumn, "m_nameColumn");
			// 
			// m_errorCodeColumn
			// 
			resources.ApplyResources(this.m_errorCodeColumn, "m_errorCodeColumn");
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
			// m_ignoreButton
			// 
			this.m_ignoreButton.AccessibleDescription = null;
			this.m_ignoreButton.AccessibleName = null;
			resources.ApplyResources(this.m_ignoreButton, "m_ignoreButton");
			this.m_ignoreButton.BackgroundImage = null;
			this.m_ignoreButton.DialogResult = System.Windows.Forms.DialogResult.Ignore;
			this.m_ignoreButton.Font = null;
			this.m_ignoreButton.Name = "m_ignoreButton";
			this.m_ignoreButton.UseVisualStyleBackColor = true;
			// 
			// ValidateOPCItemErrorsDialog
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
			this.Controls.Add(this.m_ignoreButton);
			this.Controls.Add(this.m_OKButton);
			this.Font = null;
			this.MinimizeBox = false;
			this.Name = "ValidateOPCItemErrorsDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
