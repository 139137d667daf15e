/*
 * Server endpoint that clients call with a project item id, tree id, node id and presentation name
 * to work on one report. It is a MarshalByRefObject with lifetime service disabled. Every public
 * method first runs GetReportManagerAndReport, which finds the tagged object in ProjectStructure,
 * takes the named presentation as IReportPresentation and resolves the project item's
 * IReportManager; it throws ObjectModelServerException when either is missing. The method then
 * forwards to the manager. GetReportInfo returns the RDL plus each data source's schema, and
 * snapshot results are switched to binary remoting format before they are returned.
 */
using System;
using System.Security.Permissions;

using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

using Ralvatix.ObjectModel.Server;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Reporting.Core.Publishing;
using Ralvatix.ObjectModel.Reports.Resources;
using System.Drawing.Printing;

namespace Ralvatix.ObjectModel.Reports.Server
{
	class ReportServer : MarshalByRefObject
	{
		#region Члены MarshalByRef

		public override object InitializeLifetimeService()
		{
			// Бесконечное время жизни проекта, чтобы сборщик мусора не убил его в процессе работы
			// Lifetime service is disabled.
			return null;
		}
		#endregion

		/// <summary>
		/// The only method here that applies the host language to the calling thread, and it does
		/// so before any lookup. It still requires an IReportManager for the project item, although
		/// it never uses the manager.
		/// </summary>
		public ReportInfo GetReportInfo(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			HostConfiguration.Instance.ApplyLanguageToThread();
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);

			// Sized to the data source count; each entry pairs one data source's name with its
			// QuerySchema result, in DataSources order.
			System.Collections.Generic.List<DataSourceDefinition> results = new System.Collections.Generic.List<DataSourceDefinition>(
				report.Report.DataSources.Count);

			foreach (Ralvatix.Reporting.Core.Model.ReportDataSource ds in report.Report.DataSources)
			{
				results.Add(new DataSourceDefinition(ds.Name, ds.QuerySchema()));
			}
			// ExportRdl yields the definition that the client proxy passes to ImportRdl.
			return new ReportInfo(report.Report.ExportRdl(), results.ToArray());
		}

		#region Сохранение - получение отчетов и их истории

		/// <summary>
		/// Every public method has the same shape: resolve the manager and report from the four
		/// identifiers, then forward. A failed lookup raises ObjectModelServerException before the
		/// manager is touched. This overload saves with the manager's default data.
		/// </summary>
		public void SaveDataSnapshot(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.SaveDataSnapshoot(report);
		}
		/// <summary>
		/// Saves using the given parameter values.
		/// </summary>
		public void SaveDataSnapshot(Guid projectItemId, Guid treeId, Guid nodeId, string name, ParameterValue[] parameters)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.SaveDataSnapshoot(report, parameters);
		}
		/// <summary>
		/// Stores the snapshot object sent by the caller.
		/// </summary>
		public void SaveDataSnapshot(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.SaveDataSnapshoot(report, snapshot);
		}
		/// <summary>
		/// Returns the snapshot dates the manager reports for the range; fromDate and toDate are
		/// passed through unchanged.
		/// </summary>
		public DateTime[] GetDataSnapshotHistory(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime fromDate, DateTime toDate)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			return mgr.GetDataSnapshotHistory(report, fromDate, toDate);
		}
		/// <summary>
		/// Every GetDataSnapshot overload sends the manager's result through
		/// PrepareReportDataSnapshot, which returns null unchanged.
		/// </summary>
		public ReportDataSnapshot GetDataSnapshot(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);

			return PrepareReportDataSnapshot(mgr.GetDataSnapshot(report));
		}
		public ReportDataSnapshot GetDataSnapshot(Guid projectItemId, Guid treeId, Guid nodeId, string name, ParameterValue[] parameters)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			return PrepareReportDataSnapshot(mgr.GetDataSnapshot(report, parameters));
		}
		public ReportDataSnapshot GetDataSnapshot(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			return PrepareReportDataSnapshot(mgr.GetDataSnapshot(report, snapshotDate));
		}
		/// <summary>
		/// The history index is interpreted by the manager.
		/// </summary>
		public ReportDataSnapshot GetDataSnapshot(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			return PrepareReportDataSnapshot(mgr.GetDataSnapshot(report, historyIndex));
		}
		/// <summary>
		/// Clears history in the date range, with the bounds as the manager defines them.
		/// </summary>
		public void ClearDataSnapshotHistory(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime fromDate, DateTime toDate)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.ClearDataSnapshotHistory(report, fromDate, toDate);
		}
		#endregion


		#region Печать

		/// <summary>
		/// The print, email and publishing overloads select data by snapshot date, by history index
		/// or by a snapshot object sent with the call.
		/// </summary>
		public void PrintReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.PrintReport(report, snapshotDate);
		}
		public void PrintReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.PrintReport(report, historyIndex);
		}
		public void PrintReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.PrintReport(report, snapshot);
		}
		#endregion

		#region Почтовая рассылка

		public void EmailReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.EmailReport(report, snapshotDate);
		}
		public void EmailReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.EmailReport(report, historyIndex);
		}
		public void EmailReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.EmailReport(report, snapshot);
		}

		/// <summary>
		/// These variants add an explicit recipient list.
		/// </summary>
		public void EmailReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate, EmailAddress[] addresses)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.EmailReport(report, snapshotDate, addresses);
		}
		public void EmailReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex, EmailAddress[] addresses)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.EmailReport(report, historyIndex , addresses);
		}
		public void EmailReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot, EmailAddress[] addresses)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.EmailReport(report, snapshot, addresses);
		}
		#endregion


		#region Размещение в папке

		public void FolderPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FolderPublishReport(report, snapshotDate);
		}
		/// <summary>
		/// These overloads add a folder name, file name template and export type; the shorter
		/// overloads pass none of these to the manager.
		/// </summary>
		public void FolderPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate, string folderName, string nameTemplate, string exportType)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FolderPublishReport(report, snapshotDate, folderName, nameTemplate, exportType);
		}
		public void FolderPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FolderPublishReport(report, historyIndex);
		}
		public void FolderPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex, string folderName, string nameTemplate, string exportType)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FolderPublishReport(report, historyIndex, folderName, nameTemplate, exportType);
		}
		public void FolderPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FolderPublishReport(report, snapshot);
		}
		public void FolderPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot, string folderName, string nameTemplate, string exportType)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FolderPublishReport(report, snapshot, folderName, nameTemplate, exportType);
		}
		#endregion


		#region FTP размещение
		/// <summary>
		/// Runs each FTP setting through Constraints.ParameterNotNullOrEmpty under its own
		/// parameter name, in declaration order.
		/// </summary>
		private void CheckNotNullOrEmptyFtpParameters(string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
		{
			Constraints.ParameterNotNullOrEmpty(ftpServer, "ftpServer");
			Constraints.ParameterNotNullOrEmpty(ftpLogin, "ftpLogin");
			Constraints.ParameterNotNullOrEmpty(ftpPassword, "ftpPassword");
			Constraints.ParameterNotNullOrEmpty(ftpFolder, "ftpFolder");
			Constraints.ParameterNotNullOrEmpty(nameTemplate, "nameTemplate");
			Constraints.ParameterNotNullOrEmpty(exportType, "exportType");
		}


		/// <summary>
		/// Without explicit FTP settings no check runs; the manager gets only the report and the
		/// selector.
		/// </summary>
		public void FtpPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FtpPublishReport(report, snapshotDate);
		}
		/// <summary>
		/// The settings check runs before the report lookup, ahead of any ProjectStructure access.
		/// </summary>
		public void FtpPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime snapshotDate, bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
		{
			CheckNotNullOrEmptyFtpParameters(ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);

			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);

			mgr.FtpPublishReport(report, snapshotDate, ftpPassiveMode, ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
		}

		public void FtpPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FtpPublishReport(report, historyIndex);
		}
		public void FtpPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, int historyIndex, bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
		{
			CheckNotNullOrEmptyFtpParameters(ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);

			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);

			mgr.FtpPublishReport(report, historyIndex, ftpPassiveMode, ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
		}

		public void FtpPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FtpPublishReport(report, snapshot);
		}
		public void FtpPublishReport(Guid projectItemId, Guid treeId, Guid nodeId, string name, Ralvatix.Reporting.Core.Model.ReportDataSnapshot snapshot, bool ftpPassiveMode, string ftpServer, string ftpLogin, string ftpPassword, string ftpFolder, string nameTemplate, string exportType)
		{
			CheckNotNullOrEmptyFtpParameters(ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);

			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			mgr.FtpPublishReport(report, snapshot, ftpPassiveMode, ftpServer, ftpLogin, ftpPassword, ftpFolder, nameTemplate, exportType);
		}
		#endregion

		/// <summary>
		/// Count of stored snapshots, as reported by the manager.
		/// </summary>
		public int GetDataSnaphotsCount(Guid projectItemId, Guid treeId, Guid nodeId, string name)
		{
			IReportManager mgr;
			IReportPresentation report;
			GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
			return mgr.GetDataSnaphotsCount(report);
		}

        /// <summary>
        /// Page settings for a named printer option of this report; PageSettings is serializable
        /// and can be returned to a remote caller.
        /// </summary>
        public PageSettings GetPageSettings(Guid projectItemId, Guid treeId, Guid nodeId, string name, string printerOptionName)
        {
            IReportManager mgr;
            IReportPresentation report;
            GetReportManagerAndReport(projectItemId, treeId, nodeId, name, out mgr, out report);
            return mgr.GetPageSettings(report, printerOptionName);
        }

		/// <summary>
		/// Shared lookup behind every public method. reportId is the presentation name used as the
		/// key into Presentations. The report comes from the tagged object found by the three ids,
		/// while the manager comes from the project item alone, so all reports of one project item
		/// use whatever manager that item returns.
		/// </summary>
		static private void GetReportManagerAndReport(Guid projectItemId, Guid treeId, Guid nodeId
			, string reportId, out IReportManager manager, out IReportPresentation report)
		{
			ITaggedObject data = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);

			// The as-cast turns a presentation of another kind into null, so it fails with the
			// same not-found error as a null result.
			report = data.Presentations[reportId] as IReportPresentation;
			if (report == null)
				throw new ObjectModelServerException(StringUtilities.Format(Strings.ReportNotFound, data.ProjectItem.Name, data.FullName, reportId));

			IServiceProvider projectItem = ProjectStructure.GetProjectItem(projectItemId);
			manager = (IReportManager)projectItem.GetService(typeof(IReportManager));

			// The message is the service-not-supported text formatted with the IReportManager
			// type.
			if (manager == null)
				throw new ObjectModelServerException(String.Format(Strings.ErrorWhenLoadRemoteDataServiceNotSupported, typeof(IReportManager)));
		}


        /// <summary>
        /// Sets every DataTable in the snapshot to binary remoting format, so it serializes as
        /// binary rather than the default XML on the way back to the caller. The snapshot is
        /// changed in place and the same object is returned; null passes through.
        /// </summary>
        static private ReportDataSnapshot PrepareReportDataSnapshot(ReportDataSnapshot dataSnapshot)
        {
            if (dataSnapshot == null)
                return null;
            foreach (System.Data.DataTable dataTable in dataSnapshot)
                dataTable.RemotingFormat = System.Data.SerializationFormat.Binary;
            return dataSnapshot;
        }
    }
}
