<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.AnalyticalChartPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Analytical chart</title></head>
<body>
  <form id="AnalyticalChartForm" runat="server">
    <dundas:Chart ID="TrendChart" runat="server" Width="800" Height="500" />
    <asp:Table ID="PenInfoTable" runat="server" />
  </form>
</body>
</html>
