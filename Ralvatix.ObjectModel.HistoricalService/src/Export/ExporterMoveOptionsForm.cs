/*
 * A fixed-size modal dialog with two check boxes and OK and Cancel buttons. The caller shows it
 * and, after OK, reads the two properties, which return the check boxes' Checked state.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    /// <summary>
    /// Asks how pens moved onto an exporter are set up: headlines for them and names taken from the pens.
    /// </summary>
    internal sealed class ExporterMoveOptionsForm : Form
    {
        private readonly CheckBox m_headlines;
        private readonly CheckBox m_penNames;

        public ExporterMoveOptionsForm()
        {
            Text = Strings.ExporterMoveOptions;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(360, 110);

            // Both boxes start unchecked, so both options are off unless the user ticks them.
            m_headlines = new CheckBox { Text = Strings.ExporterMoveOptions_Headlines, Left = 12, Top = 12, Width = 336 };
            m_penNames = new CheckBox { Text = Strings.ExporterMoveOptions_PenNames, Left = 12, Top = 40, Width = 336 };
            // Each button closes the form with its DialogResult, so ShowDialog returns OK or
            // Cancel without any click handlers.
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 192, Top = 76 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 273, Top = 76 };
            Controls.AddRange(new Control[] { m_headlines, m_penNames, ok, cancel });
            // Enter acts as OK and Esc as Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Добавлять заголовки (колонтитулы) для перьев.</summary>
        public bool ColontitulCheck
        {
            get { return m_headlines.Checked; }
        }

        /// <summary>Называть перья экспортера по именам перьев.</summary>
        public bool NameFromPenNameCheck
        {
            get { return m_penNames.Checked; }
        }
    }
}
