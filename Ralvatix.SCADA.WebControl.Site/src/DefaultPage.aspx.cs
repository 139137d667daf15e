/*
 * Lists the data sources configured on the application server in a one-column grid that a button
 * can refresh. On a first visit by a signed-in user, it also ends that user's server session and
 * signs them out. If loading the list fails because the session expired, the user is signed out
 * and sent to the login page with the message. Any other failure shows a fixed message.
 */
using System;
using System.Data;
using System.Diagnostics;
using Ralvatix.SCADA.WebControl.Site.Code;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class DefaultPage : System.Web.UI.Page
    {
        /// <summary>
        /// Same sign-out on arrival as the login page, but the data source is never read from
        /// "ProjectName".
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;
            if (Request.IsAuthenticated)
            {
                try
                {
                    // The query string is checked first, then the session. The result may be null,
                    // and then no server session is ended.
                    var datasource=GetDataSource();
                    if (!String.IsNullOrEmpty(datasource) && Context.User != null)
                    {
                        var userName = Context.User.Identity.Name;
                        WebControlApplication.ApplicationServer.EndUserSession(datasource, userName,
                            Context.Session.SessionID);
                    }

                    // This runs only if EndUserSession did not throw. A failure there jumps to the
                    // catch and skips the local sign-out.
                    LoginPage.Logout();
                }
                catch (Exception ex)
                {
                    // Only the message is traced, without the stack, and the page shows nothing
                    // about the error.
                    System.Diagnostics.Trace.TraceError(ex.Message);
                }
            }
            // Called on every first load, including after Logout has already issued its redirect.
            GetDataSourses();
        }

        protected void RefreshButton_Click(object sender, EventArgs e)
        {
            GetDataSourses();
        }

        private string GetDataSource()
        {
            var dataSource = Request.QueryString[WebControlApplication.DataSourceSection];
            if (String.IsNullOrEmpty(dataSource))
            {
                dataSource = Session[WebControlApplication.DataSourceSection] as string;
            }
            return dataSource;
        }

        private void GetDataSourses()
        {
            try
            {
                // A single "Item" column is what the grid binds to.
                using (var dataTable = new DataTable())
                {
                    dataTable.Columns.Add(new DataColumn("Item"));
                    foreach (String dataSource in WebControlApplication.ApplicationServer.GetDataSources())
                    {
                        dataTable.Rows.Add(new Object[] { dataSource });
                    }
                    // An empty list shows a message rather than an empty grid.
                    FailureText.Text = dataTable.Rows.Count < 1 ? "Не сконфигурировано ни одного источника на сервере!" : "";
                    DataList.DataSource = dataTable;
                    DataList.DataBind();
                }
            }
            catch (WebControlSessionExpiredException e)
            {
                // The message travels as Reason in the login redirect, and the login page shows it
                // as an alert.
                LoginPage.Logout(e.Message, Request);
            }
            catch (Exception e)
            {
                FailureText.Text = "Ошибка при получении данных с сервера DataRate Web-контроль! " + Environment.NewLine + "Проверьте доступность сервера DataRate Web-контроль...";
                // The full exception text, stack trace included, goes into the tooltip.
                FailureText.ToolTip = e.ToString();
            }
        }
    }
}
