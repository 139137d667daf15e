/*
 * Gives a report presentation its commands: viewing it in a viewer tab outside design mode,
 * editing it in a designer tab, importing and exporting RDLC files, refreshing, showing data
 * sources, clearing its data snapshots and editing its script module. Viewer and designer tabs are
 * looked up through the shell by a key made from a verb id and the presentation's hash code, so
 * each is created once and shown again afterwards. Closing the designer tab prompts to save
 * unsaved edits, or else drops snapshots that no longer fit changed data sources or parameters.
 * The script editor window is kept in m_editorWindow, whose title follows renames through handlers
 * that are removed when it closes.
 */
namespace Ralvatix.ObjectModel.Reports.ViewControllers
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using Ralvatix.InterfaceProvider;
    using Ralvatix.InterfaceProvider.Interfaces;
    using Ralvatix.ObjectModel.Reports.Design;
    using Ralvatix.ObjectModel.Reports.Resources;
    using Ralvatix.ObjectModel.Reports.Viewer;
    using Ralvatix.ObjectModel.ScriptManaging.Design;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.ObjectModel.ViewControllers;
    using Ralvatix.Reporting.Core;
    using Ralvatix.Tools;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Logging;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.ViewControllers;
    using Ralvatix.Tools.ViewControllers.Trees;
    using IReportManager = Ralvatix.ObjectModel.Reports.IReportManager;

    internal class ReportPresentationViewController : PresentationViewController, IScriptShown
    {

        /// <summary>
        /// Verb ids routed in DoVerbImpl; ViewVerbId also forms part of the viewer tab's window
        /// key.
        /// </summary>
        public static readonly Guid ViewVerbId = new Guid("{AA22175B-C019-47c5-97A9-7C78F1F7BD9B}");

        public static readonly Guid ExportRdlcVerbId = new Guid("{231791D8-078B-44b8-A0A0-822B1797A7FF}");

        public static readonly Guid ImportRdlcVerbId = new Guid("{89F9CD16-2EB0-481f-A3CD-425FDC523D93}");

        public static readonly Guid ShowDataSourcesVerbId = new Guid("{14972D18-F3E5-4e43-8747-C84BA4AAF383}");

        public static readonly Guid ClearSnapshotsVerbId = new Guid("{856489B6-EAAD-482f-9135-246D389DA9C7}");

        /// <summary>
        /// Представление моедели
        /// </summary>
        public ReportPresentation ReportPresentation
        {
            get
            {
                // Cast of the model item; every member below reads the presentation through this
                // property.
                return (ReportPresentation)this.ModelItem;
            }
        }

        protected override TraceSource TraceSource
        {
            get
            {
                return ReportingLog.Trace;
            }
        }

        protected override string SaveQuestion
        {
            get
            {
                // Used as the save prompt in OnClosing, with the presentation's name filled into
                // the format string.
                return StringUtilities.Format(Strings.SaveReportQuestion, this.ReportPresentation.Name);
            }
        }

        protected override Icon NormalIcon
        {
            get
            {
                return LR.GetIcon("Report.ico");
            }
        }

        protected override Icon LibraryPartIcon
        {
            get
            {
                return LR.GetIcon("ReportLinked.ico");
            }
        }

        protected override Icon ProtectedLibraryPartIcon
        {
            get
            {
                return LR.GetIcon("ProtectedReportLinked.ico");
            }
        }

        protected override Icon ProtectedPresentationIcon
        {
            get
            {
                return LR.GetIcon("ReportProtected.ico");
            }
        }

        public static void ShowParameters()
        {
            IWnd wnd = Shell.Instance.EditorManager.ActiveDocumentEditor;

            // The null-conditional access turns a missing active editor into the same early return
            // as an editor of another type.
            ReportPresentationEditorControl presentationTextControl = wnd?.Editor as ReportPresentationEditorControl;
            if (presentationTextControl is null)
            {
                return;
            }
            ReportPresentation model = (ReportPresentation)presentationTextControl.ReportPresentation;
        }

        /// <summary>
        /// Refresh is matched on the shared ViewController id, and any id not matched here goes to
        /// the base class.
        /// </summary>
        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == ReportPresentationViewController.ViewVerbId)
            {
                this.DoViewVerb();
            }
            else if (verbId == ReportPresentationViewController.ExportRdlcVerbId)
            {
                this.DoExportVerb();
            }
            else if (verbId == ReportPresentationViewController.ImportRdlcVerbId)
            {
                this.DoImportVerb();
            }
            else if (verbId == ViewController.RefreshVerbId)
            {
                this.DoRefreshVerb();
            }
            else if (verbId == ReportPresentationViewController.ShowDataSourcesVerbId)
            {
                DoShowDataSourcesVerb();
            }
            else if (verbId == ReportPresentationViewController.ClearSnapshotsVerbId)
            {
                this.DoClearSnapshotsVerb();
            }
            else
            {
                base.DoVerbImpl(verbId);
            }
        }

        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // Export, import and snapshot clearing need a writable presentation whose owner is in
            // design mode, while View needs the owner outside design mode; e.g. a writable
            // presentation in design mode can import but not view, and a read-only one outside
            // design mode can only view.
            if (verb.Id == ReportPresentationViewController.ExportRdlcVerbId ||
                verb.Id == ReportPresentationViewController.ImportRdlcVerbId ||
                verb.Id == ReportPresentationViewController.ClearSnapshotsVerbId)
            {
                return (this.ReportPresentation.IsReadOnly == false && this.ReportPresentation.Owner.IsDesignMode);
            }
            else if (verb.Id == ViewVerbId)
            {
                return (!this.ReportPresentation.Owner.IsDesignMode);
            }

            return base.IsVerbEnabledImpl(verb);
        }

        protected override void InitializePrototype()
        {
            this.OriginalTasksCommandVerbs.Add(new Verb(ReportPresentationViewController.ViewVerbId, Strings.View, Strings.ViewReportPresentationDesc, null));
            this.OriginalTasksCommandVerbs.Add(new Verb(ReportPresentationViewController.ExportRdlcVerbId, Strings.ExportRdlc, Strings.ExportRdlcDesc, null));
            this.OriginalTasksCommandVerbs.Add(new Verb(ReportPresentationViewController.ImportRdlcVerbId, Strings.ImportRdlc, Strings.ImportRdlcDesc, null));
            this.OriginalTasksCommandVerbs.Add(new Verb(ReportPresentationViewController.ClearSnapshotsVerbId, Strings.ClearSnapshots, Strings.ClearSnapshotsDesc, null));

            // The base class runs after these four verbs are added.
            base.InitializePrototype();
        }

        private void DoViewVerb()
        {
            // An existing window is looked up by the id it is created with, so the viewer tab is
            // created only once.
            IWnd window = Shell.Instance.GetWnd(ViewVerbId.ToString() + this.ReportPresentation.GetHashCode());
            if (window is null)
            {
                // Создаем вкладку
                ReportPresentationViewerControl bus = new ReportPresentationViewerControl()
                {
                    Dock = DockStyle.Fill
                };

                WindowInfo info = new WindowInfo()
                {
                    Control = bus,
                    Cookie = ViewVerbId.ToString() + this.ReportPresentation.GetHashCode(),
                    ViewController = this,
                    Icon = null
                };

                window = this.CreateWindow(info);
                // The control is initialized with its window before the presentation is opened in
                // it, the same order DoEditVerb uses.
                bus.Initialize(window);

                bus.OpenPresentation(this.ReportPresentation);
            }

            // Reached for both a newly created and an already open tab.
            window.Show();
        }

        protected override void DoEditVerb()
        {
            // The key uses the base class's EditVerbId rather than ViewVerbId, so one
            // presentation's designer and viewer are separate windows.
            IWnd window = Shell.Instance.GetWnd(PresentationViewController.EditVerbId.ToString() + this.ReportPresentation.GetHashCode());
            if (window is null)
            {
                // Создаем вкладку
                ReportPresentationEditorControl textEditor = new ReportPresentationEditorControl()
                {
                    Dock = DockStyle.Fill
                };

                // Same reuse as the viewer: a window already open under this id is just shown
                // again.
                window = this.CreateWindow(PresentationViewController.EditVerbId.ToString() + this.ReportPresentation.GetHashCode(),
                    textEditor, textEditor);
                
                // The shell window takes an Image, so the icon is converted to a bitmap.
                window.Icon = (Image)LR.GetIcon("Report_small.ico").ToBitmap();
                
                textEditor.Initialize(window);
                textEditor.OpenPresentation(this.ReportPresentation);
            }

            window.Show();
        }

        private void DoImportVerb()
        {
            using (OpenFileDialog dialogToOpen = new OpenFileDialog())
            {
                dialogToOpen.Filter = Strings.RdlcFileFilter;
                dialogToOpen.FileName = this.ReportPresentation.Name;
                // FilterIndex is one-based, so this selects the first entry of the filter string.
                dialogToOpen.FilterIndex = 1;

                if (dialogToOpen.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        using (TextReader reader = new StreamReader(dialogToOpen.FileName))
                        {
                            // The whole file text is imported first, and the path is recorded as
                            // the external RDL file only if ImportRdl returns without throwing.
                            this.ReportPresentation.Report.ImportRdl(reader.ReadToEnd(), false);
                            this.ReportPresentation.Report.SetExternalRdlFilePath(dialogToOpen.FileName);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Reading and import failures are logged with the window as owner and not
                        // rethrown; cancelling the dialog skips the whole import.
                        Log.TraceError(ReportingLog.Trace, ex, this.Window as IWin32Window);
                    }
                }
            }
        }

        private void DoExportVerb()
        {
            using (SaveFileDialog dialogToSave = new SaveFileDialog())
            {
                dialogToSave.Filter = Strings.RdlcFileFilter;
                dialogToSave.FileName = this.ReportPresentation.Name;
                dialogToSave.FilterIndex = 1;

                if (dialogToSave.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Создадим документ
                        XmlDocument rdlDocument = new XmlDocument();
                        // The exported RDL string is parsed only so it can be written out
                        // indented; text that is not well-formed XML throws here and is logged
                        // below.
                        rdlDocument.LoadXml(this.ReportPresentation.Report.ExportRdl());

                        XmlWriterSettings xmlSettings = new XmlWriterSettings() { Indent = true };
                        // XmlWriter.Create writes over a file that already exists at the chosen
                        // path.
                        using (XmlWriter fileWriter = XmlWriter.Create(dialogToSave.FileName, xmlSettings))
                        {
                            rdlDocument.WriteTo(fileWriter);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.TraceError(ReportingLog.Trace, ex, this.Window as IWin32Window);
                    }
                }
            }
        }

        protected override void DoRefreshVerb()
        {
            try
            {
                // A refresh failure is logged, not rethrown, so the verb never propagates an
                // exception.
                this.ReportPresentation.Report.Refresh();
            }
            catch (Exception ex)
            {
                Log.TraceError(ReportingLog.Trace, ex, this.Window as IWin32Window);
            }
        }

        /// <summary>
        /// Static because it only shows the shared DataSourcesView instance.
        /// </summary>
        private static void DoShowDataSourcesVerb()
        {
            DataSourcesView.Instance.Show();
        }

        private void DoShowParametersVerb()
        {
        }

        protected override void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only windows whose editor is a ReportPresentationEditorControl are handled here; any
            // other window closes without a prompt.
            IWnd window = sender as IWnd;
            if (window != null)
            {
                ReportPresentationEditorControl bus = window.Editor as ReportPresentationEditorControl;
                if (bus != null)
                {
                    // Unsaved edits get a Yes/No/Cancel prompt: Yes saves, No closes without
                    // saving, Cancel keeps the window open, as does Cancel on the save's snapshot
                    // prompt, which leaves the edits unsaved.
                    if (bus.HasChanges == true)
                    {
                        // открытый документ с внесенными изменениями требует запроса на отмену работы
                        DialogResult query = MessageBox.Show(this.SaveQuestion, Strings.Warning, MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));

                        if (query == DialogResult.Yes)
                        {
                            bus.Save();
                            // HasChanges is read again after Save instead of being assumed
                            // cleared.
                            e.Cancel = bus.HasChanges;
                        }
                        else if (query == DialogResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (bus.HasDataSourcesChanges || bus.HasParametersChanges)
                    {
                        //удалить снапшоты не подходящие по новому представлению или удалить все снапшоты
                        bus.DeleteNovalidSnapshots();
                    }
                }
            }
        }

        protected override void OnWindowClosed()
        {
            base.OnWindowClosed();

            // After the base handling, a script editor view hosted in this controller's window is
            // detached from the window's command sender, disposed, and the Window reference is
            // cleared.
            IWnd w = this.Window;
            ScriptTextEditorView scriptTextEditor = w.Editor as ScriptTextEditorView;
            if (scriptTextEditor != null)
            {
                w.CommandSender.UnAdvise(scriptTextEditor);
                scriptTextEditor.Dispose();
                if (this.Window != null)
                {
                    this.Window = null;
                }
            }
        }

        /// <summary>
        /// Удаляет все снапшоты относящиеся к данному отчету независимо от параметров и таблиц
        /// </summary>
        private void DoClearSnapshotsVerb()
        {
            // A presentation that provides no report manager leaves the verb with no effect.
            IReportManager reportManager = this.ReportPresentation.GetService(typeof(IReportManager)) as IReportManager;

            if (reportManager != null)
            {
                // The range from DateTime.MinValue to the current UTC time covers every snapshot
                // made so far, so all of this presentation's history is removed.
                reportManager.ClearDataSnapshotHistory(this.ReportPresentation, DateTime.MinValue, DateTime.UtcNow);
            }
        }

        public void EditScript()
        {
            ReportPresentation model = (ReportPresentation)this.ModelItem;
            // The script module itself is the window key, so a second call shows the open editor
            // instead of creating another.
            IWnd wnd = Shell.Instance.GetWnd(model.ScriptModule);
            if (wnd != null)
            {
                wnd.Show();
            }
            else
            {
                // The title joins the name of the owner's owner with the presentation name; e.g. a
                // parent named Sales and a presentation named Monthly give Sales.Monthly.
                ScriptTextEditorView editor = new ScriptTextEditorView(model.ScriptModule, ((ObjectTreeNode)model.Owner.Owner).Name + "." + model.Name);

                // Each rename subscription here is removed in OnEditorWindowClosed; a handler
                // added here without a matching removal there would keep the controller subscribed
                // after the window closes.
                model.NameChanged += OnNameChanged;
                if ((model.Owner != null) && (model.Owner.Owner != null))
                {
                    ((ObjectTreeNode)model.Owner.Owner).NameChanged += OnNameChanged;
                }

                m_editorWindow = CreateWindow(model.ScriptModule, editor.EditorControl, editor);
                m_editorWindow.Icon = (Image)LR.GetIcon("ScriptType.ico").ToBitmap();

                // The editor is advised on the window's command sender so that it receives the
                // window's commands.
                m_editorWindow.CommandSender.Advise(editor);

                m_editorWindow.Closing += OnEditorWindowClosing;
                m_editorWindow.Closed += OnEditorWindowClosed;

                m_editorWindow.Show();
            }
        }

        /// <summary>
        /// The argument is ignored; this overload does the same as EditScript().
        /// </summary>
        public void EditScript(object Object)
        {
            EditScript();
        }

        /// <summary>
        /// Rebuilds the title the same way EditScript does whenever the presentation or its owner's
        /// owner is renamed; it reads m_editorWindow, which is set for as long as these handlers
        /// stay attached.
        /// </summary>
        private void OnNameChanged(object sender, PropertyChangedEventArgs e)
        {
            ReportPresentation model = (ReportPresentation)this.ModelItem;
            m_editorWindow.Text = ((ObjectTreeNode)model.Owner.Owner).Name + "." + model.Name;
        }

        private void OnEditorWindowClosing(object sender, CancelEventArgs e)
        {
            // The window's editor is cast directly, since EditScript always creates this window
            // with a ScriptTextEditorView.
            ScriptTextEditorView editor = (ScriptTextEditorView)m_editorWindow.Editor;

            if (editor.IsDirty == true)
            {
                string question = StringUtilities.Format(Strings.QuestionToSave, m_editorWindow.Text);
                // Yes saves and lets the close go ahead, No closes without saving, and Cancel
                // keeps the window open.
                DialogResult result = MessageBox.Show(question, HostConfiguration.Instance.Name, MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    editor.Save();
                }

                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        private void OnEditorWindowClosed(object sender, EventArgs e)
        {
            // Detaches every handler that EditScript attached and clears m_editorWindow, so
            // OnNameChanged no longer runs against the closed window.
            ReportPresentation model = (ReportPresentation)this.ModelItem;

            model.NameChanged -= OnNameChanged;
            if ((model.Owner != null) && (model.Owner.Owner != null))
            {
                ((ObjectTreeNode)model.Owner.Owner).NameChanged -= OnNameChanged;
            }

            m_editorWindow.Closed -= OnEditorWindowClosed;
            m_editorWindow.Closing -= OnEditorWindowClosing;

            m_editorWindow = null;
        }

        /// <summary>
        /// Script editor window opened by EditScript; null while none is open and reset to null on
        /// Closed.
        /// </summary>
        private IWnd m_editorWindow = null;

    }
}
