/*
 * Draws a one-pixel border in a chosen color around the control by handling the non-client paint
 * message itself instead of passing it to the base class. The constructor turns on a single-line
 * border so the window has a frame to paint over. Changing BorderColor invalidates the control and
 * reapplies its styles. DrawBorder gets the window size, opens a device context for the whole
 * window clipped to the update region, strokes the rectangle, and releases the context.
 */
using Ralvatix.Tools.WinAPI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    public class CustomBorderColorDecorator : UserControl
    {
        private Color _borderColor = SystemColors.InactiveCaption;

        public CustomBorderColorDecorator()
        {
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Gets or sets the border color
        /// </summary>
        [Category("Appearance")]
        [Description("Custom color for the control border")]
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }

            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;
                    this.Invalidate(false);
                    this.UpdateStyles();
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case NativeMethods.WM_NCPAINT:
                    // The message's WParam carries the update region, which DrawBorder hands to
                    // GetDCEx as the clip region.
                    DrawBorder(m.HWnd, m.WParam);
                    // A zero result with no base call means the default frame is never drawn, so
                    // only the custom border shows.
                    m.Result = IntPtr.Zero;
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        private void DrawBorder(IntPtr hWnd, IntPtr hRgn)
        {
            NativeMethods.RECT rect = new NativeMethods.RECT();
            if (NativeMethods.GetWindowRect(hWnd, ref rect) == 0)
            {
                return;
            }
            // GetWindowRect gives screen coordinates, so the size is moved to a window-relative
            // origin; left 100 and right 300 give a width of 200.
            Rectangle rectangle = new Rectangle(0, 0, rect.right - rect.left, rect.bottom - rect.top);
            if (rectangle.Width == 0 || rectangle.Height == 0)
            {
                return;
            }

            // DCX_WINDOW covers the frame as well as the client area, and DCX_INTERSECTRGN limits
            // drawing to the region from the message.
            IntPtr hdc = NativeMethods.GetDCEx(hWnd, hRgn, (uint)(NativeMethods.DCX.DCX_INTERSECTRGN | NativeMethods.DCX.DCX_CLIPSIBLINGS | NativeMethods.DCX.DCX_CACHE | NativeMethods.DCX.DCX_WINDOW));
            if (hdc == IntPtr.Zero)
            {
                return;
            }

            try
            {
                using (Graphics graphics = Graphics.FromHdc(hdc))
                {
                    using (Pen pen = new Pen(_borderColor))
                    {
                        // One is subtracted because the pen draws on the far edge; a width of 200
                        // strokes x from 0 to 199.
                        graphics.DrawRectangle(pen, 0, 0, rectangle.Width - 1, rectangle.Height - 1);
                    }
                }
            }
            finally
            {
                // Releasing in finally returns the cached context even when drawing throws.
                NativeMethods.ReleaseDC(this.Handle, hdc);
            }
        }
    }
}
