using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
    /// <summary>
    /// Interface for controls to initialize report snapshot access
    /// </summary>
    public interface IReportSnapshotAccessControl : IPropertySheet, IDirtyState, IHelpAvailable
    {
        /// <summary>
        /// The access instance this sheet sets up; the sheet edits it through this property.
        /// </summary>
        IReportSnapshotAccess SnapshotAccess { get; set; }
    }
}
