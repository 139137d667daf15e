using System;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Shows the host's licence messages (days left, trial over) over the main window. The licence
    /// timer calls it from a pool thread, so the box is shown on the window's own thread.
    /// </summary>
    public static class LicenseReminderMessage
    {
        public static void ShowMessage(Form owner, string message)
        {
            if (owner.InvokeRequired)
            {
                owner.BeginInvoke(new Action<Form, string>(ShowMessage), owner, message);
                return;
            }

            MessageBox.Show(owner, message, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
