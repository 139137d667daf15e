/*
 * Code-behind for the footer user control; its load handler is empty.
 */
using System;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class FooterControl : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

    }
}
