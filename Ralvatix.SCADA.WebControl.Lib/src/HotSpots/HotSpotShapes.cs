/*
 * Hot-spot shape types; each holds only the geometry given to its constructor, and those
 * properties stay settable afterwards.
 */
using System;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Круглая горячая точка.
    /// </summary>
    [Serializable]
    public class CircleHotSpot : HotSpotBase
    {
        /// <summary>
        /// Center at (X, Y) with the given radius.
        /// </summary>
        public CircleHotSpot(int radius, int x, int y)
        {
            Radius = radius;
            X = x;
            Y = y;
        }

        public int Radius { get; set; }

        public int X { get; set; }

        public int Y { get; set; }
    }

    /// <summary>
    /// Прямоугольная горячая точка.
    /// </summary>
    [Serializable]
    public class RectangleHotSpot : HotSpotBase
    {
        /// <summary>
        /// Arguments come in the order bottom, top, left, right, so passing them in another order
        /// silently moves the rectangle's edges.
        /// </summary>
        public RectangleHotSpot(int bottom, int top, int left, int right)
        {
            Bottom = bottom;
            Top = top;
            Left = left;
            Right = right;
        }

        public int Bottom { get; set; }

        public int Top { get; set; }

        public int Left { get; set; }

        public int Right { get; set; }
    }

    /// <summary>
    /// Многоугольная горячая точка; координаты - "x1, y1, x2, y2, ...".
    /// </summary>
    [Serializable]
    public class PolygonHotSpot : HotSpotBase
    {
        public PolygonHotSpot(string coordinates)
        {
            // Stored as given; nothing here parses or checks the coordinate list.
            Coordinates = coordinates;
        }

        public string Coordinates { get; set; }
    }
}
