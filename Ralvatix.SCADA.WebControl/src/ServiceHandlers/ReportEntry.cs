/*
 * Represents one report presentation opened by a user session and serves its template, data
 * snapshots and snapshot history to remote callers. The presentation is identified by project
 * item, tree, node and presentation name. Every public operation runs as a delegate through the
 * owner's worker-thread Invoke. On each call it re-resolves and permission-checks the presentation
 * with FindReportAndCheckSecurity, then disposes the returned proxy. The delegate writes its
 * result into a local that the method returns afterward, so the method gives its default empty
 * value unless Invoke has run the delegate by then. ReportsManager refreshes LastAccess through
 * UpdateLastAccess and reports it in its list of opened views.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.Remoting;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Reports;
using Ralvatix.ObjectModel.Reports.Server;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;

using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.HotSpots;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Properties;
using Ralvatix.SCADA.WebControl.Helpers;

using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.ViewModelInfo;

using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Data;

using TimeZone = Ralvatix.Reporting.Core.Model.TimeZone;

namespace Ralvatix.SCADA.WebControl.ServiceHandlers
{
    /// <summary>
    /// Deriving from MarshalByRefObject means remote callers get a proxy to this instance rather
    /// than a copy of it.
    /// </summary>
    internal class ReportEntry : 
        MarshalByRefObject, 
        IDisposable
    {
        /// <summary>
        /// Reached as _owner.m_owner.m_workerThread to schedule every report operation of this
        /// entry.
        /// </summary>
        private readonly UserSession _owner;
        /// <summary>
        /// These four values form the key ReportsManager compares, and FindReportAndCheckSecurity
        /// uses them to locate the presentation again on every call.
        /// </summary>
        private readonly Guid _projectItemId;
        private readonly Guid _treeId;
        private readonly Guid _nodeId;
        private readonly String _name;
        /// <summary>
        /// UTC time of construction or of the latest UpdateLastAccess call.
        /// </summary>
        private DateTime _lastAccess;

        public ReportEntry(
            UserSession owner,
            Guid projectItemId,
            Guid treeId,
            Guid nodeId,
            String name
            )
        {
            _owner = owner;
            _projectItemId = projectItemId;
            _treeId = treeId;
            _nodeId = nodeId;
            _name = name;
            _lastAccess = DateTime.UtcNow;
        }
        public Guid ProjectItemId
        {
            get
            {
                return _projectItemId;
            }
        }
        public Guid TreeId
        {
            get
            {
                return _treeId;
            }
        }
        public Guid NodeId
        {
            get
            {
                return _nodeId;
            }
        }
        public String Name
        {
            get
            {
                return _name;
            }
        }
        public DateTime LastAccess
        {
            get
            {
                return _lastAccess;
            }
        }

        /// <summary>
        /// Holds nothing to release, because each operation obtains the presentation proxy and
        /// disposes it itself.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returning null gives an unlimited remoting lease, so the remote proxy stays valid until
        /// the object is disconnected or its AppDomain unloads.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.Infrastructure)]
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// ReportsManager.GetReportEntry calls this on every lookup hit, and the lock serializes
        /// concurrent timestamp updates.
        /// </summary>
        public void UpdateLastAccess()
        {
            lock (this)
            {
                _lastAccess = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Returns the report's RDL as exported by the report object, or an empty string if the
        /// delegate has not run.
        /// </summary>
        public String GetReportTemplateDefinition()
        {
            String reportTemplate = String.Empty;
            _owner.m_owner.m_workerThread.Invoke(new MethodInvoker(
               () =>
               {
                   using (ReportPresentationProxy report = FindReportAndCheckSecurity())
                   {
                       reportTemplate = report.Report.ExportRdl();
                   }
               }));
            return reportTemplate;
        }
        
        /// <summary>
        /// A null or empty valueParameters skips the whole query and returns a snapshot with no
        /// tables and no parameters. Otherwise the text is parsed into ParameterValue items, each
        /// named by the parsed item's ToString form. A snapshotDate equal to DateTime.MinValue asks
        /// for a live query, and any other date selects the stored snapshot for that moment.
        /// </summary>
        public WebReportSnapshot GetReportData(DateTime snapshotDate, System.TimeZone timeZone, String valueParameters)
        {
            var webSnapshot = new WebReportSnapshot(new WebReportDataSource[0], new WebParameter[0]);

            _owner.m_owner.m_workerThread.Invoke(new MethodInvoker(
                () =>
                {
                    using (ReportPresentationProxy report = FindReportAndCheckSecurity())
                    {
                        if (!String.IsNullOrEmpty(valueParameters))
                        {
                            var parameters = CrossingViewParam.ParseParameters(valueParameters);
                            var tempParameterValue = new ParameterValue[parameters.Count];

                            for (int i = 0; i < tempParameterValue.Length; i++)
                            {
                                tempParameterValue[i] = new ParameterValue(
                                    parameters[i].ParamId,
                                    parameters[i].ToString(),
                                    parameters[i].Value);
                            }

                            // The live query here receives no parameter values, and the parsed
                            // values only reach the runtime parameters returned alongside the
                            // data.
                            var freeParamValues = new ParameterValue[0];

                            ReportDataSnapshot snapshot;

                            if (snapshotDate == DateTime.MinValue)
                            {
                                snapshot = report.QueryDataSnapshot(freeParamValues);
                            }
                            else
                            {
                                snapshot = report.QueryDataSnapshot(snapshotDate);
                            }

                            // A null snapshot leaves the empty result in place.
                            if (snapshot != null)
                            {
                                // Converts the snapshot's UTC timestamps into the caller's time
                                // zone before the tables are copied into web data sources.
                                snapshot.UtcDateTimeToLocalDateTime(timeZone);
                                var reportData = report.Report.GetRuntimeParametersWithStart();

                                // заполняем значениями из переданных полинейных параметров
                                if (tempParameterValue.Length != 0)
                                {
                                    UpdateRuntimeParameters(reportData, tempParameterValue);
                                }

                                webSnapshot = GetWebSnapshot(snapshot, reportData);
                            }
                        }
                    }
                }));

            return webSnapshot;
        }

        /// <summary>
        /// Follows the same flow as the string overload, with two differences. The live query
        /// receives the supplied values, each built from the parameter's Id, Name and Value. A null
        /// webParameters throws inside the delegate, because its Length is read.
        /// </summary>
        public WebReportSnapshot GetReportData(DateTime shapshotDate, 
            System.TimeZone timeZone, WebParameter[] webParameters)
        {
            var webSnapshot = new WebReportSnapshot(new WebReportDataSource[0], new WebParameter[0]);

            _owner.m_owner.m_workerThread.Invoke(new MethodInvoker(
                () =>
                {
                    using (ReportPresentationProxy report = FindReportAndCheckSecurity())
                    {
                        var tempParameterValue = new ParameterValue[webParameters.Length];

                        for (int i = 0; i < tempParameterValue.Length; i++)
                        {
                            tempParameterValue[i] = new ParameterValue(
                                webParameters[i].Id,
                                webParameters[i].Name,
                                webParameters[i].Value);
                        }

                        ReportDataSnapshot snapshot;

                        if (shapshotDate == DateTime.MinValue)
                        {
                            snapshot = report.QueryDataSnapshot(tempParameterValue);
                        }
                        else
                        {
                            snapshot = report.QueryDataSnapshot(shapshotDate);
                        }
                        if (snapshot != null)
                        {
                            snapshot.UtcDateTimeToLocalDateTime(timeZone);
                            var reportData = report.Report.GetRuntimeParametersWithStart();

                            // заполняем значениями из переданных полинейных параметров
                            if (webParameters.Length != 0)
                            {
                                // Resolves to the IWebParameter overload, which assigns values
                                // without type conversion.
                                UpdateRuntimeParameters(reportData, webParameters);
                            }

                            webSnapshot = GetWebSnapshot(snapshot, reportData);
                        }
                    }
                }));

            return webSnapshot;
        }

        /// <summary>
        /// Copies caller values onto runtime parameters with the same ParameterID. Each value is
        /// converted from its string form according to the runtime parameter's declared type.
        /// List.Find takes the first match, so with duplicate ids the earlier value wins. Parsing
        /// uses the current culture, and a malformed Int32, Single or Boolean throws
        /// FormatException out of the worker delegate. Runtime parameters of any other type keep
        /// their existing value.
        /// </summary>
        private void UpdateRuntimeParameters(
            IRuntimeParametersCollection parametersCollection,
            ParameterValue[] parametersValue)
        {
            var webParameterList = new List<ParameterValue>(parametersValue);

            foreach (IRuntimeParameter runtimeParameter in parametersCollection)
            {
                ParameterValue webParameter = webParameterList.Find((ParameterValue par) => par.Id == runtimeParameter.ParameterID);

                if (!webParameter.Equals(null) && webParameter.Value != null)
                {
                    if (runtimeParameter.Value.DataType == typeof(Int32))
                    {
                        runtimeParameter.SetValue(Int32.Parse(webParameter.Value.ToString()));
                    }
                    if (runtimeParameter.Value.DataType == typeof(Single))
                    {
                        runtimeParameter.SetValue(Single.Parse(webParameter.Value.ToString()));
                    }
                    if (runtimeParameter.Value.DataType == typeof(String))
                    {
                        runtimeParameter.SetValue(webParameter.Value.ToString());
                    }
                    if (runtimeParameter.Value.DataType == typeof(Boolean))
                    {
                        runtimeParameter.SetValue(Boolean.Parse(webParameter.Value.ToString()));
                    }
                    // TryParse leaves DateTime.MinValue on failure, so an unparsable text such as
                    // "tomorrow" is stored as MinValue instead of throwing.
                    if (runtimeParameter.Value.DataType == typeof(DateTime))
                    {
                        DateTime dateTimeValue = new DateTime();
                        DateTime.TryParse(webParameter.Value.ToString(), out dateTimeValue);
                        runtimeParameter.SetValue(dateTimeValue);
                    }
                }
            }
        }

        /// <summary>
        /// Runtime parameters with no matching Id keep their value, and a match passes its Value
        /// through as is, unlike the ParameterValue overload.
        /// </summary>
        private void UpdateRuntimeParameters(
            IRuntimeParametersCollection parametersCollection,
            IEnumerable<IWebParameter> parameters)
        {
            var webParameterList = new List<IWebParameter>(parameters);

            foreach (IRuntimeParameter runtimeParameter in parametersCollection)
            {
                IWebParameter webParameter = webParameterList.Find((IWebParameter par) => par.Id == runtimeParameter.ParameterID);

                if (webParameter != null)
                {
                    runtimeParameter.SetValue(webParameter.Value);
                }
            }
        }

        /// <summary>
        /// Checks in order that the project is loaded, that the project item exists and that it
        /// provides IReportManager, throwing ServerException on the first failure. It then asks
        /// that manager for this report's snapshot times between from and to.
        /// </summary>
        public DateTime[] GetDataSnapshotHistory(DateTime from, DateTime to)
        {
            var result = new DateTime[0];

            _owner.m_owner.m_workerThread.Invoke(new MethodInvoker(
                () =>
                {
                    var project = Project.Instance;
                    if (project == null)
                        throw new ServerException(Properties.Resources.ErrorWhenConnectToRemoteProject);

                    var service = (IServiceProvider)project.ProjectItems[ProjectItemId];
                    if (service == null)
                        throw new ServerException();

                    var manager = (IReportManager)service.GetService(typeof(IReportManager));
                    if (manager == null)
                        throw new ServerException();

                    using (ReportPresentationProxy report = FindReportAndCheckSecurity())
                    {
                        result = manager.GetDataSnapshotHistory((IReportPresentation)report, from, to);
                    }
                }));

            return result;
        }

        /// <summary>
        /// Resolves the presentation from scratch on every call. It finds the tagged object by
        /// project item, tree and node, picks the presentation by name and requires it to be a
        /// report proxy. It then calls CheckServer and demands the OpenPresentation permission on
        /// the proxy's security objects. Each failure throws its own exception type, and the caller
        /// owns the returned proxy and disposes it.
        /// </summary>
        private ReportPresentationProxy FindReportAndCheckSecurity()
        {
            var project = Project.Instance;

            if (project == null)
            {
                throw new ServerException(Properties.Resources.ErrorWhenConnectToRemoteProject);
            }

            var poject = ProjectStructure.GetTaggedObject(_projectItemId, _treeId, _nodeId);

            IPresentation presentation = poject.Presentations[_name];
            if (presentation == null)
            {
                throw new WebControlException(String.Format(Ralvatix.SCADA.WebControl.Resources.Strings.PresentationNotFound, _name, poject.FullName));
            }

            ReportPresentationProxy report = presentation as ReportPresentationProxy;
            if (report == null)
            {
                throw new WebControlException(Ralvatix.SCADA.WebControl.Resources.Strings.PresentationIsNotReport);
            }

            report.CheckServer();

            var service = (ISecurityPremissions)project.GetService(typeof(ISecurityPremissions));
            if (!service.CheckPremission(((PresentationProxy)report).SecurityObjects, "OpenPresentation", report))
            {
                throw new AccessDeniedException(String.Format(Ralvatix.SCADA.WebControl.Resources.Strings.MnemoSchemeAccessDenied, _name));
            }

            return report;
        }

        /// <summary>
        /// Builds the transport form. Every runtime parameter becomes a WebParameter through
        /// WebParameterBuilder, and every DataTable in the snapshot becomes a WebReportDataSource
        /// named after its table, in enumeration order.
        /// </summary>
        private static WebReportSnapshot GetWebSnapshot(ReportDataSnapshot snapshot, IRuntimeParametersCollection collection)
        {
            var parameters = new List<WebParameter>();
            foreach (IRuntimeParameter rParam in collection)
            {
                parameters.Add(WebParameterBuilder.CreateWebParameter(rParam));
            }
            var dataTableList = new List<WebReportDataSource>();
            foreach (DataTable dataTable in snapshot)
            {
                dataTableList.Add(new WebReportDataSource(dataTable.TableName, dataTable));
            }

            return new WebReportSnapshot(dataTableList.ToArray(), parameters.ToArray());
        }

        /// <summary>
        /// Looks up and checks the report on the worker thread and writes each runtime parameter's
        /// text to the trace listeners.
        /// </summary>
        public void SetValueParameters(String valueParameters)
        {
            _owner.m_owner.m_workerThread.Invoke(new MethodInvoker(
                () =>
                {
                    using (ReportPresentationProxy report = FindReportAndCheckSecurity())
                    {
                        foreach (IRuntimeParameter runParam in report.Report.GetRuntimeParametersWithStart())
                        {                                                            
                            Trace.WriteLine(runParam.ToString());
                        }
                    }
                }));
        }
    }
}
