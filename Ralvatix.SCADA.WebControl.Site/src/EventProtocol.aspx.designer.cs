namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class EventProtocolPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::System.Web.UI.HtmlControls.HtmlForm Forma;

        protected global::AjaxControlToolkit.ToolkitScriptManager ScriptManager;

        protected global::System.Web.UI.Timer UpdateEventsGridTimer;

        protected global::System.Web.UI.UpdatePanel UpdatePanelColumns;

        protected global::System.Web.UI.WebControls.Panel PropertyHeaderPanel;

        protected global::System.Web.UI.WebControls.Image Image;

        protected global::System.Web.UI.WebControls.Image ImageSettings;

        protected global::System.Web.UI.WebControls.Label PropertyLabel;

        protected global::System.Web.UI.WebControls.Panel PropertyPanel;

        protected global::System.Web.UI.WebControls.Label AvailableColumnsHeaderLbl;

        protected global::System.Web.UI.WebControls.Label SelectedColumnsHeaderLbl;

        protected global::System.Web.UI.WebControls.Label FiltersListHeaderLabel;

        protected global::System.Web.UI.WebControls.Label FilterDescLabel;

        protected global::System.Web.UI.WebControls.ListBox SourcePropsListBox;

        protected global::System.Web.UI.WebControls.Button SelectOneProperty;

        protected global::System.Web.UI.WebControls.ListBox SelectedPropsListBox;

        protected global::System.Web.UI.WebControls.Panel FilterListPanel;

        protected global::System.Web.UI.WebControls.TreeView FiltersCheckList;

        protected global::System.Web.UI.WebControls.Panel FilterDescriptionPanel;

        protected global::System.Web.UI.WebControls.Table FilterConditionsTable;

        protected global::System.Web.UI.WebControls.Button UnselectOneProperty;

        protected global::System.Web.UI.WebControls.Button SelectAllProperties;

        protected global::System.Web.UI.WebControls.Button UnselectAllProperties;

        protected global::System.Web.UI.WebControls.Button ApplySettingsButton;

        protected global::AjaxControlToolkit.CollapsiblePanelExtender ColumnsCollapsiblePanelExtender;

        protected global::System.Web.UI.UpdateProgress UpdateProgress;

        protected global::System.Web.UI.UpdatePanel FromTimeCountUpdatePanel;

        protected global::System.Web.UI.WebControls.Panel PanelFilter;

        protected global::System.Web.UI.WebControls.Label FilterFromLabel;

        protected global::Ralvatix.SCADA.WebControl.Site.Components.TimePicker.TimeSelector FilterFromTimeSelector;

        protected global::System.Web.UI.WebControls.TextBox FilterFromTextBox;

        protected global::AjaxControlToolkit.CalendarExtender FilterFromTextBoxCalendarExtender;

        protected global::System.Web.UI.WebControls.Label FilterToLabel;

        protected global::Ralvatix.SCADA.WebControl.Site.Components.TimePicker.TimeSelector FilterToTimeSelector;

        protected global::System.Web.UI.WebControls.TextBox FilterToTextBox;

        protected global::AjaxControlToolkit.CalendarExtender FilterToTextBoxCalendarExtender;

        protected global::System.Web.UI.WebControls.Label UseDatetimeNowLabel;

        protected global::System.Web.UI.WebControls.CheckBox ApplyFilterFromToCheckBox;

        protected global::System.Web.UI.WebControls.Label FilterFromCountLabelCount;

        protected global::System.Web.UI.WebControls.TextBox CountTextBox;

        protected global::System.Web.UI.WebControls.RangeValidator RangeValidatorCount;

        protected global::System.Web.UI.WebControls.Label ApplyCommonFiltersLbl;

        protected global::System.Web.UI.WebControls.CheckBox ApplyFilterCheckBox;

        protected global::System.Web.UI.WebControls.Button ApplyFromTimeCountFilter;

        protected global::System.Web.UI.UpdatePanel UpdatePanelGrid;

        protected global::System.Web.UI.WebControls.GridView EventsGridView;

        protected global::System.Web.UI.WebControls.ObjectDataSource EventsDataSource;
    }
}
