/*
 * Exposes analytical chart trend operations to callers of the application server. GetTrendManager
 * resolves the web control manager for the project, user and session, then takes that session's
 * AnalyticalChartManager service. It looks up the chart entry for the project item, tree, object
 * and presentation, and stores that entry's trend manager for the requested trend. Every
 * ITrendManager member then forwards to the stored trend manager, so GetTrendManager has to
 * succeed on an instance before any of them is called. Resolution failures are logged and rethrown
 * as WebControlException, except SecurityException, which passes through unchanged.
 */
namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Reflection;

    using Ralvatix.SCADA.WebControl;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
    using Ralvatix.SCADA.WebControl.Resources;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;

    public class AnalyticalChartHandler : ApplicationServerServiceHandler, IServerAnalyticalChartHandler, ITrendManager
    {
        /// <summary>
        /// Fixed identifier that ServiceTypeCode reports for this handler; the parameters and
        /// presentation handlers carry their own distinct values.
        /// </summary>
        internal static readonly Guid SPresentationTypeCode = new Guid("A2EA1254-EA5F-4dd5-9CFA-A7940F0BD182");
        /// <summary>
        /// Target of every forwarding member below. It is null until GetTrendManager succeeds, and
        /// each later successful call replaces it, so one instance forwards to whichever trend was
        /// requested last. Because the field is volatile, a write from one thread is visible to
        /// reads on other threads without a lock.
        /// </summary>
        private volatile ITrendManager m_trendManager;

        #region Overrides

        /// <summary>
        /// Reports SPresentationTypeCode as this handler's service type code.
        /// </summary>
        protected override Guid ServiceTypeCode
        {
            get
            {
                return SPresentationTypeCode;
            }
        }

        #endregion

        #region IPresentationHandler Members

        /// <summary>
        /// Resolves the trend manager for trendId, stores it as the forwarding target and also
        /// returns it to the caller.
        /// </summary>
        public ITrendManager GetTrendManager(string userName, string sessionId, string projectName, Guid projectItemId, 
            Guid treeId, Guid objectId, string presentationName, Guid trendId)
        {
            // These checks run before the try block, so an argument failure reaches the caller as
            // thrown, not wrapped in WebControlException.
            Constraints.ParameterNotNullOrEmpty(sessionId, "sessionId");
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            Constraints.ParameterNotNullOrEmpty(presentationName, "presentationName");
            try
            {
                IWebControlManager webControlManager = WebControlApplication.Instance.GetManager(projectName, userName, sessionId);
                // The session's service is cast to AnalyticalChartManager; a service of another
                // type fails the cast and ends up wrapped by the general catch below.
                AnalyticalChartManager analyticalChartManager = (AnalyticalChartManager)webControlManager.Project.GetSession(sessionId).GetService(typeof(AnalyticalChartManager));
                AnalyticalChartEntry analyticalChartEntry = analyticalChartManager.GetAnalyticalChartEntry(projectItemId, treeId, objectId, presentationName);
                // The shared target is overwritten before returning, so the forwarding members
                // switch to this trend immediately.
                m_trendManager = analyticalChartEntry.GetTrendManager(trendId);
                return m_trendManager;
            }
            catch (WebControl.Lib.SecurityException)
            {
                // Security failures are rethrown with throw; so they keep their own type and stack
                // trace instead of being wrapped.
                throw;
            }
            catch (Exception exception)
            {
                // When the failure surfaced through reflection as a TargetInvocationException with
                // an inner exception, the inner one becomes the cause. For example, an
                // InvalidOperationException thrown inside an invoked method is wrapped directly
                // rather than hidden behind the invocation wrapper. Any other exception is used as
                // it is.
                TargetInvocationException tie = exception as TargetInvocationException;
                Exception exToLog = tie != null && tie.InnerException != null ? tie.InnerException : exception;
                Exception ex = new WebControlException(Strings.ErrorWhenConnectToRemoteProject, exToLog);
                // The wrapped exception is traced before it is thrown, so the log records the
                // connection error message together with the underlying cause.
                Log.TraceError(WebControlLog.Trace, ex);
                throw ex;
            }
        }

        /// <summary>
        /// Both lifecycle methods are empty; this handler does no setup or teardown of its own.
        /// </summary>
        public void Initialize()
        { }

        public void DeInitialize()
        { }

        #endregion

        #region ITrendManager Members

        /// <summary>
        /// From here to the end, each member delegates straight to m_trendManager with the same
        /// arguments and out parameters, adding no checks or state of its own.
        /// </summary>
        public void UpdateAlarmDataProvider(DateTime dateTime)
        {
            m_trendManager.UpdateAlarmDataProvider(dateTime);
        }

        public void UpdateTrendDataProvider(DateTime dateTime)
        {
            m_trendManager.UpdateTrendDataProvider(dateTime);
        }

        public DateTime GetFirstTime()
        {
            return m_trendManager.GetFirstTime();
        }

        public DateTime GetLastTime()
        {
            return m_trendManager.GetLastTime();
        }

        public TimeSpan GetTimeSpan(DateTime dateTime)
        {
            return m_trendManager.GetTimeSpan(dateTime);
        }

        public TimeSpan GetTimeSpan(DateTime dateTime, bool useAlignment)
        {
            return m_trendManager.GetTimeSpan(dateTime, useAlignment);
        }

        public PenInfo[] GetAlarmDataProviderPens()
        {
            return m_trendManager.GetAlarmDataProviderPens();
        }

        public PenDataRangeInfo GetAlarmDataProviderData(PenInfo penInfo, out DateTime oldAlarmDateTime)
        {
            return m_trendManager.GetAlarmDataProviderData(penInfo, out oldAlarmDateTime);
        }

        public PenInfo[] GetTrendDataProviderPens()
        {
            return m_trendManager.GetTrendDataProviderPens();
        }

        public PenDataRangeInfo GetTrendDataProviderData(PenInfo penInfo, out DateTime oldTrendDateTime)
        {
            return m_trendManager.GetTrendDataProviderData(penInfo, out oldTrendDateTime);
        }

        public int[] GetLimitTypes()
        {
            return m_trendManager.GetLimitTypes();
        }

        public bool LimitIsAssigned(PenInfo penInfo, int limitType)
        {
            return m_trendManager.LimitIsAssigned(penInfo, limitType);
        }

        public double GetLimitValue(PenInfo penInfo, int limitType)
        {
            return m_trendManager.GetLimitValue(penInfo, limitType);
        }

        /// <summary>
        /// The colour and width come back through the stored trend manager's out parameters, and
        /// the return value is the dash style for the limit line.
        /// </summary>
        public DashStyle GetLimitLineStyle(PenInfo penInfo, int limitType, out Color color, out Single width)
        {
            return m_trendManager.GetLimitLineStyle(penInfo, limitType, out color, out width);
        }

        public void PensLimitScaleModeToAutomatic(bool reset)
        {
            m_trendManager.PensLimitScaleModeToAutomatic(reset);
        }

        public void PensDrawingTimeToAutomatic(bool reset, DateTime currentTimePoint, DateTime dateTimeNearestToNow)
        {
            m_trendManager.PensDrawingTimeToAutomatic(reset, currentTimePoint, dateTimeNearestToNow);
        }

        public DateTime RestorePenProperties(DateTime currentTimePoint)
        {
            return m_trendManager.RestorePenProperties(currentTimePoint);
        }

        public void SetDrawingTimePen(PenInfo penInfoDst, PenInfo penInfoSrc)
        {
            m_trendManager.SetDrawingTimePen(penInfoDst, penInfoSrc);
        }

        public void UpdateAlarmPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value)
        {
            m_trendManager.UpdateAlarmPenInfo(dateTime, penId, out valueDateTime, out value);
        }

        public void UpdateTrendPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value)
        {
            m_trendManager.UpdateTrendPenInfo(dateTime, penId, out valueDateTime, out value);
        }

        public string[] GetTimeWindowDescriptions()
        {
            return m_trendManager.GetTimeWindowDescriptions();
        }

        public string GetTimeWindowDescription()
        {
            return m_trendManager.GetTimeWindowDescription();
        }

        public int GetTimeWindowValue()
        {
            return m_trendManager.GetTimeWindowValue();
        }

        public int SetTimeWindow(string description, int value)
        {
            return m_trendManager.SetTimeWindow(description, value);
        }

        public void SetLightPenEnable(bool enable)
        {
            m_trendManager.SetLightPenEnable(enable);
        }

        public void SetLightPenZoom(bool enable)
        {
            m_trendManager.SetLightPenZoom(enable);
        }

        public void SetAutoLimits(Guid penId, double loLimitValue, double hiLimitValue, bool autoLimit)
        {
            m_trendManager.SetAutoLimits(penId, loLimitValue, hiLimitValue, autoLimit);
        }

        public void ChangePenVisible(Guid penId)
        {
            m_trendManager.ChangePenVisible(penId);
        }

        public void ChangePenShowFilling(Guid penId)
        {
            m_trendManager.ChangePenShowFilling(penId);
        }

        public void SetPenInfo(PenInfo penInfo)
        {
            m_trendManager.SetPenInfo(penInfo);
        }

        public void SetTrendInfo(TrendInfo trendInfo)
        {
            m_trendManager.SetTrendInfo(trendInfo);
        }

        /// <summary>
        /// These properties read through to the stored trend manager on every access, so their
        /// values follow whichever trend GetTrendManager selected last.
        /// </summary>
        public TrendInfo TrendInfo
        {
            get
            { 
                return m_trendManager.TrendInfo;
            }
        }

        public PenInfo[] AlarmPens
        {
            get
            { 
                return m_trendManager.AlarmPens;
            }
        }

        public PenInfo[] TrendPens
        {
            get
            { 
                return m_trendManager.TrendPens;
            }
        }

        public PenInfo[] Pens
        {
            get
            {
                return m_trendManager.Pens;
            }
        }

        public WebPenBindingTreeNode GetPenBindingData()
        {
            return m_trendManager.GetPenBindingData();
        }

        public void RemovePen(Guid penId)
        {
            m_trendManager.RemovePen(penId);
        }

        public List<BindingsGroupInfo> GetPenBindingsData()
        {
            return m_trendManager.GetPenBindingsData();
        }

        /// <summary>
        /// Adding pens changes the trend currently stored in m_trendManager, not any trend
        /// requested earlier.
        /// </summary>
        public void AddPens(List<BindingForPenInfo> bindingForPens)
        {
            m_trendManager.AddPens(bindingForPens);
        }

        #endregion
    }
}
