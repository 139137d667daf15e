namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The view of the report body.
	/// </summary>
	public interface IReportBodyView : IReportSectionView
	{
	}
}
