/*
 * Carry the palette file name and whether that palette is fixed to handlers before and after a
 * palette is selected. The before-selection arguments derive from CancelEventArgs, so a handler
 * can set Cancel.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class BeforeSelectPaletteEventArgs : CancelEventArgs
    {
        private string filename;
        public string FileName { get { return filename; } }

        private bool isFixed;
        public bool IsPaletteFixed { get { return isFixed; } }

        /// <summary>
        /// Both values are fixed at construction and exposed read-only.
        /// </summary>
        public BeforeSelectPaletteEventArgs(string filename, bool isFixed)
        {
            this.filename = filename;
            this.isFixed = isFixed;
        }
    }

    public class AfterSelectPaletteEventArgs : EventArgs
    {
        private string filename;
        public string FileName { get { return filename; } }

        private bool isFixed;
        public bool IsPaletteFixed { get { return isFixed; } }

        public AfterSelectPaletteEventArgs(string filename, bool isFixed)
        {
            this.filename = filename;
            this.isFixed = isFixed;
        }
    }
}
