<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.SelectedComboBox" %>
<asp:DropDownList ID="DropDownListValues" runat="server" />
