/*
 * Code-behind that lets the user view and change an analytical chart's active settings group. On
 * first load it localizes the label and button, binds the drop-down to the handler's settings
 * groups and selects the active one; postbacks skip this, so the list kept in ViewState is used.
 * The button sends the selected value to the handler. Every read of Handler builds a new
 * presentation handler from the query values.
 */
namespace Ralvatix.SCADA.WebControl.Site
{
    using System;
    using System.Web.UI;

    using Code;
    using Lib;

    public partial class AnalyticalChartSettingsGroups : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {            
            if (IsPostBack)
            {
                return;
            }
                        
            Localize();              
            UpdateSettingsGroups();
        }

        protected void ChangeActiveSettingsGroupButton_Click(object sender, EventArgs e)
        {            
            Handler.SetActiveSettingsGroup(SettingsGroupsDropDownList.SelectedValue);
        }

        private void Localize()
        {
            ActiveSettingsGroupLabel.Text = App_GlobalResources.Strings.ActiveSettingsGroup;
            ChangeActiveSettingsGroupButton.Text = App_GlobalResources.Strings.ChangeActiveSettingsGroup;
        }

        private void UpdateSettingsGroups()
        {
            AnalyticalChartPresentationHandler handler = Handler;
            SettingsGroupsDropDownList.DataSource = handler.GetSettingsGroups();
            SettingsGroupsDropDownList.DataBind();
            SettingsGroupsDropDownList.SelectedValue = handler.GetActiveSettingsGroup();
        }

        /// <summary>
        /// Name, ProjectName and ValueParameters are passed as given, but the four id values must
        /// be Guid strings, because the Guid constructor throws on null or malformed text.
        /// </summary>
        protected AnalyticalChartPresentationHandler Handler
        {
            get
            {
                var request = Context.Request;
                return (AnalyticalChartPresentationHandler)PresentationHandler.Create(
                        Context.User.Identity.Name,
                        Context.Session.SessionID,
                        AnalyticalChartPresentationHandler.SPresentationTypeCodeId,
                        request["Name"],
                        request["ProjectName"],
                        new Guid(request["ProjectItemId"]),
                        new Guid(request["TreeId"]),
                        new Guid(request["ObjectId"]),
                        new Guid(request["DesktopId"]),
                        request["ValueParameters"]);
            }
        }
    }
}
