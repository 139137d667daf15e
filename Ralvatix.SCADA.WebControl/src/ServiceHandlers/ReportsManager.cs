/*
 * Keeps, per user session, the ReportEntry objects opened so far and reuses them across calls.
 * Entries are looked up by project item, tree, node and presentation name. The session hands this
 * manager out through GetService(typeof(ReportsManager)). All access to the list goes through a
 * lock on the list itself, and after disposal every lookup throws ObjectDisposedException.
 * OpenedViewInfo carries a view name with its last access time as a serializable value.
 */
using System;
using System.Collections.Generic;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.ServiceHandlers;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    [Serializable]
    public struct OpenedViewInfo
    {
        private readonly String _viewName;
        private readonly DateTime _lastAccess;

        public OpenedViewInfo(String viewName, DateTime lastAccess)
        {
            _viewName = viewName;
            _lastAccess = lastAccess;
        }
        public String ViewName
        {
            get
            {
                return _viewName;
            }
        }
        public DateTime LastAccess
        {
            get
            {
                return _lastAccess;
            }
        }
    }

    internal class ReportsManager :
        ServiceHandlerManagerBase,
        IServiceProvider
    {
        /// <summary>
        /// Searched linearly on every lookup, so lookup cost grows with the number of reports the
        /// session has opened.
        /// </summary>
        private readonly List<ReportEntry> m_reports = new List<ReportEntry>();

        public ReportsManager(UserSession userSession) :
            base(userSession)
        {
        }

        /// <summary>
        /// Enumerates the list under its lock, like the lookup below.
        /// </summary>
        public override IEnumerable<OpenedViewInfo> OpenedViews
        {
            get
            {
                List<OpenedViewInfo> result = new List<OpenedViewInfo>();
                lock (m_reports)
                {
                    foreach (ReportEntry reportEntry in m_reports)
                    {
                        result.Add(new OpenedViewInfo(reportEntry.Name, reportEntry.LastAccess));
                    }
                }
                return result;
            }
        }
        
        #region IServiceProvider Members

        public object GetService(Type serviceType)
        {
            // Answers only for its own type and returns null for any other request.
            if (serviceType == typeof(ReportsManager))
                return this;
            return null;
        }

        #endregion

        /// <summary>
        /// The base Dispose has already set m_disposed before calling this. Setting it again inside
        /// the lock makes disposal wait for any GetReportEntry that currently holds the list.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (m_reports)
                {
                    m_disposed = true;
                }
            }
        }

        /// <summary>
        /// A hit requires all four keys to match, with the name compared ordinally and
        /// case-sensitively, and refreshes that entry's LastAccess. A miss creates a new entry
        /// bound to this manager's session.
        /// </summary>
        public ReportEntry GetReportEntry(
                    Guid projectItemId, 
                    Guid treeId, 
                    Guid nodeId, 
                    String name)
        {
            lock (m_reports)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Session");
                }

                foreach (ReportEntry reportEntry in m_reports)
                {
                    if (reportEntry.ProjectItemId == projectItemId &&
                        reportEntry.TreeId == treeId && 
                        reportEntry.NodeId == nodeId &&
                        string.Equals(reportEntry.Name, name))
                    {
                        reportEntry.UpdateLastAccess();
                        return reportEntry;
                    }
                }

                // Created and added under the same lock, so two concurrent calls with the same key
                // share one entry.
                ReportEntry entry = new ReportEntry(Owner, projectItemId, treeId, nodeId, name);
                m_reports.Add(entry);
                return entry;
            }
        }
    }
}
