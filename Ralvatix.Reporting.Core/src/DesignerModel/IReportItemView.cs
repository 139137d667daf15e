using System.ComponentModel;
using System.Data.Common;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Represents the View of the ReportItem
	/// </summary>
	public interface IReportItemView : IReportWidgetView, IModelItemView
	{
        /// <summary>
        /// Occurs when width property changed
        /// </summary>
		event PropertyChangedEventHandler WidthChanged;

        /// <summary>
        /// Occurs when left property changed
        /// </summary>
		event PropertyChangedEventHandler LeftChanged;

        /// <summary>
        /// Occurs when top property changed
        /// </summary>
		event PropertyChangedEventHandler TopChanged;
        /// <summary>
        /// Raised when Name is set, so naming and lookup of the item can follow.
        /// </summary>
        event PropertyChangedEventHandler NameChanged;

        /// <summary>
        /// Gets or sets width
        /// </summary>
		Dimension Width { get; set; }
        
        /// <summary>
        /// Gets or sets left
        /// </summary>
		Dimension Left { get; set; }

        /// <summary>
        /// Gets or sets top
        /// </summary>
		Dimension Top { get; set; }

        /// <summary>
        /// Report item name; uniqueness is the job of IReportItemNameCreationService, not of the
        /// view.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets associated with the view report item
        /// </summary>
		ReportItem Item { get; set; }
	}
}
