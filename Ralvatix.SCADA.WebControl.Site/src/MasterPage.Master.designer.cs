using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Site.Controls;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class MasterPage
    {
        protected HtmlForm WebControlPage;

        protected BannerControl WebControlBanner;

        protected ContentPlaceHolder ContentPlaceHolder;

        protected FooterControl WebControlFooter;
    }
}
