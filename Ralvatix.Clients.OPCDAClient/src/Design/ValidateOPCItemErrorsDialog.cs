/*
 * Shows OPC items that failed validation, with each item's ID, its error code in hex and a
 * description looked up through OPCErrors. The list view runs in virtual mode: the constructor
 * sets the row count from the error list, and OnRetrieveVirtualItem builds each row when the view
 * asks for it. The toolbar can copy every row as tab-separated text to the clipboard, or write the
 * rows to an XML file in the local settings folder and pass it to TechnicalSupportUtilities.Send.
 * Failures in either action are logged as warnings and never shown to the user. The OK and Ignore
 * buttons close the dialog with DialogResult.OK or DialogResult.Ignore.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Clients.OPCDAClient.Design
{
    /// <summary>
    ///     Displays a dialog box with validated OPC items, whose errors occurred during validation.
    /// </summary>
    public sealed class ValidateOPCItemErrorsDialog : Form
    {
        #region Fields

        /// <summary>
        /// Row N of the virtual list view is entry N of this list, and all three output paths read
        /// from it. The row count is set once in the constructor, so the list should not change
        /// size while the dialog is open.
        /// </summary>
        private readonly IList<KeyValuePair<OPCItem, OPCItemResult>> m_errors;
        private readonly OPCErrors m_opcErrors;
        
        #endregion

        #region Control events
        
        /// <summary>
        ///     Sets up a dialog with a list of OPC items.
        /// </summary>
        /// <param name="errors">Validated OPC items with errors. Cannot be <see langword="null" />.</param>
        /// <exception cref="ArgumentNullException">
        ///     Constructor throws <see cref="ArgumentNullException" /> in case <paramref name="errors" />
        ///     is set to <see langword="null" />.
        /// </exception>
        public ValidateOPCItemErrorsDialog(IList<KeyValuePair<OPCItem, OPCItemResult>> errors)
        {
            // The null check runs before InitializeComponent, so a null argument throws before any
            // controls are created.
            Constraints.CheckNotNull(errors, "errors");
            m_errors = errors;
            InitializeComponent();

            // This must follow InitializeComponent, because that is where m_listView is created
            // and switched to VirtualMode.
            m_listView.VirtualListSize = errors.Count;

            // One lookup object supplies the description text for the list rows, the clipboard
            // text and the XML file.
            m_opcErrors = new OPCErrors();
        }
        
        private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // If the view asks for an index past the end of the list, e.Item is left unset.
            if (e.ItemIndex < m_errors.Count)
            {
                OPCItem item = m_errors[e.ItemIndex].Key;
                OPCItemResult result = m_errors[e.ItemIndex].Value;
                string errorDescription = m_opcErrors.GetOPCErrorDescriprion(result.ErrorCode);
                // The columns are the ID, the code and the description, for example an ErrorCode
                // of 255 shows as "0xFF". Image index 0 is the only icon in m_listViewImageList.
                e.Item = new ListViewItem(new string[] { item.ItemId, "0x" + result.ErrorCode.ToString("X", CultureInfo.CurrentUICulture), errorDescription }, 0);
            }
        }

        /// <summary>
        /// The buttons are matched by reference, so a toolbar button that is neither of these two
        /// does nothing.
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
        
        #endregion

        #region Other methods
        
        private void CopyToClipboard()
        {
            try
            {
                var sb = new StringBuilder();
                // Each entry becomes one line in the form ItemId, tab, 0x plus hex code, tab,
                // description, matching the three list columns.
                foreach (KeyValuePair<OPCItem, OPCItemResult> pair in m_errors)
                {
                    string errorDescription = m_opcErrors.GetOPCErrorDescriprion(pair.Value.ErrorCode);
                    sb.AppendFormat(CultureInfo.CurrentUICulture, "{0}\t0x{1}\t{2}", pair.Key.ItemId, pair.Value.ErrorCode.ToString("X", CultureInfo.CurrentUICulture), errorDescription);
                    sb.AppendLine();
                }
                // Clipboard.SetText throws on an empty string, so an empty error list ends in the
                // catch block below instead of clearing the clipboard.
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                // Any failure, including a clipboard that another process holds, is logged and not
                // passed on.
                Log.TraceWarning(OPCClientLog.Trace, ex, this);
            }
        }

        private void SendInformation()
        {
            try
            {
                // The file name is fixed, so each send overwrites the file from the previous send.
                string fileName = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, @"ValidateOPCItemErrors.xml");
                // The using block closes and flushes the file before it is handed to Send below.
                using (var writer = new XmlTextWriter(fileName, Encoding.UTF8))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ValidateOPCItemErrors");
                    foreach (KeyValuePair<OPCItem, OPCItemResult> pair in m_errors)
                    {
                        writer.WriteStartElement("Error");
                        writer.WriteElementString("ItemId", pair.Key.ItemId);
                        // Uses the same 0x-prefixed hex format as the list view and the clipboard
                        // text.
                        writer.WriteElementString("Code", "0x" + pair.Value.ErrorCode.ToString("X", CultureInfo.CurrentUICulture));
                        string errorDescription = m_opcErrors.GetOPCErrorDescriprion(pair.Value.ErrorCode);
                        writer.WriteElementString("Description", errorDescription);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // This runs only after the writer is disposed; if writing throws, nothing is sent.
                TechnicalSupportUtilities.Send(fileName);
            }
            catch (Exception ex)
            {
                // Failures in writing the file or in sending it are both logged here, with no
                // dialog owner passed.
                Log.TraceWarning(OPCClientLog.Trace, ex, null, false);
            }
        }

        #endregion

        #region Designer fields

        private IContainer components;

        private Button m_OKButton;
        private Label m_bottomLabel;
        private Label m_warningLabel;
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
        
        #region Designer methods

        /// <summary>
        /// components owns the two image lists, so they are disposed here along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        // ReSharper disable InconsistentNaming

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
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
