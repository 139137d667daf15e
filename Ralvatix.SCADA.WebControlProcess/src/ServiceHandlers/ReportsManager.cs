/*
 * Per-session registry of ReportEntry objects keyed by project item, tree, node and presentation
 * name, with every access to the list made under lock(m_reports). GetReportEntry returns a cached
 * entry after refreshing its access time, or builds and caches a new one. OpenedViews lists each
 * entry's name and last access, and DisposeView removes the entry matching both values. Once
 * disposed, the manager refuses new lookups with ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers {
	internal class ReportsManager : ServiceHandlerManagerBase, IServiceProvider {
		private readonly List<ReportEntry> m_reports = new List<ReportEntry>();

		public ReportsManager(ApplicationService owner) : base(owner) {
		}

		#region IClientSessionManager Members

		/// <summary>
		/// Получает список открытых окон
		/// </summary>
		public override IEnumerable<OpenedViewInfo> OpenedViews {
			get {
				lock (m_reports) {
					// The projection is materialized inside the lock, so callers enumerate a copy
					// that later changes to the list cannot affect.
					return m_reports.Select(entry => new OpenedViewInfo(entry.Name, entry.LastAccess)).ToArray();
				}
			}
		}

		#endregion

		#region IServiceProvider Members

		public object GetService(Type serviceType) {
			if (serviceType != typeof(ReportsManager))
				return null;
			return this;
		}

		#endregion

		public override void DisposeView(OpenedViewInfo view) {
			ReportEntry entryToDispose = null;
			lock (m_reports) {
				// Both name and exact last-access time must match. If the entry was used after the
				// view was listed, its time has moved, so nothing is removed.
				int index = m_reports.FindIndex(entry => (entry.Name == view.ViewName && entry.LastAccess == view.LastAccess));
				if (index > -1) {
					entryToDispose = m_reports[index];
					m_reports.RemoveAt(index);
				}
			}
			// The entry is disposed outside the lock so the list is not held during disposal.
			if (entryToDispose != null) {
				entryToDispose.Dispose();
			}
		}

		/// <summary>
		/// The base Dispose already sets m_disposed; setting it again under the list lock orders it
		/// against GetReportEntry calls in progress.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				lock (m_reports) {
					m_disposed = true;
				}
			}
		}

		public ReportEntry GetReportEntry(Guid projectItemId, Guid treeId, Guid nodeId, string name) {
			lock (m_reports) {
				if (m_disposed)
					throw new ObjectDisposedException("Session");
				// The name is compared with ordinal, case-sensitive string.Equals, and the first
				// match is returned.
				foreach (ReportEntry entry in m_reports.Where(entry => entry.ProjectItemId == projectItemId && entry.TreeId == treeId && entry.NodeId == nodeId && string.Equals(entry.Name, name))) {
					entry.UpdateLastAccess();
					return entry;
				}
				// The entry is built and added under the same lock, so concurrent calls for the
				// same report share one entry.
				ReportEntry newEntry = new ReportEntry(Owner, projectItemId, treeId, nodeId, name);
				m_reports.Add(newEntry);
				return newEntry;
			}
		}
	}
}
