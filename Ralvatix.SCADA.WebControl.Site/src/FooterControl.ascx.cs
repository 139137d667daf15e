/*
 * User control that declares a single hyperlink field and has an empty Page_Load handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site
{
	public class FooterControl : System.Web.UI.UserControl
	{
		protected HyperLink DataRateHyperLink;

		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
