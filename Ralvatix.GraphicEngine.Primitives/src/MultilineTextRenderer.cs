using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ralvatix.GraphicEngine.Primitives
{
	/// <summary>
	/// Draws the text of an RtfText in its client area line by line: lines break at new lines and
	/// wrap at the width; each line advances by Interval, or by the font height when Interval is
	/// smaller (RtfTextIntervalType.Minimum gives 0).
	/// </summary>
	public class MultilineTextRenderer
	{
		public MultilineTextRenderer(SizeF clientSize, string text, Font font, float interval)
		{
			ClientSize = clientSize;
			Text = text;
			Font = font;
			Interval = interval;
			Color = Color.Black;
			Format = new StringFormat();
		}

		public SizeF ClientSize { get; set; }

		public string Text { get; set; }

		public Font Font { get; set; }

		public float Interval { get; set; }

		public Color Color { get; set; }

		public StringFormat Format { get; set; }

		/// <summary>
		/// Draws in the local rectangle (0, 0, |Width|, |Height|); lines below it are not drawn.
		/// </summary>
		public void Render(Graphics g)
		{
			if (string.IsNullOrEmpty(Text) || Font == null)
				return;

			float width = Math.Abs(ClientSize.Width);
			float height = Math.Abs(ClientSize.Height);
			float step = Math.Max(Interval, Font.GetHeight(g));
			float y = 0;
			using (Brush brush = new SolidBrush(Color))
			{
				foreach (string line in GetLines(g, width))
				{
					if (y >= height)
						break;
					g.DrawString(line, Font, brush, new RectangleF(0, y, width, Math.Min(step, height - y)), Format);
					y += step;
				}
			}
		}

		private IEnumerable<string> GetLines(Graphics g, float width)
		{
			foreach (string paragraph in Text.Replace("\r\n", "\n").Split('\n'))
			{
				string line = String.Empty;
				foreach (string word in paragraph.Split(' '))
				{
					string candidate = line.Length == 0 ? word : line + " " + word;
					if (line.Length > 0 && g.MeasureString(candidate, Font).Width > width)
					{
						yield return line;
						line = word;
					}
					else
						line = candidate;
				}
				yield return line;
			}
		}
	}
}
