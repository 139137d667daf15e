/*
 * Draws the event viewer's edit frame as a black rectangle the size of the manipulator. The
 * constructor only passes the primitive on to the rotatable base.
 */
using Ralvatix.GraphicEngine;
using System.Drawing;
using Ralvatix.GraphicEngine.Resources;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive
{
    /// <summary>
    /// Манипулятор примитива Протокол.
    /// </summary>
    public class EventViewerManipulator : RotableManipulator
    {

        public EventViewerManipulator(RotablePrimitive primitive)
            : base(primitive)
        {
        }

        protected override void OnDraw(System.Drawing.Graphics g, Ralvatix.GraphicEngine.Primitive editLevel)
        {
            RectangleF rect = new RectangleF(0, 0, Width, Height);
            rect = Ralvatix.GraphicEngine.Helpers.NormalizeRect(rect);
            using (Pen p = Ralvatix.GraphicEngine.Helpers.PenBlack)
            {
                // Rectangle.Ceiling rounds each of the position and size values up to a whole
                // number before drawing.
                g.DrawRectangle(p, Rectangle.Ceiling(rect));
            }
        }
    }
}
