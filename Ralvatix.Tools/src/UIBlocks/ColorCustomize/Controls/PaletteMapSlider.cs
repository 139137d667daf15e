/*
 * Draws a palette as a vertical strip of color bands with an arrow marker beside it, and lets the
 * user move the marker by mouse drag, wheel or keys to choose which part of a paged palette view
 * is shown. The strip appears only when the palette holds more colors than one page (LinesPerPage
 * × ColorsPerLine). Marker positions snap to discrete levels, one for each possible top visible
 * line. Every user move that changes the marker updates markedColorNum and topVisibleLine together
 * and raises PaletteMapScrolled, while setting TopVisibleLine from outside moves the marker
 * without raising it. Drawing uses a world transform in which one color index is one unit of
 * height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    [Designer(typeof(PaletteMapSliderDesigner))]
    public class PaletteMapSlider : DoubleBufferedControl
    {
        /// <summary>
        /// Kinds of marker step that ShiftMarker accepts from the keyboard and the mouse wheel.
        /// </summary>
        private enum MarkerShiftDir: int
        {
            LineUp = 0,
            LineDown = 1,
            PageUp = 2,
            PageDown = 3,
            ToStart = 4,
            ToEnd = 5
        };

        private const int ArrowWidth = 8;
        /// <summary>
        /// Half of this height, 16, is the top margin of the map rectangle and also the distance
        /// from the arrow box's top to its tip.
        /// </summary>
        private const int ArrowHeight = 32;

        private readonly Color ArrowColor = Color.Black;

        private Palette palette = null;
        /// <summary>
        /// Index of the color the arrow points at; after each user move it is a leveled value from
        /// LevelColorNum.
        /// </summary>
        private int markedColorNum = 0;
        private int topVisibleLine = 0;
        /// <summary>
        /// True when no map is needed; the mouse, key and drawing paths then do nothing. It starts
        /// false, and every setter that recomputes it yields true for a null palette.
        /// </summary>
        private bool hidden = false;
        private bool markerDragging = false;
        /// <summary>
        /// Area of the color strip in client pixels, recomputed on every size change.
        /// </summary>
        private Rectangle PaletteMapRectangle;

        public event EventHandler PaletteMapScrolled;



        // Public properties 
        public Palette Palette
        {
            get { return palette; }
            set
            {
                // Assigning a palette resets both the marker and the top line to the start.
                palette = value;
                markedColorNum = 0;
                topVisibleLine = 0;
                hidden = !PaletteNeedMap(palette);
                this.Redraw();
            }
        }
        private int colorsPerLine = 1;

        public int ColorsPerLine
        {
            get { return colorsPerLine; }
            set
            {
                colorsPerLine = value;
                // A layout change only recomputes visibility and redraws; the marker and top line
                // keep their old values.
                hidden = !PaletteNeedMap(palette);
                this.Redraw();
            }
        }

        private int linesPerPage = 1;

        public int LinesPerPage
        {
            get { return linesPerPage; }
            set
            {
                linesPerPage = value;
                hidden = !PaletteNeedMap(palette);
                this.Redraw();
            }
        }

        public int TopVisibleLine
        {
            get { return topVisibleLine; }
            set
            {
                // Ignored while there is no palette or no map to show.
                if (palette == null || hidden == true)
                {
                    return;
                }

                topVisibleLine = value;
                markedColorNum = GetLeveledColorNumByTopVisibleLine(topVisibleLine);
                // Unlike mouse and key moves, this path raises no PaletteMapScrolled.
                this.RedrawForeground();
            }
        }



        public PaletteMapSlider()
        {
            InitializeComponent();

            // The map rectangle depends on the client size, so it is computed once here and again
            // in the SizeChanged handler.
            DeterminePaletteMapRectangle();
        }

        public void ChangePaletteColor(PaletteColor palcol, Color newColor)
        {
            int n = palette.IndexOf(palcol);
            // A color that is not in the palette (IndexOf gives -1) is ignored.
            if (n != -1)
            {
                palette[n].Color = newColor;
                this.Redraw();
            }
        }

        public void RemovePaletteColor(PaletteColor palcol)
        {
            palette.Remove(palcol);
            // Keeps the marker inside the shortened palette, e.g. with 10 colors and the marker on
            // 9, a removal leaves it on 8; it is not re-leveled here.
            if (markedColorNum > palette.ColorCount - 1)
            {
                markedColorNum = palette.ColorCount - 1;
            }
            hidden = !PaletteNeedMap(palette);
            this.Redraw();
        }

        public void AddPaletteColor(PaletteColor palcol)
        {
            // Only a successful Add moves the marker to the last index; with a visible map it is
            // then snapped to a level, which also sets topVisibleLine.
            if (palette.Add(palcol) == true)
            {
                markedColorNum = palette.ColorCount - 1;
                hidden = !PaletteNeedMap(palette);
                if (hidden == false)
                {
                    LevelColorNum(ref markedColorNum, out topVisibleLine);
                }
                else
                {
                    topVisibleLine = 0;
                }
                this.Redraw();
            }
        }


        // Events processing

        private void PaletteMapSlider_SizeChanged(object sender, EventArgs e)
        {
            DeterminePaletteMapRectangle();
            this.Redraw();
        }

        private void PaletteMapSlider_MouseDown(object sender, MouseEventArgs e)
        {
            if (palette == null || hidden == true)
            {
                return;
            }

            if (e.Button == MouseButtons.Left && markerDragging == false)
            {
                markerDragging = true;
                // Capturing the mouse keeps MouseMove and MouseUp arriving while the drag leaves
                // the control.
                this.Capture = true;
                this.Cursor = Cursors.Cross;

                MoveMarkerToYPos(e.Y);
            }
        }

        private void PaletteMapSlider_MouseUp(object sender, MouseEventArgs e)
        {
            if (palette == null || hidden == true)
            {
                return;
            }

            if (e.Button == MouseButtons.Left && markerDragging == true)
            {
                markerDragging = false;
                this.Capture = false;
                this.Cursor = Cursors.Default;
            }
        }

        private void PaletteMapSlider_MouseMove(object sender, MouseEventArgs e)
        {
            if (palette == null || hidden == true)
            {
                return;
            }

            if (e.Button == MouseButtons.Left && markerDragging == true)
            {
                MoveMarkerToYPos(e.Y);
            }
        }

        private void PaletteMapSlider_MouseWheel(object sender, MouseEventArgs e)
        {
            if (palette == null || hidden == true)
            {
                return;
            }

            // A positive wheel delta moves one line up; zero or negative moves one line down.
            MarkerShiftDir dir = (e.Delta > 0 ? MarkerShiftDir.LineUp : MarkerShiftDir.LineDown);
            ShiftMarker(dir);
        }

        private void PaletteMapSlider_KeyDown(object sender, KeyEventArgs e)
        {
            if (palette == null || hidden == true)
            {
                return;
            }

            switch (e.KeyCode)
            {
                case Keys.Up: ShiftMarker(MarkerShiftDir.LineUp); break;
                case Keys.Down: ShiftMarker(MarkerShiftDir.LineDown); break;
                case Keys.PageUp: ShiftMarker(MarkerShiftDir.PageUp); break;
                case Keys.PageDown: ShiftMarker(MarkerShiftDir.PageDown); break;
                case Keys.Home: ShiftMarker(MarkerShiftDir.ToStart); break;
                case Keys.End: ShiftMarker(MarkerShiftDir.ToEnd); break;
            }
        }


        // UI drawing

        protected override void DrawBackground(Graphics grfx)
        {
            DrawPaletteMap(grfx);
        }

        protected override void DrawForeground(Graphics grfx)
        {
            DrawSlider(grfx);
        }

        protected override Rectangle[] GetSavingBackFragments()
        {
            // No arrow is drawn in this state, so no rectangle is reported.
            if (palette == null || hidden == true)
            {
                return new Rectangle[0];
            }

            Rectangle arrowRect;
            MapColorNumToSliderDims(markedColorNum, out arrowRect);

            return new Rectangle[] { arrowRect };
        }

        private void DrawPaletteMap(Graphics grfx)
        {
            // Before any Palette, ColorsPerLine or LinesPerPage assignment, hidden is still false
            // with a null palette, and only a border is drawn.
            if (palette == null && hidden == false)
            {
                using (Pen pen = new Pen(Color.Black, 0))
                {
                    grfx.DrawRectangle(pen, 0, 0, this.ClientSize.Width - 1,
                        this.ClientSize.Height - 1);
                }
            }
            else if (hidden == false)
            {
                GraphicsContainer container = grfx.BeginContainer();

                InitializeTransformForPaletteMap(grfx);

                // In the transformed space, color i fills the band from y = i to y = i + 1.
                for(int i = 0; i < palette.ColorCount; i++)
                {
                    SolidBrush brush = new SolidBrush(palette[i].Color);
                    grfx.FillRectangle(brush, 0, i, PaletteMapRectangle.Width, 1);
                    brush.Dispose();
                }

                grfx.EndContainer(container);
            }
        }

        private void DrawSlider(Graphics grfx)
        {
            if (palette == null || hidden == true)
            {
                return;
            }

            Rectangle rectArrow;
            MapColorNumToSliderDims(markedColorNum, out rectArrow);

            using (SolidBrush brush = new SolidBrush(ArrowColor))
            {
                // The triangle's tip is at the arrow box's left edge, vertically centered,
                // pointing at the strip; the fourth point repeats the tip to close the shape.
                Point mid = new Point(rectArrow.Left, (rectArrow.Top + rectArrow.Bottom) / 2);

                Point[] pts = new Point[4]
                    {
                        mid, 
                        new Point(rectArrow.Right, rectArrow.Top),
                        new Point(rectArrow.Right, rectArrow.Bottom),
                        mid
                    };

                grfx.FillPolygon(brush, pts);
            }
        }

        private void InitializeTransformForPaletteMap(Graphics grfx)
        {
            grfx.TranslateTransform(PaletteMapRectangle.Left, PaletteMapRectangle.Top);
            // The scale makes ColorCount units fill Height - 1 pixels, e.g. a height of 101 with
            // 50 colors gives 2 pixels per color, with index 0 at the rectangle's top, 16 pixels
            // down.
            grfx.ScaleTransform(1, (float)(PaletteMapRectangle.Height - 1) / palette.ColorCount);
        }

        private int MapColorNumToYPos(int colorNum)
        {
            // A temporary Graphics is made only to carry the map transform; the resulting pixel y
            // is truncated to int.
            Graphics expGrfx = CreateGraphics();
            InitializeTransformForPaletteMap(expGrfx);

            PointF[] pts = new PointF[1] { new PointF(0, colorNum) };

            // Maps world (color index) to device pixels; MapYPosToColorNum does the reverse.
            // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
            using (Matrix matrix = expGrfx.Transform) { matrix.TransformPoints(pts); }
            expGrfx.Dispose();
            return (int)pts[0].Y;
        }

        private int MapYPosToColorNum(int ypos)
        {
            // The inverted map transform turns a pixel y into a fractional index, truncated toward
            // zero by the cast, so a point just above the strip still gives 0; callers clamp the
            // rest.
            Graphics expGrfx = Graphics.FromHwnd(this.Handle);
            InitializeTransformForPaletteMap(expGrfx);

            PointF[] pts = new PointF[1] { new PointF(0, ypos) };

            // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
            using (Matrix matrix = expGrfx.Transform) { matrix.Invert(); matrix.TransformPoints(pts); }
            expGrfx.Dispose();
            return (int)pts[0].Y;
        }

        private void MapColorNumToSliderDims(int colorNum, out Rectangle rectArrow)
        {
            int ypos = MapColorNumToYPos(colorNum);
            
            // The arrow box starts one pixel right of the strip and is centered vertically on the
            // color's y, e.g. ypos 40 gives a box from 24 to 56.
            rectArrow = new Rectangle(PaletteMapRectangle.Right + 1, ypos - 16,
                            ArrowWidth, ArrowHeight);
        }


        // Slider movings processing

        private void MoveMarkerToYPos(int y)
        {
            // The pointer position is turned into an index, clamped to the palette, then snapped
            // to the nearest level.
            int colorNum = MapYPosToColorNum(y);

            if (colorNum < 0)
            {
                colorNum = 0;
            }
            else if (colorNum > palette.ColorCount - 1)
            {
                colorNum = palette.ColorCount - 1;
            }

            int topVisLine;
            LevelColorNum(ref colorNum, out topVisLine);

            // Small drags that snap back to the current level redraw nothing and raise no event.
            if (markedColorNum != colorNum)
            {
                markedColorNum = colorNum;
                topVisibleLine = topVisLine;

                RedrawForeground();
                GeneratePaletteMapScrolledEvent();
            }
        }

        private void ShiftMarker(MarkerShiftDir dir)
        {
            int colorNum = markedColorNum;

            switch (dir)
            {
                case MarkerShiftDir.LineUp:
                    // One line step is the number of colors per level, rounded up to a whole
                    // number.
                    colorNum -= (int)Math.Ceiling(GetColorNumberPerLevel());
                    break;
                case MarkerShiftDir.LineDown:
                    colorNum += (int)Math.Ceiling(GetColorNumberPerLevel());
                    break;
                case MarkerShiftDir.PageUp:
                    // A page is the per-level step times LinesPerPage - 1, truncated, e.g. a step
                    // of 10 with 3 lines per page moves 20 colors.
                    colorNum -= (int)GetNumberCountToScrollPage();
                    break;
                case MarkerShiftDir.PageDown:
                    colorNum += (int)GetNumberCountToScrollPage();
                    break;
                case MarkerShiftDir.ToStart:
                    colorNum = 0;
                    break;
                case MarkerShiftDir.ToEnd:
                    colorNum = palette.ColorCount - 1;
                    break;
            }

            // Clamping before leveling lets Home and End and overshooting steps land on the first
            // or last level.
            if (colorNum < 0)
            {
                colorNum = 0;
            }
            else if (colorNum > palette.ColorCount - 1)
            {
                colorNum = palette.ColorCount - 1;
            }

            int topVisLine;
            LevelColorNum(ref colorNum, out topVisLine);

            if (markedColorNum != colorNum)
            {
                markedColorNum = colorNum;
                topVisibleLine = topVisLine;

                RedrawForeground();
                GeneratePaletteMapScrolledEvent();
            }
        }

        private void LevelColorNum(ref int colorNum, out int topVisLine)
        {
            int levelAmout = GetLevelAmout();
            float step = GetColorNumberPerLevel();
            int level = (int)Math.Round(colorNum / step);
            colorNum = (int)(level * step);

            if (colorNum > palette.ColorCount - 1)
            {
                colorNum = palette.ColorCount - 1;
            }

            topVisLine = level;
        }

        /// <summary>
        /// Reverse of LevelColorNum: level times step, truncated and clamped to the last index.
        /// </summary>
        private int GetLeveledColorNumByTopVisibleLine(int topVisLine)
        {
            int level = topVisLine;

            float step = GetColorNumberPerLevel();
            int colorNum = (int)(level * step);
            if (colorNum > palette.ColorCount - 1)
            {
                colorNum = palette.ColorCount - 1;
            }

            return colorNum;
        }

        private int GetLevelAmout()
        {
            // Count of distinct top lines: total lines minus page lines plus one, e.g. 20 colors,
            // 4 per line, 3 lines per page give 5 - 3 + 1 = 3.
            return (int)Math.Ceiling((double)palette.ColorCount / (double)colorsPerLine) - linesPerPage + 1;
        }

        /// <summary>
        /// Spreads the color count, rounded up to whole lines, over levelAmount - 1 gaps, so level
        /// 0 maps to index 0 and the last level reaches the end. Examples: 20 colors in 3 levels
        /// give 20 / 2 = 10; 22 colors at 4 per line round up to 24, and 24 / 3 = 8. While the map
        /// is shown, PaletteNeedMap ensures at least two levels, so the divisor is at least 1.
        /// </summary>
        private float GetColorNumberPerLevel()
        {
            int levelAmount = GetLevelAmout();
            float colorsPerLevel;
            if (palette.ColorCount % colorsPerLine == 0)
            {
                colorsPerLevel = (float)palette.ColorCount / (float)(levelAmount - 1);
            }
            else
            {
                colorsPerLevel = (float)(palette.ColorCount + colorsPerLine - 
                    palette.ColorCount % colorsPerLine) / 
                    (float)(levelAmount - 1);
            }
           return colorsPerLevel;
        }

        private float GetNumberCountToScrollPage()
        {
            return GetColorNumberPerLevel() * (linesPerPage - 1);
        }

        private void DeterminePaletteMapRectangle()
        {
            // The strip starts 16 pixels down and is ArrowHeight shorter, leaving half an arrow
            // above the first color and below the last; the right ArrowWidth pixels hold the
            // arrow.
            PaletteMapRectangle = new Rectangle(
                0, 16, this.ClientSize.Width - ArrowWidth, this.ClientSize.Height - ArrowHeight);
        }

        private bool PaletteNeedMap(Palette palette)
        {
            // A map is needed only when the colors exceed one page, e.g. with 3 lines of 4 colors,
            // a palette of 13 colors or more.
            return (palette != null && palette.ColorCount > linesPerPage * colorsPerLine);
        }

        private void GeneratePaletteMapScrolledEvent()
        {
            // The event carries no data; the new position is available through TopVisibleLine.
            if (PaletteMapScrolled != null)
            {
                PaletteMapScrolled(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        
        
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PaletteMapSlider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PaletteMapSlider";
            this.SizeChanged += new System.EventHandler(this.PaletteMapSlider_SizeChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PaletteMapSlider_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PaletteMapSlider_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PaletteMapSlider_MouseUp);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.PaletteMapSlider_MouseWheel);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PaletteMapSlider_KeyDown);

            this.ResumeLayout(false);
        }
    }




    // The editor: fill client area with control color and draw a border only
    internal class PaletteMapSliderDesigner : ControlDesigner
    {
        protected override void OnPaintAdornments(PaintEventArgs pe)
        {
            Rectangle rect = new Rectangle(0, 0, Control.ClientSize.Width - 1, Control.ClientSize.Height - 1);

            using (SolidBrush brush = new SolidBrush(SystemColors.Control))
            {
                pe.Graphics.FillRectangle(brush, rect);
            }

            using (Pen pen = new Pen(Color.Black))
            {
                pe.Graphics.DrawRectangle(pen, rect);
            }
        }
    }
}
