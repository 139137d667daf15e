/*
 * Vertical hue picker of fixed 38 by 288 pixels: a 20-pixel strip showing hues 0 to 360 from
 * bottom to top, marked by a gray selector box around the strip and a left-pointing triangle
 * beside it. Press-and-drag with the left button, the mouse wheel and the Up and Down keys change
 * markedHue, clamp it to 0..360, redraw the foreground and raise UserPickedColor. Drawing and hit
 * mapping share one flipped world transform set up by InitializeTransformForHueBar; MapHueToYPos
 * and MapYPosToHue pass points through it or its inverse on a temporary Graphics.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class ColorHueSlider : DoubleBufferedControl
    {
        /// <summary>
        /// Up raises the hue and Down lowers it, because hue grows toward the top of the strip.
        /// </summary>
        private enum MarkerShiftDir { Up, Down }

        #region Controls' constant member
        private readonly Color     SelectorColor  = Color.Gray;
        private readonly Color     ArrowColor     = Color.Black;
        /// <summary>
        /// Spans x 5..25 and y 16..272; the 16 pixels above and below leave room for the 32-pixel
        /// arrow when it is centred on hue 360 or hue 0.
        /// </summary>
        private readonly Rectangle HueBarRectangle= new Rectangle(5, 16, HueBarWidth, HueBarHeight);
        /// <summary>
        /// Width 38: the selector spans x 1..29 around the strip's centre at x 15, and the arrow
        /// starts one pixel to its right at 30 and is 8 wide. Height 288 is the strip's bottom at
        /// 272 plus half an arrow.
        /// </summary>
        private readonly Size      ControlSize    = new Size(38, 288);

        private const int          SelectorWidth  = 28;
        private const int          SelectorHeight = 8;
        private const int          SelectorOutlineWidth = 2;
        private const int          ArrowWidth     = 8;
        private const int          ArrowHeight    = 32;
        private const int          HueBarWidth    = 20;
        private const int          HueBarHeight   = 256;
        #endregion

        #region Options
        /// <summary>
        /// Degrees, with both 0 and 360 reachable through user input.
        /// </summary>
        private int     markedHue;
        #endregion

        private bool  markerDragging;

        private IContainer components;

        public ColorHueSlider()
        {
            InitializeComponent();

            // All geometry here is in fixed pixels, so the size is pinned to ControlSize in both
            // directions.
            this.MinimumSize = this.MaximumSize = ControlSize;

            markedHue = 0;
        }

        #region Events
        public event EventHandler UserPickedColor;
        #endregion

        #region Properties
        public int MarkedHue
        {
            get { return this.markedHue; }
            set
            {
                if (markedHue != value)
                {
                    markedHue = value;
                    // Only the marker layer is redrawn, and no UserPickedColor is raised; that
                    // event comes only from mouse, wheel and key input.
                    RedrawForeground();
                }
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Generated Code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ColorHueSlider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorHueSlider";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorHueSlider_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorHueSlider_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorHueSlider_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.ColorHueSlider_MouseWheel);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColorHueSlider_KeyDown);
            this.ResumeLayout(false);
        }
        #endregion

        #region Mouse & Keyboard handling
        void ColorHueSlider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!markerDragging)
                {
                    markerDragging = true;
                    // Capture keeps move and up events arriving while the pointer is outside the
                    // control, so a drag past the strip's ends pins the hue at 0 or 360.
                    this.Capture = true;

                    this.Cursor = Cursors.Cross;

                    // A click jumps the marker straight to the pointer.
                    MoveMarkerToYPos(e.Y);
                }
            }
        }
        void ColorHueSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (markerDragging)
                {
                    markerDragging = false;
                    this.Capture = false;
                    this.Cursor = Cursors.Default;
                }
            }
        }
        void ColorHueSlider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (markerDragging)
                {
                    // UserPickedColor is raised on every move during a drag, not only on release.
                    MoveMarkerToYPos(e.Y);
                }
            }
        }
        void ColorHueSlider_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MarkerShiftDir dir = e.Delta > 0 ? MarkerShiftDir.Up : MarkerShiftDir.Down;
            // Example: with a scroll delta of 120 and 3 scroll lines, one upward notch (Delta 120)
            // raises the hue by 3; a Delta below the scroll delta gives 0 steps.
            int scrollings = Math.Abs(e.Delta) / SystemInformation.MouseWheelScrollDelta;
            int shiftSteps = scrollings * SystemInformation.MouseWheelScrollLines;
            ShiftMarker(dir, shiftSteps);
        }

        void ColorHueSlider_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:   ShiftMarker(MarkerShiftDir.Up);   break;
                case Keys.Down: ShiftMarker(MarkerShiftDir.Down); break;
            }
        }
        #endregion

        #region Drawing functions
        protected override void DrawBackground(Graphics grfx)
        {
            DrawHueBar(grfx);
        }
        protected override void DrawForeground(Graphics grfx)
        {
            DrawSlider(grfx);
        }
        protected override Rectangle[] GetSavingBackFragments()
        {
            Rectangle rectSelr, rectArrow;
            MapHueToSliderDims(markedHue, out rectSelr, out rectArrow);

            // Both boxes are shifted one pixel up-left and grown by two pixels per side, and both
            // are returned because the selector and the arrow move together.
            rectSelr.Offset(-1, -1); rectSelr.Inflate(2, 2);
            rectArrow.Offset(-1, -1); rectArrow.Inflate(2, 2);

            return new Rectangle[] { rectSelr, rectArrow };
        }

        private void DrawHueBar(Graphics grfx)
        {
            if (BackColor == System.Drawing.Color.Transparent)
            {
                // With a transparent BackColor, the buffer is first cleared to white so the area
                // around the strip has a fixed colour.
                grfx.Clear(System.Drawing.Color.White);
            }

            #region Get into container with customized transformation coordinate space
            // The container isolates the flipped transform; EndContainer below restores the
            // previous state, so DrawForeground draws in plain pixel coordinates.
            GraphicsContainer state = grfx.BeginContainer();
            
            InitializeTransformForHueBar(grfx);
            // REMEMBER, Graphics don't understand Y-inverted co-ordinate as we traditionally do, so must do that manually.
            for (int h = 0; h <= 360; h ++)
            {
                // Paints 361 rows, hues 0 through 360 inclusive, each one world unit tall; the
                // scale makes one unit 256/361, about 0.71 pixel, so all rows share the strip's
                // 256 pixel rows.
                int saturation = 100, brightness = 100;
                SolidBrush brs = new SolidBrush((Color)ColorConvert.HSBtoRGB(h, saturation, brightness));
                grfx.FillRectangle(brs, 0, h, HueBarWidth, 1);

                brs.Dispose();
            }

            grfx.EndContainer(state);
            #endregion
        }
        private void DrawSlider(Graphics grfx)
        {
            Rectangle rectSelr, rectArrow;
            MapHueToSliderDims(markedHue, out rectSelr, out rectArrow);

            #region Draw Selector
            using (Pen frmAreaFramePen = new Pen(SelectorColor, SelectorOutlineWidth))
            {
                // A 2-pixel outline across the strip's width, whose middle row is the hue's y.
                grfx.DrawRectangle(frmAreaFramePen, rectSelr);
            }
            #endregion

            #region Draw Arrow
            using (SolidBrush arrowBrs = new SolidBrush(ArrowColor))
            {
                // The apex lies on the arrow box's left edge at its vertical centre, which is the
                // hue's y, and the base runs down the box's right edge; the apex is repeated to
                // close the polygon.
                Point arrowLeftPoint = new Point(rectArrow.Left, (rectArrow.Top + rectArrow.Bottom) / 2);
                Point[] triPts =
                {
                    arrowLeftPoint,
                    new Point(rectArrow.Right, rectArrow.Top),
                    new Point(rectArrow.Right, rectArrow.Bottom),
                    arrowLeftPoint
                };
                grfx.FillPolygon(arrowBrs, triPts);
            }
            #endregion
        }
        #endregion

        #region Marker and hue mapping functions
        private void InitializeTransformForHueBar(Graphics grfx)
        {
            // Moves the origin to the strip's bottom-left corner (5, 272) and scales y by
            // -256/361, so world y = hue maps to device y = 272 - hue*256/361. Hue 0 lands at 272,
            // hue 180 at about 144.4 and hue 360 at about 16.7; dividing by 361 gives the 361
            // painted rows equal height.
            grfx.TranslateTransform((float)HueBarRectangle.Left, (float)HueBarRectangle.Bottom);
            grfx.ScaleTransform((float)1, (float)-HueBarRectangle.Height / 361);
        }
        private int MapHueToYPos(int h)
        {
            // This Graphics only carries the transform for mapping; getting it needs the window
            // handle, which reading Handle creates if it does not yet exist.
            Graphics grfx = Graphics.FromHwnd(this.Handle);

            InitializeTransformForHueBar(grfx);

            PointF[] pts = new PointF[] { new PointF((float)0, (float)h) };
            // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
            using (Matrix matrix = grfx.Transform) { matrix.TransformPoints(pts); }

            grfx.Dispose();

            // Truncated toward zero, so hue 360 gives y 16 and hue 180 gives y 144.
            return (int)pts[0].Y;
        }
        private int MapYPosToHue(int ypos)
        {
            Graphics grfx = Graphics.FromHwnd(this.Handle);

            InitializeTransformForHueBar(grfx);

            PointF[] pts = new PointF[] { new PointF((float)0, (float)ypos) };
            // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
            using (Matrix matrix = grfx.Transform) { matrix.Invert(); matrix.TransformPoints(pts); }

            grfx.Dispose();

            // The inverse computes hue = (272 - y)*361/256: y 144 gives 180.5, truncated to 180. y
            // 16 gives 361 and y 288 gives about -22.6, truncated to -22; MoveMarkerToYPos clamps
            // both.
            return (int)pts[0].Y;
        }

        private void MapHueToSliderDims(int hue, out Rectangle rectSelr, out Rectangle rectArrow)
        {
            // The selector is centred horizontally on the strip's middle at x 15 and vertically on
            // the hue's y; the arrow sits one pixel to its right, centred on the same y.
            int xSelr = (HueBarRectangle.Left + HueBarRectangle.Right) / 2;
            int yPos  = MapHueToYPos(hue);

            rectSelr  = new Rectangle(xSelr - SelectorWidth / 2, yPos - SelectorHeight / 2, SelectorWidth, SelectorHeight);
            rectArrow = new Rectangle(rectSelr.Right + 1, yPos - ArrowHeight / 2, ArrowWidth, ArrowHeight);
        }

        private void MoveMarkerToYPos(int y)
        {
            // Clamping here pins a captured drag that goes above or below the strip at 360 or 0.
            markedHue = MapYPosToHue(y);
            if (markedHue < 0)
            {
                markedHue = 0;
            }
            else if (markedHue > 360)
            {
                markedHue = 360;
            }
            RedrawForeground();
            GenerateUserPickedColorEvent();
        }
        private void ShiftMarker(MarkerShiftDir dir)
        {
            ShiftMarker(dir, 1);
        }
        private void ShiftMarker(MarkerShiftDir dir, int shiftSteps)
        {
            bool bShifted = true;
            // A shift applies only when the hue is not already at the limit in that direction; at
            // a limit there is no redraw and no event. Oversized steps are clamped, so hue 357
            // shifted Up by 6 stops at 360.
            if (dir == MarkerShiftDir.Up && markedHue < 360)
            {
                markedHue += shiftSteps;
                if (markedHue > 360)
                {
                    markedHue = 360;
                }
            }
            else if (dir == MarkerShiftDir.Down && markedHue > 0)
            {
                markedHue -= shiftSteps;
                if (markedHue < 0)
                {
                    markedHue = 0;
                }
            }
            else
            {
                bShifted = false;
            }

            if (bShifted)
            {
                RedrawForeground();
                GenerateUserPickedColorEvent();
            }
        }

        private void GenerateUserPickedColorEvent()
        {
            // The event field is null when no handler is attached.
            if (UserPickedColor != null)
            {
                UserPickedColor(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
