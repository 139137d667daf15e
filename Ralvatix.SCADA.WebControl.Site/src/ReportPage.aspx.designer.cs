namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class ReportPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead m_head;

        protected global::System.Web.UI.HtmlControls.HtmlForm m_reportPageForm;

        protected global::AjaxControlToolkit.ToolkitScriptManager ScriptManager;

        protected global::System.Web.UI.WebControls.Panel ParametersPanel;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.CollapsibleToIconParametersControl ParametersControl;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.CollapsedPanel m_collapsedHistory;

        protected global::Microsoft.Reporting.WebForms.ReportViewer m_reportViewer;

        protected global::System.Web.UI.WebControls.TreeView m_historyTreeView;
    }
}
