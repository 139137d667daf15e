namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System.Drawing.Drawing2D;

    using System;
    using System.Drawing;

    /// <summary>
    /// 오프 스크린 버퍼 (Double Buffering)
    /// </summary>
    internal class OffscreenBuffer : IDisposable
    {
        /// <summary>
        /// 배경화면 유형
        /// </summary>
        private enum BackgroundFill
        {
            Color,  // 배경을 채울 때 단색을 사용합니다.
            Texture,// 배경을 채울 때 텍스처를 사용합니다.
        }

        /// <summary>
        /// The default is Color, so a new buffer fills with backColor until an image is assigned.
        /// </summary>
        private BackgroundFill backFill;    // 배경화면 유형
        private Color backColor;            // 배경 컬러
        private Image backImage;            // 배경 이미지
        private TextureBrush backImageBrush;// 배경 이미지에 대한 Texture Brush

        private Size size;                  // Offscreen 이미지의 크기
        private Bitmap offscreenBmp;        // 오프 스크린 이미지
        private Graphics offscreenGrfx;     // Canvas

        // Offscreen Buffering 이벤트를 처리하는 데 사용합니다.
        public event UpdateGraphicsEventHandler UpdateGraphics;

        /// <summary>
        /// 배경화면 컬러를 속성으로 사용할 수 있습니다.
        /// </summary>
        public Color BackColor
        {
            get { return backColor; }
            set
            {
                // Assigning a colour switches back from texture fill even while an image is still
                // stored.
                backFill = BackgroundFill.Color;
                backColor = value;
            }
        }

        /// <summary>
        /// 배경 이미지 
        /// </summary>
        public Image BackImage
        {
            get
            {
                // Returns null whenever colour fill is active, even if an image is stored.
                if (backFill != BackgroundFill.Texture)
                {
                    return null;
                }

                return backImage;
            }

            set
            {
                // Null only switches to colour fill; the stored image and brush stay until
                // replaced or disposed.
                if (value == null)
                {
                    backFill = BackgroundFill.Color;
                    return;
                }

                backFill = BackgroundFill.Texture;

                if (backImage != null)
                {
                    backImage.Dispose();
                }

                // A clone is kept so the caller may dispose its image right after assigning it.
                backImage = (Image)value.Clone();

                if (backImageBrush != null)
                {
                    backImageBrush.Dispose();
                }

                backImageBrush = new TextureBrush(backImage);
            }
        }

        /// <summary>
        /// 오프 스크린 이미지 크기
        /// </summary>
        public Size Size
        {
            get { return size; }
            // Every assignment, even of the same size, recreates the bitmap empty; the caller must
            // render again.
            set
            {
                size = value;
                DisposeOffscreenBuffer();
                CreateOffscreenBuffer(size);
            }
        }

        /// <summary>
        /// OffscreenBuffer 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="size">오프 스크린 이미지 크기</param>
        /// <param name="backColor">배경색</param>
        public OffscreenBuffer(Size size, Color backColor)
        {
            this.size = size;
            this.backColor = backColor;

            CreateOffscreenBuffer(size);
        }

        /// <summary>
        /// OffscreenBuffer에서 사용하는 자원을 해제합니다.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeOffscreenBuffer();

            if (backImage != null)
            {
                backImage.Dispose();
            }

            if (backImageBrush != null)
            {
                backImageBrush.Dispose();
            }
        }

        /// <summary>
        /// OffscreenBuffer을 만듭니다.
        /// </summary>
        /// <param name="size">OffscreenBuffer의 크기</param>
        private void CreateOffscreenBuffer(Size size)
        {
            // Width and height must be positive, or Bitmap throws ArgumentException. A new bitmap
            // is 32-bit ARGB and fully transparent until filled.
            offscreenBmp = new Bitmap(size.Width, size.Height);
            offscreenGrfx = Graphics.FromImage(offscreenBmp);
        }

        /// <summary>
        /// OffscreenBuffer에서 사용하는 자원을 해제합니다.
        /// </summary>
        private void DisposeOffscreenBuffer()
        {
            // Fields are nulled so a later Dispose or resize does not release them twice.
            if (offscreenBmp != null)
            {
                offscreenBmp.Dispose();
                offscreenBmp = null;
            }

            if (offscreenGrfx != null)
            {
                offscreenGrfx.Dispose();
                offscreenGrfx = null;
            }
        }

        /// <summary>
        /// 전달 된 Graphic 개체에 DoubleBuffering 이미지를 그립니다.
        /// </summary>
        /// <param name="grfx">현재 컨트롤의 Graphic 개체</param>
        /// <param name="invalidate">OffscreenBuffer는 배경 이미지를 그리는 Flag입니다.</param>
        public void DoDoubleBuffering(Graphics grfx, bool invalidate)
        {
            // Renders before copying so the target receives the new frame.
            OffscreenRender(invalidate);
            BlittingTo(grfx);
        }

        /// <summary>
        /// 전달 된 Graphic 개체에 DoubleBuffering 이미지를 그립니다.
        /// </summary>
        /// <param name="handle">destination control(focus)</param>
        /// <param name="invalidate">OffscreenBuffer는 배경 이미지를 그리는 Flag입니다.</param>
        public void DoDoubleBuffering(IntPtr handle, bool invalidate)
        {
            // The Graphics is created and released on every call and is never kept.
            using (Graphics grfx = Graphics.FromHwnd(handle))
            {
                DoDoubleBuffering(grfx, invalidate);
            }
        }

        /// <summary>
        /// OffscreenBuffer에 이미지를 쓰고 
        /// 잘못된 경우 전경 레이어 만 그립니다.
        /// </summary>
        /// <param name="invalidate">OffscreenBuffer는 배경 이미지를 그리는 Flag입니다.</param>
        public void OffscreenRender(bool invalidate)
        {
            // The container undoes any transform, clip or quality setting a handler changes,
            // before the next render.
            GraphicsContainer gs = offscreenGrfx.BeginContainer();

            // 배경 이미지를 그리기
            if (invalidate)
            {
                // Without invalidate the bitmap keeps its previous contents, so handlers must
                // erase what they replace.
                FillBackground();
            }

            // Offscreen Buffering 이벤트를 처리합니다.
            if (UpdateGraphics != null)
            {
                UpdateGraphics(this,
                    new UpdateGraphicsEventArgs(
                        offscreenGrfx,
                        new Rectangle(new Point(0, 0), offscreenBmp.Size),
                        invalidate));
            }

            offscreenGrfx.EndContainer(gs);
        }

        /// <summary>
        /// 배경화면 유형을 채울 수 있습니다.
        /// </summary>
        private void FillBackground()
        {
            if (backFill == BackgroundFill.Texture)
            {
                // The texture tiles from the buffer origin; an image smaller than the buffer
                // repeats.
                offscreenGrfx.FillRectangle(backImageBrush,
                    0, 0, size.Width, size.Height);
                return;
            }

            // Clear replaces pixels instead of blending, so a transparent backColor leaves
            // transparent pixels.
            offscreenGrfx.Clear(backColor);
        }

        /// <summary>
        /// 전체 DoubleBuffering 이미지 blitting을 그립니다.
        /// </summary>
        /// <param name="grfx">Blitting에 대한 전달된 Graphic 개체</param>
        public void BlittingTo(Graphics grfx)
        {
            grfx.DrawImage(offscreenBmp, 0, 0);
        }

        /// <summary>
        /// 부분 DoubleBuffering 이미지 blitting을 그립니다.
        /// </summary>
        /// <param name="grfx">Blitting에 대한 전달된 Graphic 개체</param>
        /// <param name="clipRectangle">Blitting에 대한 직사각형</param>
        public void BlittingTo(Graphics grfx, Rectangle clipRectangle)
        {
            // The same rectangle serves as source and destination, so nothing is moved or scaled.
            grfx.DrawImage(
                offscreenBmp,
                clipRectangle,
                clipRectangle,
                GraphicsUnit.Pixel);
        }

        /// <summary>
        /// 부분 DoubleBuffering 이미지 blitting을 그립니다.
        /// </summary>
        /// <param name="destOffbuf">The destination offbuf</param>
        /// <param name="clipRectangle">Blitting에 대한 직사각형</param>
        public void BlittingTo(OffscreenBuffer destOffbuf, Rectangle clipRectangle)
        {
            // Draws into the other buffer's canvas at the same coordinates; parts outside the
            // destination bitmap are clipped.
            destOffbuf.offscreenGrfx.DrawImage(
                offscreenBmp,
                clipRectangle,
                clipRectangle,
                GraphicsUnit.Pixel);
        }
    }
}
