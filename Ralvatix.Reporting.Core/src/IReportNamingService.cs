namespace Ralvatix.Reporting.Core
{
	/// <summary>
	/// Gives the display name and folder of a report for file-name templates.
	/// </summary>
	public interface IReportNamingService
	{
		string QueryReportName(string reportName);

		string QueryReportFolder(string reportName);
	}
}
