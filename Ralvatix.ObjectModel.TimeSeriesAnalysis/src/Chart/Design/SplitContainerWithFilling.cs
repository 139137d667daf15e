/*
 * SplitContainer that paints a 2-pixel stripe with FillBrush inside the splitter bar, after the
 * normal painting, as a visual grip.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{

	class SplitContainerWithFilling : SplitContainer
	{
		public SplitContainerWithFilling()
		{
			// Dark gray is the default; FillBrush is Browsable, so it can be changed in the
			// designer.
			FillBrush = Brushes.DarkGray;
			BackColor = SystemColors.Control;
		}

		#region Поля&Свойства

		[Browsable(true)]
		public Brush FillBrush { get; set; }

		#endregion


		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
            Rectangle splitrect;
            if (Orientation == Orientation.Vertical)
            {
                // A vertical splitter gets a full-height stripe one pixel in from its left edge; a
                // splitter at X=100 is painted at X=101 and X=102.
                splitrect = new Rectangle(SplitterRectangle.X + 1, SplitterRectangle.Y, 2, SplitterRectangle.Height);
            }
            else
            {
                // A horizontal splitter gets a full-width stripe one pixel below its top edge.
                splitrect = new Rectangle(SplitterRectangle.X, SplitterRectangle.Y + 1, SplitterRectangle.Width, 2);
            }
            e.Graphics.FillRectangle(FillBrush, splitrect);
        }
	}

}
