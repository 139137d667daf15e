/*
 * Adds a settable string Value, with a ValueChanged event, to the report item view contract.
 */
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// View for textReportItem
    /// </summary>
    public interface ITextReportItemView : IReportItemView, IReportWidgetView, IModelItemView
    {
        event PropertyChangedEventHandler ValueChanged;
        string Value { get; set; }
    }
}
