/*
 * Shows a single checkbox bound to an alarm-window algorithm's UsePrimitivePos flag: the
 * constructor loads the current value into the box, and each toggle writes it straight back to
 * that algorithm.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ConditionManaging.Algorithms;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    public partial class ActiveAlarmTurningControl : UserControl
    {
        private ShowActiveAlarmsWindowAlgorithm m_algorithm;

        public ActiveAlarmTurningControl(ShowActiveAlarmsWindowAlgorithm algorithm)
        {
            InitializeComponent();
            m_algorithm = algorithm;
            // Runs after InitializeComponent has attached the handler, so a true value fires
            // CheckedChanged, which writes the same value back.
            m_usePrimitivePosition.Checked = m_algorithm.UsePrimitivePos;
        }

        private void m_usePrimitivePosition_CheckedChanged(object sender, EventArgs e)
        {
            m_algorithm.UsePrimitivePos = m_usePrimitivePosition.Checked;
        }
    }
}
