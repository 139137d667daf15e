/*
 * Shows an analytical chart of a remote project by fetching its ChartInfo from the server on first
 * use and answering chart, binding-group and library queries from that cached copy. Every read of
 * Chart, BindingGroups or IsLibrary goes through the private Info property, so the first such read
 * triggers the server call.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Interfaces;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Server
{
    /// <summary>
    /// An analytical chart presentation of a remote project: the chart is fetched once from the
    /// server's <see cref="ChartProvider"/> and then shown like a local one (never in design mode).
    /// </summary>
    [Serializable]
    public class ChartPresentationProxy : PresentationProxy, IChartPresentation
    {
        /// <summary>
        /// Stays null until the first fetch; it is serialized with the proxy, so a copy made after
        /// fetching does not ask the server again.
        /// </summary>
        private ChartInfo m_info;
        /// <summary>
        /// Not serialized, so GetService recreates it on demand after deserialization.
        /// </summary>
        [NonSerialized]
        private IBindingSourceValidationService m_validationService;

        public override void AcceptVisitor(Ralvatix.Tools.TreeWalking.Visitor visitor)
        {
            // Descending into the chart triggers the fetch; otherwise the walk continues up to the
            // owner.
            visitor.Visit(this, visitor.IsGoChild() ? new object[] { Chart } : new object[] { Owner });
        }

        public override IPresentationControl CreateControl(InterfaceProvider.Interfaces.IWnd window)
        {
            // Reading the chart size here fetches the chart if needed.
            var control = new AnaliticalChartPresentationControl(new System.Drawing.Size(Chart.Width, Chart.Height));
            control.Initialize(window);
            return control;
        }

        public bool IsLibrary
        {
            get { return Info.IsLibrary; }
        }

        public AnalyticChart Chart
        {
            get { return Info.Chart; }
        }

        public List<BindingGroup> BindingGroups
        {
            get { return Info.BindingGroups; }
        }

        public override object GetService(Type serviceType)
        {
            // The chart answers trend lookups through its own services and is itself the
            // data-source and parameter runtime provider.
            if (serviceType == typeof(ITrendProvider))
                return Chart.GetService(serviceType);
            if (serviceType == typeof(IChartPresentation))
                return this;
            if (serviceType == typeof(IDataSourcesAndParametersRuntimeProvider))
                return Chart;
            if (serviceType == typeof(IBindingSourceValidationService))
                return m_validationService ?? (m_validationService = new RemoteBindingSourceValidationService());
            return base.GetService(serviceType);
        }

        private new ChartInfo Info
        {
            get
            {
                EnsureChartReceived();
                return m_info;
            }
        }

        /// <summary>
        /// Synchronized locks this instance, so concurrent first readers fetch only once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void EnsureChartReceived()
        {
            if (m_info != null)
                return;

            ChartProvider chartProvider = (ChartProvider)((ProjectManaging.RemoteProjectItem)ProjectItem).Server.GetService(typeof(ChartProvider));
            if (chartProvider == null)
                throw new ObjectModelServerException(string.Format(Strings.ServiceNotFound, "ChartProvider"));

            // The chart is keyed by project item id, the owning node's tree type id, that node's
            // id and this presentation's name.
            Trees.ObjectTreeNode objectTreeNode = (Trees.ObjectTreeNode)Owner.Owner;
            m_info = chartProvider.GetChart(ProjectItem.Id, objectTreeNode.Tree.TypeId, objectTreeNode.Id, Name);
            // Links the fetched chart to this proxy and each binding group to the chart.
            m_info.Chart.Owner = this;
            m_info.BindingGroups.ForEach(group => group.Owner = m_info.Chart);
        }
    }
}
