/*
 * Renders one text input that shows the time of day from Date as HH:mm:ss. On postback it replaces
 * only the time of day in Date with the typed value and keeps the date part. Date is kept in view
 * state and falls back to today at midnight when it was never set.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site.Components.TimePicker
{
    /// <summary>
    /// Поле ввода времени суток ("ЧЧ:мм:сс"); введенное время заменяет время в <see cref="Date"/>.
    /// </summary>
    public class TimeSelector : System.Web.UI.WebControls.WebControl, IPostBackDataHandler
    {
        private const string TimeFormat = "HH:mm:ss";

        public TimeSelector()
            : base(HtmlTextWriterTag.Input)
        {
        }

        public DateTime Date
        {
            get { return (DateTime)(ViewState["Date"] ?? DateTime.Today); }
            set { ViewState["Date"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            // The input is named by UniqueID, which is the key ASP.NET uses to match the posted
            // value back to this control.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Date.ToString(TimeFormat, CultureInfo.InvariantCulture));
            base.AddAttributesToRender(writer);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime time;
            // Accepts "HH:mm:ss", "HH:mm" or "H:mm" in the invariant culture, so "7:30" gives
            // 07:30:00. Text that matches none of these, or a missing key, leaves Date unchanged
            // and reports no change.
            if (DateTime.TryParseExact(postCollection[postDataKey], new[] { TimeFormat, "HH:mm", "H:mm" },
                                       CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
            {
                DateTime date = Date;
                Date = date.Date + time.TimeOfDay;
                // A change is reported by comparing the old and new Date, so entering the same
                // time again returns false.
                return date != Date;
            }
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
