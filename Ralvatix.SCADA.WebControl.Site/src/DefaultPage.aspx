<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.DefaultPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="DefaultForm" runat="server">
    <asp:Label ID="ListTitle" runat="server" />
    <asp:GridView ID="DataList" runat="server" />
    <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
    <asp:Label ID="FailureText" runat="server" />
  </form>
</body>
</html>
