<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.AnalyticalChartParameters" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="AnalyticChartParametersForm" runat="server">
    <asp:ScriptManager ID="ScriptManager" runat="server" />
    <asp:UpdatePanel ID="ParametersPanel" runat="server">
      <ContentTemplate>
        <rlx:NonCollapsibleParametersControl ID="ParametersControl" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="OnApplyParameters" />
      </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Timer ID="RefreshTimer" runat="server" Enabled="false" />
  </form>
</body>
</html>
