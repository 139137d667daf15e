/*
 * Chooses a clickable area for a primitive from its bounding box, with each edge rounded by
 * Convert to the nearest whole pixel.
 */
namespace Ralvatix.SCADA.WebControl.HotSpots
{
    using Ralvatix.GraphicEngine;
    using Ralvatix.SCADA.WebControl.Lib.HotSpots;
    using System;
    using System.Drawing;

    public class CircleHotSpotBuilder : HotSpotBuilderBase
    {
        public override HotSpotBase Create(DynamicPrimitive primitive)
        {
            RectangleF bounds = primitive.GetBounds(false, true);
            int bottom = Convert.ToInt32(bounds.Y + bounds.Height);
            int top = Convert.ToInt32(bounds.Y);
            int left = Convert.ToInt32(bounds.X);
            int right = Convert.ToInt32(bounds.X + bounds.Width);
            // The comparison is exact, so only a perfectly square box becomes a circle: a 40 by 40
            // box at X 10, Y 20 gives radius 20, top 20, left 10.
            if (bounds.Width != bounds.Height)
            {
                return new RectangleHotSpot(bottom, top, left, right);
            }
            return new CircleHotSpot(Convert.ToInt16(bounds.Height / 2f), top, left);
        }
    }
}
