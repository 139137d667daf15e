/*
 * Code-behind that loads and saves an analytical chart's parameters for the current user and
 * session. Each request is first checked with IfRequestValid and stops if it fails; otherwise a
 * handler built from the context fills ParametersControl with the parameters. Applying sends the
 * control's parameters back through a newly created handler, keyed by the same user name and
 * session ID.
 */
namespace Ralvatix.SCADA.WebControl.Site
{
    using System;

    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Code;
    using Lib;

    public partial class AnalyticalChartParameters : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!AnalyticalChartParametersHandler.IfRequestValid(Request))
            {
                return;            
            }

            try
            {
                var handler = AnalyticalChartParametersHandler.Create(Context);                
                GetParameters(handler);
            }
            catch (WebControlSessionExpiredException ex)
            {
                // An expired session logs out with the exception's message, a SecurityException
                // logs out plainly, and any other failure is traced, recorded on the context and
                // transferred to the error page.
                LoginPage.Logout(ex.Message, Context.Request);
            }
            catch (SecurityException)
            {
                LoginPage.Logout();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                Context.AddError(ex);                
                Context.Server.Transfer("~/Error.aspx");
            }
        }

        private void GetParameters(AnalyticalChartParametersHandler handler)
        {
            ParametersControl.Parameters = handler.GetParameters(Context.User.Identity.Name, Context.Session.SessionID);
        }

        private void SetParameters()
        {
            var handler = AnalyticalChartParametersHandler.Create(Context);
            handler.SetParameters(Context.User.Identity.Name, Context.Session.SessionID, ParametersControl.Parameters);
        }

        protected void OnApplyParameters(object sender, EventArgs e)
        {
            SetParameters();   
        }
    }
}
