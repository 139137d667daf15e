<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.FooterControl" %>
<asp:HyperLink ID="DataRateHyperLink" runat="server" />
