/*
 * Exposes the active-alarm operations to web clients. Each public method follows the same path:
 * check projectName, resolve the ApplicationServerSession through WebControlApplication.Instance
 * and the session id, get the ActiveAlarmsManager from the session, fetch or create the
 * ActiveAlarmsEntry for the project and user, and forward the call to it. Because the lookup goes
 * through GetAlarmsEntry, each call also refreshes that entry's LastAccess. Session-expiry and
 * security exceptions reach the caller unchanged, and every other failure is wrapped in a
 * WebControlException carrying Strings.ExceptionByActiveAlarms.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Remoting;
using Ralvatix.GraphicEngine.Core.PresentationLib;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
using Ralvatix.SCADA.WebControl.Properties;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    class ActiveAlarmsPresentationHandler : ApplicationServerServiceHandler, IServerAlarmsHandler
    {
        /// <summary>
        /// Fixed identifier of this service type, returned by ServiceTypeCode.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("1C7A039B-C7D0-409c-96D6-7BC958C8233F");
        protected override Guid ServiceTypeCode
        {
            get
            {
                return SPresentationTypeCode;
            }
        }
        public WebAlarmsTreeNode GetTreeAlarmsDataSource(string userName, string sessionId, string projectName)
        {
            // Only projectName is checked, and the check runs outside the try, so its exception is
            // not wrapped. userName and sessionId reach GetManager as given.
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                // The manager is found by project, user and session id, and the session is then
                // taken from its project by the same session id.
                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                // The cast accepts a null result. The call on the next line would then throw
                // NullReferenceException, which the general catch below wraps.
                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);

                return alarms.GetActiveAlarmsTree();
            }
            catch (WebControlSessionExpiredException)
            {
                // Rethrown with a bare throw, so the original stack trace is kept and the client
                // can tell an expired session apart from other errors.
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                // Any other failure becomes a WebControlException with the original as its inner
                // exception, including a null manager or an ObjectDisposedException from
                // GetAlarmsEntry.
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }
        public DataTable GetAlarmsDataSource(string userName, string sessionId, string projectName, IEnumerable<string> columns)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);

                // Returns the whole table with no node filter, since the entry passes null for the
                // nodes.
                return alarms.GetActiveAlarmsTable(columns);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }

        public DataTable GetAlarmsDataSource(string userName, string sessionId, string projectName, IEnumerable<WebAlarmsTreeNode> alarmNodes, IEnumerable<string> columns)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);

                // Returns a table limited to the given tree nodes and columns, built by the
                // entry's AlarmsWebTreeBuilder.
                return alarms.GetActiveAlarmsTable(alarmNodes, columns);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }
        public void AckConditions(string userName, string sessionId, string projectName, DataTable conditionsTable, string comment)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");

            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);

                // The acknowledgement is done by the entry's AlarmConditionHelper, which was
                // created with this user name; the comment is passed through.
                alarms.AckConditions(conditionsTable, comment);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }

        public IEnumerable<string> GetAvailableAlarmProperties(string userName, string sessionId, string projectName)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);

                // The column display names come from the ActiveAlarmColumnType enum and need no
                // alarm data, but the session is still resolved, so an expired session fails here
                // too.
                return alarms.GetAlarmProperties();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }
        public IEnumerable<string> GetDefaultAlarmProperties(string userName, string sessionId, string projectName)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);

                // Returns the entry's five default columns in its fixed order.
                return alarms.GetDefaultAlarmProperties();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }

        public bool IsExistActiveAlarms(string userName, string sessionId, string projectName)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);
                
                // Takes the answer straight from the entry's alarm source.
                return alarms.IsExistActiveAlarm();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }
        public int GetActiveAlarmsCount(string userName, string sessionId, string projectName)
        {
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            try
            {
                WebControlApplication web = WebControlApplication.Instance;

                ApplicationServerSession session = web.GetManager(projectName, userName, sessionId).Project.GetSession(sessionId);

                ActiveAlarmsManager activeAlarmsManager = (ActiveAlarmsManager)session.GetService(typeof(ActiveAlarmsManager));

                ActiveAlarmsEntry alarms = activeAlarmsManager.GetAlarmsEntry(projectName, userName);

                // The entry refreshes its alarm map before summing the counts per project item.
                return alarms.GetActiveAlarmsCount();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new WebControlException(Strings.ExceptionByActiveAlarms, exc);
            }
        }
    }
}
