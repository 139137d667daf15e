using System;
using System.Diagnostics;
using System.Web;
using System.Web.SessionState;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Session state is required because building the page reads the session id and the signed-in
    /// user.
    /// </summary>
    public class DesktopHandler : IHttpHandler, IRequiresSessionState
    {
        /// <summary>
        /// Gets a value indicating whether another request can use the <see cref="T:System.Web.IHttpHandler"/> instance.
        /// </summary>
        /// <returns>true if the <see cref="T:System.Web.IHttpHandler"/> instance is reusable; otherwise, false.</returns>
        public bool IsReusable
        {
            get { return true; }
        }

        /// <summary>
        /// Processes incoming request
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            // Requests without DataSource are ignored and get an empty response.
            if (DesktopServiceHandler.IfRequestValid(context.Request))
            {
                try
                {
                    DesktopServiceHandler.Create(context).BuildDesktopPage(context);
                }
                catch (WebControlSessionExpiredException exception)
                {
                    LoginPage.Logout(exception.Message, context.Request);
                }
                catch (SecurityException)
                {
                    LoginPage.Logout();
                }
                catch (Exception exception)
                {
                    Trace.TraceError(exception.ToString());
                    context.AddError(exception);
                    context.Server.Transfer(@"~/Error.aspx");
                }
            }
        }
    }
}
