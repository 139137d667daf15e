namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System.Collections;

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// DoubleBuffering을 사용하는 사용자 컨트롤입니다.
    /// 이 컨트롤을 사용하여 DoubleBuffering 컨트롤을 만들 수 있습니다.
    /// 컨트롤은 배경과 전경 이미지로 구성됩니다.
    /// 배경 이미지는 가끔 렌더링하며 전경 이미지는 항상 렌더링해야 합니다.
    /// </summary>
    public class DoubleBufferedControl : UserControl
    {
        /// <summary>
        /// 컨트롤이 처음으로 렌더링되는지를 저장합니다.
        /// </summary>
        private bool bFirstPaint = true;

        /// <summary>
        /// DoubleBuffering에 관한 정보를 저장합니다.
        /// </summary>
        private OffscreenBuffer offbuf;
        /// <summary>
        /// 전경을 업데이트할 때 필요한 배경을 저장하는 데 사용합니다.
        /// </summary>
        private OffscreenBuffer offbufSavedBack;

        /// <summary>
        /// 필수 디자이너 변수입니다.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 백그라운드 프래그먼트 사각형을 저장합니다.
        /// </summary>
        private ArrayList listSavedBackFragmentRects = new ArrayList();

        /// <summary>
        /// DoubleBufferedControl 컨트롤의 새 인스턴스를 초기화합니다.
        /// </summary>
        public DoubleBufferedControl()
        {
            InitializeComponent();

            // Both buffers start at the client size so fragment rectangles line up pixel for pixel
            // between them.
            offbufSavedBack = new OffscreenBuffer(this.ClientSize, this.BackColor);

            offbuf = new OffscreenBuffer(this.ClientSize, this.BackColor);
            // Rendering reaches the subclass only through this handler, whether it is a full or a
            // foreground-only pass.
            offbuf.UpdateGraphics += UpdateControl;
        }

        #region 구성 요소 디자이너에서 생성한 코드
        /// <summary> 
        /// 디자이너 지원에 필요한 메서드입니다. 
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마세요.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DoubleBufferedControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DoubleBufferedControl";
            this.Paint += DoubleBufferedCtrl_Paint;
            this.SizeChanged += DoubleBufferedCtrl_SizeChanged;
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// 필요한 경우 표준 정리를 수행합니다.
        /// </summary>
        /// <param name="disposing">관리되는 자원을 삭제해야 하는 경우 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (offbuf != null)
                {
                    offbuf.Dispose();
                }

                if (offbufSavedBack != null)
                {
                    offbufSavedBack.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Paint 이벤트를 처리합니다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터</param>
        private void DoubleBufferedCtrl_Paint(object sender, PaintEventArgs e)
        {
            // The transparency backdrop is captured only on the first paint, so later changes
            // behind the control are not picked up.
            if (bFirstPaint)
            {
                // Only a fully transparent BackColor (alpha 0) triggers the screen capture;
                // partial alpha keeps the plain colour fill.
                if (this.BackColor.A == 0)
                {
                    SpecifyBackImageForTransparency();
                }

                bFirstPaint = false;
            }

            // Paint never renders; it copies what Redraw or RedrawForeground last left in the
            // buffer, limited to the invalid area.
            offbuf.BlittingTo(e.Graphics, e.ClipRectangle);
        }

        /// <summary>
        /// SizeChanged 이벤트를 처리합니다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터</param>
        private void DoubleBufferedCtrl_SizeChanged(object sender, EventArgs e)
        {
            // InitializeComponent attaches this handler before the buffers exist, so a size change
            // raised during construction must be ignored.
            if (offbuf != null && offbufSavedBack != null)
            {
                offbufSavedBack.Size = this.ClientSize;
                offbuf.Size = this.ClientSize;
                // Resizing recreates both bitmaps empty, so a full redraw is needed to refill
                // them.
                Redraw();
            }
        }

        /// <summary>
        /// 배경 및 전경을 다시 렌더링합니다.
        /// </summary>
        protected void Redraw()
        {
            // Draws straight to the window through its handle, outside any Paint event.
            offbuf.DoDoubleBuffering(this.Handle, true);
        }

        /// <summary>
        /// 전경을 다시 그립니다.
        /// </summary>
        protected void RedrawForeground()
        {
            // Only pixels inside the rectangles from GetSavingBackFragments are erased before
            // drawing; anything the foreground draws outside them stays from earlier frames.
            offbuf.DoDoubleBuffering(this.Handle, false);
        }

        /// <summary>
        /// 투명을 위해 배경 이미지를 지정합니다.
        /// </summary>
        private void SpecifyBackImageForTransparency()
        {
            // Copies the screen pixels currently under the client area to act as a static
            // backdrop.
            Bitmap image = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
            Graphics grfx = Graphics.FromImage(image);
            Point pt = this.PointToScreen(new Point(0, 0));
            grfx.CopyFromScreen(pt, new Point(0, 0), this.ClientSize);

            // 정적 배경 Buffer
            offbufSavedBack.BackImage = image;
            // 최종 결과 표시를 위해 offbuf 에 Background 추가
            offbuf.BackImage = image;

            // 전체 다시 그리기
            Redraw();

            // Safe to dispose here because BackImage stores its own clone in each buffer.
            image.Dispose();
            grfx.Dispose();
        }

        /// <summary>
        /// 전경을 업데이트할 때 호출됩니다.
        /// </summary>
        /// <param name="sender">이벤트를 발생시킨 개체</param>
        /// <param name="e">이벤트 데이터</param>
        private void UpdateControl(object sender, UpdateGraphicsEventArgs e)
        {
            // Invalidate is true only for Redraw, meaning the background was just refilled.
            if (e.Invalidate)
            {
                Update(e.Graphics);
                return;
            }

            UpdateForeground(e.Graphics);
        }

        /// <summary>
        /// 전경 및 배경을 업데이트합니다.
        /// </summary>
        /// <param name="grfx"></param>
        private void Update(Graphics grfx)
        {
            // Fragments must be saved after the background is drawn and before the foreground,
            // otherwise the saved pieces would contain foreground pixels.
            DrawBackground(grfx);
            SaveBackFragments();
            DrawForeground(grfx);
        }

        /// <summary>
        /// 전경만 업데이트합니다.
        /// </summary>
        /// <param name="grfx"></param>
        private void UpdateForeground(Graphics grfx)
        {
            // Restoring first erases the previous foreground; saving again picks up rectangles
            // that may have changed since the last pass.
            RestoreBackFragments();
            SaveBackFragments();
            DrawForeground(grfx);
        }

        /// <summary>
        /// 백그라운드 Fragment를 저장합니다.
        /// </summary>
        private void SaveBackFragments()
        {
            // The list is replaced, not extended, so only rectangles of the latest pass are
            // restored next time.
            listSavedBackFragmentRects.Clear();
            System.Drawing.Rectangle[] arrySavingBackFragmentRects = GetSavingBackFragments();

            foreach (Rectangle rect in arrySavingBackFragmentRects)
            {
                listSavedBackFragmentRects.Add(rect);
                // 1. Foreground 는 Background 이미지를 사용하며, Background 는 항상 Backing Store 를 유지됩니다.
                // 2. offbuf 는 offbufSavedBack 와 오버랩되며 Scene 을 렌더링 합니다.
                // 3. 점은 배경 사각형을 추출합니다.
                // 4. offbuf 에 Foreground 가 없습니다.
                // 5. offbuf 는 여전히 Backing Store 입니다.
                offbuf.BlittingTo(offbufSavedBack, rect);
            }
        }

        /// <summary>
        /// 백그라운드 Fragment를 복원합니다.
        /// </summary>
        private void RestoreBackFragments()
        {
            foreach (Rectangle rect in listSavedBackFragmentRects)
            {
                // 1. offbufSavedBack 은 offbufSavedBack 중 일부를 오버랩하여 사각형을 가집니다.
                // 2. offbuf 는 Foreground 가 있으며, offbuf 내의 이전 값을 대체합니다.
                offbufSavedBack.BlittingTo(offbuf, rect);
            }
        }

        /// <summary>
        /// 배경을 그릴 때 호출됩니다.
        /// </summary>
        /// <param name="grfx">Canvas</param>
        protected virtual void DrawBackground(Graphics grfx)
        {
        }

        /// <summary>
        /// 전경을 그릴 때 호출됩니다.
        /// </summary>
        /// <param name="grfx">Canvas</param>
        protected virtual void DrawForeground(Graphics grfx)
        {
        }

        /// <summary>
        /// 백그라운드 Fragment를 저장할 때 호출됩니다.
        /// </summary>
        /// <returns>백그라운드 Fragment 사각형 목록</returns>
        protected virtual Rectangle[] GetSavingBackFragments()
        {
            // With no rectangles nothing is saved or restored, and RedrawForeground draws over the
            // previous frame.
            return new Rectangle[] { };
        }
    }
}
