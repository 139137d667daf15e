/*
 * Acts as the application's single shell: it builds the main form, keeps registries of command
 * groups and commands, tracks child windows and the active editor, and passes window events to
 * advised shell components. CreateMainFrame must run first, because Create is called only from the
 * form's Load handler. Create wires the bars, dock events, settings events, the idle handler, the
 * message filter and a focus-polling timer, and components get OnLoad only after that. Commands
 * travel through OnCommand to the active editor and then to the command's group. On each idle
 * pass, OnUIUpdate asks those same senders whether each command is allowed and reports every
 * command's state to BarManager.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider.Settings;
using Ralvatix.InterfaceProvider.Customize;
using TD.SandBar;
using TD.SandDock;
using ToolBar = TD.SandBar.ToolBar;
using System.Collections.Generic;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.InterfaceProvider
{
	/// <summary>
	/// Reached through Instance or the static Shell class; the constructor hands the two command
	/// dictionaries to Shared, so Shared holds the same objects this class fills.
	/// </summary>
	internal sealed class ShellImp : DisposableType, IShell
	{
		#region private classs ..........................................................................................

		/// <summary>
		/// One record per window created with a cookie. It keeps the view controller to dispose
		/// when the window closes, and whether the window's control must be left undisposed.
		/// </summary>
		private class CreatedWindowInfo
		{
			private readonly IWnd _window;
			private readonly ViewController _viewController;
			private readonly object _cookie;
			private readonly bool _notDisposeControl;

			public CreatedWindowInfo( IWnd window, ViewController viewController, object cookie, bool notDisposeControl )
			{
				_window = window;
				_viewController = viewController;
				_cookie = cookie;
				_notDisposeControl = notDisposeControl;
			}

			#region public properties ...................................................................................

			public IWnd Window
			{
				get { return _window; }
			}

			public ViewController viewController
			{
				get { return _viewController; }
			}

			public object Cookie
			{
				get { return _cookie; }
			}

			public bool DoNotDisposeControl
			{
				get { return _notDisposeControl; }
			}

			#endregion
		} //end class CreatedWindowInfo

		#endregion


		#region public static member ....................................................................................
		public static readonly ShellImp Instance = new ShellImp();
		#endregion


		#region private var .............................................................................................

		private readonly CommandSinkImp _commandSinkImp = new CommandSinkImp();
		private readonly ShellMessageFilter _mesFilter = new ShellMessageFilter();
		/// <summary>
		/// Maps a caller's cookie to its CreatedWindowInfo. Only windows created with a non-null
		/// cookie are entered, so GetWnd and cookie reuse in CreateWnd see only those windows.
		/// </summary>
		private readonly Hashtable _childForms = new Hashtable();
		private readonly Dictionary<Guid, GroupCommand> _commandGroups = new Dictionary<Guid, GroupCommand>();
		private readonly Dictionary<Guid, Command> _commands = new Dictionary<Guid, Command>();
		/// <summary>
		/// Components added by Advise, notified in the order they were added; duplicates are
		/// allowed.
		/// </summary>
		private readonly ArrayList _shellComponents = new ArrayList();

		private MainForm _mainFrame;
		/// <summary>
		/// Last activated window that has an Editor; it receives commands first. Windows without an
		/// Editor are activated but never stored here. It is cleared when its dock control is
		/// removed.
		/// </summary>
		private IWnd _activeEditor;

		private bool _runTime = false;
		private bool _closing = false;
		/// <summary>
		/// True while OnUIUpdate is polling a command, so that state changes raised during the poll
		/// are not forwarded to BarManager; the loop forwards the final state itself.
		/// </summary>
		private bool _performUIUpdate = false;

		private bool _hotKeysEnable = true;

		private CreateCommandPermissionFeedBack _createCommandPermissionFeedBack;
		private CreateGroupCommandPermissionFeedBack _createGroupCommandPermissionFeedBack;

		/// <summary>
		/// When true at main-form closing, the saved customization is deleted instead of being
		/// saved.
		/// </summary>
		private bool m_resetMenusAndTulbars = false;
		private bool m_resetWindowLayout = false;

		/// <summary>
		/// Ticks every 3000 ms once Create starts it, to look for a focused control inside an
		/// editor window that is not yet _activeEditor.
		/// </summary>
		private readonly Timer m_testTimer = new Timer();

		/// <summary>
		/// Backing delegate for IShell.OnCommandComplete, raised from OnCommand's finally block.
		/// </summary>
		private EventHandler OnCommandCompleteStor = null;

		#endregion


		#region constructor .............................................................................................

		private ShellImp()
		{
			Shared.CommandGroups = _commandGroups;
			Shared.Commands = _commands;
		}

		#endregion

		#region public properties .......................................................................................
		/// <summary>
		/// Follows the chain active window, its Editor, the editor's selected item
		/// (GetSelectedItem(null)) and that item's view controller; any missing link yields null.
		/// The setter ignores its value.
		/// </summary>
		internal ViewController CurrentViewController
		{
			get
			{
				if ( this.ActiveEditor == null )
					return null;
				if ( this.ActiveEditor.Editor == null )
					return null;

				object selectedItem = this.ActiveEditor.Editor.GetSelectedItem( null );
				if ( selectedItem == null )
					return null;

				return ViewController.GetViewController( selectedItem );
			}
			set { }

		}

		/// <summary>
		/// Once true, ActiveDocumentChangeHendler ignores every activation.
		/// </summary>
		internal bool Closing
		{
			get { return _closing; }
			set { _closing = value; }
		}

		internal IWnd ActiveEditor
		{
			get { return _activeEditor; }
		}
		#endregion

		#region ShellImp Members
		public bool IsResetMenuAndToolbar
		{
			get
			{
				return m_resetMenusAndTulbars;
			}
			set
			{
				m_resetMenusAndTulbars = value;
			}
		}

		public bool IsResetWindowLayout
		{
			get
			{
				return m_resetWindowLayout;
			}
			set
			{
				m_resetWindowLayout = value;
			}
		}
		#endregion

		#region private methods .........................................................................................


		#region event handlers ..........................................................................................


		private void OnApplicationIdle( object sender, EventArgs e )
		{
			// Mono raises Application.Idle on every thread's message loop; the shell updates on its own.
			if ( _mainFrame != null && _mainFrame.InvokeRequired )
				return;
			OnUIUpdate();
		}

		/// <summary>
		/// Handles Closed for every window made by CreateWnd. It unhooks itself, informs
		/// EditorManager and the components, and then for cookie windows removes the record,
		/// disposes the view controller, and disposes the control unless DoNotDisposeControl is
		/// set.
		/// </summary>
		private void OnChildFormClosed( object sender, EventArgs e )
		{
			IWnd wnd = sender as IWnd;
			if ( wnd == null )
				return;
			wnd.Closed -= new EventHandler( OnChildFormClosed );


			EditorManager.Instance.OnWndClosed( wnd );

			RaiseOnWndClosed( sender as IWnd );

			// The break right after Remove matters: continuing to enumerate the Hashtable after
			// changing it would throw.
			foreach ( CreatedWindowInfo info in _childForms.Values )
			{
				if ( info.Window == sender )
				{
					_childForms.Remove( info.Cookie );

					if ( info.viewController != null )
						info.viewController.Dispose();

					if ( info.Window.Control != null && !info.DoNotDisposeControl )
					{
						info.Window.Control.Dispose();
					}
					break;
				}
			}
		}

		/// <summary>
		/// Command.StateChange is static, so this handler sees every command. It forwards the
		/// change to BarManager except while OnUIUpdate has _performUIUpdate set.
		/// </summary>
		private void OnCommandStateChange( object sender, EventArgs e )
		{
			Command command = sender as Command;

			if ( ! _performUIUpdate )
				BarManager.Instance.OnCommandStateChange( command );
		}

		private void OnMainFrameLoad( object sender, EventArgs e )
		{
			Create();

			foreach ( IShellComponent component in _shellComponents )
			{
				component.OnLoad();
			}
		}

		/// <summary>
		/// A requested reset takes priority and nothing is saved. Otherwise the customization is
		/// saved only when ShouldSaveMenu finds a bar that is marked hidden but is now visible.
		/// </summary>
		private void OnMainFrameClosing( object sender, CancelEventArgs e )
		{
			if ( ShellImp.Instance.IsResetMenuAndToolbar )
			{
				CustomizeXmlReader.Instance.Delete();
			}
			else if ( ShouldSaveMenu() )
			{
				CustomizeXmlReader.Instance.Save();
			}
		}

		/// <summary>
		/// Returns true only if the menu is marked hidden yet the main menu control is visible, or
		/// toolbars are marked hidden yet some toolbar other than the main menu is visible.
		/// </summary>
		private bool ShouldSaveMenu()
		{
			if ( BarManager.Instance.IsHiddenMenu )
			{
				if ( ( (Control)Shell.Instance.BarManager.MainMenu ).Visible )
				{
					return true;
				}
			}

			if ( BarManager.Instance.IsHiddenToolbars )
			{
				if ( IsViewToolbars() )
				{
					return true;
				}
			}

			return false;
		}

		private bool IsViewToolbars()
		{
			foreach ( ToolBar toolBar in Shell.Instance.BarManager.GetToolBars() )
			{
				// The main menu is skipped, so it is judged only by the menu check in
				// ShouldSaveMenu.
				if ( toolBar != Shell.Instance.BarManager.MainMenu )
				{
					if ( ( (Control)toolBar ).Visible )
					{
						return true;
					}
				}
			}
			return false;
		}

		private void OnSandDockManager_DockControlActivated( object sender, DockControlEventArgs e )
		{
			// A dock control that is not an IWnd becomes null, which ActiveDocumentChangeHendler
			// ignores.
			IWnd wnd = e.DockControl as IWnd;
			ActiveDocumentChangeHendler( wnd );
		}

		private void SandDockManager_DockControlRemoved( object sender, DockControlEventArgs e )
		{
			if ( e.DockControl == _activeEditor )
				_activeEditor = null;
		}


		private static void OnSettingsProviderCommitEdit( object sender, EventArgs e )
		{
			ShellSettingsGroup.IsDirty = false;
			CustomizeXmlReader.Instance.Save();
		}

		/// <summary>
		/// Reloads the customization only when the settings group was marked dirty, and clears the
		/// flag either way.
		/// </summary>
		private static void OnSettingsProviderRollbackEdit( object sender, EventArgs e )
		{
			if ( ShellSettingsGroup.IsDirty )
			{
				CustomizeXmlReader.Instance.Load();
			}
			ShellSettingsGroup.IsDirty = false;
		}

		#endregion


		#region public methods ..........................................................................................

		/// <summary>
		/// Bars are created on the frame before the idle handler is hooked, so OnUIUpdate never
		/// runs before BarManager has them. DoEvents pumps pending messages before the focus timer
		/// starts.
		/// </summary>
		private void Create()
		{
			_commandSinkImp.Create();

			BarManager.Instance.Create( _mainFrame );

			_mainFrame.SandDockManager.DockControlActivated += new DockControlEventHandler( this.OnSandDockManager_DockControlActivated );
			_mainFrame.SandDockManager.DockControlRemoved += new DockControlEventHandler( this.SandDockManager_DockControlRemoved );

			Command.StateChange += new EventHandler( OnCommandStateChange );
			GlobalConfiguration.ConfigurationChanged += new EventHandler( OnSettingsProviderCommitEdit );
			GlobalConfiguration.ConfigurationChangeCanceled += new EventHandler( OnSettingsProviderRollbackEdit );
			GlobalConfiguration.RegisterItem( typeof( ShellSettingsGroup ), ShellSettingsGroup.Create );

			Application.Idle += new EventHandler( OnApplicationIdle );
			Application.AddMessageFilter( _mesFilter );

			Application.DoEvents();

			m_testTimer.Interval = 3000;
			m_testTimer.Tick += new EventHandler( m_testTimer_Tick );

			m_testTimer.Start();

		}

        /// <summary>
        /// Scans the docked controls and then the tabbed documents.
        /// </summary>
        void m_testTimer_Tick( object sender, EventArgs e )
        {
			foreach ( DockControl ctl in _mainFrame.SandDockManager.GetDockControls() )
			{
				TestFocusRecursive(ctl );
			}
			foreach (DockControl ctl in _mainFrame.SandDockManager.Documents)
			{
				TestFocusRecursive(ctl);
			}
        }

		/// <summary>
		/// Descends depth-first until it finds a focused control, then walks up its parents and
		/// activates each ancestor IWnd that has an Editor and is not _activeEditor. For example,
		/// if focus sits in a text box inside editor window A while B is active, A becomes active;
		/// on later ticks A equals _activeEditor and nothing happens.
		/// </summary>
		private void TestFocusRecursive(Control control)
		{
			if ( control.Focused )
			{
				for ( Control co = control; co != null; co = co.Parent )
				{
					IWnd wnd = co as IWnd;
					if ( wnd != null && wnd.Editor != null )
					{
						if ( _activeEditor != wnd )
						{
							co.Focus();
							ActiveDocumentChangeHendler(wnd);
						}
					}
				}
			}
			else
			{
				foreach ( Control subControl in control.Controls )
				{
					TestFocusRecursive( subControl );
				}
			}
		}

		
		/// <summary>
		/// On explicit dispose the application-wide message filter is removed; a finalizer call
		/// reaches only the base.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				Application.RemoveMessageFilter( _mesFilter );
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Sends the command to the active editor's sender and then to its group's sender. A null
		/// command reaches neither, but OnCommandComplete is still raised. Because it is raised in
		/// finally, it also fires when a handler throws, and the exception then continues to the
		/// caller.
		/// </summary>
		internal void OnCommand( Command command )
		{
			try
			{
				if ( _activeEditor != null && command != null )
					_activeEditor.CommandSender.OnCommand( command );

				if ( command != null && command.GroupCommand != null )
				{
					command.GroupCommand.CommandSender.OnCommand( command );
				}
			}
			finally
			{
				if ( OnCommandCompleteStor != null )
				{
					OnCommandCompleteStor(this, EventArgs.Empty);
				}
			}
		}


		internal void OnHotKeyCommand( Command command )
		{
			// Toggle commands flip Pushed before dispatch, so handlers see the new state.
			if ( command.Style == ToolBarButtonStyle.ToggleButton )
			{
				command.Pushed = !command.Pushed;
			}
			OnCommand( command );
		}



		/// <summary>
		/// The verb goes to the selected item's view controller. With no controller the verb is
		/// dropped, and exceptions from DoVerb are logged, not rethrown.
		/// </summary>
		internal void OnVerb( Verb verb )
		{
			if ( this.CurrentViewController == null )
				return;

			try
			{
				CurrentViewController.DoVerb( verb.Id );
			}
			catch ( Exception exception )
			{
				Log.TraceError( Shared.Trace, exception, null );
			}
		}

		/// <summary>
		/// Activating the current editor again only raises the window and component notifications.
		/// A different window is also reported to EditorManager, and it becomes _activeEditor only
		/// if it has an Editor. Tool windows therefore get activation events without taking
		/// commands away from the editor.
		/// </summary>
		private void ActiveDocumentChangeHendler( IWnd wnd )
		{
			if ( _closing )
				return;
			if ( wnd == null )
				return;

			if ( _activeEditor == wnd )
			{
				( (IWndRaise)_activeEditor ).OnWindowActivated();
				RaiseOnWndActivated( _activeEditor );
			}
			else
			{
				EditorManager.Instance.OnWndActivated( wnd );
				( (IWndRaise)wnd ).OnWindowActivated();
				RaiseOnWndActivated( wnd );
				if ( wnd.Editor != null )
				{
					_activeEditor = wnd;
				}
			}
		}

		internal void RaiseOnWndClosed( IWnd wnd )
		{
			foreach ( IShellComponent component in _shellComponents )
			{
				component.OnWndClosed( wnd );
			}
		}

		internal void RaiseOnWndActivated( IWnd wnd )
		{
			foreach ( IShellComponent component in _shellComponents )
			{
				component.OnWndActivated( wnd );
			}
		}

		internal void RaiseOnDisplayProperty( object o )
		{
			foreach ( IShellComponent component in _shellComponents )
			{
				component.OnDisplayProperty( o );
			}
		}

		/// <summary>
		/// Every command in _commands has a GroupCommand, because CreateCommand sets one before
		/// returning. A command is disabled only when both the group sender and the active editor's
		/// sender return false. For example, group false and editor true leaves Enabled untouched.
		/// </summary>
		private void OnUIUpdate()
		{
			foreach ( KeyValuePair<Guid, Command> pair in _commands )
			{
				_performUIUpdate = true;
				Command command = pair.Value;

				bool permiss = command.GroupCommand.CommandSender.OnUIUpdate( command );
				bool activeEditorPermiss = false;

				if ( _activeEditor != null )
					activeEditorPermiss = _activeEditor.CommandSender.OnUIUpdate( command );

				if ( ! permiss && ! activeEditorPermiss )
				{
					command.Enabled = false;
				}



				_performUIUpdate = false;
				// The flag is cleared first, so this call reaches BarManager: with 3 commands, one
				// pass makes 3 BarManager calls.
				OnCommandStateChange( command, EventArgs.Empty );
			}
		}

		public void InvokeCommand( Command command)
		{
			OnCommand( command );
		}
		#endregion


		#endregion

		#region IShell Members

		void IShell.ActiveteDocument()
		{
			IWnd wnd = _mainFrame.SandDockManager.ActiveTabbedDocument as IWnd;
			if ( wnd != null )
				wnd.Activate();
		}




		/// <summary>
		/// No duplicate check, so advising the same component twice gives it two notifications.
		/// </summary>
		void IShell.Advise( IShellComponent obj )
		{
			_shellComponents.Add( obj );
		}

		BarManager IShell.BarManager
		{
			get { return BarManager.Instance; }
		}

		/// <summary>
		/// A null or unregistered group gives null. A command whose GUID already exists is returned
		/// unchanged, keeping its first group. A new command must pass the permission callback, if
		/// one is set. It is then stored and bound to the registered group instance, not to the
		/// argument.
		/// </summary>
		Command IShell.CreateCommand( GroupCommand groupCommand, CommandInfo commandInfo )
		{
			if (groupCommand == null)
				return null;

			GroupCommand groupCommandOut;
			this._commandGroups.TryGetValue(groupCommand.GUID, out groupCommandOut);
			if (groupCommandOut == null)
			{
				return null;
			}

			Command commandOut;
			_commands.TryGetValue( commandInfo.GUID, out commandOut );
			if ( commandOut != null)
				return commandOut;

			commandOut = new Command( commandInfo );

			if ( _createCommandPermissionFeedBack != null )
			{
				if ( ! _createCommandPermissionFeedBack( commandOut ) )
					return null;
			}

			_commands.Add( commandOut.GUID, commandOut );
			commandOut.GroupCommand = groupCommandOut;

			return commandOut;
		}

		/// <summary>
		/// Returns the existing group for its GUID. A group refused by the callback is not stored,
		/// so a later call asks the callback again.
		/// </summary>
		GroupCommand IShell.CreateGroupCommand( GroupCommandInfo groupInfo )
		{
			GroupCommand groupComandOut;
			this._commandGroups.TryGetValue(groupInfo.GUID, out groupComandOut);

			if ( groupComandOut != null )
				return groupComandOut;

			groupComandOut = new GroupCommand( groupInfo );

			if ( _createGroupCommandPermissionFeedBack != null )
			{
				if ( ! _createGroupCommandPermissionFeedBack( groupComandOut ) )
					return null;
			}

			_commandGroups.Add( groupComandOut.GUID, groupComandOut );

			return groupComandOut;
		}

		/// <summary>
		/// The form is built and its Load and Closing events hooked only once; later calls only
		/// change the title and return the same form.
		/// </summary>
		Form IShell.CreateMainFrame( string title )
		{
			if ( _mainFrame == null )
			{
				_mainFrame = new MainForm();
				_mainFrame.Create();
				
				_mainFrame.Load += new EventHandler( OnMainFrameLoad );
				_mainFrame.Closing += new CancelEventHandler( OnMainFrameClosing );
			}
			_mainFrame.Text = title;

			return _mainFrame;
		}

		/// <summary>
		/// Verb commands are not entered in _commands, so GetCommand and OnUIUpdate never see them.
		/// </summary>
		Command IShell.CreateVerbCommand( Verb verb )
		{
			return new Command( verb );
		}

		/// <summary>
		/// These overloads only fill a WindowInfo and defer to CreateWnd(WindowInfo); fields they
		/// do not set keep WindowInfo's defaults.
		/// </summary>
		IWnd IShell.CreateWnd( string name, WindowType windowType, DockState dockState )
		{
			WindowInfo result = new WindowInfo();

			result.DockState = dockState;
			result.WindowType = windowType;
			result.Text = name;

			return ( ( IShell ) this ).CreateWnd( result );
		}

		IWnd IShell.CreateWnd( string name, ViewController viewController, WindowType windowType, DockState dockState )
		{
			WindowInfo result = new WindowInfo();

			result.ViewController = viewController;
			result.DockState = dockState;
			result.WindowType = windowType;
			result.Text = name;

			return ( ( IShell ) this ).CreateWnd( result );
		}

		IWnd IShell.CreateWnd( string name, Control control, WindowType windowType, DockState dockState )
		{
			// Of the overloads that take a control, only this one rejects null.
			if ( control == null )
				throw new System.ArgumentNullException( "control" );

			WindowInfo result = new WindowInfo();

			result.Control = control;
			result.DockState = dockState;
			result.WindowType = windowType;
			result.Text = name;

			return ( ( IShell ) this ).CreateWnd( result );
		}

		IWnd IShell.CreateWnd( string name, ViewController viewController, object cookie, Control control,
		                       WindowType windowType, DockState dockState )
		{
			WindowInfo result = new WindowInfo();

			result.ViewController = viewController;
			result.Cookie = cookie;
			result.Control = control;
			result.DockState = dockState;
			result.WindowType = windowType;
			result.Text = name;

			return ( ( IShell ) this ).CreateWnd( result );
		}

		/// <summary>
		/// A cookie that is already registered returns its existing window and ignores every other
		/// field. WindowType.Document becomes a TabbedWnd and every other type becomes a
		/// DockableWnd. Only cookie windows are recorded, but every window gets the Closed handler.
		/// </summary>
		IWnd IShell.CreateWnd( WindowInfo windowInfo )
		{
			if ( windowInfo.Cookie != null )
			{
				if ( _childForms.ContainsKey( windowInfo.Cookie ) )
				{
					return ( ( CreatedWindowInfo ) _childForms[ windowInfo.Cookie ] ).Window;
				}
			}

			IWnd result;
			if ( windowInfo.WindowType == WindowType.Document )
			{
				result = new TabbedWnd( windowInfo );
			}
			else
			{
				result = new DockableWnd( windowInfo );
			}
			if ( windowInfo.Cookie != null )
			{
				_childForms.Add( windowInfo.Cookie,
				                 new CreatedWindowInfo( result, windowInfo.ViewController, windowInfo.Cookie,
				                                        windowInfo.DoNotDisposeControl ) );
			}

			result.Closed += new EventHandler( OnChildFormClosed );
			return result;
		}


		Guid IShell.CurrentEditor
		{
			get { return UndoRedoManager.Instance.CurrentEditorGuid; }
			set { UndoRedoManager.Instance.CurrentEditorGuid = value; }
		}

		EditorManager IShell.EditorManager
		{
			get { return EditorManager.Instance; }
		}

		void IShell.FillContextMenu( System.Windows.Forms.ContextMenu contextMenu, ViewController viewController )
		{
		}

		void IShell.ForcedUIUpdate()
		{
			OnUIUpdate();
		}

		/// <summary>
		/// The Guid constructor throws on a malformed or null string; an unknown GUID returns null.
		/// </summary>
		Command IShell.GetCommand( string guid )
		{
			Command commandOut;
			_commands.TryGetValue( new Guid( guid ), out commandOut );
			return commandOut;
		}

		Command IShell.GetCommand( Guid guid )
		{
			Command commandOut;
			_commands.TryGetValue( guid, out commandOut );
			return commandOut;
		}

		GroupCommand IShell.GetGroupCommand( Guid guid )
		{
			GroupCommand groupCommandOut;
			_commandGroups.TryGetValue( guid, out groupCommandOut );
			return groupCommandOut;
		}

		IWnd IShell.GetWnd( object cookie )
		{
			// Hashtable.ContainsKey throws on a null cookie.
			if ( _childForms.ContainsKey( cookie ) )
			{
				return ( ( CreatedWindowInfo ) _childForms[ cookie ] ).Window;
			}
			else
			{
				return null;
			}
		}

		bool IShell.HotKeysEnable
		{
			get { return _hotKeysEnable; }
			set { _hotKeysEnable = value; }
		}

		void IShell.InvokeCommand( string guid )
		{
			// An unknown GUID passes null to OnCommand, which then only raises OnCommandComplete.
			OnCommand( Shell.Instance.GetCommand( guid ) );
		}

		void IShell.InvokeCommand( Guid guid )
		{
			OnCommand( Shell.Instance.GetCommand( guid ) );
		}


		void IShell.LoadCustomizeSettings( string fileName )
		{
			if ( !File.Exists( fileName ) )
				return;

			CustomizeXmlReader.Instance.Load( fileName );
		}

		/// <summary>
		/// A missing file, a read failure or empty content leaves the layout as it is. Errors from
		/// reading and from SetLayout are logged as warnings and not thrown.
		/// </summary>
		void IShell.LoadWindowsLayout( string fileName )
		{
			if ( !File.Exists( fileName ) )
				return;

			string layout = string.Empty;

			using ( TextReader reader = File.OpenText( fileName ) )
			{
			    try
				{
					layout = reader.ReadToEnd();
				}
				catch ( Exception e )
				{
					Log.TraceWarning( Shared.Trace, e, null, false );
				}
			}

		    if (String.IsNullOrEmpty(layout))
		      return;

			try
			{
				_mainFrame.SandDockManager.SetLayout( layout );
			}
			catch ( Exception e )
			{
				Log.TraceWarning( Shared.Trace, e, null, false );
			}
		}

		/// <summary>
		/// Creates or overwrites the file; unlike loading, errors here reach the caller.
		/// </summary>
		void IShell.SaveWindowsLayout( string fileName )
		{

			 string layout = _mainFrame.SandDockManager.GetLayout();
		    using (TextWriter writer = File.CreateText(fileName))
		    {
		      writer.Write(layout);
		    }
		}

		Form IShell.MainFrame
		{
			get { return _mainFrame; }
		}

		event EventHandler IShell.OnCommandComplete
		{
			add { this.OnCommandCompleteStor += value; }

			remove { this.OnCommandCompleteStor -= value; }
		}

		IPropertyWindow IShell.PropertyWindow
		{
			get { return PropertyWindow.Instance; }
		}

		bool IShell.RunTime
		{
			get { return _runTime; }
			set { _runTime = value; }
		}

		void IShell.SaveCustomizeSettings()
		{
			CustomizeXmlReader.Instance.Save();
		}

		/// <summary>
		/// Replaces any earlier callback; null turns the check off.
		/// </summary>
		void IShell.SetCreateCommandPermissionFeedBack( CreateCommandPermissionFeedBack fb )
		{
			_createCommandPermissionFeedBack = fb;
		}

		void IShell.SetCreateGroupCommandPermissionFeedBack( CreateGroupCommandPermissionFeedBack fb )
		{
			_createGroupCommandPermissionFeedBack = fb;
		}

		/// <summary>
		/// Rebuilds the record of a cookie window with the new controller. The old controller is
		/// disposed unless it is the same object, and the new record keeps the cookie and the
		/// disposal flag. A window without a record is left as it is, so the controller stays
		/// untracked.
		/// </summary>
		void IShell.SetWndViewController( IWnd wnd, ViewController viewController )
		{
			CreatedWindowInfo ci = null;
			foreach ( CreatedWindowInfo info in _childForms.Values )
			{
				if ( info.Window == wnd )
				{
					ci = info;

					_childForms.Remove( info.Cookie );

					if ( info.viewController != viewController )
					{
						if ( info.viewController != null )
							info.viewController.Dispose();
					}
					break;
				}
			}

			if ( ci != null )
			{
				// The record is added after the loop because the Hashtable cannot change while it
				// is being enumerated.
				_childForms.Add( ci.Cookie,
				                 new CreatedWindowInfo( wnd, viewController, ci.Cookie, ci.DoNotDisposeControl ) );
			}
		}

		IStatusBar IShell.StatusBar
		{
			get { return Shared.ShellStatusBar; }
		}

		string IShell.TitleText
		{
			get { return _mainFrame.Text; }
			set { _mainFrame.Text = value; }
		}

		void IShell.UnAdvise( IShellComponent obj )
		{
			// Removes the first matching entry; a component that was never advised is ignored.
			_shellComponents.Remove( obj );
		}

		bool IShell.UndoRedoActionInProgress
		{
			get { return UndoRedoManager.Instance.UndoRedoActionInProgress; }
		}


		#endregion
	} //end class ShellImp


    /// <summary>
    /// Used to Access the Shell object
    /// </summary>
    public static class Shell
    {
        /// <summary>
        /// return instance of ShellImp
        /// </summary>
        public static IShell Instance
        {
            get
            {
                return ShellImp.Instance;
            }
        }

        /// <summary>
        /// return command that display property
        /// </summary>
        public static Command PropertyCommand
        {
            get
            {
                // Looks the command up by a fixed GUID string, so this is null until a command
                // with that GUID has been created.
                return ( (IShell)ShellImp.Instance ).GetCommand( "0122FA9B-8B5B-4824-8147-2E452FEB7910" );
            }
        }
    }//end class Shell
} //end namespace Ralvatix.InterfaceProvider
