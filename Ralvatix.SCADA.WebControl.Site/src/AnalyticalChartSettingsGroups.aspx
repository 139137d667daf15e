<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.AnalyticalChartSettingsGroups" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Web control</title></head>
<body>
  <form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <asp:Label ID="ActiveSettingsGroupLabel" runat="server" />
    <asp:DropDownList ID="SettingsGroupsDropDownList" runat="server" />
    <asp:Button ID="ChangeActiveSettingsGroupButton" runat="server" OnClick="ChangeActiveSettingsGroupButton_Click" />
  </form>
</body>
</html>
