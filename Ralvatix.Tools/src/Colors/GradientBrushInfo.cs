using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.Colors
{
    /// <summary>
    /// Settings of a gradient fill: two colours (or one colour and the brightness its second
    /// colour takes), the direction of the gradient and whether it runs from the centre.
    /// </summary>
    [Serializable]
    public class GradientBrushInfo
    {
        private Color _color1;
        private Color _color2;
        private LinearGradientMode _mode;
        private GradientDir _direction;
        private bool _fromCenter;
        private bool _isOneColorGradient;
        private int _brightness;

        /// <summary>
        /// Two-colour gradient.
        /// </summary>
        public GradientBrushInfo(Color color1, Color color2, LinearGradientMode mode, GradientDir direction, bool fromCenter)
        {
            _color1 = color1;
            _color2 = color2;
            _mode = mode;
            _direction = direction;
            _fromCenter = fromCenter;
        }

        /// <summary>
        /// One-colour gradient: the second colour is the first one at the given brightness
        /// (0...255).
        /// </summary>
        public GradientBrushInfo(Color color1, int brightness, LinearGradientMode mode, GradientDir direction, bool fromCenter)
            : this(color1, GetColorWithBrightness(color1, brightness), mode, direction, fromCenter)
        {
            _isOneColorGradient = true;
            _brightness = brightness;
        }

        public Color Color1
        {
            get { return _color1; }
        }

        public Color Color2
        {
            get { return _color2; }
        }

        public LinearGradientMode Mode
        {
            get { return _mode; }
        }

        public GradientDir Direction
        {
            get { return _direction; }
        }

        public bool FromCenter
        {
            get { return _fromCenter; }
        }

        public bool IsOneColorGradient
        {
            get { return _isOneColorGradient; }
        }

        public int Brightness
        {
            get { return _brightness; }
        }

        private static Color GetColorWithBrightness(Color color, int brightness)
        {
            HsbColor hsbColor = ColorConvert.RGBtoHSB(color.R, color.G, color.B);
            hsbColor.B = brightness * 100 / 255;
            RgbColor rgbColor = ColorConvert.HSBtoRGB(hsbColor);
            return Color.FromArgb(rgbColor.R, rgbColor.G, rgbColor.B);
        }
    }
}
