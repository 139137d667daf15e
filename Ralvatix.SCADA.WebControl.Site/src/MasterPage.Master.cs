/*
 * Makes resource lookups follow the formatting culture by copying CurrentCulture into
 * CurrentUICulture on every page load.
 */
using System;
using System.Threading;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class MasterPage : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
        }
    }
}
