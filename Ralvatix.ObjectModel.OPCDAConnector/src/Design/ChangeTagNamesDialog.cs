/*
 * Lets a user set, for each OPC DA connector, replacement text for its configured tag-name search
 * strings and whether the connector starts, then saves those choices to a shared configuration
 * file. GetTagNamePartToChange is the entry point. It loads saved settings into the caller's info
 * list under a FileSync lock, decides whether the dialog is needed, and shows it modally. The grid
 * holds one group per connector, and the toolbar commands change only grid cells. On OK,
 * UpdateInfo copies the cells back into the same info objects and OnOKButton writes them to the
 * file. FillGroupingGrid, UpdateInfo, SelectByMask and SetAllConnectorsStartStatus all depend on
 * the same fixed row and cell layout inside each group.
 */
using System; 
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.Tools.HostFramework;
using Ralvatix.ObjectModel.OPCDAConnector.Settings; 

namespace Ralvatix.ObjectModel.OPCDAConnector.Design
{
    internal sealed partial class ChangeTagNamesDialog : Form
    {
        private const string HelpTopicId = "OPCDARenaming";
        /// <summary>
        /// The FileSync id used for both reading and writing the tag-names file; the two places
        /// must keep the same value.
        /// </summary>
        private const string ConfigFileSyncGuid = "{FA63EFAF-288C-43e5-BE29-C0125CAC2982}";
        /// <summary>
        /// This is the caller's own list. UpdateInfo writes IsStart and TagNames into its items, so
        /// the caller sees the edits after ShowDialog returns.
        /// </summary>
        private readonly List<OPCDAConnectorManager.OPCDAConnectorTagRenameInfo> m_infoConnectors;
        private IContainer components;
        private Button m_cancelButton;
        private Button m_OKButton;
        private Label m_bottomLabel;
        private CheckBox m_showWindowCheckbox;
        private HelpProvider m_helpProvider;
        private GroupingGrid m_groupingGrid;
        private ToolStrip m_listCommandsToolBar;
        private ToolStripTextBox m_maskEdit;
        private ToolStripButton m_selectByMaskButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton m_checkByMaskButton;
        private ToolStripButton m_uncheckByMaskButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton m_checkAllButton;
        private ToolStripButton m_uncheckAllButton;
        private ImageList m_commandsToolBarImageList;
        /// <summary>
        /// "*" matches every group until the mask text is edited.
        /// </summary>
        private string m_maskString = "*";

        /// <summary>
        /// Private, so GetTagNamePartToChange is the only way to create the dialog. When the file
        /// has no section yet, the items arrive with whatever values the caller set.
        /// </summary>
        private ChangeTagNamesDialog(List<OPCDAConnectorManager.OPCDAConnectorTagRenameInfo> infoConnectors)
        {
            m_infoConnectors = infoConnectors;
            InitializeComponent();
            m_groupingGrid.AllowUserToResizeColumns = false;
            // Overrides the designer's true. Column order must stay fixed because SelectByMask and
            // SetAllConnectorsStartStatus address the start check box as Cells[2].
            m_groupingGrid.AllowUserToOrderColumns = false;
            m_groupingGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_groupingGrid.ColumnHeadersVisible = false;
            m_groupingGrid.ReadOnly = false;
            m_groupingGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_groupingGrid.CellPainting += OnCellPainting;
            HelpUtilities.InitHelpProvider(ref m_helpProvider, this, HelpTopicId);
            // Needs the grid from InitializeComponent and m_infoConnectors, which are both set
            // above.
            FillGroupingGrid();
            SetImageInButtons();
            // Mask mode starts off, so the by-mask commands are disabled.
            EnableControls(false);
        }

        private void SetImageInButtons()
        {
            // Indices follow the SetKeyName order in InitializeComponent.
            m_selectByMaskButton.Image = m_commandsToolBarImageList.Images[0];
            m_checkByMaskButton.Image = m_commandsToolBarImageList.Images[1];
            m_uncheckByMaskButton.Image = m_commandsToolBarImageList.Images[2];
            m_checkAllButton.Image = m_commandsToolBarImageList.Images[3];
            m_uncheckAllButton.Image = m_commandsToolBarImageList.Images[4];
        }

        private void FillGroupingGrid()
        {
            // Only groups are cleared. Columns are added, not replaced, so this runs just once,
            // from the constructor.
            m_groupingGrid.RemoveAllGroups();

            for (var i = 0; i < 2; i++)
            {
                m_groupingGrid.Columns.Add("Column" + i.ToString(), string.Empty);
            }

            foreach (DataGridViewColumn column in m_groupingGrid.Columns)
            {
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            foreach (var infoConnector in m_infoConnectors)
            {
                var connector = infoConnector.Connector;
                // The same title is rebuilt in UpdateInfo to find this connector's rows again. For
                // example, a project item named "Plant" with FullName "Server1" gives
                // "Plant.Server1".
                string groupTitle = $"{connector.ProjectItem.Name}.{connector.FullName}";

                m_groupingGrid.AddRowBasedOnCells(
                    groupTitle,
                    new TextCell(null, true),
                    new TextCell(Strings.Property, true),
                    new TextCell(Strings.Value, true));

                m_groupingGrid.AddRowBasedOnCells(
                    groupTitle,
                    new TextCell(null, false),
                    new TextCell(Strings.Name, false),
                    new TextCell(groupTitle, false));

                m_groupingGrid.AddRowBasedOnCells(
                    groupTitle,
                    new TextCell(null, false),
                    new TextCell(Strings.ServerName, false),
                    new TextCell(connector.ServerName, false));

                m_groupingGrid.AddRowBasedOnCells(
                    groupTitle,
                    new TextCell(null, false),
                    new TextCell(Strings.Computer, false),
                    new TextCell(connector.Computer, false));

                // Keep this as the fifth row added to each group. The toolbar commands find its
                // check box through a fixed offset from the group's Index.
                m_groupingGrid.AddRowBasedOnCells(
                    groupTitle,
                    new TextCell(null, false),
                    new TextCell(Strings.IsStart, false),
                    new CheckEditCell(infoConnector.IsStart));

                // Connectors with no tag settings get no tag-name block.
                if (connector.TagNamesChangeSettings.Length > 0)
                {
                    // The caption row uses plain TextCells, so UpdateInfo passes over it and reads
                    // only the tag rows below.
                    m_groupingGrid.AddRowBasedOnCells(
                        groupTitle,
                        new TextCell(null, true),
                        new TextCell(Strings.TagName, true),
                        new TextCell(Strings.Value, true));
                    // One row per configured setting. For example, with 3 settings and 1 saved
                    // replacement, the rows show the saved text, then "", then "".
                    for (var i = 0; i < connector.TagNamesChangeSettings.Length; i++)
                    {
                        string value = string.Empty;
                        // Saved replacements may be fewer than the settings; missing ones show as
                        // empty.
                        if (i < infoConnector.TagNames.Count)
                        {
                            // Saved entries are paired with settings by position only. The saved
                            // Value is not compared with the setting's Value.
                            value = infoConnector.TagNames[i].Key;
                        }

                        // The label shows the setting's Key, while UpdateInfo pairs the typed text
                        // with the setting's Value.
                        m_groupingGrid.AddRowBasedOnCells(
                            groupTitle,
                            new TextCell(null, false),
                            new TextCell(connector.TagNamesChangeSettings[i].Key, false),
                            new TextEditCell(value, false));
                    }
                }
            }

            // Rows are read-only and only IEditableCell cells are reopened. Grid-level ReadOnly
            // was set false in the constructor so these cell-level settings take effect.
            foreach (DataGridViewRow row in m_groupingGrid.Rows)
            {
                row.ReadOnly = true;
                foreach (DataGridViewCell cell in row.Cells)
                {
                    if (cell is IEditableCell)
                    {
                        cell.ReadOnly = false;
                    }
                }

                ((GroupingGrid.GridRow)row).Group.IsGropDirty = true;
            }

            Invalidate();
            // Every group starts expanded, so all edit cells are visible at once.
            m_groupingGrid.ExpandCollapseAll(expand: true);
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // Negative row index is the column header row, left to default painting.
            if (e.RowIndex < 0)
            {
                return;
            }

            if (m_groupingGrid.Rows[e.RowIndex].Cells[e.ColumnIndex] is IEditableCell)
            {
                // The grid uses FullRowSelect, so the row's selection state decides the
                // background.
                e.PaintBackground(e.CellBounds, m_groupingGrid.Rows[e.RowIndex].Selected);
                using (Pen pen = new Pen(Color.Black))
                {
                    // A 2-pixel inset frame marks cells the user can edit.
                    e.Graphics.DrawRectangle(pen, e.CellBounds.X + 2, e.CellBounds.Y + 2, e.CellBounds.Width - 4, e.CellBounds.Height - 4);
                }
                e.PaintContent(e.CellBounds);
                // Stops the grid from painting the cell again over the frame.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copies grid values back into m_infoConnectors. It walks rows in display order and
        /// assumes each connector's rows are contiguous, appear in list order and carry that
        /// connector's title. Two connectors with the same title would merge.
        /// </summary>
        private void UpdateInfo()
        {
            // stepRow is not reset for each connector. Each connector resumes at the first row its
            // predecessor did not consume.
            int stepRow = 0;
            foreach (var infoConnector in m_infoConnectors)
            {
                var connector = infoConnector.Connector;
                var text = $"{connector.ProjectItem.Name}.{connector.FullName}";

                int propertyStep = 0;
                var nameAndsearchingStrings = new List<KeyValuePair<string, string>>();
                for (; m_groupingGrid.Rows.Count > stepRow; stepRow++)
                {
                    var groupRow = m_groupingGrid.Rows[stepRow] as GroupingGrid.GridRow;
                    // Rows that are not GridRow are stepped over without ending this connector's
                    // block.
                    if (groupRow == null)
                    {
                        continue;
                    }

                    // A different title ends this connector. The loop exits without incrementing,
                    // so the next connector starts on this row.
                    if (groupRow.Group.GroupTitle != text)
                    {
                        break;
                    }

                    foreach (DataGridViewCell cell in groupRow.Cells)
                    {
                        var editCell = cell as CheckEditCell;
                        // Each group has one CheckEditCell, and a non-bool value leaves IsStart as
                        // it was.
                        if (editCell != null && editCell.Value is bool)
                        {
                            infoConnector.IsStart = (bool)editCell.Value;
                        }

                        // The Name, ServerName and Computer values are plain TextCells, so this
                        // cast skips them.
                        var textCell = cell as TextEditCell;
                        if (textCell != null && textCell.Value is string)
                        {
                            // Only TextEditCell rows count, so propertyStep lines up with
                            // TagNamesChangeSettings. Key is the text the user typed and Value is
                            // the configured search string. A tag row whose value is no longer a
                            // string is skipped without advancing propertyStep.
                            nameAndsearchingStrings.Add(
                                new KeyValuePair<string, string>((string)textCell.Value,
                                    connector.TagNamesChangeSettings[propertyStep].Value));
                            propertyStep++;
                        }
                    }
                }

                // The whole list is replaced. A connector with no tag settings ends with an empty
                // list.
                infoConnector.TagNames = nameAndsearchingStrings;
            }
        }

        private void OnOKButton(object sender, EventArgs e)
        {
            // Must run before saving, or the file gets the values from before editing.
            UpdateInfo();
            // The same sync id as GetTagNamePartToChange, so reading and writing the shared file
            // don't overlap.
            using (FileSync fileSync = new FileSync(ConfigFileSyncGuid))
            {
                // Every connector is written into the file named from the first connector, the
                // same file GetTagNamePartToChange reads.
                var config = HostConfiguration.OpenCustomConfiguration(
                    TagNamesChangeConfigurationSection.CreateConfigFileName(m_infoConnectors[0].Connector));
                // The section name must match the one read in GetTagNamePartToChange.
                var section = (TagNamesChangeConfigurationSection)config.GetSection("tagNamesChange");
                if (section == null)
                {
                    section = new TagNamesChangeConfigurationSection();
                    config.Sections.Add("tagNamesChange", section);
                }

                foreach (var infoConnector in m_infoConnectors)
                {
                    // Entries are keyed by the owning tree node's Id as a string, and new entries
                    // store the same string. Owner must be an ObjectTreeNode or the cast throws.
                    var settings = section.Servers[((Ralvatix.ObjectModel.Trees.ObjectTreeNode)infoConnector.Connector.Owner).Id.ToString()];
                    if (settings == null)
                    {
                        settings = new TagNamesChangeConfigurationElement()
                        {
                            ServerIdAndComputer = ((Ralvatix.ObjectModel.Trees.ObjectTreeNode)infoConnector.Connector.Owner).Id.ToString()
                        };

                        section.Servers.Add(settings);
                    }

                    // Saved replacements are overwritten with this connector's current list. The
                    // single check box sets the show flag on every connector's entry alike.
                    settings.TagNamesChangeSettings = infoConnector.TagNames.ToArray();
                    // The check box means "don't show again", so the stored flag is its inverse.
                    settings.IsShowTagNamesChangeDialog = !m_showWindowCheckbox.Checked;
                    settings.IsStartConnector = infoConnector.IsStart;
                }

                // A failed save is only logged, and the dialog still closes with OK.
                try
                {
                    config.Save();
                }
                catch (Exception exception)
                {
                    Log.TraceError(OPCClientLog.Trace, exception, this);
                }
            }
        }

        /// <summary>
        /// The select button takes Checked rather than Enabled so it stays clickable to switch mask
        /// mode back on.
        /// </summary>
        private void EnableControls(bool flag)
        {
            m_maskEdit.Enabled = flag;
            m_selectByMaskButton.Checked = flag;
            m_checkByMaskButton.Enabled = flag;
            m_uncheckByMaskButton.Enabled = flag;
        }

        /// <summary>
        /// With mask mode off every title matches. The mask is a wildcard pattern tested against
        /// the group title "ProjectItem.FullName".
        /// </summary>
        private bool CheckRegexpMask(string itemName)
        {
            if (!m_maskEdit.Enabled && !m_selectByMaskButton.Checked)
            {
                return true;
            }

            return RegexUtilities.IsMatchWildCard(m_maskString, itemName, RegexOptions.None);
        }

        private void OnListCommandsToolBar(object sender, ToolStripItemClickedEventArgs e)
        {
            // Commits a pending cell edit so the command below works on current values.
            m_groupingGrid.EndEdit();
            // Items are compared by reference against the toolbar fields.
            if (e.ClickedItem == m_selectByMaskButton)
            {
                // Toggles mask mode: on only when the button is pressed and the edit box is
                // currently disabled.
                EnableControls(m_selectByMaskButton.Pressed && !m_maskEdit.Enabled);
                // Returns keyboard focus from the toolbar to the grid.
                m_groupingGrid.Focus();
                return;
            }

            if (e.ClickedItem == m_checkByMaskButton)
            {
                SelectByMask(state: true);
                return;
            }

            if (e.ClickedItem == m_uncheckByMaskButton)
            {
                SelectByMask(state: false);
                return;
            }

            if (e.ClickedItem == m_checkAllButton)
            {
                SetAllConnectorsStartStatus(state: true);
                return;
            }

            if (e.ClickedItem == m_uncheckAllButton)
            {
                SetAllConnectorsStartStatus(state: false);
            }
        }

        /// <summary>
        /// Only the grid cells change; m_infoConnectors takes the values in UpdateInfo when OK is
        /// clicked.
        /// </summary>
        private void SetAllConnectorsStartStatus(bool state)
        {
            // The wait cursor lasts only for the loop and is restored when the using block ends.
            using (new AutoWaitCursor())
            {
                // Every group is changed, whatever the mask says.
                foreach (var infoGroup in m_groupingGrid.Groups)
                {
                    int index = infoGroup.Value.Index;
                    // Index + 5 assumes the group's rows keep the order FillGroupingGrid adds them
                    // (column header, Name, ServerName, Computer, IsStart). That puts the start
                    // check box five rows after the group's Index row, and Cells[2] is the third
                    // cell passed to AddRowBasedOnCells. Adding or reordering rows there breaks
                    // this and the same offset in SelectByMask.
                    m_groupingGrid.Rows[index + 5].Cells[2].Value = state;
                }
            }

            m_groupingGrid.Focus();
        }

        private void SelectByMask(bool state)
        {
            // Unlike SetAllConnectorsStartStatus, this runs without a wait cursor and does not
            // move focus.
            foreach (var infoGroup in m_groupingGrid.Groups)
            {
                var group = infoGroup.Value;
                string groupTitle = group.GroupTitle;
                // The title tested is the same "ProjectItem.FullName" string that FillGroupingGrid
                // used for the group.
                if (CheckRegexpMask(groupTitle))
                {
                    int index = group.Index;
                    // Same row offset and cell index as in SetAllConnectorsStartStatus.
                    m_groupingGrid.Rows[index + 5].Cells[2].Value = state;
                }
            }
        }

        private void OnMaskTextChanged(object sender, EventArgs e)
        {
            // The field is read only when a by-mask command runs, so it always holds the latest
            // text.
            m_maskString = m_maskEdit.Text;
        }

        /// <summary>
        /// Returns without touching the file unless some connector has IsOpenTagNamesChangeDialog
        /// set. Otherwise it loads saved values into infos and may show the dialog. The FileSync
        /// scope covers the whole modal dialog, including the FileSync that OnOKButton opens inside
        /// it.
        /// </summary>
        public static void GetTagNamePartToChange(List<OPCDAConnectorManager.OPCDAConnectorTagRenameInfo> infos)
        {
            // An empty list also returns here, so infos[0] below always exists.
            if (infos.Find(info => info.Connector.IsOpenTagNamesChangeDialog) == null)
            {
                return;
            }

            using (FileSync fileSync = new FileSync(ConfigFileSyncGuid))
            {
                // The first connector names the file for the whole list, as in OnOKButton.
                var fileName = TagNamesChangeConfigurationSection.CreateConfigFileName(infos[0].Connector);
                var config = HostConfiguration.OpenCustomConfiguration(fileName);
                var section = (TagNamesChangeConfigurationSection)config.GetSection("tagNamesChange");
                // The dialog opens when the file has no section yet, when any connector has no
                // saved entry, or when any saved entry asks to be shown.
                bool isOpen = section == null;
                // With no section, the loop is skipped and the infos keep the caller's values.
                if (!isOpen)
                {
                  // There is no break once isOpen turns true, so every info still gets its saved
                  // values loaded.
                  foreach (var info in infos)
                  {
                    // Defaults for a connector without a saved entry: it starts, with no tag
                    // replacements.
                    info.IsStart = true;
                    // Reset before the lookup, so values the caller set earlier are discarded
                    // whenever the section exists.
                    info.TagNames = new List<KeyValuePair<string, string>>();

                    var connector = info.Connector;
                    // Same key that OnOKButton uses when it writes the entry.
                    var settings = section.Servers[((Ralvatix.ObjectModel.Trees.ObjectTreeNode)connector.Owner).Id.ToString()];
                    if (settings == null)
                    {
                      isOpen = true;
                      // For example, a connector added since the last save keeps IsStart true and
                      // an empty list, and it forces the dialog open.
                      continue;
                    }
                
                    info.IsStart = settings.IsStartConnector;
                    // A null saved array leaves TagNames as the empty list.
                    if (settings.TagNamesChangeSettings != null)
                    {
                      info.TagNames.AddRange(settings.TagNamesChangeSettings);
                    }
                
                    if (!isOpen && settings.IsShowTagNamesChangeDialog)
                    {
                      isOpen = true;
                    }
                  }
                }
                
                // Without UI the loaded settings are used as they stand.
                if (isOpen && HostConfiguration.Instance.IsUIEnabled)
                {
                    using (var dialog = new ChangeTagNamesDialog(infos))
                    {
                        // The result is not checked. After OK, infos already hold the grid values
                        // from UpdateInfo; after Cancel, they keep what was loaded above.
                        dialog.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// components owns the image list created in InitializeComponent, so disposing it frees the
        /// toolbar images.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most layout values come from the form's resources through ApplyResources. The grid is
        /// set ReadOnly here, and the constructor turns that off afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeTagNamesDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            m_cancelButton = new System.Windows.Forms.Button();
            m_OKButton = new System.Windows.Forms.Button();
            m_bottomLabel = new System.Windows.Forms.Label();
            m_showWindowCheckbox = new System.Windows.Forms.CheckBox();
            m_helpProvider = new System.Windows.Forms.HelpProvider();
            m_groupingGrid = new Ralvatix.Tools.UIBlocks.GroupingGrid();
            m_listCommandsToolBar = new System.Windows.Forms.ToolStrip();
            m_maskEdit = new System.Windows.Forms.ToolStripTextBox();
            m_selectByMaskButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            m_checkByMaskButton = new System.Windows.Forms.ToolStripButton();
            m_uncheckByMaskButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            m_checkAllButton = new System.Windows.Forms.ToolStripButton();
            m_uncheckAllButton = new System.Windows.Forms.ToolStripButton();
            m_commandsToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(m_groupingGrid)).BeginInit();
            m_listCommandsToolBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_cancelButton
            // 
            m_cancelButton.AccessibleDescription = null;
            m_cancelButton.AccessibleName = null;
            resources.ApplyResources(m_cancelButton, "m_cancelButton");
            m_cancelButton.BackgroundImage = null;
            m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            m_cancelButton.Font = null;
            m_helpProvider.SetHelpKeyword(m_cancelButton, null);
            m_helpProvider.SetHelpNavigator(m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
            m_helpProvider.SetHelpString(m_cancelButton, null);
            m_cancelButton.Name = "m_cancelButton";
            m_helpProvider.SetShowHelp(m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // m_OKButton
            // 
            m_OKButton.AccessibleDescription = null;
            m_OKButton.AccessibleName = null;
            resources.ApplyResources(m_OKButton, "m_OKButton");
            m_OKButton.BackgroundImage = null;
            m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            m_OKButton.Font = null;
            m_helpProvider.SetHelpKeyword(m_OKButton, null);
            m_helpProvider.SetHelpNavigator(m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
            m_helpProvider.SetHelpString(m_OKButton, null);
            m_OKButton.Name = "m_OKButton";
            m_helpProvider.SetShowHelp(m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            m_OKButton.UseVisualStyleBackColor = true;
            m_OKButton.Click += OnOKButton;
            // 
            // m_bottomLabel
            // 
            m_bottomLabel.AccessibleDescription = null;
            m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(m_bottomLabel, "m_bottomLabel");
            m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            m_bottomLabel.Font = null;
            m_helpProvider.SetHelpKeyword(m_bottomLabel, null);
            m_helpProvider.SetHelpNavigator(m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
            m_helpProvider.SetHelpString(m_bottomLabel, null);
            m_bottomLabel.Name = "m_bottomLabel";
            m_helpProvider.SetShowHelp(m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
            // 
            // m_showWindowCheckbox
            // 
            m_showWindowCheckbox.AccessibleDescription = null;
            m_showWindowCheckbox.AccessibleName = null;
            resources.ApplyResources(m_showWindowCheckbox, "m_showWindowCheckbox");
            m_showWindowCheckbox.BackgroundImage = null;
            m_showWindowCheckbox.Font = null;
            m_helpProvider.SetHelpKeyword(m_showWindowCheckbox, null);
            m_helpProvider.SetHelpNavigator(m_showWindowCheckbox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_showWindowCheckbox.HelpNavigator"))));
            m_helpProvider.SetHelpString(m_showWindowCheckbox, null);
            m_showWindowCheckbox.Name = "m_showWindowCheckbox";
            m_helpProvider.SetShowHelp(m_showWindowCheckbox, ((bool)(resources.GetObject("m_showWindowCheckbox.ShowHelp"))));
            m_showWindowCheckbox.UseVisualStyleBackColor = true;
            // 
            // m_helpProvider
            // 
            m_helpProvider.HelpNamespace = null;
            // 
            // m_groupingGrid
            // 
            m_groupingGrid.AccessibleDescription = null;
            m_groupingGrid.AccessibleName = null;
            m_groupingGrid.AllowUserToAddRows = false;
            m_groupingGrid.AllowUserToDeleteRows = false;
            m_groupingGrid.AllowUserToOrderColumns = true;
            m_groupingGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(m_groupingGrid, "m_groupingGrid");
            m_groupingGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            m_groupingGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            m_groupingGrid.BackgroundImage = null;
            m_groupingGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            m_groupingGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            m_groupingGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
            m_groupingGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            m_groupingGrid.Font = null;
            m_groupingGrid.GridColor = System.Drawing.SystemColors.GrayText;
            m_helpProvider.SetHelpKeyword(m_groupingGrid, null);
            m_helpProvider.SetHelpNavigator(m_groupingGrid, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_groupingGrid.HelpNavigator"))));
            m_helpProvider.SetHelpString(m_groupingGrid, null);
            m_groupingGrid.MultiSelect = false;
            m_groupingGrid.Name = "m_groupingGrid";
            m_groupingGrid.ReadOnly = true;
            m_groupingGrid.RowHeadersVisible = false;
            m_groupingGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            m_groupingGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            m_helpProvider.SetShowHelp(m_groupingGrid, ((bool)(resources.GetObject("m_groupingGrid.ShowHelp"))));
            m_groupingGrid.StretchColIndex = 0;
            // 
            // m_listCommandsToolBar
            // 
            m_listCommandsToolBar.AccessibleDescription = null;
            m_listCommandsToolBar.AccessibleName = null;
            resources.ApplyResources(m_listCommandsToolBar, "m_listCommandsToolBar");
            m_listCommandsToolBar.BackColor = System.Drawing.SystemColors.Control;
            m_listCommandsToolBar.BackgroundImage = null;
            m_listCommandsToolBar.Font = null;
            m_listCommandsToolBar.GripMargin = new System.Windows.Forms.Padding(0);
            m_helpProvider.SetHelpKeyword(m_listCommandsToolBar, null);
            m_helpProvider.SetHelpNavigator(m_listCommandsToolBar, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_listCommandsToolBar.HelpNavigator"))));
            m_helpProvider.SetHelpString(m_listCommandsToolBar, null);
            m_listCommandsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            m_maskEdit,
            m_selectByMaskButton,
            toolStripSeparator2,
            m_checkByMaskButton,
            m_uncheckByMaskButton,
            toolStripSeparator1,
            m_checkAllButton,
            m_uncheckAllButton});
            m_listCommandsToolBar.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            m_listCommandsToolBar.Name = "m_listCommandsToolBar";
            m_listCommandsToolBar.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(OnListCommandsToolBar);
            m_helpProvider.SetShowHelp(m_listCommandsToolBar, ((bool)(resources.GetObject("m_listCommandsToolBar.ShowHelp"))));
            // 
            // m_maskEdit
            // 
            m_maskEdit.AccessibleDescription = null;
            m_maskEdit.AccessibleName = null;
            resources.ApplyResources(m_maskEdit, "m_maskEdit");
            m_maskEdit.Name = "m_maskEdit";
            m_maskEdit.TextChanged += OnMaskTextChanged;
            // 
            // m_selectByMaskButton
            // 
            m_selectByMaskButton.AccessibleDescription = null;
            m_selectByMaskButton.AccessibleName = null;
            resources.ApplyResources(m_selectByMaskButton, "m_selectByMaskButton");
            m_selectByMaskButton.BackgroundImage = null;
            m_selectByMaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            m_selectByMaskButton.Name = "m_selectByMaskButton";
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.AccessibleDescription = null;
            toolStripSeparator2.AccessibleName = null;
            resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
            toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // m_checkByMaskButton
            // 
            m_checkByMaskButton.AccessibleDescription = null;
            m_checkByMaskButton.AccessibleName = null;
            resources.ApplyResources(m_checkByMaskButton, "m_checkByMaskButton");
            m_checkByMaskButton.BackgroundImage = null;
            m_checkByMaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            m_checkByMaskButton.Name = "m_checkByMaskButton";
            // 
            // m_uncheckByMaskButton
            // 
            m_uncheckByMaskButton.AccessibleDescription = null;
            m_uncheckByMaskButton.AccessibleName = null;
            resources.ApplyResources(m_uncheckByMaskButton, "m_uncheckByMaskButton");
            m_uncheckByMaskButton.BackgroundImage = null;
            m_uncheckByMaskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            m_uncheckByMaskButton.Name = "m_uncheckByMaskButton";
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.AccessibleDescription = null;
            toolStripSeparator1.AccessibleName = null;
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // m_checkAllButton
            // 
            m_checkAllButton.AccessibleDescription = null;
            m_checkAllButton.AccessibleName = null;
            resources.ApplyResources(m_checkAllButton, "m_checkAllButton");
            m_checkAllButton.BackgroundImage = null;
            m_checkAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            m_checkAllButton.Name = "m_checkAllButton";
            // 
            // m_uncheckAllButton
            // 
            m_uncheckAllButton.AccessibleDescription = null;
            m_uncheckAllButton.AccessibleName = null;
            resources.ApplyResources(m_uncheckAllButton, "m_uncheckAllButton");
            m_uncheckAllButton.BackgroundImage = null;
            m_uncheckAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            m_uncheckAllButton.Name = "m_uncheckAllButton";
            // 
            // m_commandsToolBarImageList
            // 
            m_commandsToolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_commandsToolBarImageList.ImageStream")));
            m_commandsToolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
            m_commandsToolBarImageList.Images.SetKeyName(0, "EditMask.ico");
            m_commandsToolBarImageList.Images.SetKeyName(1, "CheckByMask.ico");
            m_commandsToolBarImageList.Images.SetKeyName(2, "UnCheckByMask.ico");
            m_commandsToolBarImageList.Images.SetKeyName(3, "CheckAll.ico");
            m_commandsToolBarImageList.Images.SetKeyName(4, "UnCheckAll.ico");
            // 
            // ChangeTagNamesDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(m_listCommandsToolBar);
            this.Controls.Add(m_groupingGrid);
            this.Controls.Add(m_showWindowCheckbox);
            this.Controls.Add(m_bottomLabel);
            this.Controls.Add(m_OKButton);
            this.Controls.Add(m_cancelButton);
            this.Font = null;
            m_helpProvider.SetHelpKeyword(this, null);
            m_helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            m_helpProvider.SetHelpString(this, null);
            this.MinimizeBox = false;
            this.Name = "ChangeTagNamesDialog";
            m_helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            ((System.ComponentModel.ISupportInitialize)(m_groupingGrid)).EndInit();
            m_listCommandsToolBar.ResumeLayout(false);
            m_listCommandsToolBar.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Does not implement IEditableCell, so FillGroupingGrid leaves it read-only and
        /// OnCellPainting draws no frame.
        /// </summary>
        internal class TextCell : DataGridViewTextBoxCell
        {
            public TextCell(string text, bool header)
            {
                // Null becomes an empty string so UpdateInfo's string check still sees the cell.
                Value = text ?? string.Empty;
                if (header)
                {
                    // Header rows take the control color so they stand apart from data rows.
                    Style.BackColor = SystemColors.Control;
                }
            }
        }

        /// <summary>
        /// Differs from TextCell only by IEditableCell. Because of it, FillGroupingGrid makes the
        /// cell writable, OnCellPainting frames it and UpdateInfo reads it as tag text.
        /// </summary>
        internal class TextEditCell : TextCell, IEditableCell
        {
            public TextEditCell(string text, bool header)
                : base(text, header)
            {
            }
        }

        /// <summary>
        /// IEditableCell marks cells left writable and framed when painted.
        /// </summary>
        internal class CheckEditCell : DataGridViewCheckBoxCell, IEditableCell
        {
            public CheckEditCell(bool value)
            {
                // Stored as a bool, which UpdateInfo requires before it copies the value to
                // IsStart.
                Value = value;
            }
        }
    }
}
