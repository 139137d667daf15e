/*
 * Hosts a Scintilla editor for each code section of a script module, creating each one on first
 * use and keeping it in a dictionary so the tabs can be rebuilt without losing text. Assigning
 * ScriptModule fills the local code, start and stop sections and copies the module's usings and
 * references, while the script section is set through ScriptCode. Typing marks the control dirty
 * and records each insertion or deletion as an undo transaction, except while text is loaded
 * programmatically. Breakpoints are edited as clones in the script editor's margin and merged back
 * with the module's other breakpoints by GetScriptBreakpoints. Check builds a checker from a copy
 * of the module holding the current texts and lists its errors below the tabs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.DebugScript;
using Ralvatix.Tools.Scripting.ScriptEditor.Commands;
using Ralvatix.Tools.Scripting.ScriptEditor.Dialogs;
using Ralvatix.Tools.Scripting.ScriptEditor.Intellisense;
using Ralvatix.Tools.Scripting.ScriptEditorSettings;
using Ralvatix.Tools.UndoServices;
using ScintillaNET;

namespace Ralvatix.Tools.Scripting.ScriptEditor
{
    /// <summary>
    /// The script editor: one text box per code section of the module (script, local code, start,
    /// stop), with the module's usings and references, undo of text edits, completion (Ctrl+Space),
    /// breakpoints in the margin, checking through the module's script checker, and printing.
    /// </summary>
    public class ScriptEditorControlEx : UserControl
    {
        /// <summary>
        /// Each tab page's Tag holds its Scintilla editor, and ActiveEditor reads the editor back
        /// from there.
        /// </summary>
        private readonly TabControl m_tabs = new TabControl { Dock = DockStyle.Fill };
        /// <summary>
        /// Error list docked under the tabs; Check clears it and fills one row per error with the
        /// line, the error number and the description.
        /// </summary>
        private readonly ListView m_errors = new ListView { Dock = DockStyle.Bottom, Height = 90, View = View.Details, FullRowSelect = true };
        private readonly ToolStrip m_toolStrip = new ToolStrip();
        /// <summary>
        /// One editor per code section, created on first use by GetEditor and never removed, so
        /// clearing and rebuilding the tabs keeps the text typed so far.
        /// </summary>
        private readonly Dictionary<ScriptCodePart, Scintilla> m_editors = new Dictionary<ScriptCodePart, Scintilla>();
        private readonly SimpleIntellisense m_intellisense = new SimpleIntellisense(new string[0], new string[0], new List<byte[]>(), new Dictionary<string, Type>());
        /// <summary>
        /// Clones of the module's breakpoints for ScriptAlgorithmId only; margin clicks edit this
        /// list, and the module's own breakpoints are left untouched.
        /// </summary>
        private readonly List<Breakpoint> m_breakpoints = new List<Breakpoint>();
        private List<string> m_usings = new List<string>();
        private List<string> m_references = new List<string>();
        private IDictionary<Guid, string> m_webReferences = new Dictionary<Guid, string>();
        private ScriptModule m_scriptModule;
        private bool m_dirty;
        /// <summary>
        /// True only while SetText assigns text, so that OnTextChanged does not mark the control
        /// dirty and RegisterUndo records no undo entry for text that was loaded.
        /// </summary>
        private bool m_loading;
        private bool m_isReadOnly;

        /// <summary>
        /// Raised when the user asks to save the script (Ctrl+S).
        /// </summary>
        public event EventHandler ScriptNeedSave;

        public ScriptEditorControlEx()
        {
            // By default every code section gets a tab when LoadScriptInTabs runs.
            SectionsView = ScriptSectionsView.All;
            IsClientMethodsShow = true;
            m_errors.Columns.Add("Line", 50);
            m_errors.Columns.Add("Error", 80);
            m_errors.Columns.Add("Description", 500);
            // Print splits the active editor's text on '\n' and passes the lines to PrintHelper.
            m_toolStrip.Items.Add("References...", null, (sender, e) => EditReferences());
            m_toolStrip.Items.Add("Check", null, (sender, e) => Check(true));
            m_toolStrip.Items.Add("Print", null, (sender, e) => new PrintHelper().Print(ActiveEditor.Text.Split('\n')));
            // The Fill tab control is added first so that it takes only the space left once the
            // error list and the tool strip, added after it, have docked at the bottom and the
            // top.
            Controls.Add(m_tabs);
            Controls.Add(m_errors);
            Controls.Add(m_toolStrip);
        }

        #region Properties

        public ScriptSectionsView SectionsView { get; set; }

        public bool IsClientMethodsShow { get; set; }

        public IScriptChecker ScriptChecker { get; set; }

        public Algorithm ScriptAlgorithm { get; set; }

        public Guid ScriptAlgorithmId { get; set; }

        public string ScriptClientName { get; set; }

        public string WorkingDirectory { get; set; }

        /// <summary>
        /// The module edited: loading it reads its code sections, usings and references.
        /// </summary>
        public ScriptModule ScriptModule
        {
            get { return m_scriptModule; }
            // Fills only the local code, start and stop editors; the script section is set
            // separately through ScriptCode. Because SetText raises m_loading, loading a module
            // neither sets Dirty nor adds undo steps, but it also does not clear an earlier Dirty
            // flag. A null module leaves the editors, usings and references as they were.
            set
            {
                m_scriptModule = value;
                if (value != null)
                {
                    SetText(ScriptCodePart.LocalCode, value.LocalCodeUser);
                    SetText(ScriptCodePart.Constructor, value.ConstructorUser);
                    SetText(ScriptCodePart.Destructor, value.DestructorUser);
                    m_usings = new List<string>(value.GetImports());
                    m_references = new List<string>(value.GetUserReferences());
                    m_webReferences = new Dictionary<Guid, string>(value.GetUserWebServiceReferences());
                    // Completion is given the user references together with the references of the
                    // compiled script assembly, or no assembly references when the module has no
                    // assembly yet.
                    m_intellisense.SetReferences(m_references.ToArray(), value.ScriptAssembly != null ? value.ScriptAssembly.GetReferences() : new string[0], new List<byte[]>());
                }
            }
        }

        /// <summary>
        /// Reads an empty string until the script editor has been created; setting it creates the
        /// editor if needed and, like loading a module, does not mark the control dirty.
        /// </summary>
        public string ScriptCode
        {
            get { return GetText(ScriptCodePart.Script); }
            set { SetText(ScriptCodePart.Script, value); }
        }

        public string LocalCode
        {
            get { return GetText(ScriptCodePart.LocalCode); }
        }

        public string Constructor
        {
            get { return GetText(ScriptCodePart.Constructor); }
        }

        public string Destructor
        {
            get { return GetText(ScriptCodePart.Destructor); }
        }

        /// <summary>
        /// True once the user changed a section, the usings or the references.
        /// </summary>
        public bool Dirty
        {
            get { return m_dirty; }
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
        }

        public bool IsTextSelected
        {
            // True only when the tab in view, or the script editor when no tab is selected, has a
            // non-empty selection.
            get { return ActiveEditor != null && !string.IsNullOrEmpty(ActiveEditor.Selection.Text); }
        }

        /// <summary>
        /// The editor settings page registered by the assembly initializer.
        /// </summary>
        private static ScriptEditorGlobalConfigurationItem Settings
        {
            get { return GlobalConfiguration.GetItem(typeof(ScriptEditorGlobalConfigurationItem)) as ScriptEditorGlobalConfigurationItem; }
        }

        private Scintilla ActiveEditor
        {
            // Falls back to the script editor when no tab is selected, for example before
            // LoadScriptInTabs has run; GetEditor creates that editor if it does not exist yet.
            get { return m_tabs.SelectedTab != null ? (Scintilla)m_tabs.SelectedTab.Tag : GetEditor(ScriptCodePart.Script); }
        }

        #endregion

        #region Sections

        /// <summary>
        /// Builds the tabs of the sections that SectionsView shows; the script section is shown unless
        /// the sections are TabSeparated.
        /// </summary>
        public void LoadScriptInTabs()
        {
            // Only the pages are removed; the editors stay in m_editors and keep their text for
            // the tabs added below.
            m_tabs.TabPages.Clear();
            // TabSeparated (a web service's editor): the module has no script of its own, only its local code, start and stop, each in a tab.
            bool separated = (SectionsView & ScriptSectionsView.TabSeparated) != 0;
            if (!separated)
                AddTab(ScriptCodePart.Script, Resources.Strings.TabScript);
            // With OnlyUserCode or AllineTabsWithoutTitles set, none of the local code, start or
            // stop tabs is added. For example, All (0xF) gives four tabs, script first;
            // TabSeparated alone gives local code, start and stop; TabSeparated together with
            // OnlyUserCode gives no tab at all.
            bool onlyUserCode = (SectionsView & (ScriptSectionsView.OnlyUserCode | ScriptSectionsView.AllineTabsWithoutTitles)) != 0;
            // Other (an object script's editor) stands for the sections other than the script: local code, start and stop.
            bool other = separated || (SectionsView & ScriptSectionsView.Other) != 0;
            if (!onlyUserCode)
            {
                if (other || (SectionsView & ScriptSectionsView.LocalCode) != 0)
                    AddTab(ScriptCodePart.LocalCode, Resources.Strings.TabLocalCod);
                if (other || (SectionsView & ScriptSectionsView.Start) != 0)
                    AddTab(ScriptCodePart.Constructor, Resources.Strings.TabConstructor);
                if (other || (SectionsView & ScriptSectionsView.Stop) != 0)
                    AddTab(ScriptCodePart.Destructor, Resources.Strings.TabDestructor);
            }
        }

        private void AddTab(ScriptCodePart part, string title)
        {
            // The editor is reused if it already exists, so a section keeps its text when it is
            // moved to a newly built page.
            Scintilla editor = GetEditor(part);
            var page = new TabPage(title) { Tag = editor };
            editor.Dock = DockStyle.Fill;
            page.Controls.Add(editor);
            m_tabs.TabPages.Add(page);
        }

        /// <summary>
        /// Creates a section's editor on first request and returns the same instance afterwards.
        /// Font and margin widths are read from the settings only at creation, so later changes to
        /// the settings do not reach editors that already exist.
        /// </summary>
        private Scintilla GetEditor(ScriptCodePart part)
        {
            Scintilla editor;
            if (!m_editors.TryGetValue(part, out editor))
            {
                editor = new Scintilla();
                var settings = Settings;
                if (settings != null)
                {
                    editor.Font = settings.EditorFont;
                    // The margins of line numbers and of breakpoints, as the debugger's viewer sizes them.
                    editor.Margins.Margin0.Width = settings.ShowLineNumbers ? 30 : 0;
                    editor.Margins.Margin1.Width = settings.ShowBreakpoints ? 15 : 0;
                }
                editor.TextChanged += OnTextChanged;
                // Every insertion and deletion becomes its own undo command; RegisterUndo drops
                // the ones made while text is loaded or while the undo manager reports an
                // operation in progress.
                editor.TextInserted += (sender, e) => RegisterUndo(new InsertTextUndoCommand(editor, e));
                editor.TextDeleted += (sender, e) => RegisterUndo(new DeleteTextUndoCommand(editor, e));
                editor.KeyDown += OnEditorKeyDown;
                // Only the script section gets a clickable breakpoint margin, so breakpoints can
                // be set only in the script, matching the CodePart written in OnMarginClick.
                if (part == ScriptCodePart.Script)
                {
                    editor.Margins.Margin1.IsClickable = true;
                    editor.MarginClick += OnMarginClick;
                }
                m_editors.Add(part, editor);
            }
            return editor;
        }

        private string GetText(ScriptCodePart part)
        {
            Scintilla editor;
            // A section whose editor was never created reads as an empty string rather than
            // creating an editor.
            return m_editors.TryGetValue(part, out editor) ? editor.Text : string.Empty;
        }

        private void SetText(ScriptCodePart part, string text)
        {
            // The flag is cleared in finally so that a failing assignment cannot leave later user
            // edits unrecorded and not marked dirty.
            m_loading = true;
            try
            {
                // A null text is stored as an empty string.
                GetEditor(part).Text = text ?? string.Empty;
            }
            finally
            {
                m_loading = false;
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            if (!m_loading)
            {
                m_dirty = true;
            }
        }

        private void RegisterUndo(ScintillaUndoCommand command)
        {
            if (m_loading || UndoManager.Instance.IsInOperation)
            {
                return;
            }
            UndoPolicy policy = UndoPolicy.Current;
            // Each edit is begun as a transaction of the current undo policy and committed at
            // once; disposing the transaction after Commit ends it.
            using (var transaction = new Transaction(policy.BeginTransaction(command), policy))
            {
                transaction.Commit();
            }
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Space opens completion for all code parts in the editor that raised the key;
            // marking the key handled keeps the editor from also processing it.
            if (e.Control && e.KeyCode == Keys.Space)
            {
                m_intellisense.Complete((Scintilla)sender, SimpleIntellisense.CodePart.All, false);
                e.Handled = true;
            }
            else if (e.Control && e.KeyCode == Keys.S)
            {
                // Ctrl+S only raises ScriptNeedSave; saving and calling ResetDirty are left to the
                // handler.
                ScriptNeedSave?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
            }
        }

        public void ResetDirty()
        {
            m_dirty = false;
        }

        #endregion

        #region Usings and references

        public string[] GetUsing()
        {
            return m_usings.ToArray();
        }

        public string[] GetReferences()
        {
            return m_references.ToArray();
        }

        public IDictionary<Guid, string> GetWebReferences()
        {
            // A copy, so changes the caller makes do not alter the editor's web references;
            // GetUsing and GetReferences likewise return new arrays.
            return new Dictionary<Guid, string>(m_webReferences);
        }

        private void EditReferences()
        {
            // The web service owner is looked up from the module's client; without a module or an
            // owner, the dialog gets an empty descriptor and web support is turned off.
            IWebSvcScript webOwner = m_scriptModule != null ? Helpers.WebServiceScriptHelper.GetWebServicesOwner(m_scriptModule.Client) : null;
            using (var form = new ReferencesForm(webOwner != null ? webOwner.GetWebServicesDescriptor() : new Dictionary<Guid, string>()))
            {
                form.WebSupport = webOwner != null && webOwner.IsWebScriptEnabled;
                form.WebOwnerName = webOwner != null ? webOwner.WebOwnerName : string.Empty;
                form.Assemblies = m_references.ToArray();
                form.WebServices = m_webReferences;
                // The dialog opens even in read-only state, but its result is kept only when the
                // control is editable; accepting replaces the references and marks the control
                // dirty.
                if (form.ShowDialog(this) == DialogResult.OK && !m_isReadOnly)
                {
                    m_references = new List<string>(form.Assemblies);
                    m_webReferences = new Dictionary<Guid, string>(form.WebServices);
                    m_dirty = true;
                }
            }
        }

        #endregion

        #region Breakpoints

        /// <summary>
        /// Shows the module's breakpoints of this script (ScriptAlgorithmId) in the margin.
        /// </summary>
        public void LoadBreakPoints()
        {
            m_breakpoints.Clear();
            if (m_scriptModule != null && m_scriptModule.Breakpoints != null)
            {
                // Only breakpoints whose AlgorithmId equals ScriptAlgorithmId are kept, and each
                // one is cloned, so toggling them here leaves the module's list unchanged until
                // GetScriptBreakpoints is read.
                m_breakpoints.AddRange(m_scriptModule.Breakpoints.Where(b => b.AlgorithmId == ScriptAlgorithmId).Select(b => (Breakpoint)b.Clone()));
            }
            RefreshBreakpointMarkers();
        }

        /// <summary>
        /// Stops following margin clicks until the next LoadBreakPoints.
        /// </summary>
        public void UnAdvaceBreakpointsEvents()
        {
            // Empties the edited breakpoints and removes every marker from the script margin, so a
            // following GetScriptBreakpoints returns only the breakpoints of other scripts.
            m_breakpoints.Clear();
            RefreshBreakpointMarkers();
        }

        /// <summary>
        /// The module's breakpoints with those of this script replaced by the ones edited here.
        /// </summary>
        public IList<Breakpoint> GetScriptBreakpoints()
        {
            var result = new List<Breakpoint>();
            if (m_scriptModule != null && m_scriptModule.Breakpoints != null)
            {
                // Breakpoints of other scripts are kept as the module holds them and come first;
                // this script's edited clones follow. For example, a module with two breakpoints
                // for another script and one for this script, after a second line is clicked here,
                // gives the two others followed by the two edited here.
                result.AddRange(m_scriptModule.Breakpoints.Where(b => b.AlgorithmId != ScriptAlgorithmId));
            }
            result.AddRange(m_breakpoints);
            return result;
        }

        private void OnMarginClick(object sender, MarginClickEventArgs e)
        {
            var settings = Settings;
            // Clicks are ignored in read-only state, without a module, or when the settings hide
            // breakpoints; when no settings item is registered, clicks are still handled.
            if (m_isReadOnly || m_scriptModule == null || (settings != null && !settings.ShowBreakpoints))
            {
                return;
            }
            // Scintilla numbers lines from 0 and breakpoints from 1: a click on the first line
            // toggles a breakpoint with LineNumber 1, which RefreshBreakpointMarkers draws on
            // Lines[0].
            int lineNumber = e.Line.Number + 1;
            // A click on a line that already has a breakpoint removes it; otherwise a new enabled
            // one is added, so each line holds at most one breakpoint.
            Breakpoint existing = m_breakpoints.Find(b => b.LineNumber == lineNumber);
            if (existing != null)
            {
                m_breakpoints.Remove(existing);
            }
            else
            {
                m_breakpoints.Add(new Breakpoint
                {
                    State = true,
                    CodePart = ScriptCodePart.Script,
                    LineNumber = lineNumber,
                    ScriptModuleId = m_scriptModule.Id,
                    AlgorithmId = ScriptAlgorithmId,
                    AlgorithmName = ScriptAlgorithm != null ? ScriptAlgorithm.Name : ScriptClientName
                });
            }
            m_dirty = true;
            RefreshBreakpointMarkers();
        }

        private void RefreshBreakpointMarkers()
        {
            Scintilla editor = GetEditor(ScriptCodePart.Script);
            // Marker 0 is removed from every line and then drawn again from m_breakpoints, so the
            // margin always shows exactly the edited list.
            editor.Markers.DeleteAll(0);
            foreach (Breakpoint breakpoint in m_breakpoints)
            {
                editor.Lines[breakpoint.LineNumber - 1].AddMarker(0);
            }
        }

        #endregion

        #region Checking

        /// <summary>
        /// Checks the text of every tab with the module's script checker and lists the errors.
        /// </summary>
        public bool Check(bool showErrorMessageBoxes)
        {
            // The error list is cleared first, so with no checker it stays empty and the result is
            // true.
            ClearErrorList();
            if (ScriptChecker == null)
            {
                return true;
            }
            if (m_scriptModule != null)
            {
                // A checker compiles the copy of the module it takes when made: one made from a copy holding the tabs' texts.
                var module = (ScriptModule)m_scriptModule.Clone();
                module.LocalCodeUser = LocalCode;
                module.ConstructorUser = Constructor;
                module.DestructorUser = Destructor;
                module.Client = m_scriptModule.Client;
                module.ScriptAssembly = m_scriptModule.ScriptAssembly;
                // This replaces any checker set from outside for every later check while a module
                // is loaded; only without a module is the ScriptChecker assigned by the caller
                // used as it is.
                ScriptChecker = module.CreateScriptChecker();
            }
            ScriptChecker.ShowErrorMessageBoxes = showErrorMessageBoxes;
            // The script section is passed to the checker directly rather than through the module
            // copy.
            ScriptChecker.SetScriptCode(ScriptCode);
            bool result = ScriptChecker.Validate();
            foreach (ErrorInfo error in ScriptChecker.ScriptError.GetErrors())
            {
                // Rows show the line within its section (LineInPart), not a line of the whole
                // generated code.
                m_errors.Items.Add(new ListViewItem(new[] { error.LineInPart.ToString(), error.ErrorNumber, error.Description }));
            }
            return result;
        }

        public void ClearErrorList()
        {
            m_errors.Items.Clear();
        }

        #endregion

        #region Read-only and clipboard

        public void SetReadOnlyState(bool isReadOnly)
        {
            m_isReadOnly = isReadOnly;
            // Applies to the editors that exist at this moment; m_isReadOnly also blocks margin
            // clicks, reference edits and cutting.
            foreach (Scintilla editor in m_editors.Values)
            {
                editor.NativeInterface.SetReadOnly(isReadOnly);
            }
        }

        /// <summary>
        /// Read-only while the state object is read-only.
        /// </summary>
        public void SetReadOnlyState(IReadOnlyState state)
        {
            SetReadOnlyState(state, null);
        }

        /// <summary>
        /// Read-only when the state object is read-only or any of the named properties is.
        /// </summary>
        public void SetReadOnlyState(IReadOnlyState state, string[] propertyNames)
        {
            // A null state means editable, and a null name list means only state.IsReadOnly
            // counts. For example, a state that is not read-only itself but reports "Script"
            // read-only makes the editors read-only when called with { "Script" }.
            bool isReadOnly = state != null && (state.IsReadOnly || (propertyNames ?? new string[0]).Any(state.GetPropertyReadOnlyState));
            SetReadOnlyState(isReadOnly);
        }

        public void CopySelectedText()
        {
            if (IsTextSelected)
            {
                System.Windows.Forms.Clipboard.SetText(ActiveEditor.Selection.Text);
            }
        }

        public void CutSelectedText()
        {
            // Cutting copies the selection to the clipboard and then clears it from the active
            // editor; in read-only state nothing happens, while copying still works.
            if (IsTextSelected && !m_isReadOnly)
            {
                System.Windows.Forms.Clipboard.SetText(ActiveEditor.Selection.Text);
                ActiveEditor.Selection.Clear();
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Completion is disposed only on explicit disposal; the editors are disposed with
                // the tab pages that hold them.
                m_intellisense.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
