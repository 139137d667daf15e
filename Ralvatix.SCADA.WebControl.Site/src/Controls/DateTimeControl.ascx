<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.DateTimeControl" %>
<asp:TextBox ID="DateTextBox" runat="server" />
<ajax:CalendarExtender ID="CalendarExtenderBox" runat="server" TargetControlID="DateTextBox" />
<rlx:TimeSelector ID="TimeSelectorBox" runat="server" />
