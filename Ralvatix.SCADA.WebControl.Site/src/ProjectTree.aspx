<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.ProjectTree" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="ProjectTreeForm" runat="server">
    <asp:TreeView ID="ProjectTreeView" runat="server" />
  </form>
</body>
</html>
