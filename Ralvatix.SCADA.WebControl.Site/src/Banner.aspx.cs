/*
 * Page hosting the banner control; its load handler does nothing.
 */
using System;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class Banner : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
