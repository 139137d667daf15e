/*
 * Hosts a report viewer in local mode that renders report-definition text against a data snapshot,
 * with a collapsible snapshot list on the left and a collapsible parameter editor above the
 * report. A derived class calls LoadReport with the definition text and a snapshot. ShowReport
 * then resets the viewer, registers each table of the snapshot as a data source, turns the
 * snapshot's parameter values into viewer parameters and starts rendering. Toolbar and
 * context-menu commands are routed to handlers here, while refresh and snapshot-selection requests
 * are passed outward through the two public events. Export, page setup and page settings reach
 * non-public viewer members through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using System.Reflection;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Ralvatix.Reporting.Designer.Viewer
{
    using Ralvatix.Reporting.Core;
    using Ralvatix.Reporting.Core.Localization;
    using Ralvatix.Reporting.Core.Model;

    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Parameters;
    using Ralvatix.Tools.Utilities;

    using Resources = Ralvatix.Reporting.Designer.Resources.Strings;
    using ReportDataSource = Microsoft.Reporting.WinForms.ReportDataSource;
    using ReportParameter = Microsoft.Reporting.WinForms.ReportParameter;

    public partial class ReportViewerControl : UserControl
    {
        /// <summary>
        /// Tracks whether the left snapshot panel is shown; ShowHideSnapshots toggles on this state
        /// rather than on the toolbar's argument.
        /// </summary>
        private enum PanelVisibility
        { Visible, Hidden}

        /// <summary>
        /// Raised when the parameter panel asks for a snapshot, passing its date-time arguments
        /// through unchanged.
        /// </summary>
        public event EventHandler<SnapshotDateTimeEventArgs> SelectSnapshotRepEvent;
        /// <summary>
        /// Raised with null arguments for both the toolbar's refresh command and the viewer's own
        /// ReportRefresh.
        /// </summary>
        public event EventHandler<SnapshotDateTimeEventArgs> RefreshReportAndSnapshotListEvent;

        /// <summary>
        /// Parameterless delegate used to queue the viewer's PrintDialog through BeginInvoke.
        /// </summary>
        public delegate void InvokeDelegate();

        /// <summary>
        /// Left panel width at load, and also the minimum width used whenever the panel is
        /// restored.
        /// </summary>
        private const int InitialLeftPanelWidth = 185;
        /// <summary>
        /// Parameter panel height used on the first expand, before any collapse has saved a real
        /// height.
        /// </summary>
        private const int InitialParamsPanelHeigth = 100;
        private PanelVisibility _leftPanelVisibility;
        /// <summary>
        /// Splitter distance saved by HideLeftPanel so that ShowLeftPanel can restore it.
        /// </summary>
        private int _restorePanelWidth;

        /// <summary>
        /// Text for the document map's root node; when empty, Resources.ReportDocMap is used.
        /// </summary>
        private string m_docmapRootName;
        private string m_helpPageName;
        /// <summary>
        /// Report definition text from the last LoadReport; ShowReport and RefreshReport read it.
        /// </summary>
        private string m_reportContent;
        /// <summary>
        /// Enumerated both as DataTables (data sources) and as ParameterValues (report parameters).
        /// </summary>
        private ReportDataSnapshot m_reportData;
        /// <summary>
        /// Height saved when the parameter panel collapses and applied again when it expands.
        /// </summary>
        private int m_restoreParamsPanelHeight;

        public ReportViewerControl()
        {
            // Must run first so that every control referenced below exists.
            this.InitializeComponent();
            this.m_restoreParamsPanelHeight = ReportViewerControl.InitialParamsPanelHeigth;
            // The left panel starts hidden, so its width is captured from the splitter distance
            // set by InitializeComponent.
            this.HideLeftPanel();

            this.m_reportViewer.ReportError += new ReportErrorEventHandler(this.ReportViewer_ReportError);
            this.m_reportViewer.RenderingComplete += new RenderingCompleteEventHandler(this.ReportViewer_RenderingComplete);
            this.m_reportViewer.ReportRefresh += new CancelEventHandler(this.RefreshReportAndSnapshotList);
            this.reportViewerParamsControl.GenerateSnapshotRepEvent += new EventHandler<SnapshotDateTimeEventArgs>(this.GenerateSnapshotForReport);

            // The designer leaves ReportView null; the toolbar gets the viewer here so it can act
            // on it directly.
            this.reportToolBar.ReportView = this.m_reportViewer;
            this.reportToolBar.ShowHideSnapshotsEvent += new EventHandler<BoolValueEventArg>(this.ShowHideSnapshots);
            this.reportToolBar.ShowHideReportParamsEvent += new EventHandler<BoolValueEventArg>(this.ShowHideParams);
            this.reportToolBar.ShowHideDocMapEvent += new EventHandler<BoolValueEventArg>(this.ShowHideDocMap);
            this.reportToolBar.StopRenderingEvent += new EventHandler(this.StopRendering);
            this.reportToolBar.RefreshEvent += new EventHandler(this.RefreshReportAndSnapshotList);
            this.reportToolBar.PrintEvent += new EventHandler(this.PrintReport);
            this.reportToolBar.LayoutEvent += new EventHandler<BoolValueEventArg>(this.LayoutReport);
            this.reportToolBar.PageSetupEvent += new EventHandler(this.PageSetupReport);
            this.reportToolBar.ExportReportEvent += new EventHandler<ReportExportEventArgs>(this.ExportReport);
            this.reportToolBar.ChangeZoomingEvent += new EventHandler<ZoomChangeEventArgs>(this.ChangeZooming);
            this.reportToolBar.HelpEvent += new EventHandler(this.ShowHelp);

            this.PrintPreviewState = false;
        }

        /// <summary>
        /// Mirrors whether the viewer is in print layout; the context menu reads it to set its
        /// check mark.
        /// </summary>
        protected bool PrintPreviewState { get; set; }

        protected IRuntimeParametersCollection Parameters
        {
            get
            {
                // Commits pending edits first, so the collection returned reflects what the user
                // has typed.
                this.m_reportParamsControl.Commit();
                return this.m_reportParamsControl.Parameters;
            }
        }

        protected string ReportContent
        {
            get { return this.m_reportContent; }
        }

        public void PrintReport()
        {
            try
            {
                // Queues the print dialog on the UI message loop, so the try covers only the
                // queuing call.
                this.BeginInvoke(new InvokeDelegate(this.m_reportViewer.PrintDialog));
            }

            catch (Exception excp)
            {
                // Shows the failure as a modal dialog wrapping the exception in a
                // ReportingException with a localized message.
                using (SimpleMessageDialog dlg = new SimpleMessageDialog(
                    new ReportingException(Resources.ReportViewerPrintingError, excp)))
                {
                    dlg.ShowDialog();
                }
            }
        }

        protected void LoadReport(string rdl, ReportDataSnapshot snapshot)
        {
            this.m_reportContent = rdl;
            this.m_reportData = snapshot;
            // Asks the snapshot to convert its UTC date-times to the current time zone before
            // rendering.
            this.m_reportData.UtcDateTimeToLocalDateTime(TimeZone.CurrentTimeZone);
            this.ShowReport();
        }

        protected void SetParameters(IRuntimeParametersCollection parameters, bool reload)
        {
            this.m_reportParamsControl.SetParameters(parameters, reload);
        }

        /// <summary>
        /// Формирует ReportDataSource из m_reportData и выводит его на экран.
        /// </summary>
        private void ShowReport()
        {
            try
            {
                // Reset drops the previous definition and state, and clearing the data sources
                // keeps tables from an earlier snapshot from lingering.
                this.m_reportViewer.Reset();
                this.m_reportViewer.LocalReport.DataSources.Clear();
                // Each newly loaded report starts with its document map expanded.
                this.m_reportViewer.DocumentMapCollapsed = false;

                if (this.m_reportViewer.LocalReport != null)
                {
                    this.m_reportViewer.LocalReport.EnableHyperlinks = true;
                }

                // Needs m_reportContent from an earlier LoadReport; a null string makes the
                // StringReader constructor throw.
                using (StringReader reader = new StringReader(this.m_reportContent))
                    if (this.m_reportViewer.LocalReport != null)
                    {
                        this.m_reportViewer.LocalReport.LoadReportDefinition(reader);
                    }

                // Each table is registered under its TableName, so the dataset names in the
                // definition must match the table names.
                foreach (DataTable table in this.m_reportData)
                {
                    if (this.m_reportViewer.LocalReport != null)
                    {
                        this.m_reportViewer.LocalReport.DataSources.Add(
                            new ReportDataSource(table.TableName, table));
                    }
                }

                if (this.m_reportViewer.LocalReport != null)
                {
                    IEnumerable<ReportParameter> localReportParams = this.GetLocalReportParams();
                    // Parameters are set before the local refresh, so the first render uses the
                    // snapshot's values.
                    this.m_reportViewer.LocalReport.SetParameters(localReportParams);
                    this.m_reportViewer.LocalReport.Refresh();
                }

                // Rendering finishes later in RenderingComplete or ReportError, which enable or
                // disable the toolbar.
                this.m_reportViewer.RefreshReport();
            }
            finally
            {
                try
                {
                    // Runs even if loading failed; a LocalProcessingException while assigning the
                    // localized messages disables the toolbar.
                    this.m_reportViewer.Messages = LocalizationHelper.Instance;
                }
                catch (LocalProcessingException)
                {
                    this.reportToolBar.Enabled = false;
                }
            }
        }

        private IEnumerable<ReportParameter> GetLocalReportParams()
        {
            List<ReportParameter> locParams = new List<ReportParameter>();
            // The snapshot is cast to its ParameterValue view; entries whose value is null are
            // skipped.
            foreach (ParameterValue paramPair in (IEnumerable<ParameterValue>)this.m_reportData)
            {
                if (paramPair.Value != null)
                {
                    Type paramType = (paramPair.Value != null) ? paramPair.Value.GetType() : typeof(object);
                    // Formats the value as strings under the current UI culture; more than one
                    // string means a multi-value parameter.
                    string[] arrayValues = ViewParameterUtilities.ConvertToArrayString(paramPair.Value, paramType, CultureInfo.CurrentUICulture);
                    // Runs of whitespace become one underscore, e.g. "Start  Date" becomes
                    // "Start_Date".
                    string name = Regex.Replace(paramPair.Name, @"\s+", "_");
                    ReportParameter rp = (arrayValues.Length == 1) ? new ReportParameter(name, arrayValues[0]) : new ReportParameter(name, arrayValues);
                    if (!locParams.Contains(rp))
                    {
                        locParams.Add(rp);
                    }
                }
            }

            return locParams;
        }

        /// <summary>
        /// Passes the snapshot times to the list in the left panel.
        /// </summary>
        public void RefreshSnapshotList(DateTime[] time)
        {
            this.reportViewerParamsControl.LoadSnapShotsList(time);
        }

        /// <summary>
        /// Re-renders from the stored definition and snapshot, so LoadReport must have run first.
        /// </summary>
        public void RefreshReport()
        {
            ShowReport();
        }

        /// <summary>
        /// A null or empty name is ignored and the previous page is kept.
        /// </summary>
        public void SetHelpPage(string helpPageName)
        {
            if (!string.IsNullOrEmpty(helpPageName))
                m_helpPageName = helpPageName;
        }

        #region Main Menu Handlers
        private void ReportViewerControl_Load(object sender, EventArgs e)
        {
            // Left panel width is set to 185 on load; the parameter panel starts collapsed until
            // the toolbar opens it.
            this.reportViewerSplitContainer.SplitterDistance = InitialLeftPanelWidth;
            this.reportViewerParamsSplitContainer.Panel1Collapsed = true;
        }

        private void ShowHideSnapshots(object sender, BoolValueEventArg e)
        {
            switch (this._leftPanelVisibility)
            {
                case PanelVisibility.Visible:
                    this.HideLeftPanel();
                    break;
                case PanelVisibility.Hidden:
                    // The width is set before expanding, and ShowLeftPanel sets it again once the
                    // panel is visible.
                    this.reportViewerSplitContainer.SplitterDistance = Math.Max(this._restorePanelWidth, ReportViewerControl.InitialLeftPanelWidth);
                    this.ShowLeftPanel();
                    break;
            }
        }

        private void ShowHideParams(object sender, BoolValueEventArg e)
        {
            // A true value collapses the panel; expanding applies the saved height, while
            // collapsing first stores the current one.
            this.reportViewerParamsSplitContainer.Panel1Collapsed = e.booleanValue;

            if (!this.reportViewerParamsSplitContainer.Panel1Collapsed)
            {
                this.reportViewerParamsSplitContainer.SplitterDistance = this.m_restoreParamsPanelHeight;
            }
            else
            {
                this.m_restoreParamsPanelHeight = this.reportViewerParamsSplitContainer.SplitterDistance;
            }
        }

        /// <summary>
        /// A null or empty name is ignored, keeping the earlier name or the resource default.
        /// </summary>
        public void LoadDocmapRootName(string name)
        {
            if (!string.IsNullOrEmpty(name))
                m_docmapRootName = name;
        }

        private void ShowHideDocMap(object sender, BoolValueEventArg e)
        {
            if (this.m_reportViewer != null)
            {
                // A true value collapses the map; the root text is applied again because the
                // viewer may rebuild the tree.
                this.m_reportViewer.DocumentMapCollapsed = e.booleanValue;
                this.SetDocMapRootName();
            }
        }

        /// <summary>
        /// Walks the viewer's child controls along the path SplitContainer, Panel2, SplitContainer,
        /// Panel1, TreeView and renames the first node. If the viewer's controls are laid out
        /// differently nothing is found and nothing changes; an empty tree is skipped.
        /// </summary>
        private void SetDocMapRootName()
        {
            foreach (Control cont in this.m_reportViewer.Controls)
            {
                if (cont is SplitContainer)
                {
                    foreach (Control child in (cont as SplitContainer).Panel2.Controls)
                    {
                        if (child is SplitContainer)
                        {
                            foreach (Control innerChild in (child as SplitContainer).Panel1.Controls)
                            {
                                if (innerChild is TreeView)
                                {
                                    string text = !string.IsNullOrEmpty(m_docmapRootName) ? m_docmapRootName : Resources.ReportDocMap;
                                    TreeView treeView = innerChild as TreeView;
                                    if (treeView.Nodes.Count != 0)
                                        treeView.Nodes[0].Text = text;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ChangeZooming(object sender, ZoomChangeEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // The mode is set first; the percent is skipped for FullPage, so the whole-page
            // entry's 0 never becomes a zoom percent.
            this.m_reportViewer.ZoomMode = e.ZoomMode;
            if (this.m_reportViewer.ZoomMode != ZoomMode.FullPage)
            {
                this.m_reportViewer.ZoomPercent = e.ZoomPercent;
            }
        }

        private void ExportReport(object sender, ReportExportEventArgs repExpArg)
        {
            // Gets the type that TypeUtilities.GetTypeWithMember returns for the viewer type and
            // "OnExport", which is used to call that non-public method.
            Type ownerType = TypeUtilities.GetTypeWithMember(this.m_reportViewer.GetType(), "OnExport");

            string oldDisplayName = this.m_reportViewer.LocalReport.DisplayName;

            // The display name is swapped for the export, e.g. a full name "A.B.C" becomes
            // "A_B_C", and restored afterwards.
            string arrayName = NameUtilities.GetFullName(GetPresentation());
            arrayName = arrayName.Replace('.', '_');
            this.m_reportViewer.LocalReport.DisplayName = arrayName;

            ownerType.InvokeMember("OnExport", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, this.m_reportViewer, new object[] { this.m_reportViewer, repExpArg }, CultureInfo.InvariantCulture);
            this.m_reportViewer.LocalReport.DisplayName = oldDisplayName;
        }

        private void LayoutReport(object sender, BoolValueEventArg e)
        {
            if (this.m_reportViewer == null) return;
            this.PrintPreviewState = e.booleanValue;
            // True switches the viewer to print layout and false switches it back to normal.
            this.m_reportViewer.SetDisplayMode(e.booleanValue ? DisplayMode.PrintLayout : DisplayMode.Normal);
        }

        /// <summary>
        /// Virtual so that derived viewers can replace the page setup step.
        /// </summary>
        protected virtual void PageSetupReport(object sender, EventArgs e)
        {
            ReportViewerControl.CallReportViewerOnPageSetup(this.m_reportViewer);
        }

        protected static void SetPageSettings(ReportViewer reportViewer, System.Drawing.Printing.PageSettings pageSettings)
        {
            // Writes the viewer's non-public m_pageSettings field; InvokeMember throws
            // MissingFieldException if the field is absent.
            reportViewer.GetType().InvokeMember("m_pageSettings", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, reportViewer, new object[] { pageSettings }, CultureInfo.InvariantCulture);
        }

        protected static void CallReportViewerOnPageSetup(ReportViewer reportViewer)
        {
            // Calls the viewer's non-public OnPageSetup handler; InvokeMember throws
            // MissingMethodException if the method is absent.
            reportViewer.GetType().InvokeMember("OnPageSetup", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, reportViewer, new object[] { reportViewer, EventArgs.Empty }, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Shared by the toolbar's print event and the context-menu print item.
        /// </summary>
        private void PrintReport(object sender, EventArgs e)
        {
            this.PrintReport();
        }
        #endregion

        #region ReportViewer Event Handlers
        private void RefreshReportAndSnapshotList(object sender, EventArgs e)
        {
            if (this.RefreshReportAndSnapshotListEvent != null)
            {
                this.RefreshReportAndSnapshotListEvent(this, null);
            }
        }

        private void GenerateSnapshotForReport(object sender, SnapshotDateTimeEventArgs e)
        {
            if (this.SelectSnapshotRepEvent != null)
            {
                this.SelectSnapshotRepEvent(this, e);
            }
        }

        private void ReportViewer_RenderingComplete(object sender, RenderingCompleteEventArgs e)
        {
            // Rendering finished, so the toolbar is enabled again and shows the current page.
            this.reportToolBar.Enabled = true;
            this.reportToolBar.LoadCurrentPage();
            // The root is renamed only when the viewer's map is expanded and the toolbar's map
            // state is also set.
            if ((!this.m_reportViewer.DocumentMapCollapsed) && (this.reportToolBar.DocumentMapState()))
                SetDocMapRootName();

        }

        private void ReportViewer_ReportError(object sender, ReportErrorEventArgs e)
        {
            // The toolbar stays disabled until a later render completes or rendering is stopped.
            this.reportToolBar.Enabled = false;

            using (SimpleMessageDialog dlg = new SimpleMessageDialog(
                new ReportingException(Resources.ReportViewerRenderingError, e.Exception)))
            {
                dlg.ShowDialog();
                // The exception is logged as a warning after the dialog closes.
                ReportingLog.Trace.TraceData(TraceEventType.Warning, 0, e.Exception);
            }

            // Marking the error handled stops the viewer from showing its own message for it.
            e.Handled = true;
        }

        private void StopRendering(object sender, EventArgs e)
        {
            try
            {
                // The toolbar is enabled again after the cancel; failures are logged and not shown
                // to the user.
                this.m_reportViewer.CancelRendering(0);
                this.reportToolBar.Enabled = true;
            }
            catch (Exception excp)
            {
                Log.TraceError(ReportingLog.Trace, excp, this);
            }
        }

        private void ShowHelp(object sender, EventArgs e)
        {
            // Opens the help topic named by SetHelpPage for this control.
            if (m_helpPageName != String.Empty)
                HelpUtilities.ShowTopic(this, m_helpPageName);
        }
        #endregion

        #region Helper Methodes
        private void HideLeftPanel()
        {
            // Width is saved before collapsing, while the splitter distance still describes the
            // visible panel.
            this._restorePanelWidth = this.reportViewerSplitContainer.SplitterDistance;
            this.reportViewerSplitContainer.Panel1Collapsed = true;
            this._leftPanelVisibility = PanelVisibility.Hidden;
        }

        /// <summary>
        /// The base returns null; derived classes supply the object whose full name becomes the
        /// export display name.
        /// </summary>
        protected virtual object GetPresentation()
        {
            return null;
        }

        private void ShowLeftPanel()
        {
            this.reportViewerSplitContainer.Panel1Collapsed = false;
            // The restored width is at least 185, e.g. a saved width of 120 gives 185 and a saved
            // 240 stays 240.
            this.reportViewerSplitContainer.SplitterDistance = Math.Max(this._restorePanelWidth, ReportViewerControl.InitialLeftPanelWidth);
            this._leftPanelVisibility = PanelVisibility.Visible;
        }
        #endregion

        #region ContextMenu
        private void ExportExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The literal must match a rendering extension name exactly or the export does
            // nothing.
            this.ExportReport("Excel");
        }

        private void ExportPdfToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.ExportReport("PDF");
        }

        private void ExportReport(string renderingExtentionName)
        {
            Constraints.CheckNotNullOrEmpty(renderingExtentionName, "renderingExtentionName");

            // Searches the viewer's rendering extensions by name; the last match wins, and with no
            // match nothing happens.
            RenderingExtension[] extensions = this.m_reportViewer.LocalReport.ListRenderingExtensions();

            if (extensions.Length != 0)
            {
                ReportExportEventArgs repExpArg = null;
                foreach (RenderingExtension extension in extensions)
                {
                    if (extension.Name == renderingExtentionName)
                    { repExpArg = new ReportExportEventArgs(extension); }
                }
                if (repExpArg != null)
                {
                    this.ExportReport(this, repExpArg);
                }
            }
        }

        private void m_RWContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (this.m_reportViewer.LocalReport != null)
            {
                // The check mark is synced with the state each time the menu opens.
                this.PrintPreviewToolStripMenuItem.Checked = this.PrintPreviewState;

                // The zoom submenu is rebuilt from scratch on every opening, so old items and
                // their handlers are dropped.
                this.ZoomingStripMenuItem.DropDownItems.Clear();

                Dictionary<string, ZoomChangeEventArgs> zoomDictionary = new Dictionary<string, ZoomChangeEventArgs>();
                zoomDictionary.Add("25%", new ZoomChangeEventArgs(ZoomMode.Percent, 25));
                zoomDictionary.Add("50%", new ZoomChangeEventArgs(ZoomMode.Percent, 50));
                zoomDictionary.Add("75%", new ZoomChangeEventArgs(ZoomMode.Percent, 75));
                zoomDictionary.Add("100%", new ZoomChangeEventArgs(ZoomMode.Percent, 100));
                zoomDictionary.Add("150%", new ZoomChangeEventArgs(ZoomMode.Percent, 150));
                zoomDictionary.Add("200%", new ZoomChangeEventArgs(ZoomMode.Percent, 200));
                zoomDictionary.Add("500%", new ZoomChangeEventArgs(ZoomMode.Percent, 500));
                // Whole page passes 0, which ChangeZooming never applies; page width carries 100.
                zoomDictionary.Add(Resources.ReportViewerWholePage, new ZoomChangeEventArgs(ZoomMode.FullPage, 0));
                zoomDictionary.Add(Resources.ReportViewerPageWidth, new ZoomChangeEventArgs(ZoomMode.PageWidth, 100));

                foreach (KeyValuePair<string, ZoomChangeEventArgs> kvp in zoomDictionary)
                {
                    ToolStripMenuItem tsmi = new ToolStripMenuItem(kvp.Key);
                    tsmi.Tag= kvp.Value;
                    tsmi.Click+=new EventHandler(zoomItem_Click);
                    this.ZoomingStripMenuItem.DropDownItems.Add(tsmi);
                }
            }
        }

        private void zoomItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi=sender as ToolStripMenuItem;
            if(tsmi!=null)
            {
            // The toolbar's zoom display is set from the item's label before the zoom stored in
            // Tag is applied.
            this.reportToolBar.SetZooming(tsmi.Text);
            this.ChangeZooming(this, (ZoomChangeEventArgs )tsmi.Tag);
            }
        }

        private void PrintPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked by the time Click fires, so it holds the
            // new state.
            this.PrintPreviewState = this.PrintPreviewToolStripMenuItem.Checked;
            // Keeps the toolbar's layout toggle matching the state chosen from the menu.
            this.reportToolBar.LayoutState = PrintPreviewState;
            if (PrintPreviewState)
            {
                this.m_reportViewer.SetDisplayMode(DisplayMode.PrintLayout);
            }
            else
                this.m_reportViewer.SetDisplayMode(DisplayMode.Normal);
        }

        #endregion //ContextMenu

        protected override void Dispose(bool disposing)
        {
            if (sandBarManager1 != null)
            {
                // Any toolbar the manager reports as floating is redocked into the top container,
                // provided that container still exists, before the components are disposed.
                foreach (TD.SandBar.ToolBar toolBar in this.sandBarManager1.GetToolBars())
                {
                    if (!(toolBar.Situation != TD.SandBar.ToolBarSituation.Floating ||
                        (topSandBarDock == null)))
                    toolBar.Redock(topSandBarDock);
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
