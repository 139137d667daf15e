/*
 * Converts colors between RGB, with channels 0…255, and HSB, with hue in whole degrees 0…360 and
 * saturation and brightness in whole percent 0…100, carrying alpha through unchanged. The struct
 * and three-channel overloads all forward to the alpha-taking versions, which do the arithmetic in
 * 0…1 floats and round only when building the result.
 */
using System;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Colors
{
    public class ColorConvert
    {
        public static HsbColor RGBtoHSB(RgbColor rgbColor)
        {
            return RGBtoHSB(rgbColor.Alpha, rgbColor.R, rgbColor.G, rgbColor.B);
        }

        /// <summary>
        /// Without an alpha argument the color is made fully opaque (0xFF).
        /// </summary>
        public static HsbColor RGBtoHSB(int red, int green, int blue)
        {
            return RGBtoHSB(0xFF, red, green, blue);
        }

        public static HsbColor RGBtoHSB(byte alpha, int red, int green, int blue)	//gives HSV in range {0...360; 0...100; 0...100}
        {
            float r = (float)red / 255, g = (float)green / 255, b = (float)blue / 255;
            float min = Math.Min(Math.Min(r, g), b);
            float max = Math.Max(Math.Max(r, g), b);
            float diff = max - min;

            float hue, sat, brg;

            // Brightness is the largest channel, and saturation is the spread relative to it;
            // black (max 0) takes saturation 0 rather than dividing by zero.
            brg = max;

            if (max != 0f)
            {
                sat = diff / max;
            }
            else
            {
                sat = 0f;
            }

            // Grays, where all channels are equal, have no defined hue and report 0.
            if (sat == 0f)
            {
                hue = 0f;
            }
            else
            {
                // The hue sector is picked by whichever channel is largest: pure red (255,0,0)
                // gives (0-0)/1 = 0, so 0°; pure blue (0,0,255) gives 4 + 0 = 4, so 240°.
                if (r == brg)
                {
                    hue = (g - b) / diff;		// between yellow & magenta
                }
                else if (g == brg)
                {
                    hue = 2f + (b - r) / diff;	// between cyan & yellow
                }
                else
                {
                    hue = 4f + (r - g) / diff;	// between magenta & cyan
                }
                hue *= 60f;							// degrees
                // With red largest and blue above green the offset is negative: (255,0,128) gives
                // -0.502 × 60 ≈ -30.1, so 329.9, which rounds to 330.
                if (hue < 0)
                {
                    hue += 360f;
                }
            }
            // Rounding can yield a hue of 360 (e.g. 359.6); HSBtoRGB treats 360 like 0.
            return new HsbColor(alpha, (int)Math.Round(hue), (int)Math.Round(sat * 100f), (int)Math.Round(brg * 100f));
        }

        public static RgbColor HSBtoRGB(HsbColor hsbColor)
        {
            return HSBtoRGB(hsbColor.Alpha, hsbColor.H, hsbColor.S, hsbColor.B);
        }

        public static RgbColor HSBtoRGB(int hue, int saturation, int brightness)
        {
            return HSBtoRGB(0xFF, hue, saturation, brightness);
        }

        public static RgbColor HSBtoRGB(byte alpha, int hue, int saturation, int brightness)	//hue: angle value 0...360; {sat, brg}: percentage values 0...100
        {																						//returns RGB values in range 0...255
            float h = hue;
            float s = (float)saturation / 100;
            float b = (float)brightness / 100;
            float r, g, bb;

            // With no saturation all three channels equal the brightness and the hue is ignored.
            if (s == 0f)
            {
                r = g = bb = b;
            }
            else
            {
                // Folding 360 to 0 keeps 360° in sector 0; left at 6 it would reach the default
                // case and come out with blue at full.
                if (h == 360)
                {
                    h = 0;
                }
                h = h / 60f;
                // i is the 60° sector and f the position within it; x is the lowest channel, y
                // falls and z rises across the sector.
                int i = (int)Math.Floor(h);
                float f = h - i;
                float x = b * (1f - s);
                float y = b * (1f - s * f);
                float z = b * (1 - s * (1f - f));
                // Hue 30, 100%, 100%: h = 0.5, i = 0, f = 0.5, x = 0, z = 0.5, so r = 1, g = 0.5,
                // b = 0, giving (255,128,0).
                switch (i)
                {
                    case 0:
                        r = b;
                        g = z;
                        bb = x;
                        break;
                    case 1:
                        r = y;
                        g = b;
                        bb = x;
                        break;
                    case 2:
                        r = x;
                        g = b;
                        bb = z;
                        break;
                    case 3:
                        r = x;
                        g = y;
                        bb = b;
                        break;
                    case 4:
                        r = z;
                        g = x;
                        bb = b;
                        break;
                    // Handles sector 5 (300°…359°), plus any hue outside 0…360.
                    default:
                        r = b;
                        g = x;
                        bb = y;
                        break;
                }
            }

            return new RgbColor(alpha, (byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(bb * 255));
        }
    }
}
