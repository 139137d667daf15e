using Ralvatix.Tools.UndoServices;
using ScintillaNET;
using Strings = Ralvatix.Tools.Scripting.Resources.Strings;


namespace Ralvatix.Tools.Scripting.ScriptEditor.Commands
{
    /// <summary>
    /// Undoes a text deletion.
    /// </summary>
    public sealed class DeleteTextUndoCommand :
        ScintillaUndoCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteTextUndoCommand"/> class.
        /// </summary>
        public DeleteTextUndoCommand(Scintilla textBox, TextModifiedEventArgs e) :
            base(string.Format(Strings.ScriptTextDelete, e.Text), textBox, e)
        {
        }


        /// <summary>
        /// Undoes the command.
        /// </summary>
        protected override void DoUndo()
        {
            // Reinserting the deleted text at its original position restores the document to its
            // state before the deletion.
            Scintilla textBox = TextBox;
            textBox.InsertText(_event.Position, _event.Text);
            // The caret goes to the end of the restored text; for a
            // three-character deletion at position 10 it lands at 13.
            textBox.CurrentPos = _event.Position + _event.Text.Length;
        }


        /// <summary>
        /// Creates the reversed command (used in redo).
        /// </summary>
        protected override UndoCommand CreateReversed()
        {
            // Redo of a deletion is an insertion of the same event data, so undoing the redo
            // removes the text again.
            return new InsertTextUndoCommand(TextBox, _event);
        }
    }
}
