/*
 * Draws inch rulers along the top and left edges of the report designer surface, with a small
 * corner box between them that is filled while the report itself is selected. Initialize must be
 * called with the designer's selection service and the report before the control handles clicks or
 * selection changes; it subscribes to SelectionChanged, and Dispose unsubscribes. OnPaint lays out
 * the two ruler strips, draws their sunken borders, records the corner box in m_rect and hands
 * each strip to DrawHRuler or DrawVRuler. A left click selects the report, which raises
 * SelectionChanged and repaints the corner.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using Ralvatix.Reporting.Core.DesignerModel;
using Ralvatix.Tools.Utilities;
using System.Collections;
using Ralvatix.Reporting.Designer.Controls;
using Ralvatix.Tools;



namespace Ralvatix.Reporting.Designer.Designer
{
	/// <summary>
	/// Represents the rules in designer view.
	/// </summary>
	class RuleControl: System.Windows.Forms.Control
	{
		const int RuleHeight= 26;	// height of area occupied by rule

		/// <summary>
		/// Pixel distance between ruler steps, one eighth of an inch; for example, 96 pixels per
		/// inch would give 12.
		/// </summary>
		readonly float				m_delta;

		private ISelectionService	m_selectionService;
		private ReportControl		m_report;
		private bool				m_isReportSelected;
		/// <summary>
		/// Corner box bounds recorded by the last OnPaint, so that OnSelectionChanged can repaint
		/// only that box; Initialize resets it to Rectangle.Empty.
		/// </summary>
		private Rectangle			m_rect;

		public RuleControl()
		{
			this.Font = FontHelper.CreateFont(FontFamily.GenericSansSerif, 7);
			m_delta = new Dimension(1, DimensionUnit.Inch).Pixels / 8f;
			m_selectionService= null;
			m_report= null;
			m_isReportSelected= false;
		}

		public void Initialize(ISelectionService service, ReportControl report)
		{
			Constraints.CheckNotNull(service, "service");
			Constraints.CheckNotNull(report, "report");

			m_selectionService= service;
			m_report= report;
			m_rect= Rectangle.Empty;

			m_selectionService.SelectionChanged += this.OnSelectionChanged;
			// Reads the current state up front so the first paint shows the right corner fill
			// without waiting for a SelectionChanged event.
			m_isReportSelected= m_selectionService.GetComponentSelected(m_report);
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			bool isSelected= m_selectionService.GetComponentSelected(m_report);
			// Repaints only when the report's own selected state flips, not on every selection
			// change elsewhere in the designer.
			if (m_isReportSelected != isSelected)
			{
				m_isReportSelected= isSelected;
				this.Invalidate(m_rect);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics gr= e.Graphics;

			// Define the paint area for the horizontal rule.
			Rectangle hclip= this.ClientRectangle;
			hclip.Height= RuleHeight;
			// With the client rectangle at the origin, the strip starts at x 26 and y 3 and is 26
			// - 3 - 10 = 13 pixels tall, leaving the left 26 pixels to the vertical ruler.
			hclip.X= RuleHeight;
			hclip.Width -= RuleHeight;
			hclip.Y += 3;
			hclip.Height -= 3 + 10;		// less RuleHeight (from paintarea) and less two times the height of the selector rectangle

			// Define the paint area for the vertical ruler.
			Rectangle vclip= this.ClientRectangle;
			vclip.Width= RuleHeight;
			// The vertical strip ends up at x 6 with width 26 - 11 = 15, starting at y 26 below
			// the horizontal strip.
			vclip.Y = RuleHeight;
			vclip.Height -= RuleHeight;
			vclip.X += 6;
			vclip.Width -= 6 + 5;		// less RuleHeight (from paintarea) and less two times the width of the selector rectangle

			// Erase the paint area for each ruler.
			Brush brush= SystemBrushes.Window;
			gr.FillRectangle(brush, hclip);
			gr.FillRectangle(brush, vclip);

			// Draw the ChannelArea's border.
			Rectangle rect= this.ClientRectangle;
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

			// The corner box sits where the two strips meet: x 5, y 1, 16 wide and 15 high for a
			// client rectangle at the origin.
			rect.X= ptUL2.X - 1;
			rect.Y= ptUL.Y - 2;
			rect.Width= vclip.Width + 1;
			rect.Height= hclip.Height + 2;
			gr.DrawRectangle(SystemPens.ControlDark, rect);

			m_rect= rect;

			if (m_isReportSelected)
			{
				// The inner fill is inset by 5 and shrunk by 9, giving a 7 by 6 block inside the
				// 16 by 15 box.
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
			// for horizontal ruler area
			gr.DrawLine(pen, ptUL.X-1, ptBR2.Y, ptUL.X-1, ptUL2.Y-1);
			gr.DrawLine(pen, ptUL.X-1, ptUL2.Y-1, ptBR.X-1, ptUL2.Y-1);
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
			float x = 27;

			// The horizontal origin is x 27, just past the vertical strip; the label box is three
			// font sizes wide and centred on it, so with the 7-point font it spans 16.5 to 37.5.
			RectangleF rectText= new RectangleF(x - 1.5F*Font.Size, hclip.Y, 3*Font.Size, Font.Height);
			// Graphics.Clip returns a copy, so it can be reassigned after each ruler method
			// narrows the clip with IntersectClip, and disposed once both are done.
			Region saveClipRegion= gr.Clip;
			StringFormat format= new StringFormat();
			format.Alignment= StringAlignment.Center;
			DrawHRuler (gr, x, m_delta, rectText, hclip, format, hclip.Y+4);
			gr.Clip= saveClipRegion;

			rectText.X= vclip.X;
			rectText.Width= vclip.Width;

			int v_y_zero= 0;
			// The first vertical position is y 39, 13 pixels below the top of the vertical strip;
			// the label box is centred on it by subtracting half the font height.
			int v_y= 39;
			int vclipTop= vclip.Top;
			Rectangle rect2= new Rectangle(vclip.X, vclipTop, vclip.Width, Bottom - vclipTop);

			rectText.Y= v_y - Font.Height/2f;
			DrawVRuler (gr, v_y_zero, v_y, m_delta, rectText, rect2, format, vclip.X + 5);
			gr.Clip= saveClipRegion;
			saveClipRegion.Dispose();
			format.Dispose();
		}

		private void DrawHRuler(Graphics gr, float x, float delta, RectangleF textRect, Rectangle clipRect, StringFormat format, int tickStart)
		{
			Brush textBrush= SystemBrushes.WindowText;
			Pen tickPen= SystemPens.WindowText;

			// Clipping to the strip keeps labels and ticks that overrun it from painting over the
			// borders.
			gr.IntersectClip(clipRect);

			int i= 0;
			// Each step is one eighth inch: i % 8 == 0 draws the inch number i / 8, i % 8 == 4 a
			// 4-pixel half-inch tick, the remaining even steps a short quarter-inch tick, odd
			// steps nothing. Steps whose label box lies wholly left of the clip are counted but
			// not drawn.
			while (textRect.X < clipRect.Right)
			{
				if (textRect.Right > clipRect.Left)
				{
					switch (i % 8)
					{
						case 0: // draw text and tick
							gr.DrawString((i / 8).ToString(), Font, textBrush, textRect, format);
							break;
						case 4: // half-hash
							gr.DrawLine(tickPen, x, tickStart, x, tickStart + 4);
							break;
						default: // tick
							if (i % 2 == 0)
								gr.DrawLine(tickPen, x, tickStart + 1, x, tickStart + 2);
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
			// The loop ends once a label box's top reaches the bottom of the clip.
			while (textRect.Y < clipRect.Bottom)
			{
				// The zero step is skipped only when its position lies less than half a text
				// height below the bottom of the top box, where its label would overlap it; later
				// steps always draw.
				if (i != 0 || y - rect.Bottom >= textRect.Height / 2)
				{
					switch (i % 8)
					{
						case 0: // draw text and tick
						{
							string s= (i / 8).ToString();
							// Labels longer than two digits lose their first digit, so inch 123
							// shows as 23.
							if (s.Length > 2) s= s.Substring(1);
							gr.DrawString(s, Font, textBrush, textRect, format);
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

		protected override void OnMouseDown(MouseEventArgs me)
		{
			if (me.Button == MouseButtons.Left)
			{
				// A left click replaces the whole designer selection with the report alone;
				// OnSelectionChanged then repaints the corner box.
				ICollection selection= new object[1] { m_report };
				m_selectionService.SetSelectedComponents(selection, SelectionTypes.Replace);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Unsubscribes only after Initialize has stored a service, so the service's event no
			// longer holds a delegate to this disposed control.
			if (disposing && m_selectionService != null)
				m_selectionService.SelectionChanged -= this.OnSelectionChanged;
			base.Dispose(disposing);
		}
	}
}
