namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class AnalyticalChartParameters
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm AnalyticChartParametersForm;

        protected global::System.Web.UI.ScriptManager ScriptManager;

        protected global::System.Web.UI.UpdatePanel ParametersPanel;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.NonCollapsibleParametersControl ParametersControl;

        protected global::System.Web.UI.Timer RefreshTimer;
    }
}
