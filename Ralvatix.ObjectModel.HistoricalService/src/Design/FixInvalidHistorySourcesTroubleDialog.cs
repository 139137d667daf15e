/*
 * Lists history sources that failed to resolve and lets the user re-bind or remove them before
 * they are written back to the historical manager. The constructor wraps the sources in a
 * HistorySourceReplication and adds one red list row per builder, with each row's Tag holding its
 * builder. The toolbar handlers change the builders and rows in place. Only OnClosed, when the
 * dialog result is OK, calls ApplyChanges, which synchronizes the replication with the manager and
 * shows any errors. The manager is kept in a static field that the static duplicate check also
 * reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    internal class FixInvalidHistorySourcesTroubleDialog : Form
    {
        /// <summary>
        /// Help topic passed to the help provider that the constructor sets up.
        /// </summary>
        private const string HelpTopicId = "3Trends";

        /// <summary>
        /// Static, so it holds the manager passed to the most recently constructed dialog; the
        /// static CheckLocator and every instance read it from here.
        /// </summary>
        private static IHistoricalManager m_manager;
        private readonly HistorySourceReplication m_replication;

        private IContainer components;
        private Button m_OkButton;
        private GroupBox m_groupBox;
        private Panel m_toolBarPanel;
        private ListView m_listView;
        private ToolBar m_toolBar;
        private ToolBarButton m_changeBindingButton;
        private ToolBarButton m_removeButton;
        private ImageList m_imageList;
        private ColumnHeader m_attributeColumnHeader;
        private ColumnHeader m_settingsGroupColumnHeader;
        private ToolBarButton m_selectAllButton;
        private ToolBarButton m_separator;
        private HelpProvider helpProvider1;

        public FixInvalidHistorySourcesTroubleDialog(IHistoricalManager manager,
                                                     ICollection<IHistorySource> invalidHistorySources)
        {
            if (manager == null)
                throw new ArgumentNullException("manager");
            if (invalidHistorySources == null)
                throw new ArgumentNullException("invalidHistorySources");

            m_manager = manager;
            // Re-binds and removals change only this replication's builders. The manager is not
            // touched until ApplyChanges runs.
            m_replication = new HistorySourceReplication(invalidHistorySources);

            InitializeComponent();
            // Runs after InitializeComponent because it needs the help provider created there, and
            // the ref argument lets it replace that field.
            Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, HelpTopicId);
            // Filled last, once the list view exists, so every builder has a row before the dialog
            // is shown.
            FillInvalidHistorySourceList();
        }

        /// <summary>
        /// Edits are applied only when the dialog closes with OK, which the OK button sets. Any
        /// other way of closing drops every re-bind and removal, because until then they exist only
        /// in the replication's builders.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (DialogResult == DialogResult.OK)
                ApplyChanges();
            base.OnClosed(e);
        }

        #region Event handling

        /// <summary>
        /// Re-binding works on exactly one row, while removal accepts any number of selected rows.
        /// </summary>
        private void ListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            int selectedItemsCount = m_listView.SelectedItems.Count;
            m_changeBindingButton.Enabled = selectedItemsCount == 1;
            m_removeButton.Enabled = selectedItemsCount > 0;
        }

        private void ToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons are matched by reference; a click on the separator matches none of them and
            // does nothing.
            if (e.Button == m_selectAllButton)
                OnSelectedAllButtonClick();
            else if (e.Button == m_changeBindingButton)
                OnChangeBindingButtonClick();
            else if (e.Button == m_removeButton)
                OnRemoveButtonClick();
        }

        private void OnSelectedAllButtonClick()
        {
            foreach (ListViewItem item in m_listView.Items)
                item.Selected = true;
            // Setting Selected raises SelectedIndexChanged, which enables the toolbar buttons;
            // giving the list focus keeps the highlighted selection visible.
            m_listView.Select();
        }

        private void OnChangeBindingButtonClick()
        {
            // The toolbar button is disabled for other selection counts; this guard also covers a
            // click arriving through another path.
            if (m_listView.SelectedItems.Count != 1)
                return;

            var item = m_listView.SelectedItems[0];
            // The Tag was set to this row's builder when the list was filled.
            var builder = (HistorySourceBuilder) item.Tag;
            AttributeDescriptorLocator locator;
            if (SelectAttributeForHistorySource(out locator))
            {
                if (locator != null)
                {
                    // A locator whose hint path matches an existing source is rejected with a
                    // message, and the builder is left unchanged.
                    if (CheckLocator(locator))
                    {
                        using (var dialog = new SimpleMessageDialog(new Exception(string.Format(Strings.InvalidLocatorNameError))))
                        {
                            dialog.ShowDialog();
                            return;
                        }
                    }
                    // Only the builder in the replication changes here; the row text is then
                    // refreshed from the builder's hint path.
                    builder.AttributeLocator = locator;
                    item.Text = builder.AttributeHintPath;
                    // Restoring the list's normal color clears the red mark that flags an
                    // unresolved source, so the user can see which rows have been re-bound.
                    item.ForeColor = m_listView.ForeColor;
                }
            }
        }

        /// <summary>
        /// Returns true when some existing source already has the locator's saved hint path, so a
        /// re-bind that would duplicate it is refused. Names are built as
        /// "{base}[{tag}.{attribute}]", e.g. base "Plant1", tag "T1", attribute "Value" gives
        /// "Plant1[T1.Value]".
        /// </summary>
        private static bool CheckLocator(Ralvatix.ObjectModel.Binding.AttributeDescriptorLocator locator)
        {
            foreach (var source in m_manager.HistorySources)
            {
                // Invariant culture keeps the built name independent of the user's locale, and the
                // comparison below is exact and case-sensitive.
                var name = String.Format(System.Globalization.CultureInfo.InvariantCulture,
                                         "{0}[{1}{2}{3}]", source.Node.BaseLocator.ToString(), source.Tag.ToString(), '.',
                                         source.Attribute.ToString());
                if (name == locator.SavedHintPath)
                    return true;
            }
            return false;
        }

        private void OnRemoveButtonClick()
        {
            if (m_listView.SelectedItems.Count == 0)
                return;

            var builders = new List<HistorySourceBuilder>(m_listView.SelectedItems.Count);
            foreach (ListViewItem item in m_listView.SelectedItems)
                builders.Add((HistorySourceBuilder) item.Tag);
            string message = string.Empty;
            string info = string.Empty;
            // One source uses the singular question with its name; several use the plural
            // question, formatted with the count and the joined list.
            if (builders.Count == 1)
            {
                info = MakeHistorySourceName(builders[0]);
                message = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                                        Strings.Question_RemovePen, info);
            }
            else
            {
                string[] infoElements = new string[builders.Count];
                for (int i = 0; i < builders.Count; i++)
                    infoElements[i] = MakeHistorySourceName(builders[i]);
                // With several sources, the names are listed one per line in the confirmation
                // text.
                info = String.Join(Environment.NewLine, infoElements);
                message = String.Format(System.Globalization.CultureInfo.CurrentCulture,
                                        Strings.Question_RemovePens, builders.Count, info);
            }
            using (var messageDialog = new SimpleMessageDialog(message, info, " ", MessageBoxButtons.YesNo))
            {
                // Any answer other than Yes leaves both the builders and the rows untouched.
                if (messageDialog.ShowDialog() == DialogResult.Yes)
                {
                    foreach (ListViewItem item in m_listView.SelectedItems)
                    {
                        // The builder leaves the replication and the row leaves the list together,
                        // so the list keeps matching what ApplyChanges will synchronize.
                        m_replication.Builders.Remove((HistorySourceBuilder) item.Tag);
                        m_listView.Items.Remove(item);
                    }
                }
            }
        }


        #endregion

        #region Private methods

        private void FillInvalidHistorySourceList()
        {
            foreach (var builder in m_replication.Builders)
            {
                var settingsGroupName = string.Empty;
                // If no group matches, the name stays empty. If several match, the last one wins.
                foreach (var settingsGroup in m_manager.HistorySettingsGroups)
                    if (builder.SettingsGroupId == settingsGroup.Id)
                        settingsGroupName = settingsGroup.Name;
                // Red marks a source that still needs attention. The image key picks the pen icon
                // from m_imageList, and the builder is kept in Tag for the toolbar handlers.
                var item = new ListViewItem(
                        builder.AttributeHintPath, @"Pen.ico")
                {
                    ForeColor = Color.Red,
                    UseItemStyleForSubItems = false,
                    Tag = builder
                };

                item.SubItems.Add(settingsGroupName);
                m_listView.Items.Add(item);
            }
        }

        /// <summary>
        /// Returns false both when the editor is cancelled and when it returns no locator.
        /// </summary>
        private static bool SelectAttributeForHistorySource(out AttributeDescriptorLocator attributeLocator)
        {
            // Assigned first so the out value is set on every path, including a cancelled editor.
            attributeLocator = null;
            // The editor opens with no starting locator.
            using (var dialog = new AttributeDescriptorLocatorEditorForm((AttributeDescriptorLocator)null, null, false))
                if (dialog.ShowDialog() == DialogResult.OK)
                    attributeLocator = dialog.AttributeDescriptorLocator;
            return attributeLocator != null;
        }

        private string MakeHistorySourceName(HistorySourceBuilder builder)
        {
            // Same lookup as when the list was filled, so the name shown in the question matches
            // the row's group column.
            var settingsGroupName = string.Empty;
            foreach (var settingsGroup in m_manager.HistorySettingsGroups)
                if (settingsGroup.Id == builder.SettingsGroupId)
                    settingsGroupName = settingsGroup.Name;
            // Produces "path - group", e.g. "Plant1[T1.Value] - Fast", with an empty group part
            // when no group matches.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                                 "{0} - {1}", builder.AttributeHintPath, settingsGroupName);
        }

        /// <summary>
        /// Errors are shown after the user has confirmed, while the closing dialog is still the
        /// owner. An empty error list shows nothing.
        /// </summary>
        private void ApplyChanges()
        {
            // Synchronize returns a collection of errors; its Count decides whether the error
            // dialog opens.
            var errors = m_replication.Synchronize(m_manager);
            if (errors.Count > 0)
            {
                using (var dialog = new AddPenErrorsDialog(errors))
                    dialog.ShowDialog(this);
            }
        }

        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            // components owns the image list created with it in InitializeComponent, so disposing
            // it releases the images.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// m_OkButton carries DialogResult.OK and is also the AcceptButton, so a click or the Enter
        /// key closes the form with the result OnClosed checks for. The image list keys set here
        /// include the Pen.ico key that list rows use.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FixInvalidHistorySourcesTroubleDialog));
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_groupBox = new System.Windows.Forms.GroupBox();
            this.m_listView = new System.Windows.Forms.ListView();
            this.m_attributeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_settingsGroupColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.m_toolBarPanel = new System.Windows.Forms.Panel();
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_selectAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_separator = new System.Windows.Forms.ToolBarButton();
            this.m_changeBindingButton = new System.Windows.Forms.ToolBarButton();
            this.m_removeButton = new System.Windows.Forms.ToolBarButton();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_groupBox.SuspendLayout();
            this.m_toolBarPanel.SuspendLayout();
            this.SuspendLayout();
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.helpProvider1.SetShowHelp(this, true);
            // 
            // m_OkButton
            // 
            this.m_OkButton.AccessibleDescription = null;
            this.m_OkButton.AccessibleName = null;
            resources.ApplyResources(this.m_OkButton, "m_OkButton");
            this.m_OkButton.BackgroundImage = null;
            this.m_OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OkButton.Font = null;
            this.m_OkButton.Name = "m_OkButton";
            this.m_OkButton.UseVisualStyleBackColor = true;
            // 
            // m_groupBox
            // 
            this.m_groupBox.AccessibleDescription = null;
            this.m_groupBox.AccessibleName = null;
            resources.ApplyResources(this.m_groupBox, "m_groupBox");
            this.m_groupBox.BackgroundImage = null;
            this.m_groupBox.Controls.Add(this.m_listView);
            this.m_groupBox.Controls.Add(this.m_toolBarPanel);
            this.m_groupBox.Font = null;
            this.m_groupBox.Name = "m_groupBox";
            this.m_groupBox.TabStop = false;
            // 
            // m_listView
            // 
            this.m_listView.AccessibleDescription = null;
            this.m_listView.AccessibleName = null;
            resources.ApplyResources(this.m_listView, "m_listView");
            this.m_listView.BackgroundImage = null;
            this.m_listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_attributeColumnHeader,
            this.m_settingsGroupColumnHeader});
            this.m_listView.Font = null;
            this.m_listView.FullRowSelect = true;
            this.m_listView.GridLines = true;
            this.m_listView.Name = "m_listView";
            this.m_listView.SmallImageList = this.m_imageList;
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.View = System.Windows.Forms.View.Details;
            this.m_listView.SelectedIndexChanged += new System.EventHandler(this.ListView_SelectedIndexChanged);
            // 
            // m_attributeColumnHeader
            // 
            resources.ApplyResources(this.m_attributeColumnHeader, "m_attributeColumnHeader");
            // 
            // m_settingsGroupColumnHeader
            // 
            resources.ApplyResources(this.m_settingsGroupColumnHeader, "m_settingsGroupColumnHeader");
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "Bind.ico");
            this.m_imageList.Images.SetKeyName(1, "DeleteItem.ico");
            this.m_imageList.Images.SetKeyName(2, "Pen.ico");
            this.m_imageList.Images.SetKeyName(3, "SelectAll.ico");
            // 
            // m_toolBarPanel
            // 
            this.m_toolBarPanel.AccessibleDescription = null;
            this.m_toolBarPanel.AccessibleName = null;
            resources.ApplyResources(this.m_toolBarPanel, "m_toolBarPanel");
            this.m_toolBarPanel.BackgroundImage = null;
            this.m_toolBarPanel.Controls.Add(this.m_toolBar);
            this.m_toolBarPanel.Font = null;
            this.m_toolBarPanel.Name = "m_toolBarPanel";
            // 
            // m_toolBar
            // 
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_selectAllButton,
            this.m_separator,
            this.m_changeBindingButton,
            this.m_removeButton});
            this.m_toolBar.Divider = false;
            this.m_toolBar.Font = null;
            this.m_toolBar.ImageList = this.m_imageList;
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
            // 
            // m_selectAllButton
            // 
            resources.ApplyResources(this.m_selectAllButton, "m_selectAllButton");
            // 
            // m_separator
            // 
            resources.ApplyResources(this.m_separator, "m_separator");
            // 
            // m_changeBindingButton
            // 
            resources.ApplyResources(this.m_changeBindingButton, "m_changeBindingButton");
            // 
            // m_removeButton
            // 
            resources.ApplyResources(this.m_removeButton, "m_removeButton");
            // 
            // FixInvalidHistorySourcesTroubleDialog
            // 
            this.AcceptButton = this.m_OkButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_groupBox);
            this.Controls.Add(this.m_OkButton);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "FixInvalidHistorySourcesTroubleDialog";
            this.ShowInTaskbar = false;
            this.m_groupBox.ResumeLayout(false);
            this.m_toolBarPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
