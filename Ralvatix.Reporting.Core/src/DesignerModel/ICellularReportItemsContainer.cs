namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// A container whose cells size the items in them (a table): an item's height and width are
	/// those of its row and column.
	/// </summary>
	public interface ICellularReportItemsContainer
	{
		Dimension GetNestedReportItemHeight(ReportItem reportItem);

		void SetNestedReportItemHeight(ReportItem reportItem, Dimension height);

		Dimension GetNestedReportItemWidth(ReportItem reportItem);

		void SetNestedReportItemWidth(ReportItem reportItem, Dimension width);
	}
}
