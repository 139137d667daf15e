<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Footer" %>
<%@ Register TagPrefix="site" TagName="Footer" Src="~/FooterControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="FooterForm" runat="server">
    <site:Footer ID="WebControlFooter" runat="server" />
  </form>
</body>
</html>
