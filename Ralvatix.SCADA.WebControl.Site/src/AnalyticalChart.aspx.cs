/*
 * Serves a page that draws trend and alarm charts into one chart control and lists pen values in a
 * table. OnInit adds two chart areas before any loading happens. Page_Load checks the request and
 * gets a trend manager for the current user and session. It then creates, initializes and updates
 * a ChartManager that receives the page as its IPenInfoUpdate target. OnUnload disposes that
 * manager. Session-expiry and security exceptions log the user out, and any other exception is
 * traced and sent to the error page.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.Code;
using DundasChart = Dundas.Charting.WebControl;

namespace Ralvatix.SCADA.WebControl.Site
{
    /// <summary>
    /// Страница графика аналитической диаграммы (кадр, который называет AnalyticalChartPresentation.ashx):
    /// график трендов и аварий строит <see cref="ChartManager"/> по менеджеру трендов сервера.
    /// </summary>
    public class AnalyticalChartPage : Page, IPenInfoUpdate
    {
        protected DundasChart.Chart TrendChart;

        protected Table PenInfoTable;

        private ChartManager _chartManager;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // OnInit runs before Page_Load, so both areas exist by the time the chart manager is
            // built.
            TrendChart.ChartAreas.Add(new DundasChart.ChartArea("AlarmArea"));
            TrendChart.ChartAreas.Add(new DundasChart.ChartArea("TrendArea"));
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // An invalid request returns without output and leaves _chartManager null, which
            // OnUnload allows for.
            if (!AnalyticalChartHandler.IfRequestValid(Request))
                return;

            try
            {
                AnalyticalChartHandler handler = AnalyticalChartHandler.Create(Context);
                ITrendManager trendManager = handler.GetTrendManager(Context.User.Identity.Name, Context.Session.SessionID);
                trendManager.Initialize();
                _chartManager = new ChartManager(TrendChart, trendManager, this);
                _chartManager.Initialize();
                _chartManager.UpdateChart();
                Title = handler.PresentationName;
            }
            catch (WebControlSessionExpiredException ex)
            {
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

        protected override void OnUnload(EventArgs e)
        {
            // This is null when Page_Load returned early or threw before the manager was created.
            if (_chartManager != null)
                _chartManager.Dispose();
            base.OnUnload(e);
        }

        /// <summary>
        /// Показывает значение пера под визирной линией.
        /// </summary>
        public void UpdatePenInfo(Guid penId, DateTime dateTime, string value)
        {
            // The row ID is the pen GUID as 32 digits without hyphens, so a repeated pen replaces
            // its earlier row, and the new row goes to the end of the table.
            var row = new TableRow { ID = penId.ToString("N") };
            row.Cells.Add(new TableCell { Text = Server.HtmlEncode(dateTime.ToLocalTime().ToString()) });
            row.Cells.Add(new TableCell { Text = Server.HtmlEncode(value) });
            var existing = PenInfoTable.FindControl(row.ID);
            if (existing != null)
                PenInfoTable.Rows.Remove((TableRow)existing);
            PenInfoTable.Rows.Add(row);
        }

        public void ClearPenInfo()
        {
            PenInfoTable.Rows.Clear();
        }
    }
}
