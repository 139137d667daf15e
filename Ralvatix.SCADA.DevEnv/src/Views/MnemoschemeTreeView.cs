/*
 * Keeps one dockable tree of primitives in step with whichever mnemoscheme editor is active in the
 * shell. Show builds the PrimitivesTree window and hooks the editor manager's change and close
 * events, and SetupFromEditor binds the tree to the active MnemoschemePresentationControl. If that
 * control's mnemoscheme has not loaded yet, binding waits for PresentationOpened. A tree view
 * state is kept for each editor window, saved when switching away and restored by
 * ActivateMnemoscheme. Closing the tree window, closing the bound editor, or Dispose detaches the
 * handlers on the current control and its owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Design;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Devenv.Resources;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.SCADA.Devenv.Views
{
    internal class MnemoschemeTreeView : IShellComponent, ICommandSink, IDisposable
    {
        #region Singltone

        /// <summary>
        /// Created once, on first use of the class; the constructor registers it with
        /// Shell.Instance, and Dispose unregisters it.
        /// </summary>
        private static readonly MnemoschemeTreeView s_instance = new MnemoschemeTreeView();

        private MnemoschemeTreeView()
        {
            Shell.Instance.Advise(this);
        }

        #region Public properties

        public static MnemoschemeTreeView Instance
        {
            get
            {
                return s_instance;
            }
        }

        #endregion

        #region IShellComponent

        /// <summary>
        /// The view takes no shell commands: CheckCommand and OnInitContextMenu return false, and
        /// the other hooks do nothing.
        /// </summary>
        public void OnCommand(Command cmd)
        {
        }

        public bool CheckCommand(Command cmd)
        {
            return false;
        }

        public void OnUIUpdate(Command cmd)
        {
        }

        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
        {
            return false;
        }

        #endregion

        #endregion

        /// <summary>
        /// Repeats the control teardown of OnWndClosed and also unregisters from the shell, but it
        /// neither saves tree state nor clears m_window.
        /// </summary>
        public void Dispose()
        {
            if (m_mnemoschemeControl != null)
            {
                m_mnemoschemeControl.PresentationOpened -= OnOpenedPresentation;

                if (m_mnemoschemeControl.Owner != null)
                    m_mnemoschemeControl.Owner.NameChanged -= Presentation_NameChanged;

                UnAdvise();

                m_mnemoschemeControl = null;
            }

            Shell.Instance.UnAdvise(this);
            Shell.Instance.EditorManager.DocumentEditorChanged -= OnDocumentEditorChanged;
            Shell.Instance.EditorManager.EditorClosed -= OnEditorClosed;

            if (m_window != null)
                m_window.Activated -= m_window_Activated;

            if (m_primitivesTree != null)
                m_primitivesTree.Dispose();
        }

        #region IShellComponent

        public void OnLoad()
        { }

        public void OnDisplayProperty(object o)
        { }

        public void OnWndActivated(IWnd wnd)
        { }

        /// <summary>
        /// Windows other than the tree's own are ignored. Tree state is saved while
        /// m_primitivesTree still exists, and only then is the tree disposed. The fields are
        /// cleared so that the next ShowView builds a fresh window.
        /// </summary>
        public void OnWndClosed(IWnd wnd)
        {
            if (wnd == m_window)
            {
                if (m_mnemoschemeControl != null)
                {
                    m_mnemoschemeControl.PresentationOpened -= OnOpenedPresentation;

                    if (m_mnemoschemeControl.Owner != null)
                        m_mnemoschemeControl.Owner.NameChanged -= Presentation_NameChanged;

                    UnAdvise();

                    m_mnemoschemeControl = null;
                }

                Shell.Instance.EditorManager.DocumentEditorChanged -= OnDocumentEditorChanged;
                Shell.Instance.EditorManager.EditorClosed -= OnEditorClosed;

                if (m_currentState != null && m_primitivesTree != null)
                    m_currentState.State.Save(m_primitivesTree.TreeView);

                if (m_window != null)
                    m_window.Activated -= m_window_Activated;

                if (m_primitivesTree != null)
                    m_primitivesTree.Dispose();

                m_window = null;
                m_primitivesTree = null;
                m_currentState = null;
            }
        }

        #endregion

        /// <summary>
        /// Does nothing while a window exists; once OnWndClosed has set m_window to null, it
        /// rebuilds the view.
        /// </summary>
        public void ShowView()
        {
            if (m_window == null)
                Show();
        }

        private void Show()
        {
            if (m_window != null)
            {
                m_window.Show();
            }
            else
            {
                if (m_primitivesTree != null)
                    m_primitivesTree.Dispose();

                m_primitivesTree = new PrimitivesTree();
                m_primitivesTree.Dock = DockStyle.Fill;

                m_windowInfo.Control = m_primitivesTree;
                // The tree is disposed by this class itself, in OnWndClosed and Dispose.
                m_windowInfo.DoNotDisposeControl = true;
                m_windowInfo.DockState = DockState.DockLeft;
                m_windowInfo.WindowType = WindowType.Float;
                m_windowInfo.Icon = LR.GetIcon("MnemoschemeTree.ico").ToBitmap();
                m_windowInfo.Text = Strings.Show_MnemoschemeTreeView;

                m_window = Shell.Instance.CreateWnd(m_windowInfo);
                m_window.Activated += m_window_Activated;
                // These handlers are attached only when a new window is made and are removed in
                // OnWndClosed, so they run only while the tree window exists.
                Shell.Instance.EditorManager.DocumentEditorChanged += OnDocumentEditorChanged;
                Shell.Instance.EditorManager.EditorClosed += OnEditorClosed;

                m_window.Show();
            }

            // Runs on both branches, so the tree reflects the editor that is active when the view
            // is shown.
            SetupFromEditor(Shell.Instance.EditorManager.ActiveDocumentEditor);
        }

        private void Owner_IsReadOnlyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetUIState();
        }

        private static void m_window_Activated(object sender, EventArgs e)
        {
            Shell.Instance.ActiveteDocument();
        }

        private void OnDocumentEditorChanged(object sender, EditorManagerEventArgs e)
        {
            SetupFromEditor(e.NewEditor);
        }

        private void Presentation_NameChanged(object sender, PropertyChangedEventArgs e)
        {
            if (m_mnemoschemeControl != null && m_mnemoschemeControl.Owner != null)
                m_primitivesTree.PresentationName = m_mnemoschemeControl.Owner.Name;

            SetUIState();
        }

        /// <summary>
        /// Only mnemoscheme editors are handled. If the closed editor is the bound control, its
        /// handlers are detached. If the current state belongs to it, the tree is emptied. Its
        /// stored states are removed in either case.
        /// </summary>
        private void OnEditorClosed(object sender, EditorManagerEventArgs e)
        {
            if (e.OldEditor.Editor is MnemoschemePresentationControl)
            {
                if (m_mnemoschemeControl != null && e.OldEditor.Editor == m_mnemoschemeControl)
                {
                    m_mnemoschemeControl.PresentationOpened -= OnOpenedPresentation;

                    if (m_mnemoschemeControl.Owner != null)
                        m_mnemoschemeControl.Owner.NameChanged -= Presentation_NameChanged;

                    UnAdvise();

                    m_mnemoschemeControl = null;
                }

                if (m_window != null && m_currentState != null && m_currentState.Window == e.OldEditor)
                {
                    m_currentState = null;
                    m_primitivesTree.Mnemoscheme = null;
                }


                m_treeStates.Remove(e.OldEditor);
                m_treeStatesSelected.Remove(e.OldEditor);
            }

            SetUIState();
        }

        private void OnOpenedPresentation(object sender, EventArgs e)
        {
            ActivateMnemoscheme();

            SetUIState();
        }

        /// <summary>
        /// Returns early when there is no tree or the editor is already bound, so reselecting the
        /// same editor neither saves nor reloads state. Example: moving from editor A to B saves
        /// A's state and then binds B. Moving to a non-mnemoscheme editor saves A's state and
        /// empties the tree.
        /// </summary>
        private void SetupFromEditor(IWnd editor)
        {
            if (m_primitivesTree == null || (m_currentState != null && m_currentState.Window == editor))
                return;

            if (m_currentState != null)
                m_currentState.State.Save(m_primitivesTree.TreeView);

            MnemoschemePresentationControl mnemoschemeControl = editor != null ? editor.Editor as MnemoschemePresentationControl : null;

            if (mnemoschemeControl != null)
            {
                // m_editor is the key that ActivateMnemoscheme uses in m_treeStates.
                m_editor = editor;

                if (m_mnemoschemeControl != null)
                {
                    m_mnemoschemeControl.PresentationOpened -= OnOpenedPresentation;

                    if (m_mnemoschemeControl.Owner != null)
                        m_mnemoschemeControl.Owner.NameChanged -= Presentation_NameChanged;

                    // UnAdvise reads m_mnemoschemeControl, so it must run before the field is
                    // cleared below.
                    UnAdvise();

                    m_mnemoschemeControl = null;
                }

                m_mnemoschemeControl = mnemoschemeControl;
                // Until ActivateMnemoscheme assigns a state, nothing is saved against the old
                // editor. The early-return check also does not treat this editor as bound yet.
                m_currentState = null;

                // A null Mnemoscheme means the presentation is not loaded yet, so binding is
                // deferred to OnOpenedPresentation.
                if (mnemoschemeControl.Mnemoscheme == null)
                    m_mnemoschemeControl.PresentationOpened += OnOpenedPresentation;
                else
                    ActivateMnemoscheme();
            }
            else
            {
                if (m_mnemoschemeControl != null)
                {
                    m_mnemoschemeControl.PresentationOpened -= OnOpenedPresentation;

                    if (m_mnemoschemeControl.Owner != null)
                        m_mnemoschemeControl.Owner.NameChanged -= Presentation_NameChanged;

                    UnAdvise();

                    m_mnemoschemeControl = null;
                }

                m_currentState = null;
                m_primitivesTree.Mnemoscheme = null;
            }

            SetUIState();
        }

        /// <summary>
        /// Needs m_mnemoschemeControl and m_primitivesTree to be set. BeginUpdate and EndUpdate
        /// hold redraws while the tree is filled and its state restored, and the finally block ends
        /// the update even if a step throws.
        /// </summary>
        private void ActivateMnemoscheme()
        {
            m_primitivesTree.TreeView.BeginUpdate();
            try
            {
                if (m_mnemoschemeControl.Owner != null)
                {
                    m_primitivesTree.PresentationName = m_mnemoschemeControl.Owner.Name;
                    m_mnemoschemeControl.Owner.NameChanged += Presentation_NameChanged;
                    Advise();
                }

                m_primitivesTree.Mnemoscheme = m_mnemoschemeControl.Mnemoscheme;

                // The Hashtable indexer returns null for a missing key, so the first visit to an
                // editor creates and stores a new state, and later visits reuse the saved one.
                m_currentState = (PrimitiveTreeState)m_treeStates[m_editor];

                if (m_currentState == null)
                {
                    m_currentState = new PrimitiveTreeState(m_editor);
                    m_treeStates[m_editor] = m_currentState;
                }
                m_currentState.State.Update(m_primitivesTree.TreeView);
            }
            finally
            {
                m_primitivesTree.TreeView.EndUpdate();
            }
        }

        /// <summary>
        /// The title is first reset to the base text. The owner's name is added as a prefix only
        /// when a loaded mnemoscheme has an owner object and the control has an Owner. For example,
        /// an owner named Pump1 gives "Pump1 - " followed by the base text.
        /// </summary>
        private void SetUIState()
        {
            if (m_window != null)
                m_window.Text = Strings.Show_MnemoschemeTreeView;

            if (m_mnemoschemeControl == null)
                return;

            if (m_mnemoschemeControl.Mnemoscheme == null)
                return;

            if (m_mnemoschemeControl.Mnemoscheme.OwnerObject == null)
                return;

            if (m_window != null && m_mnemoschemeControl.Owner != null)
                m_window.Text = m_mnemoschemeControl.Owner.Name + " - " + Strings.Show_MnemoschemeTreeView;
        }

        /// <summary>
        /// Subscribes only when the owner object implements IProjectItemBoundObject; otherwise
        /// read-only changes are not tracked.
        /// </summary>
        private void Advise()
        {
            if (m_mnemoschemeControl == null)
                return;

            if (m_mnemoschemeControl.Mnemoscheme == null)
                return;

            if (m_mnemoschemeControl.Mnemoscheme.OwnerObject == null)
                return;

            IProjectItemBoundObject ownerObject = m_mnemoschemeControl.Mnemoscheme.OwnerObject as IProjectItemBoundObject;
            if (ownerObject == null)
                return;

            ownerObject.IsReadOnlyChanged += Owner_IsReadOnlyChanged;
        }

        /// <summary>
        /// Follows the same path as Advise from the current m_mnemoschemeControl, so callers run it
        /// before that field changes.
        /// </summary>
        private void UnAdvise()
        {
            if (m_mnemoschemeControl == null)
                return;

            if (m_mnemoschemeControl.Mnemoscheme == null)
                return;

            if (m_mnemoschemeControl.Mnemoscheme.OwnerObject == null)
                return;

            IProjectItemBoundObject ownerObject = m_mnemoschemeControl.Mnemoscheme.OwnerObject as IProjectItemBoundObject;
            if (ownerObject == null)
                return;

            ownerObject.IsReadOnlyChanged -= Owner_IsReadOnlyChanged;
        }

        /// <summary>
        /// Maps each mnemoscheme editor window to its PrimitiveTreeState.
        /// </summary>
        private readonly IDictionary m_treeStates = new Hashtable();

        private readonly IDictionary m_treeStatesSelected = new Hashtable();

        private readonly WindowInfo m_windowInfo = new WindowInfo();

        /// <summary>
        /// State for the editor the tree currently shows; it is null when nothing is bound or
        /// binding is pending.
        /// </summary>
        private PrimitiveTreeState m_currentState;

        private IWnd m_editor;

        private MnemoschemePresentationControl m_mnemoschemeControl;

        private PrimitivesTree m_primitivesTree;

        private IWnd m_window;

        /// <summary>
        /// Pairs an editor window with the tree view state stored for it.
        /// </summary>
        private class PrimitiveTreeState
        {
            private readonly IWnd m_window;
            private readonly TreeViewState m_state = new TreeViewState();

            public PrimitiveTreeState(IWnd window)
            {
                m_window = window;
            }

            public IWnd Window
            {
                get
                {
                    return m_window;
                }
            }

            public TreeViewState State
            {
                get
                {
                    return m_state;
                }
            }
        }
    }
}
