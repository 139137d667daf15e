<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.LoginPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="LoginForm" runat="server">
    <asp:Label ID="ListTitle" runat="server" Text="Data source" />
    <asp:DropDownList ID="DataDropdownList" runat="server" />
    <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" CausesValidation="false" />
    <asp:Login ID="LoginControl" runat="server" OnAuthenticate="OnAuthenticate" OnLoggedIn="OnLoggedInEvent" />
    <asp:Label ID="FailureText" runat="server" />
  </form>
</body>
</html>
