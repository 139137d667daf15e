namespace Ralvatix.SCADA.WebControl.Site.Controls
{
    public partial class SelectedComboBox
    {
        protected global::System.Web.UI.WebControls.DropDownList DropDownListValues;
    }
}
