using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class DefaultPage
    {
        protected Label ListTitle;

        protected GridView DataList;

        protected Label FailureText;
    }
}
