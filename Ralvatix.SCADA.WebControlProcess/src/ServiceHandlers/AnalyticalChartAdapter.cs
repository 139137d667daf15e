/*
 * Serves analytic chart presentations to web sessions. AnalyticalChartEntry stands for one chart
 * opened by a session, identified by project item, tree, node and presentation name. It finds the
 * presentation in the project's object tree and checks the OpenPresentation permission, converts
 * the chart's split regions into a DesktopRegionInfo layout, reads and writes runtime parameters,
 * switches settings groups and caches one TrendManager per trend id, running most project access
 * on the owning ApplicationService's worker thread. OpenAnalyticalChartPresentation must run
 * before GetTrendManager, GetSettingsGroups or ActiveSettingsGroup, because those read the chart
 * it stores. AnalyticalChartHandler fetches an entry through the session's AnalyticalChartManager,
 * keeps the trend manager that entry returns and forwards each ITrendManager call to it, so its
 * GetTrendManager must be called first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Parameters;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Server;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.SCADA.WebControl.Process.Helpers;
using Ralvatix.SCADA.WebControl.Lib.Parameters;


using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService;
using Ralvatix.Tools.Scripting;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.DataSources;
using Ralvatix.Tools.DataSources;
using Ralvatix.Reporting.Core;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    /// <summary>
    /// Because the class derives from MarshalByRefObject, remote callers hold a proxy to this live
    /// instance, and with the null lease below, no remoting lease ends its life; LastAccess and
    /// UpdateLastAccess record when it was last used.
    /// </summary>
    internal class AnalyticalChartEntry : MarshalByRefObject, IServiceProvider
    {
        /// <summary>
        /// Set only by OpenAnalyticalChartPresentation when a presentation is found, and null until
        /// then.
        /// </summary>
        private AnalyticChart m_chart;
        /// <summary>
        /// Keyed by trend id; it also serves as the lock object in GetTrendManager, so each trend
        /// id gets one TrendManager, initialized once.
        /// </summary>
        private readonly Dictionary<Guid, TrendManager> m_trendManagersMap;

        private readonly ApplicationService m_owner;
        private readonly Guid m_projectItemId;
        private readonly Guid m_treeId;
        private readonly Guid m_nodeId;

        private readonly string m_name;
        private DateTime m_lastAccess;
        /// <summary>
        /// Guards m_lastAccess; a DateTime is a 64-bit struct, so the lock keeps its reads and
        /// writes whole even where 64-bit access is not atomic.
        /// </summary>
        private readonly object m_sync = new object();

        public AnalyticalChartEntry(ApplicationService owner, Guid projectItemId, Guid treeId, Guid nodeId, string name)
        {
            m_owner = owner;
            m_projectItemId = projectItemId;
            m_treeId = treeId;
            m_nodeId = nodeId;
            m_name = name;
            // UTC keeps later comparisons against this time unaffected by time-zone or
            // daylight-saving changes.
            m_lastAccess = DateTime.UtcNow;
            m_trendManagersMap = new Dictionary<Guid, TrendManager>(); // Словарь менеджеров графиков. Нужен для того, чтобы быстрее создавать ITrendManager - сам класс не остается сессионным
        }

        public Guid ProjectItemId
        {
            get { return m_projectItemId; }
        }

        public Guid TreeId
        {
            get { return m_treeId; }
        }

        public Guid NodeId
        {
            get { return m_nodeId; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public DateTime LastAccess
        {
            get
            {
                lock (m_sync) { return m_lastAccess; }
            }
        }

        /// <summary>
        /// Restricts direct callers of this override to code holding the Infrastructure security
        /// permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            //прекращаем олдтаймить, чтобы управлять временем жизни самостоятельно
            return null;
        }

        public void UpdateLastAccess()
        {
            lock (m_sync)
            {
                m_lastAccess = DateTime.UtcNow;
            }
        }

        // переводим регион который пришел из серверной части в DesktopRegionInfo
        private static DesktopRegionInfo ConvertTrendRegionToDesktopRegionInfo(int height, int width, TrendRegion regions, string name, Guid projectItemId, Guid treeId, Guid objectId)
        {
            // A missing region yields null; this is also how an absent child comes back from the
            // recursive calls below.
            if (regions == null)
            {
                return null;
            }
            // SplitterPosition is a fraction of the parent. With a horizontal split
            // (IsVerticalSplitter false), height 600, width 800 and position 0.25, the first
            // region gets (int)(600*0.25)=150 by 800 and the second (int)(600*0.75)=450 by 800,
            // while a vertical split divides the width and keeps the full height.
            int firstRegionHeight = regions.IsVerticalSplitter ? height : (int)(height * regions.SplitterPosition);
            int firstRegionWidth = regions.IsVerticalSplitter ? (int)(width * regions.SplitterPosition) : width;
            int secondRegionHeight = regions.IsVerticalSplitter ? height : (int)(height * (1 - regions.SplitterPosition));
            int secondRegionWidth = regions.IsVerticalSplitter ? (int)(width * (1 - regions.SplitterPosition)) : width;
            // The first region's size along the split axis (its width for a vertical split, its
            // height otherwise) is passed to DesktopRegionInfo together with the split direction.
            int heightWidth = regions.IsVerticalSplitter ? firstRegionWidth : firstRegionHeight;
            // Each child is converted at its own pixel size, so nested splits compound: a 0.5
            // split inside the 150-pixel first region above gives 75.
            DesktopRegionInfo first = ConvertTrendRegionToDesktopRegionInfo(firstRegionHeight, firstRegionWidth, regions.FirstRegion, name, projectItemId, treeId, objectId);
            DesktopRegionInfo second = ConvertTrendRegionToDesktopRegionInfo(secondRegionHeight, secondRegionWidth, regions.SecondRegion, name, projectItemId, treeId, objectId);
            DesktopRegionInfo resultInfo = new DesktopRegionInfo(first, second, heightWidth, regions.IsVerticalSplitter, Color.Empty, "EmptyParameters");
            resultInfo.Title = name;
            // The locator name joins the presentation name and this region's TrendId with '^', and
            // it carries the handler's type code so the region maps back to
            // AnalyticalChartHandler.
            resultInfo.Locator = new WebPresentationInfo(name + "^" + regions.TrendId, AnalyticalChartHandler.SPresentationTypeCode, projectItemId, treeId, objectId, "EmptyParameters");
            return resultInfo;
        }

        public DesktopRegionInfo OpenAnalyticalChartPresentation(Guid projectItemId, Guid treeId, Guid objectId, out bool containParameters)
        {
            DesktopRegionInfo result = null;
            bool _containParameters = false;

            // Project access runs through the owner's worker thread; the results leave the lambda
            // through captured locals, because C# forbids using out parameters inside a lambda.
            m_owner._workerThread.Invoke(new Action(() =>
            {
                var  chartPresentation = FindAnalyticChartAndCheckSecurity();

                // If no presentation comes back, result stays null and containParameters stays
                // false.
                if (chartPresentation == null)
                {
                    return;
                }

                // Storing the chart lets trend managers, settings groups and GetService use it
                // later without another tree lookup.
                m_chart = chartPresentation.Chart;
                TrendRegion regions = m_chart.ActiveSettingsGroup.Regions;
                result = ConvertTrendRegionToDesktopRegionInfo(m_chart.Height, m_chart.Width, regions, m_name, projectItemId, treeId, objectId);
                // This tells the caller whether the chart has runtime parameters that can be
                // fetched with GetParameters.
                _containParameters = m_chart.GetRuntimeParameters().Count > 0;
            }),null);

            containParameters = _containParameters;

            return result;
        }

        public ITrendManager GetTrendManager(Guid trendId)
        {
            TrendManager manager;
            // The map is read and written under a lock on the map itself.
            lock (m_trendManagersMap)
            {
                if (!m_trendManagersMap.TryGetValue(trendId, out manager))
                {
                    // Creation and Initialize both run inside the lock, so concurrent requests for
                    // the same trend id wait and receive the same initialized manager; the entry
                    // passes itself, an IServiceProvider, to the manager.
                    manager = new TrendManager(m_chart.ActiveSettingsGroup.GetTrend(trendId), this);
                    manager.Initialize();
                    m_trendManagersMap[trendId] = manager;
                }
            }
            return manager;
        }

        /// <summary>
        /// This resolves project, item, tree, node, stored object and named presentation in turn. A
        /// disconnected project throws ServerException; a missing node, an unloaded object or an
        /// unknown presentation throws WebControlException; a failed OpenPresentation check throws
        /// AccessDeniedException.
        /// </summary>
        private ChartPresentationProxy FindAnalyticChartAndCheckSecurity()
        {
            // для прокси можно было бы не искать в дереве, а получить непосредственно,
            // если бы ITaggedObject не умел грузить презентации при обращении к свойству Presentations.
            Project project = Project.Instance;
            if (project == null || project.ProjectItems == null)
            {
                throw new System.Runtime.Remoting.ServerException(Ralvatix.SCADA.WebControl.Process.Resources.Strings.ErrorWhenConnectToRemoteProject);
            }
            // These casts are direct, so an item or node of another type fails with
            // InvalidCastException.
            RemoteProjectItem item = (RemoteProjectItem)project.ProjectItems[m_projectItemId];
            ObjectTree tree = item.GetTreeByTreeId(m_treeId);
            ITaggedObjectTreeNode node = (ITaggedObjectTreeNode)tree.NodeMap[m_nodeId];
            if (node == null)
            {
                throw new WebControlException(String.Format(Resources.Strings.ObjectTreeNodeNotFound, m_nodeId));
            }
            ITaggedObject obj = node.StoredObject;
            if (obj == null)
            {
                throw new WebControlException(String.Format(Resources.Strings.StoredObjectNotLoaded, ((ObjectTreeNode)node).FullName));
            }
            ChartPresentationProxy chartPresentation = (ChartPresentationProxy)obj.Presentations[m_name];
            if (chartPresentation == null)
            {
                throw new WebControlException(String.Format(Resources.Strings.PresentationNotFound, m_name, ((ObjectTreeNode)node).FullName));
            }
            // проверяем права
            var isValid = ((Tools.Security.ISecurityPremissions)project.GetService(typeof (Tools.Security.ISecurityPremissions))).CheckPremission(chartPresentation.SecurityObjects, "OpenPresentation", chartPresentation);
            if(!isValid)
                throw new AccessDeniedException(string.Format(Resources.Strings.MnemoSchemeAccessDenied, m_name));

            return chartPresentation;

        }

        /// <summary>
        /// A null or empty string does nothing. Otherwise the lookup runs on the calling thread,
        /// not through the worker thread, and PresentationValueParametersHelper applies the string
        /// to the chart.
        /// </summary>
        public void SetValueParameters(string valueParameters)
        {
            if (string.IsNullOrEmpty(valueParameters))
            {
                return;
            }

            var chartPresentation = FindAnalyticChartAndCheckSecurity();

            if(chartPresentation == null)
                return;
            
            PresentationValueParametersHelper.SetValueParameters(chartPresentation, chartPresentation.Chart, valueParameters);
        }

        public List<IWebParameter> GetParameters()
        {
            IRuntimeParametersCollection parametersCollection = null;

            // The delegate fills parametersCollection, and the code reads it only after Invoke
            // returns.
            m_owner._workerThread.Invoke(new Action(() =>
            {
                var chartPresentation = FindAnalyticChartAndCheckSecurity();

                try
                {
                    var analyticChart = chartPresentation.Chart;
                    parametersCollection = analyticChart.GetRuntimeParameters();
                }
                catch (Tools.Security.ProjectSecurityException ex)
                {
                    throw new AccessDeniedException(Resources.Strings.AckConditionError, ex);
                }

            }), null);

            var list = new List<IWebParameter>();

            if(parametersCollection != null)
            {
                 // WebParameterBuilder converts each runtime parameter; when no collection was
                 // obtained, the method returns an empty list.
                 list.AddRange(parametersCollection.Select(parameter => WebParameterBuilder.CreateWebParameter(parameter)).Cast<IWebParameter>());
            }

            return list;
        }

        public void SetParameters(IEnumerable<IWebParameter> parameters)
        {
            m_owner._workerThread.Invoke(new Action(() =>
            {
                var chartPresentation = FindAnalyticChartAndCheckSecurity();

                try
                {
                    IRuntimeParametersCollection runtimeParamsCollection = chartPresentation.Chart.GetRuntimeParameters();
                    UpdateRuntimeParameters(runtimeParamsCollection, parameters);
                }
                catch (Tools.Security.ProjectSecurityException ex)
                {
                    throw new AccessDeniedException(Resources.Strings.AckConditionError, ex);
                }

            }), null);
        }

        /// <summary>
        /// Parameters are matched by Id == ParameterID. A runtime parameter with no match keeps its
        /// value, a web parameter with no match is ignored, and when ids repeat, List.Find takes
        /// the first web parameter; the incoming sequence is copied once so it is enumerated only
        /// one time.
        /// </summary>
        private void UpdateRuntimeParameters(IEnumerable<IRuntimeParameter> parametersCollection, IEnumerable<IWebParameter> parameters)
        {
            // The lock on the owning ApplicationService serialises these writes with any other
            // code that locks that same object.
            lock (m_owner)
            {
                List<IWebParameter> list = new List<IWebParameter>(parameters);
          
                foreach (var runtimeParameter in parametersCollection)
                {
                    IWebParameter param = list.Find(par => par.Id == runtimeParameter.ParameterID);

                    if(param != null)
                    {
                        runtimeParameter.SetValue(param.Value);
                    }
                }
            }

        }

        /// <summary>
        /// Names come back in SettingsGroups order, in an array sized from Count beforehand; the
        /// chart must already be open.
        /// </summary>
        public string[] GetSettingsGroups()
        {
            string[] retString = new string[m_chart.SettingsGroups.Count];
            int counter = 0;
            foreach (SettingsGroup group in m_chart.SettingsGroups)
            {
                retString[counter++] = group.Name;
            }
            return retString;
        }

        public string ActiveSettingsGroup
        {
            get
            {
                return m_chart.ActiveSettingsGroup.Name;
            }
            set
            {
                // The first group whose name equals the value (ordinal, case-sensitive) is chosen;
                // an unknown name, or the name of the group already active, leaves the chart
                // unchanged.
                SettingsGroup group = Array.Find(m_chart.SettingsGroups.ToArray(),
                    delegate(SettingsGroup sg) { return sg.Name == value; });
                if (group != null && m_chart.ActiveSettingsGroup.Name != group.Name)
                {
                    m_chart.ActiveSettingsGroup = group;
                }
            }
        }

        /// <summary>
        /// Lookup order: the chart's owner itself for IProjectItemBoundObject, then the owner as
        /// IServiceProvider, then the owning ApplicationService, and finally the project item this
        /// entry was opened for; the first two steps are skipped until the chart has been opened.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object service = null;
            if (serviceType == typeof(IProjectItemBoundObject) && m_chart != null)
            {
                service = m_chart.Owner;
            }
            if (service == null && m_chart != null && m_chart.Owner != null)
            {
                service = ((IServiceProvider)m_chart.Owner).GetService(serviceType);
            }
            if (service == null && m_owner != null)
            {
                service = m_owner.GetService(serviceType);
            }
            return service ?? ((IServiceProvider)Project.Instance.ProjectItems[m_projectItemId]).GetService(serviceType);
        }
    }

    /// <summary>
    /// This is the remote entry point and also an ITrendManager facade: it keeps the manager from
    /// its last GetTrendManager call and forwards each ITrendManager member to it.
    /// </summary>
    public class AnalyticalChartHandler : ApplicationServerServiceHandler, IServerAnalyticalChartHandler, ITrendManager
    {
        internal static readonly Guid SPresentationTypeCode = new Guid("A2EA1254-EA5F-4dd5-9CFA-A7940F0BD182");

        /// <summary>
        /// Volatile, so a manager stored by one thread's GetTrendManager is visible to forwarding
        /// calls on other threads; only the most recently requested manager is held.
        /// </summary>
        private volatile ITrendManager m_trendManager;

        /// <summary>
        /// Returns the service type code of the service handler.
        /// </summary>
        /// <returns></returns>
        protected override Guid ServiceTypeCode
        {
            get { return SPresentationTypeCode; }
        }

        #region IServerAnalyticalChartHandler Members

        /// <summary>
        /// Gets trend manager.
        /// </summary>
        /// <param name="userName">Name of user.</param>
        /// <param name="sessionId">The session id.</param>
        /// <param name="projectName">Name of project.</param>
        /// <param name="projectItemId">ProjectItemId that contains AnalyticChart.</param>
        /// <param name="treeId">The tree id.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="presentationName">Presentation name.</param>
        /// <param name="trendId">The trend id.</param>
        /// <returns></returns>
        public ITrendManager GetTrendManager(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, Guid trendId)
        {
            // All three strings must be non-empty; userName is not checked.
            Constraints.ParameterNotNullOrEmpty(sessionId, "sessionId");
            Constraints.ParameterNotNullOrEmpty(projectName, "projectName");
            Constraints.ParameterNotNullOrEmpty(presentationName, "presentationName");

            try
            {
                // The session's AnalyticalChartManager supplies the entry for this item, tree,
                // node and presentation, and the entry's GetTrendManager needs that chart already
                // opened.
                var anachartEntry = ((AnalyticalChartManager)ApplicationService.GetInstance(projectName, sessionId, userName).GetService(
                    typeof(AnalyticalChartManager))).GetAnalyticalChartEntry(projectItemId, treeId, objectId, presentationName);

                m_trendManager = anachartEntry.GetTrendManager(trendId);
                return m_trendManager;
            }
            catch (Ralvatix.SCADA.WebControl.Lib.SecurityException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // A TargetInvocationException from reflection-based invocation is unwrapped to its
                // inner exception, so the wrapped and logged error points at the real cause; any
                // other exception is wrapped as it is.
                var newEx = ex as TargetInvocationException;
                Exception innerEx = (newEx != null && newEx.InnerException != null) ? newEx.InnerException : ex;
                Exception exFinally = new WebControlException(Resources.Strings.ErrorWhenConnectToRemoteProject, innerEx);
                // The error is logged before it is thrown, so the server keeps a record even if
                // the remote caller discards it.
                Log.TraceError(WebControlProcessLog.Trace, exFinally);
                throw exFinally;
            }
        }
        #endregion

        /// <summary>
        /// Initialize and DeInitialize do nothing here; the entry initializes each TrendManager
        /// when it creates it.
        /// </summary>
        public void Initialize()
        {
        }

        public void DeInitialize()
        {
        }

        // тут передаем в mamager.
        public void UpdateAlarmDataProvider(DateTime dateTime)
        {
            // Precondition for this and every member below: GetTrendManager has stored a manager,
            // otherwise m_trendManager is null and the call throws NullReferenceException.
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

        /// <summary>
        /// The out value is written by the stored manager and passed through unchanged.
        /// </summary>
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

        public System.Drawing.Drawing2D.DashStyle GetLimitLineStyle(PenInfo penInfo, int limitType, out Color color, out float width)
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
        /// The pen and trend properties below read the stored manager's current values on each
        /// access.
        /// </summary>
        public TrendInfo TrendInfo
        {
            get { return m_trendManager.TrendInfo; }
        }

        public PenInfo[] AlarmPens
        {
            get { return m_trendManager.AlarmPens; }
        }

        public PenInfo[] TrendPens
        {
            get { return m_trendManager.TrendPens; }
        }

        public PenInfo[] Pens
        {
            get { return m_trendManager.Pens; }
        }

        public Lib.HierarchicalDataSource.WebPenBindingTreeNode GetPenBindingData()
        {
            return m_trendManager.GetPenBindingData();
        }

        /// <summary>
        /// RemovePen and AddPens change the manager chosen by the last GetTrendManager call on this
        /// handler instance.
        /// </summary>
        public void RemovePen(Guid penId)
        {
            m_trendManager.RemovePen(penId);
        }

        public List<BindingsGroupInfo> GetPenBindingsData()
        {
            return m_trendManager.GetPenBindingsData();
        }
        
        public void AddPens(List<BindingForPenInfo> bindingForPens)
        {
            m_trendManager.AddPens(bindingForPens);
        }
    }
}
