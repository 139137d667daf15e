using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Tools;


namespace Ralvatix.Reporting.Designer.Designer
{
	/// <summary>
	/// Represents the rules in designer view. It actually duplicates the RuleControl
	/// class, but I could not find a way to add drawing to this class before the child
	/// controls are drawn.
	/// </summary>
	class DrawRulesOnControlHelper
	{
		/// <summary>
		/// Comment-free margin on both the top and left edges; the ruler strips, the corner
		/// selector and the ruler text positions are all measured from it.
		/// </summary>
		const int RuleHeight = 26;	// height of area occupied by rule

		readonly float	m_delta;

		readonly Font	m_font;

		bool			m_isReportSelected;


		public DrawRulesOnControlHelper()
		{
			m_font = FontHelper.CreateFont(FontFamily.GenericSansSerif, 7);
			// One ruler step is an eighth of an inch in pixels, so every eighth step starts a new
			// whole-inch label.
			m_delta = new Dimension(1, DimensionUnit.Inch).Pixels / 8f;
		}

		public bool IsReportSelected
		{
			get { return m_isReportSelected; }
			set { m_isReportSelected= value; }
		}

		public void DrawRules(Graphics gr, Rectangle clientRectangle)
		{
			// Define the paint area for the horizontal rule.
			Rectangle hclip= clientRectangle;
			hclip.Height= RuleHeight;
			// The horizontal ruler starts right of the corner square, so it does not overlap the
			// vertical ruler's column.
			hclip.X += RuleHeight;
			hclip.Width -= RuleHeight;
			hclip.Y += 3;
			hclip.Height -= 3 + 10;		// less RuleHeight (from paintarea) and less two times the height of the selector rectangle

			// Define the paint area for the vertical ruler.
			Rectangle vclip= clientRectangle;
			vclip.Width= RuleHeight;
			vclip.Y += RuleHeight;
			vclip.Height -= RuleHeight;
			vclip.X += 6;
			vclip.Width -= 6 + 5;		// less RuleHeight (from paintarea) and less two times the width of the selector rectangle

			// Erase the paint area for each ruler.
			Brush brush= SystemBrushes.Control;
			// Unlike RuleControl, this helper paints onto the host's surface, so both strips are
			// filled with the control colour before the white ruler areas.
			Rectangle rcYRuler= new Rectangle(clientRectangle.Location, new System.Drawing.Size(RuleHeight, clientRectangle.Height));
			Rectangle rcXRuler= new Rectangle(clientRectangle.Location, new System.Drawing.Size(clientRectangle.Width, RuleHeight));

			gr.FillRectangle(brush, rcYRuler);
			gr.FillRectangle(brush, rcXRuler);

			brush= SystemBrushes.Window;
			gr.FillRectangle(brush, hclip);
			gr.FillRectangle(brush, vclip);

			// Draw the ChannelArea's border.
			Rectangle rect= clientRectangle;
			gr.DrawLine(SystemPens.ControlDark, rect.Left, rect.Bottom, rect.Left, rect.Top);
			rect.Offset(1, 0);
			gr.DrawLine(SystemPens.ControlDarkDark, rect.Left, rect.Bottom, rect.Left, rect.Top);
			rect.Offset(1, 0);
			gr.DrawLine(SystemPens.ControlLightLight, rect.Left, rect.Bottom, rect.Left, rect.Top);

			// Inflate the borders of the ruler paint areas.
			Point ptUL= hclip.Location;
			Point ptBR= new Point(hclip.Right, hclip.Bottom);
			Point ptUL2= vclip.Location;
			Point ptBR2= new Point(vclip.Right, vclip.Bottom);

			rect.X= ptUL2.X - 1;
			rect.Y= ptUL.Y - 2;
			rect.Width= vclip.Width + 1;
			rect.Height= hclip.Height + 2;
			gr.DrawRectangle(SystemPens.ControlDark, rect);

			// The dark square in the corner is drawn only while the whole report is the current
			// selection.
			if(m_isReportSelected)
			{
				rect.X += 5;
				rect.Y += 5;
				rect.Height -= 9;
				rect.Width -= 9;
				gr.FillRectangle(SystemBrushes.ControlDarkDark, rect);
			}

			Pen pen= SystemPens.ControlDark;
			// for horizontal ruler area
			gr.DrawLine(pen, ptUL.X-2, ptBR2.Y, ptUL.X-2, ptUL2.Y-2);
			gr.DrawLine(pen, ptUL.X-1, ptUL2.Y-2, ptBR.X, ptUL2.Y-2);
			// for vertical ruler area
			gr.DrawLine(pen, ptUL2.X-1, ptUL2.Y-2, ptBR2.X, ptUL2.Y-2);
			gr.DrawLine(pen, ptBR2.X, ptUL2.Y-2, ptBR2.X, ptBR2.Y);

			gr.DrawLine(pen, ptUL.X-2, ptBR.Y, ptUL.X-2, ptUL.Y-2);
			gr.DrawLine(pen, ptUL.X-2, ptUL.Y-2, ptBR.X, ptUL.Y-2);

			pen= SystemPens.WindowFrame;
			// for vertical ruler area
			gr.DrawLine(pen, ptUL2.X-1, ptBR2.Y, ptUL2.X-1, ptUL2.Y-1);
			gr.DrawLine(pen, ptUL2.X-1, ptUL2.Y-1, ptBR2.X-1, ptUL2.Y-1);

			gr.DrawLine(pen, ptUL.X-1, ptBR.Y, ptUL.X-1, ptUL.Y-1);
			gr.DrawLine(pen, ptUL.X-1, ptUL.Y-1, ptBR.X, ptUL.Y-1);

			// for horizontal ruler area
			pen= SystemPens.ControlLightLight;
			gr.DrawLine(pen, ptUL2.X, ptBR.Y-1, ptUL2.X, ptUL.Y-1);
			gr.DrawLine(pen, ptUL2.X, ptUL.Y-1, ptBR2.X-1, ptUL.Y-1);

			gr.DrawLine(pen, ptUL2.X-1, ptBR.Y+1, ptBR2.X, ptBR.Y+1);
			gr.DrawLine(pen, ptUL.X-2, ptBR.Y+1, ptBR.X, ptBR.Y+1);

			// Draw the rulers (measure).
			float x = clientRectangle.X + 27;

			// The label box is three font sizes wide and centred on x, so inch numbers sit centred
			// over their tick.
			RectangleF rectText= new RectangleF(x - 1.5F*m_font.Size, hclip.Y, 3*m_font.Size, m_font.Height);
			// DrawHRuler narrows the clip, so the clip is saved here and restored after each
			// ruler.
			Region saveClipRegion= gr.Clip;
			StringFormat format= new StringFormat();
			format.Alignment= StringAlignment.Center;
			DrawHRuler (gr, x, m_delta, rectText, hclip, format, hclip.Y+4);
			gr.Clip= saveClipRegion;

			rectText.X= vclip.X;
			rectText.Width= vclip.Width;

			int v_y_zero= clientRectangle.Y;
			// The vertical scale starts 39 pixels down; the top part of its column is covered by
			// the box DrawVRuler fills.
			int v_y= clientRectangle.Y+39;
			int vclipTop= vclip.Top;
			Rectangle rect2= new Rectangle(vclip.X, vclipTop, vclip.Width, clientRectangle.Bottom - vclipTop);

			// The label is centred vertically on the tick, with one extra pixel that RuleControl
			// does not add.
			rectText.Y= v_y - m_font.Height/2f + 1;
			DrawVRuler (gr, v_y_zero, v_y, m_delta, rectText, rect2, format, vclip.X + 5);
			gr.Clip= saveClipRegion;
			saveClipRegion.Dispose();
			format.Dispose();
		}

		private void DrawHRuler(Graphics gr, float x, float delta, RectangleF textRect, Rectangle clipRect, StringFormat format, int tickStart)
		{
			Brush textBrush= SystemBrushes.WindowText;
			Pen tickPen= SystemPens.WindowText;

			gr.IntersectClip(clipRect);

			int i= 0;
			// Stepping starts at the zero mark and stops once the label box passes the right edge;
			// only steps whose label box overlaps the clip are drawn.
			while (textRect.X < clipRect.Right)
			{
				if (textRect.Right > clipRect.Left)
				{
					// Within each inch of eight steps: step 0 gets the number, step 4 a longer
					// half-inch tick, other even steps a short tick, odd steps nothing.
					switch (i % 8)
					{
						case 0: // draw text and tick
							gr.DrawString((i / 8).ToString(), m_font, textBrush, textRect, format);
							break;
						case 4: // half-hash
							gr.DrawLine(tickPen, x, tickStart, x, tickStart + 4);
							break;
						default: // tick
							if (i % 2 == 0)
								gr.DrawLine(tickPen, x, tickStart+ 1, x, tickStart + 2);
							break;
					}
				}
				i++;
				textRect.X += delta;
				x += delta;
			}
		}

		private void DrawVRuler(Graphics gr, float y0, float y, float delta, RectangleF textRect, Rectangle clipRect, StringFormat format, int tickStart)
		{
			gr.IntersectClip(clipRect);

			// fill out the start of the ruler
			Rectangle rect= new Rectangle(clipRect.X, (int)y0, clipRect.Width, 16 + 2);	// 2 = border size
			gr.FillRectangle(SystemBrushes.Control, rect);

			// Draw the border of this upper paint area.
			Pen pen= SystemPens.ControlLightLight;
			rect.Inflate(-1, -1);
			gr.DrawLine(pen, rect.Left, rect.Bottom, rect.Left, rect.Top); // left
			gr.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top); // top
			pen= SystemPens.WindowFrame;
			gr.DrawLine(pen, rect.Right, rect.Top-1, rect.Right, rect.Bottom); // right
			gr.DrawLine(pen, rect.Right, rect.Bottom, rect.Left-1, rect.Bottom); // bottom

			rect.Width--;
			rect.Height--;
			pen= SystemPens.ControlDark;
			gr.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom); // right
			gr.DrawLine(pen, rect.Right, rect.Bottom, rect.Left-1, rect.Bottom); // bottom

			// Draw the rest of the ruler
			Brush textBrush= SystemBrushes.WindowText;
			Pen tickPen= SystemPens.WindowText;

			int i= 0;
			while (textRect.Y < clipRect.Bottom)
			{
				// The zero label is skipped when less than half its height lies below the top box,
				// so it is not drawn over the box's border.
				if (i != 0 || y - rect.Bottom >= textRect.Height / 2)
				{
					switch (i % 8)
					{
						case 0: // draw text and tick
						{
							string s= (i / 8).ToString();
							// Only two digits fit across the narrow column, so from 100 inches on
							// the leading digit is dropped, e.g. 123 shows as "23".
							if (s.Length > 2) s= s.Substring(1);
							gr.DrawString(s, m_font, textBrush, textRect, format);
							break;
						}
						case 4: // half-hash
							gr.DrawLine(tickPen, tickStart, y, tickStart + 4, y);
							break;
						default: // tick
							if (i % 2 == 0)
								gr.DrawLine(tickPen, tickStart + 1, y, tickStart + 2, y);
							break;
					}
				}
				i++;
				textRect.Y += delta;
				y += delta;
			}
		}
	}
}
