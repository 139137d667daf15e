/*
 * Holds the identity of one report presentation opened in a web client session (project item,
 * tree, node and presentation name) and serves that report's RDL template, data snapshots and
 * snapshot history. Each public operation runs its body through the owner's _workerThread.Invoke,
 * captures the result in a local through the closure, and returns that local after Invoke returns.
 * Inside the delegate, FindReportAndCheckSecurity resolves the presentation, requires it to be a
 * ReportPresentationProxy and checks the OpenPresentation permission before the report is touched.
 * The proxy is disposed at the end of each call. The entry also keeps the UTC time of its last use
 * so ReportsManager can list it and close it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Remoting;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.Reports.Server;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Process.Helpers;
using Ralvatix.SCADA.WebControl.Process.HotSpots;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Security;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using Ralvatix.SCADA.WebControl.Process.Resources;

namespace Ralvatix.SCADA.WebControl.Process.ServiceHandlers {
	/// <summary>
	/// Remoting object created and cached by ReportsManager, one per distinct project item, tree,
	/// node and name within a session.
	/// </summary>
	internal class ReportEntry : MarshalByRefObject, IDisposable {

		private readonly ApplicationService _owner;
		private readonly Guid _projectItemId;
		private readonly Guid _treeId;
		private readonly Guid _nodeId;
		private readonly string _name;
		/// <summary>
		/// Written under lock(this) by UpdateLastAccess; ReportsManager.DisposeView matches on Name
		/// together with this exact value, so every refresh changes which OpenedViewInfo identifies
		/// the entry.
		/// </summary>
		private DateTime _lastAccess;

		public ReportEntry(ApplicationService owner, Guid projectItemId, Guid treeId, Guid nodeId, string name) {
			_owner = owner;
			_projectItemId = projectItemId;
			_treeId = treeId;
			_nodeId = nodeId;
			_name = name;
			_lastAccess = DateTime.UtcNow;
		}

		#region IReportEntry Members

		/// <summary>
		/// Получает значение, определяющее класс проекта
		/// </summary>
		public Guid ProjectItemId {
			get { return _projectItemId; }
		}

		/// <summary>
		/// Получает значение, определяющее идентификатор дерева проекта
		/// </summary>
		public Guid TreeId {
			get { return _treeId; }
		}

		/// <summary>
		/// Получает значение, определяющее идентификатор элемента дерева проекта
		/// </summary>
		public Guid NodeId {
			get { return _nodeId; }
		}

		/// <summary>
		/// Получает значение, определяющее имя объекта
		/// </summary>
		public string Name {
			get { return _name; }
		}

		/// <summary>
		/// Получает значение, определяющее дату и время самого позднего обращения к отчету
		/// </summary>
		public DateTime LastAccess {
			get { return _lastAccess; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose() {
		}

		#endregion

		#region MarshalByRefObject members
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
		public override object InitializeLifetimeService() {
			// A null lease makes the remoting lifetime infinite, so the entry is not collected by
			// lease expiry while the manager holds it.
			return null;
		}

		#endregion

		public void UpdateLastAccess() {
			// Serializes refreshes from concurrent GetReportEntry calls for the same report.
			lock (this) {
				_lastAccess = DateTime.UtcNow;
			}
		}

		/// <summary>
		/// Requests to serialize report template as RDL.
		/// </summary>
		/// <returns>The serialized report template.</returns>
		public string GetReportTemplateDefinition() {

			// Stays empty unless the delegate completes; the delegate assigns it and it is read
			// only after Invoke returns.
			string reportTemplate = string.Empty;
			// All report access is marshalled onto the owner's worker thread, and
			// FindReportAndCheckSecurity is always called there.
			_owner._workerThread.Invoke((MethodInvoker)delegate {
				using (Ralvatix.ObjectModel.Reports.Server.ReportPresentationProxy proxy = FindReportAndCheckSecurity()) {
				    var report = proxy.Report;
				    reportTemplate = report.ExportRdl();
				}
			});
			return reportTemplate;
		}

		public WebReportSnapshot GetReportData(DateTime snapshotDate, TimeZone timeZone, string valueParameters) {
			// Returned unchanged, with no data sources and no parameters, when valueParameters is
			// null or empty or when the query yields no snapshot.
			WebReportSnapshot webSnapshot = new WebReportSnapshot(new WebReportDataSource[0], new WebParameter[0]);
			_owner._workerThread.Invoke((MethodInvoker)delegate {
			  using (Ralvatix.ObjectModel.Reports.Server.ReportPresentationProxy proxy = FindReportAndCheckSecurity()) {

				  if (!string.IsNullOrEmpty(valueParameters)) {
					  // Each parsed item's ParamId, string form and Value become the Id, name and
					  // value of a ParameterValue, keeping the parsed order.
					  var paramsList = CrossingViewParam.ParseParameters(valueParameters);
					  var paramValueList = new ParameterValue[paramsList.Count];
					  for (int i = 0; i < paramValueList.Length; i++) {
						  paramValueList[i] = new ParameterValue(paramsList[i].ParamId, paramsList[i].ToString(), paramsList[i].Value);
					  }

						var parameterValueList = paramValueList;
                        // DateTime.MinValue means current data computed from the parameter values,
                        // and any other date loads the stored snapshot for that date. For example,
                        // MinValue calls QueryDataSnapshot(parameterValueList).
                        ReportDataSnapshot reportDataSnapshot = snapshotDate == DateTime.MinValue
                            ? proxy.QueryDataSnapshot(parameterValueList)
							: proxy.QueryDataSnapshot(snapshotDate);
						if (reportDataSnapshot != null) {
							// Snapshot times are converted from UTC to the caller's time zone
							// before they are copied into the web snapshot.
							reportDataSnapshot.UtcDateTimeToLocalDateTime(timeZone);
							// The report's runtime parameters are overwritten with the requested
							// values, so the returned parameter list reflects the request.
							// GetWebSnapshot then applies any values stored in the snapshot on top
							// of them.
							IRuntimeParametersCollection runtimeParametersCollection = proxy.Report.GetRuntimeParametersWithStart();
							if (paramValueList.Length > 0) {
								UpdateRuntimeParameters(runtimeParametersCollection, paramValueList);
							}
							webSnapshot = GetWebSnapshot(reportDataSnapshot, runtimeParametersCollection);
						}
					}
				}
			});
			return webSnapshot;
		}

		/// <summary>
		/// Same flow as the string overload, except the query also runs when the array is empty.
		/// webParameters must not be null because its Length is read first.
		/// </summary>
		public WebReportSnapshot GetReportData(DateTime shapshotDate, TimeZone timeZone, WebParameter[] webParameters) {
			WebReportSnapshot webSnapshot = new WebReportSnapshot(new WebReportDataSource[0], new WebParameter[0]);
			_owner._workerThread.Invoke((MethodInvoker)delegate {
				using (ReportPresentationProxy proxy = FindReportAndCheckSecurity()) {
					ParameterValue[] parameters = new ParameterValue[webParameters.Length];
					for (int i = 0; i < parameters.Length; i++) {
						parameters[i] = new ParameterValue(webParameters[i].Id, webParameters[i].Name, webParameters[i].Value);
					}
                    ReportDataSnapshot reportDataSnapshot = shapshotDate == DateTime.MinValue 
                        ? proxy.QueryDataSnapshot(parameters)
						: proxy.QueryDataSnapshot(shapshotDate);
					if (reportDataSnapshot != null) {
						reportDataSnapshot.UtcDateTimeToLocalDateTime(timeZone);
						IRuntimeParametersCollection runtimeParametersCollection = proxy.Report.GetRuntimeParametersWithStart();
						if (webParameters.Length > 0) {
							UpdateRuntimeParameters(runtimeParametersCollection, webParameters);
						}
						webSnapshot = GetWebSnapshot(reportDataSnapshot, runtimeParametersCollection);
					}
				}
			});
			return webSnapshot;
		}

		/// <summary>
		/// Matches request values to runtime parameters by Id and converts each value's string form
		/// by the parameter's DataType. int, float and bool use Parse with the current culture and
		/// throw FormatException on bad text. DateTime uses TryParse with the invariant culture and
		/// sets default(DateTime) when parsing fails. Other types are left unchanged. For example,
		/// an int parameter with value "42" receives SetValue(42).
		/// </summary>
		private void UpdateRuntimeParameters(IEnumerable<IRuntimeParameter> parametersCollection, IEnumerable<ParameterValue> parametersValue) {
			var values = new List<ParameterValue>(parametersValue);
			foreach (var runtimeParameter in parametersCollection) {
				var parameterValue = values.Find(par => par.Id == runtimeParameter.ParameterID);
				if(!parameterValue.Equals(null) && parameterValue.Value != null) {
					if (runtimeParameter.Value.DataType == typeof(int)) {
						runtimeParameter.SetValue(int.Parse(parameterValue.Value.ToString()));
					}
					if (runtimeParameter.Value.DataType == typeof(float)) {
						runtimeParameter.SetValue(float.Parse(parameterValue.Value.ToString()));
					}
					if (runtimeParameter.Value.DataType == typeof(string)) {
						runtimeParameter.SetValue(parameterValue.Value.ToString());
					}
					if (runtimeParameter.Value.DataType == typeof(bool)) {
						runtimeParameter.SetValue(bool.Parse(parameterValue.Value.ToString()));
					}
					if(runtimeParameter.Value.DataType == typeof(DateTime)) {
						DateTime time = new DateTime();
						DateTime.TryParse(parameterValue.Value.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
						runtimeParameter.SetValue(time);
					}
				}
			}
		}

		/// <summary>
		/// Matches by Id and assigns the web value as-is without conversion. Runtime parameters
		/// with no matching Id keep their current values.
		/// </summary>
		private static void UpdateRuntimeParameters(IEnumerable<IRuntimeParameter> parametersCollection, IEnumerable<IWebParameter> parameters) {
			var values = new List<IWebParameter>(parameters);
			foreach (var runtimeParameter in parametersCollection) {
				var webParameter = values.Find(par => par.Id == runtimeParameter.ParameterID);
				if (webParameter != null) {
					runtimeParameter.SetValue(webParameter.Value);
				}
			}
		}

		/// <summary>
		/// Asks the project item's IReportManager for snapshot dates between from and to. It throws
		/// ServerException when there is no project, no item or no manager, so the array is
		/// returned only after a successful call.
		/// </summary>
		public DateTime[] GetDataSnapshotHistory(DateTime from, DateTime to) {
			var dates = new DateTime[0];
			_owner._workerThread.Invoke((MethodInvoker)delegate {
				var project = Ralvatix.ObjectModel.ProjectManaging.Project.Instance;
				if (project == null) {
					throw new ServerException(Strings.ErrorWhenConnectToRemoteProject);
				}
				// The project item is looked up by this entry's ProjectItemId and used as a
				// service provider for the report manager.
				IServiceProvider serviceProvider = project.ProjectItems[ProjectItemId];
				if (serviceProvider == null) {
					throw new ServerException();
				}
				var manager = (IReportManager)serviceProvider.GetService(typeof(IReportManager));
				if (manager == null) {
					throw new ServerException();
				}

				using (ReportPresentationProxy proxy = FindReportAndCheckSecurity()) {
					dates = manager.GetDataSnapshotHistory(proxy, from, to);
				}
			});
			return dates;
		}

		/// <summary>
		/// Resolves the tagged object from the stored identifiers, then the presentation by _name.
		/// It throws WebControlException when the presentation is missing or is not a report, and
		/// AccessDeniedException when the OpenPresentation permission is refused. The caller owns
		/// the returned proxy and disposes it.
		/// </summary>
		private ReportPresentationProxy FindReportAndCheckSecurity() {
			var project = Ralvatix.ObjectModel.ProjectManaging.Project.Instance;
			if (project == null) {
				throw new ServerException(Strings.ErrorWhenConnectToRemoteProject);
			}
			ITaggedObject node = ProjectStructure.GetTaggedObject(_projectItemId, _treeId, _nodeId);
			IPresentation presentation = node.Presentations[_name];
			if (presentation == null) {
				throw new WebControlException(string.Format(Strings.PresentationNotFound, _name, node.FullName));
			}
			ReportPresentationProxy mnemoProxy = presentation as ReportPresentationProxy;
			if (mnemoProxy == null) {
				throw new WebControlException(Strings.PresentationIsNotReport);
			}

			mnemoProxy.CheckServer();
			ISecurityPremissions securityPremissions = (ISecurityPremissions)project.GetService(typeof(ISecurityPremissions));

			// Permission is checked against the proxy's own SecurityObjects with the operation
			// name "OpenPresentation".
			if (!securityPremissions.CheckPremission(mnemoProxy.SecurityObjects, "OpenPresentation", mnemoProxy)) {
				throw new AccessDeniedException(string.Format(Strings.MnemoSchemeAccessDenied, _name));
			}
			return mnemoProxy;
		}
		/// <summary>
		/// Data sources are wrapped under their TableName. Web parameters are built from the
		/// runtime collection, then every web parameter whose Name equals a snapshot parameter's
		/// Name takes the snapshot value. For example, a request value Shift = 1 against a snapshot
		/// value Shift = 2 returns 2.
		/// </summary>
		private static WebReportSnapshot GetWebSnapshot(ReportDataSnapshot snapshot, IEnumerable<IRuntimeParameter> collection) {
			var dataSources = snapshot.QueryDataSources().Select(dataSource => new WebReportDataSource(dataSource.TableName, dataSource)).ToArray();
			var webParameters = collection.Select(parameter => WebParameterBuilder.CreateWebParameter(parameter)).ToArray();
			snapshot.QueryParameters().ToList().ForEach(snapParameter => webParameters.Where(prm => prm.Name == snapParameter.Name).ToList().ForEach(webParameter => webParameter.Value = snapParameter.Value));
			return new WebReportSnapshot(dataSources, webParameters);
		}
		/// <summary>
		/// Выводит в трассировку параметры формы отчета
		/// </summary>
		/// <param name="valueParameters">Разделенные ; параметры</param>
		public void SetValueParameters(string valueParameters) {
			// Performs the same lookup and security check as the other methods and writes each
			// runtime parameter's string form to Trace. Report state is not changed.
			_owner._workerThread.Invoke((MethodInvoker)delegate {
				using (Ralvatix.ObjectModel.Reports.Server.ReportPresentationProxy proxy = FindReportAndCheckSecurity()) {
					foreach (var p in proxy.Report.GetRuntimeParametersWithStart()) {
						Trace.WriteLine(p.ToString());
					}
				}
			});
		}
	}
}
