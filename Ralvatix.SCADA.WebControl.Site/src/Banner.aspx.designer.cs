namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class Banner
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm WebControlBannerForm;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.BannerControl WebControlBanner;
    }
}
