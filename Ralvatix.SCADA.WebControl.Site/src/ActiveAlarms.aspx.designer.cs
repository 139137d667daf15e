namespace Ralvatix.SCADA.WebControl.Site
{
    public partial class ActiveAlarms
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Forma;
        protected global::System.Web.UI.ScriptManager ScriptManager;
        protected global::System.Web.UI.Timer UpdateAlarmsTableTimer;
        protected global::System.Web.UI.UpdatePanel UpdatePropertiesPanel;
        protected global::AjaxControlToolkit.CollapsiblePanelExtender CollapsiblePanelExtender;
        protected global::System.Web.UI.WebControls.Panel PropertyHeaderPanel;
        protected global::System.Web.UI.WebControls.Image Image;
        protected global::System.Web.UI.WebControls.Label PropertyLabel;
        protected global::System.Web.UI.WebControls.Panel PropertyPanel;
        protected global::System.Web.UI.WebControls.Label RefreshTimeLabel;
        protected global::System.Web.UI.WebControls.TextBox RefreshTime;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredValidator;
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator;
        protected global::System.Web.UI.WebControls.Label AvailableColumnsHeaderLbl;
        protected global::System.Web.UI.WebControls.Label SelectedColumnsHeaderLbl;
        protected global::System.Web.UI.WebControls.ListBox SourcePropsListBox;
        protected global::System.Web.UI.WebControls.Button SelectOneProperty;
        protected global::System.Web.UI.WebControls.ListBox SelectedPropsListBox;
        protected global::System.Web.UI.WebControls.Button UnselectOneProperty;
        protected global::System.Web.UI.WebControls.Button SelectAllProperties;
        protected global::System.Web.UI.WebControls.Button UnselectAllProperties;
        protected global::System.Web.UI.WebControls.Button ApplyButton;
        protected global::System.Web.UI.UpdateProgress UpdateProgress;
        protected global::System.Web.UI.UpdatePanel ToolboxUpdatePanel;
        protected global::System.Web.UI.WebControls.Panel ContentPanel;
        protected global::System.Web.UI.WebControls.ImageButton ImageButtonAckAll;
        protected global::System.Web.UI.WebControls.ImageButton AckConditions;
        protected global::System.Web.UI.UpdatePanel TreeUpdatePanel;
        protected global::System.Web.UI.WebControls.TreeView AlarmTreeView;
        protected global::System.Web.UI.UpdatePanel UpdateContentPanel;
        protected global::Ralvatix.SCADA.WebControl.Site.Controls.GridViewAlwaysVisible AlarmGridView;
        protected global::System.Web.UI.UpdatePanel AckUpdatePanel;
        protected global::System.Web.UI.WebControls.Panel ConditionComment;
        protected global::System.Web.UI.WebControls.TextBox CommentTextBox;
        protected global::System.Web.UI.WebControls.Button AckButton;
        protected global::System.Web.UI.WebControls.Button CancelAckButton;
    }
}
