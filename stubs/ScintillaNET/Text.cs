// Stand-in for ScintillaNET's text objects (its native SciLexer does not run here): lines, ranges,
// the selection and the caret, over the editor's text box.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ScintillaNET
{
	public class Line
	{
		private readonly Scintilla m_owner;
		private readonly int m_number;

		internal Line(Scintilla owner, int number)
		{
			m_owner = owner;
			m_number = number;
		}

		/// <summary>The zero-based line number.</summary>
		public int Number
		{
			get { return m_number; }
		}

		public int StartPosition
		{
			get { return m_owner.LineStart(m_number); }
		}

		/// <summary>The position after the last character, before the line break.</summary>
		public int EndPosition
		{
			get { return m_owner.LineEnd(m_number); }
		}

		internal string Text
		{
			get { return m_owner.Text.Substring(StartPosition, EndPosition - StartPosition); }
		}

		/// <summary>The markers standing on the line.</summary>
		public List<Marker> GetMarkers()
		{
			List<Marker> result = new List<Marker>();
			uint mask;
			if (m_owner.LineMarkers.TryGetValue(m_number, out mask))
			{
				for (int number = 0; number < 32; number++)
				{
					if ((mask & (1u << number)) != 0)
					{
						result.Add(m_owner.Markers[number]);
					}
				}
			}
			return result;
		}

		internal bool HasMarker(int number)
		{
			uint mask;
			return m_owner.LineMarkers.TryGetValue(m_number, out mask) && (mask & (1u << number)) != 0;
		}

		/// <summary>Puts the marker on the line (a line holds each marker at most once).</summary>
		public MarkerInstance AddMarker(int number)
		{
			uint mask;
			m_owner.LineMarkers.TryGetValue(m_number, out mask);
			m_owner.LineMarkers[m_number] = mask | (1u << number);
			m_owner.InvalidateMargin();
			return new MarkerInstance(m_owner.Markers[number], this);
		}

		public void DeleteMarker(int number)
		{
			uint mask;
			if (m_owner.LineMarkers.TryGetValue(m_number, out mask))
			{
				mask &= ~(1u << number);
				if (mask == 0)
				{
					m_owner.LineMarkers.Remove(m_number);
				}
				else
				{
					m_owner.LineMarkers[m_number] = mask;
				}
				m_owner.InvalidateMargin();
			}
		}
	}

	public class LineCollection
	{
		private readonly Scintilla m_owner;

		internal LineCollection(Scintilla owner)
		{
			m_owner = owner;
		}

		public int Count
		{
			get { return m_owner.LineCount; }
		}

		public Line this[int number]
		{
			get
			{
				if (number < 0 || number >= Count)
				{
					throw new ArgumentOutOfRangeException("number");
				}
				return new Line(m_owner, number);
			}
		}

		/// <summary>The line of the caret.</summary>
		public Line Current
		{
			get { return new Line(m_owner, m_owner.LineFromPosition(m_owner.CurrentPos)); }
		}
	}

	/// <summary>A span of the text, from Start up to End.</summary>
	public class Range
	{
		private readonly Scintilla m_owner;
		private readonly int m_start;
		private readonly int m_end;

		public Range(int start, int end, Scintilla scintilla)
		{
			m_owner = scintilla;
			m_start = Math.Min(start, end);
			m_end = Math.Max(start, end);
		}

		public int Start
		{
			get { return m_start; }
		}

		public int End
		{
			get { return m_end; }
		}

		public string Text
		{
			get
			{
				string text = m_owner.Text;
				int start = Math.Min(m_start, text.Length);
				return text.Substring(start, Math.Min(m_end, text.Length) - start);
			}
		}

		/// <summary>Marks the range with an indicator (kept; a text box cannot draw it).</summary>
		public void SetIndicator(int indicator)
		{
			m_owner.Indicators[indicator].Ranges.Add(new KeyValuePair<int, int>(m_start, m_end));
		}

		public void ClearIndicator(int indicator)
		{
			m_owner.Indicators[indicator].Ranges.RemoveAll(r => r.Key < m_end && r.Value > m_start);
		}
	}

	public class Selection
	{
		private readonly Scintilla m_owner;

		internal Selection(Scintilla owner)
		{
			m_owner = owner;
		}

		public int Start
		{
			get { return m_owner.TextBox.SelectionStart; }
			set
			{
				int end = Math.Max(value, End);
				m_owner.TextBox.Select(value, end - value);
			}
		}

		public int End
		{
			get { return m_owner.TextBox.SelectionStart + m_owner.TextBox.SelectionLength; }
		}

		public int Length
		{
			get { return m_owner.TextBox.SelectionLength; }
		}

		/// <summary>The selected text; setting it replaces the selection.</summary>
		public string Text
		{
			get { return m_owner.TextBox.SelectedText; }
			set { m_owner.TextBox.SelectedText = value ?? string.Empty; }
		}

		public Range Range
		{
			get { return new Range(Start, End, m_owner); }
			set
			{
				m_owner.TextBox.Select(value.Start, value.End - value.Start);
				m_owner.TextBox.ScrollToCaret();
			}
		}

		/// <summary>Deletes the selected text.</summary>
		public void Clear()
		{
			m_owner.TextBox.SelectedText = string.Empty;
		}
	}

	public class Caret
	{
		private readonly Scintilla m_owner;

		internal Caret(Scintilla owner)
		{
			m_owner = owner;
			CurrentLineBackgroundColor = Color.Empty;
		}

		public int Position
		{
			get { return m_owner.CurrentPos; }
			set { m_owner.CurrentPos = value; }
		}

		/// <summary>The zero-based line of the caret.</summary>
		public int LineNumber
		{
			get { return m_owner.LineFromPosition(m_owner.CurrentPos); }
		}

		/// <summary>Kept; a text box cannot colour the caret line.</summary>
		public Color CurrentLineBackgroundColor { get; set; }
	}
}
