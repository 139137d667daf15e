/*
 * Shows a dialog that lists tag verification failures taken from WrongTags, with each description
 * and severity icon looked up through ErrorProvider. The list view runs in virtual mode: Load sets
 * its size to the failure count, CacheVirtualItems prebuilds a window of rows, and
 * RetrieveVirtualItem serves rows from that window or builds them on demand. The toolbar can copy
 * the same four fields to the clipboard as tab-separated text, or write them to an XML file in the
 * local settings folder and hand that file to technical support sending. Both properties must be
 * set before the form loads. The two buttons close the dialog with Ignore or OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design
{
	public class ValidateWideTrackTagsDialog : Form
	{
	    /// <summary>
	    /// The file name also serves as the name of the XML root element.
	    /// </summary>
	    private const string ERRORS_FILENAME = "WebServiceWideTrackTagsErrors.xml";

        /// <summary>
        /// Holds prebuilt rows for indices from _firstCachedItemIndex through _firstCachedItemIndex
        /// + Length - 1. It stays null until the list first asks for caching.
        /// </summary>
        private ListViewItem[] _itemsCache;
        private int _firstCachedItemIndex;
		private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label _label_attention;
        private System.Windows.Forms.ListView _listView_errors;
        private System.Windows.Forms.ToolBar _commandsToolBar;
        private Label m_bottomLabel;
        private Button _button_ignore;
        private Button _button_deleteTags;
	    private ToolBarButton _toolBarButton_copy;
	    private ToolBarButton _toolBarButton_send;
	    private ImageList _toolbarImageList;
	    private ColumnHeader _columnHeader_id;
	    private ColumnHeader _columnHeader_tagname;
	    private ColumnHeader _columnHeader_errorcode;
	    private ColumnHeader _columnHeader_errordescription;
	    private ImageList _listViewImageList;

		public ValidateWideTrackTagsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

	    public IList<WtTagItemVerificationResult> WrongTags { get; set; }
	    public IWebSvcWin32ErrorProvider ErrorProvider { get; set; }

	    private void OnCommandsToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
	    {
	        if (e.Button == _toolBarButton_copy)
	        {
	            CopyToClipboard();
	        }
	        else if (e.Button == _toolBarButton_send)
	        {
	            SendInformation();
	        }
	    }

	    private void SendInformation()
	    {
	        try
	        {
	            string path = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ERRORS_FILENAME);
	            // Creating the writer replaces any earlier file at this path. The using block
	            // closes the file before Send runs, so Send gets the complete document.
	            using (XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8))
	            {
	                writer.WriteStartDocument();
	                writer.WriteStartElement(ERRORS_FILENAME);

	                foreach (WtTagItemVerificationResult wrongTag in WrongTags)
	                {
	                    writer.WriteStartElement("Error");

                        writer.WriteAttributeString("TagId", wrongTag.TagId.ToString());
	                    // The name is the item's dot-separated path followed by its own tag name,
	                    // the same text shown in the list and copied to the clipboard.
	                    writer.WriteAttributeString("TagName", wrongTag.Item.GetPathBySeparator(".") + wrongTag.Item.TagName);
	                    writer.WriteAttributeString("Code", wrongTag.ErrorCode.ToString(CultureInfo.CurrentCulture));
	                    // The description comes from the provider's indexer, keyed by the numeric
	                    // error code.
	                    writer.WriteAttributeString("Description", ErrorProvider[wrongTag.ErrorCode]);

                        writer.WriteEndElement();
	                }

	                writer.WriteEndElement();
                    writer.WriteEndDocument();
	            }

	            TechnicalSupportUtilities.Send(path);
	        }
	        catch (Exception ex)
	        {
	            // Failures in writing or sending are only logged as a warning, and the user gets
	            // no message.
	            Log.TraceWarning(Log.System, ex, this, false);
	        }
	    }

	    private void CopyToClipboard()
	    {
	        try
	        {
	            StringBuilder sb = new StringBuilder();

	            foreach (WtTagItemVerificationResult wrongTag in WrongTags)
	            {
	                // Each failure becomes one line of id, name, code and description, separated
	                // by tabs.
	                sb.AppendFormat(CultureInfo.CurrentUICulture, "{0}\t{1}\t{2}\t{3}", wrongTag.TagId,
	                    wrongTag.Item.GetPathBySeparator(".") + wrongTag.Item.TagName, wrongTag.ErrorCode,
	                    ErrorProvider[wrongTag.ErrorCode]);
	                sb.AppendLine();
	            }

	            // With no failures the string is empty, and Clipboard.SetText rejects an empty
	            // string. That exception ends up in the catch below.
	            Clipboard.SetText(sb.ToString());
	        }
	        catch (Exception ex)
	        {
	            Log.TraceWarning(Log.System, ex, this);
	        }
	    }

	    private void OnListView_errors_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
	    {
	        int i = e.ItemIndex;
            
            // For example, a cache that starts at 10 and holds 5 items covers indices 10 to 14.
            // Index 12 returns _itemsCache[2], while index 15 builds a fresh item that is not
            // stored.
            e.Item = _itemsCache != null && i >= _firstCachedItemIndex &&
                     i < _firstCachedItemIndex + _itemsCache.Length
                         ? _itemsCache[i - _firstCachedItemIndex]
                         : CreateListItem(WrongTags[i]);
	    }

	    private void OnListView_errors_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
	    {
	        int first = e.StartIndex;
	        int last = e.EndIndex;
            
            // If the requested range already lies inside the current window, the cache is kept as
            // it is.
            if (_itemsCache != null &&
                first >= _firstCachedItemIndex &&
                last <= _firstCachedItemIndex + _itemsCache.Length)
            {
                return;
            }

            // EndIndex is inclusive, so StartIndex 20 and EndIndex 29 give 10 items. The previous
            // window is discarded in full.
            int length = last - first + 1;
            _firstCachedItemIndex = first;
            _itemsCache = new ListViewItem[length];

            for (int i = 0; i < length; i++)
            {
                _itemsCache[i] = CreateListItem(WrongTags[i +_firstCachedItemIndex]);
	        }
        }

        /// <summary>
        /// Tag keeps the source result on the row. The image index is the severity's numeric value,
        /// which selects from the list image list with entries 0 to 3 for ok, information,
        /// exclamation and critical.
        /// </summary>
        private ListViewItem CreateListItem(WtTagItemVerificationResult wrongTag)
        {
            return new ListViewItem(
                    new[]
                        {wrongTag.TagId.ToString(),
                         wrongTag.Item.GetPathBySeparator(".") + wrongTag.Item.TagName, 
                         wrongTag.ErrorCode.ToString(CultureInfo.CurrentCulture), 
                         ErrorProvider[wrongTag.ErrorCode]}
                    )
                    {
                        Tag = wrongTag,
                        ImageIndex = (int)ErrorProvider.GetSeverity(wrongTag.ErrorCode)
                    };
        }

        private void OnValidateWideTrackTagsDialog_Load(object sender, EventArgs e)
        {
            Constraints.ParameterNotNull(WrongTags, "WrongTags");
            Constraints.ParameterNotNull(ErrorProvider, "ErrorProvider"); 

            // The header shows the count, for example "Attention! <text>: 3".
            _label_attention.Text = string.Format("{0}! {1}: {2}", Strings.Attention,
                Strings.WideTrackTagsValidationErrors, WrongTags.Count);
            InitializeErrorsList();
        }

        private void InitializeErrorsList()
        {
            // Setting the size makes the list request rows through the two virtual handlers. A
            // count of zero shows an empty list.
            _listView_errors.VirtualListSize = WrongTags.Count;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    // The container owns the two image lists created in InitializeComponent.
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidateWideTrackTagsDialog));
            this._label_attention = new System.Windows.Forms.Label();
            this._listView_errors = new System.Windows.Forms.ListView();
            this._columnHeader_id = new System.Windows.Forms.ColumnHeader();
            this._columnHeader_tagname = new System.Windows.Forms.ColumnHeader();
            this._columnHeader_errorcode = new System.Windows.Forms.ColumnHeader();
            this._columnHeader_errordescription = new System.Windows.Forms.ColumnHeader();
            this._commandsToolBar = new System.Windows.Forms.ToolBar();
            this._toolBarButton_copy = new System.Windows.Forms.ToolBarButton();
            this._toolBarButton_send = new System.Windows.Forms.ToolBarButton();
            this._toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this._button_ignore = new System.Windows.Forms.Button();
            this._button_deleteTags = new System.Windows.Forms.Button();
            this._listViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // _label_attention
            // 
            this._label_attention.AccessibleDescription = null;
            this._label_attention.AccessibleName = null;
            resources.ApplyResources(this._label_attention, "_label_attention");
            this._label_attention.Font = null;
            this._label_attention.Name = "_label_attention";
            // 
            // _listView_errors
            // 
            this._listView_errors.AccessibleDescription = null;
            this._listView_errors.AccessibleName = null;
            resources.ApplyResources(this._listView_errors, "_listView_errors");
            this._listView_errors.BackgroundImage = null;
            this._listView_errors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._columnHeader_id,
            this._columnHeader_tagname,
            this._columnHeader_errorcode,
            this._columnHeader_errordescription});
            this._listView_errors.Font = null;
            this._listView_errors.FullRowSelect = true;
            this._listView_errors.GridLines = true;
            this._listView_errors.HideSelection = false;
            this._listView_errors.Name = "_listView_errors";
            this._listView_errors.ShowItemToolTips = true;
            this._listView_errors.SmallImageList = this._listViewImageList;
            this._listView_errors.UseCompatibleStateImageBehavior = false;
            this._listView_errors.View = System.Windows.Forms.View.Details;
            this._listView_errors.VirtualMode = true;
            this._listView_errors.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.OnListView_errors_RetrieveVirtualItem);
            this._listView_errors.CacheVirtualItems += new System.Windows.Forms.CacheVirtualItemsEventHandler(this.OnListView_errors_CacheVirtualItems);
            // 
            // _columnHeader_id
            // 
            resources.ApplyResources(this._columnHeader_id, "_columnHeader_id");
            // 
            // _columnHeader_tagname
            // 
            resources.ApplyResources(this._columnHeader_tagname, "_columnHeader_tagname");
            // 
            // _columnHeader_errorcode
            // 
            resources.ApplyResources(this._columnHeader_errorcode, "_columnHeader_errorcode");
            // 
            // _columnHeader_errordescription
            // 
            resources.ApplyResources(this._columnHeader_errordescription, "_columnHeader_errordescription");
            // 
            // _commandsToolBar
            // 
            this._commandsToolBar.AccessibleDescription = null;
            this._commandsToolBar.AccessibleName = null;
            resources.ApplyResources(this._commandsToolBar, "_commandsToolBar");
            this._commandsToolBar.BackgroundImage = null;
            this._commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this._toolBarButton_copy,
            this._toolBarButton_send});
            this._commandsToolBar.Divider = false;
            this._commandsToolBar.Font = null;
            this._commandsToolBar.ImageList = this._toolbarImageList;
            this._commandsToolBar.Name = "_commandsToolBar";
            this._commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBar_ButtonClick);
            // 
            // _toolBarButton_copy
            // 
            resources.ApplyResources(this._toolBarButton_copy, "_toolBarButton_copy");
            this._toolBarButton_copy.Name = "_toolBarButton_copy";
            // 
            // _toolBarButton_send
            // 
            resources.ApplyResources(this._toolBarButton_send, "_toolBarButton_send");
            this._toolBarButton_send.Name = "_toolBarButton_send";
            // 
            // _toolbarImageList
            // 
            this._toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_toolbarImageList.ImageStream")));
            this._toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._toolbarImageList.Images.SetKeyName(0, "Copy.ico");
            this._toolbarImageList.Images.SetKeyName(1, "Mail.ico");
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
            // _button_ignore
            // 
            this._button_ignore.AccessibleDescription = null;
            this._button_ignore.AccessibleName = null;
            resources.ApplyResources(this._button_ignore, "_button_ignore");
            this._button_ignore.BackgroundImage = null;
            this._button_ignore.DialogResult = System.Windows.Forms.DialogResult.Ignore;
            this._button_ignore.Font = null;
            this._button_ignore.Name = "_button_ignore";
            this._button_ignore.UseVisualStyleBackColor = true;
            // 
            // _button_deleteTags
            // 
            this._button_deleteTags.AccessibleDescription = null;
            this._button_deleteTags.AccessibleName = null;
            resources.ApplyResources(this._button_deleteTags, "_button_deleteTags");
            this._button_deleteTags.BackgroundImage = null;
            this._button_deleteTags.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._button_deleteTags.Font = null;
            this._button_deleteTags.Name = "_button_deleteTags";
            this._button_deleteTags.UseVisualStyleBackColor = true;
            // 
            // _listViewImageList
            // 
            this._listViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_listViewImageList.ImageStream")));
            this._listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._listViewImageList.Images.SetKeyName(0, "Ok_small.ico");
            this._listViewImageList.Images.SetKeyName(1, "InformationBlue.ico");
            this._listViewImageList.Images.SetKeyName(2, "exclamation.ico");
            this._listViewImageList.Images.SetKeyName(3, "critical.ico");
            // 
            // ValidateWideTrackTagsDialog
            // 
            this.AcceptButton = this._button_ignore;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this._button_ignore);
            this.Controls.Add(this._button_deleteTags);
            this.Controls.Add(this._commandsToolBar);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this._listView_errors);
            this.Controls.Add(this._label_attention);
            this.Font = null;
            this.Name = "ValidateWideTrackTagsDialog";
            this.Load += new System.EventHandler(this.OnValidateWideTrackTagsDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
