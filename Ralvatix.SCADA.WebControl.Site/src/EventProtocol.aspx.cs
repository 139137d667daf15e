/*
 * Drives an event-protocol page: a grid of events fed by an ObjectDataSource that receives this
 * page as its config and the presentation handler as its data source. State lives in ViewState
 * under the string keys: filter descriptors and which are applied, the column list being edited
 * and the applied one, the selected filter's name, and the from/count time filter. First load
 * fills defaults, the filter tree and column lists and binds the grid; later postbacks move
 * columns between lists, commit selections on Apply and rebuild the selected filter's condition
 * table on async postbacks. Column and filter edits reach the grid only after Apply copies them
 * into the applied keys.
 */
using System.Diagnostics;
using System.Drawing;
using System.Security;

namespace Ralvatix.SCADA.WebControl.Site
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using AjaxControlToolkit;

    using Code;
    using DataSources;
    using Lib;
    using Lib.Events;

    using App_GlobalResources;

    using Controls;

    using TreeNode = System.Web.UI.WebControls.TreeNode;
    using TreeView = System.Web.UI.WebControls.TreeView;

    public partial class EventProtocolPage : Page, IEventsDataSourceConfig
    {
        #region Fields
        /// <summary>
        /// String keys for this page's ViewState entries; SelectingProperties holds the column list
        /// edited in the picker, while SelectedProperties holds what was last applied.
        /// </summary>
        public const string AvailableProperties = "AvailableProperties";
        public const string SelectedProperties = "SelectedProperties";
        public const string SelectingProperties = "PropertiesInSelectingProcess";
        public const string SelectedFilters = "SelectedFilters";
        public const string Filters = "Filters";
        public const string SelectedFilter = "SelectedFilter";
        public const string PagerInfo = "PagerInfo";
        public const string FromCountFilter = "FromCountFilter";
        public const string PrevFromCountFilter = "PrevFromCountFilter";  
        /// <summary>
        /// Set to true when a node in the filter tree is selected.
        /// </summary>
        public bool LoadFilter = false;

        /// <summary>
        /// Cached by GetHandler for the life of this page instance, so a request creates at most
        /// one handler once creation succeeds.
        /// </summary>
        private EventProtocolPresentationHandler _handler = null;
        #endregion
        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!EventProtocolPresentationHandler.IfRequestValid(Request)) return;

            if (IsPostBack == false)
            {                
                try
                {                    
                    // A default from/count filter is stored as the current filter, which
                    // ApplyFromCountFilter later compares against.
                    var fromTimeCount = new EventFilterConditionDescriptorFromTimeCount();                    
                    SetFromCountFilter(fromTimeCount);
                    //create prev from count filter
                    ViewState[PrevFromCountFilter] = fromTimeCount;

                    // Default range: the From box shows yesterday's date and the To box today's,
                    // while both time selectors take the current time, so at 09:15 GetFromTime and
                    // GetToTime give yesterday 09:15 to today 09:15.
                    var now = DateTime.Now;
                    var dayBefore = now.AddDays(-1);
                    FilterFromTimeSelector.Date = now;
                    // The readonly attribute stops users typing free text into the date boxes.
                    FilterFromTextBox.Attributes.Add("readonly", "readonly");
                    FilterToTextBox.Attributes.Add("readonly", "readonly");
                    FilterFromTextBox.Text = dayBefore.ToShortDateString();
                    FilterToTextBox.Text = now.ToShortDateString();
                    FilterToTimeSelector.Date = now;
                    // Default row count; BuildFromCountFilter parses this text and falls back to 0
                    // when it is not a number.
                    CountTextBox.Text = "1000";

                    // Columns and filters are put into ViewState before RefreshEventTable binds
                    // the grid, whose data source is handed this page as its config.
                    LocalizePage();
                    LoadFilters();
                    LoadPropertiesList();
                    RefreshEventTable();
                    Title = App_GlobalResources.Strings.EventsProtocolPageTitle;

                }
                catch (WebControlSessionExpiredException ex)
                {
                    // An expired session logs out with its message, a SecurityException logs out
                    // plainly, and any other failure is traced, recorded and transferred to the
                    // error page.
                    LoginPage.Logout(ex.Message, Request);
                }
                catch (SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                    Context.AddError(ex);
                    Server.Transfer("~/Error.aspx");
                }
            }
            else if (ScriptManager.IsInAsyncPostBack == true)
            {
                // Controls added to FilterConditionsTable in code are not kept between requests,
                // so each async postback re-creates them during Load.
                RefreshFilterConditions();
            }
        }
             
        /// <summary>
        /// Replaces the current from/count filter; GetFromCountFilter returns it afterwards.
        /// </summary>
        private void SetFromCountFilter(EventFilterConditionDescriptorFromTimeCount fromTimeCount)
        {
            ViewState[FromCountFilter] = fromTimeCount;
        }

        /// <summary>
        /// Runs only on first load; the texts set here are kept across postbacks by the controls'
        /// ViewState.
        /// </summary>
        private void LocalizePage()
        {
            PropertyLabel.Text = Strings.VisibleAlarmColumnSettings;
            AvailableColumnsHeaderLbl.Text = Strings.AvailableColumnsHeader;
            SelectedColumnsHeaderLbl.Text = Strings.SelectedColumnsHeader;
            FiltersListHeaderLabel.Text = Strings.FiltersListHeader;
            FilterDescLabel.Text = Strings.FilterDescriptionHeader;
            ApplySettingsButton.Text = App_GlobalResources.Strings.ApplyFilters;

            FilterFromLabel.Text = Strings.TimeFrom;
            FilterToLabel.Text = Strings.TimeTo;
            UseDatetimeNowLabel.Text = Strings.UseDatetimeNow;
            FilterFromCountLabelCount.Text = Strings.FilterFromCountLabelCount;
            ApplyCommonFiltersLbl.Text = Strings.ApplyCommonFilters;
            ApplyFromTimeCountFilter.Text = Strings.ApplyFromTimeCountFilter;
                        
            RangeValidatorCount.ErrorMessage = Strings.RangeValidatorCountErrorMessage;
        }

        /// <summary>
        /// With no filter chosen yet there is nothing to rebuild; otherwise the stored name picks
        /// the descriptor whose conditions are re-created.
        /// </summary>
        private void RefreshFilterConditions()
        {
            if (ViewState[SelectedFilter] == null)
            {
                return;
            }

            UpdateFilterConditionsTable(ViewState[SelectedFilter] as string);
        }

        /// <summary>
        /// Runs after Load and after postback event handlers, so the grid binds with whatever the
        /// handlers just stored. Full requests always rebind; an async postback rebinds only when
        /// the Apply button, the refresh timer or the from/count Apply button caused it, so
        /// column-picker moves do not requery the events.
        /// </summary>
        protected override void OnLoadComplete(EventArgs e)
        {         
            if (ScriptManager.IsInAsyncPostBack == false)
            {
                RefreshEventTable();
                return;
            }

            if (ScriptManager.AsyncPostBackSourceElementID == ApplySettingsButton.ID ||
                ScriptManager.AsyncPostBackSourceElementID == UpdateEventsGridTimer.ID ||
                ScriptManager.AsyncPostBackSourceElementID == ApplyFromTimeCountFilter.ID)
            {
                RefreshEventTable();
            }
        }

        /// <summary>
        /// Keeps the handler's filter descriptors in ViewState for later lookups by name, adds one
        /// tree node per descriptor, and starts with no applied filters.
        /// </summary>
        private void LoadFilters()
        {
            var filters = GetHandler().GetFilters();
            ViewState[Filters] = filters;
                        
            foreach (var settings in filters)
            {
                FiltersCheckList.Nodes.Add(CreateTreeNode(settings));                
            }

            ViewState[SelectedFilters] = new List<string> { };
        }

        private static TreeNode CreateTreeNode(EventFilterDescriptor settings)
        {
            // The node text is the descriptor name, which later lookups through FindDescriptor use
            // as the key.
            return new TreeNode(settings.Name);
        }

        /// <summary>
        /// Returns the applied column list, not the one being edited; it is null if ViewState holds
        /// no list under that key.
        /// </summary>
        public IEnumerable<string> GetSelectedColumns()
        {
            return ViewState[SelectedProperties] as List<string>;
        }

        /// <summary>
        /// Every filter's Enable flag is reset and then set for applied nodes, so the descriptors
        /// stored in ViewState hold the current selection.
        /// </summary>
        public IEnumerable<EventFilterDescriptor> GetSelectedFilters()
        {
            var allFilters = ViewState[Filters] as IEnumerable<EventFilterDescriptor>;
            var selectedFiters = new List<EventFilterDescriptor>();
            // A missing applied list counts as empty, so every filter ends disabled and none are
            // returned.
            var appliedNames = ViewState[SelectedFilters] as List<string> ?? new List<string>();
            
            new List<EventFilterDescriptor>(allFilters).ForEach(set => set.Enable = false);

            // Walks the tree, so the result follows tree order rather than the order of the
            // applied names.
            foreach (TreeNode node in FiltersCheckList.Nodes)
            {
                if (appliedNames.Contains(node.Text) == false)
                {
                    continue;
                }

                var actualSettings = allFilters.FindDescriptor(node.Text);
                // An applied node whose text matches no descriptor throws here.
                ConstraintUtilities.NotNull(actualSettings, "descriptor");
                actualSettings.Enable = true;
                selectedFiters.Add(actualSettings);
            }

            return selectedFiters;
        }

        /// <summary>
        /// Returns the filter last stored by SetFromCountFilter, or null if none is stored.
        /// </summary>
        public EventFilterConditionDescriptorFromTimeCount GetFromCountFilter()
        {
            return ViewState[FromCountFilter] as EventFilterConditionDescriptorFromTimeCount;
        }


        /// <summary>
        /// Builds a fresh filter from the form: From and To are converted from local time to UTC,
        /// UseNowTime follows its checkbox, Count is the parsed text (0 for empty or non-numeric
        /// input such as "12a"), and Enable follows the apply checkbox.
        /// </summary>
        public EventFilterConditionDescriptorFromTimeCount BuildFromCountFilter()
        {                  
            int count = 0;

            var fromTimeCount = new EventFilterConditionDescriptorFromTimeCount();

            fromTimeCount.From = GetFromTime().ToUniversalTime();
            fromTimeCount.To = GetToTime().ToUniversalTime();
            fromTimeCount.UseNowTime = ApplyFilterFromToCheckBox.Checked;

            int.TryParse(CountTextBox.Text, out count);
            fromTimeCount.Count = count;
            fromTimeCount.Enable = ApplyFilterCheckBox.Checked;
            
            return fromTimeCount;
        }

        /// <summary>
        /// Takes the date from the text box and hour and minute from the time selector, with
        /// seconds set to zero; an empty box falls back to today's date, and text DateTime.Parse
        /// cannot read throws. The box is written with ToShortDateString and read with Parse, both
        /// in the current culture.
        /// </summary>
        private DateTime GetFromTime()
        {
            var date = string.IsNullOrEmpty(FilterFromTextBox.Text) ? DateTime.Now : DateTime.Parse(FilterFromTextBox.Text);
            return new DateTime(date.Year, date.Month, date.Day, FilterFromTimeSelector.Date.Hour, FilterFromTimeSelector.Date.Minute, 0);
        }

        /// <summary>
        /// Same combination as GetFromTime for the end of the range, using the To box and selector.
        /// </summary>
        private DateTime GetToTime()
        {
            var date = string.IsNullOrEmpty(FilterToTextBox.Text) ? DateTime.Now : DateTime.Parse(FilterToTextBox.Text);
            return new DateTime(date.Year, date.Month, date.Day, FilterToTimeSelector.Date.Hour, FilterToTimeSelector.Date.Minute, 0);
        }

        /// <summary>
        /// The handler's default columns become the edited list, and the available list is every
        /// available column minus those defaults, removing one matching entry per default.
        /// </summary>
        private void LoadPropertiesList()
        {   
            var handler = GetHandler();
            var columns = handler.GetDefaultEventsColumns(Context.User.Identity.Name, Context.Session.SessionID);

            SelectedPropsListBox.DataSource = ViewState[SelectingProperties] = columns;
            SelectedPropsListBox.DataBind();
            // Copies the edited list into the applied key, so the defaults are in effect before
            // any Apply.
            ApplySelectionForProperties();

            var available = handler.GetAvailableEventsColumns(Context.User.Identity.Name, Context.Session.SessionID);
            var availableProperties = new List<string>(available);

            new List<string>(columns).ForEach((obj) => { availableProperties.Remove(obj); });
            SourcePropsListBox.DataSource = ViewState[AvailableProperties] = availableProperties;
            SourcePropsListBox.DataBind();
        }    
        
        /// <summary>
        /// Rebinding the grid makes its ObjectDataSource run its select again.
        /// </summary>
        private void RefreshEventTable()
        {            
            EventsGridView.DataBind();
        }

        /// <summary>
        /// Returns the cached handler, creating it on first use; if creation throws, the error is
        /// traced, recorded on the context and the request transfers to the error page.
        /// </summary>
        private EventProtocolPresentationHandler GetHandler()
        {
            if (_handler != null)
            {
                return _handler;
            }

            try
            {
                _handler = EventProtocolPresentationHandler.Create(Context);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                Context.AddError(ex);                
                Server.Transfer("~/Error.aspx");
            }

            return _handler;
        }

        /// <summary>
        /// The applied filters are the texts of all checked top-level tree nodes;
        /// GetSelectedFilters matches them against the stored descriptors.
        /// </summary>
        private void ApplySelectionForFilters()
        {
            var filters = FiltersCheckList.Nodes.Cast<TreeNode>()
                                          .Where(node => node.Checked)
                                          .Select(node => node.Text).ToList();

            ViewState[SelectedFilters] = filters;
        }

        /// <summary>
        /// Copies the edited list into a new list, so later picker moves do not change the applied
        /// columns until the next Apply.
        /// </summary>
        private void ApplySelectionForProperties()
        {
            var properties = new List<string>(ViewState[SelectingProperties] as IEnumerable<string>);
            ViewState[SelectedProperties] = properties;
        }

        /// <summary>
        /// Moves the highlighted available column to the end of the edited list; both lists are
        /// changed in place inside ViewState, so no reassignment is needed, and both boxes are
        /// rebound. Nothing happens when no item is highlighted.
        /// </summary>
        protected void OnSelectOneProperties(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SourcePropsListBox.SelectedValue))
            {
                return;
            }

            var selecting = ViewState[SelectingProperties] as List<string>;
            var available = ViewState[AvailableProperties] as List<string>;
            selecting.Add(SourcePropsListBox.SelectedValue);
            available.Remove(SourcePropsListBox.SelectedValue);

            SelectedPropsListBox.DataSource = selecting;
            SelectedPropsListBox.DataBind();

            SourcePropsListBox.DataSource = available;
            SourcePropsListBox.DataBind();
        }

        /// <summary>
        /// Reverse of OnSelectOneProperties: the highlighted edited column goes back to the end of
        /// the available list.
        /// </summary>
        protected void OnUnselectOneProperties(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SelectedPropsListBox.SelectedValue))
            {
                return;
            }

            var available = ViewState[AvailableProperties] as List<string>;
            var selecting = ViewState[SelectingProperties] as List<string>;
            available.Add(SelectedPropsListBox.SelectedValue);
            selecting.Remove(SelectedPropsListBox.SelectedValue);

            SourcePropsListBox.DataSource = available;
            SourcePropsListBox.DataBind();

            SelectedPropsListBox.DataSource = selecting;
            SelectedPropsListBox.DataBind();               
        }

        /// <summary>
        /// Appends every available column to the edited list, after its existing entries, and
        /// empties the available list.
        /// </summary>
        protected void OnSelectAllProperties(object sender, EventArgs e)
        {
            var selecting = ViewState[SelectingProperties] as List<string>;
            var available = ViewState[AvailableProperties] as List<string>;
            selecting.AddRange(available);
            available.Clear();

            SelectedPropsListBox.DataSource = selecting;
            SelectedPropsListBox.DataBind();

            SourcePropsListBox.DataSource = available;
            SourcePropsListBox.DataBind();
        }

        /// <summary>
        /// Reverse move: all edited columns are appended to the available list, leaving the edited
        /// list empty.
        /// </summary>
        protected void OnUnselectAllProperties(object sender, EventArgs e)
        {
            var selecting = ViewState[SelectingProperties] as List<string>;
            var available = ViewState[AvailableProperties] as List<string>;
            available.AddRange(selecting);
            selecting.Clear();

            SelectedPropsListBox.DataSource = selecting;
            SelectedPropsListBox.DataBind();

            SourcePropsListBox.DataSource = available;
            SourcePropsListBox.DataBind();            
        }

        /// <summary>
        /// Commits the picker's list and the checked filter nodes into the applied ViewState keys;
        /// the grid shows them once OnLoadComplete rebinds it.
        /// </summary>
        protected void OnApplyViewColumnsFilter(object sender, EventArgs e)
        {
            ApplySelectionForProperties();
            ApplySelectionForFilters();
        }
        
        /// <summary>
        /// Any row with more than three cells, header and footer included, loses its first two
        /// columns; rows of three or fewer keep all cells.
        /// </summary>
        protected void OnRowCreatedGridView(object sender, GridViewRowEventArgs e)
        {
            // hide filter and id columns
            if (e.Row.Cells.Count > 3)
            {
                e.Row.Cells[0].Visible = false;
                e.Row.Cells[1].Visible = false;
            }

            // set color
            if (e.Row.DataItemIndex != -1 && e.Row.DataItem != null)
            {
                Color rowBackColor = EventDataTableHelper.GetRowBackColor(e.Row.DataItem);
                if (rowBackColor != Color.Empty)
                {
                    e.Row.BackColor = rowBackColor;
                }

                Color rowForeColor = EventDataTableHelper.GetRowForeColor(e.Row.DataItem);
                if (rowForeColor != Color.Empty)
                {
                    e.Row.ForeColor = rowForeColor;
                }
            }
        }

        /// <summary>
        /// Gives the EventsDataSource instance created by the ObjectDataSource this page as its
        /// config and the cached handler as its data source.
        /// </summary>
        protected void OnEventsDataSourceCreated(object sender, ObjectDataSourceEventArgs e)
        {
            var eventsDataSource = e.ObjectInstance as EventsDataSource;
            var handler = GetHandler();

            eventsDataSource.DataSourceConfig = this;
            eventsDataSource.DataSource = handler;
        }

        /// <summary>
        /// Stores the selected filter's name for rebuilds on later async postbacks, sets
        /// LoadFilter, and replaces the condition table with description panels for the filter's
        /// conditions.
        /// </summary>
        protected void OnSelectNodeChanged(object sender, EventArgs e)
        {    
            // check if sender not null and it is TreeView
            var sendersTreeView = sender as TreeView;
            if (sendersTreeView == null)
            {
                return;
            }

            // find selected condition descriptor        
            var filters = ViewState[Filters] as IEnumerable<EventFilterDescriptor>;
            var condition = filters.FindDescriptor(sendersTreeView.SelectedNode.Text);
            
            ViewState[SelectedFilter] = condition.Name;
            LoadFilter = true;

            // clear condition table
            FilterConditionsTable.Rows.Clear();
            // create new condition table
            LoadFilterConditionsTable(sendersTreeView.SelectedNode.Text);
        }

        /// <summary>
        /// Re-creates one row per condition of the named filter, choosing each control by the
        /// condition's Interactive flag; unlike LoadFilterConditionsTable it neither clears the
        /// table nor stores the name.
        /// </summary>
        private void UpdateFilterConditionsTable(string filterName)
        {
             var filters = ViewState[Filters] as IEnumerable<EventFilterDescriptor>;
             var conditions = filters.FindDescriptor(filterName).Conditions;
            
            // for every condition create controls based on its type
            foreach (var conditionDescriptor in conditions)
            {
                var row = new TableRow {CssClass = "filterTableCell"};
                var cell = new TableCell();
                var control = UpdateEventFilerConditionDescriptor(conditionDescriptor);
                    cell.Controls.Add(control);
                    row.Cells.Add(cell);
                                
                FilterConditionsTable.Rows.Add(row);
            }                      
        }

        /// <summary>
        /// Builds the table for a newly selected filter with a description panel for every
        /// condition, interactive or not, and records the filter's name under SelectedFilter.
        /// </summary>
        private void LoadFilterConditionsTable(string filterName)
        {
            var filters = ViewState[Filters] as IEnumerable<EventFilterDescriptor>;
            var conditions = filters.FindDescriptor(filterName);

            ViewState[SelectedFilter] = conditions.Name;

            foreach (var conditionDescriptor in conditions.Conditions)
            {
                var row = new TableRow();
                row.CssClass = "commandButton";
                var cell = new TableCell();
                var control = LoadEventFilerConditionDescriptor(conditionDescriptor);
                cell.Controls.Add(control);
                row.Cells.Add(cell);

                FilterConditionsTable.Rows.Add(row);
            }            
        }

        /// <summary>
        /// Non-interactive conditions get a panel showing their description; interactive ones get
        /// the from/to time panel, which requires the condition to be an
        /// EventFilterConditionDescriptorFromToTime, otherwise the NotNull check throws. The same
        /// descriptor is given to the panel as both Data and Filter.
        /// </summary>
        private Control UpdateEventFilerConditionDescriptor(EventFilterConditionDescriptor conditionDescriptor)
        {
            Control control;
            if (conditionDescriptor.Interactive == false)
            {                
                control = LoadControl(@"~/Controls/EventFilterConditionDescriptorPanel.ascx");
                (control as EventFilterConditionDescriptorPanel).Description = conditionDescriptor.Description;
            }
            else
            {
                control = LoadControl(@"~/Controls/EventFilterFromToTimeConditionDescriptorPanel.ascx");
                var eventFilterFromToTimeConditionDescriptorPanel = control as EventFilterFromToTimeConditionDescriptorPanel;
                var filterDsc = conditionDescriptor as EventFilterConditionDescriptorFromToTime;

                ConstraintUtilities.NotNull(eventFilterFromToTimeConditionDescriptorPanel, "panel");
                ConstraintUtilities.NotNull(filterDsc, "filter");                

                eventFilterFromToTimeConditionDescriptorPanel.Data = filterDsc;                
                eventFilterFromToTimeConditionDescriptorPanel.Filter = filterDsc;
            }

            return control;
        }

        /// <summary>
        /// Loads the description panel whatever the condition's Interactive flag is.
        /// </summary>
        private Control LoadEventFilerConditionDescriptor(EventFilterConditionDescriptor conditionDescriptor)
        {              
            var control = LoadControl(@"~/Controls/EventFilterConditionDescriptorPanel.ascx");           
            (control as EventFilterConditionDescriptorPanel).Description = conditionDescriptor.Description;
            return control;
        }

        /// <summary>
        /// Compares the stored filter with one freshly built from the form; when they differ, the
        /// grid returns to its first page so paging restarts on the new result, and the new filter
        /// then replaces the stored one.
        /// </summary>
        protected void ApplyFromCountFilter(object sender, EventArgs e)
        {
            var prevFilter = GetFromCountFilter();
            var currentFilter = BuildFromCountFilter();            

            if (prevFilter != currentFilter)
            {
                EventsGridView.PageIndex = 0;
            }

            SetFromCountFilter(currentFilter);
        }
    }
}
