/*
 * Adapts the core reporting engine to a project tree, so that report presentations can have data
 * snapshots stored, looked up, printed, emailed and published to a folder or FTP. Each operation
 * turns a presentation into a storage key and a display name, and then calls the one core manager
 * object this class owns. That core manager is serialized under the "Manager" key, gets this
 * object as its ExternalServices, and is started or disposed as the project item enters or leaves
 * run mode. Snapshot results and the core manager's free-space and FTP events become simple alarm
 * events through the project's alarm manager, when one is present.
 */
using System;
using System.Text;
using System.Globalization;
using System.Drawing.Printing;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.ObjectModel.Reports.Resources;

namespace Ralvatix.ObjectModel.Reports
{
    [Serializable]
    class ReportManager: ProjectItemBoundObject, IReportManager, IPathProvider, IReportNamingService, IEmailOptions
    {
        /// <summary>
        /// A new instance builds its own core manager and wires it at once; the deserialization
        /// constructor instead waits for OnCompleteLoading to do the wiring.
        /// </summary>
        public ReportManager()
        {
            m_manager = new Reporting.Core.ReportManager();
            Initialize();
        }

        /// <summary>
        /// Forwards the core manager's low-disk notice as an alarm event named after the report;
        /// notices with a null or empty text raise nothing.
        /// </summary>
        private void OnNotEnoughFreeSpaceEvent(object sender, NotEnoughFreeSpaceEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.MessageText))
            {
                SendEvent(e.FullReportName, e.MessageText);
            }
        }

        /// <summary>
        /// Same forwarding for the core manager's FTP connection notice: only a non-empty message
        /// text becomes an alarm event.
        /// </summary>
        private void OnFtpNotConnectedEvent(object sender, FtpNotConnectedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.MessageText))
            {
                SendEvent(e.FullReportName, e.MessageText);
            }            
        }
        
        /// <summary>
        /// Restores the core manager from the "Manager" entry; data saved without that entry gets a
        /// fresh, empty core manager so that m_manager is never null. Initialize is not called
        /// here, and the base class's OnCompleteLoading hook calls it later.
        /// </summary>
        protected ReportManager(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            if (SerializationUtilities.IsValueExists("Manager", info))
            {
                m_manager = (Reporting.Core.ReportManager)info.GetValue("Manager", typeof(Reporting.Core.ReportManager));
            }
            else
            {
                m_manager = new Reporting.Core.ReportManager();
            }
        }

        [Browsable(false)]
        public Reporting.Core.ReportManager Manager
        {
            get { return m_manager; }
        }
        
        /// <summary>
        /// Completes deserialization by handing this object to the core manager again, since the
        /// deserialization constructor does not.
        /// </summary>
        protected override void OnCompleteLoading(SerializationType loadingType)
        {
            base.OnCompleteLoading(loadingType);            
            Initialize();
        }
                       
        /// <summary>
        /// Clears the core manager's flag as well as this object's own, because IsDirty reports
        /// true while either one is set.
        /// </summary>
        protected override void ResetDirtyRecursive()
        {
            m_manager.IsDirty = false;
            base.ResetDirtyRecursive();
        }

        /// <summary>
        /// Stopping disposes the core manager and detaches both handlers; Starting builds its
        /// transfer queue and attaches them. Starting and Stopping need to alternate, since two
        /// Starting calls in a row would attach each handler twice and every core event would then
        /// raise two alarm events.
        /// </summary>
        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            //stop work
            if (state == ProjectItemState.Stopping)
            {
                m_manager.Dispose();
                m_manager.NotEnoughFreeSpaceEvent -= OnNotEnoughFreeSpaceEvent;
                m_manager.FtpNotConnectedEvent -= OnFtpNotConnectedEvent;
            }
            if (state == ProjectItemState.Starting)
            {
                //init transfer queue               
                m_manager.InitializeReportQueue();
                m_manager.NotEnoughFreeSpaceEvent += OnNotEnoughFreeSpaceEvent;
                m_manager.FtpNotConnectedEvent += OnFtpNotConnectedEvent;
            }
            base.OnDesignModeChanging(state);
        }

        /// <summary>
        /// True when the core manager or the base object has unsaved changes, so edits made only
        /// inside the reporting engine still mark the project as modified.
        /// </summary>
        public override bool IsDirty
        {
            get { return m_manager.IsDirty || base.IsDirty; }
        }

        /// <summary>
        /// Path of the file behind the owning project item, returned as is.
        /// </summary>
        [Browsable(false)]
        public string FullFileName
        {
            get { return ProjectItem.FileName; }
        }
        
        /// <summary>
        /// Writes the core manager under "Manager", the key the deserialization constructor checks
        /// for.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            base.GetObjectData(info, context);
            info.AddValue("Manager", m_manager);
        }

        /// <summary>
        /// Queries the live data of the report and stores it under the report's key with its full
        /// name. Success or failure is reported through SendSnapshotGeneratedMessage. A failure is
        /// still rethrown with its original stack, so callers see the exception after the alarm has
        /// been sent.
        /// </summary>
        public void SaveDataSnapshoot(IReportPresentation report)
        {
            try
            {
                m_manager.SaveDataSnapshot(GetReportId(report), NameUtilities.GetFullName(report), report.Report, report.QueryDataSnapshot());
                SendSnapshotGeneratedMessage(report, null);
            }
            catch (Exception ex)
            {
                SendSnapshotGeneratedMessage(report, ex);
                throw;
            }
        }

        /// <summary>
        /// Same as the parameterless overload, except that the live query runs with the given
        /// parameter values.
        /// </summary>
        public void SaveDataSnapshoot(IReportPresentation report, ParameterValue[] parameters)
        {
            try
            {
                m_manager.SaveDataSnapshot(GetReportId(report), NameUtilities.GetFullName(report), report.Report, report.QueryDataSnapshot(parameters));
                SendSnapshotGeneratedMessage(report, null);
            }
            catch (Exception ex)
            {
                SendSnapshotGeneratedMessage(report, ex);
                throw;
            }
        }

        /// <summary>
        /// Stores a snapshot the caller has already built rather than querying the report; messages
        /// and rethrow work as in the other overloads.
        /// </summary>
        public void SaveDataSnapshoot(IReportPresentation report, ReportDataSnapshot snapshot)
        {
            try
            {
                m_manager.SaveDataSnapshot(GetReportId(report), NameUtilities.GetFullName(report), report.Report, snapshot);
                SendSnapshotGeneratedMessage(report, null);
            }
            catch (Exception ex)
            {
                SendSnapshotGeneratedMessage(report, ex);
                throw;
            }
        }

        /// <summary>
        /// Asks the core manager for the dates of the stored snapshots of this report within the
        /// given range.
        /// </summary>
        public DateTime[] GetDataSnapshotHistory(IReportPresentation report, DateTime fromDate, DateTime toDate)
        {
            return m_manager.GetDataSnapshotHistory(GetReportId(report), fromDate, toDate);
        }

        /// <summary>
        /// Runs a live query on the report and returns the result. Nothing passes through the core
        /// manager, so the result is not stored.
        /// </summary>
        public ReportDataSnapshot GetDataSnapshot(IReportPresentation report)
        {
            return report.QueryDataSnapshot();
        }

        /// <summary>
        /// Live query with parameter values; like the parameterless overload, nothing is stored.
        /// </summary>
        public ReportDataSnapshot GetDataSnapshot(IReportPresentation report, ParameterValue[] parameters)
        {
            return report.QueryDataSnapshot(parameters);
        }
        
        /// <summary>
        /// Looks up a stored snapshot by its date under the report's key; the print, email and
        /// publish overloads treat a null result as not found.
        /// </summary>
        public ReportDataSnapshot GetDataSnapshot(IReportPresentation report, DateTime snapshotDate)
        {
            return m_manager.GetDataSnapshot(GetReportId(report), snapshotDate);            
        }

        /// <summary>
        /// Looks up a stored snapshot by its position in the report's history, by way of the core
        /// manager.
        /// </summary>
        public ReportDataSnapshot GetDataSnapshot(IReportPresentation report, int historyIndex)
        {
            return m_manager.GetDataSnapshot(GetReportId(report), historyIndex);
        }

        /// <summary>
        /// Removes the stored snapshots of this report within the date range, leaving other reports
        /// untouched because the key includes the project item, owner node and name.
        /// </summary>
        public void ClearDataSnapshotHistory(IReportPresentation report, DateTime fromDate, DateTime toDate)
        {
            m_manager.ClearDataSnapshotHistory(GetReportId(report), fromDate, toDate);
        }
        
        /// <summary>
        /// Resolves the stored snapshot for the date and prints it. When no snapshot exists, a
        /// ReportingException names the report and shows the date in the current UI culture.
        /// </summary>
        public void PrintReport(IReportPresentation report, DateTime snapshotDate)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, snapshotDate);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), snapshotDate.ToString(CultureInfo.CurrentUICulture)));
            }
            m_manager.PrintReport(NameUtilities.GetFullName(report), report.Report, snapshot);           
        }

        /// <summary>
        /// Index variant of printing; the error message shows the requested history index instead
        /// of a date.
        /// </summary>
        public void PrintReport(IReportPresentation report, int historyIndex)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, historyIndex);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), historyIndex));
            }
            m_manager.PrintReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// Prints a snapshot supplied by the caller, so there is no lookup and no null check here.
        /// </summary>
        public void PrintReport(IReportPresentation report, ReportDataSnapshot snapshot)
        {
            m_manager.PrintReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// Resolves the stored snapshot for the date and emails it with the core manager's default
        /// recipients; a missing snapshot throws before anything is sent.
        /// </summary>
        public void EmailReport(IReportPresentation report, DateTime snapshotDate)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, snapshotDate);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), snapshotDate.ToString(CultureInfo.CurrentUICulture)));
            }
            m_manager.EmailReport(NameUtilities.GetFullName(report), report.Report, snapshot);            
        }

        /// <summary>
        /// Index variant of the default-recipient email; a missing snapshot throws with the index
        /// in the message.
        /// </summary>
        public void EmailReport(IReportPresentation report, int historyIndex)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, historyIndex);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), historyIndex));
            }
            m_manager.EmailReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// Emails a caller-supplied snapshot to the default recipients without any lookup.
        /// </summary>
        public void EmailReport(IReportPresentation report, ReportDataSnapshot snapshot)
        {
            m_manager.EmailReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// Like the date overload, but sends to the given addresses, which are passed through
        /// unchecked.
        /// </summary>
        public void EmailReport(IReportPresentation report, DateTime snapshotDate, EmailAddress[] addresses)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, snapshotDate);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), snapshotDate.ToString(CultureInfo.CurrentUICulture)));
            }
            m_manager.EmailReport(NameUtilities.GetFullName(report), report.Report, snapshot, addresses);            
        }

        /// <summary>
        /// Index lookup, then email to the given addresses.
        /// </summary>
        public void EmailReport(IReportPresentation report, int historyIndex, EmailAddress[] addresses)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, historyIndex);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), historyIndex));
            }
            m_manager.EmailReport(NameUtilities.GetFullName(report), report.Report, snapshot, addresses);
        }

        /// <summary>
        /// Emails a caller-supplied snapshot to the given addresses without any lookup.
        /// </summary>
        public void EmailReport(IReportPresentation report, ReportDataSnapshot snapshot, EmailAddress[] addresses)
        {
            m_manager.EmailReport(NameUtilities.GetFullName(report), report.Report, snapshot, addresses);
        }

        /// <summary>
        /// Publishes the stored snapshot for the date to a folder using the core manager's own
        /// folder settings.
        /// </summary>
        public void FolderPublishReport(IReportPresentation report, DateTime snapshotDate)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, snapshotDate);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), snapshotDate.ToString(CultureInfo.CurrentUICulture)));
            }
            m_manager.FolderPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot);            
        }

        /// <summary>
        /// Publishes to an explicit folder. The snapshot check comes first, so a missing snapshot
        /// is reported even when the options are empty. Folder, name template and export type must
        /// then all be non-empty.
        /// </summary>
        public void FolderPublishReport(IReportPresentation report, DateTime snapshotDate, string folderName, string nameTemplate, string exportType)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, snapshotDate);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), snapshotDate.ToString(CultureInfo.CurrentUICulture)));
            }
            if (string.IsNullOrEmpty(folderName) || string.IsNullOrEmpty(nameTemplate) || string.IsNullOrEmpty(exportType))
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportFolderPublishOptionsNotFound, NameUtilities.GetFullName(report)));
            }
            m_manager.FolderPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot, folderName, nameTemplate, exportType);
        }
        
        /// <summary>
        /// Index variant of publishing with the core manager's own folder settings.
        /// </summary>
        public void FolderPublishReport(IReportPresentation report, int historyIndex)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, historyIndex);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), historyIndex));
            }
            m_manager.FolderPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// Index variant of publishing to an explicit folder, with the same order of checks:
        /// snapshot first, then the three option strings.
        /// </summary>
        public void FolderPublishReport(IReportPresentation report, int historyIndex, string folderName, string nameTemplate, string exportType)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, historyIndex);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), historyIndex));
            }
            if (string.IsNullOrEmpty(folderName) || string.IsNullOrEmpty(nameTemplate) || string.IsNullOrEmpty(exportType))
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportFolderPublishOptionsNotFound, NameUtilities.GetFullName(report)));
            }
            m_manager.FolderPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot, folderName, nameTemplate, exportType);
        }

        /// <summary>
        /// Publishes a caller-supplied snapshot using the core manager's folder settings, with no
        /// checks here.
        /// </summary>
        public void FolderPublishReport(IReportPresentation report, ReportDataSnapshot snapshot)
        {
            m_manager.FolderPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// A null snapshot throws with the message that has no date or index, since there is
        /// neither. After that, the same three non-empty option strings are required.
        /// </summary>
        public void FolderPublishReport(IReportPresentation report, ReportDataSnapshot snapshot, string folderName, string nameTemplate, string exportType)
        {
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFoundEx, NameUtilities.GetFullName(report)));
            }
            if (string.IsNullOrEmpty(folderName) || string.IsNullOrEmpty(nameTemplate) || string.IsNullOrEmpty(exportType))
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportFolderPublishOptionsNotFound, NameUtilities.GetFullName(report)));
            }
            m_manager.FolderPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot, folderName, nameTemplate, exportType);
        }

        /// <summary>
        /// Publishes the stored snapshot for the date over FTP using the core manager's own
        /// connection settings.
        /// </summary>
        public void FtpPublishReport(IReportPresentation report, DateTime snapshotDate)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, snapshotDate);            
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), snapshotDate.ToString(CultureInfo.CurrentUICulture)));
            }
            m_manager.FtpPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot);           
        }

        /// <summary>
        /// FTP publish with explicit settings. Server, login, password, name template and export
        /// type must be non-empty, while ftpFolder and the passive-mode flag are passed on as
        /// given, so an empty folder is accepted.
        /// </summary>
        public void FtpPublishReport(IReportPresentation report, DateTime snapshotDate, bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, snapshotDate);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), snapshotDate.ToString(CultureInfo.CurrentUICulture)));
            }
            if (string.IsNullOrEmpty(ftpServer) || string.IsNullOrEmpty(ftpLogin) || string.IsNullOrEmpty(ftpPassword) || string.IsNullOrEmpty(nameTemplate) || string.IsNullOrEmpty(exportType))
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportFtpPublishOptionsNotFound, NameUtilities.GetFullName(report)));
            }
            m_manager.FtpPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot, ftpPassiveMode, ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
        }

        /// <summary>
        /// Index variant of FTP publishing with the core manager's settings.
        /// </summary>
        public void FtpPublishReport(IReportPresentation report, int historyIndex)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, historyIndex);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), historyIndex));
            }
            m_manager.FtpPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// Index variant with explicit FTP settings; the snapshot check again runs before the
        /// option check.
        /// </summary>
        public void FtpPublishReport(IReportPresentation report, int historyIndex, bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
        {
            ReportDataSnapshot snapshot = GetDataSnapshot(report, historyIndex);
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFound, NameUtilities.GetFullName(report), historyIndex));
            }
            if (string.IsNullOrEmpty(ftpServer) || string.IsNullOrEmpty(ftpLogin) || string.IsNullOrEmpty(ftpPassword) || string.IsNullOrEmpty(nameTemplate) || string.IsNullOrEmpty(exportType))
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportFtpPublishOptionsNotFound, NameUtilities.GetFullName(report)));
            }
            m_manager.FtpPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot, ftpPassiveMode, ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
        }

        /// <summary>
        /// FTP-publishes a caller-supplied snapshot with the core manager's settings, with no
        /// checks here.
        /// </summary>
        public void FtpPublishReport(IReportPresentation report, ReportDataSnapshot snapshot)
        {
            m_manager.FtpPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot);
        }

        /// <summary>
        /// Caller-supplied snapshot with explicit FTP settings. A null snapshot throws first, then
        /// the same five required strings are checked; ftpFolder may be empty.
        /// </summary>
        public void FtpPublishReport(IReportPresentation report, ReportDataSnapshot snapshot, bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
        {
            if (snapshot == null)
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportSnapshotNotFoundEx, NameUtilities.GetFullName(report)));
            }
            if (string.IsNullOrEmpty(ftpServer) || string.IsNullOrEmpty(ftpLogin) || string.IsNullOrEmpty(ftpPassword) || string.IsNullOrEmpty(nameTemplate) || string.IsNullOrEmpty(exportType))
            {
                throw new ReportingException(StringUtilities.Format(Strings.ReportFtpPublishOptionsNotFound, NameUtilities.GetFullName(report)));
            }
            m_manager.FtpPublishReport(NameUtilities.GetFullName(report), report.Report, snapshot, ftpPassiveMode, ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
        }

        /// <summary>
        /// Returns the number of snapshots the core manager holds under the report's key, or 0 when
        /// the key is empty. GetReportId throws for a presentation outside a project tree, so that
        /// case does not return 0.
        /// </summary>
        public int GetDataSnaphotsCount(IReportPresentation report)
        {
            string fullReportName = GetReportId(report);
            if(!string.IsNullOrEmpty(fullReportName))
            {
                return m_manager.GetDataSnaphotsCount(fullReportName);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the page settings of the named printer option from the core manager's
        /// collection, or null when the indexer yields no options. The GetReportId call also
        /// enforces that the report sits in a project tree, throwing otherwise.
        /// </summary>
        public PageSettings GetPageSettings(IReportPresentation report, string printerOptionName)
        {
            if (!string.IsNullOrEmpty(GetReportId(report)))
            {
                PrinterOptions options = m_manager.PrinterOptions[printerOptionName];
                if (options != null)
                {
                    return options.PageSettings;
                }                
            }
            return null;
        }

        /// <summary>
        /// Serves this object for each reporting interface it implements and for IReadOnlyState. It
        /// serves the inner core manager for its own type and returns the undo policy on request.
        /// Any other type yields null; there is no fallback to the base class.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(UndoPolicy))
            {
                return UndoPolicy;
            }
            else if (serviceType == typeof(IReadOnlyState))
            {
                return this;
            }
            else if (serviceType == typeof(IReportManager))
            {
                return this;
            }            
            else if (serviceType == typeof(IPathProvider))
            {
                return this;
            }
            else if (serviceType == typeof(IReportNamingService))
            {
                return this;
            }
            else if (serviceType == typeof(IEmailOptions))
            {
                return this;
            }
            else if (serviceType == typeof(Reporting.Core.ReportManager))
            {
                return Manager;
            }
            return null;
        }

        /// <summary>
        /// Localized sample report name from the resources, hidden from property grids.
        /// </summary>
        [Browsable(false)]
        public string SampleName
        {
            get
            {
                return Strings.ReportNameSample;
            }
        }
        
        /// <summary>
        /// Returns the last dot-separated segment, turning any backslash in it into a dot. For
        /// example, "Reports.Line1.Daily" gives "Daily" and "Reports.A\B" gives "A.B". A name
        /// without dots comes back unchanged, with its backslashes kept, and a null name throws.
        /// </summary>
        public string QueryReportName(string fullName)
        {
            int lastDot = fullName.LastIndexOf('.');
            if (lastDot == -1)
            {
                return fullName;
            }
            return fullName.Substring(lastDot + 1).Replace('\\', '.');
        }

        /// <summary>
        /// Builds the folder path from every segment but the last, each one followed by a backslash
        /// and with inner backslashes turned into dots. For example, "Reports.Line1.Daily" gives
        /// "Reports\Line1\". A name without dots, or an empty one, gives an empty string.
        /// </summary>
        public string QueryReportFolder(string fullName)
        {
            string[] folders = fullName.Split('.');
            if (folders.Length == 0)
            {
                return fullName;
            }
            StringBuilder builder = new StringBuilder(fullName.Length);
            for (int i = 0; i < folders.Length - 1; ++i)
            {
                builder.Append(folders[i].Replace('\\', '.'));
                builder.Append('\\');
            }
            return builder.ToString();
        }

        /// <summary>
        /// Turns the whole dotted name into a backslash path. Backslashes inside a segment are
        /// first turned into dots, so they do not add levels. For example, "Reports.A\B.Daily"
        /// gives "Reports\A.B\Daily".
        /// </summary>
        public string SplitNameToFolders(string fullName)
        {
            string[] folders = fullName.Split('.');
            for (int i = 0; i < folders.Length; ++i)
            {
                folders[i] = folders[i].Replace('\\', '.');
            }
            StringBuilder builder = new StringBuilder(fullName.Length);
            for (int i = 0; i < folders.Length; ++i)
            {
                builder.Append(folders[i]);
                if (i != folders.Length - 1)
                {
                    builder.Append('\\');
                }
            }
            return builder.ToString();
        }
        
        /// <summary>
        /// The SMTP settings below come from the owning project item only when it is a
        /// LocalProjectItem. Otherwise they fall back to an empty string, port 0 or false, and
        /// never to null.
        /// </summary>
        [Browsable(false)]
        public string SmtpServerName
        {
            get
            {
                LocalProjectItem projectItem = ProjectItem as LocalProjectItem;
                if (projectItem == null)
                {
                    return string.Empty;
                }
                return projectItem.SmtpServerName;
            }
        }
        
        [Browsable(false)]
        public int SmtpServerPort
        {
            get
            {
                LocalProjectItem projectItem = ProjectItem as LocalProjectItem;
                if (projectItem == null)
                {
                    return 0;
                }
                return projectItem.SmtpServerPort;
            }
        }
        
        [Browsable(false)]
        public string SmtpLogin
        {
            get
            {
                LocalProjectItem projectItem = ProjectItem as LocalProjectItem;
                if (projectItem == null)
                {
                    return string.Empty;
                }
                return projectItem.SmtpLogin;
            }
        }
        
        [Browsable(false)]
        public string SmtpPassword
        {
            get
            {
                LocalProjectItem projectItem = ProjectItem as LocalProjectItem;
                if (projectItem == null)
                {
                    return string.Empty;
                }
                return projectItem.SmtpPassword;
            }
        }
        
        [Browsable(false)]
        public string SmtpDomain
        {
            get
            {
                LocalProjectItem projectItem = ProjectItem as LocalProjectItem;
                if (projectItem == null)
                {
                    return string.Empty;
                }
                return projectItem.SmtpDomain;
            }
        }
        
        [Browsable(false)]
        public bool SmtpUseSSL
        {
            get
            {
                LocalProjectItem projectItem = ProjectItem as LocalProjectItem;
                if (projectItem == null)
                {
                    return false;
                }
                return projectItem.SmtpUseSSL;
            }
        }

        /// <summary>
        /// Hands this object, which implements the path, naming and email-option interfaces, to the
        /// core manager as its ExternalServices. Both the new-instance path and the load path need
        /// this call.
        /// </summary>
        private void Initialize()
        {
            m_manager.ExternalServices = this;
        }

        /// <summary>
        /// Builds the storage key from the project item Id, the Id of the presentation's owner's
        /// owner and the presentation name, joined by underscores. For example, Ids 3 and 12 and
        /// the name Daily give "3_12_Daily". A null presentation or a missing owner chain throws
        /// before the key is built. The cast assumes the second owner is an ObjectTreeNode.
        /// </summary>
        private static string GetReportId(IPresentation presentation)
        {
            Constraints.CheckNotNull(presentation, "presentation");
            if (presentation.Owner == null || presentation.Owner.Owner == null)
            {
                throw new ArgumentException(Strings.PresentationNotInProjectItems, "presentation");
            }
            return presentation.ProjectItem.Id + "_" + ((ObjectTreeNode)presentation.Owner.Owner).Id + "_" + presentation.Name;
        }
                      
        /// <summary>
        /// Only ReportPresentation instances produce messages. A success message is sent only when
        /// that presentation asks for one. Every failure produces a message: the fixed low-disk
        /// text for NotEnoughFreeSpaceException, or otherwise the report name plus the exception
        /// text. The event is named after the tree node two owners above the report, not after the
        /// report itself.
        /// </summary>
        private void SendSnapshotGeneratedMessage(IPresentation report, Exception exception)
        {
            ReportPresentation presentation = report as ReportPresentation;
            if (presentation == null)
            {
                return;
            }
            string text = string.Empty;
            if (exception == null)
            {
                if (presentation.IsSendMessageSnapshotGenerated)
                {
                    text = string.Format(Strings.SnapshotGenerateSuccess, report.Name);
                }                
            }
            else
            {
                text = (exception is NotEnoughFreeSpaceException)
                           ? Strings.NotEnoughFreeSpaceException
                           : string.Format(Strings.SnapshotGenerateError, report.Name, exception);
            }
            // An empty text means there is nothing to report, such as a success with messages
            // switched off.
            if (text != string.Empty)
            {
                SendEvent(NameUtilities.GetFullName(report.Owner.Owner), text);
            }
        }

        /// <summary>
        /// Registers one simple event, stamped with the current UTC time, through the project
        /// item's alarm manager. With no alarm manager it only writes a trace warning. The
        /// registrator is disposed after use, and a null registrator is skipped without error.
        /// </summary>
        private void SendEvent(string reportFullName, string message)
        {
            IAlarmManager alarmManager = (IAlarmManager)ProjectItem.GetService(typeof(IAlarmManager));
            if (alarmManager == null)
            {
                ReportingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, Strings.AlarmManagerInReportManagerNotFound);
                return;
            }
            using(IEventRegistrator eventRegistrator = alarmManager.GetEventRegistrator())
            {
                if(eventRegistrator != null)
                {
                    eventRegistrator.RegisterSimpleEvent(reportFullName, DateTime.UtcNow, 1, 1, message);
                }
            }
        }
        
        /// <summary>
        /// The one core manager this object wraps. It is readonly and set only by the constructors,
        /// so Stopping disposes it but keeps the same instance.
        /// </summary>
        private readonly Reporting.Core.ReportManager m_manager;
        public static readonly Guid Id = new Guid("{84052CBA-14AC-412c-BAA9-94CF347808F6}");
    }
}
