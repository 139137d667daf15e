/*
 * Previews a fill by painting a gray rectangle that covers the given percentages of the panel.
 * RefreshFill stores the settings, recomputes the rectangle and invalidates the panel, and then
 * OnPaint draws the rectangle double-buffered.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Ralvatix.GraphicEngine
{
	public class FillExamplePanel : Panel
	{
		private RectangleF	_rtClip;
		private FillDirectionInfo	_fillDirectionInfo;

		public FillExamplePanel()
		{
			this.SetStyle(ControlStyles.UserPaint | 
				ControlStyles.AllPaintingInWmPaint |  
				ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.Gray, Rectangle.Ceiling(_rtClip));
			base.OnPaint (e);
		}

		public void RefreshFill(FillDirectionInfo fillDirectionInfo)
		{
			_fillDirectionInfo = fillDirectionInfo;
			CalculateRtClip();
			this.Invalidate();
		}
		private void CalculateRtClip()
		{
			// The rectangle restarts from the full client size on each call, so percentages never
			// compound across refreshes.
			_rtClip = new Rectangle(new Point(0, 0), this.Size);
			if(_fillDirectionInfo.FillOrientationX == FillOrientationX.Direct) 
			{
				_rtClip.Width *= _fillDirectionInfo.FillPercentX /100f;
			}
			else
			{
				// A non-direct orientation keeps the right edge. For a width of 200 at 25%, the
				// width becomes 50 and the rectangle shifts right by 150.
				float width = _rtClip.Width;
				_rtClip.Width *= _fillDirectionInfo.FillPercentX /100f;
				_rtClip.Offset(width - _rtClip.Width,0);
			}
			if(_fillDirectionInfo.FillOrientationY == FillOrientationY.Direct) 
			{
				_rtClip.Height *= _fillDirectionInfo.FillPercentY /100f;
			}
			else
			{
				// This does the same vertically and anchors the fill to the bottom edge.
				float height = _rtClip.Height;
				_rtClip.Height *= _fillDirectionInfo.FillPercentY /100f;
				_rtClip.Offset(0,height - _rtClip.Height);
			}
		}
	}
}
