/*
 * Shows active alarm conditions as a project tree beside a virtual-mode grid, and lets the user
 * acknowledge them. The tree supplies the data: its update event sets the grid's row count, and
 * the grid then pulls each cell through GetConditionValue from the tree's selected alarms, so a
 * grid row index is a position in that list. The toolbar and the row context menu start three
 * acknowledge paths: checked tree alarms, all alarms per project item, and selected grid rows.
 * Each path checks reservation permission, asks for acknowledger data, calls the project item's
 * acknowledgement service, and reports collected exceptions as one warning. Column layout is
 * loaded in OnLoad and saved by SaveColumns under the same key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Settings;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Reservation;

namespace Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design
{
    /// <summary>
    /// Control that shows active alarms
    /// </summary>
    public sealed class ActiveAlarmConditionsWindow : UserControl
    {
        #region Constants

        /// <summary>
        /// Starting width of the tree panel and the minimum width ShowTree opens to. It is also the
        /// default width of the sub-condition name column.
        /// </summary>
        private const int InitialLeftPanelWidth = 200;

        #endregion

        #region Fields

        /// <summary>
        /// Stored left panel width before hide it
        /// </summary>
        private int _restorePanelWidth;

        /// <summary>
        /// Container for the designer-created components; Dispose releases it.
        /// </summary>
        private IContainer components;

        private DataGridView m_dgvActiveAlarms;
        private SplitContainer m_splitContainer;
        /// <summary>
        /// Source of every row in the grid. GetSelectedAlarms gives the list that grid rows index
        /// into, GetCheckedAlarms gives the set for "acknowledge selected", and GetActiveAlarms
        /// gives the per-item sets for "acknowledge all".
        /// </summary>
        private ActiveAlarmsTree m_tvProjectTree;
        private StatusStrip m_statusBar;
        private ToolStripStatusLabel m_tblReady;
        private ToolBar m_toolBar;
        private ToolBarButton m_showTreeButton;
        private ToolBarButton m_ackSelectedButton;
        private ToolBarButton m_ackAllButton;
        private ImageList m_toolBarImages;
        private ImageList m_projectTreeImageList;
        /// <summary>
        /// Frozen first grid column. GetConditionValue recognises it by index rather than by name
        /// and fills it with a state icon.
        /// </summary>
        private DataGridViewImageColumn m_colStateImage;
        private ToolBarButton m_toolButton;
        private ContextMenuStrip m_contextMenu;
        private ToolStripMenuItem m_menuItem;

        #endregion

        #region Constructors

        /// <summary>
        /// Image list keys and tooltips are set after InitializeComponent because the lists and
        /// buttons are created there. The tree starts visible, so IsShowTree is set directly
        /// without calling ShowTree.
        /// </summary>
        public ActiveAlarmConditionsWindow()
        {
            InitializeComponent();

            InitProjectTreeImageList();
            InitToolbarButtonsToolTips();
            IsShowTree = true;

            m_contextMenu.Opening += m_contextMenu_Opening;
        }

        #endregion

        #region Public properties
        
        [Browsable(false)]
        public bool IsShowTree { get; private set; }
        #endregion

        #region Public methods

        /// <summary>
        /// Reopens the tree panel. It first sets the splitter to at least InitialLeftPanelWidth,
        /// then uncollapses the panel, then returns to the stored width. For example, a stored
        /// width of 150 is set to 200 first and then back to 150.
        /// </summary>
        public void ShowTree()
        {
            // expand the splitter up to initial left panel with then return splitter to remember position
            m_splitContainer.SplitterDistance = Math.Max(_restorePanelWidth, InitialLeftPanelWidth);
            m_splitContainer.Panel1Collapsed = false;
            // Before HideTree has ever run, _restorePanelWidth is still 0 and is applied here as
            // is.
            m_splitContainer.SplitterDistance = _restorePanelWidth;
            IsShowTree = true;
            // Image index 4 marks the shown state and index 3 the hidden state, matching the
            // toggle in HideTree.
            m_showTreeButton.ImageIndex = 4;
        }

        public void HideTree()
        {
            // The width is captured before collapsing so ShowTree can restore it.
            _restorePanelWidth = m_splitContainer.SplitterDistance;
            m_splitContainer.Panel1Collapsed = true;
            IsShowTree = false;
            m_showTreeButton.ImageIndex = 3;
        }

        public void SaveColumns()
        {
            // Uses the same key as the LoadColumns call in OnLoad, so a saved layout is found
            // again on the next load.
            AlarmsWindowStateHelper.SaveColumns("Ralvatix.ObjectModel", m_dgvActiveAlarms.Columns);
        }
        
        #endregion

        #region Protected methods

        /// <summary>
        /// Runs once the control is loaded. It sets the initial splitter position, restores or
        /// creates the columns, then starts the tree's data source.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Renderer.SetContextMenuStripRenderer(m_contextMenu);

            // init splitter
            m_splitContainer.SplitterDistance = InitialLeftPanelWidth;

            // load stored columns and sizes
            if (!AlarmsWindowStateHelper.LoadColumns("Ralvatix.ObjectModel", m_dgvActiveAlarms))
            {
                // Default columns are named by ActiveAlarmColumnType.ToString(), which
                // GetConditionValue relies on to map a column back to a value.
                CreateDefaultColumns();
            }

            // Subscribes before OpenSource so the first data update already sets the grid's row
            // count.
            m_tvProjectTree.UpdateData += DataUpdated;
            m_tvProjectTree.OpenSource();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Enables the single acknowledge menu item only if at least one selected row holds an
        /// alarm that requires acknowledgement and is not yet acked. Each row index is looked up in
        /// a fresh copy of the tree's selected alarms.
        /// </summary>
        private void m_contextMenu_Opening(object sender, CancelEventArgs e)
        {
            bool enabled = false;

            foreach (DataGridViewRow row in m_dgvActiveAlarms.SelectedRows)
            {
                List<ActiveAlarm> alarmsList = new List<ActiveAlarm>(m_tvProjectTree.GetSelectedAlarms());
                ActiveAlarm alarm = alarmsList[row.Index];
                if (alarm.Alarm != null && alarm.Alarm.AcknowledgeRequired && !alarm.Alarm.Acked)
                {
                    enabled = true;
                }
            }

            m_menuItem.Enabled = enabled;
        }

        /// <summary>
        /// Virtual-mode callback: the grid stores no values and asks for each visible cell when it
        /// paints.
        /// </summary>
        private void m_dgvActiveAlarms_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = GetConditionValue(e.RowIndex, e.ColumnIndex);
        }

        private void m_dgvActiveAlarms_MouseClick(object sender, MouseEventArgs e)
        {
            // A click inside the top-left corner cell, within the row header width and the column
            // header height, auto-sizes every column to fit all cells and the header.
            if (e.X <= m_dgvActiveAlarms.RowHeadersWidth && e.Y <= m_dgvActiveAlarms.ColumnHeadersHeight)
            {
                foreach (DataGridViewColumn column in m_dgvActiveAlarms.Columns)
                {
                    column.Width = column.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
                }
            }
        }

        /// <summary>
        /// Right-clicking an unselected row makes it the only selected row, so the context menu and
        /// its acknowledge action apply to the row under the mouse. Right-clicking a row that is
        /// already selected keeps a multi-row selection.
        /// </summary>
        private void m_dgvActiveAlarms_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // if right mouse button on cell and mouse on non-selected row then
            // deselect current selected rows 
            // and select row under the mouse
            if (e.Button == MouseButtons.Right)
            {
                // A negative row index means the column header was clicked, and selection is left
                // unchanged.
                if (e.RowIndex >= 0 && !m_dgvActiveAlarms.Rows[e.RowIndex].Selected)
                {
                    foreach (DataGridViewRow row in m_dgvActiveAlarms.SelectedRows)
                        row.Selected = false;
                    m_dgvActiveAlarms.Rows[e.RowIndex].Selected = true;
                }
            }
        }

        /// <summary>
        /// Acknowledges the alarms checked in the tree, not the rows selected in the grid.
        /// </summary>
        private void OnAckSelectedButton(object sender, EventArgs e)
        {
            bool accept = false;
            // accept is reassigned for each normal project item that offers the reservation
            // service, so the value after the loop comes from the last such item. If no item
            // qualifies, nothing is acknowledged.
            foreach (IProjectItem projectItem in ActiveAlarmHelper.ProjectItems)
            {
                if (projectItem != null && projectItem.ProjectItemType == ProjectItemType.Normal)
                {
                    IReservationPermissions reservationPermissions
                        = projectItem.GetService(typeof (IReservationPermissions)) as IReservationPermissions;
                    if (reservationPermissions != null)
                    {
                        accept = reservationPermissions.CheckUserFunctionPremission();
                    }
                }
            }

            if (accept)
            {
                // Check - is at least one checked alarm waiting for acknowledgement?
                if (CheckSelectAcknowledgeRequired())
                {
                    string acknowledgerId;
                    string comment;
                    Exception error;

                    // A false result with no error is returned without a warning.
                    // GetAcknowledgerUserData leaves the error null when GetUserData returns false
                    // without throwing.
                    if (!GetAcknowledgerUserData(out error, out acknowledgerId, out comment))
                    {
                        if (error != null)
                        {
                            ObjectModelLog.Trace.TraceWarning(error, 
                                Shell.Instance.MainFrame as IWin32Window);
                        }

                        return;
                    }

                    // The Where lambda writes the alarm's failure into the captured error variable
                    // and Select reads it right away. LINQ streams each element through both steps
                    // before the next, so each Select sees the error of its own alarm.
                    List<Exception> errors
                        = m_tvProjectTree.GetCheckedAlarms()
                                         .Where(alarm => !AckCondition(alarm, acknowledgerId, comment, out error))
                                         .Select(alarm => error)
                                         .ToList();

                    if (errors.Count > 0)
                    {
                        ObjectModelLog.Trace.TraceWarning(new CompoundException(errors),
                            Shell.Instance.MainFrame as IWin32Window);
                    }
                }
            }
        }

        /// <summary>
        /// Acknowledges every active alarm of every project item by going through AckConditions per
        /// item. A failing item does not stop the remaining items.
        /// </summary>
        private void OnAckAllButton(object sender, EventArgs e)
        {
            bool accept = false;
            foreach (IProjectItem projectItem in ActiveAlarmHelper.ProjectItems)
            {
                if (projectItem != null && projectItem.ProjectItemType == ProjectItemType.Normal)
                {
                    IReservationPermissions reservationPermissions
                        = projectItem.GetService(typeof(IReservationPermissions)) as IReservationPermissions;
                    if (reservationPermissions != null)
                    {
                        accept = reservationPermissions.CheckUserFunctionPremission();
                    }
                }
            }

            // The permission result here comes from the same last-item loop as in
            // OnAckSelectedButton.
            if (accept)
            {
                // Check - is any alarm waiting for acknowledgement?
                if (CheckAllAcknowledgeRequired())
                {
                    string acknowledgerId;
                    string comment;
                    Exception error;

                    if (!GetAcknowledgerUserData(out error, out acknowledgerId, out comment))
                    {
                        if (error != null)
                        {
                            ObjectModelLog.Trace.TraceWarning(error,
                                Shell.Instance.MainFrame as IWin32Window);
                        }

                        return;
                    }

                    List<Exception> errors = new List<Exception>();
                    foreach (IProjectItem projectItem in ActiveAlarmHelper.ProjectItems)
                    {
                        IList<Exception> projectItemErrors;
                        // Acknowledging runs per project item because AckConditions looks up one
                        // acknowledgement service for the whole set.
                        if (!AckConditions(projectItem, m_tvProjectTree.GetActiveAlarms(projectItem), acknowledgerId, comment, out projectItemErrors))
                        {
                            errors.AddRange(projectItemErrors);
                        }
                    }

                    if (errors.Count > 0)
                    {
                        ObjectModelLog.Trace.TraceWarning(new CompoundException(errors),
                            Shell.Instance.MainFrame as IWin32Window);
                    }
                }
            }
        }

        private void OnToolButton(object sender, EventArgs e)
        {
            using (AlarmsWindowColumnEditor editor = new AlarmsWindowColumnEditor(m_dgvActiveAlarms))
            {
                editor.ShowDialog(this);
            }
        }

        private void ToolBarOnButtonClick(object sender, ToolBarButtonClickEventArgs toolBarButtonClickEventArgs)
        {
            // The case numbers are positions in m_toolBar.Buttons, which InitializeComponent fills
            // in the order show tree, ack selected, ack all, column editor. Reordering those
            // buttons changes which handler runs.
            switch (m_toolBar.Buttons.IndexOf(toolBarButtonClickEventArgs.Button))
            {
                case 0:
                    OnShowTreeButton(sender, toolBarButtonClickEventArgs);
                    break;
                case 1:
                    OnAckSelectedButton(sender, toolBarButtonClickEventArgs);
                    break;
                case 2:
                    OnAckAllButton(sender, toolBarButtonClickEventArgs);
                    break;
                case 3:
                    OnToolButton(sender, toolBarButtonClickEventArgs);
                    break;
            }
        }

        private void OnShowTreeButton(object sender, EventArgs e)
        {
            if (IsShowTree)
            {
                HideTree();
            }
            else
            {
                ShowTree();
            }
        }


        /// <summary>
        /// In virtual mode, setting RowCount sizes the grid to the tree's selection. Invalidate
        /// makes it ask again for every visible cell through CellValueNeeded.
        /// </summary>
        private void DataUpdated(object sender, EventArgs e)
        {
            m_dgvActiveAlarms.RowCount = m_tvProjectTree.SelectedAlarmsCount;
            m_dgvActiveAlarms.Invalidate();
        }

        /// <summary>
        /// Acknowledges the grid rows that are currently selected. It does not check first whether
        /// any of them needs acknowledgement; AckCondition skips the ones that do not.
        /// </summary>
        private void m_menuItem_Click(object sender, EventArgs e)
        {
            bool accept = false;
            foreach (IProjectItem projectItem in ActiveAlarmHelper.ProjectItems)
            {
                if (projectItem != null && projectItem.ProjectItemType == ProjectItemType.Normal)
                {
                    IReservationPermissions reservationPermissions
                        = projectItem.GetService(typeof(IReservationPermissions)) as IReservationPermissions;
                    if (reservationPermissions != null)
                    {
                        accept = reservationPermissions.CheckUserFunctionPremission();
                    }
                }
            }

            if (!accept)
            {
                return;
            }

            string acknowledgerId;
            string comment;
            Exception error;

            if (!GetAcknowledgerUserData(out error, out acknowledgerId, out comment))
            {
                if (error != null)
                {
                    ObjectModelLog.Trace.TraceWarning(error,
                        Shell.Instance.MainFrame as IWin32Window);
                }

                return;
            }

            // The list is copied once, so every selected row index is resolved against the same
            // snapshot during this acknowledgement.
            List<ActiveAlarm> alarmsList = new List<ActiveAlarm>(m_tvProjectTree.GetSelectedAlarms());

            // Row indexes map directly to alarmsList positions, because GetConditionValue builds
            // grid rows from the same GetSelectedAlarms order.
            List<Exception> errors
                = m_dgvActiveAlarms.SelectedRows.Cast<DataGridViewRow>()
                                   .Where(row => !AckCondition(alarmsList[row.Index], acknowledgerId, comment, out error))
                                   .Select(row => error)
                                   .ToList();
                        
            if (errors.Count > 0)
            {
                ObjectModelLog.Trace.TraceWarning(new CompoundException(errors), 
                    Shell.Instance.MainFrame as IWin32Window);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true if any alarm checked in the tree requires acknowledgement and is not yet
        /// acked. Alarms with a null Alarm are ignored.
        /// </summary>
        private bool CheckSelectAcknowledgeRequired()
        {
            bool acceped = false;
            
            List<ActiveAlarm> selectedItemsAlarms = new List<ActiveAlarm>(m_tvProjectTree.GetCheckedAlarms());

            if (selectedItemsAlarms.Count > 0)
            {
                foreach (ActiveAlarm alarm in selectedItemsAlarms)
                {
                    if (alarm.Alarm != null)
                    {
                        if (alarm.Alarm.AcknowledgeRequired && !alarm.Alarm.Acked)
                        {
                            acceped = true;
                        }
                    }
                }
            }
            return acceped;
        }

        /// <summary>
        /// Same test as CheckSelectAcknowledgeRequired, but over the active alarms of every project
        /// item.
        /// </summary>
        private bool CheckAllAcknowledgeRequired()
        {
            bool acceped = false;

            foreach (IProjectItem projectItem in ActiveAlarmHelper.ProjectItems)
            {
                IList<ActiveAlarm> alarmsList = m_tvProjectTree.GetActiveAlarms(projectItem);
                if (alarmsList.Count > 0)
                {
                    foreach (ActiveAlarm alarm in alarmsList)
                    {
                        if (alarm.Alarm != null)
                        {
                            if (alarm.Alarm.AcknowledgeRequired && !alarm.Alarm.Acked)
                            {
                                acceped = true;
                            }
                        }
                    }
                }
            }
            return acceped;
        }

        /// <summary>
        /// Builds the fallback column set when no stored layout loads. Each Name is the enum
        /// value's text, so TryGetColumnType can parse it back.
        /// </summary>
        private void CreateDefaultColumns()
        {
            m_dgvActiveAlarms.Columns.AddRange(
                new DataGridViewTextBoxColumn
                {
                    Name = ActiveAlarmColumnType.ConditionName.ToString(),
                    HeaderText = ActiveAlarmColumnTypeHelper.GetDisplayName(ActiveAlarmColumnType.ConditionName),
                    Width = 100, ReadOnly = true
                },
                new DataGridViewTextBoxColumn
                {
                    Name = ActiveAlarmColumnType.CondLastActive.ToString(),
                    HeaderText = ActiveAlarmColumnTypeHelper.GetDisplayName(ActiveAlarmColumnType.CondLastActive),
                    Width = 100, ReadOnly = true
                },
                new DataGridViewTextBoxColumn
                {
                    Name = ActiveAlarmColumnType.Quality.ToString(),
                    HeaderText = ActiveAlarmColumnTypeHelper.GetDisplayName(ActiveAlarmColumnType.Quality),
                    Width = 100, ReadOnly = true
                },
                new DataGridViewTextBoxColumn
                {
                    Name = ActiveAlarmColumnType.SubConditionName.ToString(),
                    HeaderText = ActiveAlarmColumnTypeHelper.GetDisplayName(ActiveAlarmColumnType.SubConditionName),
                    Width = InitialLeftPanelWidth, ReadOnly = true
                },
                new DataGridViewTextBoxColumn
                {
                    Name = ActiveAlarmColumnType.SubConditionSeverity.ToString(),
                    HeaderText = ActiveAlarmColumnTypeHelper.GetDisplayName(ActiveAlarmColumnType.SubConditionSeverity),
                    Width = 100, ReadOnly = true
                }
            );
        }

        /// <summary>
        /// Resolves one cell from the tree's selected alarms. A row past the end of the list or a
        /// null entry gives an empty cell. The state column gets an icon; the condition name column
        /// gets the ActiveAlarm's own name; other columns are parsed from their Name into an
        /// ActiveAlarmColumnType and formatted from the IAlarmCondition.
        /// </summary>
        private object GetConditionValue(int rowIndex, int colIndex)
        {
            // The list is rebuilt for every cell request, so values always reflect the tree's
            // current selection.
            List<ActiveAlarm> alarmsList = new List<ActiveAlarm>(m_tvProjectTree.GetSelectedAlarms());
            if (rowIndex >= alarmsList.Count)
            {
                return null;
            }

            ActiveAlarm condition = alarmsList[rowIndex];
            if (condition == null)
            {
                return null;
            }

            IAlarmCondition alarmCondition = condition.Alarm;
            // The state column is matched first by index, so its designer name never reaches the
            // enum parsing below.
            if (colIndex == m_colStateImage.Index)
            {
                if (alarmCondition == null)
                {
                    return null;
                }
                // An active, acked alarm shows "ActiveAckedAlarm", an active, unacked one shows
                // "ActiveAlarm", and any inactive one shows "InactiveAlarm". These keys are added
                // in InitProjectTreeImageList.
                if (alarmCondition.Active)
                {
                    return alarmCondition.Acked ? m_projectTreeImageList.Images["ActiveAckedAlarm"]
                        : m_projectTreeImageList.Images["ActiveAlarm"];
                }
                return m_projectTreeImageList.Images["InactiveAlarm"];
            }
            // Condition name comes from the ActiveAlarm and not from the IAlarmCondition, so it
            // shows even when Alarm is null.
            if (m_dgvActiveAlarms.Columns[colIndex].Name == ActiveAlarmColumnType.ConditionName.ToString())
                return condition.Name;

            ActiveAlarmColumnType columnType;
            if (ActiveAlarmColumnTypeHelper.TryGetColumnType(m_dgvActiveAlarms.Columns[colIndex].Name, out columnType))
            {
                return ActiveAlarmColumnTypeHelper.GetStringValue(alarmCondition, columnType);
            }
            // Columns whose names do not parse as an ActiveAlarmColumnType stay blank.
            return null;
        }

        /// <summary>
        /// Acknowledges a single alarm through its owning project item's service. A null alarm and
        /// an alarm that needs no acknowledgement both count as success. A missing service or a
        /// thrown exception returns false, with the cause in error.
        /// </summary>
        private static bool AckCondition(ActiveAlarm alarm, string acknowledgerId, string comment, out Exception error)
        {
            error = null;
            if (alarm == null)
            { return true; }

            IProjectItem projectItem = alarm.OwnedNode.ProjectItem;

            IAlarmAcknowledgementService alarmAcknowledgementService
                = projectItem.GetService(typeof(IAlarmAcknowledgementService)) as IAlarmAcknowledgementService;
            if (alarmAcknowledgementService == null)
            {
                error = new Exception(string.Format(Strings.AcknowledgementServiceNotFound, projectItem.Name));
                return false;
            }

            try
            {
                if (alarm.Alarm != null
                    && alarm.Alarm.AcknowledgeRequired
                    && !alarm.Alarm.Acked)
                {
                    // The owned node is cast to ITaggedObjectTreeNode because the service takes
                    // that type.
                    alarmAcknowledgementService.AckCondition((Trees.ITaggedObjectTreeNode)alarm.OwnedNode,
                        alarm.TagName, alarm.Alarm,
                        acknowledgerId, comment);
                }
                return true;
            }
            catch (Exception e)
            {
                error = e;
                return false;
            }
        }

        /// <summary>
        /// Acknowledges a batch of alarms of one project item. An exception from one alarm is
        /// collected and the loop goes on with the rest. Returns true only when errors stays empty.
        /// </summary>
        private static bool AckConditions(IProjectItem projectItem, IEnumerable<ActiveAlarm> alarms, string acknowledgerId, string comment, out IList<Exception> errors)
        {
            errors = new List<Exception>();

            IAlarmAcknowledgementService alarmAcknowledgementService
                = projectItem.GetService(typeof(IAlarmAcknowledgementService)) as IAlarmAcknowledgementService;
            if (alarmAcknowledgementService == null)
            {
                // With no service, nothing in the batch is attempted and the single error stands
                // for the whole item.
                errors.Add(new Exception(string.Format(Strings.AcknowledgementServiceNotFound, projectItem.Name)));
                return false;
            }

            foreach (ActiveAlarm alarm in alarms)
            {
                try
                {
                    // This test checks only AcknowledgeRequired, not Acked.
                    if (alarm.Alarm.AcknowledgeRequired)
                    {
                        alarmAcknowledgementService.AckCondition((Trees.ITaggedObjectTreeNode)alarm.OwnedNode, 
                            alarm.TagName, alarm.Alarm, 
                            acknowledgerId, comment);
                    }
                }
                catch (Exception e)
                {
                    errors.Add(e);
                }
            }

            return errors.Count == 0;
        }

        /// <summary>
        /// Collects the acknowledger id and comment for the active project's login user. Outputs
        /// start as empty strings, so callers get defined values on every failure path.
        /// </summary>
        private static bool GetAcknowledgerUserData(out Exception error, out string acknowledgerId, out string comment)
        {
            acknowledgerId = string.Empty;
            comment = string.Empty;

            // A null project returns with the error that GetProject set.
            Project activeProject = GetProject(out error);
            if (activeProject == null)
            {
                return false;
            }

            // Get ILoginUser.
            ILoginUser loginUser
                = (ILoginUser)activeProject.GetService(typeof(ILoginUser));

            if (loginUser == null)
            {
                error = new Exception(string.Format(Strings.LoginServiceNotFound, activeProject.Name));
                return false;
            }

            try
            {
                // A thrown exception is turned into error. A plain false result leaves error null,
                // which callers treat as a silent stop.
                return AckConditionsServiceHelper.GetUserData(loginUser, true, false, out acknowledgerId, out comment);
            }
            catch (Exception e)
            {
                error = e;
                return false;
            }
        }

        /// <summary>
        /// Returns Project.Instance and sets error only when it is null. The caller decides what to
        /// do with a missing project.
        /// </summary>
        private static Project GetProject(out System.Exception error)
        {
            error = null;

            // Get the ActiveProject.
            Project activeProject = Project.Instance;
            if (activeProject == null)
            {
                error = new Exception(Strings.ProjectNotFound);
            }

            return activeProject;
        }

        #endregion

        private void m_dgvActiveAlarms_SelectionChanged(object sender, EventArgs e)
        {
            // The context menu is attached only while rows are selected, so right-clicking an
            // empty grid opens no menu.
            m_dgvActiveAlarms.ContextMenuStrip = (m_dgvActiveAlarms.SelectedRows.Count > 0 ? m_contextMenu : null);
        }

        /// <summary>
        /// Disposes the designer's component container, which owns the image lists and the context
        /// menu, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Methods

        /// <summary>
        /// Adds the icons under keys that GetConditionValue looks up by name. The tree uses the
        /// same list through its ImageList, set in InitializeComponent.
        /// </summary>
        private void InitProjectTreeImageList()
        {
            // Add Images of ProjectTree 16x16
            this.m_projectTreeImageList.Images.Add("Project", LR.GetIcon("Project.ico"));
            this.m_projectTreeImageList.Images.Add("ProjectItem", LR.GetIcon("ProjectItem.ico"));
            this.m_projectTreeImageList.Images.Add("Folder", LR.GetIcon("Folder.ico"));
            this.m_projectTreeImageList.Images.Add("Object", LR.GetIcon("TaggedObject.ico"));
            this.m_projectTreeImageList.Images.Add("Tag", LR.GetIcon("Tag.ico"));
            this.m_projectTreeImageList.Images.Add("Alarm", LR.GetIcon("AlarmConditionType.ico"));
            this.m_projectTreeImageList.Images.Add("ActiveAlarm", LR.GetIcon("ActiveAlarm.ico"));
            this.m_projectTreeImageList.Images.Add("ActiveAckedAlarm", LR.GetIcon("AckCondition.ico"));
            this.m_projectTreeImageList.Images.Add("InactiveAlarm", LR.GetIcon("Alarm.ico"));
        }

        /// <summary>
        /// Tooltips come from localized strings rather than from the designer resources.
        /// </summary>
        private void InitToolbarButtonsToolTips()
        {
            m_showTreeButton.ToolTipText = Strings.ShowHideProjectTreeToolTip;
            m_ackSelectedButton.ToolTipText = Strings.AckSelectedAlarmsToolTip;
            m_ackAllButton.ToolTipText = Strings.AckAllAlarmsToolTip;
            m_toolButton.ToolTipText = Strings.EditAlarmColumnsToolTip;
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActiveAlarmConditionsWindow));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_tvProjectTree = new ActiveAlarmsTree();
            this.m_projectTreeImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_dgvActiveAlarms = new System.Windows.Forms.DataGridView();
            this.m_colStateImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.m_contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_menuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_toolBar = new System.Windows.Forms.ToolBar();
            this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
            this.m_showTreeButton = new System.Windows.Forms.ToolBarButton();
            this.m_ackSelectedButton = new System.Windows.Forms.ToolBarButton();
            this.m_ackAllButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolButton = new System.Windows.Forms.ToolBarButton();
            this.m_statusBar = new System.Windows.Forms.StatusStrip();
            this.m_tblReady = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvActiveAlarms)).BeginInit();
            this.m_contextMenu.SuspendLayout();
            this.m_statusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.Controls.Add(this.m_tvProjectTree);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_dgvActiveAlarms);
            this.m_splitContainer.Panel2.ForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // m_tvProjectTree
            // 
            this.m_tvProjectTree.CheckBoxes = true;
            resources.ApplyResources(this.m_tvProjectTree, "m_tvProjectTree");
            this.m_tvProjectTree.HideSelection = false;
            this.m_tvProjectTree.ImageList = this.m_projectTreeImageList;
            this.m_tvProjectTree.Name = "m_tvProjectTree";
            // 
            // m_projectTreeImageList
            // 
            this.m_projectTreeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.m_projectTreeImageList, "m_projectTreeImageList");
            this.m_projectTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_dgvActiveAlarms
            // 
            this.m_dgvActiveAlarms.AllowUserToAddRows = false;
            this.m_dgvActiveAlarms.AllowUserToDeleteRows = false;
            this.m_dgvActiveAlarms.AllowUserToOrderColumns = true;
            this.m_dgvActiveAlarms.BackgroundColor = System.Drawing.SystemColors.Window;
            this.m_dgvActiveAlarms.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_dgvActiveAlarms.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_dgvActiveAlarms.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_colStateImage});
            this.m_dgvActiveAlarms.ContextMenuStrip = this.m_contextMenu;
            resources.ApplyResources(this.m_dgvActiveAlarms, "m_dgvActiveAlarms");
            this.m_dgvActiveAlarms.Name = "m_dgvActiveAlarms";
            this.m_dgvActiveAlarms.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_dgvActiveAlarms.ShowEditingIcon = false;
            this.m_dgvActiveAlarms.VirtualMode = true;
            this.m_dgvActiveAlarms.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_dgvActiveAlarms_MouseClick);
            this.m_dgvActiveAlarms.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.m_dgvActiveAlarms_CellMouseDown);
            this.m_dgvActiveAlarms.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.m_dgvActiveAlarms_CellValueNeeded);
            this.m_dgvActiveAlarms.SelectionChanged += new System.EventHandler(this.m_dgvActiveAlarms_SelectionChanged);
            // 
            // m_colStateImage
            // 
            this.m_colStateImage.Frozen = true;
            this.m_colStateImage.HeaderText = global::Ralvatix.ObjectModel.Resources.Strings.StringAssign4;
            this.m_colStateImage.Name = "m_colStateImage";
            this.m_colStateImage.ReadOnly = true;
            resources.ApplyResources(this.m_colStateImage, "m_colStateImage");
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_menuItem});
            this.m_contextMenu.Name = "m_contextMenu";
            this.m_contextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.m_contextMenu, "m_contextMenu");
            // 
            // m_menuItem
            // 
            resources.ApplyResources(this.m_menuItem, "m_menuItem");
            this.m_menuItem.Name = "m_menuItem";
            this.m_menuItem.Click += new System.EventHandler(this.m_menuItem_Click);
            // 
            // m_toolBar
            // 
            this.m_toolBar.ImageList = this.m_toolBarImages;
            this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_showTreeButton,
            this.m_ackSelectedButton,
            this.m_ackAllButton,
            this.m_toolButton});
            resources.ApplyResources(this.m_toolBar, "m_toolBar");
            this.m_toolBar.Name = "m_toolBar";
            this.m_toolBar.Visible = true;
            this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBarOnButtonClick);
            // 
            // m_toolBarImages
            // 
            this.m_toolBarImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolBarImages.ImageStream")));
            this.m_toolBarImages.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolBarImages.Images.SetKeyName(0, "AckCondition.ico");
            this.m_toolBarImages.Images.SetKeyName(1, "AckAllConditions.ico");
            this.m_toolBarImages.Images.SetKeyName(2, "02933.ico");
            this.m_toolBarImages.Images.SetKeyName(3, "");
            this.m_toolBarImages.Images.SetKeyName(4, "");
            // 
            // m_showTreeButton
            // 
            this.m_showTreeButton.ImageIndex = 4;
            // 
            // m_ackSelectedButton
            // 
            this.m_ackSelectedButton.ImageIndex = 0;
            // 
            // m_ackAllButton
            // 
            this.m_ackAllButton.ImageIndex = 1;
            // 
            // m_toolButton
            // 
            this.m_toolButton.ImageIndex = 2;
            // 
            // m_statusBar
            // 
            this.m_statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_tblReady});
            resources.ApplyResources(this.m_statusBar, "m_statusBar");
            this.m_statusBar.Name = "m_statusBar";
            // 
            // m_tblReady
            // 
            this.m_tblReady.ActiveLinkColor = System.Drawing.Color.Red;
            this.m_tblReady.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
            this.m_tblReady.Name = "m_tblReady";
            this.m_tblReady.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.m_tblReady, "m_tblReady");
            // 
            // ActiveAlarmConditionsWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_toolBar);
            this.Controls.Add(this.m_statusBar);
            this.Name = "ActiveAlarmConditionsWindow";
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_dgvActiveAlarms)).EndInit();
            this.m_contextMenu.ResumeLayout(false);
            this.m_statusBar.ResumeLayout(false);
            this.m_statusBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
