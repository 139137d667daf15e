/*
 * Keeps one reminder window shared by all calls, which is shown modeless over the owner, updated
 * with the days left and hidden. Each public method first moves itself onto the owner's thread
 * with BeginInvoke and returns at once, so the caller never waits for the window. The window is
 * built on the first show and built again once it has been disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security
{
    /// <summary>
    /// Window that the key timer shows over the main window while the hardware key is missing, with
    /// the days left until the program exits. The timer calls it from a pool thread, so the window
    /// is handled on the main window's thread.
    /// </summary>
    public static class KeyReminderWindow
    {
        /// <summary>
        /// Created and touched only on the owner's thread; null until the first ShowReminder.
        /// </summary>
        private static Form s_window;
        private static Label s_label;

        public static void ShowReminder(Form owner)
        {
            if (owner == null)
                return;
            if (owner.InvokeRequired)
            {
                // Queues the same call on the owner's thread; on that pass InvokeRequired is false
                // and the window code runs.
                owner.BeginInvoke(new Action<Form>(ShowReminder), owner);
                return;
            }

            // Closing the window with its close box disposes it, so the next show builds a new one
            // whose label holds the plain message again.
            if (s_window == null || s_window.IsDisposed)
            {
                s_label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = Strings.ErrorInvalidKey };
                s_window = new Form
                {
                    Text = HostConfiguration.Instance.Name,
                    FormBorderStyle = FormBorderStyle.FixedToolWindow,
                    StartPosition = FormStartPosition.CenterParent,
                    ClientSize = new Size(320, 80),
                    ShowInTaskbar = false,
                    TopMost = true
                };
                s_window.Controls.Add(s_label);
            }
            s_window.Show(owner);
        }

        public static void UpdateReminder(Form owner, TimeSpan shutdown)
        {
            if (owner == null)
                return;
            if (owner.InvokeRequired)
            {
                owner.BeginInvoke(new Action<Form, TimeSpan>(UpdateReminder), owner, shutdown);
                return;
            }

            if (s_window != null && !s_window.IsDisposed)
            {
                // Days are cut toward zero and floored at 0: 2.7 days shows 2, and -1.5 days shows
                // 0. Before the first show there is no window, so the update is dropped.
                s_label.Text = Strings.ErrorInvalidKey + Environment.NewLine + string.Format(Strings.Days_left, Math.Max(0, (int)shutdown.TotalDays));
            }
        }

        public static void HideReminder(Form owner)
        {
            if (owner == null)
                return;
            if (owner.InvokeRequired)
            {
                owner.BeginInvoke(new Action<Form>(HideReminder), owner);
                return;
            }

            if (s_window != null && !s_window.IsDisposed)
            {
                // Hides rather than disposes, so the next ShowReminder reuses the window with its
                // last text.
                s_window.Hide();
            }
        }
    }
}
