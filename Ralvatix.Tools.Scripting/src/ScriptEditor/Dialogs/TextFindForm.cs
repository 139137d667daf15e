/*
 * Find and replace dialog that works on a Scintilla editor. FindNext asks the editor's FindReplace
 * for the next match of the find box text and selects it. Replace swaps the current selection when
 * it equals the search text, and ReplaceAll repeats find and replace from the start of the
 * document. The editor's selection is the shared state that each step reads or moves. The replace
 * controls appear only for the Replace action on a writable editor, and both replace methods check
 * the read-only flag again.
 */
using System;
using System.Text;
using System.Windows.Forms;

using ScintillaNET;

namespace Ralvatix.Tools.Scripting.ScriptEditor.Dialogs
{
    /// <summary>
    /// Окно поиска и замены текста в редакторе кода.
    /// </summary>
    public class TextFindForm : Form
    {
        private readonly Scintilla m_editor;
        private readonly bool m_readOnly;
        private readonly TextBox m_findTextBox = new TextBox();
        private readonly TextBox m_replaceTextBox = new TextBox();
        private readonly Button m_findNextButton = new Button();
        private readonly Button m_replaceButton = new Button();
        private readonly Button m_replaceAllButton = new Button();
        private readonly Label m_replaceLabel = new Label();

        /// <summary>
        /// Creates the dialog over the editor; the selected text, if any, is searched for.
        /// With readOnly the editor's text is never replaced.
        /// </summary>
        public TextFindForm(IWin32Window owner, Scintilla editor, TextEditAction action, bool readOnly)
        {
            m_editor = editor;
            m_readOnly = readOnly;

            Text = "Find and Replace";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(380, 100);

            Label findLabel = new Label { Text = "Find what:", Left = 8, Top = 12, Width = 80 };
            m_findTextBox.SetBounds(90, 8, 180, 20);
            m_replaceLabel.Text = "Replace with:";
            m_replaceLabel.SetBounds(8, 40, 80, 20);
            m_replaceTextBox.SetBounds(90, 36, 180, 20);
            m_findNextButton.Text = "Find Next";
            m_findNextButton.SetBounds(280, 6, 90, 24);
            m_replaceButton.Text = "Replace";
            m_replaceButton.SetBounds(280, 34, 90, 24);
            m_replaceAllButton.Text = "Replace All";
            m_replaceAllButton.SetBounds(280, 62, 90, 24);
            Controls.AddRange(new Control[] { findLabel, m_findTextBox, m_replaceLabel, m_replaceTextBox, m_findNextButton, m_replaceButton, m_replaceAllButton });
            AcceptButton = m_findNextButton;

            m_findNextButton.Click += (s, e) => FindNext();
            m_replaceButton.Click += (s, e) => Replace();
            m_replaceAllButton.Click += (s, e) => ReplaceAll();

            // A non-empty selection becomes the initial search text.
            if (m_editor.Selection.Length > 0)
                m_findTextBox.Text = m_editor.Selection.Text;

            // For the Find action, or when read-only, all four replace controls are hidden and
            // only Find Next is left.
            bool replace = action == TextEditAction.Replace && !m_readOnly;
            m_replaceLabel.Visible = replace;
            m_replaceTextBox.Visible = replace;
            m_replaceButton.Visible = replace;
            m_replaceAllButton.Visible = replace;
        }

        /// <summary>
        /// Selects the next match after the selection; false when the text is nowhere.
        /// </summary>
        public bool FindNext()
        {
            Range range = m_editor.FindReplace.FindNext(m_findTextBox.Text, Encoding.Unicode);
            // Null means the editor found no match, and the selection stays where it was.
            if (range == null)
                return false;
            m_editor.Selection.Range = range;
            return true;
        }

        private void Replace()
        {
            if (m_readOnly)
                return;
            // The case-insensitive comparison uses the current culture. If the selection does not
            // match, the first press only finds the next match.
            if (m_editor.Selection.Length > 0
                && string.Equals(m_editor.Selection.Text, m_findTextBox.Text, StringComparison.CurrentCultureIgnoreCase))
            {
                m_editor.Selection.Text = m_replaceTextBox.Text;
            }
            // Moving on to the next match lets repeated presses step through the text.
            FindNext();
        }

        private void ReplaceAll()
        {
            // Empty search text returns at once instead of looping.
            if (m_readOnly || string.IsNullOrEmpty(m_findTextBox.Text))
                return;
            // Collapsing the selection to the start makes the first FindNext search from the top.
            m_editor.Selection.Range = new Range(0, 0, m_editor);
            int last = 0;
            // FindNext goes round to the start: a match before the last replacement ends the pass.
            while (FindNext() && m_editor.Selection.Start >= last)
            {
                m_editor.Selection.Text = m_replaceTextBox.Text;
                // For example, replacing "a" with "aa" at position 0 sets last to 2, so a match
                // found at 1, inside the inserted text, stops the loop.
                last = m_editor.Selection.End;
            }
        }
    }
}
