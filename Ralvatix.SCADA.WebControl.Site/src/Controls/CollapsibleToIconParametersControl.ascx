<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.CollapsibleToIconParametersControl" %>
<asp:Image ID="ShowHideImage" runat="server" />
<asp:Panel ID="ParametersPanel" runat="server">
  <asp:Panel ID="ParametersHeaderPanel" runat="server">
    <asp:Image ID="ParametersHeaderPanelImage" runat="server" />
    <asp:Label ID="PropertyLabel" runat="server" Text="Parameters" />
  </asp:Panel>
  <asp:Panel ID="ParametersTablePanel" runat="server">
    <rlx:ParametersControl ID="ParametersCtrl" runat="server" />
  </asp:Panel>
  <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="OnApplyParameterClick" />
</asp:Panel>
<ajax:CollapsiblePanelExtender ID="ParametersPanel_CollapsiblePanelExtender" runat="server" TargetControlID="ParametersPanel" />
