using System;
using System.ComponentModel;
using System.Linq;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Represents a view of the ReportTemplate model
    /// </summary>
    public interface IReportTemplateView : IModelItemView
    {
        /// <summary>
        /// Occurs when report item is added to document
        /// </summary>
        event EventHandler<ReportItemViewEventArgs>ReportItemCreated;

        /// <summary>
        /// Occurs when report Item is removed from document
        /// </summary>
        event EventHandler<ReportItemViewEventArgs> ReportItemDeleted;

        /// <summary>
        /// Occurs when FooterIsPresent Dependency property changed
        /// </summary>
        event PropertyChangedEventHandler FooterIsPresentChanged;

        /// <summary>
        /// Occurs when HeaderIsPresent Dependency property changed
        /// </summary>
        event PropertyChangedEventHandler HeaderIsPresentChanged;
        /// <summary>
        /// Raised when the template width is set.
        /// </summary>
        event PropertyChangedEventHandler WidthChanged;
        /// <summary>
        /// Setting this shows or hides the footer section; FooterIsPresentChanged reports it.
        /// </summary>
        bool FooterIsPresent { get; set; }
        /// <summary>
        /// Setting this shows or hides the header section; HeaderIsPresentChanged reports it.
        /// </summary>
        bool HeaderIsPresent { get; set; }
        /// <summary>
        /// Width of the whole report page content.
        /// </summary>
        Dimension Width { get; set; }
        /// <summary>
        /// Header section view, present only while HeaderIsPresent is set.
        /// </summary>
        IReportSectionView Header { get; }
        /// <summary>
        /// Footer section view, present only while FooterIsPresent is set.
        /// </summary>
        IReportSectionView Footer { get; }
        /// <summary>
        /// Body section view, always part of the template.
        /// </summary>
        IReportBodyView Body { get; }
    }
}
