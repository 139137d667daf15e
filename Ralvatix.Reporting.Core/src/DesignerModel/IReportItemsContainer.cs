/*
 * Exposes a container's report items, external services, its report template, and events for
 * collection changes and Z-index changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
	/// Represent an entity that contain IReportItems collection
	/// </summary>
	public interface IReportItemsContainer
	{
		ICollection<ReportItem> ReportItems { get; }
		IServiceProvider ExternalServices { get; }
        event EventHandler<ReportItemEventArgs> ReportItemZindexChanged;
		event CollectionChangeEventHandler ReportItemsChanged;
		ReportTemplate ReportTemplate { get; }
	}
}
