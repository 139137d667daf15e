/*
 * Saves and loads report data snapshots keyed by report identifier, lists snapshot dates within a
 * time range, clears such ranges, and counts them; implementations also track unsaved changes and
 * can be cloned.
 */
using System;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;

namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
    /// <summary>
    /// Defines methods to access Report data snapshots
    /// </summary>
    public interface IReportSnapshotAccess : IDirtyState, ICloneable
    {
        Guid Id { get; }
        IServiceProvider ExternalServices { get; set; }
        void SaveDataSnapshot(string reportId, Report report, ReportDataSnapshot snapshot);
        DateTime[] GetDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate);
        ReportDataSnapshot GetDataSnapshot(string reportId, DateTime snapshotDate);
        /// <summary>
        /// Picks a snapshot by its position in the report's history instead of by its date.
        /// </summary>
        ReportDataSnapshot GetDataSnapshot(string reportId, int historyIndex);
        void ClearDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate);
        int GetDataSnaphotsCount(string reportId);
    }
}
