/*
 * Opens a shell window that edits a script data source's code and keeps it in step with the data
 * source and its owning presentation. EditValue stores the descriptor. EditScript subscribes to
 * renames, removal, unregistration and read-only changes, builds a DataSourceScriptTextEditorView
 * and shows it in a window keyed by the script module. On Closing, a dirty editor prompts to save
 * and the close can be cancelled. On Closed, the view is unadvised and disposed and every
 * subscription EditScript added is removed. Removing the data source or unregistering its
 * presentation closes the window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource.Design
{
    internal sealed class ScriptModuleEditor
    {
        #region Fields

        /// <summary>
        /// Null before EditScript runs and after the window closes; the handlers check it, so
        /// events that arrive late do nothing.
        /// </summary>
        private IWnd m_editorWindow;
        private ScriptDataSourceDescriptor m_dataSource;

        #endregion

        #region Public Methods

        public void EditValue(ScriptDataSourceDescriptor dataSource)
        {
            m_dataSource = dataSource;
            EditScript();
        }

        #endregion

        #region Private Methods

        private void EditScript()
        {
            // Read-only state comes from the owning presentation when there is one, otherwise from
            // the data source itself. The presentation's IsReadOnlyChanged reapplies it later.
            IReadOnlyState readOnlyState = m_dataSource;

            m_dataSource.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
            m_dataSource.Removed += new EventHandler(OnDataSourceRemoved);
            Presentation presentation = (Presentation)m_dataSource.Owner;
            if (presentation != null)
            {
                presentation.Unregistered += new EventHandler(OnOwnerDeleted);
                presentation.NameChanged += new PropertyChangedEventHandler(OnPresentationNameChanged);
                presentation.IsReadOnlyChanged += new PropertyChangedEventHandler(OnReadOnlyChanged);
                readOnlyState = presentation;
            }

            DataSourceScriptTextEditorView editor = new DataSourceScriptTextEditorView(m_dataSource, GetFullName());
            editor.EditorControl.SetReadOnlyState(readOnlyState);

            m_editorWindow = CreateWindow(m_dataSource.ScriptModule, editor.EditorControl, editor);
            m_editorWindow.Icon = Resources.LR.GetIcon("script.ico").ToBitmap();
            
            // Advised to the window's command sender here and unadvised in OnEditorWindowClosed.
            m_editorWindow.CommandSender.Advise(editor);
            m_editorWindow.Closing += new System.ComponentModel.CancelEventHandler(OnEditorWindowClosing);
            m_editorWindow.Closed += new EventHandler(OnEditorWindowClosed);

            m_editorWindow.Show();
        }

        private void OnDataSourceRemoved(object sender, EventArgs e)
        {
            if (m_editorWindow != null)
            {
                m_editorWindow.Close(true);
            }
        }

        private void OnReadOnlyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender must implement IReadOnlyState; other senders are ignored.
            var item = sender as IReadOnlyState;
            if (item != null && m_editorWindow != null)
            {
                ((DataSourceScriptTextEditorView)m_editorWindow.Editor).EditorControl.SetReadOnlyState(item);
            }
        }

        private void OnPresentationNameChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateWindowTitle();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Name changes retitle the window; the data source's other property changes are
            // ignored.
            if (e.PropertyName == "Name")
            {
                UpdateWindowTitle();
            }
        }

        private void OnOwnerDeleted(object sender, EventArgs e)
        {
            if (m_editorWindow == null)
                return;

            this.m_editorWindow.Close(true);
        }

        private void OnEditorWindowClosed(object sender, EventArgs e)
        {
            if (m_editorWindow == null)
                return;

            var editorView = m_editorWindow.Editor as DataSourceScriptTextEditorView;
            if (editorView != null)
            {
                m_editorWindow.CommandSender.UnAdvise(editorView);
                editorView.Dispose();
                m_editorWindow = null;                
            }

            // Removing a newly created delegate works because delegates compare equal by target
            // and method. These removals run even when the window's editor is not a
            // DataSourceScriptTextEditorView.
            m_dataSource.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
            m_dataSource.Removed -= new EventHandler(OnDataSourceRemoved);
            Presentation presentation = (Presentation)m_dataSource.Owner;
            if (presentation != null)
            {
                presentation.Unregistered -= new EventHandler(OnOwnerDeleted);
                presentation.NameChanged -= new PropertyChangedEventHandler(OnPresentationNameChanged);
                presentation.IsReadOnlyChanged -= new PropertyChangedEventHandler(OnReadOnlyChanged);
            }
        }

        private void OnEditorWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_editorWindow == null)
                return;
                
            var editorView = (DataSourceScriptTextEditorView)m_editorWindow.Editor;
            // Yes saves and lets the window close, No closes without saving, and Cancel keeps the
            // window open. A clean editor closes with no prompt.
            if (editorView.IsDirty)
            {
                DialogResult result = MessageBox.Show(
                    StringUtilities.Format(Resources.Strings.QuestionToSave, this.m_editorWindow.Text),
                    HostConfiguration.Instance.Name,
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    editorView.Save();
                }
                
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        private static IWnd CreateWindow(object cookie, Control control, IEditor editor)
        {
            WindowInfo windowInfo = new WindowInfo();
            windowInfo.Control = control;
            windowInfo.Cookie = cookie;
            windowInfo.Editor = editor;

            // The script module is the cookie, so any window already open for the same module is
            // closed before the new one is created. This keeps one editor window per module.
            IWnd wnd = Shell.Instance.GetWnd(windowInfo.Cookie);
            if (wnd != null)
            {
                wnd.Close(true);
            }

            return Shell.Instance.CreateWnd(windowInfo);
        }

        private void UpdateWindowTitle()
        {
            if (m_editorWindow != null)
            {
                m_editorWindow.Text = GetFullName();
            }
        }

        /// <summary>
        /// The title is the data source's FullName, both when the window is created and after the
        /// data source or its presentation is renamed.
        /// </summary>
        private string GetFullName()
        {
            return m_dataSource.FullName;
        }       

        #endregion
    }
}
