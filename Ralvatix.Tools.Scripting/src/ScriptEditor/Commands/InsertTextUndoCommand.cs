using Ralvatix.Tools.UndoServices;
using ScintillaNET;
using Strings = Ralvatix.Tools.Scripting.Resources.Strings;


namespace Ralvatix.Tools.Scripting.ScriptEditor.Commands
{
    /// <summary>
    /// Undoes a text insert.
    /// </summary>
    public sealed class InsertTextUndoCommand :
        ScintillaUndoCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InsertTextUndoCommand"/> class.
        /// </summary>
        public InsertTextUndoCommand(Scintilla textBox, TextModifiedEventArgs e) :
            base(string.Format(Strings.ScriptTextInsert, e.Text), textBox, e)
        {
        }


        /// <summary>
        /// Undoes the command.
        /// </summary>
        protected override void DoUndo()
        {
            // The whole text is rebuilt rather than edited in place, so the event position and
            // length must still match the current text or Substring throws.
            Scintilla textBox = TextBox;
            string text = textBox.Text;
            // Keeps everything before the insert and everything after it; inserting five
            // characters at position 4 drops characters 4 through 8.
            textBox.Text = text.Substring(0, _event.Position) + text.Substring(_event.Position + _event.Length);
            // The caret lands where the inserted text began.
            textBox.CurrentPos = _event.Position;
        }


        /// <summary>
        /// Creates the reversed command (used in redo).
        /// </summary>
        protected override UndoCommand CreateReversed()
        {
            // Redo of an insertion is a deletion built from the same event, so the two commands
            // alternate across undo and redo.
            return new DeleteTextUndoCommand(TextBox, _event);
        }
    }
}
