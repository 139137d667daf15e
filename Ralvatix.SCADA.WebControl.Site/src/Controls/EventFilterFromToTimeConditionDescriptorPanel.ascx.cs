using System;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Ralvatix.SCADA.WebControl.Site.Components.TimePicker;

namespace Ralvatix.SCADA.WebControl.Site.Controls {
  /// <summary>
  /// User Controle для фильтрации по времени и дете.
  /// </summary>
  public class EventFilterFromToTimeConditionDescriptorPanel : System.Web.UI.UserControl {
    #region Данные

    // Временная переменная -  фильтр.
    private EventFilterConditionDescriptorFromToTime _dataSource;

    #endregion

    #region Элементы управления

    /// <summary>
    /// Панель фильтра по времени.
    /// </summary>
    protected Panel FromToTimePanel;

    /// <summary>
    /// Подпись конца интервала.
    /// </summary>
    protected Label ToLabel;

    /// <summary>
    /// Выбор времени конца интервала.
    /// </summary>
    protected TimeSelector TimeToSelector;

    /// <summary>
    /// Поле даты конца интервала.
    /// </summary>
    protected TextBox TextBoxDateTo;

    /// <summary>
    /// Календарь для даты конца интервала.
    /// </summary>
    protected CalendarExtender FilterTextBoxDateToCalendarExtender;

    /// <summary>
    /// Подпись начала интервала.
    /// </summary>
    protected Label FromLabel;

    /// <summary>
    /// Выбор времени начала интервала.
    /// </summary>
    protected TimeSelector TimeFromSelector;

    /// <summary>
    /// Поле даты начала интервала.
    /// </summary>
    protected TextBox TextBoxDateFrom;

    /// <summary>
    /// Календарь для даты начала интервала.
    /// </summary>
    protected CalendarExtender TextBoxDateFromCalendarExtender;

    /// <summary>
    /// Кнопка применения фильтра.
    /// </summary>
    protected Button ApplyButton;

    #endregion

    /// <summary>
    /// Выполняет логику страницы перед ее визуализацией, устанавливает атрибуты
    /// для сопутствующих объектов.
    /// </summary>
    /// <param name="sender">Объект, инициировавший событие</param>
    /// <param name="e">Объект, содержащий сведения о событии</param>
    protected void Page_Load(object sender, EventArgs e) {
      // The readonly attributes are added only on the first load.
      if(IsPostBack) {
        return;
      }

      TextBoxDateTo.Attributes.Add("readonly", "readonly");
      TextBoxDateFrom.Attributes.Add("readonly", "readonly");
    }

    #region Изменение состояния пользовательского элемента управления

    /// <summary>
    /// Время начала фильтрации аларма.
    /// </summary>
    public DateTime TimeFrom {
      get { return TimeFromSelector.Date; }
      set { TimeFromSelector.Date = value; }
    }

    /// <summary>
    /// Время конца фильтрации аларма.
    /// </summary>
    public DateTime TimeTo {
      get { return TimeToSelector.Date; }
      set { TimeToSelector.Date = value; }
    }

    /// <summary>
    /// Дата начала фильтрации аларма.
    /// </summary>
    public DateTime DateFrom {
      // Throws if the box is empty or the text does not parse in the current culture.
      get { return DateTime.Parse(TextBoxDateFrom.Text); }
      // Only the date part is kept; TimeFrom supplies the time.
      set { TextBoxDateFrom.Text = value.ToShortDateString(); }
    }

    /// <summary>
    /// Дата конца фильтрации аларма.
    /// </summary>
    public DateTime DateTo {
      get { return DateTime.Parse(TextBoxDateTo.Text); }
      set { TextBoxDateTo.Text = value.ToShortDateString(); }
    }

    #endregion

    #region Обработчики событий Control объекта

    /// <summary>
    /// Фильтрация по времени и по дате.
    /// </summary>
    protected void OnApplyBtn(object sender, EventArgs e) {
      // Uses _dataSource, which is set only through Filter or Data on this request.
      _dataSource.To = GetToDateTime();
      _dataSource.From = GetFromDateTime();
    }

    #endregion

    #region Приватные методы

    /// <summary>
    /// Время конца фильтрации аларма.
    /// </summary>
    private DateTime GetToDateTime() {
      // Seconds are dropped, so 14:35:50 becomes 14:35:00.
      return new DateTime(DateTo.Year, DateTo.Month, DateTo.Day, TimeTo.Hour, TimeTo.Minute, 0);
    }

    /// <summary>
    /// Время начала фильтрации аларма.
    /// </summary>
    private DateTime GetFromDateTime() {
      return new DateTime(DateFrom.Year, DateFrom.Month, DateFrom.Day, TimeFrom.Hour, TimeFrom.Minute, 0);
    }

    #endregion

    #region Устанавка\получение состояния ControlState

    /// <summary>
    /// Фильтр условия.
    /// </summary>
    public EventFilterConditionDescriptorFromToTime Filter {
      // Read back from view state, so it keeps the last assigned filter across postbacks.
      get { return (EventFilterConditionDescriptorFromToTime)ViewState["date"]; }
      set {
        ConstraintUtilities.NotNull(value, "value");
        // Stores the same object in view state and in the field, so OnApplyBtn changes the object
        // view state holds.
        ViewState["date"] = _dataSource = value;

        // Each of From and To fills both the date box and the time selector.
        DateFrom = _dataSource.From;
        TimeFrom = _dataSource.From;
        DateTo = _dataSource.To;
        TimeTo = _dataSource.To;
      }
    }

    /// <summary>
    /// Получить\записать данные.
    /// </summary>
    public EventFilterConditionDescriptorFromToTime Data {
      get { return _dataSource; }
      set { _dataSource = value; }
    }

    #endregion

    #region Time From

    /// <summary>
    /// Временная переменная времени начала фильтрации.
    /// </summary>
    protected string TimeFromSet { get; set; }

    /// <summary>
    /// Текущее время.
    /// </summary>
    protected DateTime GetTime {
      get { return DateTime.Now; }
    }

    /// <summary>
    /// Текущее время.
    /// </summary>
    protected DateTime GetTimeFromSet() {
      return DateTime.Now;
    }

    #endregion

  }
}
