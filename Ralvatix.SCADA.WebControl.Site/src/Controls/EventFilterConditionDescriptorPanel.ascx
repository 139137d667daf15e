<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.EventFilterConditionDescriptorPanel" %>
<asp:Label ID="DescriptionLabel" runat="server" />
