/*
 * Displays the rejected items handed in per group, turns them into one flat list, and shows that
 * list in a virtual list view whose rows are built only when the view asks for them. The same list
 * feeds the Copy and Send toolbar commands, which format each entry the same way as a row: item
 * id, hex error code and looked-up description. The list is filled once in the constructor and the
 * view's size is taken from its count, so the list must not change after construction. Both
 * commands catch every exception and only trace it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.OPCDAConnector.Design
{
    /// <summary>
    /// Lists every item the server rejected, from all groups, with its code and description. OK
    /// closes with DialogResult.OK to confirm removal; Ignore and Escape close with Cancel.
    /// </summary>
    internal class QuestionToDeleteInvalidTagsDialog : Form
    {
        /// <summary>
        /// Flat list of item and result pairs, and the only data source for the list view, the
        /// clipboard text and the XML file; a row index is the index into this list. Duplicate
        /// items are kept as separate rows.
        /// </summary>
        readonly List<KeyValuePair<Ralvatix.Clients.OPCDAClient.OPCItem, Ralvatix.Clients.OPCDAClient.OPCItemResult>> m_errors;
        /// <summary>
        /// Turns an error code into description text for all three outputs, so a row, a copied line
        /// and an XML entry always show the same description for the same code.
        /// </summary>
        readonly Ralvatix.Clients.OPCClient.OPCErrors m_opcErrors;
        public QuestionToDeleteInvalidTagsDialog(IEnumerable<KeyValuePair<OPCDAGroup, List<KeyValuePair<Ralvatix.Clients.OPCDAClient.OPCItem, Ralvatix.Clients.OPCDAClient.OPCItemResult>>>> errors)
        {
            // A null argument is rejected here. An empty sequence is allowed and gives a dialog
            // with no rows.
            Constraints.CheckNotNull(errors, "errors");
            this.m_errors = new List<KeyValuePair<Ralvatix.Clients.OPCDAClient.OPCItem, Ralvatix.Clients.OPCDAClient.OPCItemResult>>();
            // Group keys are dropped. Rows follow group enumeration order, then each group's own
            // item order.
            foreach (var grErrors in errors)
                this.m_errors.AddRange(grErrors.Value);
            this.InitializeComponent();
            // Must run after InitializeComponent, which creates the list view. Virtual mode only
            // asks for indices below this size, so it has to equal m_errors.Count.
            this.m_listView.VirtualListSize = this.m_errors.Count;
            this.m_opcErrors = new Ralvatix.Clients.OPCClient.OPCErrors();
		}
        /// <summary>
        /// Raised by the virtual list view for each row it needs to draw, which is why rows cost
        /// nothing until they scroll into view. For an index at or past the list's end, e.Item is
        /// left unset.
        /// </summary>
        void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            if (e.ItemIndex < this.m_errors.Count)
            {
                Ralvatix.Clients.OPCDAClient.OPCItem opcItem = this.m_errors[e.ItemIndex].Key;
                Ralvatix.Clients.OPCDAClient.OPCItemResult opcItemResult = this.m_errors[e.ItemIndex].Value;
                string errorDesc = this.m_opcErrors.GetOPCErrorDescriprion(opcItemResult.ErrorCode);
                // Image index 0 is the critical icon. The code is shown in hex with a 0x prefix,
                // e.g. 255 becomes "0xFF".
                e.Item = new ListViewItem(new string[] { opcItem.ItemId, "0x" + opcItemResult.ErrorCode.ToString("X", System.Globalization.CultureInfo.CurrentUICulture), errorDesc }, 0);
            }
        }
        /// <summary>
        /// Tells the buttons apart by reference, so clicks on any other button do nothing.
        /// </summary>
        void OnCommandsToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == this.m_copyToolBarButton)
                this.CopyToClipboard();
            else if (e.Button == this.m_sendToolBarButton)
                this.SendInformation();
        }
        /// <summary>
        /// Copies one tab-separated line per item, with the same three columns as the list.
        /// Failures are only traced, never shown to the user.
        /// </summary>
        void CopyToClipboard()
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                foreach (KeyValuePair<Ralvatix.Clients.OPCDAClient.OPCItem, Ralvatix.Clients.OPCDAClient.OPCItemResult> pair in this.m_errors)
                {
                    string errorDesc = this.m_opcErrors.GetOPCErrorDescriprion(pair.Value.ErrorCode);
                    // An item "A.B" with code 255 gives "A.B", tab, "0xFF", tab, then its
                    // description, followed by a line break from the next statement.
                    builder.AppendFormat(System.Globalization.CultureInfo.CurrentUICulture, "{0}\t0x{1}\t{2}", pair.Key.ItemId, pair.Value.ErrorCode.ToString("X", System.Globalization.CultureInfo.CurrentUICulture), errorDesc);
                    builder.AppendLine();
                }
                // Clipboard.SetText throws on an empty string, so with no items this throws and
                // the catch below traces it.
                Clipboard.SetText(builder.ToString());
            }
            catch (Exception e)
            {
                Log.TraceWarning(Ralvatix.Clients.OPCClient.OPCClientLog.Trace, e, this);
            }
        }
        /// <summary>
        /// Writes all items to an XML file, then hands that file to technical support. Failures are
        /// traced only.
        /// </summary>
        void SendInformation()
        {
            try
            {
                // The file name is fixed, so each send overwrites the previous file.
                string fileName = System.IO.Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "ValidateOPCItemErrors.xml");
                // Opening the writer creates the file or truncates an existing one. The layout is
                // one ValidateOPCItemErrors root holding one Error element per item, each with
                // ItemId, Code and Description children.
                using (System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(fileName, System.Text.Encoding.UTF8))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ValidateOPCItemErrors");
                    foreach (KeyValuePair<Ralvatix.Clients.OPCDAClient.OPCItem, Ralvatix.Clients.OPCDAClient.OPCItemResult> pair in this.m_errors)
                    {
                        writer.WriteStartElement("Error");
                        writer.WriteElementString("ItemId", pair.Key.ItemId);
                        // Uses the same "0x" plus uppercase hex form as the list and the
                        // clipboard, so a code reads the same in all three.
                        writer.WriteElementString("Code", "0x" + pair.Value.ErrorCode.ToString("X", System.Globalization.CultureInfo.CurrentUICulture));
                        string errorDesc = this.m_opcErrors.GetOPCErrorDescriprion(pair.Value.ErrorCode);
                        writer.WriteElementString("Description", errorDesc);
                        writer.WriteEndElement();
                    }
                    // Closes the root element. The writer is then disposed at the end of the using
                    // block before the file is sent.
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                // Called after the using block so the writer has flushed and closed the file
                // first.
                TechnicalSupportUtilities.Send(fileName);
            }
            catch (Exception e)
            {
                Log.TraceWarning(Ralvatix.Clients.OPCClient.OPCClientLog.Trace, e, this, false);
            }
        }
        #region "Windows Form Designer generated code"
        /// <summary>
        /// The components container owns the two image lists, because they were created with it.
        /// Child controls are disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Created in InitializeComponent and holds the list view and toolbar image lists, so
        /// disposing it frees both.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Label m_warningLabel;
        /// <summary>
        /// Runs in virtual mode: it holds no items of its own and fetches each one through
        /// OnRetrieveVirtualItem.
        /// </summary>
        private System.Windows.Forms.ListView m_listView;
        private System.Windows.Forms.ColumnHeader m_nameColumn;
        private System.Windows.Forms.ColumnHeader m_errorCodeColumn;
        private System.Windows.Forms.ColumnHeader m_errorDescriptionColumn;
        private System.Windows.Forms.ToolBar m_commandsToolBar;
        private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
        private System.Windows.Forms.ToolBarButton m_sendToolBarButton;
        /// <summary>
        /// Holds one image, the critical icon at index 0, which every row uses.
        /// </summary>
        private System.Windows.Forms.ImageList m_listViewImageList;
        private System.Windows.Forms.ImageList m_toolbarImageList;
        private System.Windows.Forms.Button m_ignoreButton;
        private System.Windows.Forms.Label m_warningLabel2;
        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuestionToDeleteInvalidTagsDialog));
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
			this.m_warningLabel2 = new System.Windows.Forms.Label();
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
			// 
			// m_sendToolBarButton
			// 
			resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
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
			this.m_ignoreButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_ignoreButton.Font = null;
			this.m_ignoreButton.Name = "m_ignoreButton";
			this.m_ignoreButton.UseVisualStyleBackColor = true;
			// 
			// m_warningLabel2
			// 
			this.m_warningLabel2.AccessibleDescription = null;
			this.m_warningLabel2.AccessibleName = null;
			resources.ApplyResources(this.m_warningLabel2, "m_warningLabel2");
			this.m_warningLabel2.Font = null;
			this.m_warningLabel2.Name = "m_warningLabel2";
			// 
			// QuestionToDeleteInvalidTagsDialog
			// 
			this.AcceptButton = this.m_OKButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.m_ignoreButton;
			this.Controls.Add(this.m_commandsToolBar);
			this.Controls.Add(this.m_listView);
			this.Controls.Add(this.m_warningLabel2);
			this.Controls.Add(this.m_warningLabel);
			this.Controls.Add(this.m_bottomLabel);
			this.Controls.Add(this.m_ignoreButton);
			this.Controls.Add(this.m_OKButton);
			this.Font = null;
			this.MinimizeBox = false;
			this.Name = "QuestionToDeleteInvalidTagsDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();
        }
        #endregion
    }
}
