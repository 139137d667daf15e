/*
 * Edits a date-time default value through a DateTimeControl shown in HH:mm:ss format. Values are
 * kept in the descriptor as universal time and shown as local time. InitControls converts the
 * stored default to local time for display. Each later change in the control is converted back to
 * universal time, written into the descriptor's DefaultValue and then raised through
 * ParameterValueChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	/// <summary>
  /// Defines specific control for <see cref="ConstDateTimeDefValue"/> or parameter date default value.
	/// </summary>
  public partial class ParameterDateTimeDefValueControl : UserControl, IParameterDefValueEditor
  {
    /// <summary>
    /// Ctor parameter descriptor
    /// </summary>
    public ParameterDateTimeDefValueControl(IParameterDescriptor parameterDescriptor)
    {
      // The descriptor is required because InitControls reads it right after the designer setup.
      Constraints.CheckNotNull(parameterDescriptor, "parameterDescriptor");
      ParameterDescriptor = parameterDescriptor;

      InitializeComponent();
      InitControls();
    }

    private void InitControls()
    {
      if (ParameterDescriptor.DefaultValue != null)
      {
        if (ParameterDescriptor.DataType == typeof(DateTime))
        {
          if (ParameterDescriptor.DefaultValue is DateTime)
          {
            m_dateTimeControl.DateTime = TimeZone.CurrentTimeZone.ToLocalTime((DateTime)ParameterDescriptor.DefaultValue);
          }
          else
          {
            // A DateTime parameter whose default holds another type falls back to the current
            // local time.
            m_dateTimeControl.DateTime = DateTime.Now;
          }
        }
        else
        {
          // For other data types, the default is converted to DateTime through the converter of
          // its own runtime type.
          var converter = TypeDescriptor.GetConverter(ParameterDescriptor.DefaultValue.GetType());
          if (converter != null && converter.CanConvertTo(typeof(DateTime)))
          {
            m_dateTimeControl.DateTime = TimeZone.CurrentTimeZone.ToLocalTime((DateTime)converter.ConvertTo(ParameterDescriptor.DefaultValue, typeof(DateTime)));
          }
          else
          {
            var time = DateTime.Now;
            // Milliseconds are dropped to match the seconds-only format; for example, 10:15:30.742
            // becomes 10:15:30.000.
            time = time.AddMilliseconds(-time.Millisecond);
            m_dateTimeControl.DateTime = time;
          }
        }
      }

      m_dateTimeControl.Format = "HH:mm:ss";
      // The handler is attached after the initial value is set, so that assignment is not written
      // back to the descriptor through this handler.
      m_dateTimeControl.DateTimeValueChanged += DateTimeControl1DateTimeValueChanged;

      m_dateTimeControl.SetOneMaxSelection();
    }

    private void DateTimeControl1DateTimeValueChanged(object sender, DateTimeEventArgs e)
    {
      if (ParameterDescriptor.IsReadOnly)
      {
        return;
      }

      var dateTimeControl = sender as DateTimeControl;
      if (dateTimeControl != null)
      {
        // This control updates the descriptor itself before raising the event, unlike the
        // text-based editor, which only raises it.
        ParameterDescriptor.DefaultValue = TimeZone.CurrentTimeZone.ToUniversalTime(dateTimeControl.DateTime);
        if (ParameterValueChanged != null)
        {
          ParameterValueChanged(this, new ParameterValueEventArgs { ParameterValue = ParameterDescriptor.DefaultValue, DataType = ParameterDescriptor.DataType });
        }
      }
    }

    #region ***ParameterDescriptor***
    public IParameterDescriptor ParameterDescriptor { get; set; }
    #endregion

    public event EventHandler<DataTypeEventArgs> DataTypeChanged;

    public void UpdateDataType(Type dataType)
    {
    }

    public void UpdateValues(object values)
    {
      // Values that are not DateTime are ignored, and the display stays unchanged.
      if (values is DateTime)
      {
        m_dateTimeControl.DateTime = TimeZone.CurrentTimeZone.ToLocalTime((DateTime)values);
      }
    }

    public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;
  }
}
