namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    using System.Drawing;

    /// <summary>
    /// Offscreen Buffering Graphics 개체를 그리는 데 사용합니다.
    /// </summary>
    internal struct UpdateGraphicsEventArgs
    {
        /// <summary>
        /// Graphics is the offscreen canvas, usable only while the handler runs.
        /// </summary>
        private Graphics grfx;
        private Rectangle clipRect;
        private bool invalidate;

        public Graphics Graphics
        {
            get { return grfx; }
        }

        /// <summary>
        /// OffscreenRender always passes the whole buffer here.
        /// </summary>
        public Rectangle ClipRectangle
        {
            get { return clipRect; }
        }

        /// <summary>
        /// True means the background was just refilled; false means the previous frame is still in
        /// the buffer.
        /// </summary>
        public bool Invalidate
        {
            get { return invalidate; }
        }

        /// <summary>
        /// UpdateGraphicsEventArgs 클래스의 새 인스턴스를 초기화합니다.
        /// </summary>
        /// <param name="grfx">Graphics 개체</param>
        /// <param name="clipRect">클리핑 사각형</param>
        /// <param name="invalidate">배경을 다시 그리는지를 확인</param>
        public UpdateGraphicsEventArgs(Graphics grfx, Rectangle clipRect, bool invalidate)
        {
            this.grfx = grfx;
            this.clipRect = clipRect;
            this.invalidate = invalidate;
        }
    }
}
