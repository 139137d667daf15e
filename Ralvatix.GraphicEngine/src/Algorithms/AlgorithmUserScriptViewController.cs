/*
 * Opens a script editor document window for a user script algorithm and writes the edited code
 * back to the algorithm and its client's script module. The constructor runs UpdateAlgorithm and
 * then CreateWindow. If the shell already has a window for the same client, that window is shown
 * and the handlers just attached are detached again. Otherwise the editor is filled with the
 * generated script, the script module and breakpoints, and the controller subscribes to events
 * that close the window: mnemoscheme close, client removal, owner change and reaction removal.
 * Window_Closing offers to save unless the owner is being deleted, then detaches everything,
 * disposes the editor and raises Remove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using KUP = Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.SystemComponents;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.DebugScript;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.ScriptEditor;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.GraphicEngine.Algorithms.Reactions;

namespace Ralvatix.GraphicEngine.Algorithms {
	#region AlgorithmUserScriptViewController
	/// <summary>
	/// Serves both as the editor registered in the shell window and as the command sink advised on
	/// that window's command sender.
	/// </summary>
	internal class AlgorithmUserScriptViewController : IEditor, ICommandSink {

		#region Fields

		/// <summary>
		/// Идентификатор команды сохранения.
		/// </summary>
		private const string SaveCommandGuid = "2061D971-095B-4610-8444-325FDA5F70D8";

		/// <summary>
		/// Идентификатор группы команд буфера обмена.
		/// </summary>
		private const string ClipboardGroupGuid = "474D6710-BBDC-4987-BA38-CAB03315CD47";

		/// <summary>
		/// Идентификатор команды вырезания.
		/// </summary>
		private const string CutCommandGuid = "84577CA6-E415-4C95-84A6-AA26E5AB9980";

		/// <summary>
		/// Идентификатор команды копирования.
		/// </summary>
		private const string CopyCommandGuid = "62DCD531-2FA9-473B-B072-03219EEF45C4";

		/// <summary>
		/// Идентификатор команды вставки.
		/// </summary>
		private const string PasteCommandGuid = "BBBF21A4-5585-4DE7-B0AE-B56E227E76EA";

		/// <summary>
		/// Идентификатор команды специальной вставки.
		/// </summary>
		private const string PasteSpecialCommandGuid = "DAA639DA-F6BC-43E3-BD3B-29F9D2670CFE";

		/// <summary>
		/// Алгоритм для которого создается редактор.
		/// </summary>
		private AlgorithmUserScript m_algorithm = null;

		/// <summary>
		/// Окно редактора.
		/// </summary>
		private IWnd m_window = null;

		/// <summary>
		/// Редактор кода.
		/// </summary>
		private ScriptEditorControlEx m_editor = null;

		/// <summary>
		/// Редактируемая мнемосхема.
		/// </summary>
		private Mnemoscheme m_mnemoscheme = null;

		/// <summary>
		/// Редактируемый примитив.
		/// </summary>
		private Primitive m_primitive = null;

		/// <summary>
		/// Удаляется ли владелец (Удаление примитива без его скрпит-кода).
		/// </summary>
		private bool m_isOwnerDeleting = false;

		/// <summary>
		/// Holds the owner the handler was attached to, so UpdateAlgorithm detaches
		/// Algorithm_Changed from that same object even after m_algorithm is replaced.
		/// </summary>
		private IAlgorithmContainer m_iAlgorithmContainer = null;

		/// <summary>
		/// Set only when the algorithm's owner is a Reaction, and used to watch that reaction
		/// container's list for the removal of this reaction.
		/// </summary>
		private Reaction m_reaction = null;
		#endregion Fields

		#region IEditor Members
		public event EventHandler SelectedItemChanging;

		public event EventHandler SelectedItemChanged;

		#region GetSelectedItem(object context)
		/// <summary>
		/// Falls back to the given context when there is no algorithm or the algorithm has no
		/// client.
		/// </summary>
		public object GetSelectedItem(object context) {
			if(m_algorithm == null)
				return context;
			if(m_algorithm.Client == null)
				return context;
			return m_algorithm.Client;
		}
		#endregion GetSelectedItem(object context)

		#region GetSelectedItems()
		/// <summary>
		/// Always returns an array with exactly one ComplexObject that wraps the single selected
		/// item.
		/// </summary>
		public KUP.ComplexObject[] GetSelectedItems(object context) {
			return new KUP.ComplexObject[]{ new KUP.ComplexObject(new ArrayList{ GetSelectedItem(context) }) };
		}
		#endregion GetSelectedItems()

		#region OnSelectedItemChanging()
		protected void OnSelectedItemChanging() {
			if(SelectedItemChanging != null) {
				SelectedItemChanging(this, EventArgs.Empty);
			}
		}
		#endregion OnSelectedItemChanging()

		#region OnSelectedItemChanged()
		protected void OnSelectedItemChanged() {
			if(SelectedItemChanged != null) {
				SelectedItemChanged(this, EventArgs.Empty);
			}
		}
		#endregion OnSelectedItemChanged()

		#region SpecialUndoPolicy
		/// <summary>
		/// Undo policy for this editor.
		/// </summary>
		public Ralvatix.Tools.UndoServices.UndoPolicy SpecialUndoPolicy {
			// Returns null, so this editor supplies no undo policy of its own.
			get { return null; }
		}
		#endregion SpecialUndoPolicy
		#endregion IEditor Members

		#region ICommandSink Members
		#region OnCommand

		public void OnCommand(Command cmd) {
			if(cmd == null)
				throw new ArgumentNullException("cmd", Ralvatix.GraphicEngine.Resources.Strings.ArgumentNull);
			// Guid.ToString yields lower-case hex, so both GUIDs are upper-cased to match the
			// upper-case constants.
			string cmdGUID = cmd.GUID.ToString().ToUpper();
			string cmdGroupGUID = cmd.GroupCommand.GUID.ToString().ToUpper();
			// Save is matched on its own GUID in any group. In the clipboard group only Cut and
			// Copy act; Paste and other clipboard commands do nothing here.
			if(cmdGUID.Equals(SaveCommandGuid)) {
				Save();
				return;
			}
			else if(cmdGroupGUID.Equals(ClipboardGroupGuid)) {
				switch(cmdGUID) {
					case CutCommandGuid:
						Editor.CutSelectedText();
						break;
					case CopyCommandGuid:
						Editor.CopySelectedText();
						break;
				}
			}
		}

		#endregion OnCommand
		#region CheckCommand

		/// <summary>
		/// Accepts every command.
		/// </summary>
		public bool CheckCommand(Command cmd) {
			return true;
		}

		#endregion CheckCommand
		#region OnUIUpdate

		public void OnUIUpdate(Command cmd) {
			Constraints.CheckNotNull(cmd, "cmd");
			// Only clipboard-group commands are updated here, and a read-only editor disables
			// every one of them.
			if(cmd.GroupCommand.GUID.ToString().ToUpper().Equals(ClipboardGroupGuid)) {
				IShell shell = Shell.Instance;
				if(Editor.IsReadOnly) {
					cmd.Enabled = false;
					return;
				}
				switch(cmd.GUID.ToString().ToUpper()) {
					case CopyCommandGuid:
						if(shell == null || !Editor.IsTextSelected) {
							cmd.Enabled = false;
							break;
						}
						cmd.Enabled = true;
						break;
					case CutCommandGuid:
						if(shell == null || !Editor.IsTextSelected) {
							cmd.Enabled = false;
							break;
						}
						cmd.Enabled = true;
						break;
					// Paste is always disabled, while Paste Special is enabled whenever a shell
					// instance exists.
					case PasteCommandGuid:
						cmd.Enabled = false;
						break;
					case PasteSpecialCommandGuid:
						cmd.Enabled = (shell != null);
						break;
				}
			}
		}

		#endregion OnUIUpdate
		#endregion ICommandSink Members

		#region IInitContextMenuHandler Members
		/// <summary>
		/// Returns false for every point.
		/// </summary>
		public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo) {
			return false;
		}
		#endregion IInitContextMenuHandler Members

		#region .ctor

		/// <summary>
		/// Конструктор.
		/// </summary>
		public AlgorithmUserScriptViewController(AlgorithmUserScript algorithm) {
			// UpdateAlgorithm must run first because CreateWindow reads m_algorithm. At this point
			// m_editor is still null, so only the owner and reaction subscriptions are made.
			UpdateAlgorithm(algorithm);
			CreateWindow();
		}
		#endregion .ctor

		/// <summary>
		/// Handle when the editor window should be removed from its parent.
		/// </summary>
		public event EventHandler Remove;

		#region Properties

		/// <summary>
		/// Получает окно редактора.
		/// </summary>
		public IWnd Window {
			get { return m_window; }
		}

		/// <summary>
		/// Получает или присваивает алгоритм для которого создается редактор.
		/// </summary>
		public AlgorithmUserScript Algorithm {
			get { return m_algorithm; }
			set { UpdateAlgorithm(value); }
		}

		/// <summary>
		/// Получает или присваивает редактор кода.
		/// </summary>
		public ScriptEditorControlEx Editor {
			get { return m_editor; }
		}

		#endregion Properties
		
		#region Methods

		/// <summary>
		/// Сохраняет код.
		/// </summary>
		public void Save() {
			// Does nothing when the client is read-only or the editor has no unsaved changes. The
			// cast requires the client to implement IReadOnlyState.
			if(((IReadOnlyState)m_algorithm.Client).IsReadOnly || !m_editor.Dirty)
				return;
			// The script text goes to the algorithm. The constructor, destructor, local code,
			// imports, references, web references and breakpoints go to the client's script
			// module.
			m_algorithm.Expression = m_editor.ScriptCode;
			ScriptModule scriptModule = m_algorithm.Client.ScriptModule;
			scriptModule.DestructorUser = m_editor.Destructor;
			scriptModule.ConstructorUser = m_editor.Constructor;
			scriptModule.LocalCodeUser = m_editor.LocalCode;
			scriptModule.SetImports(m_editor.GetUsing());
			scriptModule.SetUserReferences(m_editor.GetReferences());
			scriptModule.SetUserWebServiceReferences(m_editor.GetWebReferences());

			scriptModule.Breakpoints = m_editor.GetScriptBreakpoints();
			// The change is reported only after every part is copied, and the dirty flag is then
			// cleared so a later close does not prompt again.
			m_algorithm.OnAlgorithmChanged();
			m_editor.ResetDirty();
		}

		/// <summary>
		/// Creates the window of this editor.
		/// </summary>
		private void CreateWindow() {
			// When a window already exists it is shown, and UpdateAlgorithm(null) detaches the
			// handlers the constructor attached. m_window and m_editor then stay null.
			IWnd window = Shell.Instance.GetWnd(m_algorithm.Client);
			if(window != null) {
				window.Show();
				UpdateAlgorithm(null);
				return;
			}
			IReadOnlyState readOnly;
			// A context that is not a Mnemoscheme is cast to Primitive, and any other type throws
			// InvalidCastException. For a primitive, its mnemoscheme is watched and its renames
			// retitle the window.
			if(m_algorithm.Client.Context is Mnemoscheme) {
				m_mnemoscheme = (Mnemoscheme)m_algorithm.Client.Context;
				readOnly = m_mnemoscheme;
			}
			else {
				m_primitive = (Primitive)m_algorithm.Client.Context;
				m_mnemoscheme = m_primitive.Mnemoscheme;
				readOnly = m_primitive;
				m_primitive.NameChanged += OnPrimitiveNameChanged;
			}
			m_mnemoscheme.Closed += new EventHandler(Mnemoscheme_Closed);
			m_mnemoscheme.PrimitivesChanged += new CollectionChangeEventHandler(Primitives_Changed);
			// Builds the title from the client's full path and the algorithm's default name,
			// joined by a backslash. OnPrimitiveNameChanged rebuilds the title the same way.
			string text = m_algorithm.Client.GetPath(PathType.Full) + @"\" + m_algorithm.DefaultName;

			m_editor = new ScriptEditorControlEx();
			m_editor.Text = text;
			m_editor.LoadScriptInTabs();
			m_editor.WorkingDirectory = System.Environment.CurrentDirectory;
			if(m_algorithm.Owner is Transformation)
				m_editor.ScriptClientName = "Transformation";
			// The script is generated twice: once for the editor text and once for the checker's
			// copy.
			m_editor.ScriptCode = m_algorithm.GenerateScript();
			m_editor.ScriptChecker = m_algorithm.Client.ScriptModule.CreateScriptChecker();
			m_editor.ScriptChecker.SetScriptCode(m_algorithm.GenerateScript());
			m_editor.ScriptChecker.ShowErrorMessageBoxes = false;
			m_editor.ScriptModule = m_algorithm.Client.ScriptModule;
            m_editor.ScriptAlgorithmId = m_algorithm.Id;
            // Breakpoint events are detached before the breakpoints for this algorithm id are
            // loaded. UpdateAlgorithm repeats this pair when the algorithm is replaced.
            m_editor.UnAdvaceBreakpointsEvents();
            m_editor.LoadBreakPoints();

			m_editor.SetReadOnlyState(readOnly.IsReadOnly);
			m_editor.Dock = DockStyle.Fill;
			m_editor.ScriptNeedSave += new EventHandler(ScriptNeedSave);
			// The client is stored as Cookie, the same object later passed to GetWnd.
			// DoNotDisposeControl leaves disposing the editor to Window_Closing.
			WindowInfo windowInfo = new WindowInfo {
				Text = text,
				Cookie = m_algorithm.Client,
				Control = m_editor,
				Editor = this,
				DoNotDisposeControl = true,
				DockState = DockState.Document,
				WindowType = WindowType.Document,
				Icon = LR.GetIcon("PresentationScript.ico").ToBitmap(),
			};

			// Cleared before the window exists. The removal handlers set this flag so that
			// Window_Closing skips the save prompt.
			m_isOwnerDeleting = false;
			m_window = Shell.Instance.CreateWnd(windowInfo);
			// Advising routes this window's commands to OnCommand and OnUIUpdate. Window_Closing
			// unadvises it.
			m_window.CommandSender.Advise(this);
			m_window.Closing += new System.ComponentModel.CancelEventHandler(Window_Closing);
		}

		/// <summary>
		/// Обновляет алгоритм.
		/// </summary>
		/// <param name="algorithm">Алгоритм.</param>
		private void UpdateAlgorithm(AlgorithmUserScript algorithm) {
			// Detaches the previous owner and reaction handlers first, so replacing the algorithm
			// does not leave the old owner subscribed.
			if(m_iAlgorithmContainer != null)
				m_iAlgorithmContainer.AlgorithmChanged -= Algorithm_Changed;
			if(m_reaction != null)
				m_reaction.ReactionContainer.Reactions.Changed -= Reaction_Changed;
			m_iAlgorithmContainer = null;
			m_reaction = null;

			// A null algorithm still detaches the old handlers above, but keeps m_algorithm
			// unchanged; Window_Closing relies on this call to unsubscribe.
			if(algorithm == null)
				return;

			m_algorithm = algorithm;

			// The editor exists only when the algorithm is replaced through the Algorithm
			// property. Its script, id, breakpoints and client name are then reloaded, overwriting
			// any unsaved edits, and the error list is cleared.
			if(m_editor != null) {
				m_editor.ScriptCode = m_algorithm.GenerateScript();
				m_editor.ScriptAlgorithm = m_algorithm;
                m_editor.ScriptAlgorithmId = m_algorithm.Id;
                m_editor.UnAdvaceBreakpointsEvents();
                m_editor.LoadBreakPoints();
				// Reset to empty first so a Transformation label from the previous algorithm does
				// not carry over.
				m_editor.ScriptClientName = string.Empty;
				if(m_algorithm.Owner is Transformation)
					m_editor.ScriptClientName = "Transformation";
				m_editor.ClearErrorList();
			}

			// The owner must not be null here, or the subscription throws NullReferenceException.
			m_iAlgorithmContainer = m_algorithm.Owner;
			m_iAlgorithmContainer.AlgorithmChanged += Algorithm_Changed;

			m_reaction = m_algorithm.Owner as Reaction;
			if(m_reaction != null)
				m_reaction.ReactionContainer.Reactions.Changed += Reaction_Changed;
		}

		/// <summary>
		/// Raise the remove event so the editor window can be removed from its parent.
		/// </summary>
		protected virtual void OnRemove() {
			if(Remove != null)
				Remove(this, EventArgs.Empty);
		}
		#endregion Methods

		#region Events

		/// <summary>
		/// Мнемосхема закрывается.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Аргументы.</param>
		private void Mnemoscheme_Closed(object sender, EventArgs e) {
			// m_isOwnerDeleting is not set here, so a dirty editor still gets the save prompt in
			// Window_Closing.
			if(m_window != null)
				m_window.Close();
		}

		/// <summary>
		/// В мнемосхеме удален примитив.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Аргументы.</param>
		private void Primitives_Changed(object sender, CollectionChangeEventArgs e) {
			// Only the removal of this algorithm's own client closes the window; other elements
			// and other actions are ignored.
			if(e.Element == m_algorithm.Client && e.Action == CollectionChangeAction.Remove) {
				 // Set before Close so the closing handler discards edits instead of prompting.
				 m_isOwnerDeleting = true;
				m_window.Close();
			}
		}

		/// <summary>
		/// Обработчик изменения имени примитива.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Аргументы.</param>
		private void OnPrimitiveNameChanged(object sender, EventArgs e) {
			// Recomputes the title from the client's current path each time the primitive is
			// renamed.
			m_window.Text = m_algorithm.Client.GetPath(PathType.Full) + @"\" + m_algorithm.DefaultName;
		}

		/// <summary>
		/// Ядро у алгоритма меняется.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Аргументы.</param>
		private void Algorithm_Changed(object sender, EventArgs e) {
			// Any change the owner container reports closes the window without a prompt, so
			// unsaved edits are lost.
			m_isOwnerDeleting = true;
			m_window.Close();
		}

		/// <summary>
		/// Алгоритм удаляется из реакции.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Аргументы.</param>
		private void Reaction_Changed(object sender, CollectionChangeEventArgs e) {
			// Closes only when this controller's own reaction is removed from the container.
			if(e.Element == m_reaction && e.Action == CollectionChangeAction.Remove) {
				m_isOwnerDeleting = true;
				m_window.Close();
			}
		}

		/// <summary>
		/// Код требует сохранения.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Аргументы.</param>
		private void ScriptNeedSave(object sender, EventArgs e) {
			Save();
		}

		/// <summary>
		/// Обработчик закрытия окна.
		/// </summary>
		/// <param name="sender">Отправитель.</param>
		/// <param name="e">Аргументы.</param>
		private void Window_Closing(object sender, CancelEventArgs e) {
			// Yes saves and No discards before teardown. Cancel keeps the window open and returns
			// before any handler is detached.
			if(m_editor.Dirty && !m_isOwnerDeleting) {
				DialogResult result = MessageBox.Show(Ralvatix.GraphicEngine.Resources.Strings.SaveScript, Ralvatix.GraphicEngine.Resources.Strings.Warning,	MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
				if(result == DialogResult.Yes)
					Save();
				else if(result == DialogResult.Cancel) {
					e.Cancel = true;
					return;
				}
			}
			// Teardown detaches every subscription made in CreateWindow and UpdateAlgorithm, so
			// the closed controller no longer receives events from the primitive, owner or
			// mnemoscheme.
			if(m_primitive != null)
				m_primitive.NameChanged -= OnPrimitiveNameChanged;
			m_editor.UnAdvaceBreakpointsEvents();
			// Passing null only detaches the owner and reaction handlers and keeps m_algorithm.
			UpdateAlgorithm(null);
			m_mnemoscheme.Closed -= Mnemoscheme_Closed;
			m_mnemoscheme.PrimitivesChanged -= Primitives_Changed;
			m_window.Closing -= new System.ComponentModel.CancelEventHandler(Window_Closing);
			m_editor.ScriptNeedSave -= new System.EventHandler(ScriptNeedSave);
			// Disposed here because the window was created with DoNotDisposeControl.
			m_editor.Dispose();
			m_window.CommandSender.UnAdvise(this);
			// Raised last, after every handler is detached and the editor is disposed.
			OnRemove();
		}

		#endregion Events
	}
	#endregion AlgorithmUserScriptViewController
}
