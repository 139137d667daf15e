/*
 * Hosts a web service descriptor's script in a tab-separated text editor inside its own shell
 * window, which opens as soon as the view is constructed. The constructor subscribes to the
 * descriptor and to its owning manager, configures and loads the editor, and creates the window
 * with the descriptor as cookie and this view as editor, then shows it. Descriptor events keep the
 * read-only state and the title in step, and removing the descriptor or its owner closes the
 * window. Closing asks to save unsaved changes, and the closed handler detaches every handler,
 * disposes the view and drops both references.
 */
using System;
using System.Windows.Forms;
using ComponentModel = System.ComponentModel;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.ScriptEditor;

using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.Views;
using Ralvatix.ObjectModel.WebServicesInterfaces;

using ResLoader = Ralvatix.ObjectModel.WebServiceBase.Resources.LR;

namespace Ralvatix.ObjectModel.WebServiceBase.Design
{
    #region WebSvcScriptTextEditorView

    public sealed class WebSvcScriptTextEditorView : ScriptTextEditorViewBase
    {
        #region Private members

        /// <summary>
        /// Shell window that shows this view; it is set to null once the window has closed, and the
        /// handlers check for that so late events do nothing.
        /// </summary>
        private IWnd m_EditorWindow;
        /// <summary>
        /// Descriptor whose script is edited; it is set to null after the window closes and its
        /// handlers are detached.
        /// </summary>
        private ServiceDescriptor m_WebService;
        #endregion

        #region Construct

        public WebSvcScriptTextEditorView(ServiceDescriptor svc)
            : base(svc.ScriptModule, svc.FullName)
        {
            Constraints.CheckNotNull(svc, "svc");
            m_WebService = svc;

            // RegisterEvents subscribes to the descriptor and returns it as the read-only state,
            // so the editor starts with the descriptor's current read-only flag, and later changes
            // arrive through OnReadOnlyChanged.
            this.EditorControl.SetReadOnlyState(this.RegisterEvents());

            // Customize editor control
            this.EditorControl.IsClientMethodsShow = false; 
            this.EditorControl.SectionsView = ScriptSectionsView.TabSeparated;
            this.EditorControl.LoadScriptInTabs();

            this.RefreshControl();

            // Create Editor window
            WindowInfo wndInfo = new WindowInfo();
            wndInfo.Control = this.EditorControl;
            wndInfo.Cookie = m_WebService;
            wndInfo.Editor = this;
            wndInfo.Icon = ResLoader.GetIcon("script.ico").ToBitmap();
            m_EditorWindow = Shell.Instance.CreateWnd(wndInfo);
            // Routes the window's commands to this view; OnEditorWindowClosed undoes this with
            // UnAdvise.
            m_EditorWindow.CommandSender.Advise(this);

            // Configure Editor window
            m_EditorWindow.Closing += OnEditorWindowClosing;
            m_EditorWindow.Closed += OnEditorWindowClosed;
            // Must come after m_EditorWindow is assigned, since UpdateWindowTitle does nothing
            // while the window is null.
            this.UpdateWindowTitle(svc.FullName);
            m_EditorWindow.Show();
        }

        #endregion

        #region Internal

        /// <summary>
        /// Points the editor at the current script module and resets its breakpoint and error
        /// state; breakpoint events are unhooked before the algorithm id is cleared to Guid.Empty
        /// and the breakpoints are reloaded.
        /// </summary>
        internal void RefreshControl()
        {
            // Load script
            this.EditorControl.ScriptModule = this.ScriptModule;

            this.EditorControl.UnAdvaceBreakpointsEvents();
            this.EditorControl.ScriptAlgorithmId = Guid.Empty;
            this.EditorControl.LoadBreakPoints();

            this.EditorControl.ClearErrorList();
        }
        #endregion

        #region Private
        
        /// <summary>
        /// Each subscription here has a matching removal in UnregisterEvents; the manager event is
        /// attached only when the descriptor has an owning manager.
        /// </summary>
        private IReadOnlyState RegisterEvents()
        {
            ServiceDescriptor svc = m_WebService;
            m_WebService.FullNameChanged += OnEditorWindowTitleChanged;
            m_WebService.IsReadOnlyChanged += OnReadOnlyChanged;
            m_WebService.OwnerUnregistered += OnOwnersDeleted;
            // Attach on descriptors model events
            IWebSvcManager manager = m_WebService.OwnerManager;
            if (manager != null)
            {
                manager.ServicesCollectionChanged += new ComponentModel.CollectionChangeEventHandler(OnServicesCollectionChanged);
            }

            return svc;
        }

        private void UnregisterEvents()
        {
            m_WebService.OwnerUnregistered -= OnOwnersDeleted;
            m_WebService.IsReadOnlyChanged -= OnReadOnlyChanged;
            m_WebService.FullNameChanged -= OnEditorWindowTitleChanged;
            // Detach on descriptors model events
            IWebSvcManager manager = m_WebService.OwnerManager;
            if (manager != null)
            {
                manager.ServicesCollectionChanged -= OnServicesCollectionChanged;
            }
        }

        /// <summary>
        /// Applies the new read-only state only while the window is still open and the sender
        /// supplies a read-only state.
        /// </summary>
        private void OnReadOnlyChanged(object sender, ComponentModel.PropertyChangedEventArgs e)
        {
            IReadOnlyState item = sender as IReadOnlyState;
            if ((item != null) && m_EditorWindow != null)
            {
                this.EditorControl.SetReadOnlyState(item);
            }
        }

        private void OnEditorWindowTitleChanged(object sender, ComponentModel.PropertyChangedEventArgs e)
        {
            this.UpdateWindowTitle(e.PropertyName);
        }

        /// <summary>
        /// Closes the window only when this exact descriptor instance is removed from the manager's
        /// collection; additions, refreshes and removals of other services are ignored.
        /// </summary>
        private void OnServicesCollectionChanged(object sender, ComponentModel.CollectionChangeEventArgs e)
        {
            if ((e.Action == ComponentModel.CollectionChangeAction.Remove) &&
                (e.Element == m_WebService) && 
                (m_EditorWindow != null))
            {
                m_EditorWindow.Close(true);
            }
        }

        private void OnOwnersDeleted(object sender, EventArgs e)
        {
            if (m_EditorWindow == null)
                return;
            m_EditorWindow.Close(true);
        }

        /// <summary>
        /// Prompts only for a dirty view. Cancel keeps the window open through e.Cancel, Yes saves
        /// before closing, and No closes without saving.
        /// </summary>
        private void OnEditorWindowClosing(object sender, ComponentModel.CancelEventArgs e)
        {
            if (m_EditorWindow == null)
                return;
            WebSvcScriptTextEditorView view = m_EditorWindow.Editor as WebSvcScriptTextEditorView;
            if (view == null || !view.IsDirty)
                return;

            //  Show save question
            DialogResult answer = MessageBox.Show(
                StringUtilities.Format(Resources.Strings.QuestionToSave, m_EditorWindow.Text),
                HostConfiguration.Instance.Name, 
                MessageBoxButtons.YesNoCancel, 
                MessageBoxIcon.Question, 
                MessageBoxDefaultButton.Button1, 
                UIUtilities.CreateMessageBoxOptions(this));
            if (answer == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
            else if (answer == DialogResult.Yes)
            {
                view.Save();
            }
        }

        /// <summary>
        /// Teardown order matters here. The window handlers and command routing are removed before
        /// the view is disposed, and the descriptor and manager subscriptions are removed while
        /// m_WebService is still set, because UnregisterEvents reads it.
        /// </summary>
        private void OnEditorWindowClosed(object sender, EventArgs e)
        {
            if (m_EditorWindow == null)
                return;
             WebSvcScriptTextEditorView editorView = m_EditorWindow.Editor as WebSvcScriptTextEditorView;
             if (editorView != null)
             {
                 m_EditorWindow.Closing -= OnEditorWindowClosing;
                 m_EditorWindow.Closed -= OnEditorWindowClosed;
                 m_EditorWindow.CommandSender.UnAdvise(editorView);
                 editorView.Dispose();
                 m_EditorWindow = null;
             }

            this.UnregisterEvents();
            m_WebService = null;
        }

        /// <summary>
        /// Builds the title from the descriptor's full path, a backslash and the script label; for
        /// example, a full path of Root\Orders gives Root\Orders\ followed by that label.
        /// </summary>
        private void UpdateWindowTitle(string title)
        {
            if (m_WebService != null && m_EditorWindow != null)
            {
                m_EditorWindow.Text = m_WebService.GetPath(PathType.Full) + @"\" + Resources.Strings.Script;
            }
        }
        #endregion
    }
    #endregion
}
