<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.ConfigPage" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body><form id="ConfigForm" runat="server"></form></body>
</html>
