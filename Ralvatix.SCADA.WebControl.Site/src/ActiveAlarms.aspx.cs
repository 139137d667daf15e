/*
 * Drives an alarm page: a tree of projects, items, objects, tags and alarms, a grid of alarms for
 * the chosen tree nodes, a picker for which alarm columns appear, and acknowledgement with a
 * comment. A presentation handler, created lazily per page instance from the HTTP context,
 * supplies tree data, column lists and alarm rows for the current user name and session ID.
 * UpdateAlarmTable stores a fresh table in Session["AlarmTable"], SyncTables combines it with the
 * ViewState selection table, and UpdateGrid binds the result. ViewState also holds the column
 * lists, saved tree state and the ack-all flag. Acknowledging takes two steps: an image button
 * stops the timer and shows the comment panel, then AckButton sends the acknowledgement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Alarms;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class ActiveAlarms : Page
    {
        /// <summary>
        /// Lock object belonging to this page instance; it serializes row marking, timer refresh
        /// and grid rebinding within one request.
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// ViewState keys: the available list holds columns not chosen, the selected list is the
        /// applied set used to query alarms, and the selecting list is the working set edited in
        /// the list boxes until Apply.
        /// </summary>
        public const string AvailableProperties = "AvailableProperties";
        public const string SelectedProperties = "SelectedProperties";
        public const string SelectingProperties = "PropertiesInSelectingProcess";
        public const string TreeViewState = "TreeViewState";
        public const string AckAllAlarm = "AckAllAlarm";

        /// <summary>
        /// Converts the timer interval (milliseconds) to the seconds shown in RefreshTime, and
        /// back.
        /// </summary>
        public const int MilisecondsInSeconds = 1000;

        #region Properties

        /// <summary>
        /// Cached by GetHandler; null until its first successful call.
        /// </summary>
        private Code.ActiveAlarmsPresentationHandler _handler;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Callbacks skip page setup entirely.
            if (IsCallback)
            {
                return;
            }

            // When the request is not valid, load does nothing further and the page renders its
            // markup unbound.
            if (Code.ActiveAlarmsPresentationHandler.IfRequestValid(this.Request))
            {
                // Setup runs only on the first request; postbacks rely on ViewState, Session and
                // the event handlers.
                if (!IsPostBack)
                {
                    try
                    {
                        // For example, a timer Interval of 60000 shows "60"; integer division
                        // turns 1500 into "1".
                        SetRefreshTimeByDefaault();
                        LocalizePage();
                        // The tree is bound first so that SelectRootNode has a node to select.
                        RefreshTree();
                        // Before the root is selected: Mono's TreeView raises SelectedNodeChanged (-> UpdateGrid) on Select().
                        LoadPropertiesList();
                        SelectRootNode();
                        // Binds the grid explicitly, whether or not selecting the root also raised
                        // OnTreeNodeSelectedChanged.
                        UpdateGrid();

                        Title = Strings.ActiveAlarmsPage;
                    }
                    catch (WebControlSessionExpiredException ex)
                    {
                        // An expired session logs out with its message, other security errors log
                        // out plainly, and anything else is traced, added to the context and sent
                        // to the error page.
                        LoginPage.Logout(ex.Message, this.Request);
                    }
                    catch (SecurityException)
                    {
                        LoginPage.Logout();
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.TraceError(ex.ToString());
                        this.Context.AddError(ex);
                        this.Server.Transfer("~/Error.aspx");
                    }
                }
            }
        }

        private void SetRefreshTimeByDefaault()
        {
            RefreshTime.Text = (UpdateAlarmsTableTimer.Interval/MilisecondsInSeconds).ToString();
        }

        /// <summary>
        /// Устанавливает подписи элементов формы в соответствии с выбранной культурой
        /// </summary>
        private void LocalizePage()
        {
            AvailableColumnsHeaderLbl.Text = Strings.AvailableColumnsHeader;
            SelectedColumnsHeaderLbl.Text = Strings.SelectedColumnsHeader;
            PropertyLabel.Text = Strings.VisibleAlarmColumnSettings;
            ApplyButton.Text = Strings.ApplyFilters;
            ImageButtonAckAll.ToolTip = Strings.AckAllConditionsTooltip;
            AckConditions.ToolTip = Strings.AckSelectedConditionTooltip;
            RefreshTimeLabel.Text = Strings.AlarmsRefreshInterval;
            RefreshTime.ToolTip = Strings.RefreshTimeButtonTooltip;
            RequiredValidator.ErrorMessage = Strings.RefreshAlarmRequiredValidatorErrorMess;
            RangeValidator.ErrorMessage = Strings.RefreshAlarmRangeValidatorErrorMess;
        }

        /// <summary>
        /// Обработчик события смены текущей страницы
        /// </summary>
        protected void OnPageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Default paging is cancelled; the grid is rebound by hand because its DataSource is
            // set in code, not by a data source control.
            e.Cancel = true;
            AlarmGridView.PageIndex = e.NewPageIndex;
            UpdateGrid();
        }

        /// <summary>
        /// Обработчик события связывания DataItem с TreeNode
        /// </summary>
        protected void OnTreeNodeDataBounded(object sender, TreeNodeEventArgs e)
        {
            // Nodes without a bound item, or whose item is not a WebAlarmsTreeNode, keep their
            // default image.
            if (e.Node.DataItem == null)
            {
                return;
            }

            WebAlarmsTreeNode item = (e.Node.DataItem as WebAlarmsTreeNode);
            if (item == null)
            {
                return;
            }

            // Any node type not listed here gets no image.
            switch (item.NodeType)
            {
                case AlarmNodeType.Project:
                    e.Node.ImageUrl = "Images/Project.ico";
                    break;
                case AlarmNodeType.ProjectItem:
                    e.Node.ImageUrl = "Images/ProjectItem.ico";
                    break;
                case AlarmNodeType.ObjectTreeNode:
                    e.Node.ImageUrl = "Images/TaggedObject.ico";
                    break;
                case AlarmNodeType.Tag:
                    e.Node.ImageUrl = "Images/Tag.ico";
                    break;
                case AlarmNodeType.Alarm:
                    e.Node.ImageUrl = "Images/Alarm.ico";
                    break;
            }
        }

        /// <summary>
        /// Обработчик события смены выбранного узла
        /// </summary>
        protected void OnTreeNodeSelectedChanged(object sender, EventArgs e)
        {
            // Tree state is saved before the grid is rebuilt from the newly selected node.
            SaveTreeViewState();
            UpdateGrid();
        }

        protected void OnRowCreatedGridView(object sender, GridViewRowEventArgs e)
        {
            // Rows with more than six cells hide cells 2 to 6; rows with six or fewer show every
            // cell.
            if (e.Row.Cells.Count > 6)
            {
                e.Row.Cells[2].Visible = false;
                e.Row.Cells[3].Visible = false;
                e.Row.Cells[4].Visible = false;
                e.Row.Cells[5].Visible = false;
                e.Row.Cells[6].Visible = false;
            }

            if (e.Row.RowType == DataControlRowType.Header)
            {
                // Header captions come from the table stored by UpdateAlarmTable; it is null if no
                // table has been built in this session.
                DataTable alarmTable = this.Session["AlarmTable"] as DataTable;
                foreach (TableCell tableCell in e.Row.Cells)
                {
                    // GetCellIndex returns the position of the current cell, so each header cell
                    // receives its own caption.
                    e.Row.Cells[e.Row.Cells.GetCellIndex(tableCell)].Text = Code.AlarmDataTableHelper.GetColumnHeader(tableCell, alarmTable);
                }
            }
        }

        /// <summary>
        /// Подключает TableObjectDataSource с AlarmTable
        /// </summary>
        protected void OnObjectCreated(object sender, ObjectDataSourceEventArgs e)
        {
            // Only TableObjectDataSource instances receive the alarm table; other objects are left
            // untouched.
            DataSources.TableObjectDataSource objectDataSource = (e.ObjectInstance as DataSources.TableObjectDataSource);
            if (objectDataSource == null)
            {
                return;
            }

            objectDataSource.Table = GetAlarmTable();
            this.Session["dataSource"] = objectDataSource;
        }

        /// <summary>
        /// Обновляет отметку сигнализации в соответствии с состоянием CheckBox.
        /// </summary>
        protected void OnCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // The check box sits inside a grid row, which is its naming container.
            CheckBox checkBox = (CheckBox)sender;
            GridViewRow gridViewRow = (GridViewRow)checkBox.NamingContainer;
            // For example, PageIndex 2, PageSize 10 and RowIndex 3 update table row 23.
            lock (_sync)
            {
                // The row index within the current grid page is offset by the page start, so it
                // indexes the full table used to update the selection table.
                AlarmTableHelper.UpdateMark(GetAlarmTable(), GetSelectedAlarmTable(), AlarmGridView.PageIndex * AlarmGridView.PageSize + gridViewRow.RowIndex, checkBox.Checked);
            }
        }

        protected void OnSelectOneProperties(Object sender, EventArgs e)
        {
            // With nothing selected in the source list, both lists stay as they are.
            if (String.IsNullOrEmpty(SourcePropsListBox.SelectedValue))
            {
                return;
            }

            // The casts assume LoadPropertiesList stored List<string> objects; the lists are
            // edited in place, so the changes persist in ViewState.
            List<string> selectedPropertiesInProgress = (List<String>)ViewState[SelectingProperties];
            List<string> availableProperties = (List<String>)ViewState[AvailableProperties];

            // Add does not check for duplicates, and Remove deletes only the first matching entry.
            selectedPropertiesInProgress.Add(SourcePropsListBox.SelectedValue);
            availableProperties.Remove(SourcePropsListBox.SelectedValue);

            SelectedPropsListBox.DataSource = selectedPropertiesInProgress;
            SelectedPropsListBox.DataBind();

            SourcePropsListBox.DataSource = availableProperties;
            SourcePropsListBox.DataBind();
        }

        protected void OnUnselectOneProperties(Object sender, EventArgs e)
        {
            // With nothing selected in the chosen list, both lists stay as they are.
            if (String.IsNullOrEmpty(SelectedPropsListBox.SelectedValue))
            {
                return;
            }

            List<string> availableProperties = (List<String>)ViewState[AvailableProperties];
            List<string> selectedPropertiesInProgress = (List<String>)ViewState[SelectingProperties];

            availableProperties.Add(SelectedPropsListBox.SelectedValue);
            selectedPropertiesInProgress.Remove(SelectedPropsListBox.SelectedValue);

            SourcePropsListBox.DataSource = availableProperties;
            SourcePropsListBox.DataBind();

            SelectedPropsListBox.DataSource = selectedPropertiesInProgress;
            SelectedPropsListBox.DataBind();
        }

        protected void OnSelectAllProperties(Object sender, EventArgs e)
        {
            List<string> selectedPropertiesInProgress = (List<String>)ViewState[SelectingProperties];
            List<string> availableProperties = (List<String>)ViewState[AvailableProperties];

            // Moves every available column into the working set; with an empty list nothing
            // changes.
            selectedPropertiesInProgress.AddRange(availableProperties);
            availableProperties.Clear();

            SelectedPropsListBox.DataSource = selectedPropertiesInProgress;
            SelectedPropsListBox.DataBind();

            SourcePropsListBox.DataSource = availableProperties;
            SourcePropsListBox.DataBind();
        }

        protected void OnUnselectAllProperties(Object sender, EventArgs e)
        {
            List<String> selectedPropertiesInProgress = (List<String>)ViewState[SelectingProperties];
            List<String> availableProperties = (List<String>)ViewState[AvailableProperties];

            // Returns every working-set column to the available list.
            availableProperties.AddRange(selectedPropertiesInProgress);
            selectedPropertiesInProgress.Clear();

            SelectedPropsListBox.DataSource = selectedPropertiesInProgress;
            SelectedPropsListBox.DataBind();

            SourcePropsListBox.DataSource = availableProperties;
            SourcePropsListBox.DataBind();

        }

        protected void OnApplyPropertiesFilter(Object sender, EventArgs e)
        {
            // Order matters: set the new interval, promote the working set to the applied set,
            // then rebuild the grid with those columns.
            ApplyRefreshTimer();
            ApplySelectionForProperties();
            UpdateGrid();
        }

        /// <summary>
        /// Объявляет новые значения интервала обновления AlarmGridView
        /// </summary>
        private void ApplyRefreshTimer()
        {
            UpdateAlarmsTableTimer.Interval = GetIntervalInMiliseconds();
        }

        private Int32 GetIntervalInMiliseconds()
        {
            // Convert.ToInt32 throws on non-numeric text; for example, "30" gives 30000 ms.
            return Convert.ToInt32(RefreshTime.Text)*MilisecondsInSeconds;
        }

        /// <summary>
        /// Обработчик события тика таймера.
        /// Обновляет Tree, Grid и состояние TreeView
        /// </summary>
        protected void OnTimerTick(object sender, EventArgs e)
        {
            lock (_sync)
            {
                // Without a handler nothing is refreshed; GetHandler has already routed its
                // creation failure to the error page.
                if (GetHandler() == null)
                {
                    return;
                }

                try
                {
                    // Save, rebind, restore: rebinding rebuilds the nodes, so the saved state is
                    // reapplied to keep the user's expansion and selection.
                    SaveTreeViewState();
                    RefreshTree();
                    RestoreTreeViewState();
                    UpdateGrid();
                }
                catch (WebControlSessionExpiredException ex)
                {
                    LoginPage.Logout(ex.Message, this.Request);
                }
                catch (SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                    this.Context.AddError(ex);
                    this.Server.Transfer("~/Error.aspx");
                }
            }
        }

        /// <summary>
        /// Подтвержэдает квитирование сигнализации с выбранными отметками
        /// </summary>
        protected void OnAckSelectedConditions(object sender, ImageClickEventArgs e)
        {
            // The timer stays off while the comment panel is open and is turned back on by the ack
            // or cancel button.
            UpdateAlarmsTableTimer.Enabled = false;
            ConditionComment.Style["display"] = "block";
            // AckButtonClick reads this flag to decide between the marked rows and all rows.
            this.ViewState[AckAllAlarm] = false;
        }

        /// <summary>
        /// Подтвержэдает квитирование сигнализации со всеми отметками
        /// </summary>
        protected void OnAckAllConditions(object sender, ImageClickEventArgs e)
        {
            UpdateAlarmsTableTimer.Enabled = false;
            ConditionComment.Style["display"] = "block";
            this.ViewState[AckAllAlarm] = true;
        }

        protected void AckButtonClick(object sender, EventArgs e)
        {
			// This needs one of the acknowledge image buttons to have set the flag earlier;
			// unboxing a missing value throws.
			bool ackAllAlarm = (bool) ViewState[AckAllAlarm];

            DataTable selectedAlarmsTable = GetSelectedAlarmTable();

            //нажато 'Квитировать все тревоги'
            if (ackAllAlarm)
            {
                // Fills the selection table from every row of the current alarm table.
                AlarmTableHelper.CreateSelectedAllAlarms(GetAlarmTable(), selectedAlarmsTable);
            } 

            // Sends the selection with the comment, then clears it so marks do not carry into the
            // next acknowledgement.
            GetHandler().AckConditions(this.Context.User.Identity.Name, this.Context.Session.SessionID, selectedAlarmsTable, CommentTextBox.Text);
            selectedAlarmsTable.Clear();

            ConditionComment.Style["display"] = "none";

            // Tree and grid are refreshed before the timer is turned back on.
            RefreshTree();
            UpdateGrid();
            UpdateAlarmsTableTimer.Enabled = true;
        }

        protected void CancelAckButtonClick(object sender, EventArgs e)
        {
            // Cancelling leaves the ack flag and the marked rows untouched.
            ConditionComment.Style["display"] = "none";
            UpdateAlarmsTableTimer.Enabled = true;
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            // Tree state is saved at the end of every load, after the control events have run.
            SaveTreeViewState();
        }

        #region Private Methods

        /// <summary>
        /// Обновление табицы сигнализаций
        /// </summary>
        private void UpdateGrid()
        {
            lock (_sync)
            {
                // The table is rebuilt and marks combined before binding, so the grid always shows
                // current data.
                SyncTables();
                AlarmGridView.DataSource = GetAlarmTable();
                AlarmGridView.DataBind();
            }
        }

        /// <summary>
        /// Выделяет первый узел TreeView
        /// </summary>
        private void SelectRootNode()
        {
            // An empty tree leaves nothing selected.
            if ((AlarmTreeView != null) && (AlarmTreeView.Nodes.Count > 0))
            {
                AlarmTreeView.Nodes[0].Select(); 
            }
        }

        /// <summary>
        /// Загружает списки свойств
        /// </summary>
        private void LoadPropertiesList()
        {
            var handler = GetHandler();
            // Default columns depend on the user and the session.
            var selectedProperties = handler.GetDefaultAlarmProperties(Context.User.Identity.Name, Context.Session.SessionID);
            var selectedPropertiesList = new List<String>(selectedProperties);

            // The applied set gets its own copy, so edits to the working set do not reach it until
            // Apply.
            ViewState[SelectedProperties] = selectedPropertiesList;

            SelectedPropsListBox.DataSource = ViewState[SelectingProperties] = selectedProperties;
            SelectedPropsListBox.DataBind();

            var availableProperties = handler.GetAvailableAlarmProperties(Context.User.Identity.Name, Context.Session.SessionID);
            var availablePropertiesList = new List<string>(availableProperties);

            var selectedPropertiesCopy = new List<string>(selectedProperties);
            // For example, available [A, B, C] with defaults [B] leaves [A, C] in the source list.
            selectedPropertiesCopy.ForEach(obj => availablePropertiesList.Remove(obj));

            SourcePropsListBox.DataSource = ViewState[AvailableProperties] = availablePropertiesList;
            SourcePropsListBox.DataBind();
        }

        /// <summary>
        /// Обновление табицы навигации
        /// </summary>
        private void RefreshTree()
        {
            // Each rebind builds a new data source and replaces Session["Tree"].
            AlarmTreeView.DataSource = GetTreeDataSource();
            AlarmTreeView.DataBind();
        }

        private DataTable GetAlarmTable()
        {
            // Null until UpdateAlarmTable has run in this session.
            return Session["AlarmTable"] as DataTable;
        }
        private Code.ActiveAlarmsPresentationHandler GetHandler()
        {
            if (_handler != null)
            {
                return _handler;
            }

            try
            {
                // On failure the error is traced and the page goes to the error page; _handler
                // stays null and null is returned.
                _handler = Code.ActiveAlarmsPresentationHandler.Create(Context);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                this.Context.AddError(ex);
                this.Server.Transfer("~/Error.aspx");
            }
            return _handler;
        }

        /// <summary>
        /// Создает источник данных для Tree
        /// </summary>
        /// <returns>Источник данных для Tree</returns>
        protected IHierarchicalDataSource GetTreeDataSource()
        {
            AlarmHeirarchicalDataSource result;
            var handler = GetHandler();
            if (handler == null)
            {
                // Without a handler, the error goes to the error page and an empty data source is
                // used.
                this.Context.AddError(new ArgumentNullException("handler"));
                this.Server.Transfer("~/Error.aspx");
                result = new AlarmHeirarchicalDataSource();
            }
            else
            {
                result = new AlarmHeirarchicalDataSource
                {
                    DataSource = handler.GetTreeAlarmsDataSource(Context.User.Identity.Name, Context.Session.SessionID)
                };
            }
            // The source is kept in Session and returned from there.
            Session["Tree"] = result;
            return (IHierarchicalDataSource) Session["Tree"];
        }

        /// <summary>
        /// Возвращает таблицу выбранных AlarmTable
        /// </summary>
        /// <returns>таблица выбранных AlarmTable</returns>
        private DataTable GetSelectedAlarmTable()
        {
            // The selection table is created on first use and kept in ViewState, so marks survive
            // postbacks of this page.
            if (ViewState["SelectedAlarms"] == null)
            {
                ViewState["SelectedAlarms"] = AlarmTableHelper.CreateSelectedTable();
            }
            return (DataTable)ViewState["SelectedAlarms"];
        }

        /// <summary>
        /// Описывает действия после выбора свойств.
        /// Активизирует свойства, выбранные на текущий момент обновления страницы.
        /// </summary>
        private void ApplySelectionForProperties()
        {
            // Copies the working set so later list-box edits do not change the applied columns
            // until the next Apply.
            List<String> selectedProperties = new List<String>((List<String>)ViewState[SelectingProperties]);
            ViewState[SelectedProperties] = selectedProperties;
        }

        private void SyncTables()
        {
            // The alarm table is rebuilt first, so MergeTables works with the current alarms.
            UpdateAlarmTable();
            DataTable allTable = GetAlarmTable();
            AlarmTableHelper.MergeTables(GetSelectedAlarmTable(), allTable);
        }

        private void UpdateAlarmTable()
        {
            var handler = GetHandler();
            List<string> selectedProperties = (List<String>)ViewState[SelectedProperties];
            // Each call builds a new tree source; the selected nodes are resolved from
            // AlarmTreeView against it.
            IHierarchicalDataSource hierarchicalData = GetTreeDataSource();

            var selectedNodes = new Code.AlarmTreeViewHelper().GetAlarmsNodes(AlarmTreeView, (AlarmHeirarchicalDataSource)hierarchicalData);

            List<WebAlarmsTreeNode> alarmWebList = new List<WebAlarmsTreeNode>(selectedNodes);          
            // The query covers only the alarms under the selected nodes and only the applied
            // columns.
            var allTable = handler.GetAlarmsDataSource(Context.User.Identity.Name, Context.Session.SessionID, alarmWebList, selectedProperties);
            // The table with the added image column is what the grid and header captions read from
            // Session.
            DataTable alarmTable = Code.AlarmDataTableHelper.AddImageColumn(allTable);

            Session["AlarmTable"] = alarmTable;
        }

        private void SaveTreeViewState()
        {
            // Creates the state object in ViewState on first use, then records the tree into it.
            Code.TreeViewState treeViewState = (Code.TreeViewState)(ViewState[TreeViewState] ?? (ViewState[TreeViewState] = new Code.TreeViewState()));
            treeViewState.Save(AlarmTreeView);
        }

        private void RestoreTreeViewState()
        {
            // With nothing saved, the tree keeps its state from the latest bind.
            if (ViewState[TreeViewState] == null)
            {
                return;
            }

            ((Code.TreeViewState)ViewState[TreeViewState]).Restore(AlarmTreeView);
        }
        #endregion
    }
}
