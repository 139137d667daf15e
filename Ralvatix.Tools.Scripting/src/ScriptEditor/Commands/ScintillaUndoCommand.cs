using Ralvatix.Tools.UndoServices;
using ScintillaNET;


namespace Ralvatix.Tools.Scripting.ScriptEditor.Commands
{
    /// <summary>
    /// Base class for Scintilla undo commands.
    /// </summary>
    public abstract class ScintillaUndoCommand :
        UndoCommand
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScintillaUndoCommand"/> class.
        /// </summary>
        protected ScintillaUndoCommand(string name, Scintilla textBox, TextModifiedEventArgs e) : base(name, textBox)
        {
            // The same event instance is handed on to the reversed command, so undo and redo
            // always act on one shared position, length and text.
            _event = e;
        }

        #endregion

        /// <summary>
        /// Gets the target text box.
        /// </summary>
        protected Scintilla TextBox
        {
            // The target passed to the base constructor is always a Scintilla, so this cast holds
            // for every command built here.
            get { return (Scintilla)Target; }
        }

        #region Data Members

        /// <summary>
        /// Contains the command.
        /// </summary>
        protected TextModifiedEventArgs _event;

        #endregion
    }
}
