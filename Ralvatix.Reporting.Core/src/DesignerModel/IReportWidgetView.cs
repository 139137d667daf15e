using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    /// <summary>
    /// Represent a view, which needs to keep a Height property
    /// </summary>
    public interface IReportWidgetView : IModelItemView
    {
        /// <summary>
        /// Occurs when height property changed
        /// </summary>
        event PropertyChangedEventHandler HeightChanged;

        /// <summary>
        /// Gets or sets height
        /// </summary>
        Dimension Height { get; set; }
    }
}
