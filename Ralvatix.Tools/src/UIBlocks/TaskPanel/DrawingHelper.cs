using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ralvatix.Tools.UIBlocks.TaskPanel
{
    /// <summary>
    /// Rectangles that never get a negative size, as a control being resized may ask for.
    /// </summary>
    internal static class DrawingHelper
    {
        public static Rectangle CheckedRectangle(int x, int y, int width, int height)
        {
            return new Rectangle(x, y, Math.Max(width, 1), Math.Max(height, 1));
        }

        public static RectangleF CheckedRectangleF(float x, float y, float width, float height)
        {
            return new RectangleF(x, y, Math.Max(width, 1f), Math.Max(height, 1f));
        }
    }

    /// <summary>
    /// Outlines of the task panel's shapes.
    /// </summary>
    internal static class Paths
    {
        /// <summary>
        /// Rectangle, shrunk by <paramref name="inset"/> on each side, with the given corners
        /// rounded to <paramref name="radius"/>.
        /// </summary>
        public static GraphicsPath RoundedRect(RectangleF bounds, float radius, float inset, Corners corners)
        {
            RectangleF r = RectangleF.Inflate(bounds, -inset, -inset);
            float d = Math.Min(radius * 2, Math.Min(r.Width, r.Height));
            var path = new GraphicsPath();
            if ((corners & Corners.TopLeft) != 0 && d > 0)
                path.AddArc(r.Left, r.Top, d, d, 180, 90);
            else
                path.AddLine(r.Left, r.Top, r.Left, r.Top);
            if ((corners & Corners.TopRight) != 0 && d > 0)
                path.AddArc(r.Right - d, r.Top, d, d, 270, 90);
            else
                path.AddLine(r.Right, r.Top, r.Right, r.Top);
            if ((corners & Corners.BottomRight) != 0 && d > 0)
                path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            else
                path.AddLine(r.Right, r.Bottom, r.Right, r.Bottom);
            if ((corners & Corners.BottomLeft) != 0 && d > 0)
                path.AddArc(r.Left, r.Bottom - d, d, d, 90, 90);
            else
                path.AddLine(r.Left, r.Bottom, r.Left, r.Bottom);
            path.CloseFigure();
            return path;
        }
    }
}
