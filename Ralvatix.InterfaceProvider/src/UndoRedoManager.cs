/*
 * Singleton that routes undo and redo to the shared UndoManager, scoped to the editor GUID in
 * CurrentEditorGuid. Undo/Redo command Enabled states are recomputed when that GUID changes and
 * whenever UndoManager closes a transaction. Two flags feed UndoRedoActionInProgress so other code
 * can tell when a change comes from undo or redo. The multi-step variants also freeze the property
 * window for the whole batch.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.InterfaceProvider.Resources;

namespace Ralvatix.InterfaceProvider {
    internal class UndoRedoManager {
        public static readonly UndoRedoManager Instance = new UndoRedoManager();

        private Guid _currentEditorGuid;
        private bool _undoRedoActionInProgress = false;
        private bool _undosRedosActionInProgress = false;

        private UndoRedoManager() {
            // The subscription is made once with the singleton and never removed, so it lasts for
            // the process.
            UndoManager.Instance.TransactionClosed += new EventHandler(Instance_TransactionClosed);
        }

        /// <summary>
        /// Stays true across a whole batch: Undo clears its own flag after each step, but the batch
        /// flag holds it up until the loop ends.
        /// </summary>
        public bool UndoRedoActionInProgress { get { return _undoRedoActionInProgress || _undosRedosActionInProgress; } }

        public Guid CurrentEditorGuid {
            get { return _currentEditorGuid; }
            // Setting the GUID refreshes both commands right away, so switching editors shows that
            // editor's history.
            set {
                _currentEditorGuid = value;
                if (CommandSinkImp.UndoCommand != null) { CommandSinkImp.UndoCommand.Enabled = UndoManager.Instance.CanUndo(_currentEditorGuid); }
                if (CommandSinkImp.RedoCommand != null) { CommandSinkImp.RedoCommand.Enabled = UndoManager.Instance.CanRedo(_currentEditorGuid); }
            }
        }

        private void Instance_TransactionClosed(object sender, EventArgs e) {
            CommandSinkImp.UndoCommand.Enabled = UndoManager.Instance.CanUndo(_currentEditorGuid);
            CommandSinkImp.RedoCommand.Enabled = UndoManager.Instance.CanRedo(_currentEditorGuid);
        }

        // undo one step
		public void Undo() {
            _undoRedoActionInProgress = true; 
            try {
                UndoManager.Instance.Undo(_currentEditorGuid);
            } finally {
                _undoRedoActionInProgress = false; 
            }
        }

        // undo multiple steps
        public void Undos(int count) {
            // A count of zero or less runs no steps but still freezes and unfreezes. The finally
            // unfreezes even if a step throws, and any later steps are skipped.
            PropertyWindow.Instance.Frozen = true;
            _undosRedosActionInProgress = true;
            try {
                for (int i = 0; i < count; i++) {
                    this.Undo();
                }
            } finally {
                PropertyWindow.Instance.Frozen = false;
                _undosRedosActionInProgress = false; 
            }
        }

        // redo one command
        public void Redo() {
            _undoRedoActionInProgress = true; 
            try {
                UndoManager.Instance.Redo(_currentEditorGuid);
            } finally {
                _undoRedoActionInProgress = false; 
            }
        }

        // redo many commands
        public void Redos(int count) {
            // Mirrors Undos: three calls to Redo for count 3, inside one freeze of the property
            // window.
            PropertyWindow.Instance.Frozen = true;
            _undosRedosActionInProgress = true;
            try {
                for (int i = 0; i < count; i++) {
                    this.Redo();
                }
            } finally {
                PropertyWindow.Instance.Frozen = false;
                _undosRedosActionInProgress = false; 
            }
        }

		public bool CanUndo() {
			return UndoManager.Instance.CanUndo(_currentEditorGuid);
		}

		public bool CanRedo() {
			return UndoManager.Instance.CanRedo(_currentEditorGuid);
		}

	    /// <summary>
	    /// Names come from the current editor's history only.
	    /// </summary>
	    public string[] GetUndoNames() {
            return UndoManager.Instance.GetUndoNames(_currentEditorGuid); 
        }

        public string[] GetRedoNames() {
            return UndoManager.Instance.GetRedoNames(_currentEditorGuid); 
        }
    } // class UndoRedoManager
} // namespace
