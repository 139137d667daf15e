namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class AnalyticalChartSettingsGroups
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label ActiveSettingsGroupLabel;

        protected global::System.Web.UI.WebControls.DropDownList SettingsGroupsDropDownList;

        protected global::System.Web.UI.WebControls.Button ChangeActiveSettingsGroupButton;
    }
}
