/*
 * Keeps one shared list of analytical chart entries per owning application service. It hands out
 * an existing entry when the project item, tree, node and name all match, and creates one
 * otherwise. Every read and write of the list happens under a lock on the list itself. The same
 * entries are reported as opened views and removed through DisposeView by name and last-access
 * time.
 */
namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ralvatix.SCADA.WebControl.Lib;

    /// <summary>
    /// Analytical chart manager.
    /// </summary>
    internal class AnalyticalChartManager : ServiceHandlerManagerBase, IServiceProvider
    {
        #region Fields

        /// <summary>
        /// List of charts.
        /// </summary>
        private readonly List<AnalyticalChartEntry> m_charts = new List<AnalyticalChartEntry>();

        #endregion
        #region Public Methods

        public AnalyticalChartManager(ApplicationService owner) : base(owner)
        {
        }

        #endregion
        #region IServiceProvider Members

        /// <inheritdoc/>
        public object GetService(Type serviceType)
        {
            return serviceType == typeof(AnalyticalChartManager) ? this : null;
        }

        #endregion
        #region Public Method

        /// <inheritdoc/>
        public override IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                // OpenedViews copies the entries into an array while holding the lock, so callers
                // can enumerate the result without the lock and without seeing later changes.
                lock (m_charts)
                {
                    return m_charts.Select(entry => new OpenedViewInfo(entry.Name, entry.LastAccess)).ToArray();
                }
            }
        }

        /// <inheritdoc/>
        public override void DisposeView(OpenedViewInfo view)
        {
            lock (m_charts)
            {
                // An entry is removed only if both its name and its last access match the reported
                // view; if the entry was touched again after the snapshot and its LastAccess
                // changed, it stays.
                m_charts.RemoveAll(entry => entry.Name == view.ViewName && entry.LastAccess == view.LastAccess);                
            }
        }

        /// <summary>
        /// Analytical chart entry.
        /// </summary>
        /// <param name="projectItemId">项目条目ID.</param>
        /// <param name="treeId">树ID.</param>
        /// <param name="nodeId">节点ID.</param>
        /// <param name="name">名称.</param>
        public AnalyticalChartEntry GetAnalyticalChartEntry(Guid projectItemId, Guid treeId, Guid nodeId, string name)
        {
            lock (m_charts)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Session");
                }
                
                foreach (var item in m_charts)
                {
                    // All four keys must match, and Name is compared with string.Equals, so case
                    // matters.
                    if (item.ProjectItemId == projectItemId && item.TreeId == treeId && item.NodeId == nodeId && item.Name.Equals(name))
                    {
                        item.UpdateLastAccess();
                        return item;
                    }                    
                }

                var entry =  new AnalyticalChartEntry(Owner, projectItemId, treeId, nodeId, name);
                m_charts.Add(entry);
                return entry;
            }
        }

        #endregion
    }
}
