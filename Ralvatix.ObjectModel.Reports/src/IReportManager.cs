using System;
using System.Linq;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.Parameters;
using Ralvatix.Reporting.Core.Publishing;
using System.Drawing.Printing;

namespace Ralvatix.ObjectModel.Reports
{
    /// <summary>
    /// Represents HMI module report management interface.
    /// </summary>
    public interface IReportManager
    {
        #region Snapshot methods

        /// <summary>
        /// Saves a report data snapshot to the underlying repository. Report must be already deployed and active.
        /// Snapshot data will be queried without parameters.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        void SaveDataSnapshoot(IReportPresentation report);

        /// <summary>
        /// Saves a report data snapshot to the underlying repository. Report must be already deployed and active.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="parameters">Array of the report parameters</param>
        /// <seealso cref="ReportPresentation"></seealso>
        void SaveDataSnapshoot(IReportPresentation report, ParameterValue[] parameters);

        /// <summary>
        /// Saves a report data snapshot to the underlying repository. Report must be already deployed and active.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        void SaveDataSnapshoot(IReportPresentation report, ReportDataSnapshot snapshot);

        /// <summary>
        /// Gets an array of datetime of an existing report snapshots.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="fromDate">First report's data Snapshot date</param>
        /// <param name="toDate">Last report's data Snapshot date</param>
        /// <returns>An array of DateTime datetimes</returns>
        DateTime[] GetDataSnapshotHistory(IReportPresentation report, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Gets the last complete report's data snapshot.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <returns>An instance of a ReportDaraSnapshot class</returns>
        ReportDataSnapshot GetDataSnapshot(IReportPresentation report);

        /// <summary>
        /// Gets report's data snapshot for the specified parameters.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="parameters">Array of the report parameters</param>
        /// <returns>An instance of a ReportDaraSnapshot class</returns>
        ReportDataSnapshot GetDataSnapshot(IReportPresentation report, ParameterValue[] parameters);

        /// <summary>
        /// Gets report's data snapshot for a specified date.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        /// <returns>An instance of a ReportDaraSnapshot class</returns>
        ReportDataSnapshot GetDataSnapshot(IReportPresentation report, DateTime snapshotDate);

        /// <summary>
        /// Gets report's data snapshot for a specified history index.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        /// <returns>An instance of a ReportDaraSnapshot class</returns>
        ReportDataSnapshot GetDataSnapshot(IReportPresentation report, int historyIndex);

        /// <summary>
        /// Deletes data snapshots for the specified time period.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="fromDate">First report's data Snapshot date</param>
        /// <param name="toDate">Last report's data Snapshot date</param>
        void ClearDataSnapshotHistory(IReportPresentation report, DateTime fromDate, DateTime toDate);

        #endregion

        #region Print methods

        /// <summary>
        /// Prints the report using data from the last complete data snapshot with the specified hitory index.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        void PrintReport(IReportPresentation report, int historyIndex);

        /// <summary>
        /// Prints the report using data from data snapshot for the specified date.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        void PrintReport(IReportPresentation report, DateTime snapshotDate);

        /// <summary>
        /// Prints the report using data from the specified instance of ReportDataSnapshot object.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        void PrintReport(IReportPresentation report, ReportDataSnapshot snapshot);

        #endregion

        #region Email methods

        /// <summary>
        /// Emails reports rendered ouput using data from data snapshot for the specified date.
        /// Email address(es) must be specified in a report's output file delivery settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        void EmailReport(IReportPresentation report, DateTime snapshotDate);

        /// <summary>
        /// Emails reports rendered ouput using data from data snapshot with the specified hitory index.
        /// Email address(es) must be specified in a report's output file delivery settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        void EmailReport(IReportPresentation report, int historyIndex);

        /// <summary>
        /// Emails reports rendered ouput using the specified instance of ReportDataSnapshot object.
        /// Email address(es) must be specified in a report's output file delivery settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        void EmailReport(IReportPresentation report, ReportDataSnapshot snapshot);

        /// <summary>
        /// Emails reports rendered ouput using data from data snapshot for the specified date.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        /// <param name="addresses">Array of email addresses</param>
        void EmailReport(IReportPresentation report, DateTime snapshotDate, EmailAddress[] addresses);

        /// <summary>
        /// Emails reports rendered ouput using data from data snapshot with the specified hitory index.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        /// <param name="addresses">Array of email addresses</param>
        void EmailReport(IReportPresentation report, int historyIndex, EmailAddress[] addresses);

        /// <summary>
        /// Emails reports rendered ouput using the specified instance of ReportDataSnapshot object.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        /// <param name="addresses">Array of email addresses</param>
        void EmailReport(IReportPresentation report, ReportDataSnapshot snapshot, EmailAddress[] addresses);

        #endregion

        #region FolderPublish methods

        /// <summary>
        /// Exports report's output using data from data snapshot for the specified date. 
        /// Output folder must be specified in the output file deliveru settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        void FolderPublishReport(IReportPresentation report, DateTime snapshotDate);

        /// <summary>
        /// Exports report's output using data from data snapshot for the specified date. 
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        /// <param name="folderName">Output folder name</param>
        /// <param name="nameTemplate">Output file name template</param>
        /// <param name="exportType">Extension of the output file</param>
        void FolderPublishReport(IReportPresentation report, DateTime snapshotDate, string folderName, string nameTemplate, string exportType);

        /// <summary>
        /// Exports report's output using data from data snapshot with the specified history index. 
        /// Output folder must be specified in the output file deliveru settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        void FolderPublishReport(IReportPresentation report, int historyIndex);

        /// <summary>
        /// Exports report's output using data from data snapshot with the specified history index. 
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        /// <param name="folderName">Output folder name</param>
        /// <param name="nameTemplate">Output file name template</param>
        /// <param name="exportType">Extension of the output file</param>
        void FolderPublishReport(IReportPresentation report, int historyIndex, string folderName, string nameTemplate, string exportType);

        /// <summary>
        /// Exports report's output using the specified data snapshot. 
        /// Output folder must be specified in the output file deliveru settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        void FolderPublishReport(IReportPresentation report, ReportDataSnapshot snapshot);

        /// <summary>
        /// Exports report's output using the specified data snapshot. 
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        /// <param name="folderName">Output folder name</param>
        /// <param name="nameTemplate">Output file name template</param>
        /// <param name="exportType">Extension of the output file</param>
        void FolderPublishReport(IReportPresentation report, ReportDataSnapshot snapshot, string folderName, string nameTemplate, string exportType);

        #endregion

        #region FtpPublish methods

        /// <summary>
        /// Publishes report's rendered output to an FTP remote site for a specified date.
        /// FTP related settings must be specified in a report's output file dia settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        void FtpPublishReport(IReportPresentation report, DateTime snapshotDate);

        /// <summary>
        /// Publish's report's rendered output to an FTP remote site. 
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshotDate">Snapshot date</param>
        /// <param name="ftpPassiveMode">True if FTP is in passive mode</param>
        /// <param name="ftpServer">FTP server address</param>
        /// <param name="ftpLogin">FTP login</param>
        /// <param name="ftpPassword">FTP password</param>
        /// <param name="ftpFolder">FTP folder</param>
        /// <param name="nameTemplate">Output file name template</param>
        /// <param name="exportType">Extension of the output file</param>
        void FtpPublishReport(IReportPresentation report, DateTime snapshotDate, bool ftpPassiveMode,
            string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType);

        /// <summary>
        /// Publishes report's rendered output to an FTP remote site for a specified with hitory index.
        /// FTP related settings must be specified in a report's output file dia settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        void FtpPublishReport(IReportPresentation report, int historyIndex);

        /// <summary>
        /// Publish's report's rendered output to an FTP remote site. 
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="historyIndex">Snapshot history index</param>
        /// <param name="ftpPassiveMode">True if FTP is in passive mode</param>
        /// <param name="ftpServer">FTP server address</param>
        /// <param name="ftpLogin">FTP login</param>
        /// <param name="ftpPassword">FTP password</param>
        /// <param name="ftpFolder">FTP folder</param>
        /// <param name="nameTemplate">Output file name template</param>
        /// <param name="exportType">Extension of the output file</param>
        void FtpPublishReport(IReportPresentation report, int historyIndex, bool ftpPassiveMode,
            string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType);

        /// <summary>
        /// Publishes report's rendered output to an FTP remote site for a specified data snapshot.
        /// FTP related settings must be specified in a report's output file dia settings.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        void FtpPublishReport(IReportPresentation report, ReportDataSnapshot snapshot);

        /// <summary>
        /// Publish's report's rendered output to an FTP remote site. 
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="snapshot">Report's data snapshot</param>
        /// <param name="ftpPassiveMode">True if FTP is in passive mode</param>
        /// <param name="ftpServer">FTP server address</param>
        /// <param name="ftpLogin">FTP login</param>
        /// <param name="ftpPassword">FTP password</param>
        /// <param name="ftpFolder">FTP folder</param>
        /// <param name="nameTemplate">Output file name template</param>
        /// <param name="exportType">Extension of the output file</param>
        void FtpPublishReport(IReportPresentation report, ReportDataSnapshot snapshot, bool ftpPassiveMode,
            string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType);

        #endregion

        #region Other methods

        /// <summary>
        /// Gets snapshot count.
        /// </summary>
        int GetDataSnaphotsCount(IReportPresentation report);

        /// <summary>
        /// Gets the printer page settings for the specified printer option.
        /// </summary>
        /// <param name="report">The report presentation interface</param>
        /// <param name="printerOptionName">Printer option name.</param>
        /// <returns>Page settings. </returns>
        PageSettings GetPageSettings(IReportPresentation report, string printerOptionName);


        #endregion
    }
}
