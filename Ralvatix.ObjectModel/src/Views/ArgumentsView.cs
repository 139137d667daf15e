/*
 * Keeps a single arguments tool window in step with whatever the active document editor reports as
 * selected, and provides an editor view for one script module. ArgumentsView listens to the editor
 * manager and moves its SelectedItemChanged subscription from the old editor to the new one. Every
 * change goes through a 100 ms one-shot timer, which asks the editor for an IArgumentHolder and
 * hands it to the arguments control. ScriptTextEditorViewBase wraps a script editor control for a
 * ScriptModule, copies the editor's code parts back into the module on save, answers edit commands
 * and rebuilds its script checker whenever the module's arguments change. Its GetSelectedItem
 * returns the module's client, which the arguments window shows when that client is an
 * IArgumentHolder.
 */
namespace Ralvatix.ObjectModel.Views
{
    #region Using Directives

    using System;
    using System.Collections;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.Scripting;
    using Ralvatix.InterfaceProvider;
    using System.Windows.Forms;
    using Ralvatix.InterfaceProvider.Interfaces;

    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Resources;
    using System.Drawing;

    #endregion

    #region public sealed class ArgumentsView

    #region Public Class Definition

    /// <summary>
    /// Only one instance exists, reached through Instance; it must be disposed to detach from the
    /// editor manager.
    /// </summary>
    public sealed class ArgumentsView : IDisposable
    {
        #region Common

        /// <summary>
        /// Built when the type initializes. Its constructor reads Shell.Instance.EditorManager, so
        /// the shell must already exist.
        /// </summary>
        public static readonly ArgumentsView Instance = new ArgumentsView();

        /// <summary>
        /// Null until Show runs; SetWindowText does nothing before then.
        /// </summary>
        private IWnd m_window;
        /// <summary>
        /// Owned by this view for its whole life: windows are told not to dispose it, and only
        /// Dispose does.
        /// </summary>
        private readonly ArgumentsControl m_argumentsControl = new ArgumentsControl();
        /// <summary>
        /// The editor named by the last selection change; read when the timer fires.
        /// </summary>
        private IEditor _selectedEditor;
        /// <summary>
        /// One-shot refresh: SetSelectedItem starts it and the tick stops it. Starting a Windows
        /// Forms timer that is already running does not reset it. So changes at 0, 30 and 80 ms
        /// lead to one refresh at 100 ms, using the editor from the 80 ms change.
        /// </summary>
        private readonly Timer _refreshTimer = new Timer();

        /// <summary>
        /// Subscribes to the editor manager for the view's whole life; Dispose removes these
        /// handlers.
        /// </summary>
        private ArgumentsView()
        {

            EditorManager em = Shell.Instance.EditorManager;
            em.DocumentEditorChanging += new Ralvatix.InterfaceProvider.EditorManagerEventHandler(OnEditorChanging);
            em.DocumentEditorChanged += new Ralvatix.InterfaceProvider.EditorManagerEventHandler(OnEditorChanged);
            em.EditorClosed += new Ralvatix.InterfaceProvider.EditorManagerEventHandler(OnDocumentClosed);
            em.EditorsSaving += new EventHandler(OnEditorsSaving);
            SetWindowText();

            _refreshTimer.Interval = 100;
            _refreshTimer.Tick += OnTimer_Tick;

            // A document opened before the view was first shown raised its change before the view listened.
            Subscribe(em.ActiveDocumentEditor);
            if (em.ActiveDocumentEditor != null)
                SetSelectedItem(em.ActiveDocumentEditor.Editor);
        }

        // Operations
        public void Show()
        {
            // Each call asks the shell for a window with the same Id and the same control, and
            // stores the result in m_window.
            m_argumentsControl.Dock = DockStyle.Fill;

            WindowInfo wndInfo = new WindowInfo();
            wndInfo.Id = new Guid("{48EB33B3-B9BC-40f0-B4C5-47614696C9ED}");
            wndInfo.Text = Strings.Arguments;
            wndInfo.Control = m_argumentsControl;
            wndInfo.Cookie = Instance;
            wndInfo.DoNotDisposeControl = true;
            // Closing only hides the window, and DoNotDisposeControl keeps the control alive.
            wndInfo.CloseAction = CloseAction.HideOnly;
            wndInfo.DockState = DockState.DockBottom;
            wndInfo.WindowType = WindowType.Float;
            wndInfo.Icon = LR.GetIcon("argumWnd.ico").ToBitmap();
            m_window = Shell.Instance.CreateWnd(wndInfo);
            m_window.Show();
            // Called again here because calls made before the window existed returned without
            // setting the caption.
            SetWindowText();
        }

        /// <summary>
        /// Forwards to the arguments control, which decides the result.
        /// </summary>
        public bool FixBindTrouble(Ralvatix.Tools.Scripting.Arguments.Argument argument)
        {
            return m_argumentsControl.FixBindTrouble(argument);
        }

        #region IDisposable Members

        /// <summary>
        /// The control and the timer go first. Handler removal is skipped if the shell or its
        /// editor manager is already gone. Removing with a new delegate works because delegates
        /// compare by target and method.
        /// </summary>
        public void Dispose()
        {
            if (m_argumentsControl != null)
                m_argumentsControl.Dispose();

            _refreshTimer.Dispose();

            IShell sh = Shell.Instance;
            if (sh == null)
            {
                return;
            }

            EditorManager em = sh.EditorManager;
            if (em == null)
            {
                return;
            }

            em.DocumentEditorChanging -= new Ralvatix.InterfaceProvider.EditorManagerEventHandler(OnEditorChanging);
            em.DocumentEditorChanged -= new Ralvatix.InterfaceProvider.EditorManagerEventHandler(OnEditorChanged);
            em.EditorClosed -= new Ralvatix.InterfaceProvider.EditorManagerEventHandler(OnDocumentClosed);
            em.EditorsSaving -= new EventHandler(OnEditorsSaving);
        }
        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Paired with OnEditorChanged: the old editor is detached before the new one is attached,
        /// so its selection changes stop reaching the view.
        /// </summary>
        private void OnEditorChanging(object sender, Ralvatix.InterfaceProvider.EditorManagerEventArgs e)
        {
            Unsubscribe(e.OldEditor);
        }

        /// <summary>
        /// A null new editor clears the stored editor; the tick then falls back to the active
        /// document's editor, if there is one.
        /// </summary>
        private void OnEditorChanged(object sender, Ralvatix.InterfaceProvider.EditorManagerEventArgs e)
        {
            Subscribe(e.NewEditor);
            SetSelectedItem(e.NewEditor == null ? null : e.NewEditor.Editor);
        }

        #pragma warning disable IDE0060 // Удалите неиспользуемый параметр
        /// <summary>
        /// The sender is the editor whose selection changed. A sender that is not an IEditor
        /// becomes null and leads to the same fallback.
        /// </summary>
        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            SetSelectedItem(sender as IEditor);
        }
        #pragma warning restore IDE0060 // Удалите неиспользуемый параметр

        /// <summary>
        /// Has the arguments control commit its pending data before any editor saves, so a value
        /// still being edited is not left out.
        /// </summary>
        private void OnEditorsSaving(object sender, EventArgs e)
        {
            m_argumentsControl.CommitData();
        }

        #pragma warning disable IDE0060 // Удалите неиспользуемый параметр
        /// <summary>
        /// Only the old editor's handler is removed. The refresh then shows the active document's
        /// editor, or nothing if there is none.
        /// </summary>
        private void OnDocumentClosed(object sender, Ralvatix.InterfaceProvider.EditorManagerEventArgs e)
        {
            Unsubscribe(e.OldEditor);
            SetSelectedItem(null);
        }
        #pragma warning restore IDE0060 // Удалите неиспользуемый параметр

        /// <summary>
        /// Stopping first makes each start yield exactly one tick. The stored editor is tried
        /// first, then the active document's editor, so a null or non-holder selection still shows
        /// something while a document is active.
        /// </summary>
        private void OnTimer_Tick(object sender, EventArgs e)
        {
            _refreshTimer.Stop();
            var argumentHolder = GetSelectedItem(_selectedEditor);
            if (argumentHolder == null && Shell.Instance.EditorManager.ActiveDocumentEditor != null)
                argumentHolder = GetSelectedItem(Shell.Instance.EditorManager.ActiveDocumentEditor.Editor);
            m_argumentsControl.ArgumentHolder = argumentHolder;
            SetWindowText();
        }

        /// <summary>
        /// Windows without an inner Editor are ignored; Unsubscribe mirrors this.
        /// </summary>
        private void Subscribe(Ralvatix.InterfaceProvider.Interfaces.IWnd editor)
        {
            if (editor == null)
                return;

            if (editor.Editor != null)
            {
                editor.Editor.SelectedItemChanged += OnSelectedItemChanged;
            }
        }

        private void Unsubscribe(Ralvatix.InterfaceProvider.Interfaces.IWnd editor)
        {
            if (editor == null)
                return;

            if (editor.Editor != null)
            {
                editor.Editor.SelectedItemChanged -= OnSelectedItemChanged;
            }
        }

        /// <summary>
        /// Without a named holder the caption is just Strings.Arguments. With a holder whose
        /// FullName is "Pump1", it becomes Strings.Arguments, a space, a dash, a space and "Pump1".
        /// </summary>
        private void SetWindowText()
        {
            if (m_window == null)
                return;

            var named = m_argumentsControl.ArgumentHolder as INamed;
            if (named == null)
                m_window.Text = Strings.Arguments;
            else
                m_window.Text = string.Format("{0} - {1}", Strings.Arguments, named.FullName);
        }

        /// <summary>
        /// Only records the editor and starts the timer; the control itself is updated on the tick.
        /// </summary>
        private void SetSelectedItem(IEditor editor)
        {
            _selectedEditor = editor;
            _refreshTimer.Start();
        }

        /// <summary>
        /// Passing the shared ArgumentsViewContext tells the editor the request comes from this
        /// view. A result that is not an IArgumentHolder becomes null.
        /// </summary>
        static IArgumentHolder GetSelectedItem(IEditor editor)
        {
            return editor == null ?
                null :
                editor.GetSelectedItem(ArgumentsViewContext.Instance) as IArgumentHolder;
        }
        #endregion
    }

    #region Private ArgumentsViewContext Class Definition

    /// <summary>
    /// The private constructor allows only the Instance object. It has no members and serves as the
    /// context value passed to GetSelectedItem.
    /// </summary>
    sealed class ArgumentsViewContext
    {
        private ArgumentsViewContext()
        {
        }

        public static readonly ArgumentsViewContext Instance = new ArgumentsViewContext();
    }

    #endregion
    #endregion
    #endregion


    #region public class ScriptTextEditorViewBase : IEditor, ICommandSink

    #region Public Class Definition

    /// <summary>
    /// One view per ScriptModule. Dispose must run to detach it from the module's arguments and
    /// from the project.
    /// </summary>
    public class ScriptTextEditorViewBase : IEditor, ICommandSink
    {
        #region Static Common

        #region Comamnds GUID
        /// <summary>
        /// Command identities are compared with Command.GUID. Cut, Copy, Paste and Delete are
        /// handled only when the command's group is EditGroup; SaveAll is handled in any group.
        /// </summary>
        private static readonly Guid CutCommand = new Guid("84577CA6-E415-4C95-84A6-AA26E5AB9980");
        private static readonly Guid CopyCommand = new Guid("62DCD531-2FA9-473B-B072-03219EEF45C4");
        private static readonly Guid PasteCommand = new Guid("DAA639DA-F6BC-43E3-BD3B-29F9D2670CFE");
        private static readonly Guid DeleteCommand = new Guid("BBBF21A4-5585-4DE7-B0AE-B56E227E76EA");
        private static readonly Guid SaveAllCommand = new Guid("2061D971-095B-4610-8444-325FDA5F70D8");
        #endregion

        #region Groups defining
        private static readonly Guid EditGroup = new Guid("474D6710-BBDC-4987-BA38-CAB03315CD47");
        #endregion

        #endregion

        private readonly Ralvatix.Tools.Scripting.ScriptEditor.ScriptEditorControlEx m_editorControl;
        private readonly Ralvatix.Tools.Scripting.ScriptModule m_scriptModule;

        #region Common

        /// <summary>
        /// Both arguments are checked, and the title must be non-empty. The working directory is
        /// the folder of the project file. The read-only state follows the client, under the key
        /// "ScriptModule", only when the module has a client.
        /// </summary>
        public ScriptTextEditorViewBase(Ralvatix.Tools.Scripting.ScriptModule scriptModule, string scriptTitle)
        {
            Constraints.CheckNotNull(scriptModule, "scriptModule");
            Constraints.CheckNotNullOrEmpty(scriptTitle, "scriptTitle");

            m_scriptModule = scriptModule;
            m_editorControl = new Ralvatix.Tools.Scripting.ScriptEditor.ScriptEditorControlEx();
            m_editorControl.Dock = DockStyle.Fill;
            ((Control)m_editorControl).Text = scriptTitle;
            m_editorControl.WorkingDirectory = System.IO.Path.GetDirectoryName(Ralvatix.ObjectModel.ProjectManaging.Project.Instance.FileName);

            if (scriptModule.Client != null)
                m_editorControl.SetReadOnlyState(scriptModule.Client, new[] { "ScriptModule" });

            // A checker is made from the module only when the control has none.
            if (m_editorControl.ScriptChecker == null)
                m_editorControl.ScriptChecker = m_scriptModule.CreateScriptChecker();
            // The checker compiles a copy of the module as it was made, so an argument added or
            // changed in the arguments window while the editor is open makes a new one.
            if (m_scriptModule.ArgumentEngine != null)
                m_scriptModule.ArgumentEngine.ArgumentsChanged += OnArgumentsChanged;

            m_editorControl.ScriptNeedSave += new EventHandler(ScriptNeedSave);
            Project.Instance.ProjectDesignModeChanged += ProjectDesignModeChanged;

            if (SelectedItemChanged != null)
                SelectedItemChanged(this, EventArgs.Empty);
        }

        public Ralvatix.Tools.Scripting.ScriptModule ScriptModule
        {
            get { return m_scriptModule; }
        }

        public Ralvatix.Tools.Scripting.ScriptEditor.ScriptEditorControlEx EditorControl
        {
            get { return m_editorControl; }
        }

        public bool IsDirty
        {
            get { return m_editorControl.Dirty; }
        }

        /// <summary>
        /// Each read runs a fresh check on the editor. It is true when the checker then reports at
        /// least one error.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                m_editorControl.Check(false);
                return m_editorControl.ScriptChecker.ScriptError.ErrorCount > 0;
            }
        }

        /// <summary>
        /// Saves only when the editor is dirty and the client, if any, is not read-only.
        /// ResetDirty runs last, so if any copy step throws, the editor stays dirty.
        /// </summary>
        public virtual void Save()
        {
            if (m_editorControl.Dirty && (m_scriptModule.Client == null || !m_scriptModule.Client.IsReadOnly))
            {
                m_scriptModule.DestructorUser = m_editorControl.Destructor;
				m_scriptModule.ConstructorUser = m_editorControl.Constructor;
                m_scriptModule.LocalCodeUser = m_editorControl.LocalCode;
                m_scriptModule.SetImports(m_editorControl.GetUsing());
                m_scriptModule.SetUserReferences(m_editorControl.GetReferences());
                m_scriptModule.SetUserWebServiceReferences(m_editorControl.GetWebReferences());
                m_scriptModule.Breakpoints = m_editorControl.GetScriptBreakpoints();

                m_editorControl.ResetDirty();
            }
        }

        #endregion

        #region IEditor Members
        public event EventHandler SelectedItemChanging;
        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Ignores context and returns the module's client, which may be null. ArgumentsView shows
        /// that client when it is an IArgumentHolder.
        /// </summary>
        public virtual object GetSelectedItem(object context)
        {
            return this.m_scriptModule.Client;
        }

        /// <summary>
        /// Wraps that single item, even a null one, in a one-element array.
        /// </summary>
        public virtual Ralvatix.Tools.PropertyGridCustomize.ComplexObject[] GetSelectedItems(object context)
        {
            return new[] { new Ralvatix.Tools.PropertyGridCustomize.ComplexObject(new ArrayList { this.GetSelectedItem(context) }) };
        }

        public Ralvatix.Tools.UndoServices.UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Undoes the constructor's subscriptions, then disposes the control.
        /// </summary>
        public void Dispose()
        {
            if (m_scriptModule.ArgumentEngine != null)
                m_scriptModule.ArgumentEngine.ArgumentsChanged -= OnArgumentsChanged;
            if (Project.Instance != null)
                Project.Instance.ProjectDesignModeChanged -= ProjectDesignModeChanged;
            if (m_editorControl != null)
                m_editorControl.Dispose();
        }
        #endregion

        #region ICommandSink Members
        #region Event Handlers

        /// <summary>
        /// SaveAll is tested before the group, so it saves from any group. Within the edit group
        /// only Cut and Copy act on the editor; other commands return without action.
        /// </summary>
        public void OnCommand(Command cmd)
        {
            Constraints.CheckNotNull(cmd, "cmd");

            if (cmd.GUID.Equals(SaveAllCommand)) { Save(); return; }

            if (cmd.GroupCommand.GUID.Equals(EditGroup))
            {
                if (cmd.GUID.Equals(CutCommand)) { EditorControl.CutSelectedText(); return; }
                if (cmd.GUID.Equals(CopyCommand)) { EditorControl.CopySelectedText(); return; }
                return;
            }

        }

        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            return false;
        }

        /// <summary>
        /// Reports every command as handled here, while OnUIUpdate decides which ones are enabled.
        /// </summary>
        public bool CheckCommand(Command cmd)
        {
            return true;
        }

        #pragma warning disable IDE1006 // Стили именования
        #pragma warning disable IDE0060 // Удалите неиспользуемый параметр
        /// <summary>
        /// Save itself skips clean editors and read-only clients.
        /// </summary>
        void ScriptNeedSave(object sender, EventArgs e)
        {
            Save();
        }
        #pragma warning restore IDE0060 // Удалите неиспользуемый параметр
        #pragma warning restore IDE1006 // Стили именования

        /// <summary>
        /// Order matters. A disposed editor leaves the command untouched, and a read-only client
        /// then disables everything but Copy. With a read-only client and text selected, for
        /// example, Cut is disabled and Copy enabled. Delete is always disabled, and Paste needs
        /// only a shell.
        /// </summary>
        public void OnUIUpdate(Command cmd)
        {
            Constraints.CheckNotNull(cmd, "cmd");

            if (cmd.GroupCommand.GUID.Equals(EditGroup))
            {
                if (EditorControl.IsDisposed)
                    return;

                IShell sh = Shell.Instance;
                if (m_scriptModule.Client != null && m_scriptModule.Client.IsReadOnly && !cmd.GUID.Equals(CopyCommand))
                    { cmd.Enabled = false; return; }

                if (cmd.GUID.Equals(CutCommand))
                {
                    if (sh == null || !EditorControl.IsTextSelected)
                        { cmd.Enabled = false; return; }
                    cmd.Enabled = true;
                    return;
                }

                if (cmd.GUID.Equals(CopyCommand))
                {
                    if (sh == null || !EditorControl.IsTextSelected)
                        { cmd.Enabled = false; return; }
                    cmd.Enabled = true;
                    return;
                }

                if (cmd.GUID.Equals(DeleteCommand))
                {
                    cmd.Enabled = false;
                    return;
                }

                if (cmd.GUID.Equals(PasteCommand))
                {
                    if (sh == null)
                        { cmd.Enabled = false; return; }
                    cmd.Enabled = true;
                    return;
                }
            }
        }

        /// <summary>
        /// A new checker is built from the module so that it reflects the changed argument list.
        /// </summary>
        void OnArgumentsChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
        {
            m_editorControl.ScriptChecker = m_scriptModule.CreateScriptChecker();
        }

        #pragma warning disable IDE0060 // Удалите неиспользуемый параметр
        /// <summary>
        /// Uses the client when there is one; otherwise the sender must be an IReadOnlyState, or
        /// the cast throws.
        /// </summary>
        void ProjectDesignModeChanged(object sender, EventArgs e)
        {
            EditorControl.SetReadOnlyState(this.m_scriptModule.Client ?? (IReadOnlyState)sender, new[] { "ScriptModule" });
        }
        #pragma warning restore IDE0060 // Удалите неиспользуемый параметр

        #endregion

        #endregion
    }

    #endregion
    #endregion
}
