namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The view of a page header or footer.
	/// </summary>
	public interface IReportSectionView : IReportItemsContainerView, IReportWidgetView, IModelItemView
	{
	}
}
