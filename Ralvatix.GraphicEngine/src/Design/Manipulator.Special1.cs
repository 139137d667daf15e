/*
 * Draws the selection frame for a ControlHost primitive: a thin black outline in its own
 * coordinates, and a thick hatched border scaled by zoom, over which the base class then draws its
 * scale handles.
 */
using System.Drawing;
using Ralvatix.GraphicEngine.BasePrimitives;

namespace Ralvatix.GraphicEngine.Design
{
    public class ControlHostManipulator : Manipulator
    {
        public ControlHostManipulator(ControlHost primitive)
            : base(primitive)
        {

        }

        protected override void OnDraw(Graphics g, Primitive oEditLevel)
        {
            RectangleF rect = new RectangleF(0, 0,Width, Height);
            rect = Helpers.NormalizeRect(rect);
            g.DrawRectangle(Pens.Black, Rectangle.Ceiling(rect));
        }


        protected override void DrawScaleHandles(Graphics g, float zoom)
        {
            RectangleF rect = new RectangleF(this.X, this.Y, this.Width, this.Height);
            // Position and size are multiplied by zoom, so the border matches the zoomed drawing.
            rect.X *= zoom;
            rect.Y *= zoom;
            rect.Width *= zoom;
            rect.Height *= zoom;

            // The border width also scales with zoom; for example, zoom 0.5 gives a width of 10.
            float penWidth = 20.0f * zoom;
            using (Pen _selectPen = new Pen(Color.Black, penWidth))
            using (System.Drawing.Drawing2D.HatchBrush hatchBrush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.SmallConfetti, Color.Gray, Color.Transparent))
            {
                // Outset alignment asks for the border to be drawn outside the rectangle instead
                // of centred on its edge.
                _selectPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
                // The hatch brush replaces the pen's solid black, so the border shows gray
                // confetti on a transparent background.
                _selectPen.Brush = hatchBrush;

                RectangleF normalizedRect = new RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
                normalizedRect = Helpers.NormalizeRect(normalizedRect);
                g.DrawRectangle(_selectPen, Rectangle.Ceiling(normalizedRect));
            }
            // The base handles are drawn last, so they sit on top of the hatched border.
            base.DrawScaleHandles(g, zoom);
        }
    }
}
