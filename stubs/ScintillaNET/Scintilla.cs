// Stand-in for ScintillaNET's Scintilla editor control (its native SciLexer does not run here):
// a WinForms text box with a margin beside it that shows line numbers and markers (breakpoints, the
// current debug line) and reports clicks. It keeps an undo stack, moves markers with the lines as the
// text changes, indents new lines, completes words from a list and prints. No syntax colouring,
// folding or indicator drawing: those settings are kept and do not change the display.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
	public class Scintilla : UserControl
	{
		private const int UndoLimit = 200;

		private readonly EditorTextBox m_text;
		private readonly MarginPanel m_margin;
		private readonly Timer m_scrollWatch;
		private string m_lastText = string.Empty;
		private int m_lastCaret;
		private bool m_restoring;
		private readonly Stack<KeyValuePair<string, int>> m_undo = new Stack<KeyValuePair<string, int>>();
		private readonly Stack<KeyValuePair<string, int>> m_redo = new Stack<KeyValuePair<string, int>>();
		private int m_zoom;
		private float m_baseFontSize;

		// Per line, the bit mask of the markers on it (marker n is bit n).
		internal readonly SortedDictionary<int, uint> LineMarkers = new SortedDictionary<int, uint>();

		private readonly MarginCollection m_margins;
		private readonly MarkerCollection m_markers;
		private readonly IndicatorCollection m_indicators;
		private readonly LineCollection m_lines;
		private readonly Selection m_selection;
		private readonly Caret m_caret;
		private readonly AutoComplete m_autoComplete;
		private readonly Printing m_printing;
		private readonly UndoRedo m_undoRedo;
		private readonly Clipboard m_clipboard;
		private readonly FindReplace m_findReplace;
		private readonly NativeInterface m_nativeInterface;
		private readonly Indentation m_indentation = new Indentation();
		private readonly ConfigurationManager m_configurationManager = new ConfigurationManager();
		private readonly Folding m_folding = new Folding();
		private readonly LineWrapping m_lineWrapping;

		public Scintilla()
		{
			m_margins = new MarginCollection(this);
			m_markers = new MarkerCollection(this);
			m_indicators = new IndicatorCollection();
			m_lines = new LineCollection(this);
			m_selection = new Selection(this);
			m_caret = new Caret(this);
			m_autoComplete = new AutoComplete(this);
			m_printing = new Printing(this);
			m_undoRedo = new UndoRedo(this);
			m_clipboard = new Clipboard(this);
			m_findReplace = new FindReplace(this);
			m_nativeInterface = new NativeInterface(this);
			m_lineWrapping = new LineWrapping(this);

			m_text = new EditorTextBox();
			m_text.Dock = DockStyle.Fill;
			m_margin = new MarginPanel(this);
			m_margin.Dock = DockStyle.Left;
			Controls.Add(m_text);
			Controls.Add(m_margin);
			m_baseFontSize = m_text.Font.SizeInPoints;
			UpdateMarginWidth();

			m_text.TextChanged += OnEditorTextChanged;
			m_text.KeyDown += OnEditorKeyDown;
			m_text.KeyUp += delegate(object sender, KeyEventArgs e) { OnKeyUp(e); RaiseUpdateUI(); };
			m_text.KeyPress += delegate(object sender, KeyPressEventArgs e) { OnKeyPress(e); };
			m_text.MouseDown += delegate(object sender, MouseEventArgs e) { OnMouseDown(ToOwn(e)); };
			m_text.MouseUp += delegate(object sender, MouseEventArgs e) { OnMouseUp(ToOwn(e)); RaiseUpdateUI(); };
			m_text.MouseMove += delegate(object sender, MouseEventArgs e) { OnMouseMove(ToOwn(e)); };
			m_text.MouseWheel += OnEditorMouseWheel;
			m_text.Click += delegate(object sender, EventArgs e) { OnClick(e); };
			m_text.DoubleClick += delegate(object sender, EventArgs e) { OnDoubleClick(e); };
			m_text.DragEnter += delegate(object sender, DragEventArgs e) { OnDragEnter(e); };
			m_text.DragOver += delegate(object sender, DragEventArgs e) { OnDragOver(e); };
			m_text.DragDrop += delegate(object sender, DragEventArgs e) { OnDragDrop(e); };

			// A text box reports no scrolling, so the margin follows the first visible line by polling.
			m_scrollWatch = new Timer();
			m_scrollWatch.Interval = 150;
			m_scrollWatch.Tick += delegate { m_margin.FollowScroll(); };
			m_scrollWatch.Start();
		}

		/// <summary>Raised after every change of the text.</summary>
		public event EventHandler<NativeScintillaEventArgs> DocumentChange;

		/// <summary>Raised when text is inserted: where, how much and what.</summary>
		public event EventHandler<TextModifiedEventArgs> TextInserted;

		/// <summary>Raised when text is deleted: where, how much and what.</summary>
		public event EventHandler<TextModifiedEventArgs> TextDeleted;

		public event EventHandler<AutoCompleteAcceptedEventArgs> AutoCompleteAccepted;

		public event EventHandler<MarginClickEventArgs> MarginClick;

		public event EventHandler ZoomChanged;

		internal TextBox TextBox
		{
			get { return m_text; }
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return m_text.Text; }
			set { m_text.Text = value ?? string.Empty; }
		}

		public override Font Font
		{
			get { return base.Font; }
			set
			{
				base.Font = value;
				m_baseFontSize = value.SizeInPoints;
				ApplyZoom();
			}
		}

		public bool IsReadOnly
		{
			get { return m_text.ReadOnly; }
			set { m_text.ReadOnly = value; }
		}

		/// <summary>The caret position (a character index).</summary>
		public int CurrentPos
		{
			get { return m_text.SelectionStart; }
			set
			{
				m_text.Select(Math.Max(0, Math.Min(value, m_text.TextLength)), 0);
				m_text.ScrollToCaret();
			}
		}

		/// <summary>Points added to the font size (negative shrinks); Ctrl+wheel changes it too.</summary>
		public int Zoom
		{
			get { return m_zoom; }
			set
			{
				if (m_zoom != value)
				{
					m_zoom = value;
					ApplyZoom();
					if (ZoomChanged != null)
					{
						ZoomChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public MarginCollection Margins
		{
			get { return m_margins; }
		}

		public MarkerCollection Markers
		{
			get { return m_markers; }
		}

		public IndicatorCollection Indicators
		{
			get { return m_indicators; }
		}

		public LineCollection Lines
		{
			get { return m_lines; }
		}

		public Selection Selection
		{
			get { return m_selection; }
		}

		public Caret Caret
		{
			get { return m_caret; }
		}

		public AutoComplete AutoComplete
		{
			get { return m_autoComplete; }
		}

		public Printing Printing
		{
			get { return m_printing; }
		}

		public UndoRedo UndoRedo
		{
			get { return m_undoRedo; }
		}

		public Clipboard Clipboard
		{
			get { return m_clipboard; }
		}

		public FindReplace FindReplace
		{
			get { return m_findReplace; }
		}

		public NativeInterface NativeInterface
		{
			get { return m_nativeInterface; }
		}

		public Indentation Indentation
		{
			get { return m_indentation; }
		}

		public ConfigurationManager ConfigurationManager
		{
			get { return m_configurationManager; }
		}

		public Folding Folding
		{
			get { return m_folding; }
		}

		public LineWrapping LineWrapping
		{
			get { return m_lineWrapping; }
		}

		public Range GetRange(int startPosition, int endPosition)
		{
			return new Range(startPosition, endPosition, this);
		}

		/// <summary>The character index nearest to a point of the control.</summary>
		public int PositionFromPoint(int x, int y)
		{
			return m_text.GetCharIndexFromPosition(new Point(x - m_margin.Width, y));
		}

		public void InsertText(int position, string text)
		{
			// The caret moves to the position and ends just after the inserted text, and any
			// selection is dropped; Scintilla's own insert leaves the caret with the text around
			// it.
			m_text.Select(Math.Max(0, Math.Min(position, m_text.TextLength)), 0);
			m_text.SelectedText = text;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			m_text.Focus();
		}

		internal void UpdateMarginWidth()
		{
			m_margin.Width = m_margins.TotalWidth;
			m_margin.Invalidate();
		}

		internal void InvalidateMargin()
		{
			m_margin.Invalidate();
		}

		internal void RaiseUpdateUI()
		{
			m_nativeInterface.RaiseUpdateUI();
		}

		internal void RaiseMarginClick(MarginClickEventArgs e)
		{
			if (MarginClick != null)
			{
				MarginClick(this, e);
			}
		}

		internal bool RaiseAutoCompleteAccepted(string text)
		{
			AutoCompleteAcceptedEventArgs e = new AutoCompleteAcceptedEventArgs(text);
			if (AutoCompleteAccepted != null)
			{
				AutoCompleteAccepted(this, e);
			}
			return !e.Cancel;
		}

		internal int LineCount
		{
			// Only '\n' ends a line here, so text with lone '\r' line ends reads as a single line,
			// while Scintilla also treats '\r' and "\r\n" as line ends.
			get { return Count(m_text.Text, '\n', 0, m_text.TextLength) + 1; }
		}

		internal int LineFromPosition(int position)
		{
			string text = m_text.Text;
			return Count(text, '\n', 0, Math.Max(0, Math.Min(position, text.Length)));
		}

		/// <summary>The index of the first character of a line.</summary>
		internal int LineStart(int line)
		{
			string text = m_text.Text;
			int index = 0;
			for (int i = 0; i < line; i++)
			{
				int next = text.IndexOf('\n', index);
				if (next < 0)
				{
					return text.Length;
				}
				index = next + 1;
			}
			return index;
		}

		/// <summary>The index just after the last character of a line, before its line break.</summary>
		internal int LineEnd(int line)
		{
			string text = m_text.Text;
			int start = LineStart(line);
			int end = text.IndexOf('\n', start);
			if (end < 0)
			{
				return text.Length;
			}
			return end > start && text[end - 1] == '\r' ? end - 1 : end;
		}

		internal void Undo()
		{
			if (m_undo.Count == 0)
			{
				return;
			}
			m_redo.Push(new KeyValuePair<string, int>(m_text.Text, m_text.SelectionStart));
			Restore(m_undo.Pop());
		}

		internal void Redo()
		{
			if (m_redo.Count == 0)
			{
				return;
			}
			m_undo.Push(new KeyValuePair<string, int>(m_text.Text, m_text.SelectionStart));
			Restore(m_redo.Pop());
		}

		internal bool CanUndo
		{
			get { return m_undo.Count > 0; }
		}

		internal bool CanRedo
		{
			get { return m_redo.Count > 0; }
		}

		private void Restore(KeyValuePair<string, int> state)
		{
			m_restoring = true;
			try
			{
				m_text.Text = state.Key;
				CurrentPos = state.Value;
			}
			finally
			{
				m_restoring = false;
			}
		}

		private static int Count(string text, char c, int start, int end)
		{
			int count = 0;
			for (int i = start; i < end; i++)
			{
				if (text[i] == c)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Works out what changed (one inserted and/or one deleted span), keeps the undo stack, moves
		/// the markers with their lines and reports the change.
		/// </summary>
		private void OnEditorTextChanged(object sender, EventArgs e)
		{
			string oldText = m_lastText;
			string newText = m_text.Text;
			// The change is located by trimming the common prefix and suffix, so within a run of
			// equal characters it lands at the run's end: typing "a" at index 0 of "aa" gives
			// prefix 2 and reports an insertion at 2, where Scintilla reports the real position 0.
			int prefix = 0;
			int max = Math.Min(oldText.Length, newText.Length);
			while (prefix < max && oldText[prefix] == newText[prefix])
			{
				prefix++;
			}
			int suffix = 0;
			while (suffix < max - prefix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix])
			{
				suffix++;
			}
			string deleted = oldText.Substring(prefix, oldText.Length - prefix - suffix);
			string inserted = newText.Substring(prefix, newText.Length - prefix - suffix);

			if (!m_restoring && (deleted.Length > 0 || inserted.Length > 0))
			{
				// Every text change, including each typed character, becomes its own undo step
				// holding the whole previous text and caret, and only the newest 200 steps
				// survive; Scintilla records edits as actions, merges runs of typing into one step
				// and has no such cap.
				m_undo.Push(new KeyValuePair<string, int>(oldText, m_lastCaret));
				if (m_undo.Count > UndoLimit)
				{
					KeyValuePair<string, int>[] kept = m_undo.ToArray();
					m_undo.Clear();
					for (int i = UndoLimit - 1; i >= 0; i--)
					{
						m_undo.Push(kept[i]);
					}
				}
				m_redo.Clear();
			}
			m_lastText = newText;
			m_lastCaret = m_text.SelectionStart;

			int changeLine = Count(oldText, '\n', 0, prefix);
			int removedLines = Count(deleted, '\n', 0, deleted.Length);
			int addedLines = Count(inserted, '\n', 0, inserted.Length);
			MoveMarkers(changeLine, removedLines, addedLines);

			if (deleted.Length > 0 && TextDeleted != null)
			{
				TextDeleted(this, new TextModifiedEventArgs(prefix, deleted.Length, deleted));
			}
			if (inserted.Length > 0 && TextInserted != null)
			{
				TextInserted(this, new TextModifiedEventArgs(prefix, inserted.Length, inserted));
			}
			base.OnTextChanged(e);
			if (DocumentChange != null)
			{
				DocumentChange(this, new NativeScintillaEventArgs());
			}
			RaiseUpdateUI();
			m_margin.Invalidate();
		}

		/// <summary>Markers of removed lines join the changed line; those below move with their lines.</summary>
		private void MoveMarkers(int changeLine, int removedLines, int addedLines)
		{
			if (removedLines == 0 && addedLines == 0)
			{
				return;
			}
			List<KeyValuePair<int, uint>> old = new List<KeyValuePair<int, uint>>(LineMarkers);
			LineMarkers.Clear();
			foreach (KeyValuePair<int, uint> pair in old)
			{
				int line = pair.Key;
				if (line > changeLine + removedLines)
				{
					line += addedLines - removedLines;
				}
				else if (line > changeLine)
				{
					line = changeLine;
				}
				uint mask;
				LineMarkers.TryGetValue(line, out mask);
				LineMarkers[line] = mask | pair.Value;
			}
		}

		private void OnEditorKeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
			if (e.Handled)
			{
				return;
			}
			if (m_autoComplete.HandleKey(e))
			{
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			if (e.KeyCode == Keys.Enter && !e.Control && !e.Alt && !m_text.ReadOnly && m_indentation.SmartIndentType != SmartIndent.None)
			{
				// The new line starts with the indentation of the caret line; CPP indents one
				// step more after an opening brace.
				int line = LineFromPosition(m_text.SelectionStart);
				string lineText = m_text.Text.Substring(LineStart(line), LineEnd(line) - LineStart(line));
				int count = 0;
				while (count < lineText.Length && (lineText[count] == ' ' || lineText[count] == '\t'))
				{
					count++;
				}
				string indent = lineText.Substring(0, count);
				if (m_indentation.SmartIndentType == SmartIndent.CPP && lineText.TrimEnd().EndsWith("{", StringComparison.Ordinal))
				{
					indent += m_indentation.UseTabs ? "\t" : new string(' ', m_indentation.TabWidth);
				}
				m_text.SelectedText = Environment.NewLine + indent;
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
			else if (e.Control && !e.Shift && e.KeyCode == Keys.Z)
			{
				Undo();
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
			else if (e.Control && (e.KeyCode == Keys.Y || (e.Shift && e.KeyCode == Keys.Z)))
			{
				Redo();
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
		}

		private void OnEditorMouseWheel(object sender, MouseEventArgs e)
		{
			if ((ModifierKeys & Keys.Control) == Keys.Control)
			{
				Zoom += e.Delta > 0 ? 1 : -1;
			}
			m_margin.Invalidate();
		}

		private MouseEventArgs ToOwn(MouseEventArgs e)
		{
			return new MouseEventArgs(e.Button, e.Clicks, e.X + m_text.Left, e.Y + m_text.Top, e.Delta);
		}

		private void ApplyZoom()
		{
			float size = Math.Max(2f, m_baseFontSize + m_zoom);
			m_text.Font = new Font(base.Font.FontFamily, size, base.Font.Style, GraphicsUnit.Point);
			m_margin.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_scrollWatch.Dispose();
				m_autoComplete.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>The text box the editor is built on.</summary>
		private class EditorTextBox : TextBox
		{
			public EditorTextBox()
			{
				Multiline = true;
				AcceptsReturn = true;
				AcceptsTab = true;
				WordWrap = false;
				ScrollBars = ScrollBars.Both;
				HideSelection = false;
				BorderStyle = BorderStyle.None;
				MaxLength = 0;
			}
		}
	}
}
