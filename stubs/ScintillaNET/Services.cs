// Stand-in for ScintillaNET's helper objects (its native SciLexer does not run here): the native
// message interface, undo/redo, clipboard, find, printing, word completion and the settings the
// callers make (language, indentation, wrapping, folding, indicators).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;

namespace ScintillaNET
{
	public enum SmartIndent
	{
		None,
		CPP,
		Simple
	}

	public enum LineWrappingMode
	{
		None,
		Word
	}

	[Flags]
	public enum LineWrappingVisualFlags
	{
		None = 0,
		End = 1,
		Start = 2
	}

	public enum IndicatorStyle
	{
		Plain,
		RoundBox
	}

	public class NativeScintillaEventArgs : EventArgs
	{
	}

	/// <summary>Where text was inserted or deleted, how long it is and what it is.</summary>
	public class TextModifiedEventArgs : EventArgs
	{
		private readonly int m_position;
		private readonly int m_length;
		private readonly string m_text;

		public TextModifiedEventArgs(int position, int length, string text)
		{
			m_position = position;
			m_length = length;
			m_text = text;
		}

		public int Position
		{
			get { return m_position; }
		}

		public int Length
		{
			get { return m_length; }
		}

		public string Text
		{
			get { return m_text; }
		}
	}

	/// <summary>The entry picked from the completion list; Cancel keeps it from being inserted.</summary>
	public class AutoCompleteAcceptedEventArgs : EventArgs
	{
		private readonly string m_text;

		public AutoCompleteAcceptedEventArgs(string text)
		{
			m_text = text;
		}

		public string Text
		{
			get { return m_text; }
		}

		public bool Cancel { get; set; }
	}

	/// <summary>The editor's language name; no colouring follows from it here.</summary>
	public class ConfigurationManager
	{
		public string Language { get; set; }
	}

	public class Indentation
	{
		public Indentation()
		{
			TabWidth = 4;
			SmartIndentType = SmartIndent.None;
		}

		/// <summary>How Enter indents the new line.</summary>
		public SmartIndent SmartIndentType { get; set; }

		public int TabWidth { get; set; }

		internal bool UseTabs { get; set; }

		/// <summary>Kept; a text box draws no indentation guides.</summary>
		public bool ShowGuides { get; set; }
	}

	public class LineWrapping
	{
		private readonly Scintilla m_owner;
		private LineWrappingMode m_mode;

		internal LineWrapping(Scintilla owner)
		{
			m_owner = owner;
		}

		public LineWrappingMode Mode
		{
			get { return m_mode; }
			set
			{
				m_mode = value;
				m_owner.TextBox.WordWrap = value != LineWrappingMode.None;
			}
		}

		/// <summary>Kept; a text box draws no wrap marks.</summary>
		public LineWrappingVisualFlags VisualFlags { get; set; }
	}

	/// <summary>Kept; a text box cannot fold.</summary>
	public class Folding
	{
		public bool IsEnabled { get; set; }
	}

	public class Indicator
	{
		private readonly List<KeyValuePair<int, int>> m_ranges = new List<KeyValuePair<int, int>>();

		public Color Color { get; set; }

		public IndicatorStyle Style { get; set; }

		internal List<KeyValuePair<int, int>> Ranges
		{
			get { return m_ranges; }
		}
	}

	public class IndicatorCollection
	{
		private readonly Dictionary<int, Indicator> m_indicators = new Dictionary<int, Indicator>();

		public Indicator this[int number]
		{
			get
			{
				Indicator indicator;
				if (!m_indicators.TryGetValue(number, out indicator))
				{
					indicator = new Indicator();
					m_indicators.Add(number, indicator);
				}
				return indicator;
			}
		}
	}

	public class UndoRedo
	{
		private readonly Scintilla m_owner;

		internal UndoRedo(Scintilla owner)
		{
			m_owner = owner;
		}

		public bool CanUndo
		{
			get { return m_owner.CanUndo; }
		}

		public bool CanRedo
		{
			get { return m_owner.CanRedo; }
		}

		public void Undo()
		{
			m_owner.Undo();
		}

		public void Redo()
		{
			m_owner.Redo();
		}
	}

	public class Clipboard
	{
		private readonly Scintilla m_owner;

		internal Clipboard(Scintilla owner)
		{
			m_owner = owner;
		}

		public void Cut()
		{
			m_owner.TextBox.Cut();
		}

		public void Copy()
		{
			m_owner.TextBox.Copy();
		}

		public void Paste()
		{
			m_owner.TextBox.Paste();
		}
	}

	public class FindReplace
	{
		private readonly Scintilla m_owner;

		internal FindReplace(Scintilla owner)
		{
			m_owner = owner;
		}

		/// <summary>
		/// Finds the text after the selection, going round to the start; null when it is nowhere.
		/// The editor holds .NET strings, so the encoding does not change what is found.
		/// </summary>
		public Range FindNext(string searchString, Encoding encoding)
		{
			if (string.IsNullOrEmpty(searchString))
			{
				return null;
			}
			string text = m_owner.Text;
			int from = Math.Min(m_owner.Selection.End, text.Length);
			int index = text.IndexOf(searchString, from, StringComparison.CurrentCultureIgnoreCase);
			if (index < 0)
			{
				index = text.IndexOf(searchString, 0, StringComparison.CurrentCultureIgnoreCase);
			}
			return index < 0 ? null : new Range(index, index + searchString.Length, m_owner);
		}
	}

	public class Printing
	{
		private readonly Scintilla m_owner;
		private readonly EditorPrintDocument m_document;

		internal Printing(Scintilla owner)
		{
			m_owner = owner;
			m_document = new EditorPrintDocument(owner);
		}

		public PrintDocument PrintDocument
		{
			get { return m_document; }
		}

		public PageSettings PageSettings
		{
			get { return m_document.DefaultPageSettings; }
		}

		public void Print()
		{
			m_document.Print();
		}

		public void PrintPreview()
		{
			using (PrintPreviewDialog dialog = new PrintPreviewDialog())
			{
				dialog.Document = m_document;
				dialog.ShowDialog(m_owner.FindForm());
			}
		}

		public void ShowPageSetupDialog()
		{
			using (PageSetupDialog dialog = new PageSetupDialog())
			{
				dialog.Document = m_document;
				dialog.ShowDialog(m_owner.FindForm());
			}
		}

		/// <summary>Prints the editor's lines page by page, in its font.</summary>
		private class EditorPrintDocument : PrintDocument
		{
			private readonly Scintilla m_owner;
			private string[] m_lines;
			private int m_next;

			public EditorPrintDocument(Scintilla owner)
			{
				m_owner = owner;
			}

			protected override void OnBeginPrint(PrintEventArgs e)
			{
				base.OnBeginPrint(e);
				m_lines = m_owner.Text.Replace("\r\n", "\n").Split('\n');
				m_next = 0;
			}

			protected override void OnPrintPage(PrintPageEventArgs e)
			{
				base.OnPrintPage(e);
				Font font = m_owner.TextBox.Font;
				float lineHeight = font.GetHeight(e.Graphics);
				float y = e.MarginBounds.Top;
				Brush brush = e.PageSettings.Color ? new SolidBrush(m_owner.TextBox.ForeColor) : Brushes.Black;
				while (m_next < m_lines.Length && y + lineHeight <= e.MarginBounds.Bottom)
				{
					e.Graphics.DrawString(m_lines[m_next], font, brush, e.MarginBounds.Left, y);
					y += lineHeight;
					m_next++;
				}
				e.HasMorePages = m_next < m_lines.Length;
			}
		}
	}

	/// <summary>
	/// The word-completion list: shown under the caret, Enter/Tab/double-click accepts (the accepted
	/// entry replaces the word before the caret unless an AutoCompleteAccepted handler cancels),
	/// Escape closes.
	/// </summary>
	public class AutoComplete : IDisposable
	{
		private readonly Scintilla m_owner;
		private readonly List<string> m_list = new List<string>();
		private ListBox m_listBox;
		private ToolStripDropDown m_dropDown;

		internal AutoComplete(Scintilla owner)
		{
			m_owner = owner;
		}

		public List<string> List
		{
			get { return m_list; }
		}

		internal bool IsActive
		{
			get { return m_dropDown != null && m_dropDown.Visible; }
		}

		public void Show()
		{
			if (m_list.Count == 0)
			{
				return;
			}
			EnsureDropDown();
			m_listBox.Items.Clear();
			foreach (string entry in m_list)
			{
				m_listBox.Items.Add(entry);
			}
			m_listBox.SelectedIndex = 0;
			int position = m_owner.CurrentPos;
			Point location = new Point(m_owner.NativeInterface.PointXFromPosition(position),
				m_owner.NativeInterface.PointYFromPosition(position) + m_owner.TextBox.Font.Height);
			m_dropDown.Show(m_owner, location);
			m_owner.TextBox.Focus();
		}

		/// <summary>Shows the given entries (they become the list).</summary>
		public void Show(IEnumerable<string> list)
		{
			if (!ReferenceEquals(list, m_list))
			{
				m_list.Clear();
				m_list.AddRange(list);
			}
			Show();
		}

		internal void Cancel()
		{
			if (m_dropDown != null)
			{
				m_dropDown.Close();
			}
		}

		/// <summary>Moves in the open list or accepts/cancels it; true when the key was used.</summary>
		internal bool HandleKey(KeyEventArgs e)
		{
			if (!IsActive)
			{
				return false;
			}
			switch (e.KeyCode)
			{
				case Keys.Down:
					m_listBox.SelectedIndex = Math.Min(m_listBox.Items.Count - 1, m_listBox.SelectedIndex + 1);
					return true;
				case Keys.Up:
					m_listBox.SelectedIndex = Math.Max(0, m_listBox.SelectedIndex - 1);
					return true;
				case Keys.Enter:
				case Keys.Tab:
					Accept();
					return true;
				case Keys.Escape:
					Cancel();
					return true;
				default:
					return false;
			}
		}

		private void Accept()
		{
			string text = m_listBox.SelectedItem as string;
			Cancel();
			if (text == null || !m_owner.RaiseAutoCompleteAccepted(text))
			{
				return;
			}
			string all = m_owner.Text;
			int end = Math.Min(m_owner.CurrentPos, all.Length);
			int start = end;
			while (start > 0 && (char.IsLetterOrDigit(all[start - 1]) || all[start - 1] == '_'))
			{
				start--;
			}
			m_owner.TextBox.Select(start, end - start);
			m_owner.TextBox.SelectedText = text;
		}

		private void EnsureDropDown()
		{
			if (m_dropDown != null)
			{
				return;
			}
			m_listBox = new ListBox();
			m_listBox.Size = new Size(200, 120);
			m_listBox.DoubleClick += delegate { Accept(); };
			ToolStripControlHost host = new ToolStripControlHost(m_listBox);
			host.Margin = Padding.Empty;
			host.Padding = Padding.Empty;
			m_dropDown = new ToolStripDropDown();
			m_dropDown.AutoClose = true;
			m_dropDown.Padding = Padding.Empty;
			m_dropDown.Items.Add(host);
		}

		public void Dispose()
		{
			if (m_dropDown != null)
			{
				m_dropDown.Dispose();
			}
		}
	}

	/// <summary>The calls the callers make in Scintilla's native message form.</summary>
	public class NativeInterface
	{
		private readonly Scintilla m_owner;

		internal NativeInterface(Scintilla owner)
		{
			m_owner = owner;
		}

		/// <summary>Raised when the caret, the selection or the text may have changed.</summary>
		public event EventHandler<NativeScintillaEventArgs> UpdateUI;

		internal void RaiseUpdateUI()
		{
			if (UpdateUI != null)
			{
				UpdateUI(m_owner, new NativeScintillaEventArgs());
			}
		}

		public void SetReadOnly(bool readOnly)
		{
			m_owner.IsReadOnly = readOnly;
		}

		public int GetCurrentPos()
		{
			return m_owner.CurrentPos;
		}

		public int GetSelectionStart()
		{
			return m_owner.Selection.Start;
		}

		public int GetSelectionEnd()
		{
			return m_owner.Selection.End;
		}

		/// <summary>A text box always inserts; it has no overtype mode.</summary>
		public bool GetOvertype()
		{
			return false;
		}

		public int LineFromPosition(int position)
		{
			return m_owner.LineFromPosition(position);
		}

		/// <summary>The column of a position: its distance from the start of its line.</summary>
		public int GetColumn(int position)
		{
			return position - m_owner.LineStart(m_owner.LineFromPosition(position));
		}

		/// <summary>Moves the caret to the start of the line and scrolls it into view.</summary>
		public void GotoLine(int line)
		{
			m_owner.CurrentPos = m_owner.LineStart(Math.Max(0, line));
		}

		public int PointXFromPosition(int position)
		{
			return m_owner.TextBox.GetPositionFromCharIndex(Math.Min(position, Math.Max(0, m_owner.TextBox.TextLength - 1))).X + m_owner.TextBox.Left;
		}

		public int PointYFromPosition(int position)
		{
			return m_owner.TextBox.GetPositionFromCharIndex(Math.Min(position, Math.Max(0, m_owner.TextBox.TextLength - 1))).Y + m_owner.TextBox.Top;
		}

		/// <summary>The width of the line's leading blanks, a tab counting as the tab width.</summary>
		public int GetLineIndentation(int line)
		{
			string text = m_owner.Lines[line].Text;
			int width = 0;
			foreach (char c in text)
			{
				if (c == ' ')
				{
					width++;
				}
				else if (c == '\t')
				{
					int tab = m_owner.Indentation.TabWidth;
					width = (width / tab + 1) * tab;
				}
				else
				{
					break;
				}
			}
			return width;
		}

		/// <summary>Replaces the line's leading blanks by the given width of indentation.</summary>
		public void SetLineIndentation(int line, int indentation)
		{
			Line target = m_owner.Lines[line];
			string text = target.Text;
			int blanks = 0;
			while (blanks < text.Length && (text[blanks] == ' ' || text[blanks] == '\t'))
			{
				blanks++;
			}
			indentation = Math.Max(0, indentation);
			int tab = m_owner.Indentation.TabWidth;
			string indent = m_owner.Indentation.UseTabs
				? new string('\t', indentation / tab) + new string(' ', indentation % tab)
				: new string(' ', indentation);
			m_owner.TextBox.Select(target.StartPosition, blanks);
			m_owner.TextBox.SelectedText = indent;
		}

		/// <summary>Sets a marker's colours from a Win32 colour value (0x00BBGGRR).</summary>
		public void MarkerSetFore(int markerNumber, int colour)
		{
			m_owner.Markers[markerNumber].ForeColor = ColorTranslator.FromWin32(colour);
		}

		public void MarkerSetBack(int markerNumber, int colour)
		{
			m_owner.Markers[markerNumber].BackColor = ColorTranslator.FromWin32(colour);
		}
	}
}
