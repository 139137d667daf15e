namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class Sound
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm m_soundForm;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden RefreshRate;
    }
}
