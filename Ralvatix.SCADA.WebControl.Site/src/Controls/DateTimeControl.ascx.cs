using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

using AjaxControlToolkit;

using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Parameters;
using Ralvatix.SCADA.WebControl.Site.Components.TimePicker;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// Часы ввода даты/времени.
  /// </summary>
  [ViewStateModeById]
  public class DateTimeControl : ParameterEditor {
    /// <summary>
    /// Поле даты.
    /// </summary>
    protected TextBox DateTextBox;

    /// <summary>
    /// Календарь для поля даты.
    /// </summary>
    protected CalendarExtender CalendarExtenderBox;

    /// <summary>
    /// Выбор времени.
    /// </summary>
    protected TimeSelector TimeSelectorBox;

    /// <summary>
    /// Событие жизненого цикла.
    /// </summary>
    /// <param name="e">Параметры события</param>
    protected override void OnPreRender(EventArgs e) {
      // Readonly keeps typing out of the box; the date comes from the calendar.
      DateTextBox.Attributes.Add("readonly", "readonly");

      if(_isInitialized == false) {
        _isInitialized = true;
        SetDateTime();
      }
      base.OnPreRender(e);
    }

    /// <summary>
    /// Установить дату(ремя).
    /// </summary>
    private void SetDateTime() {
      // The stored value is treated as UTC and shown in local time; Value converts it back.
      DateTime getTime = ((DateTime)_parameter.Value).ToLocalTime();
      DateTextBox.Text = getTime.ToString(CultureInfo.CurrentCulture);
      TimeSelectorBox.Date = getTime;
    }

    /// <summary>
    /// Возвращает значение полей данных.
    /// </summary>
    public DateTime Value {
      get {
        // An empty box falls back to today's date.
        DateTime date = string.IsNullOrEmpty(DateTextBox.Text) ? DateTime.Now : DateTime.Parse(DateTextBox.Text);
        // Date and time come from separate controls; the time selector supplies hours, minutes and
        // seconds.
        var t = new DateTime(date.Year, date.Month, date.Day, TimeSelectorBox.Date.Hour,
                             TimeSelectorBox.Date.Minute, TimeSelectorBox.Date.Second,
                             DateTimeKind.Local);

        // Stored as UTC, matching the local conversion when the control is filled.
        return t.ToUniversalTime();
      }
    }

    /// <summary>
    /// Дополнить используемый параметр актуальными данными с формы.
    /// </summary>
    /// <returns>Параметр с обновленными даными с формы</returns>
    protected override IWebParameter BuildParameter() {
      _parameter.Value = Value;

      return _parameter;
    }

    /// <summary>
    /// Проверить корректность переданного параметра.
    /// </summary>
    protected override void CheckParameter() {
      ConstraintUtilities.NotNull(_parameter.Value, "_parameter.Value");
      ConstraintUtilities.CheckOfType(_parameter.Value, typeof(DateTime));

      // Создаем атрибуты.
      DateTextBox.Attributes["ParameterID"] = ParametersUtilities.GuidToName(_parameter.Id);
      // The client side reads the date and the time by these two field names.
      DateTextBox.Attributes["ParameterField"] = "date";
      TimeSelectorBox.Attributes["ParameterID"] = ParametersUtilities.GuidToName(_parameter.Id);
      TimeSelectorBox.Attributes["ParameterField"] = "time";
    }
  }
}
