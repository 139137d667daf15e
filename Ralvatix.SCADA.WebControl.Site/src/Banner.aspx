<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Banner" %>
<%@ Register TagPrefix="ctl" TagName="Banner" Src="~/Controls/BannerControl.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="WebControlBannerForm" runat="server">
    <ctl:Banner ID="WebControlBanner" runat="server" />
  </form>
</body>
</html>
