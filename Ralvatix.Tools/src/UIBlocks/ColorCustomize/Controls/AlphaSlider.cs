/*
 * Horizontal alpha picker of fixed 288 by 18 pixels: a strip painted with a chessboard and then a
 * gradient of BaseColor, running from opaque at the left to fully transparent at the right, with a
 * triangle marker hanging beneath it. Press-and-drag with the left button, the mouse wheel and the
 * Left and Right keys all update markedAlpha, clamp it to 0..255, redraw the foreground and raise
 * UserPickedAlpha. DrawBackground, DrawForeground and GetSavingBackFragments supply the strip, the
 * marker and the marker's area to the DoubleBufferedControl base, and each of them derives the
 * marker position from markedAlpha through MapAlphaToXPos.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class AlphaSlider : DoubleBufferedControl
    {
        /// <summary>
        /// Left raises alpha and Right lowers it, matching the strip's opaque-left,
        /// transparent-right layout.
        /// </summary>
        private enum MarkerShiftDir { Left, Right }

        #region Controls' constant member
        private readonly Color         ArrowColor             = Color.Black;
        /// <summary>
        /// Starts 16 pixels in, half of ArrowWidth, so the marker for alpha 255 (x 16) spans x
        /// 0..32 and still fits; the strip ends at x 272, where the marker for alpha 0 spans
        /// 256..288.
        /// </summary>
        private readonly Rectangle     AlphaBarRectangle      = new Rectangle(16, 0, AlphaBarWidth, AlphaBarHeight);
        /// <summary>
        /// Width 288 is the strip's right edge at 272 plus half an arrow; height 18 is the strip's
        /// 10 plus the arrow's 8 drawn directly below it.
        /// </summary>
        private readonly Size          ControlSize            = new Size(288, 18);
        private readonly Size          ChessCellSize          = new Size(10, 5);
        private readonly Color         FirstChessCellsColor   = Color.Gray;
        private readonly Color         SecondChessCellsColor  = Color.White;

        private const int              ArrowWidth             = 32;
        private const int              ArrowHeight            = 8;
        /// <summary>
        /// 256 pixels for 256 alpha levels, so one pixel is roughly one alpha unit.
        /// </summary>
        private const int              AlphaBarWidth          = 256;
        private const int              AlphaBarHeight         = 10;
        #endregion

        #region Options
        private Color     baseColor;
        /// <summary>
        /// Held as int so that mapping and shifting can produce values outside 0..255 before they
        /// are clamped; the public property exposes it as a byte.
        /// </summary>
        private int       markedAlpha;
        #endregion

        private bool      markerDragging;

        private IContainer components;

        public AlphaSlider()
        {
            InitializeComponent();

            // All geometry here is in fixed pixels, so the size is pinned to ControlSize in both
            // directions.
            MinimumSize = MaximumSize = ControlSize;

            baseColor    = Color.Black;
            markedAlpha  = 255;
        }

        #region Events
        public event EventHandler UserPickedAlpha;
        #endregion

        #region Properties
        public Color BaseColor
        {
            get { return this.baseColor; }
            set
            {
                if (baseColor != value)
                {
                    baseColor = value;
                    // The gradient belongs to the background layer, so a colour change needs a
                    // full Redraw and not just the foreground.
                    Redraw();
                }
            }
        }
        public byte MarkedAlpha
        {
            get { return (byte)this.markedAlpha; }
            set
            {
                if (markedAlpha != value)
                {
                    markedAlpha = value;
                    // Only the marker moves, so redrawing the foreground is enough; setting this
                    // from code raises no UserPickedAlpha.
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
            // AlphaSlider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AlphaSlider";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AlphaSlider_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AlphaSlider_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AlphaSlider_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.AlphaSlider_MouseWheel);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AlphaSlider_KeyDown);
            this.ResumeLayout(false);
        }
        #endregion

        #region Mouse & Keyboard handling
        void AlphaSlider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!markerDragging)
                {
                    markerDragging = true;
                    // Capturing the mouse keeps MouseMove and MouseUp arriving while the pointer
                    // is outside the control, so dragging past either end reaches the clamped
                    // limits.
                    this.Capture = true;

                    this.Cursor = Cursors.Cross;

                    // A click jumps the marker straight to the pointer without waiting for
                    // movement.
                    MoveMarkerToXPos(e.X);
                }
            }
        }
        void AlphaSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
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
        void AlphaSlider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (markerDragging)
                {
                    // UserPickedAlpha is raised on every move during a drag, not only on release.
                    MoveMarkerToXPos(e.X);
                }
            }
        }
        void AlphaSlider_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            MarkerShiftDir dir = e.Delta > 0 ? MarkerShiftDir.Right : MarkerShiftDir.Left;
            // Example: with a scroll delta of 120 and 3 scroll lines, one notch (Delta 120) gives
            // 3 alpha steps; a Delta smaller than the scroll delta truncates to 0 steps. Upward
            // scrolling moves toward transparency.
            int scrollings = Math.Abs(e.Delta) / SystemInformation.MouseWheelScrollDelta;
            int shiftSteps = scrollings * SystemInformation.MouseWheelScrollLines;
            ShiftMarker(dir, shiftSteps);
        }

        void AlphaSlider_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left: ShiftMarker(MarkerShiftDir.Left);  break;
                case Keys.Right: ShiftMarker(MarkerShiftDir.Right); break;
            }
        }
        #endregion

        #region Drawing functions
        protected override void DrawBackground(Graphics grfx)
        {
            DrawAlphaBar(grfx);
        }
        protected override void DrawForeground(Graphics grfx)
        {
            DrawSlider(grfx);
        }
        protected override Rectangle[] GetSavingBackFragments()
        {
            Rectangle rectArrow;
            MapAlphaToSliderDims(markedAlpha, out rectArrow);

            // Shifting the arrow box one pixel up-left and growing it by two on every side covers
            // x-3 to right+1 and y-3 to bottom+1 of the original box.
            rectArrow.Offset(-1, -1);
            rectArrow.Inflate(2, 2);

            return new Rectangle[] { rectArrow };
        }

        private void DrawAlphaBar(Graphics grfx)
        {
            if (BackColor == System.Drawing.Color.Transparent)
            {
                // With a transparent BackColor, the buffer is first cleared to white so that the
                // area around the strip has a fixed colour.
                grfx.Clear(System.Drawing.Color.White);
            }

            #region Draw chessboard style background
            using (ChessBrush brush = new ChessBrush(ChessCellSize, FirstChessCellsColor, SecondChessCellsColor))
            {
                grfx.FillRectangle(brush.GetBrush(), AlphaBarRectangle);
            }
            #endregion

            #region Draw Gradient Alpha Color Bar
            // Painted over the chessboard, with alpha falling from 255 at the left edge to 0 at
            // the right, so the checks show through more and more toward the right.
            using (System.Drawing.Drawing2D.LinearGradientBrush lgbr = new System.Drawing.Drawing2D.LinearGradientBrush(AlphaBarRectangle,
                                System.Drawing.Color.FromArgb(255, baseColor), System.Drawing.Color.FromArgb(0, baseColor),
                                System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
            {
                grfx.FillRectangle(lgbr, AlphaBarRectangle);
            }
            #endregion
        }
        private void DrawSlider(Graphics grfx)
        {
            Rectangle rectArrow;
            MapAlphaToSliderDims(markedAlpha, out rectArrow);

            // The apex sits at the arrow box's horizontal centre, which is the x returned by
            // MapAlphaToXPos, on the strip's bottom edge; the base runs along the box's bottom,
            // and the first point is repeated to close the polygon.
            Point arrowLeftPoint = new Point((rectArrow.Left + rectArrow.Right) / 2, rectArrow.Top);
            Point[] triPts =
            {
                arrowLeftPoint,
                new Point(rectArrow.Left,  rectArrow.Bottom),
                new Point(rectArrow.Right, rectArrow.Bottom),
                arrowLeftPoint
            };
            using (SolidBrush arrowBrs = new SolidBrush(this.ArrowColor))
            {
                grfx.FillPolygon(arrowBrs, triPts);
            }
        }
        #endregion

        #region Marker and alpha mapping functions
        private int MapAlphaToXPos(int alpha)
        {
            // Inverted linear map: alpha 255 gives x 16, alpha 0 gives x 272, and alpha 128 gives
            // 16 + (127/255)*256 = 143.5, truncated to 143.
            return (int)(AlphaBarRectangle.Left + (1f - alpha / (float)255) * AlphaBarRectangle.Width);
        }
        private int MapXPosToAlpha(int xpos)
        {
            // Inverse of MapAlphaToXPos, without clamping: x 16 gives 255 and x 272 gives 0. x 0
            // gives 270.9, truncated to 270, and x 288 gives -15.9, truncated toward zero to -15;
            // MoveMarkerToXPos clamps both into 0..255.
            return (int)(255 - ((float)(xpos - AlphaBarRectangle.Left) / AlphaBarRectangle.Width * 255));
        }
        private void MapAlphaToSliderDims(int alpha, out Rectangle rectArrow)
        {
            int xArrow = MapAlphaToXPos(alpha);

            // The arrow box is centred on that x and hangs just below the strip, from y 10 to 18.
            rectArrow = new Rectangle(xArrow - ArrowWidth / 2, AlphaBarRectangle.Bottom, ArrowWidth, ArrowHeight);
        }

        private void MoveMarkerToXPos(int x)
        {
            markedAlpha = MapXPosToAlpha(x);
            if (markedAlpha < 0)
            {
                markedAlpha = 0;
            }
            else if (markedAlpha > 255)
            {
                markedAlpha = 255;
            }
            RedrawForeground();
            // Raised after clamping, so handlers reading MarkedAlpha always see a value in 0..255.
            GenerateUserPickedAlphaEvent();
        }
        private void ShiftMarker(MarkerShiftDir dir)
        {
            ShiftMarker(dir, 1);
        }
        private void ShiftMarker(MarkerShiftDir dir, int shiftSteps)
        {
            bool bShifted = true;
            // A shift applies only when alpha is not already at the limit in that direction; at a
            // limit nothing is redrawn and no event is raised. Oversized steps are clamped, so
            // alpha 250 shifted Left by 9 stops at 255.
            if (dir == MarkerShiftDir.Left && markedAlpha < 255)
            {
                markedAlpha += shiftSteps;
                if (markedAlpha > 255)
                {
                    markedAlpha = 255;
                }
            }
            else if (dir == MarkerShiftDir.Right && markedAlpha > 0)
            {
                markedAlpha -= shiftSteps;
                if (markedAlpha < 0)
                {
                    markedAlpha = 0;
                }
            }
            else
            {
                bShifted = false;
            }

            if (bShifted)
            {
                RedrawForeground();
                GenerateUserPickedAlphaEvent();
            }
        }

        private void GenerateUserPickedAlphaEvent()
        {
            // The event field is null when no handler is attached.
            if (UserPickedAlpha != null)
            {
                UserPickedAlpha(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
