<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Sound" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Sound</title><script type="text/javascript" src="Scripts/Scripts.js"></script></head>
<body>
  <form id="m_soundForm" runat="server">
    <input type="hidden" id="RefreshRate" runat="server" />
  </form>
  <script type="text/javascript">
    PollSound('<%= HttpUtility.JavaScriptStringEncode(Request["ProjectName"]) %>', '<%= HttpUtility.JavaScriptStringEncode(Request["ProjectItemId"]) %>',
              parseInt(document.getElementById('RefreshRate').value, 10) || 5000);
  </script>
</body>
</html>
