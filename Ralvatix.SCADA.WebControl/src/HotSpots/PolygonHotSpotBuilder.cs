/*
 * Makes a polygon hotspot from a Polygon primitive. Each vertex is shifted by the origin of the
 * primitive's bounds and rounded to whole pixels. The pairs go into a flat "x, y, x, y" string.
 * Example: vertex (1.4, 2.6) with bounds at (10, 20) gives "11, 23".
 */
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
	public class PolygonHotSpotBuilder : HotSpotBuilderBase
	{
		public override HotSpotBase Create(DynamicPrimitive primitive)
		{
			// Any primitive that is not a Polygon throws InvalidCastException here.
			var poly = (Polygon)primitive;
			var pointsF = new List<PointF>();
			foreach (PointF pointF in poly.VertexList)
			{
				pointsF.Add(pointF);
			}

			var points = new List<string>();
			foreach (PointF pointF in pointsF)
			{
				Point normalizedPoint = GetNormalizeCoordinates(pointF, primitive.GetBounds(false, true));
				points.Add(normalizedPoint.X.ToString());
				points.Add(normalizedPoint.Y.ToString());
			}
			return new PolygonHotSpot(string.Join(", ", points.ToArray()));
		}

		private static Point GetNormalizeCoordinates(PointF pointF, RectangleF boundsF)
		{
			// Math.Round rounds halves to even, so 12.5 becomes 12 and 13.5 becomes 14.
			return new Point
			       	{
			       		X = (int) System.Math.Round(pointF.X + boundsF.X),
			       		Y = (int) System.Math.Round(pointF.Y + boundsF.Y)
			       	};
		}
	}
}
