/*
 * Shows the saved list of remote project connections, lets the user edit that list and the
 * connection history cache settings, and connects to the chosen entry. The constructor loads the
 * saved list into m_listSettings, builds one list row per entry in the same order, selects the
 * first row and starts the cache singleton from the saved settings. The selected row feeds
 * SelectedMachineSettings and SelectedTimeout, which ConnectToRemoteProject reads to register a
 * TCP channel and start a ServerManager. The OK button and a double-click both lead to that same
 * path.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Remoting.Channels;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.RuntimeClient.Design;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.RuntimeClient.Resources;
using Ralvatix.ObjectModel;
using Ralvatix.SCADA.Core.Server;

namespace Ralvatix.SCADA.RuntimeClient
{
    internal class SelectRemoteMachineDialog : Form
    {
        /// <summary>
        /// One topic id serves both the help provider set up in the constructor and the Help
        /// button, so F1 and the button open the same page.
        /// </summary>
        private const string HelpTopicId = "Edit_list_net_project";
        /// <summary>
        /// In seconds. It is used only when no row is selected and is multiplied by 1000 like a
        /// row's own timeout.
        /// </summary>
        private const int DEFAULT_TIMEOUT = 30;
        public SelectRemoteMachineDialog()
        {
            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            // The order of this list fixes the row order, and SelectedMachineSettings depends on
            // that to map a row back to its settings.
            m_listSettings = Utilities.GetConnectionSettingsFromRemoteProjectList();

            // Filling has to come before selecting, because SelectFirstItem reads Items[0].
            FillListView();
            SelectFirstItem();

            bool useDataCompress, movingOffHistoryOnExit;
            int diskSpaceSize;
            string depositoryDirectory;
            Utilities.LoadConnectionHistorySettings(out movingOffHistoryOnExit,  out useDataCompress,
                out diskSpaceSize, out depositoryDirectory);
            // The history cache starts from the saved settings each time the dialog opens.
            ProjectCachingHelper.Instance.Initialize(useDataCompress, diskSpaceSize, depositoryDirectory);
        }

        /// <summary>
        /// Clearing first lets this run again after an edit without adding duplicate rows. Numeric
        /// columns show clamped values, not raw ones. A stored Timeout of 5 shows as 10, and a Port
        /// of -1 shows as 0.
        /// </summary>
        private void FillListView()
        {
            m_listView.Items.Clear();
            foreach (ConnectionSettings items in m_listSettings)
            {
                // The column order is relied on elsewhere. The tooltip reads columns 1 and 2
                // (address, port), and SelectedTimeout parses column 3. Reordering the columns
                // breaks both.
                ListViewItem listViewItem = new ListViewItem(
                    new string[] 
                    {  
                        items.ProjectName, 
                        items.Address,                        
                        GetParameter(items.Port, 0).ToString(CultureInfo.CurrentUICulture),
                        GetParameter(items.Timeout, 10).ToString(CultureInfo.CurrentUICulture),
                        GetParameter(items.DataQueryPeriod, 1).ToString(CultureInfo.CurrentUICulture),
                        items.UseReservation.ToString(CultureInfo.CurrentUICulture),
                        GetParameter(items.CheckServersTimeout, 10).ToString(CultureInfo.CurrentUICulture),
                        GetParameter(items.CountAttempts, 10).ToString(CultureInfo.CurrentUICulture),
                        items.ReservedAddress,
                        GetParameter(items.ReservedPort, 0).ToString(CultureInfo.CurrentUICulture),
                        GetParameter(items.ReservedTimeout, 10).ToString(CultureInfo.CurrentUICulture),
                        GetParameter(items.ReservedDataQueryPeriod, 1).ToString(CultureInfo.CurrentUICulture)
                    }, 
                    0 // the index of the image to use from  the image list (= connected comp icon)
                    );

                // Add tooltip with address and port.
                listViewItem.ToolTipText = StringUtilities.Format(
                    Strings.RemoteProjectListTooltip, listViewItem.SubItems[1].Text,
                    listViewItem.SubItems[2].Text);

                // Rows are only appended, so row i stays matched to m_listSettings[i].
                m_listView.Items.Add(listViewItem);
            }
        }

        private void SelectFirstItem()
        {
            // With an empty list nothing is selected, and the OK button keeps its designer state.
            if (m_listView.Items.Count > 0)
            {
                m_listView.Items[0].Selected = true;
            }
        }

        /// <summary>
        /// Called from both the OK button and a double-click. It unregisters the previous channel,
        /// registers a new one with the selected timeout, then starts the server connection.
        /// </summary>
        private void ConnectToRemoteProject()
        {
            // An empty address skips the connection attempt.
            if (SelectedMachineSettings.Address.Length > 0)
            {
                // Sets TCP TIMEOUT for active channel.
                if (m_channel != null)
                {
                    // Unregistering the earlier channel before registering a new one means only
                    // the latest attempt's channel remains registered by this dialog.
                    ChannelServices.UnregisterChannel(m_channel);
                }
                // SelectedTimeout is already in milliseconds: a row timeout of 30 is passed as
                // 30000. The new channel is kept so the next attempt can unregister it.
                m_channel = Utilities.RegisterChannel(SelectedTimeout);

                // The outcome is read from LastError after Start returns, not from a return value.
                ServerManager serverManager = new ServerManager(SelectedMachineSettings);
                serverManager.Start();
                DialogResult = DialogResult.OK;

                // DialogResult is set to OK first and put back to None on error, so a failed
                // connection keeps the dialog open. The OK button also sets OK before its Click
                // handler runs, and this reset overrides that as well.
                if (serverManager.LastError != null)
                {
                    DialogResult = DialogResult.None;
                    // Disposing any current project means a failed attempt leaves no half-opened
                    // project behind.
                    if (Project.Instance != null)
                    {
                        Project.Instance.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// This method used to get and correct parameter, because if parameter less than minimum - exception is rised.
        /// (Mostly this parameter put an user and for compatibility its necessary to correct such value.)
        /// </summary>
        /// <param name="parameter">Parameter which will be corrected if necessary.</param>
        /// <param name="minValue">A replacement for invalid parameter.</param>
        /// <returns>Correct value for current parameter.</returns>
        private static int GetParameter(int parameter, int minValue)
        {
            // Worked cases: (5, 10) returns 10, (25, 10) returns 25, and (10, 10) returns the
            // parameter itself.
            if (parameter < minValue)
            {
                return minValue;
            }
            else
            {
                return parameter;
            }
        }

        /// <summary>
        /// Every other key, Escape included, goes to the base handling, so Cancel still works from
        /// the keyboard.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter on the focused toolbar is not treated as a dialog key. This stops it
            // triggering the AcceptButton and connecting.
            if (m_toolBar.Focused && keyData == Keys.Return)
            {
                return false;
            }

            return base.ProcessDialogKey(keyData);
        }

        #region Event handlers

        private void OnHelpButton(object sender, System.EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        /// <summary>
        /// The settings are loaded from storage again here, so the history dialog opens with the
        /// saved values.
        /// </summary>
        private void OnHistoryButton(object sender, System.EventArgs e)
        {
            bool useDataCompress, movingOffHistoryOnExit;
            int diskSpaceSize;
            string depositoryDirectory;
            Utilities.LoadConnectionHistorySettings(out movingOffHistoryOnExit, out useDataCompress,
                out diskSpaceSize, out depositoryDirectory);
            // The old folder is kept before the dialog opens, so it can be compared with the new
            // one once the user confirms.
            string oldDepositoryDirectory = depositoryDirectory;
            using (ConnectionHistoryDialog dialog = new ConnectionHistoryDialog(movingOffHistoryOnExit, useDataCompress,
                diskSpaceSize, depositoryDirectory))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    string newDepositoryDirectory = dialog.DepositoryDirectory;
                    // Nothing is moved or reinitialized unless the settings are saved.
                    if (Utilities.SaveConnectionHistorySettings(dialog.MovingOffHistoryOnExit,
                        dialog.UseDataCompress,
                        dialog.DiskSpaceSize,
                        newDepositoryDirectory))
                    {
                        // Only a changed folder moves the stored data. The move runs before
                        // Initialize, so the cache opens on the folder that now holds the data.
                        if (oldDepositoryDirectory != newDepositoryDirectory)
                        {
                            ProjectCachingHelper.MoveDepository(oldDepositoryDirectory, newDepositoryDirectory);
                        }

                        ProjectCachingHelper.Instance.Initialize(dialog.UseDataCompress,
                            dialog.DiskSpaceSize,
                            newDepositoryDirectory);
                    }
                }
            }
        }

        private void OnToolBarButton(object sender, ToolBarButtonClickEventArgs e)
        {
            // The editor starts from the current list. The edited result is read back from its
            // static ListSettings property.
            using (EditRemoteMachinesDialog dialog = new EditRemoteMachinesDialog(m_listSettings))
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The list is refilled and reselected before saving, so the view always shows
                    // the saved list.
                    m_listSettings = EditRemoteMachinesDialog.ListSettings;
                    
                    FillListView();
                    SelectFirstItem();

                    // Save settings.
                    Utilities.SaveRemoteProjectList(m_listSettings);
                }
            }
        }

        /// <summary>
        /// The OK button is enabled under the same non-empty address rule that
        /// ConnectToRemoteProject checks.
        /// </summary>
        private void OnListViewSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // With nothing selected, ConnectionSettings.Default decides the state.
            m_OKButton.Enabled = SelectedMachineSettings.Address.Length > 0;
        }

        private void OnOKButton(object sender, System.EventArgs e)
        {
            ConnectToRemoteProject();
        }

        private void OnListViewDoubleClick(object sender, System.EventArgs e)
        {
            ConnectToRemoteProject();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Empty string when nothing is selected. Otherwise it is the row's first column, the
        /// project name.
        /// </summary>
        public string SelectedProjectName
        {
            get
            {
                if (m_listView.SelectedItems.Count == 0)
                {
                    return string.Empty;
                }
                return m_listView.SelectedItems[0].Text;
            }
        }

        /// <summary>
        /// Returns the settings entry for the selected row. MultiSelect is false, so
        /// SelectedItems[0] is the only selection.
        /// </summary>
        public ConnectionSettings SelectedMachineSettings
        {
            get
            {
                if (m_listView.SelectedItems.Count == 0)
                {
                    return ConnectionSettings.Default;
                }

                try
                {
                    // List view rows are added in the same order as m_listSettings, so a row index
                    // is also an index into the list. If that order ever changes, an out-of-range
                    // index is reported as ObjectModelException, naming the project.
                    int selectedIndex = m_listView.SelectedItems[0].Index;
                    return m_listSettings[selectedIndex];
                }
                catch (System.ArgumentOutOfRangeException ex)
                {
                    // The message names the project from the row's first column, since the list
                    // entry could not be found.
                    throw new ObjectModelException(
                        StringUtilities.Format(Strings.RemoteSelectedProjectNotFound, 
                        m_listView.SelectedItems[0].SubItems[0].Text), ex);
                }
            }
        }

        public int SelectedTimeout
        {
            get
            {
                // The timeout is read back from the Timeout column, so it is the clamped value (at
                // least 10). Seconds become milliseconds: 30 gives 30000. With nothing selected,
                // DEFAULT_TIMEOUT is used.
                int selectedTimeout = m_listView.SelectedItems.Count == 0 ? DEFAULT_TIMEOUT : int.Parse(m_listView.SelectedItems[0].SubItems[3].Text);
                return selectedTimeout * 1000;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Only the designer container is disposed here. It owns the two image lists created
        /// against it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Wires the OK Click, list view SelectedIndexChanged and DoubleClick, toolbar ButtonClick,
        /// Help and History handlers. It also sets OK as AcceptButton and Cancel as CancelButton,
        /// which is why ProcessDialogKey has to intercept Enter on the toolbar.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectRemoteMachineDialog));
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_listView = new System.Windows.Forms.ListView();
            this.m_listViewImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_selectLabel = new System.Windows.Forms.Label();
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_editButton = new System.Windows.Forms.ToolBarButton();
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_historyButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AccessibleDescription = null;
            this.m_cancelButton.AccessibleName = null;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.BackgroundImage = null;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_cancelButton, null);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_OKButton, null);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_bottomLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_bottomLabel, null);
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_helpButton
            // 
            this.m_helpButton.AccessibleDescription = null;
            this.m_helpButton.AccessibleName = null;
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.BackgroundImage = null;
            this.m_helpButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_helpButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_helpButton, null);
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // m_listView
            // 
            this.m_listView.AccessibleDescription = null;
            this.m_listView.AccessibleName = null;
            resources.ApplyResources(this.m_listView, "m_listView");
            this.m_listView.BackgroundImage = null;
            this.m_listView.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_listView, null);
            this.helpProvider1.SetHelpNavigator(this.m_listView, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_listView.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_listView, null);
            this.m_listView.HideSelection = false;
            this.m_listView.LargeImageList = this.m_listViewImageList;
            this.m_listView.MultiSelect = false;
            this.m_listView.Name = "m_listView";
            this.m_listView.ShowItemToolTips = true;
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.SelectedIndexChanged += new System.EventHandler(this.OnListViewSelectedIndexChanged);
            this.m_listView.DoubleClick += new System.EventHandler(this.OnListViewDoubleClick);
            // 
            // m_listViewImageList
            // 
            this.m_listViewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_listViewImageList.ImageStream")));
            this.m_listViewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_listViewImageList.Images.SetKeyName(0, "RemoteComputer.ico");
            // 
            // m_selectLabel
            // 
            this.m_selectLabel.AccessibleDescription = null;
            this.m_selectLabel.AccessibleName = null;
            resources.ApplyResources(this.m_selectLabel, "m_selectLabel");
            this.m_selectLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_selectLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_selectLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_selectLabel, null);
            this.m_selectLabel.Name = "m_selectLabel";
            // 
            // m_toolBar
            // 
            this.m_toolBar.AccessibleDescription = null;
            this.m_toolBar.AccessibleName = null;
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.BackgroundImage = null;
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_editButton});
            this.m_toolBar.Divider = false;
            this.m_toolBar.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_toolBar, null);
            this.helpProvider1.SetHelpNavigator(this.m_toolBar, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_toolBar.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_toolBar, null);
            this.m_toolBar.ImageList = this.m_imageList;
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.TabStop = true;
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBarButton);
            // 
            // m_editButton
            // 
            resources.ApplyResources(this.m_editButton, "m_editButton");
            this.m_editButton.Name = "m_editButton";
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "Properties.ico");
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = null;
            // 
            // m_historyButton
            // 
            this.m_historyButton.AccessibleDescription = null;
            this.m_historyButton.AccessibleName = null;
            resources.ApplyResources(this.m_historyButton, "m_historyButton");
            this.m_historyButton.BackgroundImage = null;
            this.m_historyButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_historyButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_historyButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_historyButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_historyButton, null);
            this.m_historyButton.Name = "m_historyButton";
            this.m_historyButton.UseVisualStyleBackColor = true;
            this.m_historyButton.Click += new System.EventHandler(this.OnHistoryButton);
            // 
            // SelectRemoteMachineDialog
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_historyButton);
            this.Controls.Add(this.m_toolBar);
            this.Controls.Add(this.m_selectLabel);
            this.Controls.Add(this.m_listView);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_cancelButton);
            this.Font = null;
            this.helpProvider1.SetHelpKeyword(this, null);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this, null);
            this.MinimizeBox = false;
            this.Name = "SelectRemoteMachineDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Data

        /// <summary>
        /// Null until the first connection attempt, then replaced on each later attempt.
        /// </summary>
        private System.Runtime.Remoting.Channels.Tcp.TcpClientChannel m_channel;

        /// <summary>
        /// Replaced as a whole after a confirmed edit, then saved. Row indexes in the list view
        /// point into it.
        /// </summary>
        private List<ConnectionSettings> m_listSettings;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_cancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_helpButton;
        private System.Windows.Forms.ListView m_listView;
        private System.Windows.Forms.Label m_selectLabel;
        private System.Windows.Forms.ToolBar m_toolBar;
        private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.ToolBarButton m_editButton;
        /// <summary>
        /// Image 0 here is the icon that FillListView assigns to every row.
        /// </summary>
        private System.Windows.Forms.ImageList m_listViewImageList;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Button m_historyButton;

        #endregion
    }
}
