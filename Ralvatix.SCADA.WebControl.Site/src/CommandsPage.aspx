<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.CommandsPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="DataSourceListForm" runat="server">
    <asp:Label ID="DataSource" runat="server" />
    <asp:LoginName ID="LoginName" runat="server" />
    <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
    <asp:Button ID="ShowHideButton" runat="server" Text="Tree" />
    <asp:ImageButton ID="LogoutButton" runat="server" AlternateText="Logout" OnClick="LogoutLink_Click" />
    <asp:HyperLink ID="ExitHyperLink" runat="server" />
  </form>
</body>
</html>
