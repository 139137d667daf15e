using System;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>The zoom asked for: a mode and, for ZoomMode.Percent, the percent.</summary>
    public class ZoomChangeEventArgs : EventArgs
    {
        public ZoomChangeEventArgs(ZoomMode zoomMode, int zoomPercent)
        {
            ZoomMode = zoomMode;
            ZoomPercent = zoomPercent;
        }

        public ZoomMode ZoomMode { get; private set; }

        public int ZoomPercent { get; private set; }
    }
}
