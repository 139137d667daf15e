<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.FooterControl" %>
<asp:HyperLink ID="DataRateHyperLink" runat="server" />
