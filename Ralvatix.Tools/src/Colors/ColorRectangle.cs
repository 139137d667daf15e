/*
 * Models one color cell in a grid drawn on a parent control. Each cell stores its color, its grid
 * position and its selection and focus flags. SetPos turns the grid position into square pixel
 * bounds based on the parent's width. Draw and HitTest both use those bounds, so SetPos must run
 * first, and again whenever the parent is resized.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.Colors
{
	///<summary>
	/// ColorRectangle
	///</summary>
	public class ColorRectangle
	{
		/// <summary>
		/// Grid column and row, not pixels; SetPos scales them by the cell width.
		/// </summary>
		private Point _position;
		private Point _location;
		private int _width;
		private Control _parent;
		private Color _color;
		private bool _selected;
		private bool _focused;
		private Rectangle _rectangle;


		public ColorRectangle(Color inColor, Control inParent, Point inPosition)
		{
			_color = inColor;
			_position = inPosition;
			_parent = inParent;
		}

		public Color Color
		{
			get
			{
				return _color;
			}
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				_selected = value;
			}
		}

		public bool Focused
		{
			get
			{
				return _focused;
			}
			set
			{
				_focused = value;
			}
		}

		public void Draw(Graphics graphics)
		{
			using (SolidBrush backBrush = new SolidBrush(_parent.BackColor))
			{
				graphics.FillRectangle(backBrush, Rectangle);
			}
			
			// main rect
			Rectangle rect = Rectangle;
			// rect1 is the color area, inset 2 pixels at the top-left and 1 at the bottom-right.
			// For a 25-pixel cell at (0, 0), it spans x 2 to 23; rect2, used for the focus and
			// selection frames, spans x 1 to 23.
			Rectangle rect1 = new Rectangle(rect.Left + 2, rect.Top + 2, rect.Width - 3, rect.Height - 3);
			Rectangle rect2 = new Rectangle(rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2);
			using (SolidBrush colorBrush = new SolidBrush(_color))
			{
				graphics.FillRectangle(colorBrush, rect1);
			}
			ControlPaint.DrawBorder3D(graphics, rect1, Border3DStyle.Sunken);
			
			// focus rectangle if this color is selected
			if (_selected)
			{
				ControlPaint.DrawFocusRectangle(graphics, rect2);
			}
			
			// paint a frame around this color if it has focus
			if (_focused)
			{
				using (Pen pen = new Pen(Brushes.Black, 1f))
				{
					graphics.DrawRectangle(pen, rect2);
				}
			}
		}

		public Rectangle Rectangle
		{
			get
			{
				return _rectangle;
			}
		}

		public bool HitTest(Point p)
		{
			return _rectangle.Contains(p);
		}

		/// <summary>
		/// The cell width is the parent width divided by eight. A parent 200 pixels wide gives 25,
		/// so position (3, 2) becomes the rectangle (75, 50, 25, 25). Below 8 pixels the width
		/// becomes 0, so the rectangle is empty.
		/// </summary>
		public void SetPos()
		{
			_width = this._parent.Width / 8;
			_location = new Point(_width * _position.X, _width * _position.Y);
			_rectangle = new Rectangle(0, 0, _width, _width);
			_rectangle.Offset(_location);
		}
	}
}
