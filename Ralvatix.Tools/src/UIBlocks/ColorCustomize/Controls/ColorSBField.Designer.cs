using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;


namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class ColorSBField : DoubleBufferedControl
    {
        private enum MarkerShiftDir
        {
            Left, Right, Up, Down
        }

        public event EventHandler UserPickedColor;

        private const int MarkerSize = 12;
        private const int MarkerOutlineWidth = 2;

        private readonly Color MarkerColor = Color.Gray;

        private const int ColorSBMatrixSize = 256;
        private readonly Rectangle ColorSBMatrixRectangle = new Rectangle(
            7, 7, ColorSBMatrixSize, ColorSBMatrixSize);

        private readonly Size ControlSize = new Size(270, 270);

        private int hue;
        private int markedS, markedB;
        private Point markerPos;
        private bool markerDragging;

        private System.ComponentModel.IContainer components;


        
        #region Public Api
        /// <summary>
        /// Устанавливает текущее значение оттенка:
        /// произвольное целочисленное в диапазоне от 0 до 360.
        /// </summary>
        public int Hue
        {
            set
            {
                if (hue != value)
                {
                    hue = value;
                    Redraw();
                }
            }
        }

        /// <summary>
        /// Текущее значение насыщенности маркированного цвета:
        /// произвольное целочисленное в диапазоне от 0 до 100.
        /// </summary>
        public int MarkedSaturation
        {
            get => markedS;
            set
            {
                if (markedS != value)
                {
                    markedS = value;
                    markerPos = MapSBToPoint(markedS, markedB);
                    RedrawForeground();
                }
            }
        }

        /// <summary>
        /// Текущее значение яркости маркированного цвета:
        /// произвольное целочисленное в диапазоне от 0 до 100.
        /// </summary>
        public int MarkedBrightness
        {
            get => markedB;
            set
            {
                if (markedB != value)
                {
                    markedB = value;
                    markerPos = MapSBToPoint(markedS, markedB);
                    RedrawForeground();
                }
            }            
        }
        #endregion


        
        #region Constructor, Dispose And Initialize Components
        public ColorSBField()
        {
            InitializeComponent();

            MinimumSize = MaximumSize = ControlSize;
            
            markedS = 100;
            markedB = 100;
            markerPos = MapSBToPoint(markedS, markedB);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            
            // ColorSBField
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ColorSBField";
            MouseDown += new MouseEventHandler(ColorMatrix_MouseDown);
            MouseMove += new MouseEventHandler(ColorMatrix_MouseMove);
            MouseUp += new MouseEventHandler(ColorMatrix_MouseUp);
            KeyDown += new KeyEventHandler(ColorMatrix_KeyDown);
            
            ResumeLayout(false);
        }
        #endregion


        
        #region Event-handlers
        private void ColorMatrix_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !markerDragging)
            {
                markerDragging = true;

                Capture = true;
                Cursor = Cursors.Cross;
                
                MoveMarkerToPos(e.X, e.Y);
            }
        }

        private void ColorMatrix_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && markerDragging)
            {
                markerDragging = false;

                Capture = false;
                Cursor = Cursors.Default;
            }
        }

        private void ColorMatrix_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && markerDragging)
            {
                MoveMarkerToPos(e.X, e.Y);
            }
        }

        private void ColorMatrix_KeyDown(object sender, KeyEventArgs e)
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
            }
        }
        #endregion


        
        #region Drawing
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
            var fragment =
                new Rectangle(markerPos.X - MarkerSize / 2 - 1,
                              markerPos.Y - MarkerSize / 2 - 1,
                              MarkerSize + MarkerOutlineWidth,
                              MarkerSize + MarkerOutlineWidth);
            return new[] { fragment };
        }


        private void DrawSBMatrix(Graphics grfx)
        {
            if (BackColor == Color.Transparent)
            {
                grfx.Clear(Color.White);
            }

            var state = grfx.BeginContainer();
            InitializeTransformForSBMatrix(grfx);

            for (int S = 0; S <= 100; S++)
            {
                var brush = new LinearGradientBrush(new Point(0, S), new Point(100, S),
                    ColorConvert.HSBtoRGB(hue, 0, S), ColorConvert.HSBtoRGB(hue, 100, S));
                grfx.FillRectangle(brush, 0, S, 100, 1);
                brush.Dispose();
            }

            grfx.EndContainer(state);
        }

        private void DrawMarker(Graphics grfx)
        {
            using (var pen = new Pen(MarkerColor, MarkerOutlineWidth))
            {
                grfx.DrawRectangle(pen, markerPos.X - MarkerSize / 2, markerPos.Y - MarkerSize / 2,
                                        MarkerSize, MarkerSize);
            }
        }

        
        private void InitializeTransformForSBMatrix(Graphics grfx)
        {
            grfx.TranslateTransform(ColorSBMatrixRectangle.Left, ColorSBMatrixRectangle.Bottom);
            grfx.ScaleTransform((float)ColorSBMatrixRectangle.Width / 100,
                               -(float)ColorSBMatrixRectangle.Height / 100);
        }


        private Point MapSBToPoint(int s, int b)
        {
            using (Graphics grfx = Graphics.FromHwnd(Handle))
            {
                InitializeTransformForSBMatrix(grfx);
                
                var points = new[] { new PointF(s, b) };
                // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
                using (Matrix matrix = grfx.Transform) { matrix.TransformPoints(points); }

                return new Point((int)points[0].X, (int)points[0].Y);
            }
        }
        
        private void MapPointToSB(Point point, out int s, out int b)
        {
            using (Graphics grfx = Graphics.FromHwnd(Handle))
            {
                InitializeTransformForSBMatrix(grfx);

                var points = new[] { new PointF(point.X, point.Y) };
                // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
                using (Matrix matrix = grfx.Transform) { matrix.Invert(); matrix.TransformPoints(points); }

                s = (int)points[0].X;
                b = (int)points[0].Y;                
            }
        }
        #endregion


        
        #region Marker Navigation
        private void MoveMarkerToPos(int x, int y)
        {
            markerPos.X = x;
            markerPos.Y = y;

            if (markerPos.X < ColorSBMatrixRectangle.Left)
                markerPos.X = ColorSBMatrixRectangle.Left;
            else if (markerPos.X > ColorSBMatrixRectangle.Right - 1)
                markerPos.X = ColorSBMatrixRectangle.Right - 1;

            if (markerPos.Y < ColorSBMatrixRectangle.Top)
                markerPos.Y = ColorSBMatrixRectangle.Top;
            else if (markerPos.Y > ColorSBMatrixRectangle.Bottom - 1)
                markerPos.Y = ColorSBMatrixRectangle.Bottom - 1;

            MapPointToSB(new Point(x, y), out markedS, out markedB);

            if (markedS < 0)
                markedS = 0;
            else if (markedS > 100)
                markedS = 100;

            if (markedB < 0)
                markedB = 0;
            else if (markedB > 100)
                markedB = 100;

            RedrawForeground();
            GenerateUserPickedColorEvent();
        }

        private void ShiftMarker(MarkerShiftDir dir)
        {
            int deltaS = 0, deltaB = 0;

            switch (dir)
            {
                case MarkerShiftDir.Left:
                    if (markedS > 0) deltaS = -1;
                    break;
                
                case MarkerShiftDir.Right:
                    if (markedS < 100) deltaS = +1;
                    break;
                
                case MarkerShiftDir.Up:
                    if (markedB < 100) deltaB = +1;
                    break;
                
                case MarkerShiftDir.Down:
                    if (markedB > 0) deltaB = -1;
                    break;
            }

            if (deltaS != 0 || deltaB != 0)
            {
                markedS += deltaS;
                markedB += deltaB;

                var point = MapSBToPoint(markedS, markedB);

                if (deltaS != 0)
                    markerPos.X = point.X;
                if (deltaB != 0)
                    markerPos.Y = point.Y;

                RedrawForeground();
                GenerateUserPickedColorEvent();
            }
        }
        #endregion


        
        private void GenerateUserPickedColorEvent()
        {
            UserPickedColor?.Invoke(this, EventArgs.Empty);
        }
    }
}
