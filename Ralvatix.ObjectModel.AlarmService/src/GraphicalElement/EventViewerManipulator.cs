/*
 * Draws the editing outline of an event viewer element as a single black rectangle sized to the
 * manipulator, leaving rotation and other behaviour to the rotable base class.
 */
using System.Drawing;

using Ralvatix.GraphicEngine;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
    public class EventViewerManipulator : RotableManipulator
    {
        public EventViewerManipulator(RotablePrimitive primitive)
            : base(primitive)
        { }

        protected override void OnDraw(Graphics g, Ralvatix.GraphicEngine.Primitive editLevel)
        {
            RectangleF r = new RectangleF(0, 0, base.Width, base.Height);
            r = Ralvatix.GraphicEngine.Helpers.NormalizeRect(r);

            using (Pen pen = Ralvatix.GraphicEngine.Helpers.PenBlack)
            {
                // Ceiling rounds each coordinate up to whole pixels, so a width of 10.2 becomes
                // 11.
                g.DrawRectangle(pen, Rectangle.Ceiling(r));
            }
        }

    } //eof class
} //eof namespace
