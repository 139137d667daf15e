using Ralvatix.GraphicEngine;
using System.Drawing;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
    public class TrendManipulator : RotableManipulator
    {
        public TrendManipulator(RotablePrimitive primitive)
            : base(primitive)
        {
            // Reflection is turned off for trend primitives.
            m_bReflectable = false;
        }

        /// <summary>
        /// Рисование элементов примитива в процессе его редактирования в формате
        /// примитива
        /// </summary>
        /// <param name="g">Graphics - объект</param>
        /// <param name="editLevel">Примитив, вложенность которого определяется
        /// его положением в пути редактирования</param>
        protected override void OnDraw(Graphics g, Primitive editLevel)
        {
            RectangleF plotArea = new RectangleF(
                    0,
                    0,
                    ((Manipulator)this).Width,
                    ((Manipulator)this).Height);

            // Normalizing keeps the rectangle valid when Width or Height is negative.
            plotArea = Helpers.NormalizeRect(plotArea);

            using (Pen pen = Helpers.PenBlack)
            {
                // Rectangle.Ceiling rounds the frame outward to whole pixels.
                g.DrawRectangle(pen, Rectangle.Ceiling(plotArea));
            }
        }
    }
}
