/*
 * A WinForms report viewer control that displays a report presentation by loading its RDL together
 * with a data snapshot and runtime parameters. All OpenPresentation overloads end in the
 * four-argument form. It closes any previous report, hooks project-item state changes, applies
 * parameters, picks or builds a snapshot, loads the report and fills the snapshot history list.
 * The open presentation in m_reportPresentation is the state all members share, and CloseReport
 * unhooks it and clears it. Two viewer events trigger a reload: refresh rebuilds a fresh snapshot
 * from the data sources, and choosing a date loads a stored snapshot from the report manager. Load
 * errors are logged rather than thrown, and a failed open disables the control.
 */
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Designer.Viewer;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;
using Microsoft.Reporting.WinForms;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.Reports.Viewer
{
    internal class ReportPresentationViewerControl : ReportViewerControl, IPresentationControl
    {
        private const string HelpTopicName = "ReportViewer";
        /// <summary>
        /// Holds the open presentation. It is null before the first open and after CloseReport.
        /// </summary>
        private IReportPresentation m_reportPresentation;
        /// <summary>
        /// Host window whose title UpdateWindowTitle sets. It stays null until Initialize is
        /// called, and while it is null the title is left alone.
        /// </summary>
        private IWnd m_window;
        private System.ComponentModel.IContainer components;

        public ReportPresentationViewerControl()
        {
            InitializeComponent();
            // Choosing a snapshot date in the viewer loads that stored snapshot. A refresh requery
            // rebuilds the data from the live data sources.
            SelectSnapshotRepEvent += GenerateSnapshotForReport;
            RefreshReportAndSnapshotListEvent += ReportRefresh;
            SetHelpPage(HelpTopicName);
        }

        public void Initialize(IWnd window)
        {
            m_window = window;
        }

        public IPresentation OpenedPresentation => m_reportPresentation;

        public void Print()
        {
            PrintReport();
        }

        public bool IsValidPresentation(IPresentation checkingPresentation)
        {
            return checkingPresentation is IReportPresentation;
        }

        public void OpenPresentation(IPresentation openingPresentation)
        {
            IReportPresentation reportPresentation = openingPresentation as IReportPresentation;
            if (reportPresentation == null)
                throw new ReportingException(
                    String.Format(Resources.Strings.CannotOpenInvalidType,
                    openingPresentation.GetType()));
            // Exports the report's RDL with argument true and opens it with no extra parameters.
            OpenPresentation(openingPresentation, reportPresentation.Report.ExportRdl(true), null);
        }

        public void OpenPresentation(IPresentation openingPresentation, object parameters)
        {
            Constraints.CheckNotNull(openingPresentation, "openingPresentation");
            IReportPresentation reportPresentation = openingPresentation as IReportPresentation;
            if (reportPresentation == null)
                throw new ReportingException(
                    StringUtilities.Format(Resources.Strings.CannotOpenInvalidType,
                    openingPresentation.GetType()));
            OpenPresentation(openingPresentation, reportPresentation.Report.ExportRdl(true), parameters);
        }

        public void OpenPresentation(IPresentation openingPresentation, string rdlPresentation)
        {
            OpenPresentation(openingPresentation, rdlPresentation, null);
        }

        public void OpenPresentation(IPresentation openingPresentation, string rdlPresentation, object parameters)
        {
            // Closing first unhooks the previous project item's state event and clears its report
            // data, so switching reports leaves no handler on the old item.
            CloseReport();
            // The old report is already closed at this point, so a presentation of the wrong type
            // leaves the control with nothing open.
            m_reportPresentation = openingPresentation as IReportPresentation;
            if (m_reportPresentation == null)
                throw new ReportingException(
                    StringUtilities.Format(Resources.Strings.CannotOpenInvalidType,
                    openingPresentation.GetType()));
            UpdateWindowTitle();

            m_reportPresentation.ProjectItem.ProjectItemStateChanged += OnDesignModePhaseChanged;

            // When the item is not in design mode, InitData runs now rather than waiting for a
            // later state change.
            if (!m_reportPresentation.ProjectItem.IsDesignMode)
                ChangeDesigModePhase(ProjectItemState.Runtime);
            try
            {
                IDataSourcesAndParametersRuntimeProvider reportProvider = m_reportPresentation.Report;

                // A missing parameter collection is replaced by an empty one, so the later lookups
                // and SetParameters always have a collection to work on.
                IRuntimeParametersCollection collectionParameters =
                    reportProvider.GetRuntimeParameters() ??
                    new RuntimeParametersCollection(new System.Collections.Generic.List<IRuntimeParameter>());
                SetParameters(collectionParameters, true);

                ReportDataSnapshot snapshot = null;
                // Custom parameters - it can be data for snapshot
                System.Collections.Generic.IEnumerable<ParameterValue> customParameters =
                    parameters as System.Collections.Generic.IEnumerable<ParameterValue>;
                // parameters may be a sequence of ParameterValue or a dictionary. In a dictionary,
                // the "ReportParameter" entry carries the values and the "ReportDataSnapshot"
                // entry carries a ready-made snapshot.
                if (customParameters == null)
                {
                    System.Collections.IDictionary data = parameters as IDictionary;
                    if (data != null)
                    { // parameters is dictionary
                        customParameters = data["ReportParameter"] as System.Collections.Generic.IEnumerable<ParameterValue>;
                        snapshot = data["ReportDataSnapshot"] as ReportDataSnapshot;
                    }
                }
                if (parameters is ValueParametersCollection)
                {
                    PresentationValueParametersHelper.SetValueParameters(m_reportPresentation, m_reportPresentation.Report
                        , parameters as ValueParametersCollection);
                }
                // Custom values overwrite matching runtime parameters, and QueryTable then runs on
                // each data source after the new values are set.
                if (customParameters != null)
                {
                    SetParameters(SetCustomRuntimeParameters(customParameters, collectionParameters), false);
                    reportProvider.GetDataSources().ToList().ForEach(item => item.QueryTable());
                }
                //Report snapshot
                if (snapshot == null)
                {
                    // If the caller supplied no snapshot, one is built by querying every data
                    // source with the current parameter values.
                    snapshot = GetSnapshot(reportProvider);
                }
                LoadReport(rdlPresentation, snapshot);
                RefreshSnapshots();
                LoadDocmapRootName(((INamed)m_reportPresentation).Name);
                Enabled = true;
                // Page settings are applied only after the report has loaded successfully.
                SetDefaultPageSettings();
            }
            catch (Exception ex)
            {
                // Any failure while loading disables the control and logs the error wrapped in a
                // load-error message. Focus still runs afterwards.
                Enabled = false;
                Log.TraceError(ReportingLog.Trace, new Exception(Resources.Strings.ErrorWhenLoadReport, ex), this);
            }

            Focus();
        }

        private void SetDefaultPageSettings()
        {
            if (m_reportPresentation == null)
            {
                return;
            }
            Ralvatix.Reporting.Core.Model.Report report = m_reportPresentation.Report;
            if (report == null || String.IsNullOrEmpty(report.PrinterOptionsName))
            {
                return;
            }
            // PrinterOptionsName is split on semicolons, and only a single entry is used. For
            // example, "A" gives one entry and its page settings are fetched, while "A;B" gives
            // two entries and nothing is applied.
            string[] printers = report.PrinterOptionsName.Split(';');
            IServiceProvider provider = m_reportPresentation as IServiceProvider;
            if (printers.Length != 1 || provider == null)
            {
                return;
            }
            // The report manager is taken from the presentation itself, which must also be an
            // IServiceProvider.
            IReportManager manager = (IReportManager)provider.GetService(typeof(IReportManager));
            if (manager == null)
            {
                return;
            }
            PageSettings ps = manager.GetPageSettings(m_reportPresentation, printers[0]);
            if (ps != null)
            {
                SetPageSettings(m_reportViewer, ps);
            }
        }

        private void OnDesignModePhaseChanged(object sender, ProjectItemStateChangedEventArgs e)
        {
            ChangeDesigModePhase(e.State);
        }

        /// <summary>
        /// Looks up each custom value's runtime parameter by name and sets it. Unknown names are
        /// traced as errors and skipped, and the same collection is returned after the changes.
        /// </summary>
        private static IRuntimeParametersCollection SetCustomRuntimeParameters(
            System.Collections.Generic.IEnumerable<ParameterValue> customParameters, IRuntimeParametersCollection parameters)
        {
            foreach (ParameterValue par in customParameters)
            {
                IRuntimeParameter runpar = (IRuntimeParameter)parameters[par.Name];
                if (runpar != null)
                {
                    runpar.SetValue(par.Value);
                }
                else
                {
                    ReportingLog.Trace.TraceData(TraceEventType.Error, 0, String.Format(Resources.Strings.RuntimeParameterNotFound,
                                                                                                 par.Name));
                }
            }
            return parameters;
        }

        private static ReportDataSnapshot GetSnapshot(IDataSourcesAndParametersRuntimeProvider provider)
        {
            // Pairs the result of QueryTable for each data source with the current runtime
            // parameter values as an array.
            return new ReportDataSnapshot(provider.GetDataSources().Select(item => item.QueryTable()),
                                          ParametersHelper.GetParameterValues(provider.GetRuntimeParameters()).ToArray());
        }

        private void CloseReport()
        {
            // With no presentation or no project item, only the field is reset.
            IProjectItem projItem = m_reportPresentation == null ? null : m_reportPresentation.ProjectItem;
            if (projItem != null)
            {
                projItem.ProjectItemStateChanged -= OnDesignModePhaseChanged;
                // Must run before the field is nulled, because ChangeDesigModePhase reads
                // m_reportPresentation to reach the report and call ClearData.
                ChangeDesigModePhase(ProjectItemState.Clearing);
            }
            m_reportPresentation = null;
        }

        private void UpdateWindowTitle()
        {
            if (m_window == null)
                return;
            if (m_reportPresentation == null)
            {
                m_window.Control.Text = Resources.Strings.Report;
                return;
            }
            // The title is the name of the presentation's owner's owner, a backslash, and the
            // presentation name. For example, owner "Sales" and report "Q1" give "Sales\Q1".
            m_window.Control.Text = ((ObjectTreeNode)m_reportPresentation.Owner.Owner).Name + @"\" + ((INamed)m_reportPresentation).Name;
        }

        protected override object GetPresentation()
        {
            return OpenedPresentation;
        }

        private void ReportRefresh(Object src, EventArgs ea)
        {
            if (m_reportPresentation != null && m_reportPresentation.Report != null)
            {
                try
                {
                    // Reloads the RDL currently displayed (ReportContent) with a freshly queried
                    // snapshot, rather than exporting the report again.
                    LoadReport(ReportContent, GetSnapshot(m_reportPresentation.Report));
                    LoadDocmapRootName(((INamed)m_reportPresentation).Name);
                }
                catch (Exception ex)
                {
                    Log.TraceError(ReportingLog.Trace, new Exception(Resources.Strings.ErrorWhenLoadReport, ex), this);
                }
            }
            else
                RefreshReport();
            // The snapshot list is refreshed in both branches, including after a failed reload.
            RefreshSnapshots();
        }

        private void GenerateSnapshotForReport(Object src, SnapshotDateTimeEventArgs ea)
        {
            try
            {
                // Here the manager is found through the project item's services, unlike
                // SetDefaultPageSettings, which asks the presentation itself.
                IReportManager manager = (IReportManager)((IProjectItemBoundObject)m_reportPresentation).ProjectItem.
                    GetService(typeof(IReportManager));
                if (manager != null)
                {
                    DateTime time = ea.snapshotDateTime;
                    ReportDataSnapshot snapshot = manager.GetDataSnapshot(m_reportPresentation, time);
                    if (snapshot != null)
                    {
                        // ExportRdl is called without arguments here, unlike the open path, which
                        // passes true.
                        LoadReport(m_reportPresentation.Report.ExportRdl(), snapshot);
                        LoadDocmapRootName(((INamed)m_reportPresentation).Name);
                    }
                    else
                    {
                        // When no snapshot exists for the chosen date, a dialog names the report's
                        // full name and the date formatted for the UI culture.
                        using (MessageDialog md = new MessageDialog(StringUtilities.Format(StringUtilities.Format(Resources.Strings.ReportSnapshotNotFound,
                            NameUtilities.GetFullName(m_reportPresentation),
                            ea.snapshotDateTime.ToString(System.Globalization.CultureInfo.CurrentUICulture)))))
                        {
                            md.ShowDialog(this);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.TraceError(ReportingLog.Trace, new Exception(Resources.Strings.ErrorWhenLoadReport, ex), this);
            }
        }

        private void RefreshSnapshots()
        {
            try
            {
                if (m_reportPresentation != null)
                {
                    IReportManager manager = (IReportManager)((IProjectItemBoundObject)m_reportPresentation).ProjectItem.
                        GetService(typeof(IReportManager));
                    // The history query covers everything from DateTime.MinValue up to the current
                    // UTC time.
                    DateTime fromDate = DateTime.MinValue;
                    DateTime toDate = DateTime.UtcNow;
                    if (manager != null)
                    {
                        DateTime[] values = manager.GetDataSnapshotHistory(m_reportPresentation, fromDate, toDate);
                        RefreshSnapshotList(values);
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the load paths, the error is logged as is, without the load-error
                // wrapper.
                Log.TraceError(ReportingLog.Trace, ex, this);
            }
        }

        private void ChangeDesigModePhase(ProjectItemState state)
        {
            // Runtime initialises the report data and Clearing clears it, while other states
            // change nothing. Nothing happens when no presentation is open or it has no owner.
            if (m_reportPresentation != null && m_reportPresentation.Owner != null)
            {
                if (state == ProjectItemState.Runtime)
                    m_reportPresentation.Report.InitData();
                else if (state == ProjectItemState.Clearing)
                    m_reportPresentation.Report.ClearData();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // CloseReport runs whether or not disposing is true, so the project item's state
            // handler is removed and the report data cleared in both cases.
            CloseReport();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(ReportPresentationViewerControl));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "ReportPresentationViewerControl";
            this.ResumeLayout(false);
        }
    }
}
