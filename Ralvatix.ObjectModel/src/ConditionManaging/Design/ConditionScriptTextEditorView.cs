/*
 * Opens and manages one editor window for a condition script handler's user code. The constructor
 * loads the script module's user code into EditorControl, creates a shell window with the handler
 * as its cookie, shows it, and subscribes to handler, owner-node and window events. The window
 * title is "condition type name.handler name" and is rebuilt on renames. On closing, a dirty
 * editor asks whether to save. OnClosed removes the subscriptions made in the constructor, and
 * unregistering the handler closes the window.
 */
using System;
using System.ComponentModel;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Views;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.Tools.Utilities;
using System.Windows.Forms;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
	/// <summary>
	/// The base receives the script module and the initial title, for example "Alarm1.OnEnter" for
	/// condition type Alarm1 and handler OnEnter.
	/// </summary>
	internal sealed class ConditionScriptTextEditorView : ScriptTextEditorViewBase
	{
		private readonly IWnd m_editorWindow;
		private readonly ConditionScriptHandler m_handler;
		
		public ConditionScriptTextEditorView(ConditionScriptHandler handler)
			: base(handler.ScriptModule, ((AttributeAlarmConditionType)handler.Owner).Name + "." + handler.Name)
		{
			Constraints.CheckNotNull(handler, "handler");
			m_handler = handler;
			m_handler.Unregistered += OnProjectItemBoundObjectUnregistered;
			// The sections view is set before LoadScriptInTabs, then the module and user code are
			// given to the editor, and breakpoints are loaded last with an empty algorithm id.
			EditorControl.SectionsView = ScriptSectionsView.SeveralTabs;
			EditorControl.LoadScriptInTabs();
			EditorControl.ScriptModule = handler.ScriptModule;
			EditorControl.ScriptCode = ((ConditionScriptHandlerScriptModule)handler.ScriptModule).UserCode;
			EditorControl.UnAdvaceBreakpointsEvents();
			EditorControl.ScriptAlgorithmId = Guid.Empty;
			EditorControl.LoadBreakPoints();
			WindowInfo windowInfo =
				new WindowInfo
				{
					Control = EditorControl,
					Cookie = m_handler,
					Editor = this,
					Icon = LR.GetIcon("ConditionScript.ico").ToBitmap(),
				};
			m_editorWindow = Shell.Instance.CreateWnd(windowInfo);
			m_editorWindow.Closed += OnClosed;
			m_editorWindow.Closing += OnClosing;
			m_handler.NameChanged += OnNameChanged;			
			// A rename of either the handler or the tree node three owners up retitles the window;
			// the node is cast to ObjectTreeNode.
			if (handler.Owner != null && handler.Owner.Owner != null)
				((ObjectTreeNode)handler.Owner.Owner.Owner).NameChanged += OnNameChanged;
			m_editorWindow.CommandSender.Advise(this);
			m_editorWindow.Show();
		}

		public override void Save()
		{
			// User code is written back only when there are edits and the script's client is not
			// read-only; before base.Save, which resets the editor's dirty flag.
			if(EditorControl.Dirty && !this.ScriptModule.Client.IsReadOnly)
				((ConditionScriptHandlerScriptModule)this.ScriptModule).UserCode = EditorControl.ScriptCode;
			base.Save();
		}
		
		/// <summary>
		/// Removes each subscription the constructor made, with the same owner-chain check for the
		/// tree node.
		/// </summary>
		private void OnClosed(object sender, EventArgs e)
		{
			m_handler.Unregistered -= OnProjectItemBoundObjectUnregistered;
			m_editorWindow.Closed -= OnClosed;
			m_editorWindow.Closing -= OnClosing;
			m_handler.NameChanged -= OnNameChanged;
			if (m_handler.Owner != null && m_handler.Owner.Owner != null)
				((ObjectTreeNode)m_handler.Owner.Owner.Owner).NameChanged -= OnNameChanged;
		}
		
		private void OnNameChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			AttributeAlarmConditionType conditionType = m_handler.Owner as AttributeAlarmConditionType;
			if( conditionType != null )
			{
				// Rebuilds the title in the same "{condition type}.{handler}" form that the
				// constructor passed to the base.
				m_editorWindow.Text = string.Format( "{0}.{1}", conditionType.Name, m_handler.Name );
			}
		}
		
		private void OnClosing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			IWnd wnd = sender as IWnd;
			if( wnd != null)
			{
				ConditionScriptTextEditorView textEditorView = wnd.Editor as ConditionScriptTextEditorView;
				if( textEditorView != null && textEditorView.IsDirty )
				{
					// Yes saves before the window closes, No closes and discards the edits, and
					// Cancel keeps the window open.
					DialogResult dialogRes = MessageBox.Show( Strings.SaveScriptDescriptor, Strings.Warning, 
						MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this) );
					if( dialogRes == DialogResult.Yes )
						textEditorView.Save();
					else if( dialogRes == DialogResult.Cancel )
						e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Closes the window as soon as the handler is unregistered.
		/// </summary>
		private void OnProjectItemBoundObjectUnregistered( object sender, EventArgs e )
		{
			m_editorWindow.Close( true );
		}
	}
}
