<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.BoolDropDownControl" %>
<asp:DropDownList ID="DropDownListBoolValues" runat="server" />
