/*
 * Combines a time picker and a month calendar into one date-time editor. The date comes from the
 * calendar's selection start, and the hours, minutes and seconds come from the time picker. A user
 * edit in either child raises DateTimeValueChanged. The DateTime setter turns those child events
 * off with a flag and then raises at most one event itself, and only if the combined value
 * changed.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks
{
  public partial class DateTimeControl : UserControl
  {

    public DateTimeControl()
    {
      InitializeComponent();
    }

    public void SetOneMaxSelection()
    {
      _monthPicker.MaxSelectionCount = 1;
    }

    public string Format
    {
      set
      {
        Constraints.ParameterNotNullOrEmpty(value, "value");

        _timePicker.CustomFormat = value;
      }
    }

    public DateTime DateTime
    {
      get
      {
        // Milliseconds are dropped, so setting 10:15:30.500 reads back as 10:15:30.
        DateTime dateTime = new DateTime(
          _monthPicker.SelectionStart.Year,
          _monthPicker.SelectionStart.Month,
          _monthPicker.SelectionStart.Day,
          _timePicker.Value.Hour,
          _timePicker.Value.Minute,
          _timePicker.Value.Second);
        return dateTime;
      }
      set
      {
        DateTime previous = DateTime;
        // Assigning the child values below fires their change handlers, and this flag stops each
        // of them from raising its own event.
        _settingValue = true;
        try
        {
          _timePicker.Value = value;
          _monthPicker.SelectionStart = value;
          _monthPicker.SetDate(value);
        }
        finally
        {
          _settingValue = false;
        }
        if (DateTime != previous && DateTimeValueChanged != null)
        {
          DateTimeValueChanged(this, new DateTimeEventArgs() { Value = DateTime });
        }
      }
    }

    private bool _settingValue;

    public event EventHandler<DateTimeEventArgs> DateTimeValueChanged;

    private void _timePicker_ValueChanged(object sender, EventArgs e)
    {
      if (!_settingValue && DateTimeValueChanged != null)
      {
        DateTimeValueChanged(this, new DateTimeEventArgs() { Value = DateTime });
      }
    }

    private void _monthPicker_DateChanged(object sender, DateRangeEventArgs e)
    {
      if (!_settingValue && DateTimeValueChanged != null)
      {
        DateTimeValueChanged(this, new DateTimeEventArgs() { Value = DateTime });
      }
    }


  }
}
