/*
 * Keeps an RgbColor and an HsbColor side by side for one colour, so editors can change either
 * model and read the other. It converts explicitly to and from Color and both structs.
 */
using System.Drawing;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Colors
{
    /// <summary>
    /// One colour seen both as RGB and as HSB. Setting an RGB part recomputes the HSB parts and
    /// the other way round; the parts set are kept as given, so rounding does not drift.
    /// </summary>
    public class MultiColor
    {
        /// <summary>
        /// Both structs describe the same colour; each setter rebuilds the other struct from the
        /// one it changed.
        /// </summary>
        private RgbColor _rgb;
        private HsbColor _hsb;

        public MultiColor(RgbColor rgbColor)
        {
            _rgb = rgbColor;
            _hsb = ColorConvert.RGBtoHSB(rgbColor);
        }

        public MultiColor(HsbColor hsbColor)
        {
            _hsb = hsbColor;
            _rgb = ColorConvert.HSBtoRGB(hsbColor);
        }

        public byte Alpha
        {
            get { return _rgb.Alpha; }
            // Alpha is the same in both models, so it is written to both without a conversion.
            set { _rgb.Alpha = value; _hsb.Alpha = value; }
        }

        public byte Red
        {
            get { return _rgb.R; }
            // For example, setting Red rebuilds all of _hsb, so Hue, Saturation and Brigtness may
            // all change at once.
            set { _rgb.R = value; _hsb = ColorConvert.RGBtoHSB(_rgb); }
        }

        public byte Green
        {
            get { return _rgb.G; }
            set { _rgb.G = value; _hsb = ColorConvert.RGBtoHSB(_rgb); }
        }

        public byte Blue
        {
            get { return _rgb.B; }
            set { _rgb.B = value; _hsb = ColorConvert.RGBtoHSB(_rgb); }
        }

        public int Hue
        {
            get { return _hsb.H; }
            set { _hsb.H = value; _rgb = ColorConvert.HSBtoRGB(_hsb); }
        }

        public int Saturation
        {
            get { return _hsb.S; }
            set { _hsb.S = value; _rgb = ColorConvert.HSBtoRGB(_hsb); }
        }

        public int Brigtness
        {
            get { return _hsb.B; }
            set { _hsb.B = value; _rgb = ColorConvert.HSBtoRGB(_hsb); }
        }

        public static explicit operator MultiColor(Color color)
        {
            return new MultiColor((RgbColor)color);
        }

        public static explicit operator Color(MultiColor multiColor)
        {
            // The conversion goes through RgbColor's implicit conversion, so the result is never a
            // named Color.
            return (Color)multiColor._rgb;
        }

        public static explicit operator MultiColor(RgbColor rgbColor)
        {
            return new MultiColor(rgbColor);
        }

        public static explicit operator RgbColor(MultiColor multiColor)
        {
            // RgbColor and HsbColor are structs, so the caller receives a copy; changing it leaves
            // this MultiColor untouched.
            return multiColor._rgb;
        }

        public static explicit operator MultiColor(HsbColor hsbColor)
        {
            return new MultiColor(hsbColor);
        }

        public static explicit operator HsbColor(MultiColor multiColor)
        {
            return multiColor._hsb;
        }
    }
}
