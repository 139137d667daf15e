<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.CollapsibleParametersControl" %>
<asp:Panel ID="ParametersHeaderPanel" runat="server">
  <asp:Label ID="PropertyLabel" runat="server" Text="Parameters" />
</asp:Panel>
<asp:Panel ID="Panel1" runat="server">
  <rlx:ParametersControl ID="ParametersCtrl" runat="server" />
</asp:Panel>
<ajax:CollapsiblePanelExtender ID="ParametersPanel_CollapsiblePanelExtender" runat="server" TargetControlID="Panel1" />
