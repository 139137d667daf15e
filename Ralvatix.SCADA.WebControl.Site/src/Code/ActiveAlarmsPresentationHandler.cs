using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// Represents an object for service processing for servicing of active alarms and calculation presentation on a client side.
    /// </summary>
    public class ActiveAlarmsPresentationHandler : ClientSideServiceHandler
    {
        /// <summary>
        /// Represents parameter ProjectName.
        /// </summary>
        public const string ProjectNameKey = "ProjectName";

        /// <summary>
        /// Code of the service object type.
        /// </summary>
        public static Guid SPresentationTypeCodeId = new Guid("{1C7A039B-C7D0-409c-96D6-7BC958C8233F}");

        /// <summary>
        /// Name of the service page.
        /// </summary>
        public static string SPresentationPageName = "ActiveAlarms.aspx";

        /// <summary>
        /// Gets absolute url to service page.
        /// </summary>
        public String NavigateUrl
        {
            // Rebuilt on every read from the current ProjectName.
            get { return CreateUrl(); }
        }

        private string CreateUrl()
        {
            var navigateUrl = new StringBuilder();

            navigateUrl.Append(SPresentationPageName);
            // The query string always starts with Force=true, so ProjectName is always added with
            // a leading ampersand.
            navigateUrl.Append("?Force=true");

            navigateUrl.Append("&ProjectName=");
            navigateUrl.Append(HttpUtility.UrlEncode(ProjectName));

            // The project name is encoded as a single query value, so & = and # in it stay part
            // of the value.
            return navigateUrl.ToString();
        }

        /// <summary>
        /// Gets code of service object type.
        /// </summary>
        public override Guid ServiceTypeCode
        {
            // Together with ProjectName, this forms the session key for the server handler.
            get { return SPresentationTypeCodeId; }
        }

        /// <summary>
        /// <para>Initializes state of current object by methods of client inquery state.</para>
        /// </summary>
        /// <param name="context">Context of the client inquery.</param>
        protected override void Initialize(HttpContext context)
        {
            // Convert.ToString turns a missing parameter into null rather than throwing.
            m_projectName = Convert.ToString(context.Request[ProjectNameKey]);
        }

        /// <summary>
        /// Creates a new instance of <see cref="Ralvatix.SCADA.WebControl.Site.Code.ActiveAlarmsPresentationHandler"/> type.
        /// </summary>
        /// <param name="context">Object that is being encapsulated in the server environment.</param>
        /// <returns>Created instance <see cref="Ralvatix.SCADA.WebControl.Site.Code.ActiveAlarmsPresentationHandler"/> type.</returns>
        public static ActiveAlarmsPresentationHandler Create(HttpContext context)
        {
            if (context == null)
                throw new WebControlException("Context not provided!");

            // Checked before construction so Initialize never runs for a request without
            // ProjectName.
            if (!IfRequestValid(context.Request))
                throw new WebControlException("Request not valid!");

            var result = new ActiveAlarmsPresentationHandler();

            result.Initialize(context);

            return result;
        }

        /// <summary>
        /// Determines if the query is valid.
        /// </summary>
        /// <param name="request">Object encapsulating an HTTP request.</param>
        /// <returns>true if the request valid, otherwise - false.</returns>
        public static bool IfRequestValid(HttpRequest request)
        {
            // Reads HttpContext.Current instead of the request argument, so the argument does not
            // affect the result.
            return HttpContext.Current.Request[ProjectNameKey] != null;
        }

        private IServerAlarmsHandler ServerPresentationHandler
        {
            // Fetched from session on every access, so after ResetServiceHandler the next access
            // gets the replacement handler.
            get { return (IServerAlarmsHandler)this.GetServiceHandler(); }
        }

        /// <summary>
        /// Gets a hierarchical data source for the alarms.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <returns>Hierarchical data source for the formation and filtration in accordance with the user's access rights.</returns>
        public WebAlarmsTreeNode GetTreeAlarmsDataSource(string userName, string sessionId)
        {
            // Any failure resets the session's server handler and retries once. If the second call
            // throws, the exception reaches the caller. The same pattern is repeated in every
            // method below.
            try
            {
                return ServerPresentationHandler.GetTreeAlarmsDataSource(userName, sessionId, ProjectName);
            }
            catch (Exception)
            {
                // Resetting first forces ServerPresentationHandler to get a new handler for the
                // retry.
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetTreeAlarmsDataSource(userName, sessionId, ProjectName);
            }
        }

        /// <summary>
        /// Gets processed information on alarms from the data source.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <param name="properties">List of user-defined properties to be included in the selection from the data.</param>
        /// <returns>Table of filtered information about the attended and unattended alarms for a given list of properties.</returns>
        public DataTable GetAlarmsDataSource(string userName, string sessionId, IList<string> properties)
        {
            try
            {
                return ServerPresentationHandler.GetAlarmsDataSource(userName, sessionId, ProjectName, properties);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetAlarmsDataSource(userName, sessionId, ProjectName, properties);
            }
        }

        /// <summary>
        /// Gets processed information on alarms from the data source.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <param name="alarmsNodes">A list of filtered nodes.</param>
        /// <param name="properties">List of user-defined properties to be included in the selection from the data.</param>
        /// <returns>Table of filtered information about the attended and unattended alarms for a given list of properties.</returns>
        public DataTable GetAlarmsDataSource(string userName, string sessionId, IList<WebAlarmsTreeNode> alarmsNodes, IList<string> properties)
        {
            try
            {
                return ServerPresentationHandler.GetAlarmsDataSource(userName, sessionId, ProjectName, alarmsNodes, properties);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetAlarmsDataSource(userName, sessionId, ProjectName, alarmsNodes, properties);
            }
        }

        /// <summary>
        /// Acknowledges alarms and allows to comment the action.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <param name="conditionsTable">A table with the conditions to be confirmed.</param>
        /// <param name="comment">Text comment for the creation of the event is associated with this action.</param>
        public void AckConditions(string userName, string sessionId, DataTable conditionsTable, string comment)
        {
            try
            {
                // A retry after a partial failure may send the same acknowledgement to the server
                // twice.
                ServerPresentationHandler.AckConditions(userName, sessionId, ProjectName, conditionsTable,comment);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                ServerPresentationHandler.AckConditions(userName, sessionId, ProjectName, conditionsTable,comment);
            }
        }

        /// <summary>
        /// Gets a list of properties available for the alarms.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <returns>List of available properties.</returns>
        public IEnumerable<string> GetAvailableAlarmProperties(string userName, string sessionId)
        {
            try
            {
                return ServerPresentationHandler.GetAvailableAlarmProperties(userName, sessionId, ProjectName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetAvailableAlarmProperties(userName, sessionId, ProjectName);
            }
        }

        /// <summary>
        /// Gets a list of disaply properties.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <returns>List of display properties.</returns>
        public IEnumerable<string> GetDefaultAlarmProperties(string userName, string sessionId)
        {
            try
            {
                return ServerPresentationHandler.GetDefaultAlarmProperties(userName, sessionId, ProjectName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetDefaultAlarmProperties(userName, sessionId, ProjectName);
            }
        }

        /// <summary>
        /// Determines if there are any active alarms for the user in the system.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <returns>true - if there are any active alarms, false - there are no active alarms.</returns>
        public bool IsExistActiveAlarms(string userName, string sessionId)
        {
            try
            {
                return ServerPresentationHandler.IsExistActiveAlarms(userName, sessionId, ProjectName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.IsExistActiveAlarms(userName, sessionId, ProjectName);
            }
        }

        /// <summary>
        /// Gets count of the active alarms for a current user.
        /// </summary>
        /// <param name="userName">The name of the user who wants to get the data.</param>
        /// <param name="sessionId">The user’s session identifier.</param>
        /// <returns>Count of the active alarms.</returns>
        public int GetActiveAlarmsCount(string userName, string sessionId)
        {
            try
            {
                return ServerPresentationHandler.GetActiveAlarmsCount(userName, sessionId, ProjectName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetActiveAlarmsCount(userName, sessionId, ProjectName);
            }
        }
    }
}
