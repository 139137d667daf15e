using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Represents a View for LineReportItem
    /// </summary>
	public interface ILineReportItemView : IReportItemView, IReportWidgetView, IModelItemView
	{
        /// <summary>
        /// Occurs when orientation have changed
        /// </summary>
		event PropertyChangedEventHandler OrientationChanged;

        /// <summary>
        /// Gets or sets Orientation value
        /// </summary>
		LineOrientation Orientation { get; set; }
	}
}
