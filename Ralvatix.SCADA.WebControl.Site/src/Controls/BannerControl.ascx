<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.BannerControl" %>
<asp:ImageMap ID="BannerImageMap" runat="server" />
