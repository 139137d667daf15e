/*
 * Opens an analytical chart presentation for a session and reads or changes its value parameters
 * and settings groups. Each public method resolves the chart entry through GetAnalyticalChartEntry
 * and makes one call or property access on it, returning its result. Resolution failures other
 * than session expiry are logged and rethrown as WebControlException. Exceptions raised by the
 * entry call itself are not caught here.
 */
namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    using System;
    using System.Reflection;

    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.SCADA.WebControl.Resources;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;

    using WebControlException = Ralvatix.SCADA.WebControl.Lib.WebControlException;

    public class AnalyticalChartPresentationHandler : ApplicationServerServiceHandler, IServerAnalyticalChartPresentationHandler
    {
        /// <summary>
        /// Identifier that ServiceTypeCode reports for this handler.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("6BCB5F8F-FE12-40fe-9981-530C41CE01AD");

        #region Overrides

        protected override Guid ServiceTypeCode
        {
            get
            {
                return SPresentationTypeCode;
            }
        }

        #endregion

        #region LightPresentationHandler Members

        /// <summary>
        /// The entry's OpenAnalyticalChartPresentation sets containParameters and receives the
        /// project item, tree and object identifiers a second time.
        /// </summary>
        public DesktopRegionInfo OpenAnalyticalChartPresentation(string userName, string sessionId, string projectName, Guid projectItemId, 
            Guid treeId, Guid objectId, string presentationName, out bool containParameters)
        {
            return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName)
                   .OpenAnalyticalChartPresentation(projectItemId, treeId, objectId, out containParameters);
        }

        public void SetValueParameters(string userName, string sessionId, string projectName, Guid projectItemId, 
            Guid treeId, Guid objectId, string presentationName, string valueParameters)
        {
            // valueParameters is handed to the entry as it is; this handler neither validates nor
            // parses it.
            GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).SetValueParameters(valueParameters);
        }

        public string[] GetSettingsGroups(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, 
            Guid objectId, string presentationName)
        {
            return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).GetSettingsGroups();
        }

        public string GetActiveSettingsGroup(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, 
            Guid objectId, string presentationName)
        {
            // The active group is read from the entry on each call rather than cached, so it
            // reflects the latest SetActiveSettingsGroup.
            return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).ActiveSettingsGroup;
        }

        public void SetActiveSettingsGroup(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, 
            Guid objectId, string presentationName, string activeSettingsGroup)
        {
            GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).ActiveSettingsGroup = activeSettingsGroup;
        }

        /// <summary>
        /// Shared lookup behind every public method. It validates only the session, project and
        /// presentation names, and it does so before the try block, so those errors are not
        /// wrapped.
        /// </summary>
        private static AnalyticalChartEntry GetAnalyticalChartEntry(string userName, string sessionId, string projectName, Guid projectItemId, 
            Guid treeId, Guid objectId, string presentationName)
        {
            Constraints.ParameterNotNullOrEmpty(sessionId, "sessionId");
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            Constraints.ParameterNotNullOrEmpty(presentationName, "presentationName");
            try
            {
                IWebControlManager webControlManager = WebControlApplication.Instance.GetManager(projectName, userName, sessionId);
                AnalyticalChartManager analyticalChartManager = (AnalyticalChartManager)webControlManager.Project.GetSession(sessionId).GetService(typeof(AnalyticalChartManager));
                return analyticalChartManager.GetAnalyticalChartEntry(projectItemId, treeId, objectId, presentationName);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Exception exception)
            {
                // The inner exception of a TargetInvocationException is preferred, so the logged
                // cause is the one raised inside the reflected call.
                TargetInvocationException tie = exception as TargetInvocationException;
                Exception exToLog = tie != null && tie.InnerException != null ? tie.InnerException : exception;
                Exception ex = new WebControlException(Strings.ErrorWhenConnectToRemoteProject, exToLog);
                Log.TraceError(WebControlLog.Trace, ex);
                // The exception is traced and then thrown, so callers receive the connection error
                // message with the original cause as its inner exception.
                throw ex;
            }
        }

        #endregion
    }
}
