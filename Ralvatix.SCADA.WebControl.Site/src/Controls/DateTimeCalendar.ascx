<%@ Control Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.Controls.DateTimeCalendar" %>
<asp:Calendar ID="m_calendar" runat="server" />
<asp:TextBox ID="m_time" runat="server" />
