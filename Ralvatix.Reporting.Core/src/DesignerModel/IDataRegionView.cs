using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The view of a data region (table, chart) bound to a data set.
	/// </summary>
	public interface IDataRegionView : IReportItemView, IReportWidgetView, IModelItemView
	{
		event PropertyChangedEventHandler DataSetNameChanged;

		string DataSetName { get; set; }
	}
}
