/*
 * Wraps a hatch brush made from a style and two colors as one square cell on a parent control: it
 * keeps its bounds, draws the swatch inset with a thin border and an optional selection frame, and
 * tests points against its bounds. Changing Size or Location repaints the new bounds when a parent
 * is set.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.Tools.BrushXDialog
{
	public class HatchStyleRect
	{
		private BrushX m_brushX = null;
		private Rectangle m_rtBound;
		System.Windows.Forms.Control m_Parent = null;

		public HatchStyle HatchStyle
		{
			get
			{
				return this.m_brushX.HatchStyle;
			}
		}
		public Color ForegroundColor
		{
			get
			{
				return this.m_brushX.ForegroundColor;
			}
		}
		public Color BackgroundColor
		{
			get
			{
				return this.m_brushX.BackgroundColor;
			}
		}

		public BrushX Brush
		{
			get
			{
				return this.m_brushX;
			}
		}

		public Size Size
		{
			get
			{
				return this.m_rtBound.Size;
			}
			set
			{
				this.m_rtBound.Size = value;
				if (this.m_Parent != null)
				{
					this.m_Parent.Invalidate(this.m_rtBound);
				}
			}
		}
		public Point Location
		{
			get
			{
				return this.m_rtBound.Location;
			}
			set
			{
				this.m_rtBound.Location = value;
				if (this.m_Parent != null)
				{
					this.m_Parent.Invalidate(this.m_rtBound);
				}
			}
		}

		public HatchStyleRect(HatchStyle hatchStyle, Color foreColor, Color backColor, System.Windows.Forms.Control parent)
		{
			this.m_Parent = parent;
			// Cells start at 25x25 at the origin until Size or Location is set.
			this.m_rtBound = new Rectangle(0, 0, 25, 25);
			this.m_brushX = BrushX.CreateHatch(hatchStyle, foreColor, backColor);
		}

		public void OnDraw(Graphics g, bool isSelected)
		{
			Rectangle rect = this.m_rtBound;
			// The swatch sits 4 px inside the bounds on each side, so 25x25 at (0,0) fills 17x17
			// at (4,4).
			rect.Inflate(-4, -4);
			using (System.Drawing.Brush brush = this.m_brushX.GetBrush((RectangleF)rect))
			{
				g.FillRectangle(brush, rect);
			}
			rect.Inflate(2, 2);
			// DrawRectangle covers Width+1 pixels, so the border 2 px inside the bounds is shrunk
			// by one pixel to stay there.
			rect.Width--;
			rect.Height--;
			g.DrawRectangle(Pens.Black, rect);
			if (isSelected)
			{
				using (Pen pen = new Pen(Color.Black, 2f))
				{
					// Inset keeps the 2 px selection frame inside the cell bounds.
					pen.Alignment = PenAlignment.Inset;
					g.DrawRectangle(pen, this.m_rtBound);
				}
			}
		}

		public bool HitTest(Point ptPoint)
		{
			Rectangle rect = this.m_rtBound;
			// Contains includes the left and top edges but not the right and bottom ones.
			if (rect.Contains(ptPoint))
			{
				return true;
			}
			return false;
		}
	}
}
