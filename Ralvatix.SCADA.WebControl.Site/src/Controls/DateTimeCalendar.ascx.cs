using System;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class DateTimeCalendar : UserControl
    {
        public DateTime SelectedDate
        {
            get
            {
                DateTime result;
                // Combines the calendar date with the typed time; if the text does not parse, the
                // time box is overwritten with the calendar's time.
                if (DateTime.TryParse(String.Format("{0} {1}",m_calendar.SelectedDate.ToShortDateString(),m_time.Text), out result))
                    return result;

                m_time.Text = m_calendar.SelectedDate.ToLongTimeString();
                return m_calendar.SelectedDate;
            }
            set
            {
                // A UTC value is converted to local time before being shown, so a UTC input is
                // displayed in server-local time.
                DateTime local = value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value;
                m_calendar.SelectedDate = local;
                m_time.Text = local.ToLongTimeString();
            }
        }


    }
}
