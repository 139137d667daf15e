/*
 * Keeps a single tool window with a tree of the selected graphic elements in the active
 * mnemoscheme editor. Show builds the floating window around a PrimitivesTreeSelected control,
 * subscribes to editor-manager events and binds to the active editor through SetupFromEditor.
 * Binding saves the tree state and filter of the previous editor, unhooks the previous control and
 * hooks the new one. If that control's presentation is not open yet, binding waits for
 * PresentationOpened; otherwise ActivateMnemoscheme restores the state saved for that editor.
 * SetUIState enables the tree only for a mnemoscheme whose owner is a project-item-bound object
 * that is not read-only. Closing the window or an editor, and Dispose, remove the same
 * subscriptions.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Design;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.SCADA.Core.Mnemoschemes;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.SCADA.Devenv.Resources;
using Ralvatix.SCADA.Core;

namespace Ralvatix.SCADA.Devenv.Views
{
	internal class
		MnemoschemeSelectedGraphicElementsView : IShellComponent, ICommandSink, IDisposable
	{
		#region Data

		/// <summary>
		/// Created eagerly the first time the type is used. The private constructor advises the
		/// shell at that point, so the view receives shell notifications before it is ever shown.
		/// </summary>
		private static readonly MnemoschemeSelectedGraphicElementsView s_instance = new MnemoschemeSelectedGraphicElementsView();

		/// <summary>
		/// State entry of the currently bound editor, the same object that is stored in
		/// m_treeStatesSelected. It is null while no mnemoscheme editor is bound.
		/// </summary>
		private PrimitiveTreeStateSelected _currentStateSelected;
		private PrimitivesTreeSelected _primitivesTreeSelected;

		/// <summary>
		/// Window of the last bound mnemoscheme editor, used as the key into m_treeStatesSelected.
		/// </summary>
		private IWnd m_editor;
		private MnemoschemePresentationControl m_mnemoschemeControl;

		private IWnd m_window;
		private readonly IDictionary m_treeStates = new Hashtable();
		/// <summary>
		/// Maps an editor window to its PrimitiveTreeStateSelected, so each open editor keeps its
		/// own tree state and filter when the user switches between editors. Entries are removed in
		/// OnEditorClosed.
		/// </summary>
		private readonly IDictionary m_treeStatesSelected = new Hashtable();
		private readonly WindowInfo m_windowInfo = new WindowInfo();

		#region PrimitiveTreeState internal class

		/// <summary>
		/// Pairs an editor window with the saved state of the tree view.
		/// </summary>
		private class PrimitiveTreeState
		{
			private readonly IWnd m_window;
			private readonly TreeViewState m_state = new TreeViewState();

			#region Construction

			public PrimitiveTreeState(IWnd window)
			{
				m_window = window;
			}

			#endregion

			public IWnd Window => m_window;

			public TreeViewState State => m_state;
		}

		#endregion

		#region PrimitiveTreeStateSelected internal class

		/// <summary>
		/// Also keeps the filter text that was entered for that editor.
		/// </summary>
		private class PrimitiveTreeStateSelected : PrimitiveTreeState
		{
			private string _filter;

			#region Construction

			public PrimitiveTreeStateSelected(IWnd window)
				: base (window) { }

			#endregion

			public string Filter
			{
				get => _filter;
				set => _filter = value;
			}
		}

		#endregion

		#endregion

		#region Construction

		private MnemoschemeSelectedGraphicElementsView()
		{
			Shell.Instance.Advise(this);
		}

		#endregion

		#region Properties

        public static MnemoschemeSelectedGraphicElementsView Instance => s_instance;

        #endregion

		#region ICommandSink Members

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

		public bool OnInitContextMenu(Point point,
			ContextMenuInfo contextMenuInfo)
		{
			return false;
		}

		#endregion

		#region IShellComponent Members

		/// <summary>
		/// Removes the control, owner and editor-manager subscriptions and disposes the tree.
		/// Unlike OnWndClosed, it does not save the tree state first.
		/// </summary>
		public void Dispose()
		{
			if (m_mnemoschemeControl != null)
			{
				m_mnemoschemeControl.PresentationOpened -= OnOpenedPresentation;
				if (m_mnemoschemeControl.Owner != null)
				{
					m_mnemoschemeControl.Owner.NameChanged -= Presentation_NameChanged;
				}

				// UnAdvise reads m_mnemoschemeControl, so it runs before the field is cleared.
				UnAdvise();
				m_mnemoschemeControl = null;
			}

			Shell.Instance.UnAdvise(this);
			Shell.Instance.EditorManager.DocumentEditorChanged -= OnDocumentEditorChanged;
			Shell.Instance.EditorManager.EditorClosed -= OnEditorClosed;

			if (m_window != null)
			{
				m_window.Activated -= m_window_Activated;
			}

			if (_primitivesTreeSelected != null)
			{
				_primitivesTreeSelected.Dispose();
			}
		}

		public void OnLoad()
		{
		}

		public void OnDisplayProperty(object o)
		{
		}

		public void OnWndActivated(IWnd wnd)
		{
		}

		public void OnWndClosed(IWnd wnd)
		{
			// Only the closing of this view's own window matters; other windows are ignored.
			if (wnd == m_window)
			{
				if (m_mnemoschemeControl != null)
				{
					m_mnemoschemeControl.PresentationOpened -= OnOpenedPresentation;
					if (m_mnemoschemeControl.Owner != null)
					{
						m_mnemoschemeControl.Owner.NameChanged -= Presentation_NameChanged;
					}

					UnAdvise();
					m_mnemoschemeControl = null;
				}
				Shell.Instance.EditorManager.DocumentEditorChanged -= OnDocumentEditorChanged;
				Shell.Instance.EditorManager.EditorClosed -= OnEditorClosed;

				// The saved object is also the entry in m_treeStatesSelected, so when the window
				// is shown again, ActivateMnemoscheme restores this state and filter for the same
				// editor.
				if (_currentStateSelected != null && _primitivesTreeSelected != null)
				{
					_currentStateSelected.State.Save(_primitivesTreeSelected.TreeView);
					_currentStateSelected.Filter = _primitivesTreeSelected.Filter;
				}
				if (m_window != null)
				{
					m_window.Activated -= m_window_Activated;
				}

				if (_primitivesTreeSelected != null)
				{
					_primitivesTreeSelected.Dispose();
				}
				// Clearing these fields lets ShowView build a fresh window and tree next time.
				m_window = null;
				_primitivesTreeSelected = null;
				_currentStateSelected = null;
			}
		}

		public void ShowView ()
		{
			// ShowView acts only when no window exists; OnWndClosed clears m_window, so a closed
			// view is rebuilt.
			if (m_window == null)
			{
				Show();
			}
		}

		#endregion

		#region Methods

		private void Show()
		{
			if (m_window != null)
			{
				m_window.Show();
			}
			else
			{
				// Any tree left from an earlier window is disposed before a new one is created.
				if (_primitivesTreeSelected != null)
				{
					_primitivesTreeSelected.Dispose();
				}
				_primitivesTreeSelected = new PrimitivesTreeSelected();
				_primitivesTreeSelected.Dock = DockStyle.Fill;
				m_windowInfo.Control = _primitivesTreeSelected;
				// The shell window must not dispose the tree; this class disposes it in
				// OnWndClosed and in Dispose.
				m_windowInfo.DoNotDisposeControl = true;

				m_windowInfo.DockState = DockState.DockLeft;
				m_windowInfo.WindowType = WindowType.Float;
				m_windowInfo.Icon = LR.GetIcon("MnemoschemeSelectedElementsTree.ico").ToBitmap();
				m_windowInfo.Text = Strings.ShowMnemoschemeSelectedGraphicalElements;

				m_window = Shell.Instance.CreateWnd(m_windowInfo);
				m_window.Activated += m_window_Activated;

				// These subscriptions exist only while the window exists; OnWndClosed removes
				// them.
				Shell.Instance.EditorManager.DocumentEditorChanged += OnDocumentEditorChanged;
				Shell.Instance.EditorManager.EditorClosed += OnEditorClosed;

				m_window.Show();
			}
			// Runs in both branches so the tree always follows the editor that is active right
			// now.
			SetupFromEditor(Shell.Instance.EditorManager.ActiveDocumentEditor);
		}

		private void Owner_IsReadOnlyChanged(Object sender, PropertyChangedEventArgs e)
		{
			SetUIState();
		}

		/// <summary>
		/// Activating the tool window passes activation back to the document.
		/// </summary>
		private static void m_window_Activated(object sender, EventArgs e)
		{
			Shell.Instance.ActiveteDocument();
		}

		private void OnDocumentEditorChanged(Object sender, EditorManagerEventArgs e)
		{
			SetupFromEditor(e.NewEditor);
		}

		private void Presentation_NameChanged(Object sender, PropertyChangedEventArgs e)
		{
			if (m_mnemoschemeControl != null &&
				m_mnemoschemeControl.Owner != null)
			{
				// Keeps the tree's presentation name and the window title in step with a renamed
				// presentation.
				_primitivesTreeSelected.PresentationName =
					m_mnemoschemeControl.Owner.Name;
			}
			SetUIState();
		}

		private void OnEditorClosed(Object sender, EditorManagerEventArgs e)
		{
			// Only mnemoscheme editors matter here. If the bound editor closes, its handlers are
			// removed and the tree is emptied. Its saved state is dropped as well, so closed
			// editor windows do not stay as keys.
			if (e.OldEditor.Editor is MnemoschemePresentationControl)
			{
				if (m_mnemoschemeControl != null && e.OldEditor.Editor == m_mnemoschemeControl)
				{
					m_mnemoschemeControl.PresentationOpened -=
						OnOpenedPresentation;
					if (m_mnemoschemeControl.Owner != null)
					{
						m_mnemoschemeControl.Owner.NameChanged -=
							Presentation_NameChanged;
					}

					UnAdvise();
					m_mnemoschemeControl = null;
				}
				if (m_window != null &&
					_currentStateSelected != null &&
					_currentStateSelected.Window == e.OldEditor)
				{
					_currentStateSelected = null;
					_primitivesTreeSelected.Mnemoscheme = null;
				}
				m_treeStates.Remove(e.OldEditor);
				m_treeStatesSelected.Remove(e.OldEditor);
			}

			SetUIState();
		}

		private void OnOpenedPresentation(Object sender, EventArgs e)
		{
			ActivateMnemoscheme();

			SetUIState();
		}

		private void SetupFromEditor(IWnd editor)
		{
			// Saves the outgoing editor's tree state and filter before switching.
			// _currentStateSelected is cleared together with the tree in OnWndClosed, so the tree
			// exists whenever this runs.
			if (_currentStateSelected != null)
			{
				_currentStateSelected.State.Save(_primitivesTreeSelected.TreeView);
				_currentStateSelected.Filter = _primitivesTreeSelected.Filter;
			}

			MnemoschemePresentationControl mnemoschemeEditor =
				editor != null ? editor.Editor as MnemoschemePresentationControl : null;

			if (mnemoschemeEditor != null)
			{
				m_editor = editor;

				// The previous control is unhooked even when it is the same control.
				// ActivateMnemoscheme adds NameChanged again, so skipping this step would attach
				// the handler twice.
				if (m_mnemoschemeControl != null)
				{
					m_mnemoschemeControl.PresentationOpened -=
						OnOpenedPresentation;
					if (m_mnemoschemeControl.Owner != null)
					{
						m_mnemoschemeControl.Owner.NameChanged -=
							Presentation_NameChanged;
					}

					UnAdvise();
					m_mnemoschemeControl = null;
				}

				m_mnemoschemeControl = mnemoschemeEditor;
				// The presentation is not open yet, so activation is deferred until
				// PresentationOpened fires.
				if (mnemoschemeEditor.Mnemoscheme == null)
				{
					m_mnemoschemeControl.PresentationOpened += OnOpenedPresentation;
				}
				else
				{
					ActivateMnemoscheme();
				}
			}
			else
			{
				if (m_mnemoschemeControl != null)
				{
					m_mnemoschemeControl.PresentationOpened -=
						OnOpenedPresentation;
					if (m_mnemoschemeControl.Owner != null)
					{
						m_mnemoschemeControl.Owner.NameChanged -=
							Presentation_NameChanged;
					}

					UnAdvise();
					m_mnemoschemeControl = null;
				}

				// A null or non-mnemoscheme editor leaves the tree empty; SetUIState then disables
				// it.
				_currentStateSelected = null;
				_primitivesTreeSelected.Mnemoscheme = null;
			}

			SetUIState();
		}

		private void ActivateMnemoscheme()
		{
			// Updates are suspended while the tree is refilled, and EndUpdate in finally resumes
			// painting even if a step throws.
			_primitivesTreeSelected.TreeView.BeginUpdate();
			try
			{
				// The name handler and the read-only handler are attached only when the control
				// has an owner.
				if (m_mnemoschemeControl.Owner != null)
				{
					_primitivesTreeSelected.PresentationName =
						m_mnemoschemeControl.Owner.Name;
					m_mnemoschemeControl.Owner.NameChanged +=
						Presentation_NameChanged;
					Advise();
				}

				_primitivesTreeSelected.Mnemoscheme = m_mnemoschemeControl.Mnemoscheme;

				// The Hashtable indexer returns null for a missing key, so the first activation of
				// an editor creates and stores a new state with an empty filter.
				_currentStateSelected =
					(PrimitiveTreeStateSelected) m_treeStatesSelected[m_editor];
				if (_currentStateSelected == null)
				{
					_currentStateSelected = new PrimitiveTreeStateSelected(m_editor);
					m_treeStatesSelected[m_editor] = _currentStateSelected;
				}
				// Update applies to the tree the state that the Save calls recorded when this
				// editor was last left.
				_currentStateSelected.State.Update(_primitivesTreeSelected.TreeView);
				_primitivesTreeSelected.Filter = _currentStateSelected.Filter;
			}
			finally
			{
				_primitivesTreeSelected.TreeView.EndUpdate();
			}
		}

		/// <summary>
		/// The title is reset to the plain caption first. Each failed check disables the tree, so
		/// it is enabled only past the read-only test. Once the owner object exists, the title
		/// gains the presentation name, for example "Pump1 - " followed by the caption.
		/// </summary>
		private void SetUIState()
		{
			if (m_window != null)
			{
				m_window.Text = Strings.ShowMnemoschemeSelectedGraphicalElements;
			}

			if (_primitivesTreeSelected == null)
			{
				return;
			}

			if (m_mnemoschemeControl == null)
			{
				_primitivesTreeSelected.Enabled = false;
				return;
			}

			if (m_mnemoschemeControl.Mnemoscheme == null)
			{
				_primitivesTreeSelected.Enabled = false;
				return;
			}

			if (m_mnemoschemeControl.Mnemoscheme.OwnerObject == null)
			{
				_primitivesTreeSelected.Enabled = false;
				return;
			}

			if (m_window != null && m_mnemoschemeControl.Owner != null)
			{
				m_window.Text = m_mnemoschemeControl.Owner.Name + " - " +
								Strings.ShowMnemoschemeSelectedGraphicalElements;
			}

			IProjectItemBoundObject boundObject =
				m_mnemoschemeControl.Mnemoscheme.OwnerObject as IProjectItemBoundObject;

			if (boundObject == null)
			{
				_primitivesTreeSelected.Enabled = false;
				return;
			}

			if (boundObject.IsReadOnly)
			{
				_primitivesTreeSelected.Enabled = false;
				return;
			}
			_primitivesTreeSelected.Enabled = true;
		}

		/// <summary>
		/// Hooks IsReadOnlyChanged so the enabled state follows the owner object. UnAdvise walks
		/// the same chain of checks to remove the handler.
		/// </summary>
		private void Advise()
		{
			if (m_mnemoschemeControl == null)
			{
				return;
			}
			if (m_mnemoschemeControl.Mnemoscheme == null)
			{
				return;
			}
			if (m_mnemoschemeControl.Mnemoscheme.OwnerObject == null)
			{
				return;
			}
			IProjectItemBoundObject boundObject =
				m_mnemoschemeControl.Mnemoscheme.OwnerObject as IProjectItemBoundObject;

			if (boundObject == null)
			{
				return;
			}
			boundObject.IsReadOnlyChanged += Owner_IsReadOnlyChanged;
		}

		private void UnAdvise()
		{
			if (m_mnemoschemeControl == null)
			{
				return;
			}
			if (m_mnemoschemeControl.Mnemoscheme == null)
			{
				return;
			}
			if (m_mnemoschemeControl.Mnemoscheme.OwnerObject == null)
			{
				return;
			}
			IProjectItemBoundObject boundObject =
				m_mnemoschemeControl.Mnemoscheme.OwnerObject as IProjectItemBoundObject;

			if (boundObject == null)
			{
				return;
			}
			boundObject.IsReadOnlyChanged -= Owner_IsReadOnlyChanged;
		}

		#endregion
	}
}
