/*
 * Edits an IDateTimePattern range with a start picker, an end picker and a check box that makes
 * the end follow the current time. The pickers show local time, while the pattern and the
 * StartTime and EndTime properties hold UTC. The two ValueChanged handlers tie each picker's
 * bounds to the other so the end cannot precede the start, then recompute IsValid before raising
 * ValidatedStateChanged. The PatternInterface setter must run before SaveChanges, which writes the
 * range and the check box back.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SortingFiltering.Design
{
    public partial class DateTimeSimpleFilterControl : UserControl, Ralvatix.Tools.SortFilterSelect.ISaveChanges
    {
        private IActionState _actionStateInterface = null;
        private IDateTimePattern _patternInterface = null;

        public DateTimeSimpleFilterControl()
        {
            InitializeComponent();            
        }

        public IDateTimePattern PatternInterface
        {
            set
            {
                Constraints.ParameterNotNull(value, "pattern");
                
                _patternInterface = value;

                _actionStateInterface = value as IActionState;
                if (_actionStateInterface == null)
                {
                    // Невозможный кейст
                    throw new InvalidCastException("Объект должен реализовывать интерфейс IActionState");
                }

                var dtStart = _patternInterface.StartDateTime.ToLocalTime();
                // A start at or below the picker minimum, such as DateTime.MinValue, is replaced
                // with the date one year before the stored end.
                if (dtStart <= m_dateTimeStart.MinDate)
                {
                    dtStart = _patternInterface.EndDateTime.AddYears(-1).ToLocalTime();
                }
                var dtEnd = _patternInterface.EndDateTime.ToLocalTime();

                // The upper bound is lifted first so the clamped value below is not rejected by a
                // maximum left over from an earlier end value.
                m_dateTimeStart.MaxDate = DateTimePicker.MaxDateTime;
                m_dateTimeStart.Value = (dtStart < m_dateTimeStart.MinDate) ? m_dateTimeStart.MinDate : (dtStart > m_dateTimeStart.MaxDate) ? m_dateTimeStart.MaxDate : dtStart;
                // Invoked directly so the end picker's minimum and IsValid follow the new start,
                // whether or not assigning Value raised ValueChanged.
                m_dateTimeStart_ValueChanged(this, EventArgs.Empty);

                m_dateTimeEnd.Value = (dtEnd < m_dateTimeEnd.MinDate) ? m_dateTimeEnd.MinDate : (dtEnd > m_dateTimeEnd.MaxDate) ? m_dateTimeEnd.MaxDate : dtEnd;
                m_dateTimeEnd_ValueChanged(this, EventArgs.Empty);

                m_checkBoxUseDateTimeNow.CheckStateChanged += new EventHandler(
                    (object sender, EventArgs e) =>
                    {
                        m_dateTimeEnd.Enabled = !m_checkBoxUseDateTimeNow.Checked;
                        // With the check box set the end is ignored, so the start has no upper
                        // bound; otherwise the start may not pass the end.
                        m_dateTimeStart.MaxDate = (m_checkBoxUseDateTimeNow.Checked) ? DateTimePicker.MaxDateTime : m_dateTimeEnd.Value;
                    }
                );
                m_checkBoxUseDateTimeNow.Checked = _patternInterface.UseEndDateTimeNow; // UpdateValidateState() и NotifyValidateStateChanged() здесь не нужны
            }
        }

        public void SaveChanges()
        {
            _patternInterface.StartDateTime = this.StartTime;
            _patternInterface.EndDateTime = this.EndTime;
            _patternInterface.UseEndDateTimeNow = this.m_checkBoxUseDateTimeNow.Checked;
        }

        public bool IsValid
        {
            get;
            set;
        }

        public event EventHandler ValidatedStateChanged;

        public DateTime StartTime
        {
            get { return m_dateTimeStart.Value.ToUniversalTime(); }
        }

        public DateTime EndTime
        {
            get { return m_dateTimeEnd.Value.ToUniversalTime(); }
        }

        public bool UseDateTimeNow
        {
            get { return m_checkBoxUseDateTimeNow.Checked; }
        }

        private void NotifyValidateStateChanged()
        {
            EventHandler handler = ValidatedStateChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void UpdateValidateState()
        {
            // Example: a start of 10:00 and an end of 10:00 is invalid unless the check box is
            // set, because the end must be strictly later.
            if (this.UseDateTimeNow || this.EndTime > this.StartTime)
            {
                IsValid = true;
            }
            else
            {
                IsValid = false;
            }
        }

        private void m_dateTimeStart_ValueChanged(object sender, EventArgs e)
        {
            // The end may not be earlier than the start, and its upper bound is reset to the
            // widest allowed value.
            m_dateTimeEnd.MinDate = m_dateTimeStart.Value;
            m_dateTimeEnd.MaxDate = DateTimePicker.MaxDateTime;
            UpdateValidateState();
            NotifyValidateStateChanged();
        }

        private void m_dateTimeEnd_ValueChanged(object sender, EventArgs e)
        {
            m_dateTimeStart.MinDate = DateTimePicker.MinDateTime;
            m_dateTimeStart.MaxDate = (m_checkBoxUseDateTimeNow.Checked) ? DateTimePicker.MaxDateTime : m_dateTimeEnd.Value;
            UpdateValidateState();
            NotifyValidateStateChanged();
        }

    }
}
