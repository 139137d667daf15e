/*
 * Shows a 256-by-256 pixel field at the current hue, with saturation 0 to 100 running left to
 * right and brightness 0 to 100 running bottom to top, and lets the user pick a point by
 * left-button drag or arrow keys. The base class is given DrawBackground for the gradient field,
 * DrawForeground for the square marker, and GetSavingBackFragments for the area the marker covers.
 * One transform, built by InitializeTransformForSBMatrix, is used both to paint the field and to
 * convert between pixels and saturation/brightness in MapSBToPoint and MapPointToSB. User picks
 * update markedS, markedB and markerPos together and then raise UserPickedColor; setting the
 * properties from code does not raise it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class ColorSBFieldCtrl : DoubleBufferedControl
    {
        private const int MarkerSize = 12;
        private const int MarkerOutlineWidth = 2;
        private const int ColorSBMatrixSize = 256;

        private readonly Color MarkerColor = Color.Gray;
        /// <summary>
        /// The 7-pixel offset equals half the marker (6) plus half its outline (1), so a marker
        /// centred on the field's edge still fits inside the 270-pixel control: 7 + 256 + 7 = 270.
        /// </summary>
        private readonly Rectangle ColorSBMatrixRectangle = new Rectangle(7, 7, ColorSBMatrixSize, ColorSBMatrixSize);
        private readonly Size ControlSize = new Size(270, 270);

        /// <summary>
        /// Written only through Hue, which repaints the whole control because every strip of the
        /// field is coloured from it.
        /// </summary>
        private int hue;
        private int markedS;
        private int markedB;
        /// <summary>
        /// Pixel centre of the marker; mouse picks keep the clamped pointer position rather than
        /// MapSBToPoint of the stored values, so it can differ from them by up to a pixel or two.
        /// </summary>
        private Point markerPos;

        private bool markerDragging;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        // user-picked color event ---------------------------------------------

        public event EventHandler UserPickedColor;

        // properties ----------------------------------------------------------

        public int Hue { set { if (hue != value) { hue = value; Redraw(); } } }
        /// <summary>
        /// Moves the marker to the mapped pixel and repaints only the foreground; the value is
        /// stored as given and no UserPickedColor is raised.
        /// </summary>
        public int MarkedSaturation { get { return markedS; } set { if (markedS != value)
                                                                    { markedS = value;
                                                                      markerPos = MapSBToPoint(markedS, markedB);
                                                                      RedrawForeground();
                                                                    }} }
        public int MarkedBrightness { get { return markedB; } set { if (markedB != value) {
                                                                    markedB = value;
                                                                    markerPos = MapSBToPoint(markedS, markedB);
                                                                    RedrawForeground(); } } }

        // ---------------------------------------------------------------------

        public ColorSBFieldCtrl()
        {
            InitializeComponent();
            MinimumSize = MaximumSize = ControlSize;
            markedS = 100; markedB = 100;
            // MapSBToPoint reads Handle, which creates the window handle here if needed; 100/100
            // puts the marker at the top-right corner, (263, 7).
            markerPos = MapSBToPoint(markedS, markedB);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorSBFieldCtrl";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorMatrixCtrl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorMatrixCtrl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorMatrixCtrl_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ColorMatrixCtrl_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private void ColorMatrixCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !markerDragging)
            {
                markerDragging = true;
                // Capture keeps MouseMove and MouseUp coming to this control while the pointer is
                // dragged outside it.
                Capture = true;
                Cursor = Cursors.Cross;

                MoveMarkerToPos(e.X, e.Y);
            }
        }

        private void ColorMatrixCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && markerDragging)
            {
                markerDragging = false;
                Capture = false;
                Cursor = Cursors.Default;
            }
        }

        private void ColorMatrixCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            // Only drags started by MouseDown on this control move the marker.
            if (e.Button == MouseButtons.Left && markerDragging)
            {
                MoveMarkerToPos(e.X, e.Y);
            }
        }

        private void ColorMatrixCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    ShiftMarker(MarkerShiftDir.Left);
                    break;
                case Keys.Right:
                    ShiftMarker(MarkerShiftDir.Right);
                    break;
                case Keys.Up:
                    ShiftMarker(MarkerShiftDir.Up);
                    break;
                case Keys.Down:
                    ShiftMarker(MarkerShiftDir.Down);
                    break;
                default:
                    break;
            }
        }

        protected override void DrawBackground(Graphics grfx)
        {
            DrawSBMatrix(grfx);
        }

        protected override void DrawForeground(Graphics grfx)
        {
            DrawMarker(grfx);
        }

        protected override Rectangle[] GetSavingBackFragments()
        {
            // The 2-pixel pen spreads one pixel past each edge of the 12-pixel square, so the box
            // grows by the outline; a marker at (135, 135) covers (128, 128, 14, 14).
            var rct = new Rectangle(markerPos.X - MarkerSize / 2 - MarkerOutlineWidth / 2,
                                    markerPos.Y - MarkerSize / 2 - MarkerOutlineWidth / 2,
                                    MarkerSize + MarkerOutlineWidth, MarkerSize + MarkerOutlineWidth);
            return new Rectangle[] { rct };
        }

        private void DrawSBMatrix(Graphics grfx)
        {
            // The container undoes the field transform after drawing, so later drawing on the same
            // Graphics uses the earlier transform.
            var gc = grfx.BeginContainer();
            InitializeTransformForSBMatrix(grfx);

            // Draws 101 strips, one brightness unit high (2.56 pixels), each a gradient from
            // saturation 0 to saturation 100 at that brightness.
            for (int b = 0; b <= 100; b ++)
            {
                var brushLinear = new LinearGradientBrush(new Point(0, b), new Point(100, b),
                                                          ColorConvert.HSBtoRGB(hue, 0, b), ColorConvert.HSBtoRGB(hue, 100, b));
                grfx.FillRectangle(brushLinear, 0, b, 100, 1);
                brushLinear.Dispose();
            }

            grfx.EndContainer(gc);
        }

        private void DrawMarker(Graphics grfx)
        {
            using (var pen = new Pen(MarkerColor, 2))
            {
                grfx.DrawRectangle(pen, markerPos.X - MarkerSize / 2, markerPos.Y - MarkerSize / 2, MarkerSize, MarkerSize);
            }
        }

        private void InitializeTransformForSBMatrix(Graphics grfx)
        {
            grfx.TranslateTransform(ColorSBMatrixRectangle.Left, ColorSBMatrixRectangle.Bottom);
            // World (s, b) maps to pixel x = 7 + 2.56·s and y = 263 − 2.56·b; the negative scale
            // puts brightness 0 at the bottom.
            grfx.ScaleTransform((float)ColorSBMatrixRectangle.Width / 100, (float)-ColorSBMatrixRectangle.Height / 100);
        }

        private Point MapSBToPoint(int s, int b)
        {
            // A Graphics made from the handle is used only to apply the same transform, so
            // painting and hit-testing agree.
            var grfx = Graphics.FromHwnd(Handle);
            InitializeTransformForSBMatrix(grfx);

            var ptsPos = new PointF[] { new PointF(s, b) };
            grfx.TransformPoints(CoordinateSpace.Device, CoordinateSpace.World, ptsPos);

            grfx.Dispose();
            // Truncation: s = 51 gives x = 137.56, stored as 137.
            return new Point((int)ptsPos[0].X, (int)ptsPos[0].Y);
        }

        private void MapPointToSB(Point point, out int s, out int b)
        {
            var grfx = Graphics.FromHwnd(Handle);
            InitializeTransformForSBMatrix(grfx);

            var ptsPos = new PointF[] { new PointF(point.X, point.Y) };
            grfx.TransformPoints(CoordinateSpace.World, CoordinateSpace.Device, ptsPos);

            grfx.Dispose();
            // Reverse mapping truncated toward zero: pixel (135, 135) gives s = 128 / 2.56 = 50
            // and b = 50.
            s = (int)ptsPos[0].X;
            b = (int)ptsPos[0].Y;
        }

        private void MoveMarkerToPos(int x, int y)
        {
            markerPos.X = x;
            markerPos.Y = y;

            // Keeps the marker on the field's pixels, 7 to 262 on each axis.
            if (markerPos.X < ColorSBMatrixRectangle.Left)
            {
                markerPos.X = ColorSBMatrixRectangle.Left;
            }
            else if (markerPos.X > ColorSBMatrixRectangle.Right - 1)
            {
                markerPos.X = ColorSBMatrixRectangle.Right - 1;
            }

            if (markerPos.Y < ColorSBMatrixRectangle.Top)
            {
                markerPos.Y = ColorSBMatrixRectangle.Top;
            }
            else if (markerPos.Y > ColorSBMatrixRectangle.Bottom - 1)
            {
                markerPos.Y = ColorSBMatrixRectangle.Bottom - 1;
            }

            // Maps the raw pointer position, not the clamped marker position, so a pointer far
            // outside yields values below 0 or above 100, which the next two lines clamp.
            MapPointToSB(new Point(x, y), out markedS, out markedB);
            if (markedS < 0) { markedS = 0; } else if (markedS > 100) { markedS = 100; }
            if (markedB < 0) { markedB = 0; } else if (markedB > 100) { markedB = 100; }

            RedrawForeground();
            GenerateUserPickedColorEvent();
        }

        private enum MarkerShiftDir { Left, Right, Up, Down }

        private void ShiftMarker(MarkerShiftDir dir)
        {
            int shiftX = 0, shiftY = 0;
            switch (dir)
            {
                case MarkerShiftDir.Left:
                    // Each key press changes saturation or brightness by one unit and stops at 0
                    // or 100; Up raises brightness, which moves the marker up on screen.
                    if (markedS > 0) { shiftX = -1; }
                    break;
                case MarkerShiftDir.Right:
                    if (markedS < 100) { shiftX = +1; }
                    break;
                case MarkerShiftDir.Up:
                    if (markedB < 100) { shiftY = +1; }
                    break;
                case MarkerShiftDir.Down:
                    if (markedB > 0) { shiftY = -1; }
                    break;
            }
            if (shiftX != 0 || shiftY != 0)
            {
                markedS += shiftX;
                markedB += shiftY;

                var ptMarked = MapSBToPoint(markedS, markedB);
                // Only the changed axis takes the mapped pixel, so the other coordinate keeps its
                // mouse-picked position instead of jumping.
                if (shiftX != 0) { markerPos.X = ptMarked.X; }
                if (shiftY != 0) { markerPos.Y = ptMarked.Y; }

                RedrawForeground();
                GenerateUserPickedColorEvent();
            }
        }

        // generate user-picked color event ------------------------------------

        void GenerateUserPickedColorEvent()
        {
            // Listeners read MarkedSaturation and MarkedBrightness for the picked values, as the
            // event carries no data.
            if (UserPickedColor != null)
            {
                UserPickedColor(this, EventArgs.Empty);
            }
        }        
    }
}
