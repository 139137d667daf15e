using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;

namespace Ralvatix.Reporting.Designer.ControlDesigners
{
	#region ColumnHeaderGlyph

	/// <summary>
	///     Class designer for headers of columns in table control.
	/// </summary>
	internal class ColumnHeaderGlyph : Glyph
	{
		#region Fields

		protected readonly Rectangle m_bounds;
		protected readonly int m_index;

		#endregion

		/// <summary>
		///     Creates a new grip at a fixed location
		/// </summary>
		public ColumnHeaderGlyph(Rectangle controlBounds, int index, Behavior behavior)
			: base(behavior)
		{
			m_bounds = controlBounds;
			m_index = index;
		}

		/// <summary>
		///     Gets a cursor based on hit testing the given point.
		/// </summary>
		public override Cursor GetHitTest(Point p)
		{
			// The default cursor over the header shows it as a selection target, not a resize
			// grip.
			return m_bounds.Contains(p) ? Cursors.Default : null;
		}

		/// <summary>
		///     Implements painting.  We paint all of our grips.
		/// </summary>
		public override void Paint(PaintEventArgs pe)
		{
			// The fill comes before the border so the outline stays visible; RowHeaderGlyph draws
			// its icon on top of both.
			pe.Graphics.FillRectangle(SystemBrushes.Control, m_bounds);
			pe.Graphics.DrawRectangle(SystemPens.ControlDarkDark, m_bounds);
		}

		/// <summary>
		///     The bounds of the adorner.
		/// </summary>
		public override Rectangle Bounds
		{
			get { return m_bounds; }
		}

		/// <summary>
		///     Gets column index.
		/// </summary>
		public int Index
		{
			get { return m_index; }
		}
	}

	#endregion
}
