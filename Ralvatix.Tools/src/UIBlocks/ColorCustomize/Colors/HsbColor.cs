using System;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Colors
{
    /// <summary>
    /// Colour as alpha (0...255), hue (0...360 degrees), saturation and brightness (0...100 percent).
    /// </summary>
    public struct HsbColor
    {
        public byte Alpha;
        public int H;
        public int S;
        public int B;

        public HsbColor(byte alpha, int hue, int saturation, int brightness)
        {
            Alpha = alpha;
            H = hue;
            S = saturation;
            B = brightness;
        }

        public HsbColor(int hue, int saturation, int brightness)
            : this(0xFF, hue, saturation, brightness)
        {
        }

        /// <summary>
        /// Distance between two colours in the HSB cone: hue is taken round the circle, so 5 and
        /// 355 are 10 degrees apart, and counts less as the colours get greyer or darker.
        /// </summary>
        public static double CalcColorDifference(HsbColor first, HsbColor second)
        {
            double h1 = first.H * Math.PI / 180, h2 = second.H * Math.PI / 180;
            double r1 = first.S * first.B / 100.0, r2 = second.S * second.B / 100.0;
            double dx = r1 * Math.Cos(h1) - r2 * Math.Cos(h2);
            double dy = r1 * Math.Sin(h1) - r2 * Math.Sin(h2);
            double dz = first.B - second.B;
            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }
    }
}
