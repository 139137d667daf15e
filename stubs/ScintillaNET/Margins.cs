// Stand-in for ScintillaNET's margins and markers (its native SciLexer does not run here): the
// margin strip beside the text (line numbers, marker symbols, a blank folding column), clicks on
// it, and the markers kept per line.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ScintillaNET
{
	public class Margin
	{
		private readonly Scintilla m_owner;
		private int m_width;

		internal Margin(Scintilla owner, int width)
		{
			m_owner = owner;
			m_width = width;
			AutoToggleMarkerNumber = -1;
		}

		public int Width
		{
			get { return m_width; }
			set
			{
				m_width = Math.Max(0, value);
				m_owner.UpdateMarginWidth();
			}
		}

		/// <summary>Whether a click on the margin is reported by MarginClick.</summary>
		public bool IsClickable { get; set; }

		/// <summary>The marker a click toggles on the clicked line; -1 for none.</summary>
		public int AutoToggleMarkerNumber { get; set; }
	}

	/// <summary>Margin0 shows line numbers, Margin1 markers, Margin2 is the folding column.</summary>
	public class MarginCollection
	{
		private readonly Margin m_margin0;
		private readonly Margin m_margin1;
		private readonly Margin m_margin2;

		internal MarginCollection(Scintilla owner)
		{
			m_margin0 = new Margin(owner, 0);
			m_margin1 = new Margin(owner, 16);
			m_margin2 = new Margin(owner, 0);
		}

		public Margin Margin0
		{
			get { return m_margin0; }
		}

		public Margin Margin1
		{
			get { return m_margin1; }
		}

		public Margin Margin2
		{
			get { return m_margin2; }
		}

		internal int TotalWidth
		{
			get { return m_margin0.Width + m_margin1.Width + m_margin2.Width; }
		}
	}

	public class MarginClickEventArgs : EventArgs
	{
		private readonly Line m_line;
		private readonly int m_toggleMarkerNumber;

		public MarginClickEventArgs(Line line, int toggleMarkerNumber)
		{
			m_line = line;
			m_toggleMarkerNumber = toggleMarkerNumber;
		}

		public Line Line
		{
			get { return m_line; }
		}

		/// <summary>The marker the click toggled (the margin's AutoToggleMarkerNumber).</summary>
		public int ToggleMarkerNumber
		{
			get { return m_toggleMarkerNumber; }
		}
	}

	public class Marker
	{
		private readonly Scintilla m_owner;
		private readonly int m_number;
		private Color m_foreColor = Color.Black;
		private Color m_backColor = Color.White;
		private Bitmap m_image;

		internal Marker(Scintilla owner, int number)
		{
			m_owner = owner;
			m_number = number;
		}

		public Color ForeColor
		{
			get { return m_foreColor; }
			set
			{
				m_foreColor = value;
				m_owner.InvalidateMargin();
			}
		}

		public Color BackColor
		{
			get { return m_backColor; }
			set
			{
				m_backColor = value;
				m_owner.InvalidateMargin();
			}
		}

		internal Bitmap Image
		{
			get { return m_image; }
		}

		/// <summary>Draws the marker as the image, with the given colour transparent.</summary>
		public void SetImage(Bitmap image, Color transparentColor)
		{
			m_image = new Bitmap(image);
			m_image.MakeTransparent(transparentColor);
			m_owner.InvalidateMargin();
		}

		public MarkerInstance AddInstanceTo(int line)
		{
			return m_owner.Lines[line].AddMarker(m_number);
		}
	}

	/// <summary>A marker standing on a line.</summary>
	public class MarkerInstance
	{
		private readonly Marker m_marker;
		private readonly Line m_line;

		internal MarkerInstance(Marker marker, Line line)
		{
			m_marker = marker;
			m_line = line;
		}

		public Marker Marker
		{
			get { return m_marker; }
		}

		public Line Line
		{
			get { return m_line; }
		}
	}

	/// <summary>The 32 markers of the editor, by number.</summary>
	public class MarkerCollection
	{
		private readonly Scintilla m_owner;
		private readonly Marker[] m_markers = new Marker[32];

		internal MarkerCollection(Scintilla owner)
		{
			m_owner = owner;
		}

		public Marker this[int number]
		{
			get
			{
				if (m_markers[number] == null)
				{
					m_markers[number] = new Marker(m_owner, number);
				}
				return m_markers[number];
			}
		}

		/// <summary>Removes the marker from every line.</summary>
		public void DeleteAll(int number)
		{
			foreach (int line in new List<int>(m_owner.LineMarkers.Keys))
			{
				uint mask = m_owner.LineMarkers[line] & ~(1u << number);
				if (mask == 0)
				{
					m_owner.LineMarkers.Remove(line);
				}
				else
				{
					m_owner.LineMarkers[line] = mask;
				}
			}
			m_owner.InvalidateMargin();
		}

	}

	/// <summary>The strip left of the text: line numbers, marker symbols and the folding column.</summary>
	internal class MarginPanel : Control
	{
		private readonly Scintilla m_owner;
		private int m_firstVisible = -1;

		public MarginPanel(Scintilla owner)
		{
			m_owner = owner;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
			BackColor = SystemColors.Control;
		}

		/// <summary>Repaints when the text box has scrolled to another first line.</summary>
		public void FollowScroll()
		{
			if (!Visible || m_owner.TextBox.TextLength == 0)
			{
				return;
			}
			int first = m_owner.TextBox.GetCharIndexFromPosition(new Point(1, 1));
			if (first != m_firstVisible)
			{
				m_firstVisible = first;
				Invalidate();
			}
		}

		/// <summary>The top of each visible line, in this panel's coordinates.</summary>
		private IEnumerable<KeyValuePair<int, Rectangle>> VisibleLines()
		{
			TextBox text = m_owner.TextBox;
			int lineHeight = text.Font.Height;
			int lineCount = m_owner.LineCount;
			int first = text.TextLength == 0 ? 0 : m_owner.LineFromPosition(text.GetCharIndexFromPosition(new Point(1, 1)));
			for (int line = first; line < lineCount; line++)
			{
				int top;
				if (text.TextLength == 0)
				{
					top = 1;
				}
				else
				{
					int start = m_owner.LineStart(line);
					top = start >= text.TextLength && line > 0
						? text.GetPositionFromCharIndex(m_owner.LineStart(line - 1)).Y + lineHeight
						: text.GetPositionFromCharIndex(start).Y;
				}
				top += text.Top;
				if (top > Height)
				{
					yield break;
				}
				yield return new KeyValuePair<int, Rectangle>(line, new Rectangle(0, top, Width, lineHeight));
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			MarginCollection margins = m_owner.Margins;
			Font font = m_owner.TextBox.Font;
			foreach (KeyValuePair<int, Rectangle> pair in VisibleLines())
			{
				Rectangle bounds = pair.Value;
				if (margins.Margin0.Width > 0)
				{
					Rectangle numberBounds = new Rectangle(0, bounds.Top, margins.Margin0.Width - 2, bounds.Height);
					TextRenderer.DrawText(e.Graphics, (pair.Key + 1).ToString(), font, numberBounds, SystemColors.GrayText,
						TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
				}
				uint mask;
				if (margins.Margin1.Width > 0 && m_owner.LineMarkers.TryGetValue(pair.Key, out mask))
				{
					int size = Math.Min(margins.Margin1.Width, bounds.Height) - 2;
					Rectangle symbol = new Rectangle(margins.Margin0.Width + (margins.Margin1.Width - size) / 2, bounds.Top + (bounds.Height - size) / 2, size, size);
					for (int number = 0; number < 32; number++)
					{
						if ((mask & (1u << number)) == 0)
						{
							continue;
						}
						Marker marker = m_owner.Markers[number];
						if (marker.Image != null)
						{
							e.Graphics.DrawImage(marker.Image, symbol);
						}
						else
						{
							using (Brush back = new SolidBrush(marker.BackColor))
							using (Pen fore = new Pen(marker.ForeColor))
							{
								// With no image set, every marker here is a filled, outlined
								// circle in its colours; ScintillaNET draws the symbol chosen for
								// the marker instead, and this stub has no way to choose one.
								e.Graphics.FillEllipse(back, symbol);
								e.Graphics.DrawEllipse(fore, symbol);
							}
						}
					}
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			MarginCollection margins = m_owner.Margins;
			Margin margin = e.X < margins.Margin0.Width ? margins.Margin0
				: e.X < margins.Margin0.Width + margins.Margin1.Width ? margins.Margin1
				: margins.Margin2;
			if (!margin.IsClickable)
			{
				return;
			}
			foreach (KeyValuePair<int, Rectangle> pair in VisibleLines())
			{
				if (e.Y >= pair.Value.Top && e.Y < pair.Value.Bottom)
				{
					Line line = m_owner.Lines[pair.Key];
					if (margin.AutoToggleMarkerNumber >= 0)
					{
						if (line.HasMarker(margin.AutoToggleMarkerNumber))
						{
							line.DeleteMarker(margin.AutoToggleMarkerNumber);
						}
						else
						{
							line.AddMarker(margin.AutoToggleMarkerNumber);
						}
					}
					m_owner.RaiseMarginClick(new MarginClickEventArgs(line, margin.AutoToggleMarkerNumber));
					return;
				}
			}
		}
	}
}
