namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System;

    using System.Drawing;
    using System.Drawing.Drawing2D;

    /// <summary>
    /// Transparent Mask를 그릴 때 사용합니다. 
    ///
    /// 1. Message: ChessBrush 클래스를 사용할 때 주의해야할 점은 Dispose() 입니다. 
    /// ChessBrush 클래스는 Brush 사용을 Background 내부적으로 관리하기 때문입니다.
    /// 
    /// 2. GetBrush() method:
    /// 그래픽 개체를 채우는 데 사용하기 위해 호출되는 메서드입니다. 
    /// </summary>
    internal class ChessBrush : ICloneable, IDisposable
    {
        private Size cellSize;
        private Color clr1;
        private Color clr2;
        /// <summary>
        /// Single brush owned by this instance; every GetBrush call returns it.
        /// </summary>
        private TextureBrush chessBrush;

        public int CellWidth { get { return cellSize.Width; } }
        public int CellHeight { get { return cellSize.Height; } }
        public Color Color1 { get { return clr1; } }
        public Color Color2 { get { return clr2; } }

        public ChessBrush(Size cellSize, Color color1, Color color2)
            : this(cellSize.Width, cellSize.Height, color1, color2)
        {
        }

        public ChessBrush(int cellWidth, int cellHeight, Color color1, Color color2)
        {
            cellSize.Width = cellWidth;
            cellSize.Height = cellHeight;
            clr1 = color1;
            clr2 = color2;

            // 출력 이미지를 생성합니다.
            Bitmap bitmap = new Bitmap(cellWidth * 2, cellHeight * 2); // (x*2, y*2) 메모리 할당
            Graphics grfx = Graphics.FromImage(bitmap);                     // Image 생성
            SolidBrush brush1 = new SolidBrush(color1);             // color1 에 Brush 을 생성합니다.
            SolidBrush brush2 = new SolidBrush(color2);             // color2 에 Brush 을 생성합니다.

            // 이미지의 전체 크기에 color2 배경을 채웁니다.
            grfx.FillRectangle(brush2, 0, 0, cellWidth * 2, cellHeight * 2);
            // 첫 번째 크기의 이미지 크기에 color1 배경색을 채웁니다.
            grfx.FillRectangle(brush1, 0, 0, cellWidth, cellHeight);

            // Chess 방식으로 이미지의 두 번째 크기 이미지에 color1 배경색을 채웁니다.
            grfx.FillRectangle(brush1, cellWidth, cellHeight, cellWidth, cellHeight);

            chessBrush = new TextureBrush(bitmap);
            bitmap.Dispose();
            grfx.Dispose();
            brush1.Dispose();
            brush2.Dispose();
        }

        public virtual object Clone()
        {
            // Builds a new texture, so the clone can be disposed independently.
            return new ChessBrush(cellSize, clr1, clr2);
        }

        public void Dispose()
        {
            if (chessBrush != null)
            {
                chessBrush.Dispose();
            }
        }

        /// <summary>
        /// Callers must not dispose the returned brush, and must not use it after this object is
        /// disposed.
        /// </summary>
        public Brush GetBrush()
        {
            return chessBrush;
        }
    }
}
