/*
 * Opens a shell window with a script editor for a web service's server-side script and keeps that
 * window in step with the service and its owners. The constructor subscribes to change events,
 * configures the editor control, wraps it in a shell window and shows it. Service and owner events
 * retitle the window, refresh the read-only state or close the window. Closing asks whether to
 * save a dirty script, and the Closed handler detaches all handlers, disposes the view and drops
 * the service.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.ScriptEditor;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Views;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Design
{
    /// <summary>
    /// Represents script editor view of the web service.
    /// </summary>
    internal sealed class WebServiceScriptTextEditorView : ScriptTextEditorViewBase
    {
        #region Fields

        /// <summary>
        /// Null once the window has closed; every event handler checks it before touching the
        /// window.
        /// </summary>
        private IWnd m_EditorWindow;
        private WebService m_WebService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="WebServiceScriptTextEditorView"/> class.
        /// </summary>
        /// <param name="svc">Web service.</param>
        public WebServiceScriptTextEditorView(WebService svc)
            : base(svc.ScriptModule, svc.FullName)
        {
            Constraints.CheckNotNull(svc, "svc");

            m_WebService = svc;

            // RegisterEvents subscribes the handlers and also picks the object whose read-only
            // state governs the editor.
            EditorControl.SetReadOnlyState(RegisterEvents(), null);
            EditorControl.IsClientMethodsShow = false;
            EditorControl.SectionsView = ScriptSectionsView.Server;
            EditorControl.LoadScriptInTabs();

            RefreshControl();

            // Editor is this view; both window closing handlers read the view back through it.
            WindowInfo windowInfo = new WindowInfo
            {
                Control = EditorControl,
                Cookie = m_WebService,
                Editor = this,
                Icon = Resources.LR.GetIcon("script.ico").ToBitmap()
            };

            m_EditorWindow = Shell.Instance.CreateWnd(windowInfo);
            m_EditorWindow.CommandSender.Advise(this);
            m_EditorWindow.Closing += OnEditorWindowClosing;
            m_EditorWindow.Closed += OnEditorWindowClosed;

            UpdateWindowTitle(svc.FullName);

            m_EditorWindow.Show();
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Refreshes the editor control.
        /// </summary>
        internal void RefreshControl()
        {
            // Breakpoint events are unsubscribed before breakpoints are reloaded for the current
            // module, then the error list is cleared.
            EditorControl.ScriptModule = ScriptModule;
            EditorControl.UnAdvaceBreakpointsEvents();
            EditorControl.ScriptAlgorithmId = Guid.Empty;
            EditorControl.LoadBreakPoints();
            EditorControl.ClearErrorList();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the furthest owner found: Project.Instance when a project item exists and a
        /// project is open, else the project item, else the service itself.
        /// </summary>
        private IReadOnlyState RegisterEvents()
        {
            IReadOnlyState readOnlyState = m_WebService;

            m_WebService.FullNameChanged += OnEditorWindowTitleChanged;
            m_WebService.IsReadOnlyChanged += OnReadOnlyChanged;

            WebServicesManager manager = m_WebService.Owner;
            if (manager != null)
            {
                manager.WebServicesCollectionChanged += OnWebServicesCollectionChanged;

                LocalProjectItem projectItem = manager.Owner;
                if (projectItem != null)
                {
                    projectItem.Disposing += OnOwnersDeleted;
                    readOnlyState = projectItem;

                    Project project = Project.Instance;
                    if (project != null)
                    {
                        readOnlyState = project;
                    }
                }
            }

            return readOnlyState;
        }

        /// <summary>
        /// Reads the manager and project item again at this point, so their handlers are removed
        /// only if the same owners are still attached.
        /// </summary>
        private void UnregisterEvents()
        {
            m_WebService.FullNameChanged -= OnEditorWindowTitleChanged;
            m_WebService.IsReadOnlyChanged -= OnReadOnlyChanged;

            WebServicesManager manager = m_WebService.Owner;
            if (manager != null)
            {
                manager.WebServicesCollectionChanged -= OnWebServicesCollectionChanged;

                LocalProjectItem projectItem = manager.Owner;
                if (projectItem != null)
                {
                    projectItem.Disposing -= OnOwnersDeleted;
                }
            }
        }

        /// <summary>
        /// Only the service is subscribed to IsReadOnlyChanged, so the sender is normally the
        /// service.
        /// </summary>
        private void OnReadOnlyChanged(object sender, PropertyChangedEventArgs e)
        {
            IReadOnlyState readOnlyState = sender as IReadOnlyState;
            if (readOnlyState != null && m_EditorWindow != null)
            {
                EditorControl.SetReadOnlyState(readOnlyState, null);
            }
        }

        private void OnEditorWindowTitleChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateWindowTitle(e.PropertyName);
        }

        /// <summary>
        /// Closes the window when this service is removed from its manager's collection.
        /// </summary>
        private void OnWebServicesCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Remove && e.Element == m_WebService && m_EditorWindow != null)
            {
                m_EditorWindow.Close(true);
            }
        }

        private void OnOwnersDeleted(object sender, EventArgs e)
        {
            if (m_EditorWindow == null)
            {
                return;
            }

            m_EditorWindow.Close(true);
        }

        /// <summary>
        /// Asks only when the window's editor is this view type and dirty; Cancel keeps the window
        /// open, Yes saves first, No closes without saving.
        /// </summary>
        private void OnEditorWindowClosing(object sender, CancelEventArgs e)
        {
            if (m_EditorWindow == null)
            {
                return;
            }

            WebServiceScriptTextEditorView view = m_EditorWindow.Editor as WebServiceScriptTextEditorView;
            if (view == null || !view.IsDirty)
            {
                return;
            }

            DialogResult result = MessageBox.Show(
                StringUtilities.Format(Resources.Strings.QuestionToSave, m_EditorWindow.Text),
                Tools.HostFramework.HostConfiguration.Instance.Name,
                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1,
                UIUtilities.CreateMessageBoxOptions(this));

            if (result == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
            else if (result == DialogResult.Yes)
            {
                view.Save();
            }
        }

        /// <summary>
        /// The window is cleared before UnregisterEvents, so service events raised afterwards find
        /// no window to act on.
        /// </summary>
        private void OnEditorWindowClosed(object sender, EventArgs e)
        {
            if (m_EditorWindow == null)
            {
                return;
            }

            WebServiceScriptTextEditorView view = m_EditorWindow.Editor as WebServiceScriptTextEditorView;
            if (view != null)
            {
                m_EditorWindow.Closing -= OnEditorWindowClosing;
                m_EditorWindow.Closed -= OnEditorWindowClosed;
                m_EditorWindow.CommandSender.UnAdvise(view);
                view.Dispose();
                m_EditorWindow = null;
            }

            UnregisterEvents();
            m_WebService = null;
        }

        /// <summary>
        /// The argument is not used; the title is rebuilt each time from the service's full path
        /// followed by the script label.
        /// </summary>
        private void UpdateWindowTitle(string title)
        {
            if (m_WebService != null && m_EditorWindow != null)
            {
                m_EditorWindow.Text = m_WebService.GetPath(PathType.Full) + "\\" + Resources.Strings.Script;
            }
        }

        #endregion
    }
}
