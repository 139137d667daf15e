<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.ErrorPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Error</title></head>
<body>
  <form id="ErrorForm" runat="server">
    <h2 id="ErrorHeaderText" runat="server"></h2>
    <p id="ErrorText" runat="server"></p>
    <asp:HyperLink ID="DetailHyperLink" runat="server" />
    <pre id="DetailErrorText" runat="server"></pre>
    <asp:HyperLink ID="SendErrorHyperLink" runat="server" />
  </form>
</body>
</html>
