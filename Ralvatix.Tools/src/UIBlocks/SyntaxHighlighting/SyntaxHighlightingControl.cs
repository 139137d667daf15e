using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.SyntaxHighlighting
{
    /// <summary>
    /// Rich text box that colours its text line by line: after each change every line goes through
    /// <see cref="ParseLine"/>, which colours parts of it with <see cref="SetFontInRange"/> and
    /// hands a state (the cookie, e.g. "inside a comment") on to the next line.
    /// </summary>
    public class SyntaxHighlightingControl : RichTextBox
    {
        private bool m_isHighlighting;

        /// <summary>
        /// True while some text is selected.
        /// </summary>
        protected bool IsTextSelected
        {
            get { return SelectionLength > 0; }
        }

        /// <summary>
        /// Colours one line; returns the state the next line starts in.
        /// </summary>
        /// <param name="text">The whole text.</param>
        /// <param name="firstChar">Index of the line's first character in the text.</param>
        /// <param name="lineLength">Length of the line.</param>
        /// <param name="cookie">State the previous line ended in (0 for the first line).</param>
        protected virtual int ParseLine(string text, int firstChar, int lineLength, int cookie)
        {
            return cookie;
        }

        /// <summary>
        /// Gives the characters from <paramref name="start"/> the colour and font style.
        /// </summary>
        protected void SetFontInRange(int start, int length, Color color, FontStyle style)
        {
            if (length <= 0 || start < 0 || start >= TextLength)
                return;
            Select(start, Math.Min(length, TextLength - start));
            SelectionColor = color;
            SelectionFont = new Font(Font, style);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Highlight();
        }

        /// <summary>
        /// Colours the whole text again, keeping the caret and selection.
        /// </summary>
        protected void Highlight()
        {
            if (m_isHighlighting)
                return;
            m_isHighlighting = true;
            int selectionStart = SelectionStart;
            int selectionLength = SelectionLength;
            try
            {
                SelectAll();
                SelectionColor = ForeColor;
                SelectionFont = Font;

                string text = Text;
                string[] lines = Lines;
                int cookie = 0;
                for (int i = 0; i < lines.Length; i++)
                {
                    int firstChar = GetFirstCharIndexFromLine(i);
                    if (firstChar < 0)
                        break;
                    cookie = ParseLine(text, firstChar, lines[i].Length, cookie);
                }
            }
            finally
            {
                Select(selectionStart, selectionLength);
                m_isHighlighting = false;
            }
        }
    }
}
