/*
 * Opens the user-code section of a tag script handler in a shell editor window and keeps that
 * window in step with the handler. The constructor loads the user code and breakpoints into the
 * editor control, creates and shows the window, and subscribes to window and rename events, which
 * OnClosed detaches again. Closing a dirty view asks whether to save it. Removing the handler from
 * the project closes the window.
 */
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Views;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.Tools.Utilities;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.ScriptHandlers.Design
{
    internal sealed class ScriptTextEditorView : ScriptTextEditorViewBase
    {
        /// <summary>
        /// The title is the owner name, a dot, then the handler name, so owner "Pump" and handler
        /// "OnLevel" give "Pump.OnLevel"; OnNameChanged rebuilds it the same way. The owner is cast
        /// to TagDescriptorType, so a handler with any other owner type fails here.
        /// </summary>
        public ScriptTextEditorView(TagScriptHandler handler)
            : base(handler.ScriptModule,((Ralvatix.ObjectModel.TagManaging.TagDescriptorType)handler.Owner).Name+"."+handler.Name)
        {
            Constraints.CheckNotNull(handler, "handler");
            m_handler = handler;
            m_handler.Unregistered += OnProjectItemBoundObjectUnregistered;
            // Only user code is shown and ScriptCode is loaded from UserCode, so Save writes back
            // the same section the editor displayed.
            this.EditorControl.SectionsView = ScriptSectionsView.OnlyUserCode;
            this.EditorControl.LoadScriptInTabs();

            this.EditorControl.ScriptModule = handler.ScriptModule;
            this.EditorControl.ScriptCode = ((TagScriptHandlerScriptModule)handler.ScriptModule).UserCode;

            this.EditorControl.UnAdvaceBreakpointsEvents();
            this.EditorControl.ScriptAlgorithmId = Guid.Empty;
            this.EditorControl.LoadBreakPoints();


            var ainfo = new WindowInfo
            {
                Control = this.EditorControl,
                Cookie = m_handler,
                Editor = this,
                Icon = Resources.LR.GetIcon("TagScript.ico").ToBitmap()
            };


            m_editorWindow = Shell.Instance.CreateWnd(ainfo);
            m_editorWindow.Closed += OnClosed;
            m_editorWindow.Closing += OnClosing;
            m_handler.NameChanged += OnNameChanged;
            // Renames of the handler and of its owner's owner both refresh the title; the same
            // null checks guard the unsubscribe in OnClosed.
            if (handler.Owner != null && handler.Owner.Owner != null)
             ((ObjectTreeNode)handler.Owner.Owner).NameChanged += OnNameChanged;
            m_editorWindow.CommandSender.Advise(this);
            m_editorWindow.Show();
        }

        public override void Save()
        {
            // Edits are discarded when the handler is read-only, because UserCode rejects writes
            // in that state. Written before base.Save, which resets the editor's dirty flag.
            if (EditorControl.Dirty && !ScriptModule.Client.IsReadOnly)
            {
                ((TagScriptHandlerScriptModule)ScriptModule).UserCode = EditorControl.ScriptCode;
            }
            base.Save();
        }

        /// <summary>
        /// Detaches the unregister, closing, closed and rename handlers attached in the
        /// constructor, so a closed window stops reacting to handler changes.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            m_handler.Unregistered -= OnProjectItemBoundObjectUnregistered;
            m_editorWindow.Closed -= OnClosed;
            m_editorWindow.Closing -= OnClosing;
            m_handler.NameChanged -= OnNameChanged;
            if (m_handler.Owner != null && m_handler.Owner.Owner != null)
                ((ObjectTreeNode)m_handler.Owner.Owner).NameChanged -= OnNameChanged;
        }

        private void OnNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            m_editorWindow.Text = ((Ralvatix.ObjectModel.TagManaging.TagDescriptorType)m_handler.Owner).Name + "." + m_handler.Name;
        }
		
		private void OnClosing(object sender, CancelEventArgs e)
        {
            IWnd wnd = sender as IWnd;
            if (wnd != null)
            {
                var view = wnd.Editor as ScriptTextEditorView;
                // Yes saves before closing, No closes and drops the edits, and Cancel sets
                // e.Cancel so the window stays open; a clean view closes without a prompt.
                if (view != null && view.IsDirty)
                {
                    DialogResult result = MessageBox.Show(Resources.Strings.SaveScriptDescriptor, Resources.Strings.Warning,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                    if (result == DialogResult.Yes)
                    {
                        view.Save();
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the editor once its handler is unregistered from the project.
        /// </summary>
        private void OnProjectItemBoundObjectUnregistered(object sender, EventArgs e)
        {
            m_editorWindow.Close(true);
        }

        private readonly TagScriptHandler m_handler;
        private readonly IWnd m_editorWindow;
    }
}
