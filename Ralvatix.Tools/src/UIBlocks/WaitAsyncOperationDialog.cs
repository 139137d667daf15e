/*
 * A fixed-size modal window with a description line, an indeterminate marquee progress bar and an
 * optional Cancel button.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Modal "please wait" window shown while an operation runs in the background; the operation
    /// closes it when done. With the Cancel button shown the user may close it first
    /// (ShowDialog then returns Cancel).
    /// </summary>
    public class WaitAsyncOperationDialog : Form
    {
        private readonly Label m_description = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ProgressBar m_progress = new ProgressBar { Dock = DockStyle.Top, Style = ProgressBarStyle.Marquee, Height = 18 };
        private readonly Button m_cancelButton = new Button { Text = Strings.ButtonCancel, DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };

        public WaitAsyncOperationDialog()
        {
            Padding = new Padding(10);
            ClientSize = new Size(340, 110);
            // Places the button in the bottom-right corner with a 10-pixel margin; with the
            // default 75×23 button that is (255, 77).
            m_cancelButton.Location = new Point(ClientSize.Width - m_cancelButton.Width - 10, ClientSize.Height - m_cancelButton.Height - 10);
            Controls.Add(m_cancelButton);
            Controls.Add(m_progress);
            // Docked controls are laid out from the last one added, so the description sits at the
            // top with the bar under it.
            Controls.Add(m_description);
            // The button's DialogResult of Cancel ends ShowDialog with Cancel when it is clicked.
            CancelButton = m_cancelButton;

            Text = HostConfiguration.Instance.Name;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // With no control box, the title bar offers no close button.
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public string WaitDescription
        {
            get { return m_description.Text; }
            set { m_description.Text = value; }
        }

        public bool IsCancelButtonVisible
        {
            get { return m_cancelButton.Visible; }
            set { m_cancelButton.Visible = value; }
        }
    }
}
