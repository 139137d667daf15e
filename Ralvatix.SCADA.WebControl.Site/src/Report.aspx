<%@ Page Language="C#" AutoEventWireup="true" Inherits="Ralvatix.SCADA.WebControl.Site.ReportPage" %>
<%@ Register TagPrefix="ctl" TagName="Parameters" Src="~/Controls/CollapsibleToIconParametersControl.ascx" %>
<!DOCTYPE html>
<html>
<head id="m_head" runat="server"><title>Report</title></head>
<body>
  <form id="m_reportPageForm" runat="server">
    <ajax:ToolkitScriptManager ID="ScriptManager" runat="server" />
    <asp:Panel ID="ParametersPanel" runat="server">
      <ctl:Parameters ID="ParametersControl" runat="server" OnApplyParametersButton="OnApplyParameters" />
    </asp:Panel>
    <table>
      <tr>
        <td valign="top">
          <rlx:CollapsedPanel ID="m_collapsedHistory" runat="server" CollapsedPanelID="HistoryPanel" ShowHyperLink="true" CollapsedText="Hide snapshots" ExpandedText="Show snapshots" />
          <asp:Panel ID="HistoryPanel" runat="server">
            <asp:TreeView ID="m_historyTreeView" runat="server" OnSelectedNodeChanged="HistoryTreeViewSelectedNodeChanged" />
          </asp:Panel>
        </td>
        <td valign="top"><rsweb:ReportViewer ID="m_reportViewer" runat="server" Width="100%" OnReportRefresh="ReportViewerReportRefresh" /></td>
      </tr>
    </table>
  </form>
</body>
</html>
