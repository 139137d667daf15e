<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.CheckedComboBox" %>
<asp:TextBox ID="TextBoxValue" runat="server" ReadOnly="true" />
<ajax:PopupControlExtender ID="TextBoxValue_PopupControlExtender" runat="server" TargetControlID="TextBoxValue" />
<asp:CheckBoxList ID="ValuesChbxList" runat="server" />
