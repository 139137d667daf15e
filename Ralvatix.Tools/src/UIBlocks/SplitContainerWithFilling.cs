/*
 * A split container whose 2 pixel splitter bar is filled with FillColor, dark grey by default, on
 * top of the base painting.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System.Drawing;
    using System.Windows.Forms;

    public class SplitContainerWithFilling : SplitContainer
    {
        public SplitContainerWithFilling()
        {
            this.SplitterWidth = 2;
            FillColor = Color.DarkGray;
            this.BackColor = SystemColors.Control;
        }

        public Color FillColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var sb = new SolidBrush(FillColor))
            {
                e.Graphics.FillRectangle(sb, SplitterRectangle);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Invalidating after each layout repaints the bar when the splitter moves or the
            // container resizes.
            Invalidate();
        }
    }
}
