<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.TextBoxValidated" %>
<asp:TextBox ID="ValueTextBox" runat="server" />
<asp:RangeValidator ID="Validator" runat="server" ControlToValidate="ValueTextBox" Display="Dynamic" />
