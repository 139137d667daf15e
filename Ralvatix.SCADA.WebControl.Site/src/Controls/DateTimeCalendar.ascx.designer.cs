namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class DateTimeCalendar
    {
        protected global::System.Web.UI.WebControls.Calendar m_calendar;
        protected global::System.Web.UI.WebControls.TextBox m_time;
    }
}
