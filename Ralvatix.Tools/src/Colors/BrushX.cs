using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UITypeEditors.BrushXDialog;

namespace Ralvatix.Tools.Colors
{
    /// <summary>
    /// Fill of a shape: none, a solid colour, a hatch or a gradient. It is kept as settings and
    /// turned into a GDI+ brush for the rectangle to fill by <see cref="GetBrush"/>.
    /// </summary>
    [Serializable]
    [Editor(typeof(BrushXUITypeEditor), typeof(UITypeEditor))]
    public class BrushX : ICloneable, ICustomSerializable
    {
        private const int SerializationVersion = 1;

        private BrushXTypes _brushXType;
        private Color _foregroundColor;
        private Color _backgroundColor;
        private HatchStyle _hatchStyle;
        private GradientBrushInfo _gradientBrushInfo;

        /// <summary>
        /// A brush of type None.
        /// </summary>
        public BrushX()
        {
        }

        public static BrushX Empty
        {
            get { return new BrushX(); }
        }

        public static BrushX CreateSolid(Color color)
        {
            BrushX brushX = new BrushX();
            brushX._brushXType = BrushXTypes.Solid;
            brushX._foregroundColor = color;
            return brushX;
        }

        public static BrushX CreateHatch(HatchStyle hatchStyle, Color foregroundColor, Color backgroundColor)
        {
            BrushX brushX = new BrushX();
            brushX._brushXType = BrushXTypes.Hatch;
            brushX._hatchStyle = hatchStyle;
            brushX._foregroundColor = foregroundColor;
            brushX._backgroundColor = backgroundColor;
            return brushX;
        }

        public static BrushX CreateGradient(GradientBrushInfo info)
        {
            BrushX brushX = new BrushX();
            brushX._brushXType = BrushXTypes.Gradient;
            brushX._gradientBrushInfo = info;
            brushX._foregroundColor = info.Color1;
            brushX._backgroundColor = info.Color2;
            return brushX;
        }

        public BrushXTypes BrushXType
        {
            get { return _brushXType; }
        }

        /// <summary>
        /// The solid colour, the hatch lines, or the first colour of a gradient.
        /// </summary>
        public Color ForegroundColor
        {
            get { return _foregroundColor; }
            set { _foregroundColor = value; }
        }

        /// <summary>
        /// The hatch background, or the second colour of a gradient.
        /// </summary>
        public Color BackgroundColor
        {
            get { return _backgroundColor; }
        }

        public HatchStyle HatchStyle
        {
            get { return _hatchStyle; }
        }

        /// <summary>
        /// The gradient settings; a brush of another type gives a plain horizontal gradient of
        /// its two colours.
        /// </summary>
        public GradientBrushInfo GradientBrushInfo
        {
            get
            {
                if (_brushXType == BrushXTypes.Gradient && _gradientBrushInfo != null)
                    return _gradientBrushInfo;
                return new GradientBrushInfo(_foregroundColor, _backgroundColor, LinearGradientMode.Horizontal, GradientDir.Normal, false);
            }
        }

        /// <summary>
        /// Creates a GDI+ brush for filling the rectangle; the caller disposes it. A rectangle
        /// with a negative width or height counts from its other side.
        /// </summary>
        public Brush GetBrush(RectangleF rect)
        {
            switch (_brushXType)
            {
                case BrushXTypes.Solid:
                    return new SolidBrush(_foregroundColor);
                case BrushXTypes.Hatch:
                    return new HatchBrush(_hatchStyle, _foregroundColor, _backgroundColor);
                case BrushXTypes.Gradient:
                    return CreateGradientBrush(rect);
                default:
                    return new SolidBrush(Color.Transparent);
            }
        }

        private Brush CreateGradientBrush(RectangleF rect)
        {
            GradientBrushInfo info = GradientBrushInfo;
            Color color1 = info.Color1;
            Color color2 = info.Color2;
            if (info.Direction == GradientDir.Inverse)
            {
                color1 = info.Color2;
                color2 = info.Color1;
            }

            // LinearGradientBrush refuses an empty rectangle.
            if (rect.Width < 0)
            {
                rect.X += rect.Width;
                rect.Width = -rect.Width;
            }
            if (rect.Height < 0)
            {
                rect.Y += rect.Height;
                rect.Height = -rect.Height;
            }
            rect.Width = Math.Max(rect.Width, 1f);
            rect.Height = Math.Max(rect.Height, 1f);

            LinearGradientBrush brush = new LinearGradientBrush(rect, color1, color2, info.Mode);
            if (info.FromCenter)
            {
                // The second colour in the middle, the first at both edges.
                brush.SetBlendTriangularShape(0.5f);
            }
            return brush;
        }

        #region ICloneable Members

        public object Clone()
        {
            // GradientBrushInfo is never changed once made, so it can be shared.
            return MemberwiseClone();
        }

        #endregion

        #region ICustomSerializable Members

        public void Serialize(ICustomSerializer serializer)
        {
            serializer.Write(SerializationVersion);
            serializer.Write((int)_brushXType);
            serializer.WriteColor(_foregroundColor);
            serializer.WriteColor(_backgroundColor);
            serializer.Write((int)_hatchStyle);
            serializer.Write(_gradientBrushInfo != null);
            if (_gradientBrushInfo != null)
            {
                serializer.WriteColor(_gradientBrushInfo.Color1);
                serializer.WriteColor(_gradientBrushInfo.Color2);
                serializer.Write((int)_gradientBrushInfo.Mode);
                serializer.Write((int)_gradientBrushInfo.Direction);
                serializer.Write(_gradientBrushInfo.FromCenter);
                serializer.Write(_gradientBrushInfo.IsOneColorGradient);
                serializer.Write(_gradientBrushInfo.Brightness);
            }
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            int version = deserializer.ReadInt32();
            if (version != SerializationVersion)
                throw new NotSupportedException();
            _brushXType = (BrushXTypes)deserializer.ReadInt32();
            _foregroundColor = deserializer.ReadColor();
            _backgroundColor = deserializer.ReadColor();
            _hatchStyle = (HatchStyle)deserializer.ReadInt32();
            _gradientBrushInfo = null;
            if (deserializer.ReadBoolean())
            {
                Color color1 = deserializer.ReadColor();
                Color color2 = deserializer.ReadColor();
                LinearGradientMode mode = (LinearGradientMode)deserializer.ReadInt32();
                GradientDir direction = (GradientDir)deserializer.ReadInt32();
                bool fromCenter = deserializer.ReadBoolean();
                bool isOneColorGradient = deserializer.ReadBoolean();
                int brightness = deserializer.ReadInt32();
                _gradientBrushInfo = isOneColorGradient
                    ? new GradientBrushInfo(color1, brightness, mode, direction, fromCenter)
                    : new GradientBrushInfo(color1, color2, mode, direction, fromCenter);
            }
        }

        #endregion
    }
}
