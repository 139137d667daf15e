/*
 * Colours C# source in a rich text editor control and gives it a Cut/Copy/Paste context menu.
 * ParseLine is called for one line at a time, with the line's offset into the whole text and a
 * carry-in cookie, and works in three steps. It finishes any block comment that was already open,
 * then colours new block comments and line comments dark green italic and listed keywords blue. It
 * returns the cookie that tells whether the line ends inside a comment. The keywords sit in a
 * static Hashtable that the first instance fills and every instance shares.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.Resources;


using SyntaxHighlighter = Ralvatix.Tools.UIBlocks.SyntaxHighlighting.SyntaxHighlightingControl;
using SyntaxColoring = System.Drawing.Color;

namespace Ralvatix.Tools.Scripting.ScriptEditor
{
    /// <summary>
    /// ScriptEditorTextBox extends SyntaxHighlighter 
    /// for C# Syntax Highlighting
    /// </summary>
    public class ScriptEditorTextBox : SyntaxHighlighter
    {
        // C# Key Words that need to be highlighted
        private static readonly string[] keyWords = new[]{
			"object", "int", "bool", "string", "byte", "char", "decimal",
			"double", "float", "long", "short", "sbyte", "void", "null", 
            "uint", "ushort", "ulong", "get", "set", "exception", "delegate",
            "event", "explicit", "implicit", "extern", "enum", "class", 
            "interface", "struct", "new", "return", "this", "public", 
            "private", "protected",  "override", "static", "const",
			"readonly", "virtual", "abstract", "internal", "sealed",
			"unsafe", "volatile", "foreach", "for",
			"while", "do", "if", "else", "try", "catch", "finally",
			"switch", "case", "break", "continue", "namespace", "using",
			"#region", "#endregion",   "#if", "throw", "true", "typeof", 
            "unchecked", "operator", "out", "params", "ref", "sizeof",
			"stackalloc", "false", "fixed", "goto", "in", "is", "lock",
			"as", "base", "checked", "default"};

        private const int multiLineComment=1;

        private readonly ContextMenuStrip _contextMenu;
        private readonly ToolStripMenuItem _menuItemCut;
        private readonly ToolStripMenuItem _menuItemCopy;
        private readonly ToolStripMenuItem _menuItemPaste;
        // Map of key words for faster lookup
        private static Hashtable keyWordsTable = null;

        public ScriptEditorTextBox()
        {
            this.AcceptsTab = true;

            // Initialize the hash table of keywords
            if (keyWordsTable == null)
            {
                // Each word is both key and value, so ParseLine only needs ContainsKey;
                // Hashtable.Add throws on a duplicate key, so keyWords must hold no repeats.
                keyWordsTable = new Hashtable(keyWords.Length);
                foreach (string keyWord in keyWords)
                    keyWordsTable.Add(keyWord,keyWord);
            }
            // Only the vertical scroll bar is shown.
            ScrollBars = RichTextBoxScrollBars.Vertical;

            _contextMenu = new ContextMenuStrip();
            _menuItemCut = new ToolStripMenuItem(Strings.Cut);
            _menuItemCut.Image = LR.GetIcon("Cut.ico").ToBitmap();
            _menuItemCut.Click += this.CutItemClick;
            _menuItemCopy = new ToolStripMenuItem(Strings.Copy);
            _menuItemCopy.Image = LR.GetIcon("Copy.ico").ToBitmap();
            _menuItemCopy.Click += this.CopyItemClick;
            _menuItemPaste = new ToolStripMenuItem(Strings.Paste);
            _menuItemPaste.Image = LR.GetIcon("Paste.ico").ToBitmap();
            _menuItemPaste.Click += this.PasteItemClick;

            _contextMenu.Items.Add(_menuItemCut);
            _contextMenu.Items.Add(_menuItemCopy);
            _contextMenu.Items.Add(_menuItemPaste);
            ContextMenuStrip = _contextMenu;

            // The initial state is set here because selectionChanged runs only after the first
            // selection change.
            _menuItemCopy.Enabled = IsTextSelected;
            _menuItemCut.Enabled = IsTextSelected;
            SelectionChanged += new EventHandler(this.selectionChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The menu belongs to this control, and disposing it also disposes the Cut, Copy
                // and Paste items it holds.
                _contextMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        public void SetStartPosition(int line, int column)
        {
            if(line<1 || column<1)
                return;
            SelectionStart = GetFirstCharIndexFromLine(line - 1) + column - 1;
        }

        private void PasteItemClick(object sender, EventArgs e)
        {
            Paste();
        }

        private void CopyItemClick(object sender, EventArgs e)
        {
            Copy();
        }

        private void CutItemClick(object sender, EventArgs e)
        {
            Cut();
        }

        /// <summary>
        /// Keeps Cut and Copy usable only while some text is selected; Paste is never toggled.
        /// </summary>
        private void selectionChanged(object sender, EventArgs e)
        {
            _menuItemCopy.Enabled = IsTextSelected;
            _menuItemCut.Enabled = IsTextSelected;
        }

        public bool IsTextSelected
        {
            get
            {
                return SelectedText.Length > 0;
            }
        }

        // The cookie value is 1 when we begin with a line in the
        // middle of a multiline comment ("/* ... */")
        // In all other cases the cookie value is 0
        protected override int ParseLine(string text, int firstChar, int lineLength, int cookie)
        {
            // i is an offset inside the line, and every read of text adds firstChar to reach the
            // absolute index.
            int i = 0;

            // Check if we still are in the multiline comment
            if (cookie == multiLineComment)
            {
                for (; i < lineLength; ++i)
                {
                    char currentChar = text[i + firstChar];

                    if (currentChar == '*' && i + 1 < lineLength && text[firstChar + i + 1] == '/')
                    {
                        SetFontInRange(firstChar, i+2, SyntaxColoring.DarkGreen, FontStyle.Italic);
                        cookie = 0;
                        i += 2;
                        break;
                    }
                }
                // No closer was found, so the whole line is comment, and the main loop below does
                // nothing because i already equals lineLength.
                if (cookie == multiLineComment)
                    SetFontInRange(firstChar, lineLength, SyntaxColoring.DarkGreen, FontStyle.Italic);
            }
            
            for (; i < lineLength; ++i)
            {
                // Get the currnet character of the line
                char currentChar = text[i + firstChar];

                // Check if this is the beginning of the comment
                if (currentChar == '/' && i + 1 < lineLength && text[firstChar + i + 1] == '*')
                {
                    // Absolute start of the opener, kept so the coloured length can run from it.
                    int startCommentInd = i + firstChar;
                    cookie = multiLineComment;
                    for (; i < lineLength; ++i)
                    {
                        currentChar = text[i + firstChar];

                        //  Check if this is the end of the comment
                        if (currentChar == '*' && i + 1 < lineLength && text[firstChar + i + 1] == '/')
                        {
                            // Length runs to the closing '/', which is included in the coloured
                            // range.
                            SetFontInRange(startCommentInd, firstChar + i - startCommentInd + 2, SyntaxColoring.DarkGreen, FontStyle.Italic);
                            // Step onto the closing '/' so the outer loop's increment lands on the
                            // first character after the comment.
                            ++i;
                            cookie = 0;
                            break;
                        }
                    }

                    // If the end of the comment is not on this line
                    if (cookie == multiLineComment)
                        SetFontInRange(startCommentInd, firstChar + lineLength - startCommentInd, SyntaxColoring.DarkGreen, FontStyle.Italic);

                    // Stop processing this comment
                    continue;
                }

                // A "//" colours the rest of the line and stops the scan, and cookie is left as it
                // was, so a line comment after a closed block comment still returns 0.
                if (currentChar == '/' && i + 1 < lineLength && text[firstChar + i + 1] == '/')
                {
                    SetFontInRange(i + firstChar, lineLength - i, SyntaxColoring.DarkGreen, FontStyle.Italic);
                    // Go to the end of the line
                    break;
                }
                
                // An identifier starts with a letter or underscore, and digits may follow; other
                // characters, such as the '#' in "#region", never begin a word here.
                if ((currentChar >= 'A' && currentChar <= 'Z') ||
                     (currentChar >= 'a' && currentChar <= 'z') ||
                     currentChar == '_')
                {
                    int firstCharIndex = i + firstChar;

                    ++i;
                    for (; i < lineLength; ++i)
                    {
                        currentChar = text[i + firstChar];

                        if (!((currentChar >= 'A' && currentChar <= 'Z') ||
                             (currentChar >= 'a' && currentChar <= 'z') ||
                             (currentChar >= '0' && currentChar <= '9') ||
                             currentChar == '_'))
                        {
                            break;
                        }
                    }
                    // For example, "int x" at line offset 0 stops the scan at the space with i =
                    // 3, which gives the word "int" of length 3; it is in the table and is painted
                    // blue.
                    string word = text.Substring(firstCharIndex, firstChar + i - firstCharIndex);
                    // Back up one so the outer ++i looks at the character that ended the word,
                    // which may itself begin a comment.
                    --i;

                    if(keyWordsTable != null)
                        if (keyWordsTable.ContainsKey(word)) 
                            SetFontInRange(firstCharIndex, firstChar + i - firstCharIndex + 1, SyntaxColoring.Blue, FontStyle.Regular);
                }
            }

            // The result is multiLineComment when a comment carried in or opened on this line is
            // still unclosed at its end, and 0 once a comment closes; it is returned unchanged
            // when the line touches no block comment.
            return cookie;

        }


    }

    
}
