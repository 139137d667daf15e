using System.Web.UI;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class BannerControl : UserControl
    {
    }
}
