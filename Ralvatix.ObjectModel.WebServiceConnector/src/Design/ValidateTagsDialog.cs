/*
 * Shows web service tags that failed validation in a modal dialog whose two buttons close it as OK
 * (the accept button) or Ignore (the cancel button). Toolbar commands copy the list to the
 * clipboard or write it to an XML file and hand that file to technical support. The caller must
 * set WrongTags before the form loads; the load handler checks it, puts the count in the header
 * label and sets the virtual list size. The list view runs in virtual mode, so rows are built on
 * request from WrongTags by index, through a small cache shared by the two virtual-item handlers.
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

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.WebServiceConnector;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.WebServiceConnector.Design
{
    public class ValidateTagsDialog : Form
    {
        /// <summary>
        /// Used both as the file name in the local settings folder and as the name of the root XML
        /// element.
        /// </summary>
        private const string ERRORS_FILENAME = "WebServiceTagsErrors.xml";
        /// <summary>
        /// Rows for one contiguous index range of WrongTags, starting at _firstCachedItemIndex;
        /// CacheVirtualItems replaces the whole array each time it rebuilds.
        /// </summary>
        private ListViewItem[] _itemsCache;
        private int _firstCachedItemIndex;
        private IContainer components;
        private Label m_bottomLabel;
        private Button _button_ignore;
        private Button _button_deleteTags;
        private ToolBar _commandsToolBar;
        private ToolBarButton _toolBarButton_copy;
        private ToolBarButton _toolBarButton_send;
        private ImageList _listViewImageList;
        private ImageList _toolbarImageList;
        private ListView _listView_errors;
        private ColumnHeader _columnHeader_id;
        private ColumnHeader _columnHeader_tagname;
        private ColumnHeader _columnHeader_errordescription;
        private Label _label_attention;

        public ValidateTagsDialog()
        {
            InitializeComponent();
        }

        #region Public properties

        /// <summary>
        /// Row indexes in the list view go straight into this list, so its count must stay as it
        /// was when the dialog loaded.
        /// </summary>
        public IList<WebServiceTagDescriptor> WrongTags { get; set; }        
        #endregion

        #region Event Handlers

        private void OnCommandsToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are matched by reference; a click on any other toolbar button does nothing.
            if (e.Button == _toolBarButton_copy)
            {
                CopyToClipboard();
            }
            else if (e.Button == _toolBarButton_send)
            {
                SendInformation();
            }
        }

        private void OnValidateTagsDialog_Load(object sender, EventArgs e)
        {
            // Checked here because every later handler reads WrongTags without its own null check.
            Constraints.ParameterNotNull(WrongTags, "WrongTags");
            // With three wrong tags the label ends in ": 3"; the two text parts come from resource
            // strings.
            _label_attention.Text = string.Format("{0}! {1}: {2}", 
                             Strings.Attention, Strings.TagsValidationErrors, WrongTags.Count);

            InitializeErrorsList();
        }

        /// <summary>
        /// ListView.CacheVirtualItems - кэширует объекты (отображаемые элементы), чтобы обеспечить максимальный 
        /// комфорт устройству с виртуальным объектом представления с большим количеством строк. Событие 
        /// CacheVirtualItems возникает, когда устройство отображения делает запрос по сетке нужных данных. 
        /// ListView всегда создает больше данных, чем потребуется; большая часть данных кэшируется от 
        /// последнего запроса и затем заполняется дополнительными необходимыми элементами. 
        /// Если пользователь прокручивает список, новый диапазон выбирается в CacheVirtualItems(). 
        /// 
        /// Например, если элемент #200 (из 1000) был последним извлеченным элементом, CacheVirtualItems
        /// запрашивается для кэширования элементов #150 - #250 и извлекает #200 прямо из кэша. 
        /// Новый результат извлеченных элементов за раз - каждый один вплоть до того момента пока ListView не будет 
        /// ошибочным и не запросит по сетке CacheVirtualItems для кэширования элементов #200 - #300.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnListView_errors_CacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
        {
            // Both indexes are inclusive, so a request for 150 to 250 covers 101 rows.
            int start = e.StartIndex;
            int end   = e.EndIndex;

            // Проверяем если данное значение уже было закэшировано
            if ((_itemsCache != null) && (start >= _firstCachedItemIndex)
                                      && (end <= _firstCachedItemIndex + _itemsCache.Length)) 
            {
                return;
            }

            // For start 150 and end 250 this gives 101, and slot i of the cache holds the row for
            // WrongTags[150 + i].
            int arrayLength = end - start + 1;
            // The start is stored before the loop because the loop offsets into WrongTags by this
            // field.
            _firstCachedItemIndex = start;
            _itemsCache = new ListViewItem[arrayLength];

            for (int i = 0; i < arrayLength; i++)
            {
                _itemsCache[i] = CreateListItem(WrongTags[i + this._firstCachedItemIndex]);
            }
        }

        private void OnListView_errors_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // An index inside the cache is read at index minus the cache start; for example, index
            // 200 with start 150 reads slot 50.
            int index = e.ItemIndex;

            if (_itemsCache != null && index >= _firstCachedItemIndex
                                    && index < _firstCachedItemIndex + _itemsCache.Length)
            {                
                e.Item = _itemsCache[index - _firstCachedItemIndex];
                return;
            }

            // Rows outside the cache are built on demand and not stored.
            e.Item = CreateListItem(WrongTags[index]);
        }

        private ListViewItem CreateListItem(WebServiceTagDescriptor wrongTag)
        {
            // The third column stays blank in the list; the error description text appears only in
            // the copied and sent output.
            return new ListViewItem(new string[] { 
                                                wrongTag.WebSvcOperationId.ToString(), 
                                                wrongTag.FullName, 
                                                string.Empty })
            {
                // Tag keeps the descriptor with its row; image 0 is the one icon in the list
                // view's small image list.
                Tag        = wrongTag,
                ImageIndex = 0
            };            
        }

        private void SendInformation()
        {
            try
            {
                // Создаем файл, в который запишем информацию об ошибках
                string filename = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, ERRORS_FILENAME);

                // The using block closes the file before it is passed to
                // TechnicalSupportUtilities.Send.
                using (XmlTextWriter writer = new XmlTextWriter(filename, Encoding.UTF8))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement(ERRORS_FILENAME);

                    foreach (WebServiceTagDescriptor wrongTag in WrongTags)
                    {
                        writer.WriteStartElement("Error");

                        writer.WriteAttributeString("TagId", wrongTag.WebSvcOperationId.ToString());
                        writer.WriteAttributeString("TagName", wrongTag.FullName);
                        // Same text as the clipboard copy: the resource format filled with the
                        // tag's short Name and an empty second argument.
                        writer.WriteAttributeString("Description", string.Format(Strings.Trouble_WebServiceOperationNotFound,
                                                    wrongTag.Name, string.Empty));

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }

                // По окончанию работы над файлом, отправляем его.
                TechnicalSupportUtilities.Send(filename);
            }
            catch (Exception ex)
            {
                // Any failure while writing or sending is only logged as a warning, and the dialog
                // stays open.
                Log.TraceWarning(Log.System, ex, this, false); // Просто залогируем. Операция не критична.
            }
        }

        private void CopyToClipboard()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                foreach (WebServiceTagDescriptor wrongTag in WrongTags)
                {
                    // One line per tag: id, full name and description separated by tabs, formatted
                    // with the current UI culture.
                    sb.AppendFormat(CultureInfo.CurrentUICulture, "{0}\t{1}\t{2}",
                                    wrongTag.WebSvcOperationId, wrongTag.FullName,
                                    string.Format(Strings.Trouble_WebServiceOperationNotFound,
                                                    wrongTag.Name, string.Empty));
                    sb.AppendLine();
                }

                // With no wrong tags the text is empty, which Clipboard.SetText rejects with an
                // exception; the catch below logs it.
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                Log.TraceWarning(Log.System, ex, this);
            }
        }

        private void InitializeErrorsList()
        {
            // The list view then asks for rows 0 to Count - 1 through the virtual-item handlers;
            // with zero tags it asks for none.
            _listView_errors.VirtualListSize = WrongTags.Count;
        }

        #endregion

        #region Dispose and InitializeComponent

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ValidateTagsDialog));
            m_bottomLabel = new Label();
            _button_ignore = new Button();
            _button_deleteTags = new Button();
            _commandsToolBar = new ToolBar();
            _toolBarButton_copy = new ToolBarButton();
            _toolBarButton_send = new ToolBarButton();
            _toolbarImageList = new ImageList(components);
            _listViewImageList = new ImageList(components);
            _listView_errors = new ListView();
            _columnHeader_id = new ColumnHeader();
            _columnHeader_tagname = new ColumnHeader();
            _columnHeader_errordescription = new ColumnHeader();
            _label_attention = new Label();
            SuspendLayout();
            // 
            // m_bottomLabel
            // 
            m_bottomLabel.AccessibleDescription = null;
            m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(m_bottomLabel, "m_bottomLabel");
            m_bottomLabel.BorderStyle = BorderStyle.Fixed3D;
            m_bottomLabel.Font = null;
            m_bottomLabel.Name = "m_bottomLabel";
            // 
            // _button_ignore
            // 
            _button_ignore.AccessibleDescription = null;
            _button_ignore.AccessibleName = null;
            resources.ApplyResources(_button_ignore, "_button_ignore");
            _button_ignore.BackgroundImage = null;
            _button_ignore.DialogResult = DialogResult.Ignore;
            _button_ignore.Font = null;
            _button_ignore.Name = "_button_ignore";
            _button_ignore.UseVisualStyleBackColor = true;
            // 
            // _button_deleteTags
            // 
            _button_deleteTags.AccessibleDescription = null;
            _button_deleteTags.AccessibleName = null;
            resources.ApplyResources(_button_deleteTags, "_button_deleteTags");
            _button_deleteTags.BackgroundImage = null;
            _button_deleteTags.DialogResult = DialogResult.OK;
            _button_deleteTags.Font = null;
            _button_deleteTags.Name = "_button_deleteTags";
            _button_deleteTags.UseVisualStyleBackColor = true;
            // 
            // _commandsToolBar
            // 
            _commandsToolBar.AccessibleDescription = null;
            _commandsToolBar.AccessibleName = null;
            resources.ApplyResources(_commandsToolBar, "_commandsToolBar");
            _commandsToolBar.BackgroundImage = null;
            _commandsToolBar.Buttons.AddRange(new ToolBarButton[] {
            _toolBarButton_copy,
            _toolBarButton_send});
            _commandsToolBar.Divider = false;
            _commandsToolBar.Font = null;
            _commandsToolBar.ImageList = _toolbarImageList;
            _commandsToolBar.Name = "_commandsToolBar";
            _commandsToolBar.ButtonClick += new ToolBarButtonClickEventHandler(OnCommandsToolBar_ButtonClick);
            // 
            // _toolBarButton_copy
            // 
            resources.ApplyResources(_toolBarButton_copy, "_toolBarButton_copy");
            _toolBarButton_copy.Name = "_toolBarButton_copy";
            // 
            // _toolBarButton_send
            // 
            resources.ApplyResources(_toolBarButton_send, "_toolBarButton_send");
            _toolBarButton_send.Name = "_toolBarButton_send";
            // 
            // _toolbarImageList
            // 
            _toolbarImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("_toolbarImageList.ImageStream"));
            _toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            _toolbarImageList.Images.SetKeyName(0, "Copy.ico");
            _toolbarImageList.Images.SetKeyName(1, "Mail.ico");
            // 
            // _listViewImageList
            // 
            _listViewImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)(resources.GetObject("_listViewImageList.ImageStream"));
            _listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            _listViewImageList.Images.SetKeyName(0, "critical.ico");
            // 
            // _listView_errors
            // 
            _listView_errors.AccessibleDescription = null;
            _listView_errors.AccessibleName = null;
            resources.ApplyResources(_listView_errors, "_listView_errors");
            _listView_errors.BackgroundImage = null;
            _listView_errors.Columns.AddRange(new ColumnHeader[] {
            _columnHeader_id,
            _columnHeader_tagname,
            _columnHeader_errordescription});
            _listView_errors.Font = null;
            _listView_errors.FullRowSelect = true;
            _listView_errors.GridLines = true;
            _listView_errors.HideSelection = false;
            _listView_errors.Name = "_listView_errors";
            _listView_errors.ShowItemToolTips = true;
            _listView_errors.SmallImageList = _listViewImageList;
            _listView_errors.UseCompatibleStateImageBehavior = false;
            _listView_errors.View = View.Details;
            _listView_errors.VirtualMode = true;
            _listView_errors.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(OnListView_errors_RetrieveVirtualItem);
            _listView_errors.CacheVirtualItems += new CacheVirtualItemsEventHandler(OnListView_errors_CacheVirtualItems);
            // 
            // _columnHeader_id
            // 
            resources.ApplyResources(_columnHeader_id, "_columnHeader_id");
            // 
            // _columnHeader_tagname
            // 
            resources.ApplyResources(_columnHeader_tagname, "_columnHeader_tagname");
            // 
            // _columnHeader_errordescription
            // 
            resources.ApplyResources(_columnHeader_errordescription, "_columnHeader_errordescription");
            // 
            // _label_attention
            // 
            _label_attention.AccessibleDescription = null;
            _label_attention.AccessibleName = null;
            resources.ApplyResources(_label_attention, "_label_attention");
            _label_attention.Font = null;
            _label_attention.Name = "_label_attention";
            // 
            // ValidateTagsDialog
            // 
            AcceptButton = _button_deleteTags;
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            CancelButton = _button_ignore;
            Controls.Add(_label_attention);
            Controls.Add(_listView_errors);
            Controls.Add(_commandsToolBar);
            Controls.Add(_button_ignore);
            Controls.Add(_button_deleteTags);
            Controls.Add(m_bottomLabel);
            Font = null;
            Name = "ValidateTagsDialog";
            Load += new EventHandler(OnValidateTagsDialog_Load);
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion

        #endregion        
    }
}
