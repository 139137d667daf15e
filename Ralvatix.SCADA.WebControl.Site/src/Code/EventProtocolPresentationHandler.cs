/*
 * Serves the event protocol page. It builds the page link from the request's project name and
 * project item id, reads those values along with the signed-in user and session id from the HTTP
 * context, and passes event queries on to a server-side events protocol handler that it gets from
 * the base class. Create must run before any query, because it checks the request and calls
 * Initialize, which fills the state every query reads. Each query is tried at most twice: if the
 * first attempt throws, the service handler is reset and the call is repeated, and a second
 * failure reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Events;
using System.Data;
using Ralvatix.SCADA.WebControl.Site.DataSources;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public class EventProtocolPresentationHandler : ClientSideServiceHandler, IEventsDataSource
    {
        /// <summary>
        /// Set only in Initialize and passed to the server on the event, count and filter queries;
        /// they stay null on an instance that was never initialized.
        /// </summary>
        private string _userName;
        private string _sessionId;

        #region Presentation constants

        /// <summary>
        /// The fixed identifier that ServiceTypeCode reports for this handler.
        /// </summary>
        public static Guid SPresentationTypeCode = new Guid("{33465C70-DBD6-4db3-83A6-20E8B8529A43}");
        public static string SPresentationPageName = "EventProtocolPage.aspx";

        #endregion

        #region Query parameter names

        public const string ProjectNameKey = "ProjectName";
        public const string ProjectItemIdKey = "ProjectItemId";
        public const string UserNameKey = "UserName";
        public const string SessionIdKey = "SessionId";

        #endregion

        public override Guid ServiceTypeCode
        {
            get { return SPresentationTypeCode; }
        }

        /// <summary>
        /// Throws unless both query keys are present, then returns a page link that carries only
        /// those two values.
        /// </summary>
        public static string GetNavigateUrl(HttpContext context)
        {
            if (context == null)
            {
                throw new WebControlException("Context not provided!");
            }

            if (context.Request[ProjectNameKey] == null)
            {
                throw new WebControlException("Request not valid! Not found Project name.");
            }

            if (context.Request[ProjectItemIdKey] == null)
            {
                throw new WebControlException("Request not valid! Not found Project item id.");
            }

            return CreateUrl(context);
        }

        // Создает ссылку.
        private static string CreateUrl(HttpContext context)
        {
            var urlBuilder = new StringBuilder();
            // The link is relative, so it resolves against the current request's folder.
            urlBuilder.Append(SPresentationPageName);

            urlBuilder.Append("?ProjectName=");
            // For example, ProjectName "Line A&B" is written as Line%20A%26B.
            urlBuilder.Append(Uri.EscapeDataString(context.Request[ProjectNameKey]));
            urlBuilder.Append("&ProjectItemId=");
            urlBuilder.Append(Uri.EscapeDataString(context.Request[ProjectItemIdKey]));

            // Each value is escaped on its own, so reserved characters such as & and = stay
            // inside the value and do not change the query it produces.
            return urlBuilder.ToString();
        }

        /// <summary>
        /// Reads the project values from the query string and the identity and session from the
        /// context, so a request missing those values cannot be used to build a handler.
        /// </summary>
        protected override void Initialize(HttpContext context)
        {
            m_projectName = Convert.ToString(context.Request[ProjectNameKey]);
            // The Guid constructor throws a FormatException when the query value is not in a GUID
            // format, so Create fails on such a request even after IfRequestValid passes.
            m_projectItemId = new Guid(context.Request[ProjectItemIdKey]);


            _userName = context.User.Identity.Name;
            _sessionId = context.Session.SessionID;
        }

        /// <summary>
        /// The only path shown here that checks the request before Initialize runs.
        /// </summary>
        public static EventProtocolPresentationHandler Create(HttpContext context)
        {
            if (context == null)
            {
                throw new WebControlException("Context not provided!");
            }

            if (!IfRequestValid(context.Request))
            {
                throw new WebControlException("Request not valid!");
            }

            var handler = new EventProtocolPresentationHandler();
            handler.Initialize(context);

            return handler;
        }

        /// <summary>
        /// Checks that both query keys exist and that the current session has an id; it reads the
        /// session from HttpContext.Current rather than from the request it is given.
        /// </summary>
        public static bool IfRequestValid(HttpRequest request)
        {
            return request[ProjectNameKey] != null &&
                request[ProjectItemIdKey] != null && !string.IsNullOrEmpty(HttpContext.Current.Session.SessionID);
        }

        /// <summary>
        /// Casts whatever GetServiceHandler returns, so an object that does not implement
        /// IServerEventsProtocolHandler throws InvalidCastException on every query.
        /// </summary>
        private IServerEventsProtocolHandler ServerPresentationHandler
        {
            get { return (IServerEventsProtocolHandler) this.GetServiceHandler(); }
        }

        /// <summary>
        /// Unlike the other queries, the two column lookups take the user name and session id from
        /// their arguments rather than from the fields set in Initialize.
        /// </summary>
        public IEnumerable<string> GetDefaultEventsColumns(string userName, string sessionId)
        {
            try
            {
                return ServerPresentationHandler.GetDefaultEventsColumns(userName, sessionId, ProjectName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetDefaultEventsColumns(userName, sessionId, ProjectName);
            }
        }

        public IEnumerable<string> GetAvailableEventsColumns(string userName, string sessionId)
        {
            try
            {
                return ServerPresentationHandler.GetAvailableEventsColumns(userName, sessionId, ProjectName);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetAvailableEventsColumns(userName, sessionId, ProjectName);
            }
        }

        /// <summary>
        /// startIndex and requestRowsCount are passed to the server unchanged, so paging is decided
        /// there.
        /// </summary>
        public DataTable SelectEvents(IEnumerable<string> columns, IEnumerable<EventFilterDescriptor> filters,
             EventFilterConditionDescriptorFromTimeCount filter, int startIndex, int requestRowsCount)
        {
            try
            {
                return ServerPresentationHandler.GetEventsTable(_userName, _sessionId, ProjectName, ProjectItemId, columns,
                    filters, filter, startIndex, requestRowsCount);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetEventsTable(_userName, _sessionId, ProjectName, ProjectItemId, columns,
                    filters, filter, startIndex, requestRowsCount);
            }
        }

        /// <summary>
        /// Applies the same filters as SelectEvents but sends no columns or paging.
        /// </summary>
        public int GetEventsCount(IEnumerable<EventFilterDescriptor> filters,
            EventFilterConditionDescriptorFromTimeCount filter)
        {
            try
            {
                return ServerPresentationHandler.GetEventsCount(_userName, _sessionId, ProjectName, ProjectItemId, filters, filter);
            }
            catch(Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetEventsCount(_userName, _sessionId, ProjectName, ProjectItemId, filters, filter);
            }
        }

        /// <summary>
        /// The second attempt sits outside any try, so its exception reaches the caller unchanged.
        /// </summary>
        public IEnumerable<EventFilterDescriptor> GetFilters()
        {
            try
            {
                return ServerPresentationHandler.GetFilters(_userName, _sessionId, ProjectName, ProjectItemId);
            }
            catch (Exception)
            {
                this.ResetServiceHandler();

                return ServerPresentationHandler.GetFilters(_userName, _sessionId, ProjectName, ProjectItemId);
            }
        }
    }
}
