/*
 * Base for dockable tool windows that host a project browser control supplied by a subclass.
 * ShowView creates the window once per instance. A static table shared by every subclass lists the
 * open windows of each runtime type: the first window gets the subclass Guid as its id, and when
 * that window closes the Guid passes to the next remaining window of the type. Edit-group commands
 * (cut, copy, paste, delete, plural paste and find) go to the control, and their enabled state
 * comes from the control's Can queries. The tree view state is saved when the window closes and
 * applied when it is created.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using UW = Ralvatix.Tools.Utilities.UIUtilities;

namespace Ralvatix.SCADA.Devenv.Views
{
	public abstract class ProjectTreeViewBase : 
		IShellComponent, ICommandSink, IDisposable
	{
		#region Data

		private readonly WindowInfo m_windowInfo = new WindowInfo();
		private IWnd m_window;
		/// <summary>
		/// Keyed by the runtime subclass type; each list holds the open windows of that type in
		/// creation order. An entry is never removed and can become empty.
		/// </summary>
		private static readonly Dictionary<Type, List<IWnd>> _activeWindowsTable =
			new Dictionary<Type, List<IWnd>>();
		/// <summary>
		/// Result of the last paste update, reused for plural paste, so plural paste is only as
		/// current as the last paste update.
		/// </summary>
		private bool m_canPaste;
		/// <summary>
		/// One state per instance: saved in OnWndClosed and applied in CreateWindow.
		/// </summary>
		private readonly TreeViewState m_currentState = new TreeViewState();

		#endregion

		#region Construction

		protected ProjectTreeViewBase ()
		{
			Shell.Instance.Advise(this);
		}

		#endregion

		#region IShellComponent Members

		public IWnd Window => m_window;

		public void ShowView()
		{
			if (m_window == null)
			{
				Show();
			}
		}

		/// <summary>
		/// Returns true and shows the first window of the type when any listed window is closed,
		/// or brings the open one to the front; returns false for an unknown type or an empty list.
		/// </summary>
		protected static bool ShowExistWindow(Type _currentType)
		{
			if (_activeWindowsTable.ContainsKey(_currentType) &&
			    _activeWindowsTable[_currentType].Count > 0)
			{
				foreach (IWnd wnd in _activeWindowsTable[_currentType])
				{
					if (!wnd.IsOpen)
					{
						_activeWindowsTable[_currentType][0].Show();
						return true;
					}
				}
				_activeWindowsTable[_currentType][0].Activate();
				return true;
			}
			return false;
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
			if (wnd == m_window)
			{
				// The tree state is saved while the control still exists, before
				// DisposeEditorControl releases it.
				if (m_currentState != null && EditorControl != null)
				{
					m_currentState.Save(EditorControl.TreeBuilder.TreeView);
				}
				DisposeEditorControl();
				m_window = null;
				Type t = GetType();
				_activeWindowsTable[t].Remove(wnd);
				// If the closing window carried the subclass Guid and other windows of the type
				// remain, the first remaining one takes over that Guid, so the type still has one
				// window with the id.
				if (((TD.SandDock.DockControl) wnd.Control).Guid == Guid && _activeWindowsTable[t].Count > 0)
				{
					((TD.SandDock.DockControl) _activeWindowsTable[t][0].Control).Guid = Guid;
				}
			}
		}

		#endregion

		#region ICommandSink Members

		public bool CheckCommand(Command cmd)
		{
			Constraints.CheckNotNull(cmd, "cmd");

			// This sink claims only commands of the Edit group.
			if (cmd.GroupCommand.GUID.Equals(UICommandsRegistrator.EditGroupId))
			{
				return true;
			}
			return false;
		}

		public void OnCommand(Command cmd)
		{
			Constraints.CheckNotNull(cmd, "cmd");

			if (EditorControl == null)
			{
				return;
			}

			// A failing edit operation is logged as a warning and is not rethrown to the command
			// dispatcher.
			try
			{
				if (cmd.GUID.Equals(UICommandsRegistrator.EditCutCommandId))
				{
					EditorControl.CutItems();
				}
				else if (cmd.GUID.Equals(UICommandsRegistrator.EditCopyCommandId))
				{
					EditorControl.CopyItems();
				}
				else if (cmd.GUID.Equals(UICommandsRegistrator.EditPasteCommandId))
				{
					EditorControl.PasteItems();
				}
				else if (cmd.GUID.Equals(UICommandsRegistrator.EditDeleteCommandId))
				{
					EditorControl.DeleteItems();
				}
				else if (cmd.GUID.Equals(UICommandsRegistrator.EditPluralPasteCommandId))
				{
					EditorControl.PluralPasteItems();
				}
				else if (cmd.GUID.Equals(UICommandsRegistrator.EditFindObjectCommandId))
				{
					EditorControl.FindObjects();
				}
			}
			catch (Exception ex)
			{
				Log.TraceWarning(ObjectModelLog.Trace,
									ex, EditorControl);
			}
		}

		public void OnUIUpdate(Command cmd)
		{
			Constraints.CheckNotNull(cmd, "cmd");

			// Every command handled here is disabled while no control exists.
			if (cmd.GUID.Equals(UICommandsRegistrator.EditCutCommandId))
			{
				if (EditorControl == null)
				{
					cmd.Enabled = false;
					return;
				}
				cmd.Enabled = EditorControl.CanCutCopyItems();
			}
			else if (cmd.GUID.Equals(UICommandsRegistrator.EditCopyCommandId))
			{
				if (EditorControl == null)
				{
					cmd.Enabled = false;
					return;
				}
				cmd.Enabled = EditorControl.CanCopyItems();
			}
			else if (cmd.GUID.Equals(UICommandsRegistrator.EditPasteCommandId))
			{
				if (EditorControl == null)
				{
					cmd.Enabled = false;
					return;
				}
				// Saved so the plural paste branch can reuse it without querying the control
				// again.
				m_canPaste = EditorControl.CanPasteItems();
				cmd.Enabled = m_canPaste;
			}
			else if (cmd.GUID.Equals(UICommandsRegistrator.EditDeleteCommandId))
			{
				if (EditorControl == null)
				{
					cmd.Enabled = false;
					return;
				}
				cmd.Enabled = EditorControl.CanDeleteItems();
			}
			else if (cmd.GUID.Equals(UICommandsRegistrator.EditPluralPasteCommandId))
			{
				if (EditorControl == null)
				{
					cmd.Enabled = false;
					return;
				}
				cmd.Enabled = m_canPaste;
			}
			else if (cmd.GUID.Equals(UICommandsRegistrator.EditFindObjectCommandId))
			{
				if (EditorControl == null)
				{
					cmd.Enabled = false;
					return;
				}
				// Find needs only an existing control.
				cmd.Enabled = true;
			}
		}

		public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
		{
			return false;
		}

		#endregion

		#region IDisposable Members

		public virtual void Dispose()
		{
			Shell.Instance.UnAdvise(this);
		}

		#endregion

		#region Methods

		private void Show()
		{
			if (m_window == null)
			{
				CreateWindow();
			}
			m_window.Show();
		}

		private void CreateWindow()
		{
			// CreateEditorControl must make EditorControl non-null, because the lines below use it
			// without a check.
			CreateEditorControl();

			EditorControl.Dock = DockStyle.Fill;
			m_windowInfo.Control = EditorControl;
			m_windowInfo.Cookie = EditorControl;
			m_windowInfo.Editor = EditorControl;
			m_windowInfo.DoNotDisposeControl = true;
			m_windowInfo.WindowType = WindowType.Float;
			m_windowInfo.Icon = LoadIcon ();

			// The first window of a type gets the subclass Guid; later ones carry no id. Both dock
			// at the left: the shell places no window of an unknown dock state, and no stored
			// layout is loaded that would place the first one by its id.
			m_windowInfo.DockState = DockState.DockLeft;
			Type key = GetType();
			if (_activeWindowsTable.ContainsKey(key) &&
				_activeWindowsTable[key].Count > 0)
			{
				m_windowInfo.DockState = DockState.DockLeft;
			}
			else
			{
				// A missing entry and an existing empty list are treated the same way: a new list
				// is stored and this window takes the subclass Guid as its id.
				_activeWindowsTable[key] = new List<IWnd>();
				m_windowInfo.Id = Guid;
			}

			m_window = Shell.Instance.CreateWnd(m_windowInfo);

			// Advising the window's command sender routes edit commands raised in the window to
			// CheckCommand, OnCommand and OnUIUpdate.
			m_window.CommandSender.Advise(this);

			m_window.Show();
			_activeWindowsTable[key].Add(m_window);

			// Applies the state saved by the last OnWndClosed of this instance; for a first
			// window, the state is empty.
			m_currentState.Update(EditorControl.TreeBuilder.TreeView);
		}

		#endregion

		#region Abstract stuff

		/// <summary>
		/// Can be null after DisposeEditorControl; the command members check for that.
		/// </summary>
		protected abstract ProjectBrowserControl EditorControl { get; }

		protected abstract void CreateEditorControl();

		protected abstract Image LoadIcon ();

		protected abstract Guid Guid { get; }

		protected abstract void DisposeEditorControl();

		#endregion
	}
}
