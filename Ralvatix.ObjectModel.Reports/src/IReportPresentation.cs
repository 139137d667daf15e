using System;
using System.Linq;
using Ralvatix.Tools;
using System.Windows.Forms;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Reporting.Core;
using Ralvatix.InterfaceProvider;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.DataSources;
using System.Drawing.Printing;
using Ralvatix.Tools.Scripting;
using Ralvatix.Reporting.Core.Publishing;

namespace Ralvatix.ObjectModel.Reports
{
    #region IReportPresentation

    /// <summary>
    /// Represents current report's state.
    /// </summary>
    public interface IReportPresentation : IPresentation, IProjectItemBoundObject
    {
        #region Main properties

        /// <summary>
        /// Gets base report object.
        /// </summary>
        Report Report { get; }
        
        #endregion

        #region DataSnapshot methods

        /// <summary>
        /// Queries report's current data as a ReportDataSnapshot object
        /// </summary>
        /// <returns>Instance of a ReportDataSnapshot object</returns>
        ReportDataSnapshot QueryDataSnapshot();

        /// <summary>
        /// Queries report's current data as a ReportDataSnapshot object
        /// </summary>
        /// <param name="parameters">Array of report parameters</param>
        /// <returns>Instance of a ReportDataSnapshot object</returns>
        ReportDataSnapshot QueryDataSnapshot(ParameterValue[] parameters);

        /// <summary>
        /// Queries report's data as a ReportDataSnapshot object
        /// </summary>
        /// <param name="snapshotDate">Snapshot date</param>
        /// <returns>Instance of a ReportDataSnapshot object</returns>
        ReportDataSnapshot QueryDataSnapshot(DateTime snapshotDate);

        /// <summary>
        /// Queries report's current data as a ReportDataSnapshot and saves it to an underlying repository.
        /// </summary>
        void SaveDataSnapshot();

        /// <summary>
        /// Queries report's current data as a ReportDataSnapshot and saves it to an underlying repository.
        /// </summary>
        /// <param name="parameters">Array of report parameters</param>
        void SaveDataSnapshot(ParameterValue[] parameters);

        /// <summary>
        /// Saves ReportDataSnapshot object to an underlying repository.
        /// </summary>
        /// <param name="snapshot">Instance of a ReportDataSnapshot object</param>
        void SaveDataSnapshot(ReportDataSnapshot snapshot);

        #endregion

        #region Print methods

        /// <summary>
        /// Prints report using data from a ReportDataSnapshot for the specified date.
        /// </summary>
        void Print(DateTime snapshotDate);

        /// <summary>
        /// Prints report using data from a ReportDataSnapshot with a history index.
        /// </summary>
        /// <param name="historyIndex">Report's lastcomplete report's data snapshot history index</param>
        void Print(int historyIndex);

        /// <summary>
        /// Prints report using data from a ReportDataSnapshot object.
        /// </summary>
        /// <param name="snapshot">Report's data snapshot</param>
        void Print(ReportDataSnapshot snapshot);

        #endregion

        #region Email methods

        /// <summary>
        /// Emails report's rendered output for a specified snapshot date.
        /// </summary>
        void Email(DateTime snapshotDate);

        /// <summary>
        /// Emails report's rendered output for a specified snapshot history index.
        /// </summary>
        /// <param name="historyIndex">Snapshot history index</param>
        void Email(int historyIndex);

        /// <summary>
        /// Emails report's rendered output for a specified instance of a ReportDataSnapshot object.
        /// </summary>
        /// <param name="snapshot">Instance of a ReportDataSnapshot object</param>
        void Email(ReportDataSnapshot snapshot);

        /// <summary>
        /// Emails report's rendered output for a specified snapshot date.
        /// </summary>
        /// <param name="snapshotDate">Snapshot date</param>
        /// <param name="addresses">Array of email addresses</param>
        void Email(DateTime snapshotDate, EmailAddress[] addresses);

        /// <summary>
        /// Emails report's rendered output for a specified snapshot history index.
        /// </summary>
        /// <param name="historyIndex">Snapshot history index</param>
        /// <param name="addresses">Array of email addresses</param>
        void Email(int historyIndex, EmailAddress[] addresses);

        /// <summary>
        /// Emails report's rendered output for a specified instance of a ReportDataSnapshot object.
        /// </summary>
        /// <param name="snapshot">Instance of a ReportDataSnapshot object</param>
        /// <param name="addresses">Array of email addresses</param>
        void Email(ReportDataSnapshot snapshot, EmailAddress[] addresses);

        #endregion

        #region FolderPublish methods

        /// <summary>
        /// Exports report to a folder for a specified snapshot date.
        /// </summary>
        void FolderPublish(DateTime snapshotDate);

        /// <summary>
        /// Exports report to a folder for a specified snapshot history index.
        /// </summary>
        /// <param name="historyIndex">Snapshot history index</param>
        void FolderPublish(int historyIndex);

        /// <summary>
        /// Exports report to a folder for a specified instance of a ReportDataSnapshot object.
        /// </summary>
        /// <param name="snapshot">Instance of a ReportDataSnapshot object</param>
        void FolderPublish(ReportDataSnapshot snapshot);

        #endregion

        #region FtpPublish methods

        /// <summary>
        /// Publish report to an FTP site for a specified snapshot date.
        /// </summary>
        void FtpPublish(DateTime snapshotDate);

        /// <summary>
        /// Publish report to an FTP site for a specified snapshot history index.
        /// </summary>
        /// <param name="historyIndex">Snapshot history index</param>
        void FtpPublish(int historyIndex);

        /// <summary>
        /// Publish report to an FTP site for a specified instance of a ReportDataSnapshot object.
        /// </summary>
        /// <param name="snapshot">Instance of a ReportDataSnapshot object</param>
        void FtpPublish(ReportDataSnapshot snapshot);

        #endregion
    }

    #endregion

}
