<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.MnemoschemePage" %>
<%@ Register TagPrefix="ctl" TagName="Parameters" Src="~/Controls/CollapsibleToIconParametersControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Mnemoscheme</title></head>
<body>
  <form id="m_mnemoschemePageForm" runat="server">
    <ajax:ToolkitScriptManager ID="ScriptManager" runat="server" />
    <asp:Panel ID="ParametersPanel" runat="server">
      <ctl:Parameters ID="ParametersControl" runat="server" OnApplyParametersButton="OnApplyParameters" />
    </asp:Panel>
    <rlx:CollapsedPanel ID="m_collapsedParams" runat="server" CollapsedPanelID="m_mnemoshemeToolBarPanel" ShowHyperLink="true" CollapsedText="Hide toolbar" ExpandedText="Show toolbar" />
    <asp:Panel ID="m_mnemoshemeToolBarPanel" runat="server">
      <asp:CheckBox ID="m_showtoolbar" runat="server" Text="Show toolbar" />
      <asp:TextBox ID="m_refreshRateTextBox" runat="server" Columns="4" />
      <asp:RangeValidator ID="m_refreshRateValidator" runat="server" ControlToValidate="m_refreshRateTextBox" Type="Double" MinimumValue="0.1" MaximumValue="3600" Display="Dynamic" ErrorMessage="*" />
      <asp:Button ID="m_applayRefresh" runat="server" Text="Apply" OnClick="ApplayRefresh_Click" />
      <asp:Button ID="m_disableRefresh" runat="server" Text="Stop" CausesValidation="false" />
      <asp:Button ID="m_refersh" runat="server" Text="Refresh" CausesValidation="false" />
    </asp:Panel>
    <asp:Panel ID="m_mnemoshemeImageMapPanel" runat="server" Visible="false">
      <rlx:ImageMapEx ID="m_mnemoshemeImageMap" runat="server" />
    </asp:Panel>
    <asp:Panel ID="m_conditionComment" runat="server" style="display:none">
      <asp:TextBox ID="m_commentTextBox" runat="server" TextMode="MultiLine" />
      <asp:RequiredFieldValidator ID="m_commentTextBoxRequiredFieldValidator" runat="server" ControlToValidate="m_commentTextBox" ValidationGroup="Ack" ErrorMessage="*" />
      <asp:Button ID="m_ackButton" runat="server" Text="Acknowledge" ValidationGroup="Ack" OnClick="AckButtonClick" />
      <asp:Button ID="m_cancelAckButton" runat="server" Text="Cancel" CausesValidation="false" />
    </asp:Panel>
    <asp:Panel ID="m_messagePanel" runat="server" Visible="false">
      <asp:Label ID="m_messagePanelTitle" runat="server" />
      <asp:ImageButton ID="m_messagePanelCloseButton" runat="server" AlternateText="Close" OnClick="MessagePanelCloseButtonClick" />
      <asp:Label ID="m_messageText" runat="server" />
      <asp:Button ID="m_messageOkBtn" runat="server" Text="OK" CausesValidation="false" OnClick="MessagePanelButtonClick" />
    </asp:Panel>
    <asp:Panel ID="m_inputValuePanel" runat="server" style="display:none">
      <rlx:ParametersControl ID="m_inputField" runat="server" />
      <asp:Button ID="m_okButton" runat="server" Text="OK" OnClick="OnInputFieldOkButtonClick" />
      <asp:Button ID="m_cancelButton" runat="server" Text="Cancel" CausesValidation="false" />
    </asp:Panel>
    <asp:HiddenField ID="m_ackReactionIdHiddenField" runat="server" />
    <asp:HiddenField ID="HiddenPrimitiveFullName" runat="server" />
    <asp:HyperLink ID="NavigateHyperlink" runat="server" />
  </form>
</body>
</html>
