/*
 * Reads and writes the parameters of an analytical chart presentation for a given session. Both
 * public methods validate identifiers through CheckParameters, locate the chart entry through
 * GetAnalyticalChartEntry and then delegate to that entry. Session expiry and security failures
 * pass through unchanged. Any other failure goes to LogException, which logs it and throws it
 * wrapped as WebControlException.
 */
namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.SCADA.WebControl.Lib.Parameters;
    using Ralvatix.SCADA.WebControl.Resources;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;

    using WebControlException = Ralvatix.SCADA.WebControl.Lib.WebControlException;

    public class AnalyticalChartParametersHandler : ApplicationServerServiceHandler, IServerAnalyticalChartParametersHandler
    {
        /// <summary>
        /// Identifier that ServiceTypeCode reports for this handler.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("08F3C2DE-0E90-44ef-BAF6-CFA6DBAFB6A3");

        #region Overrides

        protected override Guid ServiceTypeCode
        {
            get
            {
                return SPresentationTypeCode;
            }
        }

        #endregion

        #region ILightAnalyticalChartParametersHandler Members

        public IEnumerable<IWebParameter> GetParameters(string userName, string sessionId, string projectName, Guid projectItemId, 
            Guid treeId, Guid objectId, string presentationName)
        {
            // Validation runs before the try block, so argument errors reach the caller unwrapped.
            CheckParameters(sessionId, projectName, projectItemId, treeId, objectId, presentationName);
            try
            {
                return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId,
                                               presentationName).GetParameters();
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // LogException always ends by throwing, so a failure here leaves the method
                // through the wrapped exception.
                LogException(ex, string.Format(Strings.CouldNotGetParameters, presentationName));
                return null;
            }
        }

        public void SetParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, 
            Guid objectId, string presentationName, IEnumerable<IWebParameter> parameters)
        {
            CheckParameters(sessionId, projectName, projectItemId, treeId, objectId, presentationName);
            // The parameter sequence is also checked outside the try block, so a null sequence is
            // reported directly instead of being wrapped.
            ConstraintUtilities.NotNull(parameters, "parameters");
            try
            {
                GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).SetParameters(parameters);
            }
            catch (WebControlSessionExpiredException)
            {
                throw;
            }
            catch (WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogException(ex, string.Format(Strings.CouldNotGetParameters, presentationName));
            }
        }

        /// <summary>
        /// Rejects a null or empty string and Guid.Empty for each identifier it receives; userName
        /// is not checked and is passed on as received.
        /// </summary>
        private static void CheckParameters(string sessionId, string projectName, Guid projectItemId, Guid treeId, 
            Guid objectId, string presentationName)
        {
            ConstraintUtilities.NotNullOrEmpty(sessionId, "sessionId");
            ConstraintUtilities.NotNullOrEmpty(projectName, "projectName");
            ConstraintUtilities.GuidNotEmpty(projectItemId, "projectItemId");
            ConstraintUtilities.GuidNotEmpty(treeId, "treeId");
            ConstraintUtilities.GuidNotEmpty(objectId, "objectId");
            ConstraintUtilities.NotNullOrEmpty(presentationName, "presentationName");
        }

        /// <summary>
        /// Resolves the web control manager for the project, user and session, and asks that
        /// session for its AnalyticalChartManager service. It then looks up the entry keyed by
        /// project item, tree, object and presentation name. Any failure propagates to the calling
        /// method's catch blocks.
        /// </summary>
        private static AnalyticalChartEntry GetAnalyticalChartEntry(string userName, string sessionId, string projectName, Guid projectItemId,
            Guid treeId, Guid objectId, string presentationName)
        {
            IWebControlManager webControlManager = WebControlApplication.Instance.GetManager(projectName, userName, sessionId);
            AnalyticalChartManager analyticalChartManager = (AnalyticalChartManager)webControlManager.Project.GetSession(sessionId).GetService(typeof(AnalyticalChartManager));
            return analyticalChartManager.GetAnalyticalChartEntry(projectItemId, treeId, objectId, presentationName);
        }

        /// <summary>
        /// A TargetInvocationException is unwrapped to its inner exception when there is one, so
        /// the recorded cause is the exception raised inside the invoked code. For example, an
        /// ArgumentException thrown inside a reflected call becomes the direct inner exception,
        /// paired with the given message. The wrapped exception is traced and then thrown, so this
        /// method never returns normally.
        /// </summary>
        private static void LogException(Exception ex, string message)
        {
            TargetInvocationException tie = ex as TargetInvocationException;
            Exception exToLog = tie != null && tie.InnerException != null ? tie.InnerException : ex;
            Exception wrappedException = new WebControlException(message, exToLog);
            Log.TraceError(WebControlLog.Trace, wrappedException);
            throw wrappedException;
        }

        #endregion
    }
}
