/*
 * Pairs a count from 0 to 100000 with a drop-down listing every DateTimeUnit display name in
 * enumeration order, starting at 10 minutes. TimeWindow maps the selected index to and from a unit
 * by its position in Enum.GetValues. PropertyChanged is raised on any change to either control,
 * including changes made through the setter.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DateTimeTools;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    /// <summary>
    /// Edits a time window: a count and a unit (10 minutes, 2 days, ...).
    /// </summary>
    public class TimeWindowControl : UserControl
    {
        private readonly Label _label = new Label { AutoSize = true, Left = 4, Top = 8 };
        /// <summary>
        /// Zero is allowed here but rejected by IsCorrectValues.
        /// </summary>
        private readonly NumericUpDown _value = new NumericUpDown { Left = 4, Top = 28, Width = 100, Minimum = 0, Maximum = 100000 };
        private readonly ComboBox _unit = new ComboBox { Left = 110, Top = 28, Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };

        public TimeWindowControl()
        {
            _label.Text = Strings.TimeWindow_Title;
            // Item positions follow Enum.GetValues order, which both the getter and the setter of
            // TimeWindow rely on.
            foreach (DateTimeUnit unit in Enum.GetValues(typeof(DateTimeUnit)))
                _unit.Items.Add(TypeUtilities.GetEnumValueDisplayName(unit, typeof(DateTimeUnit)));
            // The enum value is used as an index, so this selects Minute only when that value
            // equals its position among the listed units.
            _unit.SelectedIndex = (int)DateTimeUnit.Minute;
            _value.Value = 10;
            // Handlers are attached after the defaults are set, so construction raises no event.
            _value.ValueChanged += OnValueChanged;
            _unit.SelectedIndexChanged += OnValueChanged;
            Controls.AddRange(new Control[] { _label, _value, _unit });
        }

        /// <summary>
        /// Raised when the count or the unit changes.
        /// </summary>
        public event EventHandler PropertyChanged;

        public TimeInterval TimeWindow
        {
            get
            {
                return new TimeInterval
                {
                    Value = (int)_value.Value,
                    Type = (DateTimeUnit)Enum.GetValues(typeof(DateTimeUnit)).GetValue(_unit.SelectedIndex)
                };
            }
            set
            {
                if (value == null)
                    return;
                // Out-of-range counts are clamped: 250000 becomes 100000, and -5 becomes 0.
                _value.Value = Math.Max(_value.Minimum, Math.Min(_value.Maximum, value.Value));
                // A unit that is not found gives -1, which clears the selection and makes
                // IsCorrectValues false.
                _unit.SelectedIndex = Array.IndexOf(Enum.GetValues(typeof(DateTimeUnit)), value.Type);
            }
        }

        /// <summary>
        /// A window of at least one unit.
        /// </summary>
        public bool IsCorrectValues
        {
            get { return _value.Value > 0 && _unit.SelectedIndex >= 0; }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            // One set of TimeWindow that changes both count and unit raises the event twice.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
