/*
 * Tracks which editor window is active, and separately remembers the last active floating editor
 * and document editor. It raises paired Changing/Changed events around each switch and each close.
 * Each activated window gets an EditorEntry in a hashtable, which supplies that window's undo
 * policy. The manager registers itself as the global UndoPolicy provider, so the policy follows
 * the active editor. OnWndActivated and OnWndClosed drive every state change and, in design mode,
 * keep Shell.Instance.CurrentEditor in step with the active editor's EditorId; outside design mode
 * the undo policy is Disabled.
 */
using System;
using Ralvatix.Tools.UndoServices;
using System.Collections;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    ///	EditorManager
    /// </summary>
    public class EditorManagerEventArgs:EventArgs {
        readonly IWnd            m_oldEditor;
        readonly IWnd            m_newEditor;

        public EditorManagerEventArgs(IWnd oldEditor, IWnd newEditor) {
            this.m_oldEditor=oldEditor;
            this.m_newEditor=newEditor;
        }

        public IWnd OldEditor { get { return m_oldEditor; } }
        public IWnd NewEditor { get { return m_newEditor; } }
    }

    public class EditorManager:IUndoPolicyProvider {
        #region Instance

        public static readonly EditorManager Instance=new EditorManager();

        #endregion

        #region EditorEntry

        /// <summary>
        /// Holds the undo policy for one editor window. This is the editor's SpecialUndoPolicy when
        /// set; otherwise it is an UndoPolicyNormal with a fresh Guid made at construction, so each
        /// such window gets a distinct id.
        /// </summary>
        class EditorEntry:IUndoPolicyProvider {
            readonly IWnd        m_editor;
            readonly UndoPolicy  m_undoPolicy;

            public EditorEntry(IWnd editor) {
                this.m_editor=editor;
                if(m_editor.Editor.SpecialUndoPolicy==null)
                    m_undoPolicy=new UndoPolicyNormal(Guid.NewGuid());
            }

            public IWnd Editor { get { return m_editor; } }

            // IUndoPolicyProvider
            public UndoPolicy UndoPolicy {
                get {
                    // The special policy is read on every call, so it takes precedence whenever it
                    // is set.
                    if(m_editor.Editor.SpecialUndoPolicy!=null)
                        return m_editor.Editor.SpecialUndoPolicy;
                    return m_undoPolicy;
                }
            }
        }

        #endregion

        #region Events

        public event EditorManagerEventHandler EditorChanging;
        void RaiseEditorChanging(IWnd oldEditor, IWnd newEditor) {
            if(EditorChanging!=null) EditorChanging(this, new EditorManagerEventArgs(oldEditor, newEditor));
        }
        public event EditorManagerEventHandler EditorChanged;
        void RaiseEditorChanged(IWnd oldEditor, IWnd newEditor) {
            if(EditorChanged!=null) EditorChanged(this, new EditorManagerEventArgs(oldEditor, newEditor));
        }
        public event EditorManagerEventHandler FloatingEditorChanging;
        void RaiseFloatingEditorChanging(IWnd oldEditor, IWnd newEditor) {
            if(FloatingEditorChanging!=null) FloatingEditorChanging(this, new EditorManagerEventArgs(oldEditor, newEditor));
        }
        public event EditorManagerEventHandler FloatingEditorChanged;
        void RaiseFloatingEditorChanged(IWnd oldEditor, IWnd newEditor) {
            if(FloatingEditorChanged!=null) FloatingEditorChanged(this, new EditorManagerEventArgs(oldEditor, newEditor));
        }
        public event EditorManagerEventHandler DocumentEditorChanging;
        void RaiseDocumentEditorChanging(IWnd oldEditor, IWnd newEditor) {
            if(DocumentEditorChanging!=null) DocumentEditorChanging(this, new EditorManagerEventArgs(oldEditor, newEditor));
        }
        public event EditorManagerEventHandler DocumentEditorChanged;
        void RaiseDocumentEditorChanged(IWnd oldEditor, IWnd newEditor) {
            if(DocumentEditorChanged!=null) DocumentEditorChanged(this, new EditorManagerEventArgs(oldEditor, newEditor));
        }
        public event EditorManagerEventHandler EditorClosing;
        void RaiseEditorClosing(IWnd oldEditor) {
            if(EditorClosing!=null) EditorClosing(this, new EditorManagerEventArgs(oldEditor, null));
        }
        public event EditorManagerEventHandler EditorClosed;
        void RaiseEditorClosed(IWnd oldEditor) {
            if(EditorClosed!=null) EditorClosed(this, new EditorManagerEventArgs(oldEditor, null));
        }
        public event EventHandler EditorsSaving;
        void RaiseEditorsSaving() {
            if(EditorsSaving!=null) EditorsSaving(this, new EventArgs());
        }
        #endregion

        /// <summary>
        /// Maps IWnd to EditorEntry. Entries are added on first activation and removed on close, so
        /// windows that were never activated are absent.
        /// </summary>
        readonly Hashtable      m_editors=new Hashtable();
        IWnd                    _editor;
        IWnd                    _floatingEditor;
        IWnd                    _documentEditor;
        bool                    m_isDesignMode=true;

        EditorManager() {
            // Registering in the constructor makes the singleton the provider as soon as Instance
            // is initialized.
            UndoPolicy.Provider=this;
        }

        public IWnd ActiveEditor { get { return _editor; } }
        public IWnd ActiveFloatingEditor { get { return _floatingEditor; } }
        public IWnd ActiveDocumentEditor { get { return _documentEditor; } }

        public IWnd[] Editors {
            get {
                // Returns a copy of the keys, taken at the time of the call; the order follows the
                // hashtable and is not defined.
                IWnd[] editors=new IWnd[m_editors.Count];
                m_editors.Keys.CopyTo(editors, 0);
                return editors;
            }
        }

        // IUndoPolicyProvider
        public UndoPolicy UndoPolicy {
            get {
                // The policy is Disabled when nothing is active, when outside design mode, or when
                // the active window has no entry.
                if(_editor==null || !m_isDesignMode) return UndoPolicy.Disabled;

                EditorEntry entry=(EditorEntry)m_editors[_editor];
                if(entry!=null) return entry.UndoPolicy;
                return UndoPolicy.Disabled;
            }
        }
        public bool IsDesignMode {
            get { return m_isDesignMode; }
            set { 
                // Entering design mode with an active editor publishes that editor's EditorId;
                // leaving design mode, or having no active editor, publishes Guid.Empty. The shell
                // is updated before the flag changes.
                if(value==true && _editor!=null) {
                    EditorEntry entry=(EditorEntry)m_editors[_editor];
                    Shell.Instance.CurrentEditor=entry.UndoPolicy.EditorId;
                } else Shell.Instance.CurrentEditor=Guid.Empty;
                m_isDesignMode=value;
            }
        }
        public void SaveEditors() {
            // Commit runs before EditorsSaving is raised and before any editor saves, so
            // property-window values are committed first.
            Shell.Instance.PropertyWindow.Commit();

            RaiseEditorsSaving();
            foreach(IWnd wnd in m_editors.Keys)
                wnd.Editor.Save();
        }
        public void UpdateEditorId() {
            if(_editor==null) return;

            EditorEntry entry=(EditorEntry)m_editors[_editor];
            if(entry!=null) Shell.Instance.CurrentEditor=entry.UndoPolicy.EditorId;
        }

        #region Internal

        internal void OnWndClosed(IWnd wnd) {
            IEditor doc=wnd.Editor;
            // OnWndActivated never tracked windows without an editor, so they are ignored here.
            if(doc==null) return;

            // Events are raised in this order: Closing, slot Changing, slot cleared, Closed, slot
            // Changed.
            if(_floatingEditor==wnd) {
                RaiseEditorClosing(wnd);
                RaiseFloatingEditorChanging(wnd, null);
                _floatingEditor=null;
                RaiseEditorClosed(wnd);
                RaiseFloatingEditorChanged(wnd, null);
            } else if(_documentEditor==wnd) {
                RaiseEditorClosing(wnd);
                RaiseDocumentEditorChanging(wnd, null);
                _documentEditor=null;
                RaiseEditorClosed(wnd);
                RaiseDocumentEditorChanged(wnd, null);
            }

            if(_editor==wnd) {
                // Both slots are already cleared above, so the fallback never picks the closing
                // window. For example, closing the active floating editor while a document editor
                // is remembered makes the document editor active.
                IWnd newEditor=_floatingEditor!=null ? _floatingEditor : _documentEditor;
                RaiseEditorChanging(wnd, newEditor);
                _editor=newEditor;
                RaiseEditorChanged(wnd, newEditor);
            }

            EditorEntry entry=(EditorEntry)m_editors[wnd];
            if(entry!=null) {
                if(_editor==null) Shell.Instance.CurrentEditor=Guid.Empty;
                // Editors with a special policy keep their undo stack; only the stack belonging to
                // the entry's own policy is removed.
                if(entry.Editor.Editor.SpecialUndoPolicy==null)
                    UndoManager.Instance.RemoveEditorStack(entry.UndoPolicy.EditorId);
                m_editors.Remove(wnd);
            }

            // Publishes the EditorId of whichever editor is now active.
            if(m_isDesignMode && _editor!=null) {
                entry=(EditorEntry)m_editors[_editor];
                if(entry!=null) Shell.Instance.CurrentEditor=entry.UndoPolicy.EditorId;
            }
        }

        internal void OnWndActivated(IWnd wnd) {
            if(_editor==wnd || wnd.Editor==null) return;

            // Each flag is true only for a window of that type that is not already in its slot.
            // Re-activating the remembered floating editor therefore changes only the active
            // editor.
            bool isFloatingEditor=(wnd.WindowType==WindowType.Float && !(wnd==_floatingEditor));
            bool isDocumentEditor=(wnd.WindowType==WindowType.Document && !(wnd==_documentEditor));

            IWnd oldEditor=_editor;
            IWnd oldFloatingEditor=_floatingEditor;
            IWnd oldDocumentEditor=_documentEditor;

            // Changing events fire in the order general, floating, document, before the fields
            // change. Changed events fire in reverse order afterwards, so their handlers see the
            // fields already updated.
            RaiseEditorChanging(oldEditor, wnd);
            if(isFloatingEditor) RaiseFloatingEditorChanging(oldFloatingEditor, wnd);
            if(isDocumentEditor) RaiseDocumentEditorChanging(oldDocumentEditor, wnd);

            _editor=wnd;
            if(isFloatingEditor) _floatingEditor=wnd;
            if(isDocumentEditor) _documentEditor=wnd;
            // The entry is created only on first activation, so the editor's SpecialUndoPolicy is
            // sampled at that moment.
            if(!m_editors.Contains(wnd)) m_editors[wnd]=new EditorEntry(wnd);

            if(isDocumentEditor) RaiseDocumentEditorChanged(oldDocumentEditor, wnd);
            if(isFloatingEditor) RaiseFloatingEditorChanged(oldFloatingEditor, wnd);
            RaiseEditorChanged(oldEditor, wnd);

            // Outside design mode, CurrentEditor is left as it was.
            if(m_isDesignMode) {
                EditorEntry entry=(EditorEntry)m_editors[wnd];
                if(entry!=null) Shell.Instance.CurrentEditor=entry.UndoPolicy.EditorId;
            }
        }
        #endregion
    }
}
