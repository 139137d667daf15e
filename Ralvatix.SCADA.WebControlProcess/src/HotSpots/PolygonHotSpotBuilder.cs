/*
 * Builds a polygon hot spot for the web view from a Polygon primitive. Each vertex is shifted by
 * the origin of the primitive's bounds and rounded to whole pixels. The results are written as
 * invariant-culture x and y values, all joined into one string separated by a comma and a space.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;
using System;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    /// <summary>
    /// Фабрика по созданию описания горячей точки, в форме многоугольника.
    /// </summary>
    public class PolygonHotSpotBuilder : HotSpotBuilderBase
    {
        /// <summary>
        /// Формирует описание горячей точки, в форме многоугольника. 
        /// </summary>
        /// <param name="primitive">Динамический примитив.</param>
        public override HotSpotBase Create(DynamicPrimitive primitive)
        {
            // These casts throw if the primitive is not a Polygon or if a vertex is not a PointF.
            var primitivePointsF = ((Polygon) primitive).VertexList.Cast<System.Drawing.PointF>().ToList();
            var coordinate = new List<String>();

            var result = from point in primitivePointsF
                         select GetNormalizeCoordinates(point, primitive.GetBounds(false, true));

            foreach (var point in result)
            {
                coordinate.Add(point.X.ToString(CultureInfo.InvariantCulture));
                coordinate.Add(point.Y.ToString(CultureInfo.InvariantCulture));                
            }
            
            return new PolygonHotSpot(String.Join(", ", coordinate.ToArray()));
        }

        private static System.Drawing.Point GetNormalizeCoordinates(System.Drawing.PointF pointF, System.Drawing.RectangleF boundsF)
        {
            // Math.Round rounds halves to the even neighbour. Example: vertex (10.4, 5.5) with
            // bounds at (100, 20) gives (110.4, 25.5), which rounds to (110, 26).
            return new System.Drawing.Point
                       {
                           X = (int)Math.Round(pointF.X + boundsF.X),
                           Y = (int)Math.Round(pointF.Y + boundsF.Y)
                       };
        }
    }
}
