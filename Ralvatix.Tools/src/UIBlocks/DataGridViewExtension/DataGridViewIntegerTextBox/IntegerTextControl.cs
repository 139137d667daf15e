/*
 * Provides a grid column whose template cell must be a DataGridViewIntegerTextBoxCell, and an
 * editing control that only lets through text that parses as an Int32. OnKeyPress filters typed
 * characters, and OnKeyDown checks Ctrl+V and Shift+Insert pastes against the text that would
 * result. ProcessCmdKey passes the editing shortcuts on to those key events instead of handling
 * them itself. When ContextMenuShowing is true, OnCreateControl builds a context menu whose
 * Opening handler runs the same paste check, and Dispose tears the menu down again.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension.DataGridViewIntegerTextBox
{
    public class DataGridViewIntegerTextBoxColumn : DataGridViewColumn
    {
        public DataGridViewIntegerTextBoxColumn() : base(new DataGridViewIntegerTextBoxCell())
        {
        }
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            // A null template is accepted, and so is any subclass of
            // DataGridViewIntegerTextBoxCell; any other cell type throws InvalidCastException
            // before the base template is replaced.
            set
            {
                // Ensure that the cell used for the template is a DataGridViewIntegerTextBoxCell.
                if (value != null &&
                    !typeof(DataGridViewIntegerTextBoxCell).IsAssignableFrom(value.GetType()))
                {
                    throw new InvalidCastException("Cell must be a DataGridViewIntegerTextBoxCell");
                }
                base.CellTemplate = value;
            }
        }
    }

    public class IntegerTextControl : DataGridViewTextBoxEditingControl
    {
        [Browsable(false)]
        public bool ContextMenuShowing { get; private set; }

        private TextEditorContextMenuControl m_contextMenu;

        #region Constructor

        public IntegerTextControl() : this(true)
        {
        }

        /// <summary>
        /// The flag is read only in OnCreateControl, so it must be set before the control is
        /// created; the parameterless constructor passes true.
        /// </summary>
        public IntegerTextControl(bool IsContextMenuShow)
        {
            ContextMenuShowing = IsContextMenuShow;
        }

        #endregion

        #region Private Methods

        private void CreateContextMenu()
        {
            // Assigning the finished menu to ContextMenuStrip replaces the text box's own menu, so
            // cut, copy, paste, select-all and undo from the menu all go through the handlers
            // below.
            m_contextMenu = new TextEditorContextMenuControl(false, false, false, true, true);

            m_contextMenu.UndoMenuItem.ShortcutKeys = Keys.Control | Keys.Z;
            m_contextMenu.UndoMenuItem.Click += new EventHandler(UndoMenuItem_Click);
            m_contextMenu.CutMenuItem.ShortcutKeys = Keys.Control | Keys.X;
            m_contextMenu.CutMenuItem.Click += new EventHandler(CutMenuItem_Click);
            m_contextMenu.CopyMenuItem.ShortcutKeys = Keys.Control | Keys.C;
            m_contextMenu.CopyMenuItem.Click += new EventHandler(CopyMenuItem_Click);
            m_contextMenu.PasteMenuItem.ShortcutKeys = Keys.Control | Keys.V;
            m_contextMenu.PasteMenuItem.Click += new EventHandler(PasteMenuItem_Click);
            m_contextMenu.SelectallMenuItem.ShortcutKeys = Keys.Control | Keys.A;
            m_contextMenu.SelectallMenuItem.Click += new EventHandler(SelectAllMenuItem_Click);

            m_contextMenu.Opening += new CancelEventHandler(ContextMenuStrip_Opening);

            ContextMenuStrip = m_contextMenu;
        }

        /// <summary>
        /// Detaches exactly the handlers CreateContextMenu attached and then disposes the menu; it
        /// expects m_contextMenu to be non-null, which Dispose checks first.
        /// </summary>
        private void DestroyContextMenu()
        {
            m_contextMenu.Opening -= new CancelEventHandler(ContextMenuStrip_Opening);
            m_contextMenu.SelectallMenuItem.Click -= new EventHandler(SelectAllMenuItem_Click);
            m_contextMenu.PasteMenuItem.Click -= new EventHandler(PasteMenuItem_Click);
            m_contextMenu.CopyMenuItem.Click -= new EventHandler(CopyMenuItem_Click);
            m_contextMenu.CutMenuItem.Click -= new EventHandler(CutMenuItem_Click);
            m_contextMenu.UndoMenuItem.Click -= new EventHandler(UndoMenuItem_Click);

            m_contextMenu.Dispose();
            ContextMenuStrip = null;
        }

        /// <summary>
        /// Int32.TryParse with the current culture fails on empty text and on overflow. For
        /// example, "2147483647" passes, while "2147483648" fails.
        /// </summary>
        private bool IsValidatedText(string newInt32)
        {
            int i;

            return Int32.TryParse(newInt32, out i);
        }

        /// <summary>
        /// Requires one or more digits and nothing else, so a sign, a space or empty clipboard text
        /// rejects the paste before it is parsed.
        /// </summary>
        private bool PasteAllowed(string newPasteText)
        {
            return Regex.IsMatch(newPasteText, "^\\d+$");
        }

        #endregion

        #region Public Override Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_contextMenu != null)
                {
                    DestroyContextMenu();
                    m_contextMenu = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The menu is built before base.OnCreateControl runs, so it is already in place when the
        /// control first appears.
        /// </summary>
        protected override void OnCreateControl()
        {
            if (ContextMenuShowing)
            {
                CreateContextMenu();
            }

            base.OnCreateControl();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Returning false skips command-key processing for these copy, paste, cut, undo, redo
            // and select-all chords, so they reach the normal key events and the text box.
            if (keyData == (Keys.Control | Keys.C)
                || keyData == (Keys.Control | Keys.Insert)
                || keyData == (Keys.Control | Keys.V)
                || keyData == (Keys.Shift | Keys.Insert)
                || keyData == (Keys.Control | Keys.X)
                || keyData == (Keys.Shift | Keys.Delete)
                || keyData == (Keys.Control | Keys.Z)
                || keyData == (Keys.Control | Keys.Y)
                || keyData == (Keys.Control | Keys.A))
            {
                return false;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Rebuilds the text as it would be after the clipboard text replaces the selection.
            // For example, with Text "12", the caret at 1 and no selection, pasting "3" yields
            // "132" and is allowed; pasting "-5" is suppressed by PasteAllowed.
            if ((e.Shift && e.KeyCode == Keys.Insert) || (e.Control && e.KeyCode == Keys.V))
            {
                string newPasteText = Clipboard.GetText();

                string textBeforeSelection = Text.Substring(0, SelectionStart);
                string textAfterSelection = Text.Substring(SelectionStart + SelectionLength);

                e.SuppressKeyPress = !PasteAllowed(newPasteText) || !IsValidatedText(textBeforeSelection +
                                                                                     newPasteText +
                                                                                     textAfterSelection);
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Matches backspace, the control characters for Ctrl+X, C, V, Z, Y and A, or a single
            // digit; any other character is marked handled so it never reaches the text.
            Regex regex = new Regex("[\\b\\cX\\cC\\cV\\cZ\\cY\\cA]|[\\d]");

            bool isValid = regex.IsMatch(e.KeyChar.ToString());

            if (!isValid)
            {
                e.Handled = true;
                base.OnKeyPress(e);
                return;
            }

            // A digit is accepted only if the text with the digit in place of the selection still
            // parses. For example, typing "8" after "214748364" gives "2147483648", which
            // overflows, so the key is dropped.
            if (char.IsDigit(e.KeyChar))
            {
                string textBeforeSelection = Text.Substring(0, SelectionStart);
                string textAfterSelection = Text.Substring(SelectionStart + SelectionLength);

                e.Handled = !IsValidatedText(textBeforeSelection + e.KeyChar + textAfterSelection);
            }

            base.OnKeyPress(e);
        }

        #endregion

        #region Context Menu Event Handler

        /// <summary>
        /// Item states are recomputed on each opening. Paste is enabled only when the clipboard
        /// text would pass the same check OnKeyDown applies, since PasteMenuItem_Click calls
        /// base.Paste without checking again.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            m_contextMenu.UndoMenuItem.Enabled = CanUndo;
            m_contextMenu.CutMenuItem.Enabled = !ReadOnly && (SelectionLength > 0);
            m_contextMenu.CopyMenuItem.Enabled = (SelectionLength > 0);
            m_contextMenu.SelectallMenuItem.Enabled = TextLength > 0;

            bool CanPaste = !this.ReadOnly && Clipboard.ContainsText();

            if (CanPaste)
            {
                string newPasteText = Clipboard.GetText();

                string textBeforeSelection = Text.Substring(0, SelectionStart);
                string textAfterSelection = Text.Substring(SelectionStart + SelectionLength);

                CanPaste = PasteAllowed(newPasteText) && IsValidatedText(textBeforeSelection +
                                                                      newPasteText +
                                                                      textAfterSelection);
            }

            m_contextMenu.PasteMenuItem.Enabled = CanPaste;
        }

        private void CutMenuItem_Click(object sender, EventArgs e)
        {
            Cut();
        }

        private void CopyMenuItem_Click(object sender, EventArgs e)
        {
            Copy();
        }

        private void PasteMenuItem_Click(object sender, EventArgs e)
        {
            base.Paste();
        }

        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            this.SelectAll();
        }


        /// <summary>
        /// Clearing the buffer right after Undo leaves CanUndo false, so the Undo item is disabled
        /// the next time the menu opens instead of offering to undo the undo.
        /// </summary>
        private void UndoMenuItem_Click(object sender, EventArgs e)
        {
            Undo();
            ClearUndo();
        }
        #endregion
    }
}
