/*
 * Serves as both the login and the logout page. A first GET fills the data-source list from the
 * application server. If the user is already authenticated, it ends their server session and signs
 * them out. Otherwise it shows a reason alert or reopens the default URL in the parent frame.
 * OnAuthenticate checks the credentials against the selected source, and OnLoggedInEvent then
 * redirects to Desktop.ashx with it. Both Logout overloads redirect back here with the query
 * parameters that Page_Load reads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Site.Code;
using Ralvatix.SCADA.WebControl.Lib;
using System.Diagnostics;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class LoginPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipping postbacks means the list is filled once per GET and the logout branch does
            // not run again while a login is being submitted.
            if (IsPostBack) return;
            GetDataSourses();

            if (Request.IsAuthenticated)
            {
                try
                {
                    var datasource = GetDataSource();
                    // The server session is ended only when a source is found, but Logout runs in
                    // either case.
                    if (!String.IsNullOrEmpty(datasource) && Context.User != null)
                    {
                        var userName = Context.User.Identity.Name;
                        WebControlApplication.ApplicationServer.EndUserSession(datasource, userName,
                            Context.Session.SessionID);
                    }
                    // Redirects back with needRedirect=true, and the next, now unauthenticated GET
                    // takes the else branch.
                    Logout();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.Message);
                }
            }
            else
            {
                // A missing parameter converts to false, so no redirect happens.
                var needRedirect = Convert.ToBoolean(Request.QueryString["needRedirect"]);
       
                // Reason wins over needRedirect. JavaScriptStringEncode escapes quotes so the text
                // stays inside the alert's string literal.
                if (Request.QueryString["Reason"] != null)
                {
                    string reason = Request.QueryString["Reason"];
                    ClientScript.RegisterStartupScript
                    (this.GetType(), "SessionExpired",
                    "alert(\"" + HttpUtility.JavaScriptStringEncode(reason) + "\");", true);
                    return;
                }
                if (needRedirect)
                {
                    // Targeting _parent makes the enclosing frame navigate, not just the frame
                    // holding this page.
                    Page.ClientScript.RegisterStartupScript(GetType(), "onload", string.Format("window.open('{0}','_parent');", FormsAuthentication.DefaultUrl), true);   
                }
            }
        }

        /// <summary>
        /// If the selected text is empty, the method returns with e.Authenticated left at its
        /// default of false. Any exception, including one from an empty list, is shown as a failed
        /// login carrying its message.
        /// </summary>
        protected void OnAuthenticate(object sender, AuthenticateEventArgs e)
        {
            try
            {
                string dataSource = DataDropdownList.SelectedItem.Text;
                if (!String.IsNullOrEmpty(dataSource))
                {
                    e.Authenticated = WebControlApplication.ApplicationServer.Authenticate(
                        WebControlApplication.ClientId, dataSource, Session.SessionID,
                        LoginControl.UserName, GetIpAddress(),
                        LoginControl.Password);
                }
                else
                {
                    return;
                }

                if (e.Authenticated)
                {
                    LoginControl.FailureText = string.Empty;
                    LoginControl.ToolTip = string.Empty;
                }
                else
                {
                    LoginControl.FailureText = Strings.WrongLoginOrPassword; 
                    LoginControl.ToolTip = Strings.WrongLoginOrPassword;
                }
            }
            catch (Exception ex)
            {
                e.Authenticated = false;
                LoginControl.FailureText = ex.Message;
                LoginControl.ToolTip = ex.Message;
            }
        }

        protected string GetIpAddress()
        {
            var context = HttpContext.Current; 
            var sIpAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
 
            if (!string.IsNullOrEmpty(sIpAddress))
            {
                string[] ipArray = sIpAddress.Split(new[] { ',' });
                if (ipArray.Length > 0)
                {
                    return ipArray[0];
                }
            }
            return context.Request.ServerVariables["REMOTE_ADDR"];
        }

        /// <summary>
        /// Looks in the query string under DataSourceSection, then in the session, then in
        /// ProjectName, and can return null.
        /// </summary>
        private string GetDataSource()
        {
            var dataSource = Request.QueryString[WebControlApplication.DataSourceSection];
            if (String.IsNullOrEmpty(dataSource))
            {
                dataSource = Session[WebControlApplication.DataSourceSection] as string;
            }
            if (String.IsNullOrEmpty(dataSource))
            {
                dataSource = Request.QueryString["ProjectName"];
            }
            return dataSource;
        }

        public static void Logout()
        {
            FormsAuthentication.SignOut();
            HttpContext.Current.Session.RemoveAll();
            FormsAuthentication.RedirectToLoginPage("needRedirect=true");
        }

        public static void Logout(string message, HttpRequest request)
        {
            FormsAuthentication.SignOut();
            HttpContext.Current.Session.RemoveAll();
            // The request indexer searches the query string, form, cookies and server variables.
            string dataSource = request["ProjectName"] ??
                                request["DataSource"];
            // Both values are URL-encoded so that Page_Load can read them back; Reason then
            // triggers the alert.
            FormsAuthentication.RedirectToLoginPage("ProjectName=" + HttpUtility.UrlEncode(dataSource) +
                "&Reason=" + HttpUtility.UrlEncode(message));
        }

        protected void RefreshButton_Click(object sender, EventArgs e)
        {
            GetDataSourses();
        }

        /// <summary>
        /// On session expiry it logs out with the server's message; on any other error it shows a
        /// fixed text and puts the full exception in the tooltip.
        /// </summary>
        private void GetDataSourses()
        {
            try
            {
                foreach (String dataSource in WebControlApplication.ApplicationServer.GetDataSources())
                {
                    DataDropdownList.Items.Add(dataSource);
                }
            }
            catch (WebControlSessionExpiredException e)
            {
                Logout(e.Message, Request);
            }
            catch (Exception e)
            {
                FailureText.Text = "Ошибка при получении данных с сервера DataRate Web-контроль! " + Environment.NewLine + "Проверьте доступность сервера DataRate Web-контроль...";
                FailureText.ToolTip = e.ToString();
            }
        }

        protected void OnLoggedInEvent(object sender, EventArgs e)
        {
            // The selected source is carried to the desktop handler in the DataSource query
            // parameter.
            string dataSource = DataDropdownList.SelectedItem.Text;
            Response.Redirect(String.Format("~/Desktop.ashx?DataSource={0}", dataSource));
        }
    }
}
