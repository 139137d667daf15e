using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Picks a computer of the network by name for the owner window. There is no network
    /// directory browser here: the name is entered, checked to be non-empty, and returned.
    /// </summary>
    public class NetComputerSelectorDialog
    {
        private readonly IWin32Window m_owner;

        public NetComputerSelectorDialog(IWin32Window owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Returns the chosen computer name, or null when the dialog is cancelled.
        /// </summary>
        public string ShowDialog()
        {
            using (EnterNameDialog dialog = new EnterNameDialog(string.Empty, null))
            {
                return dialog.ShowDialog(m_owner) == DialogResult.OK ? dialog.EnteredName : null;
            }
        }
    }
}
