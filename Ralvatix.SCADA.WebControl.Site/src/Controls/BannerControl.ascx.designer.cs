namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class BannerControl
    {
        protected global::System.Web.UI.WebControls.ImageMap BannerImageMap;
    }
}
