/*
 * Horizontal alpha picker: a 256-pixel bar shows the base color fading from opaque at the left to
 * fully transparent at the right over a checkerboard, and a black up-pointing arrow under the bar
 * marks the chosen alpha. Mouse drags and the Left/Right keys move the marker; each such move
 * stores markedAlpha, asks for a foreground redraw and raises UserPickedAlpha. MapAlphaToXPos and
 * MapXPosToAlpha convert in both directions, and one marker rectangle from MapAlphaToSliderDims
 * feeds both DrawSlider and GetSavingBackFragments. Setting BaseColor or MarkedAlpha from code
 * redraws but raises no event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class AlphaSliderCtrl : DoubleBufferedControl
    {
        private enum MarkerShiftDir
        {
            Left, Right
        }


        private const int ArrowWidth = 32;
        private const int ArrowHeight = 8;
        /// <summary>
        /// The bar is 256 pixels wide, so one alpha step is about one pixel.
        /// </summary>
        private const int AlphaBarWidth = 256;
        private const int AlphaBarHeight = 10;

        private readonly Color ArrowColor = Color.Black;
        /// <summary>
        /// The bar starts at x=16, half an arrow width in, so the arrow stays inside the 288-pixel
        /// control at both ends: at alpha 255 it spans x 0..32, and at alpha 0 it spans x 256..288.
        /// </summary>
        private readonly Rectangle AlphaBarRectangle = new Rectangle(16, 0, AlphaBarWidth, AlphaBarHeight);
        /// <summary>
        /// The control is 288x18: bar rows 0..9, with the arrow in rows 10..17 below them.
        /// </summary>
        private readonly Size ControlSize = new Size(ArrowWidth + AlphaBarWidth, ArrowHeight + AlphaBarHeight);
        private readonly Size ChessCellSize = new Size(10, 5);
        private readonly Color FirstChessCellsColor = Color.Gray;
        private readonly Color SecondChessCellsColor = Color.White;

        private Color baseColor;
        /// <summary>
        /// Kept in 0..255 by every writer: the MarkedAlpha setter takes a byte, MoveMarkerToXPos
        /// clamps, and ShiftMarker stops at both bounds.
        /// </summary>
        private int markedAlpha;
        private bool markerDragging;
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// A new base color changes the gradient, which is part of the background, so the whole
        /// control is redrawn, not just the foreground.
        /// </summary>
        public Color BaseColor { get { return baseColor; } set { if (baseColor != value) { baseColor = value; Redraw(); } } }
        public byte MarkedAlpha
        {
            get { return (byte)markedAlpha; }
            set
            {
                // The byte value is compared with the int field; a byte can't leave 0..255, so no
                // clamping is needed, and no UserPickedAlpha event is raised for changes made in
                // code.
                if (markedAlpha != value)
                {
                    markedAlpha = value;
                    RedrawForeground();
                }
            }
        }

        public event EventHandler UserPickedAlpha;


        public AlphaSliderCtrl()
        {
            InitializeComponent();

            // Equal minimum and maximum sizes pin the control to the fixed layout the constants
            // assume.
            this.MinimumSize = this.MaximumSize = ControlSize;
            baseColor = Color.Black;
            // Starts fully opaque, with the marker at the left end of the bar.
            markedAlpha = byte.MaxValue;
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
            // AlphaSliderCtrl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AlphaSliderCtrl";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.AlphaSliderCtrl_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.AlphaSliderCtrl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.AlphaSliderCtrl_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AlphaSliderCtrl_KeyDown);
            this.ResumeLayout(false);
        }

        private void AlphaSliderCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            // The markerDragging check keeps a second left press from restarting a drag that is
            // already in progress.
            if (e.Button == MouseButtons.Left && !markerDragging)
            {
                markerDragging = true;
                // Capturing the mouse keeps MouseMove and MouseUp arriving when the pointer leaves
                // the control; positions outside the bar are clamped in MoveMarkerToXPos.
                this.Capture = true;
                this.Cursor = Cursors.Cross;
                // The marker jumps to the pressed point at once instead of waiting for the first
                // move.
                MoveMarkerToXPos(e.X);
            }
        }

        private void AlphaSliderCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && markerDragging)
            {
                markerDragging = false;
                this.Capture = false;
                this.Cursor = Cursors.Default;
            }
        }

        private void AlphaSliderCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && markerDragging)
                MoveMarkerToXPos(e.X);
        }

        private void AlphaSliderCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Left raises alpha because the opaque end is on the left, so the arrow moves in the
            // direction of the key.
            switch (e.KeyCode)
            {
                case Keys.Left:
                    ShiftMarker(MarkerShiftDir.Left);
                    break;

                case Keys.Right:
                    ShiftMarker(MarkerShiftDir.Right);
                    break;
            }
        }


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
            // Uses the current markedAlpha, so the rectangle matches where DrawSlider puts the
            // arrow. At alpha 255 the arrow (0,10,32,8) becomes (-3,7,36,12): 3 pixels of margin
            // on the left and top, and 1 on the right and bottom.
            MapAlphaToSliderDims(markedAlpha, out rectArrow);
            rectArrow.Offset(-1, -1);
            rectArrow.Inflate(2, 2);

            return new Rectangle[] { rectArrow };
        }


        private void DrawAlphaBar(Graphics grfx)
        {
            // The checkerboard is painted first so the gradient drawn over it lets the checker
            // show through the transparent end.
            using (ChessBrush brush = new ChessBrush(ChessCellSize, FirstChessCellsColor, SecondChessCellsColor))
            {
                grfx.FillRectangle(brush.GetBrush(), AlphaBarRectangle);
            }
            using (System.Drawing.Drawing2D.LinearGradientBrush gbrush = new System.Drawing.Drawing2D.LinearGradientBrush(
                AlphaBarRectangle,
                Color.FromArgb(255, baseColor),
                Color.FromArgb(0, baseColor),
                System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
            {
                grfx.FillRectangle(gbrush, AlphaBarRectangle);
            }
        }

        private void DrawSlider(Graphics grfx)
        {
            Rectangle arrow;
            MapAlphaToSliderDims(markedAlpha, out arrow);
            // The apex sits at the top-centre of the arrow rectangle, touching the bar's bottom
            // edge, so the triangle points up at the marked position.
            Point pTop = new Point((arrow.Left + arrow.Right) / 2, arrow.Top);
            Point[] points = { pTop, new Point(arrow.Left, arrow.Bottom), new Point(arrow.Right, arrow.Bottom), pTop };
            using (SolidBrush myBrush = new SolidBrush(ArrowColor))
            {
                grfx.FillPolygon(myBrush, points);
            }
        }

        private int MapAlphaToXPos(int alpha)
        {
            // Opaque is on the left: alpha 255 gives x=16, alpha 0 gives 16+256=272, and alpha 128
            // gives 16+0.498*256, which truncates to 143.
            return (int)(AlphaBarRectangle.Left + (1.0f - ((float)alpha / (float)255)) * AlphaBarRectangle.Width);
        }

        private int MapXPosToAlpha(int xpos)
        {
            // Inverse of MapAlphaToXPos: x=144 gives 255-127.5, which truncates to 127. Points
            // left of the bar give more than 255 (x=0 gives 270), and points right of it give less
            // than 0; the caller clamps both.
            return (int)(255 - (float)(xpos - AlphaBarRectangle.Left) / (float)AlphaBarRectangle.Width * 255);
        }

        private void MapAlphaToSliderDims(int alpha, out Rectangle rectArrow)
        {
            int x = MapAlphaToXPos(alpha);
            // The arrow is centred on the mapped x and placed directly below the bar.
            rectArrow = new Rectangle(x - ArrowWidth / 2, AlphaBarRectangle.Bottom, ArrowWidth, ArrowHeight);
        }

        private void MoveMarkerToXPos(int x)
        {
            markedAlpha = MapXPosToAlpha(x);

            // Clamping keeps drags beyond the bar's ends (possible while the mouse is captured) at
            // 0 or 255.
            if (markedAlpha < 0)
                markedAlpha = 0;
            else if (markedAlpha > 255)
                markedAlpha = 255;

            // The redraw and the event happen on every call, even when the clamped value equals
            // the previous one.
            RedrawForeground();

            // fire an event
            GenerateUserPickedAlphaEvent();
        }

        private void ShiftMarker(MarkerShiftDir dir)
        {
            // Moves one alpha unit per key press. At the bounds diff stays 0, so nothing is
            // redrawn and no event fires.
            int diff = 0;

            if (dir == MarkerShiftDir.Left && markedAlpha < 255)
                diff = 1;
            else if (dir == MarkerShiftDir.Right && markedAlpha > 0)
                diff = -1;

            if (diff != 0)
            {
                markedAlpha += diff;
                RedrawForeground();
                GenerateUserPickedAlphaEvent();
            }
        }

        private void GenerateUserPickedAlphaEvent()
        {
            if (UserPickedAlpha != null) UserPickedAlpha(this, EventArgs.Empty);
        }
    }
}
