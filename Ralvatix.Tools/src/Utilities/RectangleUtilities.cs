using System;
using System.Drawing;

namespace Ralvatix.Tools.Utilities
{
    /// <summary>
    /// Rectangle geometry helpers.
    /// </summary>
    public static class RectangleUtilities
    {
        /// <summary>
        /// <paramref name="rectangle"/> moved and shrunk to lie within <paramref name="bounds"/>;
        /// with <paramref name="keepProportions"/> both sides shrink by the same factor.
        /// </summary>
        public static Rectangle Inscribe(Rectangle rectangle, Rectangle bounds, bool keepProportions)
        {
            double scaleX = rectangle.Width > bounds.Width && rectangle.Width > 0 ? (double)bounds.Width / rectangle.Width : 1.0;
            double scaleY = rectangle.Height > bounds.Height && rectangle.Height > 0 ? (double)bounds.Height / rectangle.Height : 1.0;
            if (keepProportions)
                scaleX = scaleY = Math.Min(scaleX, scaleY);
            int width = (int)(rectangle.Width * scaleX);
            int height = (int)(rectangle.Height * scaleY);
            int x = Math.Max(bounds.Left, Math.Min(rectangle.X, bounds.Right - width));
            int y = Math.Max(bounds.Top, Math.Min(rectangle.Y, bounds.Bottom - height));
            return new Rectangle(x, y, width, height);
        }
    }
}
