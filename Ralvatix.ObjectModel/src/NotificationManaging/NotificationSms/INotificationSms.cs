namespace Ralvatix.ObjectModel.NotificationManaging.NotificationSms
{
  public interface INotificationSms : INotification
  {

    /// <summary>
    /// Текст SMS
    /// </summary>
    string SMSText
    {
      get;
      set;
    }

    /// <summary>
    /// Read-only reference; edit the contents in place.
    /// </summary>
    SettingsInfoCollection SMSsettings
    {
      get;
    }

    /// <summary>
    /// Количество SMS
    /// </summary>
    int Quantity
    {
      // Number of SMS messages to send.
      get;
      set;
    }

    /// <summary>
    /// Записывать в журнал?
    /// </summary>
    bool AddMessageToEvents
    {
      get;
      set;
    }

    /// <summary>
    /// Использовать транслитерацию?
    /// </summary>
    bool UseTransliteration
    {
      get;
      set;
    }
  }
}
