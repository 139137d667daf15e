/*
 * A ComboBox that discards key-up messages before default processing, so the base control never
 * handles released keys.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System.Windows.Forms;
    using Ralvatix.Tools.WinAPI;

    public class DataGridComboBox : ComboBox
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeMethods.WM_KEYUP) // ignore WM_KEYUP
                return;

            base.WndProc(ref m);
        }

    }
}
