/*
 * Holds one ARGB colour as four bytes and converts to and from System.Drawing.Color.
 */
using System.Drawing;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Colors
{
    /// <summary>
    /// Colour as alpha, red, green and blue, each 0...255.
    /// </summary>
    public struct RgbColor
    {
        public byte Alpha;
        public byte R;
        public byte G;
        public byte B;

        public RgbColor(byte alpha, byte red, byte green, byte blue)
        {
            Alpha = alpha;
            R = red;
            G = green;
            B = blue;
        }

        /// <summary>
        /// An alpha of 0xFF makes the colour fully opaque.
        /// </summary>
        public RgbColor(byte red, byte green, byte blue)
            : this(0xFF, red, green, blue)
        {
        }

        public static explicit operator RgbColor(Color color)
        {
            return new RgbColor(color.A, color.R, color.G, color.B);
        }

        public static implicit operator Color(RgbColor rgbColor)
        {
            // FromArgb gives an unnamed Color, so a round trip of Color.Red yields a colour with
            // the same ARGB that still compares unequal to Color.Red, whose IsNamedColor is true.
            return Color.FromArgb(rgbColor.Alpha, rgbColor.R, rgbColor.G, rgbColor.B);
        }
    }
}
