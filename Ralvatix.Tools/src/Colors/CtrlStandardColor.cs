/*
 * Draws a fixed table of 48 colours, eight to a row in six rows, and lets a mouse click pick one.
 * Each cell is a ColorRectangle given its column and row. Cells are repositioned on resize and
 * draw themselves on paint. The selected colour sits in one field and is mirrored into every
 * cell's Selected flag. SelectedChanged is raised by the setter only when the value differs, but
 * by every click.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.Colors
{
	/// <summary>
	/// Grid of standard colors, eight to a row; a click picks one.
	/// </summary>
	public class CtrlStandardColor : UserControl
	{
		private static readonly Color[] StandardColors = new Color[]
			{
				Color.Black, Color.DimGray, Color.Gray, Color.DarkGray, Color.Silver, Color.LightGray, Color.Gainsboro, Color.White,
				Color.DarkRed, Color.Red, Color.OrangeRed, Color.DarkOrange, Color.Orange, Color.Gold, Color.Yellow, Color.LightYellow,
				Color.DarkGreen, Color.Green, Color.ForestGreen, Color.LimeGreen, Color.Lime, Color.LawnGreen, Color.YellowGreen, Color.PaleGreen,
				Color.Teal, Color.DarkCyan, Color.LightSeaGreen, Color.Turquoise, Color.Cyan, Color.Aquamarine, Color.PaleTurquoise, Color.LightCyan,
				Color.Navy, Color.DarkBlue, Color.MediumBlue, Color.Blue, Color.RoyalBlue, Color.DodgerBlue, Color.DeepSkyBlue, Color.LightSkyBlue,
				Color.Indigo, Color.Purple, Color.DarkViolet, Color.DarkMagenta, Color.Magenta, Color.Orchid, Color.HotPink, Color.Pink,
			};

		private ColorRectangle[] _rectangles;
		private Color _selectedColor = Color.Empty;

		///<summary>
		/// Raised when the selected color changes, by a click or through SelectedColor.
		///</summary>
		public event EventHandler SelectedChanged;

		public CtrlStandardColor()
		{
			// ResizeRedraw repaints the whole control after a resize, so cells show at their new
			// positions; double buffering keeps the repaint from flickering.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw, true);
			_rectangles = new ColorRectangle[StandardColors.Length];
			for (int i = 0; i < StandardColors.Length; i++)
			{
				// Index i maps to column i % 8 and row i / 8, so index 19 (LimeGreen) lands at
				// column 3, row 2.
				_rectangles[i] = new ColorRectangle(StandardColors[i], this, new Point(i % 8, i / 8));
			}
			SetPositions();
		}

		///<summary>
		/// Gets or sets the selected color; a color outside the grid selects no cell.
		///</summary>
		public Color SelectedColor
		{
			get
			{
				return _selectedColor;
			}
			set
			{
				// The change is measured before SelectColor overwrites the field. Setting an equal
				// colour still refreshes the cells and repaints, but raises no event.
				bool changed = _selectedColor != value;
				SelectColor(value);
				if (changed)
				{
					OnSelectedChanged();
				}
			}
		}

		private void SelectColor(Color color)
		{
			_selectedColor = color;
			foreach (ColorRectangle rectangle in _rectangles)
			{
				// Cells are matched by ARGB value, so Color.FromArgb(0, 0, 0) selects the Black
				// cell. Color.Empty selects no cell at all.
				rectangle.Selected = !color.IsEmpty && rectangle.Color.ToArgb() == color.ToArgb();
			}
			Invalidate();
		}

		private void OnSelectedChanged()
		{
			if (SelectedChanged != null)
			{
				SelectedChanged(this, EventArgs.Empty);
			}
		}

		private void SetPositions()
		{
			foreach (ColorRectangle rectangle in _rectangles)
			{
				rectangle.SetPos();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Cell bounds are recomputed before the base class raises Resize.
			SetPositions();
			base.OnResize(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			foreach (ColorRectangle rectangle in _rectangles)
			{
				rectangle.Draw(e.Graphics);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			foreach (ColorRectangle rectangle in _rectangles)
			{
				if (rectangle.HitTest(e.Location))
				{
					// A click picks even the color already selected, so a drop-down closes.
					SelectColor(rectangle.Color);
					OnSelectedChanged();
					return;
				}
			}
		}
	}
}
