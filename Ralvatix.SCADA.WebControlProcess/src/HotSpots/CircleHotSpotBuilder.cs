using System;
using System.Drawing;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    using LibHS = Ralvatix.SCADA.WebControl.Lib.HotSpots;
    using GraphEngine = Ralvatix.GraphicEngine;
    using Ralvatix.SCADA.WebControl.Lib;

    /// <summary>
    /// Строитель области активации на основании круга
    /// </summary>
    public class CircleHotSpotBuilder : HotSpotBuilderBase
    {
        /// <summary>
        /// Построение котроллера зоны активации на основании круга
        /// </summary>
        /// <param name="primitive">Примитив для которого построить зону активации</param>
        /// <returns>Созданный котроллер зоны активации</returns>
        public override LibHS.HotSpotBase Create(GraphicEngine.DynamicPrimitive primitive)
        {
            RectangleF bounds = primitive.GetBounds(false, true);
            // Для круга индикатора
            // Нужно определить квадрат или прямоугольник нарисовать
            Int32 bottom = Convert.ToInt32(bounds.Y + bounds.Height);
            Int32 top = Convert.ToInt32(bounds.Y);
            Int32 left = Convert.ToInt32(bounds.X);
            Int32 right = Convert.ToInt32(bounds.X + bounds.Width);

            // The radius is half the height, rounded to even: bounds X=10, Y=20, W=H=31 give
            // radius 16 and centre (26, 36). Half-heights past 32767 throw OverflowException.
            Int16 radius = Convert.ToInt16(bounds.Height/2.0F);
            Int32 circleX = Convert.ToInt32(bounds.X+radius);
            Int32 circleY = Convert.ToInt32(bounds.Y+radius);
            // Если это квадрат
            if (!(Math.Abs(bounds.Width - bounds.Height) > float.Epsilon))
            {
                // Only bounds whose width and height differ by no more than float.Epsilon become a
                // circle; all others get the bounding rectangle.
                return new LibHS.CircleHotSpot(radius, circleX, circleY);
            }
            // Прямоугольник
            return new LibHS.RectangleHotSpot(bottom, top, left, right);
        }
    }
}
