/*
 * Declares Win32 message constants and user32 imports for reading a window's screen rectangle and
 * for getting and releasing a device context. The DCX flags are passed as the options to GetDCEx,
 * and each handle it returns is given back through ReleaseDC. RECT holds the edge-based layout
 * that these imports fill, and converts to and from the width-and-height Rectangle of
 * System.Drawing.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing;

namespace Ralvatix.Tools.WinAPI
{
    [HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    internal static class NativeMethods
    {
        public const int WM_LBUTTONCLICK = 0x0201;

        public const int WM_KEYUP = 0x0101;

        public const int WM_ACTIVATE = 0x0006;

        public const int WM_CLOSE = 0x0010;

        public const int WM_VSCROLL = 0x0115;

        public const int WM_HSCROLL = 0x0114; //276

        public const int WM_EXITMENULOOP = 0x0212;

        public const int TV_FIRST = 4352;

        /// <summary>
        /// Tree-view messages are offsets from TV_FIRST, so this is 4352 + 17 = 4369.
        /// </summary>
        public const int TVM_HITTEST = TV_FIRST + 17;

        public const int WM_NCPAINT = 0x85;

        [DllImport("user32.dll")]
        public static extern int GetWindowRect(System.IntPtr hwnd, ref RECT lpRect);

        /// <summary>
        /// fdwOptions takes DCX values cast to uint, and several flags can be combined with bitwise
        /// OR.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetDCEx(IntPtr hwnd, IntPtr hrgnclip, uint fdwOptions);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, System.IntPtr hDC);

        internal enum DCX : int
        {
            DCX_WINDOW = 0x00000001,
            DCX_CACHE = 0x00000002,
            DCX_NORESETATTRS = 0x00000004,
            DCX_CLIPCHILDREN = 0x00000008,
            DCX_CLIPSIBLINGS = 0x00000010,
            DCX_PARENTCLIP = 0x00000020,
            DCX_EXCLUDERGN = 0x00000040,
            DCX_INTERSECTRGN = 0x00000080,
            DCX_LOCKWINDOWUPDATE = 0x00000400,
            DCX_EXCLUDEUPDATE = 0x00000100,
            DCX_INTERSECTUPDATE = 0x00000200,
            DCX_VALIDATE = 0x00200000,
            DCX_NORECOMPUTE = 0x00100000
        }

        /// <summary>
        /// Masking keeps the low 16 bits, so the result is always 0 to 65535; for example,
        /// 0x00030201 gives 0x0201, which is 513.
        /// </summary>
        public static int LOWORD(int number)
        {
            return (number & 0xFFFF);
        }

        /// <summary>
        /// Converting through long handles 64-bit pointers; in the default unchecked context, the
        /// int cast drops the upper bits before masking.
        /// </summary>
        public static int LOWORD(IntPtr number)
        {
            return LOWORD((int)((long)number));
        }

        /// <summary>
        /// Fields are edges, not a size, in the order the Win32 calls fill them.
        /// </summary>
        public struct RECT
        {
            public int left, top, right, bottom;

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public Rectangle Rect
            {
                // Width and height come from the edge differences, so edges (10, 20, 110, 70) give
                // a width of 100 and a height of 50.
                get { return new Rectangle(left, top, right - left, bottom - top); }
            }

            public static RECT FromXYWH(int x, int y, int width, int height)
            {
                // The far edges are computed from the size, so (5, 5, 10, 20) gives right = 15 and
                // bottom = 25.
                return new RECT(x, y, x + width, y + height);
            }

            public static RECT FromRectangle(Rectangle rect)
            {
                return new RECT(rect.Left, rect.Top, rect.Right, rect.Bottom);
            }
        }
    }
}
