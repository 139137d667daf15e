/*
 * Forwards report operations for a report presentation to a ReportServer service obtained from a
 * ProjectServer. Each public operation first checks the presentation. The presentation must sit
 * two levels below an ObjectTreeNode in its owner chain. The operation then calls the matching
 * ReportServer method, with the project item id, the tree's type id, the node id and the
 * presentation name as the report key. The ProjectServer can be replaced at any time through
 * ServerChanged. That swap and the service lookup in Server share one static lock, so each call
 * resolves the service from whichever ProjectServer is current at that moment, and nothing is
 * cached between calls.
 */
using System;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Trees;
using System.Drawing.Printing;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.Reports.Server
{
	/// <summary>
	/// Zdalny manager raportow
	/// </summary>
	class RemoteReportManager:ProjectItemBoundObject,IReportManager,IReservationNotification
	{
		/// <summary>
		/// Static, so one lock is shared by every instance. A ServerChanged on any manager briefly
		/// blocks the Server lookup in all the others.
		/// </summary>
		private static object m_locker = new object();

		/// <summary>
		/// The ProjectServer that is asked for the ReportServer service. The constructor sets it
		/// and ServerChanged replaces it, and the Server getter reads it only while holding
		/// m_locker.
		/// </summary>
		private ProjectServer m_server;

		#region constructor
		/// <summary>
		/// The server is passed through Constraints.CheckNotNull before it is stored. No service
		/// lookup happens here, so a server without a ReportServer is only noticed on the first
		/// report operation.
		/// </summary>
		public RemoteReportManager(ProjectServer server)
		{
			Constraints.CheckNotNull(server, "server");
			m_server = server;
		}

		#endregion


        #region properties

        /// <summary>
        /// Porzadkowany Serwer Raportow
        /// </summary>
		public ReportServer Server
		{
			// The service is looked up again on every access rather than stored. Calls made after
			// ServerChanged therefore reach the new server without any extra bookkeeping. The lock
			// covers only the read of m_server and the GetService call, which keeps that pair
			// consistent with a concurrent swap.
			get
			{
				ReportServer res;
				lock (m_locker)
				{
					// The as operator turns both a missing service and a service of another type
					// into null. Both cases then end in the exception below, not in an
					// InvalidCastException.
					res = m_server.GetService(typeof(ReportServer)) as ReportServer;
				}
				// Every operation in this class reads Server after its argument checks. Any of
				// them can therefore fail with this ObjectModelServerException, whose message is
				// formatted with the ReportServer type.
				if (res == null)
				{
					throw new ObjectModelServerException(StringUtilities.Format(Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(ReportServer)));
				}
				return res;
			}
		}

		#endregion

		#region IReportManager Members

		/// <summary>
		/// Saves a snapshot for the report's default data. Every operation below builds its key the
		/// same way. For example, a presentation named Sales with ProjectItem.Id 12 whose
		/// grandparent node has Id 7 in a tree of TypeId 3 is sent as (12, 3, 7, "Sales").
		/// </summary>
		public void SaveDataSnapshoot(IReportPresentation report)
		{
			Constraints.CheckNotNull(report, "report");
			// Both levels of the owner chain are checked, so a detached presentation, or one whose
			// owner is itself detached, fails with an ArgumentException naming the report
			// parameter. report.ProjectItem is not checked here and is read as it is.
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
            // A direct cast, so a grandparent that is not an ObjectTreeNode throws
            // InvalidCastException rather than the ArgumentException above.
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			// Validation happens before the Server property is read, so a bad argument is reported
			// before any service lookup or lock.
			Server.SaveDataSnapshot(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name);
		}

        /// <summary>
        /// Same key as the overload above, with the parameter array forwarded to the server
        /// unchanged and without inspection.
        /// </summary>
        public void SaveDataSnapshoot(IReportPresentation report, ParameterValue[] parameters)
        {
            Constraints.CheckNotNull(report, "report");
            if (report.Owner == null || report.Owner.Owner == null)
            {
                throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
            }
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
            Server.SaveDataSnapshot(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, parameters);
        }

		/// <summary>
		/// Saves a snapshot the caller has already built instead of having the server produce one.
		/// </summary>
		public void SaveDataSnapshoot(IReportPresentation report, ReportDataSnapshot snapshot)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.SaveDataSnapshot(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot);
		}

		/// <summary>
		/// Returns whatever dates the server reports for this key between fromDate and toDate. The
		/// range is not checked for order here, so an inverted range is the server's to handle.
		/// </summary>
		public DateTime[] GetDataSnapshotHistory(IReportPresentation report, DateTime fromDate, DateTime toDate)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			return Server.GetDataSnapshotHistory(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, fromDate, toDate);
		}

		/// <summary>
		/// Fetches a snapshot for the key alone. This and the following overloads differ only in
		/// how the wanted snapshot is chosen.
		/// </summary>
		public ReportDataSnapshot GetDataSnapshot(IReportPresentation report)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			return Server.GetDataSnapshot(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name);
		}

        /// <summary>
        /// Chooses the snapshot by the given parameter values, passed through unchanged.
        /// </summary>
        public ReportDataSnapshot GetDataSnapshot(IReportPresentation report, ParameterValue[] parameters)
        {
            Constraints.CheckNotNull(report, "report");
            if (report.Owner == null || report.Owner.Owner == null)
            {
                throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
            }
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
            return Server.GetDataSnapshot(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, parameters);
        }

        /// <summary>
        /// Chooses the snapshot by its date. No rounding or range check is applied before the call.
        /// </summary>
        public ReportDataSnapshot GetDataSnapshot(IReportPresentation report, DateTime snapshotDate)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			return Server.GetDataSnapshot(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate);
		}

		/// <summary>
		/// Chooses the snapshot by a position in the history. The index is not range-checked here,
		/// so out-of-range handling depends on ReportServer.
		/// </summary>
		public ReportDataSnapshot GetDataSnapshot(IReportPresentation report, int historyIndex)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			return Server.GetDataSnapshot(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex);
		}

		/// <summary>
		/// Asks the server to remove the history entries for this key within the given dates. Like
		/// GetDataSnapshotHistory, it does no range validation of its own.
		/// </summary>
		public void ClearDataSnapshotHistory(IReportPresentation report, DateTime fromDate, DateTime toDate)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.ClearDataSnapshotHistory(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, fromDate, toDate);
		}

		/// <summary>
		/// Printing is done by the server; this method returns nothing, so failures surface only as
		/// exceptions from the call. Here the snapshot is chosen by date.
		/// </summary>
		public void PrintReport(IReportPresentation report, DateTime snapshotDate)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.PrintReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate);
		}

		/// <summary>
		/// Prints the snapshot at a history position, forwarded without range checking.
		/// </summary>
		public void PrintReport(IReportPresentation report, int historyIndex)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.PrintReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex);
		}

		/// <summary>
		/// Prints a snapshot the caller supplies rather than one chosen from history.
		/// </summary>
		public void PrintReport(IReportPresentation report, ReportDataSnapshot snapshot)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
            ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.PrintReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot);
		}

		/// <summary>
		/// Emails the snapshot chosen by date. This overload sends no address list, so recipients
		/// are whatever the server uses when none is given.
		/// </summary>
		public void EmailReport(IReportPresentation report, DateTime snapshotDate)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;

			Server.EmailReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate);
		}

		/// <summary>
		/// Emails the snapshot at a history position, with no address list.
		/// </summary>
		public void EmailReport(IReportPresentation report, int historyIndex)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.EmailReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex);
		}

		/// <summary>
		/// Emails a caller-supplied snapshot, with no address list.
		/// </summary>
		public void EmailReport(IReportPresentation report, ReportDataSnapshot snapshot)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.EmailReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot);
		}

		/// <summary>
		/// Same as the date overload without addresses, but with an explicit recipient array passed
		/// through unchanged; it is not checked for null or emptiness here.
		/// </summary>
		public void EmailReport(IReportPresentation report, DateTime snapshotDate, EmailAddress[] addresses)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.EmailReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate, addresses);
		}

		/// <summary>
		/// Emails the snapshot at a history position to the given addresses, forwarded as they are.
		/// </summary>
		public void EmailReport(IReportPresentation report, int historyIndex, EmailAddress[] addresses)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.EmailReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex, addresses);
		}

		/// <summary>
		/// Emails a caller-supplied snapshot to the given addresses, forwarded as they are.
		/// </summary>
		public void EmailReport(IReportPresentation report, ReportDataSnapshot snapshot, EmailAddress[] addresses)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.EmailReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot, addresses);
		}

		/// <summary>
		/// Publishes the snapshot chosen by date to a folder, using only the key and the date, so
		/// folder, naming and export format come from the server side.
		/// </summary>
		public void FolderPublishReport(IReportPresentation report, DateTime snapshotDate)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FolderPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate);
		}

		/// <summary>
		/// Same as above, but folder name, name template and export type are supplied by the
		/// caller. All three strings are forwarded unvalidated.
		/// </summary>
		public void FolderPublishReport(IReportPresentation report, DateTime snapshotDate, string folderName, string nameTemplate, string exportType)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FolderPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate, folderName, nameTemplate, exportType);
		}

		/// <summary>
		/// Folder publishing for the snapshot at a history position, with no explicit folder
		/// options.
		/// </summary>
		public void FolderPublishReport(IReportPresentation report, int historyIndex)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FolderPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex);
		}

		/// <summary>
		/// History-position variant with explicit folder, name template and export type, all passed
		/// through unchanged.
		/// </summary>
		public void FolderPublishReport(IReportPresentation report, int historyIndex, string folderName, string nameTemplate, string exportType)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FolderPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex, folderName, nameTemplate, exportType);
		}

		/// <summary>
		/// Folder publishing of a caller-supplied snapshot, with no explicit folder options.
		/// </summary>
		public void FolderPublishReport(IReportPresentation report, ReportDataSnapshot snapshot)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FolderPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot);
		}

		/// <summary>
		/// Caller-supplied snapshot with explicit folder, name template and export type.
		/// </summary>
		public void FolderPublishReport(IReportPresentation report, ReportDataSnapshot snapshot, string folderName, string nameTemplate, string exportType)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FolderPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot, folderName, nameTemplate, exportType);
		}

		/// <summary>
		/// Publishes the snapshot chosen by date over FTP using only the key and the date.
		/// Connection details are not sent from here.
		/// </summary>
		public void FtpPublishReport(IReportPresentation report, DateTime snapshotDate)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FtpPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate);
		}

		/// <summary>
		/// Passive mode, host, login, password, folder, name template and export type are forwarded
		/// exactly as given. None of them is checked or altered in this method.
		/// </summary>
		public void FtpPublishReport(IReportPresentation report, DateTime snapshotDate, bool ftpPassiveMode, string ftpServer,
			string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FtpPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshotDate, ftpPassiveMode, ftpServer,
				ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
		}

		/// <summary>
		/// FTP publishing for the snapshot at a history position, with no explicit connection
		/// details.
		/// </summary>
		public void FtpPublishReport(IReportPresentation report, int historyIndex)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FtpPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex);
		}

		/// <summary>
		/// History-position variant with the full set of FTP settings passed straight through.
		/// </summary>
		public void FtpPublishReport(IReportPresentation report, int historyIndex, bool ftpPassiveMode, string ftpServer,
				string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FtpPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, historyIndex, ftpPassiveMode, ftpServer,
				ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
		}

		/// <summary>
		/// FTP publishing of a caller-supplied snapshot, with no explicit connection details.
		/// </summary>
		public void FtpPublishReport(IReportPresentation report, ReportDataSnapshot snapshot)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FtpPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot);
		}

		/// <summary>
		/// Caller-supplied snapshot with the full set of FTP settings, forwarded unchanged.
		/// </summary>
		public void FtpPublishReport(IReportPresentation report, ReportDataSnapshot snapshot, bool ftpPassiveMode, string ftpServer,
				string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			Server.FtpPublishReport(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, snapshot, ftpPassiveMode, ftpServer,
				ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
		}

		/// <summary>
		/// Returns the count the server reports for this key. Together with GetDataSnapshot by
		/// index, it lets a caller walk the history by position.
		/// </summary>
		public int GetDataSnaphotsCount(IReportPresentation report)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			return Server.GetDataSnaphotsCount(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name);
		}

		/// <summary>
		/// Fetches page settings for the report under the named printer option. The option name is
		/// forwarded unchecked, and the returned object comes from the server.
		/// </summary>
		public PageSettings GetPageSettings(IReportPresentation report, string printerOptionName)
		{
			Constraints.CheckNotNull(report, "report");
			if (report.Owner == null || report.Owner.Owner == null)
			{
				throw new ArgumentException(Strings.PresentationNotInProjectItems, "report");
			}
			ObjectTreeNode owner = (ObjectTreeNode)report.Owner.Owner;
			return Server.GetPageSettings(report.ProjectItem.Id, owner.Tree.TypeId, owner.Id, report.Name, printerOptionName);
		}
		#endregion

		#region IReservationNotification Members

		/// <summary>
		/// Replaces the ProjectServer under the same lock the Server getter uses, so a lookup never
		/// sees a half-finished swap. An operation that has already resolved its ReportServer still
		/// finishes against the previous one.
		/// </summary>
		public void ServerChanged(ProjectServer server)
		{
			lock (m_locker)
			{
				m_server = server;
			}
		}

		#endregion
	}
}
