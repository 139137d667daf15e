namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The view of a rectangle: a report item holding other items.
	/// </summary>
	public interface IRectangleReportItemView : IReportItemView, IReportItemsContainerView, IReportWidgetView, IModelItemView
	{
	}
}
