// Missing from the first commit: the scrollable surface a mimic (the graphic engine's manager) or a chart (time series analysis) is
// drawn on, written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// A double-buffered scrollable control. With <see cref="UseScrollOffset"/> false the owner
	/// scrolls its drawing itself: the scroll bars' moves are reported by <see cref="ManualHScroll"/>
	/// and <see cref="ManualVScroll"/>. <see cref="Closed"/> is raised once when the control is disposed.
	/// </summary>
	public class ScrollingControl : UserControl
	{
		private bool m_closed;

		public ScrollingControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
				ControlStyles.Selectable, true);
			UseScrollOffset = true;
		}

		public ScrollingControl(Size size)
			: this()
		{
			Size = size;
		}

		/// <summary>True when the scroll bars scroll the control's content; false when the owner scrolls its drawing.</summary>
		public bool UseScrollOffset { get; set; }

		public event ScrollEventHandler ManualHScroll;

		public event ScrollEventHandler ManualVScroll;

		public event EventHandler Closed;

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			if (UseScrollOffset)
			{
				return;
			}
			ScrollEventHandler handler = se.ScrollOrientation == ScrollOrientation.HorizontalScroll ? ManualHScroll : ManualVScroll;
			if (handler != null)
			{
				handler(this, se);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The keys (arrows, Delete) of the editor go to the surface that was clicked.
			Focus();
			base.OnMouseDown(e);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && !m_closed)
			{
				m_closed = true;
				if (Closed != null)
				{
					Closed(this, EventArgs.Empty);
				}
			}
			base.Dispose(disposing);
		}
	}
}
