/*
 * Vertical hue picker: a bar shows hues 0 to 360 from bottom to top, and a gray selector rectangle
 * over the bar plus a black left-pointing arrow beside it mark the chosen hue. Hue and pixel
 * positions are converted in both directions through one transform set up by
 * InitializeTransformForHueBar; it is used both to paint the bar and by the two mapping methods,
 * so drawing and hit testing agree. Mouse drags and the Up/Down keys change markedHue, request a
 * foreground redraw and raise UserPickedColor; assigning MarkedHue from code only redraws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class ColorHueSliderCtrl : DoubleBufferedControl
    {
        private enum MarkerShiftDir
        {
            Up, Down
        }


        private const int SelectorWidth = 28;
        private const int SelectorHeight = 8;
        private const int SelectorOutlineWidth = 2;
        private const int ArrowWidth = 8;
        private const int ArrowHeight = 32;
        private const int HueBarWidth = 20;
        private const int HueBarHeight = 256;

        private readonly Color SelectorColor = Color.Gray;
        private readonly Color ArrowColor = Color.Black;
        /// <summary>
        /// The bar spans x 5..25 and y 16..272. The 16-pixel top offset is half the arrow height,
        /// which leaves room for the arrow at both ends.
        /// </summary>
        private readonly Rectangle HueBarRectangle = new Rectangle(5, ArrowHeight / 2, HueBarWidth, HueBarHeight);
        /// <summary>
        /// The control is 38x288: the selector spans x 1..29, the arrow spans x 30..38, and half an
        /// arrow of room sits above and below the bar.
        /// </summary>
        private readonly Size ControlSize = new Size(SelectorWidth + ArrowWidth + 2, HueBarHeight + ArrowHeight);

        /// <summary>
        /// Stays within 0..360 under mouse and keyboard input. The MarkedHue setter stores whatever
        /// value it is given.
        /// </summary>
        private int markedHue;
        private bool markerDragging;
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// Only the marker changes, so only the foreground is redrawn; no UserPickedColor event is
        /// raised for changes made in code.
        /// </summary>
        public int MarkedHue { get { return markedHue; } set { if (markedHue != value) { markedHue = value; RedrawForeground(); } } }

        public event EventHandler UserPickedColor;


        public ColorHueSliderCtrl()
        {
            InitializeComponent();

            this.MinimumSize = this.MaximumSize = ControlSize;
            markedHue = 0;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ColorHueSliderCtrl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorHueSliderCtrl";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorHueSliderCtrl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorHueSliderCtrl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorHueSliderCtrl_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColorHueSliderCtrl_KeyDown);
            this.ResumeLayout(false);
        }

        private void ColorHueSliderCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            // The markerDragging check keeps a second left press from restarting a drag that is
            // already in progress.
            if (e.Button == MouseButtons.Left && !markerDragging)
            {
                markerDragging = true;
                // Capturing the mouse keeps MouseMove and MouseUp arriving when the pointer leaves
                // the control; out-of-range hues are clamped in MoveMarkerToYPos.
                this.Capture = true;
                this.Cursor = Cursors.Cross;
                MoveMarkerToYPos(e.Y);
            }
        }

        private void ColorHueSliderCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && markerDragging)
            {
                markerDragging = false;
                this.Capture = false;
                this.Cursor = Cursors.Default;
            }
        }

        private void ColorHueSliderCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && markerDragging)
                MoveMarkerToYPos(e.Y);
        }

        private void ColorHueSliderCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Up raises the hue because higher hues are drawn higher on the bar.
            switch (e.KeyCode)
            {
                case Keys.Up:
                    ShiftMarker(MarkerShiftDir.Up);
                    break;

                case Keys.Down:
                    ShiftMarker(MarkerShiftDir.Down);
                    break;
            }
        }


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
            // Both marker shapes are covered, each shifted up and left by one pixel and grown by
            // two on every side, at the current markedHue.
            MapHueToSliderDims(markedHue, out rectSelr, out rectArrow);
            rectSelr.Offset(-1, -1); rectSelr.Inflate(2, 2);
            rectArrow.Offset(-1, -1); rectArrow.Inflate(2, 2);

            return new Rectangle[] { rectSelr, rectArrow };
        }


        /// <summary>
        /// Draws the control's background (the hue bar and perhaps other decorations).
        /// </summary>
        /// <param name="grfx">The Graphics object this control is being drawn on.</param>
        private void DrawHueBar(Graphics grfx)
        {
            // The container makes EndContainer restore the previous transform, so the flipped,
            // scaled coordinates don't leak into later drawing.
            System.Drawing.Drawing2D.GraphicsContainer container = grfx.BeginContainer();

            InitializeTransformForHueBar(grfx);

            // 361 strips, each one world unit high, fill world y 0..361, which the transform maps
            // exactly onto the 256-pixel bar. Each strip is about 0.71 pixels tall.
            for (int h = 0; h <= 360; h++)
            {
                SolidBrush brush = new SolidBrush(ColorConvert.HSBtoRGB(h, 100, 100));  // the order is Red-Yellow-Green-Cyan-Blue-Magenta-Red
                grfx.FillRectangle(brush, 0, h, HueBarWidth, 1);
                brush.Dispose();
            }

            grfx.EndContainer(container);
        }

        private void DrawSlider(Graphics grfx)
        {
            Rectangle rectSelr, rectArrow;
            MapHueToSliderDims(markedHue, out rectSelr, out rectArrow);

            // draw selector
            using (Pen pen = new Pen(SelectorColor, SelectorOutlineWidth))
            {
                // The pen is 2 pixels wide and centred on the rectangle edge, which is one reason
                // the saved fragments reach beyond the rectangle.
                grfx.DrawRectangle(pen, rectSelr);
            }

            // draw arrow
            using (SolidBrush brush = new SolidBrush(ArrowColor))
            {
                // The apex is at the left-middle and the base is on the right edge, so the arrow
                // points left at the selector.
                Point pLeft = new Point(rectArrow.Left, (rectArrow.Top + rectArrow.Bottom) / 2);
                Point[] points = { pLeft, new Point(rectArrow.Right, rectArrow.Top), new Point(rectArrow.Right, rectArrow.Bottom), pLeft };
                grfx.FillPolygon(brush, points);
            }
        }

        private void InitializeTransformForHueBar(Graphics grfx)
        {
            // The origin goes to the bar's bottom-left and y is flipped and scaled, so world y=h
            // lands at device y 272 - h*256/361: h=0 gives 272, h=180 gives 144.4, and h=360 gives
            // about 16.7.
            grfx.TranslateTransform(HueBarRectangle.Left, HueBarRectangle.Bottom);
            grfx.ScaleTransform(1, -HueBarRectangle.Height / 361f); // remember, the world coordinates range from 0 to 360, everything below counts on this fact
        }

        private int MapHueToYPos(int h)
        {
            // A Graphics object is created from the control's window handle only to use its
            // transform math. Each call builds one and disposes it, and this needs the handle to
            // exist.
            Graphics grfx = Graphics.FromHwnd(this.Handle);
            InitializeTransformForHueBar(grfx);

            // World x doesn't matter here; the world y coordinate is the hue itself.
            PointF[] points = { new PointF(0, h) };     // looks confusing, but it isn't
            grfx.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.Device, System.Drawing.Drawing2D.CoordinateSpace.World, points); // convert back from the world coordinate space
            grfx.Dispose();

            // Truncation gives whole pixels: hue 180 gives 144.
            return (int)points[0].Y;
        }

        private int MapYPosToHue(int ypos)
        {
            Graphics grfx = Graphics.FromHwnd(this.Handle);
            InitializeTransformForHueBar(grfx);

            PointF[] points = { new PointF(0, ypos) };  // this time the yPos comes from the real, device coordinate space
            grfx.TransformPoints(System.Drawing.Drawing2D.CoordinateSpace.World, System.Drawing.Drawing2D.CoordinateSpace.Device, points); // converts the coordinates to the world coordinate space
            grfx.Dispose();

            // The inverse mapping is h = (272 - y)*361/256. For example y=144 gives 180.5, which
            // truncates to 180. y=16 gives 361, and y=280 gives -11; MoveMarkerToYPos clamps these
            // to 360 and 0.
            return (int)points[0].Y;
        }

        private void MapHueToSliderDims(int hue, out Rectangle rectSelr, out Rectangle rectArrow)
        {
            // (5+25)/2 = 15, the bar's horizontal centre.
            int xCenter = (HueBarRectangle.Left + HueBarRectangle.Right) / 2;   // xpos is constant anyway
            int yPos = MapHueToYPos(hue);
            // The selector is 28x8 and centred on the hue's y, spanning x 1..29, so it sticks out
            // past both sides of the 20-pixel bar.
            rectSelr = new Rectangle(xCenter - SelectorWidth / 2, yPos - SelectorHeight / 2, SelectorWidth, SelectorHeight);
            // The arrow starts one pixel right of the selector (x 30..38, the control's right
            // edge) and is 32 pixels tall: at hue 0 it spans y 256..288, and at hue 360 it spans y
            // 0..32.
            rectArrow = new Rectangle(rectSelr.Right + 1, yPos - ArrowHeight / 2, ArrowWidth, ArrowHeight);
        }

        private void MoveMarkerToYPos(int y)
        {
            markedHue = MapYPosToHue(y);

            // Clamping keeps drags beyond the bar's ends (possible while the mouse is captured)
            // inside 0..360.
            if (markedHue < 0)
                markedHue = 0;
            else if (markedHue > 360)
                markedHue = 360;

            // The redraw and the event happen on every call, even when the clamped hue is
            // unchanged.
            RedrawForeground();

            // fire an event
            GenerateUserPickedColorEvent();
        }

        private void ShiftMarker(MarkerShiftDir dir)
        {
            // Moves one hue degree per key press. At 0 or 360 diff stays 0, so nothing is redrawn
            // and no event fires.
            int diff = 0;

            if (dir == MarkerShiftDir.Up && markedHue < 360)
                diff = 1;
            else if (dir == MarkerShiftDir.Down && markedHue > 0)
                diff = -1;

            if (diff != 0)
            {
                markedHue += diff;
                RedrawForeground();
                GenerateUserPickedColorEvent();
            }
        }

        private void GenerateUserPickedColorEvent()
        {
            if (UserPickedColor != null) UserPickedColor(this, EventArgs.Empty);
        }
    }
}
