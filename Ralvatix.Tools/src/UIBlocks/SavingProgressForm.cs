/*
 * A dialog with a marquee progress bar and no control box; KeyDown flags Alt+F4 and FormClosing
 * then cancels the next user-initiated close.
 */
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    public partial class SavingProgressForm : Form
    {
        private bool _altF4Pressed;

        public SavingProgressForm()
        {
            InitializeComponent();
        }

        private void SavingProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Prevent closing by closing button and alt+F4
            if (_altF4Pressed)
            {
                // The flag is cleared either way, so one Alt+F4 press blocks at most one close.
                if (e.CloseReason == CloseReason.UserClosing) e.Cancel = true;
                _altF4Pressed = false;
            }
        }

        private void SavingProgressForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt && e.KeyCode == Keys.F4) _altF4Pressed = true;
        }
    }
}
