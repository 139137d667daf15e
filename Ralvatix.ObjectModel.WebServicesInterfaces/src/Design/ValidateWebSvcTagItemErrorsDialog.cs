/*
 * A dialog that lists tag-item verification results for one service endpoint and lets the user
 * copy them as text or export them to an XML file passed to TechnicalSupportUtilities.Send. The
 * constructor stores the results dictionary, endpoint and service name, then sets up the list
 * view, which InitializeComponent puts in virtual mode. OnLoad sets the row count, and the list
 * view then pulls each row through OnRetrieveVirtualItem by its position in the dictionary's
 * enumeration. The toolstrip handler routes to copy or send. Both walk the same dictionary and log
 * any exception instead of letting it escape.
 */
namespace Ralvatix.ObjectModel.WebServicesInterfaces.Design
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;
    using Resources;
    using StringUtilities = Ralvatix.Tools.Utilities.StringUtilities;

    /// <summary>
    /// Validate WSDL tag item error dialog
    /// </summary>
    public sealed class ValidateWebSvcTagItemErrorsDialog:Form
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="errors">Errors</param>
        /// <param name="serviceName">Service name</param>
        /// <param name="endpoint">WSDL endpoint</param>
        public ValidateWebSvcTagItemErrorsDialog(System.Collections.Generic.IDictionary<WebSvcTagItem, WebSvcTagItemVerificationResult> errors, string serviceName, IWebSvcEndpoint endpoint)
        {
            Constraints.CheckNotNull(errors, "errors");
            Constraints.CheckNotNull(endpoint, "endpoint");
            // errors may be empty, which just yields zero rows, but serviceName must be neither
            // null nor empty.
            Constraints.CheckNotNullOrEmpty(serviceName, "serviceName");
            //
            m_Errors = errors;
            m_Endpoint = endpoint;
            m_ServiceName  = serviceName;
            //
            InitializeComponent();
            //
            this.Icon = LR.GetIcon("ErrorsList.ico");
            //
            m_ToolStrip.ImageList = m_ToolStripImageList;
            // This runs after InitializeComponent, so it overrides any resource layout and puts
            // the toolstrip at the list's left edge on the same row as the OK button.
            m_ToolStrip.Location = new System.Drawing.Point(
                m_ListViewErrors.Location.X,
                m_OKButton.Location.Y);
            //
            m_CopyToolStripButton.ImageIndex = 0; // "Copy"
            // The indices follow the SetKeyName order in m_ToolStripImageList: 0 is Copy.ico and 1
            // is Mail.ico, so reordering that list swaps the button icons.
            m_SendToolStripButton.ImageIndex = 1; // "Mail"
            //
            m_ListViewErrors.View = System.Windows.Forms.View.Details;
            m_ListViewErrors.LabelEdit = false;
            m_ListViewErrors.MultiSelect = false;
            // Rows must keep dictionary enumeration order because OnRetrieveVirtualItem maps each
            // row index to that position.
            m_ListViewErrors.Sorting = System.Windows.Forms.SortOrder.None;
            m_ListViewErrors.FullRowSelect = true;
            m_ListViewErrors.CheckBoxes = false;
            // The image indices chosen per row in OnRetrieveVirtualItem refer to this list: 1 is
            // InformationBlue.ico and 3 is critical.ico.
            m_ListViewErrors.SmallImageList = m_ListViewImageList;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Releases allocated resources.
        /// </summary>
        ///
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A virtual list holds no items of its own; Mono refuses Clear on it.
                if (!m_ListViewErrors.VirtualMode)
                    m_ListViewErrors.Items.Clear();
                // The image lists themselves were created with components and are disposed there;
                // these lines only detach them from the controls first.
                m_ListViewErrors.SmallImageList = null;
                m_ToolStrip.ImageList = null;
                Icon = null;
                //
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Cancel button visible
        /// </summary>
        public bool CancelButtonVisible
        {
            get
            {
                return m_CancelButton.Visible;
            }
            set
            {
                // The position is recomputed from Cancel's X on every set, so repeated sets don't
                // drift. For example, with an OK width of 75, showing Cancel puts OK at Cancel's X
                // minus 81, leaving a 6 pixel gap, while hiding it moves OK onto Cancel's place.
                int offset = value ?
                    m_OKButton.Size.Width + 6 : 0;
                //
                m_OKButton.Location = new System.Drawing.Point(
                    m_CancelButton.Location.X - offset,
                    m_OKButton.Location.Y);
                //
                m_CancelButton.Visible = value;
            }
        }

        /// <summary>
        /// Caption
        /// </summary>
        public string Caption
        {
            get
            {
                // The caption is the form's title bar text.
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the top label text.
        /// </summary>
        /// 
        /// <value>The top label text string representation.</value>
        public string TopLabelText
        {
            get { return m_TopLabel.Text; }
            set { m_TopLabel.Text = value; }
        }

        /// <summary>
        /// Gets or sets the bottom static text label.
        /// </summary>
        /// 
        /// <value>The bottom label text label.</value>
        public string BottomLabelText
        {
            get { return m_BottomLabel.Text; }
            set { m_BottomLabel.Text = value; }
        }

        /// <summary>
        /// Gets or sets the Ok button text.
        /// </summary>
        /// 
        /// <value>The ok button text.</value>
        public string OkButtonText
        {
            get { return m_OKButton.Text; }
            set { m_OKButton.Text = value; }
        }

        /// <summary>
        /// Gets or sets the cancel button text.
        /// </summary>
        /// 
        /// <value>The cancel button text.</value>
        public string CancelButtonText
        {
            get { return m_CancelButton.Text; }
            set { m_CancelButton.Text = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// OnRetrieveVirtualItem
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">RetrieveVirtualItemEventArgs</param>
        private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // The row count is fixed once in OnLoad, so this guard covers a dictionary that shrank
            // afterwards. ElementAt enumerates from the start on each call, so fetching row n
            // walks n entries.
            if (e.ItemIndex >= m_Errors.Count)
                return;
            //
            System.Collections.Generic.KeyValuePair<WebSvcTagItem, WebSvcTagItemVerificationResult>
                item = m_Errors.ElementAt(e.ItemIndex);
            //
            WebSvcTagItem tag = item.Key;
            // Errors get image 3 (critical) and other results get image 1 (information); the
            // second column shows the description.
            WebSvcTagItemVerificationResult error = item.Value;
            //
            ListViewItem lviList = new ListViewItem(
                new string[] { tag.Name, error.ErrorDescription },
                error.IsError ? 3 : 1
                );
            e.Item = lviList;
        }

        /// <summary>
        /// OnToolStripItemClicked
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">:ToolStripItemClickedEventArgs</param>
        private void OnToolStripItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Buttons are matched by reference, and clicks on any other item are ignored.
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
        /// Raises the Load event and sets the virtual list size.
        /// </summary>
        /// 
        /// <param name="e">Empty EventArgs.</param>
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            // This runs after base.OnLoad. It captures the count only once, so entries added later
            // never appear.
            m_ListViewErrors.VirtualListSize = m_Errors.Count;
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Copy to clipboard
        /// </summary>
        private void CopyToClipboard()
        {
            try
            {
                // Each entry becomes one tab-separated line: severity text, tag name, description,
                // contract full name and endpoint name. The last two repeat on every line so each
                // pasted row stands alone; tag T1 with description D gives "<error
                // text>\tT1\tD\t<contract>\t<endpoint>".
                StringBuilder buffer = new StringBuilder();
                foreach (System.Collections.Generic.KeyValuePair<WebSvcTagItem, WebSvcTagItemVerificationResult>
                    item in m_Errors)
                {
                    buffer.AppendFormat(
                        CultureInfo.CurrentUICulture,
                        "{0}\t{1}\t{2}\t{3}\t{4}",
                        item.Value.IsError ?
                            Strings.Error : Strings.Information,
                        item.Key.Name, item.Value.ErrorDescription,
                        m_Endpoint.Contract.FullName,
                        m_Endpoint.Name
                        );
                    //
                    buffer.AppendLine();
                }
                // Clipboard.SetText rejects an empty string, so an empty dictionary ends in the
                // catch below with only a logged warning.
                Clipboard.SetText(buffer.ToString());
            }
            catch (Exception exc)
            {
                // Failures are logged as warnings and swallowed, so a failed copy leaves the
                // dialog open.
                Log.TraceWarning(WebServiceClientLog.Trace, exc, this);
            }
        }

        /// <summary>
        /// Send information
        /// </summary>
        private void SendInformation()
        {
            try
            {
                // The file name is fixed, so each send overwrites the file from the previous send
                // in the local settings folder.
                string path = Path.Combine(
                    HostConfiguration.Instance.LocalSettingsPath,
                    "ValidateWebSvcTagItemErrors.xml"
                    );
                //
                using (XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8))
                {
                    // The root element ValidateWebSvcTagItemErrors holds EndpointInfo and then
                    // one Error element per entry.
                    writer.WriteStartDocument();
                    writer.WriteStartElement("ValidateWebSvcTagItemErrors");
                    writer.WriteStartElement("EndpointInfo");
                    writer.WriteElementString("Service", m_ServiceName);
                    // The contract is written as "Name (NativeName)", so contract Calc with native
                    // name ICalc gives "Calc (ICalc)". The endpoint below is written as its name
                    // followed by the bracketed address.
                    writer.WriteElementString("Contract", StringUtilities.Format("{0} ({1})",
                                                                              m_Endpoint.Contract.Name,
                                                                              m_Endpoint.Contract.NativeName));
                    //
                    writer.WriteElementString("Endpoint", StringUtilities.Format("{0} [{1}]",
                                                                              m_Endpoint.Name,
                                                                              m_Endpoint.Address));
                    // EndpointInfo is closed before the loop, so every Error element is a sibling
                    // of it under the root element.
                    writer.WriteEndElement();
                    //
                    foreach (System.Collections.Generic.KeyValuePair<WebSvcTagItem, WebSvcTagItemVerificationResult>
                        item in m_Errors)
                    {
                        writer.WriteStartElement("Error");
                        //
                        writer.WriteElementString("Severity",
                            item.Value.IsError ?
                            Strings.Error : Strings.Information
                            );
                        writer.WriteElementString("TagName", item.Key.Name);
                        // Unlike the clipboard lines, Error elements omit contract and endpoint,
                        // since EndpointInfo carries them once.
                        writer.WriteElementString("Description", item.Value.ErrorDescription);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                    // The using block disposes the writer and closes the file before Send is given
                    // the path.
                    writer.WriteEndDocument();
                }
                //
                TechnicalSupportUtilities.Send(path);
            }
            catch (Exception exc)
            {
                // Any failure in writing the file or sending it is logged and swallowed, so the
                // dialog stays usable.
                Log.TraceWarning(WebServiceClientLog.Trace, exc, null, false);
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidateWebSvcTagItemErrorsDialog));
            this.m_TopLabel = new System.Windows.Forms.Label();
            this.m_ListViewErrors = new System.Windows.Forms.ListView();
            this.m_NameColumn = new System.Windows.Forms.ColumnHeader();
            this.m_ErrorDescriptionColumn = new System.Windows.Forms.ColumnHeader();
            this.m_ListViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_BottomLine = new System.Windows.Forms.Label();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_CopyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_SendToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_BottomLabel = new System.Windows.Forms.Label();
            this.m_ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TopLabel
            // 
            resources.ApplyResources(this.m_TopLabel, "m_TopLabel");
            this.m_TopLabel.Name = "m_TopLabel";
            // 
            // m_ListViewErrors
            // 
            resources.ApplyResources(this.m_ListViewErrors, "m_ListViewErrors");
            this.m_ListViewErrors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_NameColumn,
            this.m_ErrorDescriptionColumn});
            this.m_ListViewErrors.GridLines = true;
            this.m_ListViewErrors.Name = "m_ListViewErrors";
            this.m_ListViewErrors.UseCompatibleStateImageBehavior = false;
            this.m_ListViewErrors.View = System.Windows.Forms.View.Details;
            this.m_ListViewErrors.VirtualMode = true;
            this.m_ListViewErrors.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnRetrieveVirtualItem);
            // 
            // m_NameColumn
            // 
            resources.ApplyResources(this.m_NameColumn, "m_NameColumn");
            // 
            // m_ErrorDescriptionColumn
            // 
            resources.ApplyResources(this.m_ErrorDescriptionColumn, "m_ErrorDescriptionColumn");
            // 
            // m_ListViewImageList
            // 
            this.m_ListViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ListViewImageList.ImageStream")));
            this.m_ListViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ListViewImageList.Images.SetKeyName(0, "Ok_small.ico");
            this.m_ListViewImageList.Images.SetKeyName(1, "InformationBlue.ico");
            this.m_ListViewImageList.Images.SetKeyName(2, "exclamation.ico");
            this.m_ListViewImageList.Images.SetKeyName(3, "critical.ico");
            // 
            // m_BottomLine
            // 
            resources.ApplyResources(this.m_BottomLine, "m_BottomLine");
            this.m_BottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_BottomLine.Name = "m_BottomLine";
            // 
            // m_CancelButton
            // 
            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_ToolStrip
            // 
            resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
            this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_CopyToolStripButton,
            this.m_SendToolStripButton});
            this.m_ToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_ToolStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.OnToolStripItemClicked);
            // 
            // m_CopyToolStripButton
            // 
            this.m_CopyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_CopyToolStripButton, "m_CopyToolStripButton");
            this.m_CopyToolStripButton.Name = "m_CopyToolStripButton";
            // 
            // m_SendToolStripButton
            // 
            this.m_SendToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_SendToolStripButton, "m_SendToolStripButton");
            this.m_SendToolStripButton.Name = "m_SendToolStripButton";
            // 
            // m_ToolStripImageList
            // 
            this.m_ToolStripImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ToolStripImageList.ImageStream")));
            this.m_ToolStripImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ToolStripImageList.Images.SetKeyName(0, "Copy.ico");
            this.m_ToolStripImageList.Images.SetKeyName(1, "Mail.ico");
            // 
            // m_BottomLabel
            // 
            resources.ApplyResources(this.m_BottomLabel, "m_BottomLabel");
            this.m_BottomLabel.Name = "m_BottomLabel";
            // 
            // ValidateWebSvcTagItemErrorsDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_BottomLabel);
            this.Controls.Add(this.m_ToolStrip);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_BottomLine);
            this.Controls.Add(this.m_ListViewErrors);
            this.Controls.Add(this.m_TopLabel);
            this.MinimizeBox = false;
            this.Name = "ValidateWebSvcTagItemErrorsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Errors.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<WebSvcTagItem, WebSvcTagItemVerificationResult> m_Errors;

        /// <summary>
        /// The endpoint and service name feed only the copied text and the XML export; list rows
        /// use only the dictionary.
        /// </summary>
        private readonly IWebSvcEndpoint m_Endpoint;
        private readonly string m_ServiceName;

        /// <summary>
        /// The container owns both image lists created in InitializeComponent and disposes them in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_TopLabel;
        private System.Windows.Forms.ListView m_ListViewErrors;
        private System.Windows.Forms.Label m_BottomLine;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.ToolStrip m_ToolStrip;
        private System.Windows.Forms.ToolStripButton m_CopyToolStripButton;
        private System.Windows.Forms.ToolStripButton m_SendToolStripButton;
        private System.Windows.Forms.ImageList m_ToolStripImageList;
        /// <summary>
        /// Its keys are set in InitializeComponent as Ok_small, InformationBlue, exclamation and
        /// critical at indices 0 to 3. Rows use only indices 1 and 3.
        /// </summary>
        private System.Windows.Forms.ImageList m_ListViewImageList;
        private System.Windows.Forms.ColumnHeader m_NameColumn;
        private System.Windows.Forms.ColumnHeader m_ErrorDescriptionColumn;
        private System.Windows.Forms.Label m_BottomLabel;
        #endregion
    }
}
