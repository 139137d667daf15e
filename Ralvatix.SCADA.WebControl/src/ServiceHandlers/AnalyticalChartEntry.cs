/*
 * Holds one user's open analytical chart presentation, located by project item id, tree id, node
 * id and presentation name. OpenAnalyticalChartPresentation must be called first: through
 * m_owner.m_owner.m_workerThread it resolves the presentation, checks the OpenPresentation
 * permission, caches the chart in m_chart and turns its region split into nested DesktopRegionInfo
 * objects. GetTrendManager, GetSettingsGroups, ActiveSettingsGroup and the first steps of
 * GetService then read that cached chart, while the parameter methods resolve and check the
 * presentation again on every call. Trend managers are cached per trend id, and LastAccess is
 * guarded by m_sync.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Remoting;
using System.Security.Permissions;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.WebControl.Helpers;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Properties;
using Ralvatix.SCADA.WebControl.Resources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Security;

using ChartPresentationProxy =
    Ralvatix.ObjectModel.TimeSeriesAnalysis.Server.ChartPresentationProxy;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>
    /// Класс, инкапсулирующий данные отображения.
    /// </summary>
    class AnalyticalChartEntry : MarshalByRefObject, IServiceProvider
    {
        #region Fields
        /// <summary>
        /// Stays null until OpenAnalyticalChartPresentation finds the presentation; members that
        /// dereference it fail before that.
        /// </summary>
        private AnalyticChart m_chart;
        /// <summary>
        /// Filled lazily by GetTrendManager; the dictionary itself serves as the lock object.
        /// </summary>
        private readonly Dictionary<Guid, TrendManager> m_trendManagersMap;
        private readonly UserSession m_owner;
        private readonly Guid m_projectItemId;
        private readonly Guid m_treeId;
        private readonly Guid m_nodeId;
        private readonly string m_name;
        private DateTime m_lastAccess;
        /// <summary>
        /// Guards only m_lastAccess.
        /// </summary>
        private readonly object m_sync = new object();
        #endregion //Fields

        #region Public contructor
        public AnalyticalChartEntry(UserSession owner, Guid projectItemId, Guid treeId, Guid nodeId, string name)
        {
            m_owner = owner;
            m_projectItemId = projectItemId;
            m_treeId = treeId;
            m_nodeId = nodeId;
            m_name = name;
            m_lastAccess = DateTime.UtcNow;
            m_trendManagersMap = new Dictionary<Guid, TrendManager>();
        }
        #endregion //Public constructor

        #region Public properties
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
                lock (m_sync)
                    return m_lastAccess;
            }
        }
        #endregion //Public properties

        #region Public methods
        /// <summary>
        /// The null lease means remoting never expires this object by lease timeout. The LinkDemand
        /// limits direct callers of this override to code with Infrastructure permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
        public void UpdateLastAccess()
        {
            lock (m_sync)
                m_lastAccess = DateTime.UtcNow;
        }
        /// <summary>
        /// Формирует информацию для клиентской самостоятельной отрисовки
        /// </summary>
        private static DesktopRegionInfo ConvertTrendRegionToDesktopRegionInfo(
            int height, int width, TrendRegion regions, string name,
            Guid projectItemId, Guid treeId, Guid objectId)
        {
            // A null region yields null, which ends the recursion wherever a child region is
            // missing.
            if (regions == null)
                return null;

            // The first region gets SplitterPosition of the split dimension and the second gets
            // the rest, with casts truncating. For 800 wide by 600 high, a vertical splitter at
            // 0.25 gives widths 200 and 600, both 600 high, length 200. A horizontal splitter at
            // 0.25 gives heights 150 and 450, both 800 wide, length 150.
            int firstRegHeight = (regions.IsVerticalSplitter)
                ? height
                : (int)(height * regions.SplitterPosition);

            int firstRegWidth = (regions.IsVerticalSplitter)
                ? (int)(width * regions.SplitterPosition)
                : width;

            int secondRegHeight = (regions.IsVerticalSplitter)
                ? height
                : (int)(height * (1 - regions.SplitterPosition));

            int secondRegWidth = (regions.IsVerticalSplitter)
                ? (int)(width * (1 - regions.SplitterPosition))
                : width;

            // length is the first region's size along the split axis: its width for a vertical
            // splitter, its height otherwise.
            int length = regions.IsVerticalSplitter
                             ? firstRegWidth
                             : firstRegHeight;

            DesktopRegionInfo firstRegionInfo =
                ConvertTrendRegionToDesktopRegionInfo(
                    firstRegHeight, firstRegWidth, regions.FirstRegion,
                    name,
                    projectItemId, treeId, objectId);

            DesktopRegionInfo secondRegionInfo =
                ConvertTrendRegionToDesktopRegionInfo(
                    secondRegHeight, secondRegWidth, regions.SecondRegion,
                    name,
                    projectItemId, treeId, objectId);

            // Each node's Locator joins the presentation name and the region's TrendId with '^',
            // and carries AnalyticalChartHandler's type code and the three ids.
            DesktopRegionInfo result = new DesktopRegionInfo(firstRegionInfo, secondRegionInfo, length, regions.IsVerticalSplitter, Color.Empty, "EmptyParameters")
            {
                Title = name,
                Locator = new WebPresentationInfo(name + '^' + regions.TrendId,
                    AnalyticalChartHandler.SPresentationTypeCode,
                    projectItemId, treeId, objectId, "EmptyParameters")
            };

            return result;
        }
        public DesktopRegionInfo OpenAnalyticalChartPresentation(Guid projectItemId, Guid treeId, Guid objectId, out bool containParameters)
        {
            DesktopRegionInfo result = null;
            bool _containParameters = false;
            // Values set inside the lambda are copied out after Invoke returns, because C# does
            // not allow an out parameter to be used inside a lambda.
            m_owner.m_owner.m_workerThread.Invoke(new Action(() =>
            {
                ChartPresentationProxy proxy = FindAnalyticChartAndCheckSecurity();
                if (proxy != null)
                {
                    m_chart = proxy.Chart;

                    result = ConvertTrendRegionToDesktopRegionInfo(m_chart.Height, m_chart.Width,
                        m_chart.ActiveSettingsGroup.Regions,
                        m_name,
                        projectItemId, treeId, objectId);

                    // containParameters is true when the chart has at least one runtime parameter.
                    _containParameters = m_chart.GetRuntimeParameters().Count > 0;
                }
            }), null);

            containParameters = _containParameters;
            return result;
        }

        /// <summary>
        /// Requires m_chart. The trend is taken from the settings group that is active when the
        /// manager is first created. Once stored, the same manager is returned for that id, even
        /// after ActiveSettingsGroup changes.
        /// </summary>
        public ITrendManager GetTrendManager(Guid trendId)
        {
            TrendManager result;
            lock (m_trendManagersMap)
            {
                // Creation, Initialize and storing all happen under the map's lock, so concurrent
                // first requests for one trend id get the same initialized manager.
                if (!m_trendManagersMap.TryGetValue(trendId, out result))
                {
                    result = new TrendManager(m_chart.ActiveSettingsGroup.GetTrend(trendId), this);
                    result.Initialize();
                    m_trendManagersMap[trendId] = result;
                }
            }
            return result;
        }

        /// <summary>
        /// Walks from project to project item, tree, node, stored object and presentation by name,
        /// throwing at the first missing link. It throws ServerException when no project is loaded,
        /// WebControlException for a missing node, an unloaded object or an unknown presentation,
        /// and AccessDeniedException when the OpenPresentation check fails.
        /// </summary>
        private ChartPresentationProxy FindAnalyticChartAndCheckSecurity()
        {
            var project = Project.Instance;
            if ((project == null) || (project.ProjectItems == null))
                throw new ServerException(Properties.Resources.ErrorWhenConnectToRemoteProject);

            var item = project.ProjectItems[m_projectItemId];
            // The item must be a RemoteProjectItem; any other type fails the cast.
            var objTree = ((RemoteProjectItem)item).GetTreeByTreeId(m_treeId);

            var node = (ITaggedObjectTreeNode)objTree.NodeMap[m_nodeId];

            if (node == null)
                throw new WebControlException(String.Format(Strings.ObjectTreeNodeNotFound, m_nodeId));

            var storedObject = node.StoredObject;

            if (storedObject == null)
                throw new WebControlException(String.Format(Strings.StoredObjectNotLoaded, ((ObjectTreeNode)node).FullName));

            var result = (ChartPresentationProxy)storedObject.Presentations[m_name];

            if (result == null)
                throw new WebControlException(String.Format(Strings.PresentationNotFound, m_name, ((ObjectTreeNode)node).FullName));

            var protection = (ISecurityPremissions)project.GetService(typeof(ISecurityPremissions));

            if (!protection.CheckPremission(result.SecurityObjects, "OpenPresentation", result))
            {
                throw new AccessDeniedException(String.Format(Strings.MnemoSchemeAccessDenied, m_name));
            }

            return result;
        }

        public void SetValueParameters(string valueParameters)
        {
            // Null or empty input returns without touching the presentation.
            if (string.IsNullOrEmpty(valueParameters))
            {
                return;
            }

            // Unlike the other parameter methods, this one runs on the calling thread, not through
            // m_workerThread.
            ChartPresentationProxy presentationProxy = FindAnalyticChartAndCheckSecurity();
            if (presentationProxy == null)
            {
                return;
            }

            PresentationValueParametersHelper.SetValueParameters(presentationProxy, presentationProxy.Chart, valueParameters);
        }

        public List<IWebParameter> GetParameters()
        {
            IRuntimeParametersCollection parametersCollection = null;
            m_owner.m_owner.m_workerThread.Invoke(new Action(() =>
            {
                ChartPresentationProxy presentationProxy = FindAnalyticChartAndCheckSecurity();
                // A ProjectSecurityException raised while reading parameters is rethrown as
                // AccessDeniedException, with the original as its inner exception.
                try
                {
                    AnalyticChart presentation = presentationProxy.Chart;

                    parametersCollection = presentation.GetRuntimeParameters();
                }
                catch (ProjectSecurityException exception)
                {
                    throw new AccessDeniedException(Strings.AckConditionError, exception);
                }
            }), null);

            // Conversion to web parameters happens after Invoke returns; a null collection yields
            // an empty list.
            List<IWebParameter> presentationParameters = new List<IWebParameter>();
            if (parametersCollection != null)
            {
                foreach (var parameter in parametersCollection)
                {
                    presentationParameters.Add(WebParameterBuilder.CreateWebParameter(parameter));
                }
            }

            return presentationParameters;
        }

        public void SetParameters(IEnumerable<IWebParameter> parameters)
        {
            m_owner.m_owner.m_workerThread.Invoke(new Action(() =>
            {
                ChartPresentationProxy presentationProxy = FindAnalyticChartAndCheckSecurity();
                try
                {
                    IRuntimeParametersCollection parametersCollection = presentationProxy.Chart.GetRuntimeParameters();

                    UpdateRuntimeParameters(parametersCollection, parameters);
                }
                catch (ProjectSecurityException exception)
                {
                    throw new AccessDeniedException(Strings.AckConditionError, exception);
                }
            }), null);
        }

        private void UpdateRuntimeParameters(IEnumerable<IRuntimeParameter> parametersCollection, IEnumerable<IWebParameter> parameters)
        {
            // Locks the owning UserSession, so updates are serialized with any other code that
            // locks the same session object.
            lock (m_owner)
            {
                // The incoming sequence is copied once, so it can be searched again for every
                // runtime parameter.
                List<IWebParameter> presentationParameters = new List<IWebParameter>(parameters);

                foreach (var parameter in parametersCollection)
                {
                    IRuntimeParameter rntP = parameter;
                    // The first match by Id wins. For example, runtime parameters A and B with
                    // input B=5 and C=7 set B to 5, leave A unchanged and ignore C.
                    IWebParameter parameterValue = presentationParameters.Find(
                        delegate(IWebParameter par)
                        {
                            return (par.Id == rntP.ParameterID);
                        });

                    if (parameterValue != null)
                    {
                        parameter.SetValue(parameterValue.Value);
                    }
                }
            }
        }
        public string[] GetSettingsGroups()
        {
            // Returns names in the collection's order; requires m_chart.
            string[] result = new string[m_chart.SettingsGroups.Count];
            int i = 0;
            foreach (var sgroup in m_chart.SettingsGroups)
            {
                result[i++] = sgroup.Name;
            }
            return result;
        }
        public string ActiveSettingsGroup
        {
            get { return m_chart.ActiveSettingsGroup.Name; }
            set
            {
                // An unknown name leaves the active group unchanged, and the current group's own
                // name causes no reassignment.
                SettingsGroup group = Array.Find(m_chart.SettingsGroups.ToArray(), delegate(SettingsGroup sg) { return sg.Name == value; });
                if ((group != null) && m_chart.ActiveSettingsGroup.Name != group.Name)
                    m_chart.ActiveSettingsGroup = group;
            }
        }

        #endregion //Public methods

        #region IServiceProvider Members

        /// <summary>
        /// Tries the providers in order and returns the first non-null result: for
        /// IProjectItemBoundObject the chart's Owner, then the chart owner as IServiceProvider,
        /// then the owning UserSession, then the project item with m_projectItemId. Before the
        /// chart is opened, the first two steps are skipped.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object result = null;
            if ((serviceType == typeof(IProjectItemBoundObject)) && (m_chart != null))
                result = m_chart.Owner;
            if ((result == null) && (m_chart != null) && (m_chart.Owner != null))
                result = ((IServiceProvider)m_chart.Owner).GetService(serviceType);
            if ((result == null) && (m_owner != null))
                result = m_owner.GetService(serviceType);
            if (result == null)
                result = ((IServiceProvider)Project.Instance.ProjectItems[m_projectItemId]).GetService(serviceType);

            return result;
        }

        #endregion //IServiceProvider Members
    }
}
