using System.Web.UI.HtmlControls;
using Ralvatix.SCADA.WebControl.Site.Controls;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class Footer
    {
        protected HtmlForm FooterForm;

        protected FooterControl WebControlFooter;
    }
}
