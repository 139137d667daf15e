<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.BannerControl" %>
<asp:ImageMap ID="BannerImageMap" runat="server" />
