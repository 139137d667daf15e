/*
 * Exposes report operations to web clients. Each method resolves the client session through
 * ApplicationService.GetInstance from the project name, session id and user name, asks it for the
 * ReportsManager, gets or creates the matching ReportEntry, and delegates to it.
 * WebControlSessionExpiredException and SecurityException are rethrown unchanged. Any other
 * failure is wrapped in WebControlException with an operation-specific message and the original as
 * inner exception. Argument checks differ between methods and run before the try block, so their
 * failures are never wrapped.
 */
using System;
using Ralvatix.ObjectModel.Server;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Process.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers {
	public class ReportPresentationHandler : ApplicationServerServiceHandler, IServerReportPresentationHandler {
		/// <summary>
		/// Returned by ServiceTypeCode to identify this handler's service type to the base class.
		/// </summary>
		internal static readonly Guid SPresentationTypeCode = new Guid("CA22175B-C019-47C5-97A9-7C78F1F7BD9B");

		protected override Guid ServiceTypeCode {
			get { return SPresentationTypeCode; }
		}

		#region IServerReportPresentationHandler Members

		/// <summary>
		/// Получает результирующее представление для отчета.
		/// </summary>
		/// <param name="userName">The user name.</param>
		/// <param name="sessionId">Идентификатор сессии.</param>
		/// <param name="projectName">Имя проекта, которому принадлежит клиентская сессия.</param>
		/// <param name="projectItemId">Уникальный идентификатор класса.</param>
		/// <param name="treeId">Уникальный идентификатор дерева проекта.</param>
		/// <param name="objectId">Уникальный идентификатор объекта дерева проекта.</param>
		/// <param name="presentationName">Имя представления для отчета.</param>
		/// <returns>Результирующее представление для отчета.</returns>
		public string GetReport(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName) {
			Constraints.CheckNotNullOrEmpty(sessionId, "sessionId");
			Constraints.CheckNotNullOrEmpty(projectName, "projectName");
			Constraints.CheckNotNullOrEmpty(presentationName, "presentationName");

			try {
				ApplicationService clientSession = ApplicationService.GetInstance(projectName, sessionId, userName);
				ReportsManager manager = (ReportsManager)clientSession.GetService(typeof(ReportsManager));
				// Reuses a cached entry and refreshes its last access time, or creates and caches
				// a new one.
				ReportEntry entry = manager.GetReportEntry(projectItemId, treeId, objectId, presentationName);
				return entry.GetReportTemplateDefinition();
			} catch (WebControlSessionExpiredException) {
				throw;
			} catch (SecurityException) {
				throw;
			} catch (Exception e) {
				throw new WebControlException(Strings.ErrorOnGetReport, e);
			}
		}

		/// <summary>
		/// Only projectName and presentationName are checked here; sessionId goes to GetInstance
		/// unchecked.
		/// </summary>
		public WebReportSnapshot GetReportData(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, DateTime snapshotDate, TimeZone timeZone, WebParameter[] webParameters) {
			Constraints.CheckNotNullOrEmpty(projectName, "projectName");
			Constraints.CheckNotNullOrEmpty(presentationName, "presentationName");

			try {
				ApplicationService clientSession = ApplicationService.GetInstance(projectName, sessionId, userName);
				ReportsManager manager = (ReportsManager)clientSession.GetService(typeof(ReportsManager));
				ReportEntry entry = manager.GetReportEntry(projectItemId, treeId, objectId, presentationName);
				return entry.GetReportData(snapshotDate, timeZone, webParameters);
			} catch (WebControlSessionExpiredException) {
				throw;
			} catch (SecurityException) {
				throw;
			} catch (Exception e) {
				throw new WebControlException(Strings.ErrorOnGetReportData, e);
			}
		}

		/// <summary>
		/// Same as the overload above, but passes the raw parameter string, which ReportEntry
		/// parses. Note that an empty string yields an empty snapshot.
		/// </summary>
		public WebReportSnapshot GetReportData(string userName, string sessionId, string projectName, Guid projectItemId, 
			Guid treeId, Guid objectId, string presentationName, DateTime snapshotDate, TimeZone timeZone, string valueParameters) {
			Constraints.CheckNotNullOrEmpty(projectName, "projectName");
			Constraints.CheckNotNullOrEmpty(presentationName, "presentationName");

			try {
				ApplicationService clientSession = ApplicationService.GetInstance(projectName, sessionId, userName);
				ReportsManager manager = (ReportsManager)clientSession.GetService(typeof(ReportsManager));
				ReportEntry entry = manager.GetReportEntry(projectItemId, treeId, objectId, presentationName);
				return entry.GetReportData(snapshotDate, timeZone, valueParameters);
			} catch (WebControlSessionExpiredException) {
				throw;
			} catch (SecurityException) {
				throw;
			} catch (Exception e) {
				throw new WebControlException(Strings.ErrorOnGetReportData, e);
			}
		}


		/// <summary>
		/// Only sessionId is checked; projectName and presentationName reach GetInstance and
		/// GetReportEntry as given.
		/// </summary>
		public DateTime[] GetDataSnapshotHistory(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, DateTime from, DateTime to) {
			Constraints.CheckNotNullOrEmpty(sessionId, "sessionId");
			try {
				ApplicationService clientSession = ApplicationService.GetInstance(projectName, sessionId, userName);
				ReportsManager manager = (ReportsManager)clientSession.GetService(typeof(ReportsManager));
				ReportEntry entry = manager.GetReportEntry(projectItemId, treeId, objectId, presentationName);
				return entry.GetDataSnapshotHistory(from, to);
			} catch (WebControlSessionExpiredException) {
				throw;
			} catch (SecurityException) {
				throw;
			} catch(Exception exc) {
				throw new WebControlException(Strings.ErrorOnGetSnapshotHistory, exc);
			}
		}

		/// <summary>
		/// Does not create a ReportEntry. It searches the session's presentation list for the node
		/// and takes the first entry whose Name equals presentationName exactly, case-sensitive.
		/// </summary>
		public string GetReportPresentationFullName(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName) {
			Constraints.CheckNotNullOrEmpty(sessionId, "sessionId");
			Constraints.CheckNotNullOrEmpty(projectName, "projectName");
			Constraints.CheckNotNullOrEmpty(presentationName, "presentationName");
			try {
				ApplicationService clientSession = ApplicationService.GetInstance(projectName, sessionId, userName);
				PresentationInfo presentationInfo = Array.Find(clientSession.ListPresentations(projectItemId, treeId, objectId),
					p => p.Name == presentationName);
				return presentationInfo.FullName;
			} catch (WebControlSessionExpiredException) {
				throw;
			} catch (SecurityException) {
				throw;
			} catch (Exception exc) {
				throw new WebControlException(Strings.ErrorOnGetReportPresentationFullName, exc);
			}
		}
		#endregion
	}
}
