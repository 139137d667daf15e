/*
 * Declares the contract for keeping data snapshots per report id, looked up by snapshot date or
 * history index and cleared by date range, and for outputting a report with a snapshot by
 * printing, e-mail, folder or FTP publishing. Each output method takes the report name, its model
 * and the snapshot; some overloads also take explicit destinations.
 */
using System;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;

namespace Ralvatix.Reporting.Core
{
	/// <summary>
	/// Хранение снимков данных отчетов и вывод отчетов (печать, почта, папка, FTP).
	/// </summary>
	public interface IReportManager
	{
		void SaveDataSnapshot(string reportId, string reportName, Report report, ReportDataSnapshot snapshot);
		DateTime[] GetDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate);
		ReportDataSnapshot GetDataSnapshot(string reportId, DateTime snapshotDate);
		ReportDataSnapshot GetDataSnapshot(string reportId, int historyIndex);
		void ClearDataSnapshotHistory(string reportId, DateTime fromDate, DateTime toDate);
		int GetDataSnaphotsCount(string reportId);
		void PrintReport(string reportName, Report report, ReportDataSnapshot snapshot);
		void EmailReport(string reportName, Report report, ReportDataSnapshot snapshot);
		/// <summary>
		/// Passes the recipients explicitly, each carrying its own export type and page settings.
		/// </summary>
		void EmailReport(string reportName, Report report, ReportDataSnapshot snapshot, EmailAddress[] addresses);
		void FolderPublishReport(string reportName, Report report, ReportDataSnapshot snapshot);
		void FolderPublishReport(string reportName, Report report, ReportDataSnapshot snapshot, string folderName, string nameTemplate, string exportTypeName);
		void FtpPublishReport(string reportName, Report report, ReportDataSnapshot snapshot);
		/// <summary>
		/// Takes the FTP server, login, password, target folder, passive-mode flag, file name
		/// template and export type name as arguments.
		/// </summary>
		void FtpPublishReport(string reportName, Report report, ReportDataSnapshot snapshot,
			bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportTypeName);
	}
}
