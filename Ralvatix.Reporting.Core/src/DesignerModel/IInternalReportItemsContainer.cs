using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Internal side of a container: the model calls these hooks around item changes and takes undo
    /// policy and design mode from here.
    /// </summary>
    internal interface IInternalReportItemsContainer : IReportItemsContainer, IUndoPolicyProvider, IDesignMode
    {
        /// <summary>
        ///  Occures when element is about to be changed in the collecton
        /// </summary>
        /// <param name="item">ReportItem that is about to be changed</param>
        /// <param name="action">CollectionChangeAction type - Remove or Add</param>
        void OnReportItemChanging(ReportItem item, CollectionChangeAction action);

        /// <summary>
        /// Occures when element is added or removed from the collection.
        /// </summary>
        /// <param name="item">ReportItem that is added or removed</param>
        /// <param name="action">CollectionChangeAction type - Remove or Add</param>
        void OnReportItemChanged(ReportItem item, CollectionChangeAction action);

        /// <summary>
        /// Names of the items in this container that take part in show and hide toggling.
        /// </summary>
        ICollection<string> ToggleItems { get; }

        /// <summary>
        /// Names of data regions in this container; a non-generic collection, so callers cast each
        /// entry.
        /// </summary>
        ICollection DataRegionNames { get; }

        /// <summary>
        /// Occurs when a report item is brought to front
        /// </summary>
        void OnReportItemBroughtToFront(ReportItem reportItem);

        /// <summary>
        /// Occurs when a report item is sent to back
        /// </summary>
        void OnReportItemSentToBack(ReportItem reportItem);

        /// <summary>
        /// Occurs when a report item's Z-index value changed
        /// </summary>
        void OnReportItemZindexChanged(ReportItem itemInAction);
    }
}
