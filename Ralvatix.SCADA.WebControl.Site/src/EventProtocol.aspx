<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.EventProtocolPage" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>Event journal</title></head>
<body>
  <form id="Forma" runat="server">
    <ajax:ToolkitScriptManager ID="ScriptManager" runat="server" />
    <asp:Timer ID="UpdateEventsGridTimer" runat="server" Interval="10000" />
    <asp:UpdatePanel ID="UpdatePanelColumns" runat="server">
      <ContentTemplate>
        <asp:Panel ID="PropertyHeaderPanel" runat="server">
          <asp:Image ID="Image" runat="server" />
          <asp:Image ID="ImageSettings" runat="server" />
          <asp:Label ID="PropertyLabel" runat="server" />
        </asp:Panel>
        <asp:Panel ID="PropertyPanel" runat="server">
          <table>
            <tr>
              <td><asp:Label ID="AvailableColumnsHeaderLbl" runat="server" /><br /><asp:ListBox ID="SourcePropsListBox" runat="server" Rows="8" /></td>
              <td>
                <asp:Button ID="SelectOneProperty" runat="server" Text="&gt;" OnClick="OnSelectOneProperties" /><br />
                <asp:Button ID="UnselectOneProperty" runat="server" Text="&lt;" OnClick="OnUnselectOneProperties" /><br />
                <asp:Button ID="SelectAllProperties" runat="server" Text="&gt;&gt;" OnClick="OnSelectAllProperties" /><br />
                <asp:Button ID="UnselectAllProperties" runat="server" Text="&lt;&lt;" OnClick="OnUnselectAllProperties" />
              </td>
              <td><asp:Label ID="SelectedColumnsHeaderLbl" runat="server" /><br /><asp:ListBox ID="SelectedPropsListBox" runat="server" Rows="8" /></td>
              <td>
                <asp:Label ID="FiltersListHeaderLabel" runat="server" />
                <asp:Panel ID="FilterListPanel" runat="server">
                  <asp:TreeView ID="FiltersCheckList" runat="server" ShowCheckBoxes="All" OnSelectedNodeChanged="OnSelectNodeChanged" />
                </asp:Panel>
              </td>
              <td>
                <asp:Label ID="FilterDescLabel" runat="server" />
                <asp:Panel ID="FilterDescriptionPanel" runat="server">
                  <asp:Table ID="FilterConditionsTable" runat="server" />
                </asp:Panel>
              </td>
            </tr>
          </table>
          <asp:Button ID="ApplySettingsButton" runat="server" OnClick="OnApplyViewColumnsFilter" />
        </asp:Panel>
        <ajax:CollapsiblePanelExtender ID="ColumnsCollapsiblePanelExtender" runat="server" TargetControlID="PropertyPanel" />
      </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdateProgress ID="UpdateProgress" runat="server"><ProgressTemplate>...</ProgressTemplate></asp:UpdateProgress>
    <asp:UpdatePanel ID="FromTimeCountUpdatePanel" runat="server">
      <ContentTemplate>
        <asp:Panel ID="PanelFilter" runat="server">
          <asp:Label ID="FilterFromLabel" runat="server" />
          <asp:TextBox ID="FilterFromTextBox" runat="server" />
          <ajax:CalendarExtender ID="FilterFromTextBoxCalendarExtender" runat="server" TargetControlID="FilterFromTextBox" />
          <rlx:TimeSelector ID="FilterFromTimeSelector" runat="server" />
          <asp:Label ID="FilterToLabel" runat="server" />
          <asp:TextBox ID="FilterToTextBox" runat="server" />
          <ajax:CalendarExtender ID="FilterToTextBoxCalendarExtender" runat="server" TargetControlID="FilterToTextBox" />
          <rlx:TimeSelector ID="FilterToTimeSelector" runat="server" />
          <asp:Label ID="UseDatetimeNowLabel" runat="server" />
          <asp:CheckBox ID="ApplyFilterFromToCheckBox" runat="server" />
          <asp:Label ID="FilterFromCountLabelCount" runat="server" />
          <asp:TextBox ID="CountTextBox" runat="server" Columns="5" />
          <asp:RangeValidator ID="RangeValidatorCount" runat="server" ControlToValidate="CountTextBox" Type="Integer" MinimumValue="1" MaximumValue="100000" Display="Dynamic" />
          <asp:Label ID="ApplyCommonFiltersLbl" runat="server" />
          <asp:CheckBox ID="ApplyFilterCheckBox" runat="server" />
          <asp:Button ID="ApplyFromTimeCountFilter" runat="server" OnClick="ApplyFromCountFilter" />
        </asp:Panel>
      </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelGrid" runat="server">
      <ContentTemplate>
        <asp:GridView ID="EventsGridView" runat="server" AutoGenerateColumns="true" AllowPaging="true" PageSize="20"
            DataSourceID="EventsDataSource" OnRowCreated="OnRowCreatedGridView" />
        <asp:ObjectDataSource ID="EventsDataSource" runat="server" TypeName="Ralvatix.SCADA.WebControl.Site.DataSources.EventsDataSource"
            EnablePaging="true" SelectMethod="SelectEvents" SelectCountMethod="GetEventsCount" OnObjectCreated="OnEventsDataSourceCreated" />
      </ContentTemplate>
    </asp:UpdatePanel>
  </form>
</body>
</html>
