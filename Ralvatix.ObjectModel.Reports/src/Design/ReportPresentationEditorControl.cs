/*
 * Hosts one report presentation in a tabbed editor: a design surface for the report, a read-only
 * indented XML view of the generated RDL, and a preview viewer. OpenPresentation swaps in a
 * presentation, rebuilds the design host from the shared HostSurfaceManager, subscribes to the
 * presentation's change events and seeds the selection with the root component. Data source and
 * parameter change events set flags that Save checks through DeleteNovalidSnapshots, before the
 * designer's RDL is imported into the report and the template's dirty state is reset. Selection
 * events from the surface are re-raised as SelectedItemChanging and SelectedItemChanged, and
 * commands with a standard command id go to the active design surface's menu command service.
 * Initialize(IWnd) is a separate call that registers the control as a command sink and supplies
 * the window whose title it sets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Reports.Resources;
using Ralvatix.ObjectModel.Reports.Viewer;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Reporting.Designer.Designer;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Reports.Design
{
    internal partial class ReportPresentationEditorControl : UserControl, IEditor, ICommandSink, IShellComponent
    {
        public static readonly Guid 
            EditGroupId = new Guid("474D6710-BBDC-4987-BA38-CAB03315CD47");

        /// <summary>
        /// Created once per control in Initialize(); it builds the host control for each opened
        /// report, supplies the toolbox service, and its ActiveDesignSurface is the target of
        /// forwarded commands.
        /// </summary>
        private HostSurfaceManager _manager;
        private HostControl m_control;
        /// <summary>
        /// Null until OpenPresentation runs; most members dereference it without a check, so they
        /// assume a presentation is open.
        /// </summary>
        private ReportPresentation m_repPresentation;
        private ISelectionService m_selectionService;
        private IWnd m_window;
        /// <summary>
        /// Set by the data source and parameter change handlers and cleared only at the end of
        /// DeleteNovalidSnapshots, so a flag survives until the next save reaches the snapshot
        /// check.
        /// </summary>
        private bool m_isDataSourceChanged;
        private bool m_isParametersChanged;
        /// <summary>
        /// Written only by DeleteNovalidSnapshots when the user picks Cancel; Save clears it first
        /// and reads it after the call.
        /// </summary>
        private bool m_isSaveCancelled;
        /// <summary>
        /// Holds the selection while the preview tab is shown; going back to the designer tab
        /// restores it and sets it to null.
        /// </summary>
        private ICollection m_selectedObjects;

        public event EventHandler PresentationOpened;

        public ReportPresentationEditorControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it configures the XML editor that
            // InitializeComponent creates.
            this.Initialize();
        }

        #region Presentation Members

        public IReportPresentation ReportPresentation
        {
            get { return m_repPresentation; }
        }

        public bool HasChanges
        {
            // False when no host control exists yet, so asking before a presentation is opened
            // does not throw.
            get { return (m_control != null) && m_control.HostSurface.ReportTemplate.IsDirty; }
        }

        public bool HasDataSourcesChanges
        {
            get { return m_isDataSourceChanged; }
        }

        public bool HasParametersChanges
        {
            get { return m_isParametersChanged; }
        }

        /// <summary>
        /// Separate from the constructor; until it runs, m_window is null and UpdateWindowTitle
        /// does nothing.
        /// </summary>
        public void Initialize(IWnd window)
        {
            m_window = window;
            window.CommandSender.Advise(this);
            Shell.Instance.Advise(this);
        }

        public void OpenPresentation(ReportPresentation reportPresentation)
        {
            // Detaches handlers from the previous presentation first, so its events stop reaching
            // this control once it is replaced.
            if (m_repPresentation != null)
            {
                this.UnAdviseEvents();
            }

            m_repPresentation = reportPresentation;

            // Raised before the host control is rebuilt, so handlers see the new
            // ReportPresentation while m_control is still the previous one, or null on the first
            // open.
            if (PresentationOpened != null)
            {
                PresentationOpened(this, EventArgs.Empty);
            }

            this.InitHostControl();
            // Removing before adding keeps exactly one subscription however many times a
            // presentation is opened.
            m_tabControl.SelectedIndexChanged -= SelectedTabChanged;
            m_tabControl.SelectedIndexChanged += SelectedTabChanged;
            this.AdviseEvents();
            this.UpdateUIState();
            this.UpdateWindowTitle();

            // Seeds the root component as the selection to restore; on the designer tab
            // UpdateSelectedTab applies it at once and then clears the field.
            m_selectedObjects = new IComponent[] { m_control.DesignerHost.RootComponent };
            this.UpdateSelectedTab();
            // Raises SelectedItemChanged with a null sender so listeners refresh for the new
            // presentation.
            this.OnSelectionChanged(null, EventArgs.Empty);
        }

        private void InitHostControl()
        {
            // Unhooks the old selection service before the host control it belongs to is replaced.
            if (m_selectionService != null)
            {
                m_selectionService.SelectionChanged -= OnSelectionChanged;
                m_selectionService.SelectionChanging -= OnSelectionChanging;
            }

            if (m_control != null)
            {
                m_tpDesigner.Controls.Remove(m_control);
                m_control.Dispose();
            }

            // Requires m_repPresentation.Report; the returned control becomes the content of the
            // designer tab.
            m_control = _manager.GetHostControl(m_repPresentation.Report);

            m_control.Dock = DockStyle.Fill;
            m_selectionService = m_control.HostSurface.SelectionService;

            // Points the shared toolbox at the new designer host so items dropped from it land on
            // the current surface.
            ToolsView.Instance.ToolBox.DesignerHost = m_control.DesignerHost;
            m_selectionService.SelectionChanged += OnSelectionChanged;
            m_selectionService.SelectionChanging += OnSelectionChanging;

            m_tpDesigner.Controls.Add(m_control);
        }

        private void ReportDataSourceChanged(object sender, EventArgs e)
        {
            m_isDataSourceChanged = true;
            this.UpdateXmlEditor();
        }

        private void ReportParameterChanged(object sender, EventArgs e)
        {
            m_isParametersChanged = true;
            this.UpdateXmlEditor();
        }

        /// <summary>
        /// A definition change rebuilds the whole design surface rather than patching it, then
        /// refreshes the XML text from the new surface.
        /// </summary>
        private void ReportDefinitionChanged(object sender, EventArgs e)
        {
            this.RecreateDesigner();
            this.UpdateXmlEditor();
        }

        private void SelectedTabChanged(object sender, EventArgs e)
        {
            this.UpdateSelectedTab();
        }

        private void OnSelectionChanging(object sender, EventArgs e)
        {
            // Copies the delegate to a local so the null check and the call use the same value.
            EventHandler eventHandler = SelectedItemChanging;

            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            EventHandler eventHandler = SelectedItemChanged;

            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }

        #endregion

        #region Methods

        private void Initialize()
        {
            _manager = new HostSurfaceManager();
            _manager.AddService(typeof(IToolboxService), ToolsView.Instance.ToolBox);

            m_rtbXmlEditor.ConfigurationManager.Language = "xml";
            m_rtbXmlEditor.Dock = DockStyle.Fill;
            m_rtbXmlEditor.Indentation.SmartIndentType = ScintillaNET.SmartIndent.Simple;
            m_rtbXmlEditor.LineWrapping.VisualFlags = ScintillaNET.LineWrappingVisualFlags.Start;
            // Margin 0 is 30 pixels wide and margin 1 is hidden; folding and tab width 4 apply to
            // the XML shown.
            m_rtbXmlEditor.Margins.Margin1.Width = 0;
            m_rtbXmlEditor.Folding.IsEnabled = true;
            m_rtbXmlEditor.Margins.Margin0.Width = 30;
            m_rtbXmlEditor.Caret.CurrentLineBackgroundColor = Color.LightYellow;
            m_rtbXmlEditor.AllowDrop = true;
            m_rtbXmlEditor.TabStop = false;
            m_rtbXmlEditor.Indentation.TabWidth = 4;
            m_rtbXmlEditor.NativeInterface.SetReadOnly(false);
        }

        private void UpdateXmlEditor()
        {
            // Events may arrive off the UI thread; the call is re-posted asynchronously with
            // BeginInvoke and the rest runs only on the UI thread.
            if (m_rtbXmlEditor.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(UpdateXmlEditor));
                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            // The RDL of the current template, unsaved edits included, is parsed and written back
            // with indentation; LoadXml throws XmlException on malformed text and nothing here
            // catches it.
            xmlDoc.LoadXml(m_control.HostSurface.ReportTemplate.GetRdlPresentation(true));

            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;

            using (var sw = new System.IO.StringWriter())
            {
                using (XmlWriter xw = XmlWriter.Create(sw, xws))
                {
                    xmlDoc.WriteTo(xw);
                    xw.Flush();
                    // The editor is made writable only to replace its text, then returned to
                    // read-only so the view cannot be typed into.
                    m_rtbXmlEditor.NativeInterface.SetReadOnly(false);
                    m_rtbXmlEditor.Text = sw.ToString();
                    if (m_rtbXmlEditor != null)
                        m_rtbXmlEditor.NativeInterface.SetReadOnly(true);
                }
            }
        }

        private void RecreateDesigner()
        {
            if (m_control != null)
            {
                m_control.Dispose();
            }

            this.InitHostControl();
            this.UpdateUIState();
        }

        private void AdviseEvents()
        {
            // The report-level events are hooked only when Report is non-null; the read-only and
            // design-mode events are always hooked. UnAdviseEvents checks Report the same way.
            if (m_repPresentation.Report != null)
            {
                m_repPresentation.DataSourceDescriptorsChanged += ReportDataSourceChanged;
                m_repPresentation.ParametersDescriptorsChanged += ReportParameterChanged;
                m_repPresentation.Report.ReportDefinitionChanged += ReportDefinitionChanged;
            }

            m_repPresentation.IsReadOnlyChanged += ReadOnlyChanged;
            m_repPresentation.IsDesignModeChanged += DesignModeChanged;
        }

        private void UnAdviseEvents()
        {
            if (m_repPresentation.Report != null)
            {
                m_repPresentation.DataSourceDescriptorsChanged -= ReportDataSourceChanged;
                m_repPresentation.ParametersDescriptorsChanged -= ReportParameterChanged;
                m_repPresentation.Report.ReportDefinitionChanged -= ReportDefinitionChanged;
            }

            m_repPresentation.IsReadOnlyChanged -= ReadOnlyChanged;
            m_repPresentation.IsDesignModeChanged -= DesignModeChanged;
        }

        private void DesignModeChanged(object sender, PropertyChangedEventArgs e)
        {
            // Pushes the presentation's design mode into the template before the enabled state is
            // recomputed.
            m_control.HostSurface.ReportTemplate.IsDesignMode = m_repPresentation.IsDesignMode;
            this.UpdateUIState();
        }

        private void ReadOnlyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateUIState();
        }

        private void UpdateUIState()
        {
            if (m_control != null)
            {
                // Example: IsReadOnly false and IsDesignMode true enables the designer; read-only
                // true or design mode false disables it.
                m_control.Enabled = !m_repPresentation.IsReadOnly && m_repPresentation.IsDesignMode;
            }
        }

        private void UpdateSelectedTab()
        {
            // Entering preview renders the current template's RDL in the viewer, parks the
            // selection and clears it so the property grid shows nothing; any failure is only
            // logged and the tab stays selected.
            if (m_tabControl.SelectedTab == m_tbPreview)
            {
                try
                {
                    var rdlPresentation = m_control.HostSurface.ReportTemplate.GetRdlPresentation(true);

                    m_reportViewerControl.OpenPresentation(m_repPresentation, rdlPresentation);

                    ISelectionService selectionService =
                        m_control.HostSurface.GetService(typeof(ISelectionService)) as ISelectionService;
                    if (selectionService != null)
                    {
                        m_selectedObjects = selectionService.GetSelectedComponents();
                        selectionService.SetSelectedComponents(new object[] { });
                    }
                }
                catch (Exception ex)
                {
                    Log.TraceWarning(ReportingLog.Trace, ex, this);
                }
            }
            else if (m_tabControl.SelectedTab == m_tpXMLEditor)
            {
                this.UpdateXmlEditor();
            }
            else if (m_tabControl.SelectedTab == m_tpDesigner)
            {
                // Returning to the designer restores the selection parked on entering preview, or
                // the root component seeded by OpenPresentation.
                ISelectionService selectionService = m_control.HostSurface.GetService(typeof(ISelectionService)) as ISelectionService;
                if (selectionService != null)
                {
                    selectionService.SetSelectedComponents(m_selectedObjects);
                }

                m_selectedObjects = null;
            }
        }

        private void UpdateWindowTitle()
        {
            if (m_window == null)
            {
                return;
            }

            if (m_repPresentation == null)
            {
                m_window.Control.Text = Strings.Report;
            }
            else
            {
                // Title is the grandparent node's name, a backslash and the presentation name, for
                // example node "Sales" and presentation "Monthly" give "Sales\Monthly".
                m_window.Control.Text = ((Ralvatix.ObjectModel.Trees.ObjectTreeNode)m_repPresentation.Owner.Owner).Name + "\\" + m_repPresentation.Name;
            }
        }

        #endregion

        #region ICommandSink Interface

        public void OnCommand(Command command)
        {
            Constraints.CheckNotNull(command, "command");

            if (command.StandardCommandId != null)
            {
                // Nothing happens when the active surface offers no IMenuCommandService.
                if (_manager.ActiveDesignSurface.GetService(typeof(IMenuCommandService)) is IMenuCommandService svr)
                {
                    svr.GlobalInvoke(command.StandardCommandId);
                }
            }
        }

        public bool CheckCommand(Command command)
        {
            // Claims every command that has a standard command id, whatever the id.
            return (command.StandardCommandId != null);
        }

        public void OnUIUpdate(Command command)
        {
            Constraints.CheckNotNull(command, "command");

            if (command.StandardCommandId == null)
            {
                command.Enabled = false;
                return;
            }

            // Group, ungroup, bring forward and send backward are always disabled; any other
            // standard command is enabled.
            if (command.StandardCommandId == StandardCommands.Group ||
                command.StandardCommandId == StandardCommands.Ungroup ||
                command.StandardCommandId == StandardCommands.BringForward ||
                command.StandardCommandId == StandardCommands.SendBackward)
            {
                command.Enabled = false;
                return;
            }
            
            command.Enabled = true;
        }

        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            // Returning false adds nothing to the context menu.
            return false;
        }

        #endregion

        #region IEditor Interface

        public event EventHandler SelectedItemChanging;
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Returns the first selected component, or null when nothing is selected or no
        /// presentation has been opened.
        /// </summary>
        public object GetSelectedItem(object context)
        {
            if (m_selectionService != null)
            {
                ArrayList selectedComponentsList = new ArrayList(m_selectionService.GetSelectedComponents());

                if (selectedComponentsList.Count > 0)
                {
                    return selectedComponentsList[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps each selected component in its own single-item ComplexObject; with no selection
        /// service the result is an empty array.
        /// </summary>
        public ComplexObject[] GetSelectedItems(object context)
        {
            var propertiesList = new System.Collections.Generic.List<ComplexObject>();

            if (m_selectionService != null)
            {
                foreach (var component in m_selectionService.GetSelectedComponents())
                {
                    propertiesList.Add(new ComplexObject(new ArrayList { component }));
                }
            }

            return propertiesList.ToArray();
        }

        public UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }

        public void Save()
        {
            try
            {
                // Runs before the import. Cancel on the snapshot prompt stops the save.
                m_isSaveCancelled = false;
                this.DeleteNovalidSnapshots();
                if (m_isSaveCancelled)
                {
                    return;
                }
                // ResetDirty runs only after ImportRdl succeeds, so a failed import leaves
                // HasChanges true; a ReportingException is shown in a dialog and any other
                // exception is only logged.
                m_repPresentation.Report.ImportRdl(m_control.HostSurface.ReportTemplate.GetRdlPresentation(), false, false);
                m_control.HostSurface.ReportTemplate.ResetDirty();
            }
            catch (ReportingException rex)
            {
                using (var form = new SimpleMessageDialog(rex))
                {
                    form.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Log.TraceWarning(ReportingLog.Trace, ex, this);
            }
        }

        public void DeleteNovalidSnapshots()
        {
            // Data source or parameter edits since the last save trigger the prompt.
            if (!this.HasDataSourcesChanges && !this.HasParametersChanges)
            {
                return;
            }

            IReportManager reportManager = m_repPresentation.GetService(typeof(IReportManager)) as IReportManager;

            // When the report manager service is missing or no snapshots exist, no prompt appears,
            // but the flags below are still cleared.
            if (reportManager != null && reportManager.GetDataSnaphotsCount(m_repPresentation) > 0)
            {
                // Only Yes clears snapshots. No keeps them and the save continues; Cancel stops
                // the save.
                DialogResult result = MessageBox.Show(
                    StringUtilities.Format(Strings.DeleteReportSnapshots, m_repPresentation.Name),
                    Strings.Warning, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                if (result == DialogResult.Cancel)
                {
                    m_isSaveCancelled = true;
                    return;
                }

                if (result == DialogResult.Yes)
                {
                    // The range from DateTime.MinValue to the current UTC time covers every
                    // snapshot taken up to now.
                    reportManager.ClearDataSnapshotHistory(m_repPresentation, DateTime.MinValue, DateTime.UtcNow);
                }
            }

            // Cleared even when there are no snapshots or the user declines, so each batch of data
            // source or parameter changes prompts once.
            m_isDataSourceChanged = false;
            m_isParametersChanged = false;
        }

        public void OnLoad()
        {
        }

        public void OnDisplayProperty(object o)
        {
        }

        public void OnWndActivated(IWnd wnd)
        {
        }

        public void OnWndClosed(IWnd wnd)
        {
        }

        #endregion
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();

                if (m_selectionService != null)
                {
                    m_selectionService.SelectionChanged -= OnSelectionChanged;
                    m_selectionService.SelectionChanging -= OnSelectionChanging;
                }
                
                // UnAdviseEvents dereferences the presentation, so it is called only when one was
                // opened.
                if (m_repPresentation != null)
                {
                    this.UnAdviseEvents();
                }
            }

            base.Dispose(disposing);
        }
    }
}
