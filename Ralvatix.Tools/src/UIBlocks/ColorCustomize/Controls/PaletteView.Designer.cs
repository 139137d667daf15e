using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Palettes;
namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    [Designer(typeof(PaletteViewDesigner))]
    public class PaletteView : DoubleBufferedControl
    {
        #region Private enumerated types

        private enum ScrollingDir
        {
            Up,
            Down,
        }

        private enum CellFocusShiftDir
        {
            Left,
            Right,
            Up,
            Down,
            PageUp,
            PageDown,
            ToStart,
            ToEnd,
        }

        #endregion

        private readonly Size ChessCellSize = new Size(5, 5);
        private readonly Color FirstChessCellsColor = Color.Gray;
        private readonly Color SecondChessCellsColor = Color.White;

        private int topVisibleRow = 0;          //index of the top visible row
        private int selectedCellNum = 0;

        private Palette palette = new Palette();    //available colors
        private int popupCellNum = -1;

        private int paletteGridRows = 8;
        private int paletteGridCols = 8;

        private Graphics transformedGrfx;
        System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip tooltipColorName;

        public PaletteView()
        {
            InitializeComponent();

            transformedGrfx = CreateGraphics();
            InitializeTransformForPaletteGrid(transformedGrfx);
        }

        #region Public Properties

        public Palette Palette
        {
            get { return palette; }
            set
            {
                palette = (value == null) ? new Palette() : value;
                selectedCellNum = 0;
                topVisibleRow = 0;
                popupCellNum = -1;
                Redraw();
            }
        }

        public bool IsPaletteEmpty { get { return palette.ColorCount == 0; } }

        public PaletteColor PickedPaletteColor
        {
            get
            {
                if (IsPaletteEmpty) return PaletteColor.Empty;
                return (PaletteColor)palette[selectedCellNum].Clone();
            }
            set
            {
                if (IsPaletteEmpty) return;

                int cellNum = palette.IndexOf(value);
                if (cellNum != -1)
                {
                    selectedCellNum = cellNum;
                    ScrollToShowCell(selectedCellNum);
                }
            }
        }

        public int PaletteGridRows
        {
            get { return paletteGridRows; }
            set { if (value > 0) { paletteGridRows = value; InitializeTransformForPaletteGrid(transformedGrfx); Redraw(); } }
        }

        public int PaletteGridCols
        {
            get { return paletteGridCols; }
            set { if (value > 0) { paletteGridCols = value; InitializeTransformForPaletteGrid(transformedGrfx); Redraw(); } }
        }

        public int TopVisibleRow
        {
            get { return topVisibleRow; }
            set
            {
                topVisibleRow = value;
                popupCellNum = -1;
                HideColorNameToolTip();
                Redraw();
            }
        }

        public event EventHandler UserPickedPaletteColor;
        public event EventHandler PaletteGridScrolled;

        #endregion

        #region Private Properties

        private int TotalRows
        {
            get
            {
                if (IsPaletteEmpty) return 0;
                return (int)Math.Ceiling((double)palette.ColorCount / PaletteGridCols);
            }
        }

        #endregion

        #region Public Methods

        public bool IsPointBelongToAnyCell(Point point)
        {
            if (IsPaletteEmpty) return false;
            int row, col;
            MapPointToCellPos(point, out row, out col);
            int cellNum = CellPosToNum(row, col);
            return ((cellNum >= 0) && (cellNum < palette.ColorCount));
        }

        public void RenamePaletteColor(PaletteColor palcol, string newColorName)
        {
            int cellNum = palette.IndexOf(palcol);
            if (cellNum != -1)
            {
                palette[cellNum].Name = newColorName;
            }
        }

        public void ChangePaletteColor(PaletteColor palcol, Color newColor)
        {
            int cellNum = palette.IndexOf(palcol);
            if (cellNum != -1)
            {
                palette[cellNum].Color = newColor;
                if (IsCellVisible(cellNum))
                {
                    Redraw();
                }
            }
        }

        public void RemovePaletteColor(PaletteColor palcol)
        {
            palette.Remove(palcol);

            if (palette.ColorCount != 0)
            {
                if (selectedCellNum > palette.ColorCount - 1) selectedCellNum = palette.ColorCount - 1;
                FitTopVisibleRowToVisibleRegion(ref topVisibleRow);
            }

            popupCellNum = -1;
            HideColorNameToolTip();
            Redraw();
        }

        public void AddPaletteColor(PaletteColor palcol)
        {
            if (palette.Add(palcol))
            {
                selectedCellNum = palette.ColorCount - 1;

                int row, col;
                CellNumToPos(selectedCellNum, out row, out col);
                topVisibleRow = (row > (PaletteGridRows - 1)) ? (row - PaletteGridRows + 1) : 0;

                Redraw();
            }
        }

        #endregion

        #region Private Event Handling Methods

        private void PaletteView_GotFocus(object sender, EventArgs e) { RedrawForeground(); }

        private void PaletteView_LostFocus(object sender, EventArgs e) { RedrawForeground(); }

        private void PaletteView_Resize(object sender, EventArgs e)
        {
            // Mono scales the control inside InitializeComponent, before the constructor has made
            // the graphics; the constructor sets the transform itself.
            if (transformedGrfx == null) return;
            InitializeTransformForPaletteGrid(transformedGrfx);
            Redraw();
        }

        private void PaletteView_MouseMove(object sender, MouseEventArgs e)
        {
            PopupCellUnderPoint(e.Location);
            AssignColorNameToToolTipText();
        }

        private void PaletteView_MouseLeave(object sender, EventArgs e)
        {
            ResetPopupCell();
            HideColorNameToolTip();
        }

        private void PaletteView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left || e.Button == MouseButtons.Right)
            {
                SelectCellUnderPoint(e.Location);
            }
        }

        private void PaletteView_MouseWheel(object sender, MouseEventArgs e)
        {
            ScrollingDir dir = (e.Delta > 0) ? ScrollingDir.Up : ScrollingDir.Down;
            int scrollLines = Math.Abs(e.Delta) / SystemInformation.MouseWheelScrollDelta * SystemInformation.MouseWheelScrollLines;
            ScrollPaletteGrid(dir, scrollLines);
        }

        private void PaletteView_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left: ShiftCellFocus(CellFocusShiftDir.Left);	    break;
                case Keys.Right: ShiftCellFocus(CellFocusShiftDir.Right);   break;
                case Keys.Up: ShiftCellFocus(CellFocusShiftDir.Up);         break;
                case Keys.Down: ShiftCellFocus(CellFocusShiftDir.Down);     break;
                case Keys.PageUp: ShiftCellFocus(CellFocusShiftDir.PageUp); break;
                case Keys.PageDown: ShiftCellFocus(CellFocusShiftDir.PageDown);	break;
                case Keys.Home: ShiftCellFocus(CellFocusShiftDir.ToStart);  break;
                case Keys.End: ShiftCellFocus(CellFocusShiftDir.ToEnd);     break;
                default: break;
            }
        }

        #endregion

        #region Overridden Drawing Methods

        protected override void DrawBackground(Graphics grfx)
        {
            using (SolidBrush brushContext = new SolidBrush(BackColor))
            {
                grfx.FillRectangle(brushContext, ClientRectangle);
            }
            DrawPaletteGrid(grfx);
        }

        protected override void DrawForeground(Graphics grfx)
        {
            DrawSelectedCell(grfx);
            DrawPopupCell(grfx);
        }

        protected override Rectangle[] GetSavingBackFragments()
        {
            if (IsPaletteEmpty) return new Rectangle[] { };

            Rectangle rectSelced = new Rectangle(0, 0, 0, 0);
            if (IsCellVisible(selectedCellNum))
            {
                rectSelced = MapCellNumToRectangle(selectedCellNum);
                rectSelced.Width++;
                rectSelced.Height++;
            }

            Rectangle rectPopup = new Rectangle(0, 0, 0, 0);
            if ((popupCellNum != -1) && IsCellVisible(popupCellNum))
            {
                rectPopup = MapCellNumToRectangle(popupCellNum);
                rectPopup.Width++;
                rectPopup.Height++;
            }

            return new Rectangle[] { rectSelced, rectPopup };
        }
        #endregion

        #region Private Drawing Methods

        private void DrawPaletteGrid(Graphics grfx)
        {
            if (!IsPaletteEmpty)
            {
                Pen blackPen = new Pen(Color.Black, 0f);
                for (int i = topVisibleRow * PaletteGridCols, j = 0; (i < palette.ColorCount) && (j < PaletteGridRows * PaletteGridCols); ++i, ++j)
                {
                    Rectangle rect = MapCellNumToRectangle(i);
                    DrawColorRectangle(grfx, palette[i].Color, rect);
                    grfx.DrawRectangle(blackPen, rect);
                }
                blackPen.Dispose();
            }
        }

        private void DrawSelectedCell(Graphics grfx)
        {
            if (IsPaletteEmpty) return;
            if (!IsCellVisible(selectedCellNum)) return;
            if (selectedCellNum == popupCellNum) return;

            Rectangle rect = MapCellNumToRectangle(selectedCellNum);

            DrawColorRectangle(grfx, palette[selectedCellNum].Color, rect);

            rect.Width++;
            rect.Height++;
            ControlPaint.DrawBorder3D(grfx, rect, Border3DStyle.Sunken);

            rect.Inflate(-2, -2);
            ControlPaint.DrawBorder(grfx, rect, Color.White, ButtonBorderStyle.Solid);

            rect.Inflate(-1, -1);
            if (this.Focused)
            {
                ControlPaint.DrawFocusRectangle(grfx, rect, Color.White, Color.Black);
            }
            else
            {
                ControlPaint.DrawBorder(grfx, rect, Color.Gray, ButtonBorderStyle.Solid);
            }
        }

        private void DrawPopupCell(Graphics grfx)
        {
            if (IsPaletteEmpty) return;
            if ((popupCellNum == -1) || !IsCellVisible(popupCellNum)) return;

            Rectangle rect = MapCellNumToRectangle(popupCellNum);

            DrawColorRectangle(grfx, palette[popupCellNum].Color, rect);

            rect.Width++;
            rect.Height++;
            if (popupCellNum == selectedCellNum)
            {
                ControlPaint.DrawBorder3D(grfx, rect, Border3DStyle.Bump);
            }
            else
            {
                ControlPaint.DrawBorder3D(grfx, rect, Border3DStyle.Raised);
            }

            rect.Inflate(-2, -2);
            ControlPaint.DrawBorder(grfx, rect, Color.White, ButtonBorderStyle.Solid);

            if ((popupCellNum == selectedCellNum) && (this.Focused))
            {
                rect.Inflate(-1, -1);
                ControlPaint.DrawFocusRectangle(grfx, rect, Color.White, Color.Black);
            }
        }

        private void DrawColorRectangle(Graphics grfx, Color color, Rectangle rect)
        {
            using (var ChessBrushObj = new ChessBrush(ChessCellSize, FirstChessCellsColor, SecondChessCellsColor))
            {
                grfx.FillRectangle(ChessBrushObj.GetBrush(), rect);
            }

            using (Brush fillbrush = new SolidBrush(color))
            {
                grfx.FillRectangle(fillbrush, rect);
            }
        }

        #endregion

        #region Coordinate transformation methods

        private void InitializeTransformForPaletteGrid(Graphics grfx)
        {
            grfx.ResetTransform();

            grfx.ScaleTransform(
                (float)(ClientSize.Width - 1) / ((float)paletteGridCols),
                (float)(ClientSize.Height - 1) / ((float)paletteGridRows));
        }

        private Point MapCellPosToPoint(int row, int col)
        {
            PointF[] transPoint = new PointF[] { new PointF(col, row - topVisibleRow) };
            // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
            using (System.Drawing.Drawing2D.Matrix matrix = transformedGrfx.Transform) { matrix.TransformPoints(transPoint); }
            return new Point((int)transPoint[0].X, (int)transPoint[0].Y);
        }

        private void MapPointToCellPos(Point point, out int row, out int col)
        {
            PointF[] transPoint = new PointF[] { new PointF(point.X, point.Y) };
            // libgdiplus leaves Graphics.TransformPoints undone; the world matrix maps the same.
            using (System.Drawing.Drawing2D.Matrix matrix = transformedGrfx.Transform) { matrix.Invert(); matrix.TransformPoints(transPoint); }
            row = topVisibleRow + (int)Math.Floor(transPoint[0].Y);
            col = (int)Math.Floor(transPoint[0].X);
        }

        private Rectangle MapCellNumToRectangle(int cellNum)
        {
            int row, col;
            CellNumToPos(cellNum, out row, out col);

            Point pointLeftTop = MapCellPosToPoint(row, col);
            Point pointRightBottom = MapCellPosToPoint(row + 1, col + 1);

            return new Rectangle(
                pointLeftTop.X, pointLeftTop.Y,
                pointRightBottom.X - pointLeftTop.X,
                pointRightBottom.Y - pointLeftTop.Y);
        }

        private int CellPosToNum(int cellRow, int cellCol)
        {
            return cellRow * paletteGridCols + cellCol;
        }

        private void CellNumToPos(int cellNum, out int cellRow, out int cellCol)
        {
            cellRow = cellNum / paletteGridCols;
            cellCol = cellNum % paletteGridCols;
        }

        #endregion

        #region Helper Methods

        private bool IsCellVisible(int cellNum)
        {
            return ((cellNum >= (topVisibleRow) * paletteGridCols) &&
                    (cellNum < (topVisibleRow + paletteGridRows) * paletteGridCols));
        }

        private void SelectCellUnderPoint(Point point)
        {
            if (IsPaletteEmpty) return;

            int row, col;
            MapPointToCellPos(point, out row, out col);

            int cellNum = CellPosToNum(row, col);
            if ((col < PaletteGridCols) && (row < topVisibleRow + PaletteGridRows) && (cellNum < palette.ColorCount))
            {
                selectedCellNum = cellNum;
                RedrawForeground();
                GenerateUserPickedPaletteColorEvent();
            }
        }

        private void PopupCellUnderPoint(Point point)
        {
            if (IsPaletteEmpty) return;

            int row, col;
            MapPointToCellPos(point, out row, out col);

            int cellNum;
            if ((row < topVisibleRow) || (row >= TotalRows) || (row >= topVisibleRow + PaletteGridRows) || (col < 0) || (col >= PaletteGridCols))
            {
                cellNum = -1;
            }
            else
            {
                cellNum = CellPosToNum(row, col);
            }

            if (cellNum != popupCellNum)
            {
                popupCellNum = cellNum;

                if (popupCellNum > palette.ColorCount - 1)
                {
                    popupCellNum = -1;
                    HideColorNameToolTip();
                }

                RedrawForeground();
            }
        }

        private void ResetPopupCell()
        {
            if (IsPaletteEmpty) return;
            if (popupCellNum != -1)
            {
                popupCellNum = -1;
                RedrawForeground();
            }
        }

        private void ShiftCellFocus(CellFocusShiftDir dir)
        {
            if (IsPaletteEmpty) return;

            int cellNumNewValue = selectedCellNum;

            switch (dir)
            {
                case CellFocusShiftDir.Left:	cellNumNewValue--;												                break;
                case CellFocusShiftDir.Right:	cellNumNewValue++;												                break;
                case CellFocusShiftDir.Up:		cellNumNewValue -= paletteGridCols;								                break;
                case CellFocusShiftDir.Down:	cellNumNewValue += paletteGridCols;								                break;
                case CellFocusShiftDir.PageUp:	cellNumNewValue -= (PaletteGridRows - 1) * paletteGridCols;		                break;
                case CellFocusShiftDir.PageDown: cellNumNewValue += (PaletteGridRows - 1) * paletteGridCols;	                break;
                case CellFocusShiftDir.ToStart:	cellNumNewValue = 0;											                break;
                case CellFocusShiftDir.ToEnd:	cellNumNewValue = palette.ColorCount - 1;						                break;
                default: break;
            }

            if (cellNumNewValue < 0) cellNumNewValue = 0;
            else if (cellNumNewValue > palette.ColorCount - 1) cellNumNewValue = palette.ColorCount - 1;

            if (selectedCellNum != cellNumNewValue)
            {
                selectedCellNum = cellNumNewValue;
                ScrollToShowCell(selectedCellNum);
                GenerateUserPickedPaletteColorEvent();
            }
        }

        private void ScrollToShowCell(int showingCellNum)
        {
            if (IsCellVisible(showingCellNum))
            {
                RedrawForeground();
                return;
            }

            int targetRow, targetCol;
            CellNumToPos(showingCellNum, out targetRow, out targetCol);

            if (targetRow < topVisibleRow)	topVisibleRow = targetRow;
            else topVisibleRow = (targetRow > PaletteGridRows - 1) ? (targetRow - PaletteGridRows + 1) : 0;

            popupCellNum = -1;
            HideColorNameToolTip();
            Redraw();

            GeneratePaletteGridScrolledEvent();
        }

        private void ScrollPaletteGrid(ScrollingDir dir, int scrollLines)
        {
            int scrollInvariantTopVisibleRow = topVisibleRow;

            if (dir == ScrollingDir.Up)
                scrollInvariantTopVisibleRow -= scrollLines;
            else if (dir == ScrollingDir.Down)
                scrollInvariantTopVisibleRow += scrollLines;

            FitTopVisibleRowToVisibleRegion(ref scrollInvariantTopVisibleRow);

            if (topVisibleRow != scrollInvariantTopVisibleRow)
            {
                topVisibleRow = scrollInvariantTopVisibleRow;
                popupCellNum = -1;
                HideColorNameToolTip();
                Redraw();
                GeneratePaletteGridScrolledEvent();
            }
        }

        /*
         Make scrollInvariantTopVisibleRow-top visible row to be in nageborhood of totalViewableRows-gridRows
         */
        private void FitTopVisibleRowToVisibleRegion(ref int topVisRow)
        {
            if (topVisRow < 0)
            {
                topVisRow = 0;
            }
            else
            {
                int totalRows = TotalRows;
                if (totalRows > paletteGridRows)
                {
                    if (topVisRow > (totalRows - paletteGridRows))
                        topVisRow = totalRows - paletteGridRows;
                }
                else
                {
                    topVisRow = 0;
                }
            }
        }

        private void AssignColorNameToToolTipText()
        {
            if (popupCellNum != -1)
            {
                string popupCellColorName = palette[popupCellNum].Name;
                if (tooltipColorName.GetToolTip(this) != popupCellColorName)
                {
                    tooltipColorName.RemoveAll();
                    tooltipColorName.SetToolTip(this, popupCellColorName);
                }
            }
        }

        private void HideColorNameToolTip()
        {
            tooltipColorName.RemoveAll();
        }

        private void GenerateUserPickedPaletteColorEvent()
        {
            if (UserPickedPaletteColor != null)
            {
                UserPickedPaletteColor(this, EventArgs.Empty);
            }
        }

        private void GeneratePaletteGridScrolledEvent()
        {
            if (PaletteGridScrolled != null)
            {
                PaletteGridScrolled(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Destructor
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (transformedGrfx != null)
                {
                    transformedGrfx.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tooltipColorName = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // tooltipColorName
            // 
            this.tooltipColorName.AutoPopDelay = 5000;
            this.tooltipColorName.InitialDelay = 500;
            this.tooltipColorName.ReshowDelay = 500;
            // 
            // PaletteView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PaletteView";
            this.GotFocus += new System.EventHandler(this.PaletteView_GotFocus);
            this.LostFocus += new System.EventHandler(this.PaletteView_LostFocus);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.PaletteView_MouseWheel);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PaletteView_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PaletteView_MouseMove);
            this.Resize += new System.EventHandler(this.PaletteView_Resize);
            this.MouseLeave += new System.EventHandler(this.PaletteView_MouseLeave);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PaletteView_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion
    }

    #region Designer

    class PaletteViewDesigner : ControlDesigner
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
    #endregion

}
