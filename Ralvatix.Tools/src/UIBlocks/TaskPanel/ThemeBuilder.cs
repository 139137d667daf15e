/*
 * Builds the colours, font and chevron images for task panel themes. Both public methods pick one
 * base colour by theme (olive drab for Homestead, slate grey for Metallic, the system active
 * caption colour for any other value). They derive lighter and darker shades from it with
 * ControlPaint, so a theme's header, body, text and panel gradient stay in one hue. The task box
 * format also gets four chevron bitmaps from CreateChevron: the plain ones in the darker shade and
 * the highlight ones in the base colour.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.TaskPanel
{
    /// <summary>
    /// Colours, font and chevrons of a task box header.
    /// </summary>
    internal sealed class TaskBoxFormat
    {
        public Color LeftHeaderColor { get; set; }
        public Color RightHeaderColor { get; set; }
        public Color BorderColor { get; set; }
        public Color BodyColor { get; set; }
        public Color HeaderTextColor { get; set; }
        public Color HeaderTextHighlightColor { get; set; }
        public Font HeaderFont { get; set; }
        public Image ChevronUp { get; set; }
        public Image ChevronUpHighlight { get; set; }
        public Image ChevronDown { get; set; }
        public Image ChevronDownHighlight { get; set; }
    }

    /// <summary>
    /// Background gradient of a task panel.
    /// </summary>
    internal sealed class TaskPanelFormat
    {
        public Color TopColor { get; set; }
        public Color BottomColor { get; set; }
    }

    /// <summary>
    /// Holds the controls shown in the body of a task box.
    /// </summary>
    public class TaskBoxControlHost : Panel
    {
    }

    /// <summary>
    /// Builds the formats of the task panel themes from the system colours.
    /// </summary>
    internal static class ThemeBuilder
    {
        public static TaskBoxFormat GetTaskBoxThemeGeneric(ThemeStyle theme)
        {
            Color dark = theme == ThemeStyle.Homestead ? Color.OliveDrab
                : theme == ThemeStyle.Metallic ? Color.SlateGray : SystemColors.ActiveCaption;
            // Each call creates a new bold font and four new bitmaps, so no two formats share
            // these objects.
            return new TaskBoxFormat
            {
                LeftHeaderColor = SystemColors.Window,
                RightHeaderColor = ControlPaint.Light(dark),
                BorderColor = SystemColors.Window,
                BodyColor = ControlPaint.LightLight(dark),
                HeaderTextColor = ControlPaint.Dark(dark),
                HeaderTextHighlightColor = dark,
                HeaderFont = new Font(SystemFonts.DefaultFont, FontStyle.Bold),
                ChevronUp = CreateChevron(true, ControlPaint.Dark(dark)),
                ChevronUpHighlight = CreateChevron(true, dark),
                ChevronDown = CreateChevron(false, ControlPaint.Dark(dark)),
                ChevronDownHighlight = CreateChevron(false, dark),
            };
        }

        public static TaskPanelFormat GetTaskPanelTheme(ThemeStyle theme)
        {
            // The base colour is chosen as for the task box header, so the gradient matches it; it
            // runs from the lightest shade at the top to the light shade at the bottom.
            Color dark = theme == ThemeStyle.Homestead ? Color.OliveDrab
                : theme == ThemeStyle.Metallic ? Color.SlateGray : SystemColors.ActiveCaption;
            return new TaskPanelFormat
            {
                TopColor = ControlPaint.LightLight(dark),
                BottomColor = ControlPaint.Light(dark),
            };
        }

        /// <summary>
        /// A 16x16 circle with a double chevron pointing up or down.
        /// </summary>
        private static Image CreateChevron(bool up, Color color)
        {
            // The bitmap goes to the caller undisposed; only the Graphics and the Pen are released
            // here.
            var bitmap = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bitmap))
            using (var pen = new Pen(color, 1.5f))
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // The circle spans 0.5 to 15 on each axis, which keeps most of the 1.5-wide
                // antialiased stroke inside the 16-pixel bitmap.
                g.DrawEllipse(pen, 0.5f, 0.5f, 14.5f, 14.5f);
                for (int i = 0; i < 2; i++)
                {
                    // Two V shapes are drawn 3 pixels apart. Pointing up, the arms sit at y 6 and
                    // 9 with tips at 3 and 6; pointing down, they sit at y 5 and 8 with tips at 8
                    // and 11.
                    float y = up ? 8 + i * 3 - 2 : 5 + i * 3;
                    float tip = up ? y - 3 : y + 3;
                    g.DrawLines(pen, new[] { new PointF(4.5f, y), new PointF(8, tip), new PointF(11.5f, y) });
                }
            }
            return bitmap;
        }
    }
}
