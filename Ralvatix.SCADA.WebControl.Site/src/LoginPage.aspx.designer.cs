using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class LoginPage
    {
        protected Label ListTitle;

        protected DropDownList DataDropdownList;

        protected Label FailureText;

        protected Login LoginControl;
    }
}
