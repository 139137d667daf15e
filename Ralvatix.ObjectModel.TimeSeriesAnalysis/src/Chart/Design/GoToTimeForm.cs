/*
 * Shows a date-time picker preset to the given time and returns the chosen value through Time
 * after the dialog closes. OK and Cancel set the DialogResult, and Enter and Escape map to them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    /// <summary>
    /// Asks for the time a pen starts drawing from.
    /// </summary>
    public sealed class GoToTimeForm : Form
    {
        private readonly DateTimePicker _timePicker;

        public GoToTimeForm(DateTime time)
        {
            // The custom format shows seconds, so times are picked to the second; setting Value
            // throws when the time lies outside the picker's MinDate to MaxDate range.
            _timePicker = new DateTimePicker
            {
                Format = DateTimePickerFormat.Custom,
                CustomFormat = "dd.MM.yyyy HH:mm:ss",
                Dock = DockStyle.Top,
                Value = time
            };
            var okButton = new Button { Text = Strings.OkText, DialogResult = DialogResult.OK };
            var cancelButton = new Button { Text = Strings.CancelText, DialogResult = DialogResult.Cancel };
            var buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
            // With right-to-left flow, the first control added sits rightmost, so Cancel ends up
            // to the right of OK.
            buttonsPanel.Controls.Add(cancelButton);
            buttonsPanel.Controls.Add(okButton);

            Controls.Add(_timePicker);
            Controls.Add(buttonsPanel);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Text = Strings.GoToTime;
            ClientSize = new Size(260, 70);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
        }

        public DateTime Time
        {
            // Holds the picker's value however the dialog closed, so DialogResult decides whether
            // the caller should use it.
            get { return _timePicker.Value; }
        }
    }
}
