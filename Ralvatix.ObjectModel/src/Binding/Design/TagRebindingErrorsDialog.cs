/*
 * Shows a two-column list of tag bindings with a preview of each renamed binding, and lets the
 * user tick which ones to rename. The caller's dictionary and the source and destination
 * substrings are fixed in the constructor. Both the preview and the OK handler apply the same
 * substitution to them. Rows are ticked by hand, by wildcard mask or by the check-all and
 * uncheck-all buttons. OK rebuilds the TagBinder of each ticked descriptor in that dictionary,
 * while Ignore closes the dialog without running any code here. The list can also be copied as
 * tab-separated text or written to XML and sent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.HostFramework;

using Ralvatix.ObjectModel.Resources;
using System.Xml;
using System.Globalization;
using System.Text.RegularExpressions;
using Ralvatix.Tools.Binding;


namespace Ralvatix.ObjectModel.Binding.Design
{
    /// <summary>
    /// Dialog that lists tag bindings to be rebound and applies the checked ones.
    /// </summary>
    public class TagRebindingErrorsDialog : System.Windows.Forms.Form
    {
        #region fields
        /// <summary>
        /// Looked up by the key stored in each row's Tag when OK is pressed.
        /// </summary>
        private readonly Dictionary<string, TagDescriptor> m_oldTagDescriptors;
        /// <summary>
        /// Used both for the preview column and for the rename applied on OK.
        /// </summary>
        private readonly string m_destSubName;
        /// <summary>
        /// Every occurrence is replaced, in the preview and in the applied name.
        /// </summary>
        private readonly string m_sourceSubName;
        #endregion 

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.ToolBar m_commandsToolBar;
        private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
        private System.Windows.Forms.ToolBarButton m_sendToolBarButton;
        private System.Windows.Forms.ImageList m_listViewImageList;
        private System.Windows.Forms.ImageList m_toolbarImageList;
        private System.Windows.Forms.Button m_ignoreButton;
        /// <summary>
        /// CheckBoxes is on, so StateImageIndex carries each row's tick. Tag holds the dictionary
        /// key, and sub-item 1 holds the preview.
        /// </summary>
        private System.Windows.Forms.ListView m_tagsListView;
        private System.Windows.Forms.ColumnHeader m_oldBindNameColumnHeader;
        private System.Windows.Forms.ColumnHeader m_newBindlNameColumnHeader;
        private System.Windows.Forms.ToolBar m_listCommandsToolBar;
        /// <summary>
        /// Opens a wildcard dialog and ticks the rows whose key matches.
        /// </summary>
        private System.Windows.Forms.ToolBarButton m_selectByMaskButton;
        private System.Windows.Forms.ToolBarButton m_seperator2;
        private System.Windows.Forms.ToolBarButton m_checkAllButton;
        private System.Windows.Forms.ToolBarButton m_uncheckAllButton;
        private System.Windows.Forms.ImageList m_commandsToolBarImageList;
        private System.Windows.Forms.Label m_warningLabel;

        #region constructors

        /// <summary>
        /// Lists every entry of oldTagDescriptors. Column one is the binding's saved hint path, and
        /// column two is that path with every occurrence of sourceSubName replaced by destSubName.
        /// For example, source "Pump1" and destination "Pump2" turn "Area/Pump1/Level" into
        /// "Area/Pump2/Level". sourceSubName must be non-empty, because String.Replace throws on a
        /// null or empty old value.
        /// </summary>
        public TagRebindingErrorsDialog(Dictionary<string, TagDescriptor> oldTagDescriptors, string destSubName, string sourceSubName)
        {
            // Rejects a null dictionary before any control is built.
            Constraints.CheckNotNull(oldTagDescriptors, "oldTagDescriptors");
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

            m_oldTagDescriptors = new Dictionary<string, TagDescriptor>();
            // Keeps the caller's dictionary itself. The OK button later replaces the TagBinder on
            // these same descriptors, so the caller sees the renames.
            m_oldTagDescriptors = oldTagDescriptors;
            m_destSubName = destSubName;
            m_sourceSubName = sourceSubName;

            // An empty dictionary just leaves the list empty.
            if (m_oldTagDescriptors.Count != 0)
                foreach (System.Collections.Generic.KeyValuePair<string, TagDescriptor> KVPair in m_oldTagDescriptors)
                {
                    // The first column shows the binding's saved hint path.
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(KVPair.Value.TagBinder.Locator.SavedHintPath);
                    // The dictionary key, not the displayed path, is what the OK button looks up
                    // and what the mask is matched against.
                    item.Tag = KVPair.Key;
                    string path = KVPair.Value.TagBinder.Locator.SavedHintPath;

                    // The replacement is ordinal and case-sensitive, and it also hits partial
                    // matches. With source "Pump1" and destination "Pump2", "Area/Pump10" becomes
                    // "Area/Pump20". A null destSubName removes each occurrence instead.
                    path = path.Replace(m_sourceSubName, m_destSubName);
                    // Becomes sub-item 1, which the copy and send routines read back as the
                    // new-bind column.
                    item.SubItems.Add(path);

                    // Rows follow the dictionary's enumeration order.
                    m_tagsListView.Items.Add(item);
                }
        }
        #endregion constructors 

        #region event handlers

        //---------------------------------------------------------------------------------------
        private void OnCommandsToolBarButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Clicks on any other button of this toolbar do nothing.
            if (e.Button == m_copyToolBarButton)
                CopyToClipboard();
            else 
                if (e.Button == m_sendToolBarButton)
                SendInformation();
        }

        private void OnListCommandsToolBar(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == m_selectByMaskButton)
            {
                using (EnterWildCardDialog maskDialog = new EnterWildCardDialog())
                {
                    if (maskDialog.ShowDialog() == DialogResult.OK)
                    {
                        using (new AutoWaitCursor())
                        {
                            // Clearing first makes the selection show only the rows matched by
                            // this mask. Rows that don't match keep whatever tick they already
                            // had.
                            ListView.SelectedIndexCollection indexes = m_tagsListView.SelectedIndices;
                            indexes.Clear();
                            for (int i = 0; i < m_tagsListView.Items.Count; i++)
                            {
                                // The mask is tested against the dictionary key held in Tag, not
                                // against either displayed path.
                                if (RegexUtilities.IsMatchWildCard(maskDialog.Mask, m_tagsListView.Items[i].Tag.ToString(), RegexOptions.None))
                                {
                                    // Matching rows are selected as well as ticked, so the hits
                                    // stay highlighted.
                                    indexes.Add(i);
                                    m_tagsListView.Items[i].StateImageIndex = 1;
                                }
                            }
                        }
                    }
                }
                // Focus goes back to the list even when the mask dialog is cancelled.
                m_tagsListView.Focus();
            }
            else if (e.Button == m_checkAllButton)
            {
                using (new AutoWaitCursor())
                {
                    foreach (ListViewItem item in m_tagsListView.Items) 
                        item.StateImageIndex = 1;
                    // Forces a repaint so that the changed check boxes show at once.
                    m_tagsListView.Invalidate();
                }
                m_tagsListView.Focus();
            }
            else if (e.Button == m_uncheckAllButton)
            {
                using (new AutoWaitCursor())
                {
                    foreach (ListViewItem item in m_tagsListView.Items) 
                        item.StateImageIndex = 0;
                }
                m_tagsListView.Invalidate();
                m_tagsListView.Focus();
            }
        }

        /// <summary>
        /// Runs before the form closes with DialogResult.OK. Only rows whose check box is ticked
        /// are renamed; unticked descriptors keep their binder.
        /// </summary>
        private void m_OKButton_Click(object sender, System.EventArgs e)
        {
            // Rows are processed in list order, and each ticked row is handled on its own.
            foreach (ListViewItem item in m_tagsListView.Items)
            {
                // With CheckBoxes enabled, state image 1 is the ticked box and 0 the empty one.
                if (item.StateImageIndex == 1)
                {
                    // The key always exists while the caller leaves the dictionary unchanged,
                    // since every row was built from it.
                    TagDescriptor tagDescriptor = m_oldTagDescriptors[item.Tag.ToString()];
                    // The rename works on the result of Clone rather than on the locator the
                    // current binder holds. The cast requires Clone to return a
                    // TagDescriptorLocator.
                    TagDescriptorLocator tagDescriptorLocator = (TagDescriptorLocator)tagDescriptor.TagBinder.Locator.Clone();

                    // The rename is applied to TagDescriptorName, while the list preview was built
                    // from SavedHintPath. The two agree only if sourceSubName appears the same way
                    // in both.
                    string newName = tagDescriptorLocator.TagDescriptorName;
                    // If the name doesn't contain sourceSubName, it is left as is, but the binder
                    // is still rebuilt.
                    newName = newName.Replace(m_sourceSubName, m_destSubName);

                    // ChangeName returns a locator, and the result replaces the local variable.
                    tagDescriptorLocator = TagDescriptorLocator.ChangeName(tagDescriptorLocator, newName);
                    // The binder is rebuilt rather than edited. Attributes, direction, exchange
                    // strategy and aperture are carried over unchanged, so only the locator name
                    // differs.
                    TagBinder newTagBinder = new TagBinder(tagDescriptorLocator,
                                                           tagDescriptor.TagBinder.GetAttributePairs(),
                                                           tagDescriptor.TagBinder.Direction,
                                                           tagDescriptor.TagBinder.ExchangeStrategy,
                                                           tagDescriptor.TagBinder.Aperture);

                    // This assignment on the shared descriptor is what the caller sees after the
                    // dialog returns OK.
                    tagDescriptor.TagBinder = newTagBinder;
                }
            }

        }
        #endregion 

        #region implementation

        /// <summary>
        /// Tab-separated so that each row pastes as two columns in a spreadsheet. Clipboard
        /// failures are logged as warnings and not shown to the user.
        /// </summary>
        private void CopyToClipboard()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // The output starts with the localized title line, then a header row whose two
                // headings are separated by a tab.
                string  sheet1Name = Strings.RebindingTitle;
                sb.AppendLine(sheet1Name);
                sb.AppendLine(Strings.CurrentBind + "\t" + Strings.NewBind);

                foreach (ListViewItem item in m_tagsListView.Items)
                {
                    // Each row yields one line, for example "Area/Pump1/Level", a tab, then
                    // "Area/Pump2/Level".
                    sb.AppendFormat(CultureInfo.CurrentUICulture, "{0}\t{1}", item.Text, item.SubItems[1].Text);
                    sb.AppendLine();
                }

                // The text is never empty, because the header lines always end with a line break.
                // SetText rejects empty text and needs an STA thread, and any such failure is
                // caught below.
                Clipboard.SetText(sb.ToString());
            }
            catch (Exception ex)
            {
                // Logs the exception as a warning; nothing is shown to the user and the list is
                // unaffected.
                Log.TraceWarning(Log.System, ex, null);
            }

        }

        /// <summary>
        /// Writes the same list as XML to a fixed file name in the local settings folder, replacing
        /// any earlier file, then passes it to technical support. The element names are the
        /// localized column titles.
        /// </summary>
        private void SendInformation()
        {
            try
            {
                //Создать Xml-файл 
                string name = Path.Combine(HostConfiguration.Instance.LocalSettingsPath, "RebindingTagsErrors.xml");

                // The writer must be disposed before the send call below, so the file is complete
                // and closed when it is handed over.
                using (XmlTextWriter textWriter = new XmlTextWriter(name, Encoding.UTF8))
                {
                    // Writes the XML declaration. The encoding is UTF-8, as given to the writer.
                    textWriter.WriteStartDocument();

                    // A single root element, named by the localized title, holds all rows.
                    textWriter.WriteStartElement(Strings.RebindingTitle);
                    foreach (ListViewItem item in m_tagsListView.Items)
                    {

                        // Each row adds two sibling elements straight under the root, with no
                        // wrapper per row. Rows are told apart only by the order of the pairs.
                        textWriter.WriteElementString(Strings.CurrentBind, item.Text);
                        textWriter.WriteElementString(Strings.NewBind, item.SubItems[1].Text);

                    }
                    // Closes the root element, so the document has one top-level element even when
                    // the list is empty.
                    textWriter.WriteEndElement();

                    textWriter.WriteEndDocument();
                }

                //Отправить в Техн. поддержку.
                TechnicalSupportUtilities.Send(name);
            }
            catch (Exception ex)
            {
                // Any failure in writing or sending is only logged; the dialog stays open.
                Log.TraceWarning(Log.System, ex, null, false);
            }
        }
        #endregion implementation 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true only on an explicit Dispose call. Managed components must not be
            // touched from a finalizer.
            if( disposing )
            {
                if (components != null) 
                {
                    // Releases the image lists that were created with this container.
                    components.Dispose();
                }
            }
            // The base Form then releases its window handle and child controls.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagRebindingErrorsDialog));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_listViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ignoreButton = new System.Windows.Forms.Button();
            this.m_tagsListView = new System.Windows.Forms.ListView();
            this.m_oldBindNameColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_newBindlNameColumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.m_listCommandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_selectByMaskButton = new System.Windows.Forms.ToolBarButton();
            this.m_seperator2 = new System.Windows.Forms.ToolBarButton();
            this.m_checkAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_uncheckAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_commandsToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_warningLabel = new System.Windows.Forms.Label();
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
            this.m_OKButton.Click += new System.EventHandler(this.m_OKButton_Click);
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
            this.m_toolbarImageList.Images.SetKeyName(1, "Mail2.ico");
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
            // m_tagsListView
            // 
            this.m_tagsListView.AccessibleDescription = null;
            this.m_tagsListView.AccessibleName = null;
            resources.ApplyResources(this.m_tagsListView, "m_tagsListView");
            this.m_tagsListView.BackgroundImage = null;
            this.m_tagsListView.CheckBoxes = true;
            this.m_tagsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_oldBindNameColumnHeader,
            this.m_newBindlNameColumnHeader});
            this.m_tagsListView.Font = null;
            this.m_tagsListView.FullRowSelect = true;
            this.m_tagsListView.GridLines = true;
            this.m_tagsListView.HideSelection = false;
            this.m_tagsListView.Name = "m_tagsListView";
            this.m_tagsListView.ShowItemToolTips = true;
            this.m_tagsListView.UseCompatibleStateImageBehavior = false;
            this.m_tagsListView.View = System.Windows.Forms.View.Details;
            // 
            // m_oldBindNameColumnHeader
            // 
            resources.ApplyResources(this.m_oldBindNameColumnHeader, "m_oldBindNameColumnHeader");
            // 
            // m_newBindlNameColumnHeader
            // 
            resources.ApplyResources(this.m_newBindlNameColumnHeader, "m_newBindlNameColumnHeader");
            // 
            // m_listCommandsToolBar
            // 
            this.m_listCommandsToolBar.AccessibleDescription = null;
            this.m_listCommandsToolBar.AccessibleName = null;
            resources.ApplyResources(this.m_listCommandsToolBar, "m_listCommandsToolBar");
            this.m_listCommandsToolBar.BackgroundImage = null;
            this.m_listCommandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_selectByMaskButton,
            this.m_seperator2,
            this.m_checkAllButton,
            this.m_uncheckAllButton});
            this.m_listCommandsToolBar.Divider = false;
            this.m_listCommandsToolBar.Font = null;
            this.m_listCommandsToolBar.ImageList = this.m_commandsToolBarImageList;
            this.m_listCommandsToolBar.Name = "m_listCommandsToolBar";
            this.m_listCommandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnListCommandsToolBar);
            // 
            // m_selectByMaskButton
            // 
            resources.ApplyResources(this.m_selectByMaskButton, "m_selectByMaskButton");
            this.m_selectByMaskButton.Name = "m_selectByMaskButton";
            // 
            // m_seperator2
            // 
            resources.ApplyResources(this.m_seperator2, "m_seperator2");
            this.m_seperator2.Name = "m_seperator2";
            this.m_seperator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // m_checkAllButton
            // 
            resources.ApplyResources(this.m_checkAllButton, "m_checkAllButton");
            this.m_checkAllButton.Name = "m_checkAllButton";
            // 
            // m_uncheckAllButton
            // 
            resources.ApplyResources(this.m_uncheckAllButton, "m_uncheckAllButton");
            this.m_uncheckAllButton.Name = "m_uncheckAllButton";
            // 
            // m_commandsToolBarImageList
            // 
            this.m_commandsToolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_commandsToolBarImageList.ImageStream")));
            this.m_commandsToolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_commandsToolBarImageList.Images.SetKeyName(0, "Refresh.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(1, "ShowAsGroup.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(2, "EditMaskOrExpression.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(3, "SelectAll.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(4, "CheckOne.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(5, "UnCheck.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(6, "CheckAll.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(7, "UnCheckAll.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(8, "DeleteItem.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(9, "Delete.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(10, "check.ico");
            this.m_commandsToolBarImageList.Images.SetKeyName(11, "Type.ico");
            // 
            // m_warningLabel
            // 
            this.m_warningLabel.AccessibleDescription = null;
            this.m_warningLabel.AccessibleName = null;
            resources.ApplyResources(this.m_warningLabel, "m_warningLabel");
            this.m_warningLabel.Font = null;
            this.m_warningLabel.Name = "m_warningLabel";
            // 
            // TagRebindingErrorsDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_tagsListView);
            this.Controls.Add(this.m_listCommandsToolBar);
            this.Controls.Add(this.m_commandsToolBar);
            this.Controls.Add(this.m_warningLabel);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_ignoreButton);
            this.Controls.Add(this.m_OKButton);
            this.Font = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TagRebindingErrorsDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
