namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class MnemoschemePage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm m_mnemoschemePageForm;

        protected global::AjaxControlToolkit.ToolkitScriptManager ScriptManager;

        protected global::System.Web.UI.WebControls.Panel ParametersPanel;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.CollapsibleToIconParametersControl ParametersControl;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.CollapsedPanel m_collapsedParams;

        protected global::System.Web.UI.WebControls.Panel m_mnemoshemeToolBarPanel;

        protected global::System.Web.UI.WebControls.CheckBox m_showtoolbar;

        protected global::System.Web.UI.WebControls.TextBox m_refreshRateTextBox;

        protected global::System.Web.UI.WebControls.RangeValidator m_refreshRateValidator;

        protected global::System.Web.UI.WebControls.Button m_applayRefresh;

        protected global::System.Web.UI.WebControls.Button m_disableRefresh;

        protected global::System.Web.UI.WebControls.Button m_refersh;

        protected global::System.Web.UI.WebControls.Panel m_mnemoshemeImageMapPanel;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.ImageMapEx m_mnemoshemeImageMap;

        protected global::System.Web.UI.WebControls.Panel m_conditionComment;

        protected global::System.Web.UI.WebControls.TextBox m_commentTextBox;

        protected global::System.Web.UI.WebControls.RequiredFieldValidator m_commentTextBoxRequiredFieldValidator;

        protected global::System.Web.UI.WebControls.Button m_ackButton;

        protected global::System.Web.UI.WebControls.Button m_cancelAckButton;

        protected global::System.Web.UI.WebControls.Panel m_messagePanel;

        protected global::System.Web.UI.WebControls.Label m_messagePanelTitle;

        protected global::System.Web.UI.WebControls.ImageButton m_messagePanelCloseButton;

        protected global::System.Web.UI.WebControls.Label m_messageText;

        protected global::System.Web.UI.WebControls.Button m_messageOkBtn;

        protected global::System.Web.UI.WebControls.Panel m_inputValuePanel;

        protected global::Ralvatix.SCADA.WebControl.Site.Controls.ParametersControl m_inputField;

        protected global::System.Web.UI.WebControls.Button m_okButton;

        protected global::System.Web.UI.WebControls.Button m_cancelButton;

        protected global::System.Web.UI.WebControls.HiddenField m_ackReactionIdHiddenField;

        protected global::System.Web.UI.WebControls.HiddenField HiddenPrimitiveFullName;

        protected global::System.Web.UI.WebControls.HyperLink NavigateHyperlink;
    }
}
