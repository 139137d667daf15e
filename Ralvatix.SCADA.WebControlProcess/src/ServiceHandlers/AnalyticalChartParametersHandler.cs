/*
 * Reads and writes the parameters of an analytical chart for one client session. Each call first
 * checks its identifiers, then finds the ApplicationService for the project, session and user,
 * takes its AnalyticalChartManager and hands the call to the entry for the given project item,
 * tree, object and presentation. Session-expired and security exceptions reach the caller
 * unchanged. Any other failure is unwrapped from a TargetInvocationException if there is one, then
 * wrapped in a WebControlException that names the presentation, traced and thrown again.
 */
namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows.Forms;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.SCADA.WebControl.Lib.Parameters;
    using Ralvatix.SCADA.WebControl.Process.Resources;
    using Ralvatix.Tools.Logging;

    /// <summary>
    /// 分析图表参数处理程序。
    /// </summary>
    public class AnalyticalChartParametersHandler : ApplicationServerServiceHandler, IServerAnalyticalChartParametersHandler
    {
        #region 字段

        /// <summary>
        /// Код класса сервиса.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("08F3C2DE-0E90-44ef-BAF6-CFA6DBAFB6A3");

        #endregion
        #region Protected Properties

        /// <inheritdoc />
        protected override Guid ServiceTypeCode
        {
            get
            {
                return SPresentationTypeCode;
            }
        }

        #endregion
        #region public Methods

        #region IServerAnalyticalChartParametersHandler Members

        /// <inheritdoc />
        public IEnumerable<IWebParameter> GetParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName)
        {
            // Validation runs before the try, so its argument exceptions reach the caller directly
            // and are neither wrapped nor traced.
            CheckParameters(sessionId, projectName, projectItemId, treeId, objectId, presentationName);
            try
            {
                // The entry is looked up again on every call, and nothing is cached in this
                // handler.
                return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).GetParameters();
            }
            catch (WebControlSessionExpiredException)
            {
                // These are rethrown bare so the client can tell an expired session apart from a
                // general failure.
                throw;
            }
            catch (SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // LogException always throws, so the caller gets the wrapped exception and never
                // the null below.
                LogException(ex, string.Format(Strings.CouldNotGetParameters, presentationName));
            }

            // This line is never reached at run time. It is there because C# needs every path to
            // return a value.
            return null;
        }

        /// <inheritdoc />
        public void SetParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, IEnumerable<IWebParameter> parameters)
        {
            CheckParameters(sessionId, projectName, projectItemId, treeId, objectId, presentationName);
            // The parameter list is checked outside the try as well, so a null list surfaces as an
            // argument error and is not wrapped.
            ConstraintUtilities.NotNull(parameters, "parameters");
            try
            {
                GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).SetParameters(parameters);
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
                // As in GetParameters, this call always throws, so a failed write is never
                // silently ignored.
                LogException(ex, string.Format(Strings.CouldNotGetParameters, presentationName));
            }
        }

        #endregion

        #endregion
        #region Private Static Methods

        /// <summary>
        /// Check parameters.
        /// </summary>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="projectName">Project name.</param>
        /// <param name="projectItemId">Project item Id.</param>
        /// <param name="treeId">Tree Id.</param>
        /// <param name="objectId">Object Id.</param>
        /// <param name="presentationName">Presentation name.</param>
        private static void CheckParameters(string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName)
        {
            // Null or empty strings and Guid.Empty are rejected, so every identifier must carry a
            // value before any session lookup.
            ConstraintUtilities.NotNullOrEmpty(sessionId, "sessionId");
            ConstraintUtilities.NotNullOrEmpty(projectName, "projectName");
            ConstraintUtilities.GuidNotEmpty(projectItemId, "projectItemId");
            ConstraintUtilities.GuidNotEmpty(treeId, "treeId");
            ConstraintUtilities.GuidNotEmpty(objectId, "objectId");
            ConstraintUtilities.NotNullOrEmpty(presentationName, "presentationName");
        }

        /// <summary>
        /// Returns analytical chart entry based on parameters.
        /// </summary>
        /// <param name="userName">User name.</param>
        /// <param name="sessionId">Session ID.</param>
        /// <param name="projectName">Project name.</param>
        /// <param name="projectItemId">Project item Id.</param>
        /// <param name="treeId">Tree Id.</param>
        /// <param name="objectId">Object Id.</param>
        /// <param name="presentationName">Presentation name.</param>
        /// <returns>Analytical chart entry.</returns>
        private static AnalyticalChartEntry GetAnalyticalChartEntry(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName)
        {
            // The result of GetService is cast directly. If it yields null, the member call
            // throws, and the caller's general catch wraps that failure.
            return ((AnalyticalChartManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(typeof(AnalyticalChartManager))).GetAnalyticalChartEntry(projectItemId, treeId, objectId, presentationName);
        }

        /// <summary>
        /// Log exception.
        /// </summary>
        /// <param name="ex">Exception.</param>
        /// <param name="message">Message for the wapper.</param>
        private static void LogException(Exception ex, string message)
        {
            // Failures raised through reflection arrive as TargetInvocationException. For example,
            // an InvalidOperationException thrown inside the invoked code becomes the inner
            // exception of the wrapper, so the real cause is traced.
            TargetInvocationException invocationException = ex as TargetInvocationException;
            // A TargetInvocationException without an inner exception is kept as it is.
            var innerException = invocationException != null && invocationException.InnerException != null
                                          ? invocationException.InnerException
                                          : ex;

            var extWebEx = new WebControlException(message, innerException);
            Log.TraceError(WebControlProcessLog.Trace, extWebEx);
            // The exception is thrown again after tracing, so a failure is logged once here and
            // still reaches the caller.
            throw extWebEx;
        }
        #endregion
    }
}
