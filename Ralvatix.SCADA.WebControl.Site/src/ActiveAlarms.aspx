<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.ActiveAlarms" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Active alarms</title></head>
<body>
  <form id="Forma" runat="server">
    <asp:ScriptManager ID="ScriptManager" runat="server" />
    <asp:Timer ID="UpdateAlarmsTableTimer" runat="server" Interval="5000" OnTick="OnTimerTick" />
    <asp:UpdatePanel ID="UpdatePropertiesPanel" runat="server">
      <ContentTemplate>
        <asp:Panel ID="PropertyHeaderPanel" runat="server">
          <asp:Image ID="Image" runat="server" />
          <asp:Label ID="PropertyLabel" runat="server" />
        </asp:Panel>
        <asp:Panel ID="PropertyPanel" runat="server">
          <asp:Label ID="RefreshTimeLabel" runat="server" />
          <asp:TextBox ID="RefreshTime" runat="server" Columns="4" />
          <asp:RequiredFieldValidator ID="RequiredValidator" runat="server" ControlToValidate="RefreshTime" Display="Dynamic" />
          <asp:RangeValidator ID="RangeValidator" runat="server" ControlToValidate="RefreshTime" Type="Integer" MinimumValue="1" MaximumValue="3600" Display="Dynamic" />
          <table>
            <tr>
              <td><asp:Label ID="AvailableColumnsHeaderLbl" runat="server" /><br /><asp:ListBox ID="SourcePropsListBox" runat="server" Rows="8" /></td>
              <td>
                <asp:Button ID="SelectOneProperty" runat="server" Text="&gt;" CausesValidation="false" OnClick="OnSelectOneProperties" /><br />
                <asp:Button ID="UnselectOneProperty" runat="server" Text="&lt;" CausesValidation="false" OnClick="OnUnselectOneProperties" /><br />
                <asp:Button ID="SelectAllProperties" runat="server" Text="&gt;&gt;" CausesValidation="false" OnClick="OnSelectAllProperties" /><br />
                <asp:Button ID="UnselectAllProperties" runat="server" Text="&lt;&lt;" CausesValidation="false" OnClick="OnUnselectAllProperties" />
              </td>
              <td><asp:Label ID="SelectedColumnsHeaderLbl" runat="server" /><br /><asp:ListBox ID="SelectedPropsListBox" runat="server" Rows="8" /></td>
            </tr>
          </table>
          <asp:Button ID="ApplyButton" runat="server" OnClick="OnApplyPropertiesFilter" />
        </asp:Panel>
        <ajax:CollapsiblePanelExtender ID="CollapsiblePanelExtender" runat="server" TargetControlID="PropertyPanel" />
      </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdateProgress ID="UpdateProgress" runat="server"><ProgressTemplate>...</ProgressTemplate></asp:UpdateProgress>
    <asp:UpdatePanel ID="ToolboxUpdatePanel" runat="server">
      <ContentTemplate>
        <asp:Panel ID="ContentPanel" runat="server">
          <asp:ImageButton ID="ImageButtonAckAll" runat="server" ImageUrl="~/Images/AckCondition.ico" OnClick="OnAckAllConditions" CausesValidation="false" />
          <asp:ImageButton ID="AckConditions" runat="server" ImageUrl="~/Images/AckCondition.ico" OnClick="OnAckSelectedConditions" CausesValidation="false" />
        </asp:Panel>
      </ContentTemplate>
    </asp:UpdatePanel>
    <table>
      <tr>
        <td valign="top">
          <asp:UpdatePanel ID="TreeUpdatePanel" runat="server">
            <ContentTemplate>
              <asp:TreeView ID="AlarmTreeView" runat="server" PathSeparator="." OnTreeNodeDataBound="OnTreeNodeDataBounded" OnSelectedNodeChanged="OnTreeNodeSelectedChanged" />
            </ContentTemplate>
          </asp:UpdatePanel>
        </td>
        <td valign="top">
          <asp:UpdatePanel ID="UpdateContentPanel" runat="server">
            <ContentTemplate>
              <rlx:GridViewAlwaysVisible ID="AlarmGridView" runat="server" AutoGenerateColumns="true" AllowPaging="true" PageSize="20"
                  OnPageIndexChanging="OnPageIndexChanging" OnRowCreated="OnRowCreatedGridView">
                <Columns>
                  <asp:TemplateField>
                    <ItemTemplate>
                      <asp:CheckBox ID="SelectedCheckBox" runat="server" AutoPostBack="true" Checked='<%# Eval("Selected") %>' OnCheckedChanged="OnCheckBoxCheckedChanged" />
                    </ItemTemplate>
                  </asp:TemplateField>
                  <asp:ImageField DataImageUrlField="AlarmType" />
                </Columns>
              </rlx:GridViewAlwaysVisible>
            </ContentTemplate>
          </asp:UpdatePanel>
        </td>
      </tr>
    </table>
    <asp:UpdatePanel ID="AckUpdatePanel" runat="server">
      <ContentTemplate>
        <asp:Panel ID="ConditionComment" runat="server" style="display:none">
          <asp:TextBox ID="CommentTextBox" runat="server" TextMode="MultiLine" />
          <asp:Button ID="AckButton" runat="server" Text="Acknowledge" OnClick="AckButtonClick" />
          <asp:Button ID="CancelAckButton" runat="server" Text="Cancel" CausesValidation="false" OnClick="CancelAckButtonClick" />
        </asp:Panel>
      </ContentTemplate>
    </asp:UpdatePanel>
  </form>
</body>
</html>
