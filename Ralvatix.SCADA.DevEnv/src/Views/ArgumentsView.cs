/*
 * A singleton that keeps an ArgumentsControl pointed at the argument holder for the current
 * selection and hosts it in a dockable tool window. The constructor subscribes to editor-manager
 * and property-window events. When the active editor changes, the selection handler is removed
 * from the outgoing drawing and attached to the incoming one, and then the selected item is
 * reloaded. Property-window objects that opt in replace the holder directly, saving commits
 * pending edits, and the window title shows the holder's full name when it has one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Ralvatix.SCADA.Devenv.Resources;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools;

namespace Ralvatix.SCADA.Devenv.Views
{
	public class ArgumentsView : IDisposable
	{
		/// <summary>
		/// Created during type initialization, and its constructor immediately uses
		/// Shell.Instance's editor manager and property window.
		/// </summary>
		public static readonly ArgumentsView Instance = new ArgumentsView();

		private readonly ArgumentsControl m_argumentsControl = new ArgumentsControl();
		private IWnd m_window;

		private ArgumentsView()
		{
			Shell.Instance.EditorManager.DocumentEditorChanging += OnEditorChanging;
			Shell.Instance.EditorManager.DocumentEditorChanged += OnEditorChanged;
			// Closing an editor is routed to the same handler as switching, so the holder is
			// re-synced to whichever editor is still active.
			Shell.Instance.EditorManager.EditorClosed += OnEditorChanged;
			Shell.Instance.EditorManager.EditorsSaving += OnEditorsSaving;
			
			Shell.Instance.PropertyWindow.AddObjectInvoked += OnPropertyWindowChanged;
			
			// Syncs with an editor that is already active; m_window is still null here, so
			// SetWindowText does nothing yet.
			EditorChangedInternal();
		}

		public void Show()
		{
			m_argumentsControl.Dock = DockStyle.Fill;

			WindowInfo wi = new WindowInfo();
			wi.Id = Guid.Parse("{48EB33B3-B9BC-40f0-B4C5-47614696C9ED}");
			wi.Text = Strings.Arguments;
			wi.Control = m_argumentsControl;
			wi.Cookie = Instance;
			// Together with CloseAction.Hide, closing only hides the window and leaves the control
			// to this class, which disposes it in Dispose.
			wi.DoNotDisposeControl = true;
			wi.CloseAction = CloseAction.Hide;
			wi.DockState = DockState.DockRightAutoHide;
			wi.WindowType = WindowType.ToolWindow;
			wi.Icon = LR.GetIcon("argumWnd.ico").ToBitmap();

			m_window = Shell.Instance.CreateWnd(wi);
			m_window.Show();

			// The title is set now because earlier SetWindowText calls returned while no window
			// existed.
			SetWindowText();
		}

		public void Dispose()
		{
			if (null != m_argumentsControl)
			{
				m_argumentsControl.Dispose();
			}
		}

		private void OnPropertyWindowChanged(object sender, EventArgs e)
		{
			IArgumentHolder2 holder = sender as IArgumentHolder2;
			// Holders that are not flagged for property-grid use leave the current holder in
			// place, but the title is still refreshed.
			if ((null != holder) && holder.IsUseWithPropertyGrid)
			{
				m_argumentsControl.ArgumentHolder = holder;
			}
			
			SetWindowText();
		}

		private void OnAfterSelected(object sender, EventArgs e)
		{
			var curEditor = Shell.Instance.EditorManager.ActiveDocumentEditor;
			if (null == curEditor)
			{
				m_argumentsControl.ArgumentHolder = null;
				SetWindowText();
				return;
			}

			var curDrawing = curEditor.Editor;
			if (null == curDrawing)
			{
				m_argumentsControl.ArgumentHolder = null;
				SetWindowText();
				return;
			}

			// A selected item that is not an IArgumentHolder becomes null through the as cast,
			// which clears the control.
			m_argumentsControl.ArgumentHolder = curDrawing.GetSelectedItem(this) as IArgumentHolder;
			SetWindowText();
		}

		private void OnEditorChanging(object sender, EditorManagerEventArgs e)
		{
			var curEditor = Shell.Instance.EditorManager.ActiveDocumentEditor;
			if (null == curEditor)
			{
				return;
			}

			var curDrawing = curEditor.Editor;
			if (null == curDrawing)
			{
				return;
			}
			// Runs before the active editor switches, so the handler is removed from the drawing
			// being left rather than the new one.
			curDrawing.SelectedItemChanged -= OnAfterSelected;
		}

		private void OnEditorChanged(object sender, EditorManagerEventArgs e)
		{
			EditorChangedInternal();
		}

		private void OnEditorsSaving(object sender, EventArgs e)
		{
			// Pending edits in the control are committed before the editors save.
			m_argumentsControl.CommitData();
		}

		private void EditorChangedInternal()
		{
			var curEditor = Shell.Instance.EditorManager.ActiveDocumentEditor;
			if (null == curEditor)
			{
				m_argumentsControl.ArgumentHolder = null;
				SetWindowText();
				return;
			}

			var curDrawing = curEditor.Editor;
			if (null == curDrawing)
			{
				m_argumentsControl.ArgumentHolder = null;
				SetWindowText();
				return;
			}

			// Paired with the unhook in OnEditorChanging; closing an editor also lands here, so
			// any earlier hook is removed first to keep a single hook per drawing.
			curDrawing.SelectedItemChanged -= OnAfterSelected;
			curDrawing.SelectedItemChanged += OnAfterSelected;
			m_argumentsControl.ArgumentHolder = curDrawing.GetSelectedItem(this) as IArgumentHolder;
			SetWindowText();
		}

		private void SetWindowText()
		{
			if (null == m_window)
			{
				return;
			}

			if (null == m_argumentsControl.ArgumentHolder)
			{
				m_window.Text = Strings.Arguments;
			}
			else
			{
				// A holder that is not INamed gets the plain title; otherwise the title becomes
				// Strings.Arguments + " - " + FullName, e.g. FullName "Pump1" appends " - Pump1".
				INamed named = m_argumentsControl.ArgumentHolder as INamed;
				if (null == named)
				{
					m_window.Text = Strings.Arguments;
				}
				else
				{
					m_window.Text = Strings.Arguments + " - " + named.FullName;
				}
			}
		}
	}
}
