namespace Ralvatix.Tools.UIBlocks
{
    using System.Windows.Forms;

    public class DataGridComboBox : ComboBox
    {
        protected override void WndProc(ref Message m)
        {
            // Key-up messages never reach the combo box. Key-down and character messages still do.
            if (m.Msg == 0x0101) // ignore WM_KEYUP
                return;

            base.WndProc(ref m);
        }

    }
}
