/*
 * Builds a small settings panel in code for an alarm-log algorithm. Two radio buttons choose
 * window or tab, and a checkbox for using the element's position is enabled only in window mode.
 * The controls are loaded from the algorithm before their handlers are attached, and each later
 * change is written straight back. Disposing the panel notifies the algorithm.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog
{
    /// <summary>
    /// Settings of the alarm-log reaction: open as a window (optionally at the element) or as a
    /// tab.
    /// </summary>
    public class AlgorithmAlarmLogTuningControl : UserControl
    {
        private readonly AlgorithmAlarmLog m_algorithm;
        private readonly RadioButton m_rbWindow;
        private readonly RadioButton m_rbTab;
        private readonly CheckBox m_cbUsePrimitivePos;

        public AlgorithmAlarmLogTuningControl(AlgorithmAlarmLog algorithm)
        {
            m_algorithm = algorithm;
            m_rbWindow = new RadioButton { Text = Strings.OpenAsWindow, Left = 8, Top = 8, AutoSize = true };
            m_cbUsePrimitivePos = new CheckBox { Text = Strings.UsePrimitivePosition, Left = 24, Top = 32, AutoSize = true };
            m_rbTab = new RadioButton { Text = Strings.OpenAsTab, Left = 8, Top = 56, AutoSize = true };
            Controls.AddRange(new Control[] { m_rbWindow, m_cbUsePrimitivePos, m_rbTab });

            // These states are set before the handlers are attached, so loading the current values
            // writes nothing back to the algorithm.
            m_rbWindow.Checked = m_algorithm.IsWindow;
            m_rbTab.Checked = !m_algorithm.IsWindow;
            m_cbUsePrimitivePos.Checked = m_algorithm.UsePrimitivePos;
            m_cbUsePrimitivePos.Enabled = m_algorithm.IsWindow;

            // Only the window button is subscribed. Both buttons share one container, so choosing
            // tab unchecks window and raises this handler too.
            m_rbWindow.CheckedChanged += OnWindowCheckedChanged;
            m_cbUsePrimitivePos.CheckedChanged += OnUsePrimitivePosCheckedChanged;
        }

        private void OnWindowCheckedChanged(object sender, EventArgs e)
        {
            m_algorithm.IsWindow = m_rbWindow.Checked;
            m_cbUsePrimitivePos.Enabled = m_rbWindow.Checked;
        }

        private void OnUsePrimitivePosCheckedChanged(object sender, EventArgs e)
        {
            m_algorithm.UsePrimitivePos = m_cbUsePrimitivePos.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // The algorithm is notified only on an explicit Dispose, not from the finalizer path.
            if (disposing)
                m_algorithm.OnDisposeTuningControl();
            base.Dispose(disposing);
        }
    }
}
