using System;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    /// <summary>
    /// Фабрика для описания горячей точки, в форме прямоугольника.
    /// </summary>
    public class RectangleHotSpotBuilder : HotSpotBuilderBase
    {
        /// <summary>
        /// Создать описание горячей точки в форме прямоугольника. 
        /// </summary>
        /// <param name="primitive">Динамический примитив из которого строится горячая точка.</param>
		public override HotSpotBase Create(DynamicPrimitive primitive)
		{
			// Convert.ToInt32 rounds half to even, so an edge at 2.5 becomes 2 while one at 3.5
			// becomes 4. This can differ by one pixel from the Math.Round used for polygons.
			System.Drawing.RectangleF bounds = primitive.GetBounds(false, true);
			int bottom = Convert.ToInt32(bounds.Y + bounds.Height);
			int top = Convert.ToInt32(bounds.Y);
			int left = Convert.ToInt32(bounds.X);
			int right = Convert.ToInt32(bounds.X + bounds.Width);
			return new RectangleHotSpot(bottom, top, left, right);
		}
    }
}
