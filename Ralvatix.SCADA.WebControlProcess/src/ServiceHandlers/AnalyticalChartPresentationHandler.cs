/*
 * Serves remote requests about analytical chart presentations within a user session. Each public
 * method names one chart by user, session, project, project item, tree, object and presentation
 * name. It resolves the matching AnalyticalChartEntry through GetAnalyticalChartEntry and forwards
 * the call to that entry: opening the chart, passing value parameters, or reading and changing its
 * settings groups. The entry comes from the AnalyticalChartManager service of the
 * ApplicationService instance for that project, session and user, so the handler keeps no chart
 * state of its own between calls.
 */
namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.SCADA.WebControl.Process.Resources;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// 分析图表演示程序处理程序。
    /// </summary>
    public class AnalyticalChartPresentationHandler : ApplicationServerServiceHandler, IServerAnalyticalChartPresentationHandler
    {
        #region 字段

        /// <summary>
        /// Код класса сервиса.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("6BCB5F8F-FE12-40fe-9981-530C41CE01AD");

        #endregion
        #region Protected Properties

        /// <inheritdoc />
        protected override Guid ServiceTypeCode
        {
            get
            {
                // Every instance reports the same static GUID, so all handlers of this class share
                // one service type code.
                return SPresentationTypeCode;
            }
        }

        #endregion
        #region Public Methods

        #region IServerAnalyticalChartPresentationHandler Members

        /// <inheritdoc />
        public DesktopRegionInfo OpenAnalyticalChartPresentation(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, out bool containParameters)
        {
            // The same project item, tree and object ids are passed again to the entry. The entry
            // fills containParameters and supplies the DesktopRegionInfo that is returned
            // unchanged.
            return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).OpenAnalyticalChartPresentation(projectItemId, treeId, objectId, out containParameters);
        }

        /// <inheritdoc />
        public void SetValueParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, string valueParameters)
        {
            GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).SetValueParameters(valueParameters);
        }

        /// <inheritdoc />
        public string[] GetSettingsGroups(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName)
        {
            return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).GetSettingsGroups();
        }

        /// <inheritdoc />
        public string GetActiveSettingsGroup(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName)
        {
            return GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).ActiveSettingsGroup;
        }

        /// <inheritdoc />
        public void SetActiveSettingsGroup(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, string activeSettingsGroup)
        {
            GetAnalyticalChartEntry(userName, sessionId, projectName, projectItemId, treeId, objectId, presentationName).ActiveSettingsGroup = activeSettingsGroup;
        }

        #endregion

        #endregion
        #region Private Static Methods

        /// <summary>
        /// Получение записи о графике.
        /// </summary>
        /// <param name="userName">Имя пользователя.</param>
        /// <param name="sessionId">Сессия.</param>
        /// <param name="projectName">Имя проекта.</param>
        /// <param name="projectItemId">Идентификатор проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
        /// <param name="objectId">Идентификатор объекта с графиком.</param>
        /// <param name="presentationName">Имя графика.</param>
        /// <returns>Запись о графическом отображении.</returns>
        /// <exception cref="WebControlException">Ошибка при получении записи из менеджера.</exception>
        private static AnalyticalChartEntry GetAnalyticalChartEntry(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName)
        {
            // Session id, project name and presentation name must be non-empty before any lookup.
            // userName is not checked here and is passed on as it is.
            Constraints.ParameterNotNullOrEmpty(sessionId, "sessionId");
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            Constraints.ParameterNotNullOrEmpty(presentationName, "presentationName");
            try
            {
                // Finds the ApplicationService for this project, session and user, asks it for its
                // AnalyticalChartManager, and takes the entry for the ids and name from that
                // manager. If GetService returns null, the cast yields null and the next call
                // throws, which the general catch below wraps.
                return ((AnalyticalChartManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(typeof(AnalyticalChartManager))).GetAnalyticalChartEntry(projectItemId, treeId, objectId, presentationName);
            }
            catch (WebControlSessionExpiredException)
            {
                // A session expiry is rethrown unchanged so the caller can tell it apart from
                // every other failure, which is wrapped below.
                throw;
            }
            catch (Exception ex)
            {
                // When the failure arrives as a TargetInvocationException with an inner exception,
                // that inner exception is the real cause and becomes the wrapper's inner
                // exception. Otherwise the caught exception itself is used.
                TargetInvocationException invocationException = ex as TargetInvocationException;
                var innerException = invocationException != null && invocationException.InnerException != null
                                              ? invocationException.InnerException
                                              : ex;

                // Any other failure reaches the caller as a WebControlException with the
                // connection error text, after it has been written to the process trace log.
                var extWebEx = new WebControlException(Strings.ErrorWhenConnectToRemoteProject, innerException);
                Log.TraceError(WebControlProcessLog.Trace, extWebEx);
                throw extWebEx;
            }
        }
        #endregion
    }
}
