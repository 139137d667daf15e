<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.EventFilterFromToTimeConditionDescriptorPanel" %>
<asp:Panel ID="FromToTimePanel" runat="server">
  <asp:Label ID="FromLabel" runat="server" />
  <asp:TextBox ID="TextBoxDateFrom" runat="server" />
  <ajax:CalendarExtender ID="TextBoxDateFromCalendarExtender" runat="server" TargetControlID="TextBoxDateFrom" />
  <rlx:TimeSelector ID="TimeFromSelector" runat="server" />
  <asp:Label ID="ToLabel" runat="server" />
  <asp:TextBox ID="TextBoxDateTo" runat="server" />
  <ajax:CalendarExtender ID="FilterTextBoxDateToCalendarExtender" runat="server" TargetControlID="TextBoxDateTo" />
  <rlx:TimeSelector ID="TimeToSelector" runat="server" />
  <asp:Button ID="ApplyButton" runat="server" OnClick="OnApplyBtn" />
</asp:Panel>
