/*
 * User control that only declares a banner image map field.
 */
using System.Web;
using System.Web.UI;

namespace Ralvatix.SCADA.WebControl.Site
{
	public class BannerControl : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.ImageMap BannerImageMap;
	}
}
