using System;
using System.Windows.Forms;

namespace Ralvatix.Reporting.Core.SnapshotAccessing
{
    /// <summary>
    /// Defines methods to create report snapshot access implementations and providing UI for initialize them.
    /// </summary>
    public interface IReportSnapshotAccessFactory
    {
        /// <summary>
        /// Determines identifier to provide inter-assemblies reference to factory.
        /// </summary>
        Guid Id { get;}

        /// <summary>
        /// Returns a new snapshot access from this factory; its Id property distinguishes instances
        /// from the factory's own Id.
        /// </summary>
        IReportSnapshotAccess CreateInstance();

        /// <summary>
        /// Friendly name to display in UI.
        /// </summary>
        string UserFriendlyName { get; }

        /// <summary>
        /// Creates new UI to initialize access implemetation
        /// </summary>
        IReportSnapshotAccessControl CreateControl(IServiceProvider provider);
    }
}
