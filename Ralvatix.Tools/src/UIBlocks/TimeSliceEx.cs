/*
 * Edits a time span as a number together with a unit, both kept in fields. Typing in the text box
 * is parsed into the number, and choosing in the list sets Unit. The Value and Unit setters write
 * back into the controls inside WithoutEvents, so the controls' own change handlers do not echo
 * the update. Changing the unit keeps the number, so Time changes with it. Each change of either
 * part raises its own event and then TimeChanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks
{
    /// <summary>
    /// Edits a time span as a number of units (milliseconds to days): a number box and a unit list.
    /// Text that is no number of the allowed kind is marked and keeps the last good value.
    /// </summary>
    public class TimeSliceEx : UserControl
    {
        public enum Units
        {
            Millisecond,
            Second,
            Minute,
            Hour,
            Day,
        }

        private readonly TextBox m_valueBox = new TextBox { Dock = DockStyle.Fill };
        /// <summary>
        /// DropDownList limits the choice to the unit entries, whose indexes are the Units values.
        /// </summary>
        private readonly ComboBox m_unitBox = new ComboBox { Dock = DockStyle.Right, Width = 90, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ErrorProvider m_errorProvider = new ErrorProvider();
        private double m_value;
        private Units m_unit = Units.Second;
        private bool m_updating;

        public event EventHandler UnitChanged;
        public event EventHandler ValueChanged;
        public event EventHandler TimeChanged;

        public TimeSliceEx()
        {
            // Enum.GetValues returns the units in value order, 0 to 4, so each list index equals
            // the Units value it names; OnUnitSelected and the Unit setter rely on that cast.
            foreach (Units unit in Enum.GetValues(typeof(Units)))
                m_unitBox.Items.Add(TypeUtilities.GetEnumValueDisplayName(unit, typeof(Units)));
            Controls.Add(m_valueBox);
            Controls.Add(m_unitBox);
            Height = m_valueBox.PreferredHeight;
            m_unitBox.SelectedIndex = (int)m_unit;
            // The text is set before the handlers are attached, so the initial value raises no
            // events.
            m_valueBox.Text = FormatValue();
            m_valueBox.TextChanged += OnValueTextChanged;
            m_unitBox.SelectedIndexChanged += OnUnitSelected;
        }

        [DefaultValue(true)]
        public bool AllowFloat { get; set; } = true;

        [DefaultValue(true)]
        public bool AllowNegative { get; set; } = true;

        public Units Unit
        {
            get { return m_unit; }
            set
            {
                if (!Enum.IsDefined(typeof(Units), value))
                    throw new ArgumentException(TimeSliceEx_Strings.UnitException, "value");
                if (m_unit == value)
                    return;
                m_unit = value;
                // The guard keeps OnUnitSelected from handling the selection change this setter
                // makes itself.
                WithoutEvents(() => m_unitBox.SelectedIndex = (int)value);
                Raise(UnitChanged);
                Raise(TimeChanged);
            }
        }

        public double Value
        {
            get { return m_value; }
            set
            {
                if (m_value == value)
                    return;
                m_value = value;
                // The guard stops OnValueTextChanged from parsing the formatted text back into
                // m_value.
                WithoutEvents(() => m_valueBox.Text = FormatValue());
                Raise(ValueChanged);
                Raise(TimeChanged);
            }
        }

        /// <summary>
        /// The time the value stands for in the current unit; set, it is shown in the current unit.
        /// </summary>
        public TimeSpan Time
        {
            // Example: Value 1.5 with unit Hour gives 1.5 × 3,600,000 = 5,400,000 ms, one and a
            // half hours.
            get { return TimeSpan.FromMilliseconds(m_value * UnitMilliseconds(m_unit)); }
            // The unit stays as it is: 90 seconds set while the unit is Minute gives Value 1.5.
            set { Value = value.TotalMilliseconds / UnitMilliseconds(m_unit); }
        }

        private static double UnitMilliseconds(Units unit)
        {
            switch (unit)
            {
                case Units.Second: return 1000;
                case Units.Minute: return 60 * 1000;
                case Units.Hour: return 60 * 60 * 1000;
                case Units.Day: return 24 * 60 * 60 * 1000;
                // Millisecond falls to the default factor 1.
                default: return 1;
            }
        }

        private string FormatValue()
        {
            return m_value.ToString(CultureInfo.CurrentCulture);
        }

        private void OnValueTextChanged(object sender, EventArgs e)
        {
            if (m_updating)
                return;

            string error = null;
            double value;
            // NumberStyles.Float accepts a sign, a decimal point and an exponent in the current
            // culture. The two allow flags are read only here, so a change to them takes effect at
            // the next edit.
            if (!double.TryParse(m_valueBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || (!AllowFloat && value != Math.Truncate(value)) || (!AllowNegative && value < 0))
            {
                // The message names the kind of number the two flags permit.
                error = AllowFloat
                    ? (AllowNegative ? TimeSliceEx_Strings.RequiredDoubleFormat : TimeSliceEx_Strings.RequiredNonNegativeDoubleFormat)
                    : (AllowNegative ? TimeSliceEx_Strings.RequiredIntegerFormat : TimeSliceEx_Strings.RequiredNonNegativeIntegerFormat);
            }
            else if (Math.Abs(value * UnitMilliseconds(m_unit)) >= TimeSpan.MaxValue.TotalMilliseconds)
            {
                error = TimeSliceEx_Strings.LongValue;
            }

            // An empty string clears the mark. On any error m_value keeps its last good value and
            // no event is raised.
            m_errorProvider.SetError(m_valueBox, error ?? string.Empty);
            if (error == null && value != m_value)
            {
                m_value = value;
                Raise(ValueChanged);
                Raise(TimeChanged);
            }
        }

        private void OnUnitSelected(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen, and that case is ignored.
            if (!m_updating && m_unitBox.SelectedIndex >= 0)
                Unit = (Units)m_unitBox.SelectedIndex;
        }

        private void WithoutEvents(Action action)
        {
            // The flag is cleared in finally, so an exception from the action does not leave every
            // later edit ignored.
            m_updating = true;
            try
            {
                action();
            }
            finally
            {
                m_updating = false;
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }
}
