using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
	#region TableResizeGlyph

	/// <summary>
	///     Glyph of resizing for controls like TableLayoutPanel.
	/// </summary>
	internal class TableResizeGlyph : Glyph
	{
		#region Fields

		private Rectangle m_bounds;
		private readonly Cursor m_hitTestCursor;
		private readonly TableLayoutStyle m_style;
		private readonly TableResizeType m_resizeType;

		#endregion

		/// <summary>
		///     Creates a new grip at a fixed location
		/// </summary>
		public TableResizeGlyph(Rectangle controlBounds, TableLayoutStyle style, Cursor hitTestCursor,
			Behavior behavior)
			: base(behavior)
		{
			m_bounds = controlBounds;
			m_hitTestCursor = hitTestCursor;
			m_style = style;
			// Any style that is not a ColumnStyle, including a plain RowStyle, is treated as a row
			// resize.
			if (style is ColumnStyle)
			{
				m_resizeType = TableResizeType.Column;
			}
			else
			{
				m_resizeType = TableResizeType.Row;
			}
		}

		/// <summary>
		///     Gets a cursor based on hit testing the given point.
		/// </summary>
		public override Cursor GetHitTest(Point p)
		{
			// Returning null outside the bounds lets the adorner layer offer the point to other
			// glyphs.
			return m_bounds.Contains(p) ? m_hitTestCursor : null;
		}

		/// <summary>
		///     Implements painting. Nothing is drawn.
		/// </summary>
		public override void Paint(PaintEventArgs pe)
		{
		}

		/// <summary>
		///     The bounds of the adorner.
		/// </summary>
		public override Rectangle Bounds
		{
			get { return m_bounds; }
		}

		/// <summary>
		///     Column or row style.
		/// </summary>
		public TableLayoutStyle Style
		{
			get { return m_style; }
		}

		/// <summary>
		///     Glyph type (row or column).
		/// </summary>
		public TableResizeType Type
		{
			get { return m_resizeType; }
		}
	}

	#endregion
}
