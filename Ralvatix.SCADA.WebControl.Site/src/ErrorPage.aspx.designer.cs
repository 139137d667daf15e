using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class ErrorPage
    {
        protected HtmlForm ErrorForm;

        protected HtmlGenericControl ErrorHeaderText;

        protected HtmlGenericControl ErrorText;

        protected HyperLink DetailHyperLink;

        protected HtmlGenericControl DetailErrorText;

        protected HyperLink SendErrorHyperLink;
    }
}
