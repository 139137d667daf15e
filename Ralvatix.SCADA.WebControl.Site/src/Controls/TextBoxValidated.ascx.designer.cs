namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class TextBoxValidated
    {
        protected global::System.Web.UI.WebControls.TextBox ValueTextBox;
        protected global::System.Web.UI.WebControls.RangeValidator Validator;
    }
}
