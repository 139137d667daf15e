/*
 * Shows a caller-supplied list of tag validation errors in a virtual-mode list view and lets the
 * user copy or send that list. The constructor stores the list and sizes the view. After that, the
 * list view pulls each row on demand through OnRetrieveVirtualItem. The same list feeds both
 * toolbar commands: one puts tab-separated text on the clipboard, the other writes an XML file and
 * passes its path to TechnicalSupportUtilities.Send. The OK and Ignore buttons close the dialog
 * with those results, and Enter triggers Ignore.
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
using DataBase.Tools.WT.MSSQL;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design
{
    #region Класс ValidateWTTagsErrorsDialog
    /// <summary>
    /// Диалоговое окно для отображения списка ошибок лога проверки Wide Track тегов.
    /// </summary>
    [CLSCompliant(false)]
    public class ValidateWTTagsErrorsDialog : Form
    {
        #region Поля
        /// <summary>
        /// The caller's list, held by reference. Rows, clipboard text and XML all read from it, so
        /// later changes the caller makes show up in each of them.
        /// </summary>
        private readonly List<WTTagError> _errors;
        /// <summary>
        /// Container that owns the two image lists and is disposed together with the form.
        /// </summary>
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
        private ColumnHeader _idColumn;
        #endregion Поля

        #region Конструкторы
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public ValidateWTTagsErrorsDialog(List<WTTagError> errors)
        {
            Constraints.CheckNotNull(errors, "errors");
            _errors = errors;

            // Must run before the lines below, because the labels and list view they use are
            // created here.
            InitializeComponent();

            m_warningLabel.Text = string.Format("{0}! {1}:{2}", Strings.Attention, Strings.WTTagsErrorsWhileValidating, errors.Count);
            // In virtual mode the view holds no items itself. This count limits the indexes it
            // will request, so it has to match the list's length.
            m_listView.VirtualListSize = errors.Count;
        }
        #endregion Конструкторы

        #region Методы
        /// <summary>
        /// Возвращает элемент списка листинга по запросу.
        /// </summary>
        private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // An index past the end of the list leaves e.Item unset.
            if (e.ItemIndex >= _errors.Count)
            {
                return;
            }

            WTTagError tagError = _errors[e.ItemIndex];

            // Cell order follows the column order: id, name, code, description.
            e.Item = new ListViewItem(new[]
                                      {
                                          tagError.TagId.ToString(CultureInfo.InvariantCulture),
                                          tagError.TagName.ToString(CultureInfo.InvariantCulture),
                                          tagError.ErrorCode.ToString(CultureInfo.InvariantCulture),
                                          tagError.ErrorDescription
                                      });
        }

        /// <summary>
        /// Вызывается при нажатии кнопки панели инструментов.
        /// </summary>
        private void OnCommandsToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Clicks on any button other than these two do nothing.
            if (e.Button == m_copyToolBarButton)
            {
                CopyToClipboard();
            }
            else if (e.Button == m_sendToolBarButton)
            {
                SendInformation();
            }
        }

        /// <summary>
        /// Копирует в буфер обмена лог проверки тегов Wide Track.
        /// </summary>
        private void CopyToClipboard()
        {
            try
            {
                var toCopy = new StringBuilder();

                foreach (WTTagError tagError in _errors)
                {
                    // Unlike the rows and the XML, numbers here are formatted with the current UI
                    // culture. Each error gives one line, for example id 5, name T1, code 3 and
                    // text "x" become "5", tab, "T1", tab, "3", tab, "x".
                    toCopy.AppendFormat(CultureInfo.CurrentUICulture, "{0}\t{1}\t{2}\t{3}",
                                        tagError.TagId,
                                        tagError.TagName,
                                        tagError.ErrorCode,
                                        tagError.ErrorDescription);
                    toCopy.AppendLine();
                }

                // With no errors the text is empty, which Clipboard.SetText rejects. That
                // exception, like a clipboard that cannot be opened, is only logged.
                Clipboard.SetText(toCopy.ToString());
            }
            catch (Exception ex)
            {
               Log.TraceWarning(Log.System, ex);
            }
        }

        /// <summary>
        /// Отправляет в службу поддержки информацию о проверке тегов.
        /// </summary>
        private void SendInformation()
        {
            try
            {
                // The file name is fixed, so each send overwrites the file from the previous send.
                string fileName = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, @"ValidateWideTrackTagsErrors.xml");

                // The using block closes the file before it is sent, so the XML is complete on
                // disk when Send reads it.
                using (var xmlWriter = new XmlTextWriter(fileName, Encoding.UTF8))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("ValidateWideTrackTagsErrors");

                    foreach (WTTagError tagError in _errors)
                    {
                        // Each error becomes an Error element with TagId, TagName, Code and
                        // Description children, with numbers in invariant culture.
                        xmlWriter.WriteStartElement("Error");
                        xmlWriter.WriteElementString("TagId", tagError.TagId.ToString(CultureInfo.InvariantCulture));
                        xmlWriter.WriteElementString("TagName", tagError.TagName.ToString(CultureInfo.InvariantCulture));
                        xmlWriter.WriteElementString("Code", tagError.ErrorCode.ToString(CultureInfo.InvariantCulture));
                        xmlWriter.WriteElementString("Description", tagError.ErrorDescription);
                        xmlWriter.WriteEndElement();
                    }

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }

                // Any failure while writing or sending is only logged, and the user gets no
                // message from this method.
                TechnicalSupportUtilities.Send(fileName);
            }
            catch (Exception ex)
            {
               Log.TraceWarning(Log.System, ex, null, false);
            }
        }
        #endregion Методы

        #region Служебные методы

        /// <summary>
        /// Освобождает неуправляемые ресурсы, используемые диалоговым окном,
        /// и опционально освобождает управляемые ресурсы.
        /// </summary>
        /// <param name="disposing">Освобождать управляемые и неуправляемые ресурсы;
        /// false - освобождать только неуправляемые ресурсы.</param>
        protected override void Dispose(bool disposing)
        {
            // The image lists are released only when disposing managed resources and the container
            // exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValidateWTTagsErrorsDialog));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_warningLabel = new System.Windows.Forms.Label();
            this.m_listView = new System.Windows.Forms.ListView();
            this._idColumn = new System.Windows.Forms.ColumnHeader();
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
            this._idColumn,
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
            // _idColumn
            // 
            resources.ApplyResources(this._idColumn, "_idColumn");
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
            // ValidateWTTagsErrorsDialog
            // 
            this.AcceptButton = this.m_ignoreButton;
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
            this.Name = "ValidateWTTagsErrorsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Служебные методы
    }
    #endregion Класс ValidateWTTagsErrorsDialog
}
