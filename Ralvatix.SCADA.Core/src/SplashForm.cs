/*
 * Shows a borderless, centred window with the product title, a step label and a progress bar, and
 * serves as the host's progress callback while start-up runs. Start sets the bar's range and
 * resets it, each Progress call shows the given name and moves one step, and Stop fills the bar.
 * Progress and Stop then call Update.
 */
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.SCADA.Core
{
    /// <summary>
    /// Start-up window of the SCADA programs: shown while the host initializes its modules, it names the
    /// product and the module being loaded.
    /// </summary>
    public class SplashForm : Form, IOperationProgressCallback
    {
        private readonly Label m_title = new Label();
        private readonly Label m_step = new Label();
        private readonly ProgressBar m_progress = new ProgressBar();

        public SplashForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 110);
            m_title.SetBounds(12, 12, 376, 40);
            m_title.Font = new Font(Font.FontFamily, 14f, FontStyle.Bold);
            m_title.Text = HostConfiguration.Instance.GroupNameFull;
            m_step.SetBounds(12, 56, 376, 18);
            m_progress.SetBounds(12, 80, 376, 18);
            Controls.AddRange(new Control[] { m_title, m_step, m_progress });
        }

        public void Start(int steps)
        {
            // The range is the step count given by the caller, so with Start(3) the bar is full
            // after three Progress calls.
            m_progress.Maximum = steps;
            m_progress.Value = 0;
        }

        public void Progress(string name)
        {
            m_step.Text = name;
            // ProgressBar throws when Value passes Maximum, so extra steps only change the label:
            // with Start(3), a fourth Progress call leaves the bar at 3.
            if (m_progress.Value < m_progress.Maximum)
                m_progress.Value++;
            // Update paints the window at once, so the new step shows while start-up work keeps
            // the UI thread busy.
            Update();
        }

        public void Stop()
        {
            m_progress.Value = m_progress.Maximum;
            Update();
        }
    }
}
