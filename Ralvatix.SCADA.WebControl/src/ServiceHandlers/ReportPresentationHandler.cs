/*
 * Exposes report operations to web clients and routes each one to the ReportEntry of the requested
 * presentation. Each call resolves the manager for project, user and session from
 * WebControlApplication and gets the session from that manager's project. It then takes the
 * session's ReportsManager through GetService and calls GetReportEntry, which reuses or creates
 * the entry and refreshes its access time. Session-expiry and SecurityException errors pass
 * through unchanged. Any other exception is wrapped in a WebControlException that keeps the
 * original as its inner exception, so lookup and report failures reach the client as one error
 * type.
 */
using System;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;

using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.WebControl.ServiceHandlers;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    public class ReportPresentationHandler :
        ApplicationServerServiceHandler,
        IServerReportPresentationHandler
    {
        protected override Guid ServiceTypeCode
        {
            get
            {
                return SPresentationTypeCode;
            }
        }

        /// <summary>
        /// Constant GUID that ServiceTypeCode reports for this handler.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode =
            new Guid("CA22175B-C019-47C5-97A9-7C78F1F7BD9B");

        /// <summary>
        /// Returns the report's template definition text. The argument checks run before the try
        /// block, so their exceptions reach the caller unwrapped, and userName is passed on without
        /// a check.
        /// </summary>
        public String GetReport(
            string userName,
            string sessionId,
            string projectName,
            Guid projectItemId,
            Guid treeId,
            Guid objectId,
            string presentationName)
        {
            sessionId.CheckNotNullOrEmpty("sessionId");
            projectName.CheckNotNullOrEmpty("projectName");
            presentationName.CheckNotNullOrEmpty("presentationName");

            try
            {
                return ((ReportsManager)WebControlApplication.Instance.GetManager(
                        projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(ReportsManager))).GetReportEntry(
                    projectItemId, treeId, objectId, presentationName).GetReportTemplateDefinition();
            }
            catch (WebControlSessionExpiredException)
            {
                // Rethrown as is, so the client receives the session-expiry exception itself
                // rather than a WebControlException.
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(
                    "Ошибка при получении отчета!", ex);
            }
        }

        /// <summary>
        /// Variant taking typed web parameters. sessionId is not checked here, so a bad value first
        /// meets GetManager inside the try, and anything thrown there is wrapped.
        /// </summary>
        public WebReportSnapshot GetReportData(
            string userName,
            string sessionId,
            string projectName,
            Guid projectItemId,
            Guid treeId,
            Guid objectId,
            string presentationName,
            DateTime snapshotDate,
            System.TimeZone timeZone,
            WebParameter[] webParameters)
        {
            projectName.CheckNotNullOrEmpty("projectName");
            presentationName.CheckNotNullOrEmpty("presentationName");

            try
            {
                return ((ReportsManager)WebControlApplication.Instance.GetManager(
                        projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(ReportsManager))).GetReportEntry(
                    projectItemId, treeId, objectId, presentationName).GetReportData(snapshotDate, timeZone, webParameters);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(
                    "Ошибка при получении данных отчета!",
                    ex);
            }
        }

        /// <summary>
        /// Variant taking the parameter list as one string, which ReportEntry parses; an empty
        /// string yields a snapshot with no tables or parameters.
        /// </summary>
        public WebReportSnapshot GetReportData(
            string userName,
            string sessionId,
            string projectName,
            Guid projectItemId,
            Guid treeId,
            Guid objectId,
            string presentationName,
            DateTime snapshotDate,
            System.TimeZone timeZone,
            String valueParameters)
        {
            projectName.CheckNotNullOrEmpty("projectName");
            presentationName.CheckNotNullOrEmpty("presentationName");

            try
            {
                return ((ReportsManager)WebControlApplication.Instance.GetManager(
                        projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(ReportsManager))).GetReportEntry(
                    projectItemId, treeId, objectId, presentationName).GetReportData(snapshotDate, timeZone, valueParameters);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(
                    "Ошибка при получении данных отчета!",
                    ex);
            }
        }

        /// <summary>
        /// Returns the snapshot times stored for the report between from and to; only sessionId is
        /// validated before the try.
        /// </summary>
        public DateTime[] GetDataSnapshotHistory(
            string userName,
            string sessionId,
            string projectName,
            Guid projectItemId,
            Guid treeId,
            Guid objectId,
            string presentationName,
            DateTime from,
            DateTime to)
        {
            sessionId.CheckNotNullOrEmpty("sessionId");

            try
            {
                return ((ReportsManager)WebControlApplication.Instance.GetManager(
                        projectName, userName, sessionId).Project.GetSession(sessionId).GetService(typeof(ReportsManager))).GetReportEntry(
                    projectItemId, treeId, objectId, presentationName).GetDataSnapshotHistory(from, to);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(
                    "Ошибка при получении истории отчета!", ex);
            }
        }

        /// <summary>
        /// Answers from the project's presentation list for the node, without going through
        /// ReportEntry, the worker thread or the OpenPresentation check. The name must match
        /// exactly. If none does, Array.Find returns null, reading FullName throws, and the caller
        /// receives a WebControlException.
        /// </summary>
        public String GetReportPresentationFullName(
            string userName,
            string sessionId,
            string projectName,
            Guid projectItemId,
            Guid treeId,
            Guid objectId,
            string presentationName)
        {
            sessionId.CheckNotNullOrEmpty("sessionId");
            projectName.CheckNotNullOrEmpty("projectName");
            presentationName.CheckNotNullOrEmpty("presentationName");

            try
            {
                PresentationInfo result = Array.Find(WebControlApplication.Instance.GetManager(
                        projectName, userName, sessionId).Project.ListPresentations(
                        projectItemId, treeId, objectId),
                        (PresentationInfo p) => p.Name == presentationName);
                return result.FullName;
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WebControlException(
                    "Ошибка при получении истории отчета!", ex);
            }
        }
    }
}
