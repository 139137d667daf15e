/*
 * Hosts a text box for editing a parameter's default value as text. The constructor shows the
 * descriptor's current default as a string in the current culture. After that, every text change
 * or validation converts the text to the parameter's DataType with its TypeConverter and raises
 * ParameterValueChanged with the result. The control reports new values only through that event
 * and does not write them back into the descriptor. Conversion failures are shown with the error
 * provider instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
  /// <summary>
  /// Defines specific control for <see cref="ConstDefValueBase"/> or parameter default value.
  /// </summary>
  public partial class ParameterConstDefValueControl: UserControl, IParameterDefValueEditor
  {
    /// <summary>
    /// The descriptor may be null here, and then the initial text is left empty.
    /// </summary>
    public ParameterConstDefValueControl(IParameterDescriptor parameterDescriptor)
    {
      InitializeComponent();
      ParameterDescriptor = parameterDescriptor;
      CultureInfo culture = CultureInfo.CurrentCulture;
      if (ParameterDescriptor != null && ParameterDescriptor.DefaultValue != null)
      {
        if (ParameterDescriptor.DefaultValue == null || ParameterDescriptor.DefaultValue.GetType() == typeof(object))
        {
          valueTextBox.Text = string.Empty;
        }
        else
        {
          // The converter comes from the runtime type of the default value, not from DataType; for
          // example, an int default of 5 is shown as "5".
          var converter = TypeDescriptor.GetConverter(ParameterDescriptor.DefaultValue.GetType());
          if (converter != null && converter.CanConvertTo(typeof(string)))
          {
            valueTextBox.Text = converter.ConvertToString(null, culture, ParameterDescriptor.DefaultValue);
          }
        }
      }

      // Handlers are attached only after the initial text is set, so filling the box here does not
      // raise ParameterValueChanged.
      valueTextBox.TextChanged += OnTextBox_TextChanged;
      valueTextBox.Validating += OnTextBox_Validating;
    }

    /// <summary>
    /// Converts the entered text to the parameter type and reports the new value when the text box is validated.
    /// </summary>
    private void OnTextBox_Validating(object sender, CancelEventArgs e)
    {
      if (ParameterDescriptor.IsReadOnly)
      {
        return;
      }

      object textBoxValue = valueTextBox.Text;
      try
      {
        TypeConverter converter = TypeDescriptor.GetConverter(ParameterDescriptor.DataType);
        // The text is always a string, so this asks whether DataType can be parsed from a string;
        // if not, no value is reported and the error is cleared.
        if ((textBoxValue != null) && converter.CanConvertFrom(textBoxValue.GetType()))
        {
          var val = converter.ConvertFrom(textBoxValue);
          if (ParameterValueChanged != null)
          {
            ParameterValueChanged(this, new ParameterValueEventArgs { ParameterValue = val, DataType = ParameterDescriptor.DataType });
          }
        }

        m_errorProvider.SetError(valueTextBox, string.Empty);

        e.Cancel = false;
      }
      catch (Exception)
      {
        // A parse failure, such as "abc" for an int parameter, shows the message but leaves
        // e.Cancel unset, so focus can still leave the box.
        m_errorProvider.SetError(valueTextBox, Strings.ErrorEnterParameterDefValue);
      }
    }

    /// <summary>
    /// Converts the entered text to the parameter type and reports the new value whenever the text changes.
    /// </summary>
    private void OnTextBox_TextChanged(object sender, EventArgs e)
    {
      if (ParameterDescriptor.IsReadOnly)
      {
        return;
      }

      object textBoxValue = valueTextBox.Text;
      try
      {
        // The error is cleared before parsing, so each keystroke starts clean; typing "12" reports
        // 1 and then 12.
        m_errorProvider.SetError(valueTextBox, string.Empty);

        TypeConverter converter = TypeDescriptor.GetConverter(ParameterDescriptor.DataType);
        if ((textBoxValue != null) && converter.CanConvertFrom(textBoxValue.GetType()))
        {
          var val = converter.ConvertFrom(textBoxValue);
          if (ParameterValueChanged != null)
          {
            ParameterValueChanged(this, new ParameterValueEventArgs { ParameterValue = val, DataType = ParameterDescriptor.DataType });
          }
        }
      }
      catch (Exception)
      {
        m_errorProvider.SetError(valueTextBox, Strings.ErrorEnterParameterDefValue);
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
      // Setting Text raises TextChanged, so unless the descriptor is read-only the new text is
      // parsed and reported again through ParameterValueChanged.
      valueTextBox.Text = values == null ? string.Empty : values.ToString();
    }

    public event EventHandler<ParameterValueEventArgs> ParameterValueChanged;
  }
}
