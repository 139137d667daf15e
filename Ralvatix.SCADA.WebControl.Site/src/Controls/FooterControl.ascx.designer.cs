namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class FooterControl
    {
        protected global::System.Web.UI.WebControls.HyperLink DataRateHyperLink;
    }
}
