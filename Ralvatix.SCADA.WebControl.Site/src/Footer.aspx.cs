/*
 * Code-behind with an empty load handler; the content comes from markup.
 */
using System;
using Ralvatix.SCADA.WebControl.Site.Code;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class Footer : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
