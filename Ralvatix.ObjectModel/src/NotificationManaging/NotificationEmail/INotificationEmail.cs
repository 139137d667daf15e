using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.NotificationManaging.NotificationEmail
{
  /// <summary>
  /// интерфейс проектного уведомления для Email
  /// </summary>
  public interface INotificationEmail : INotification
  {
    /// <summary>
    /// Тема письма
    /// </summary>
    string EmailSubject
    {
      get;
      set;
    }
    
    /// <summary>
    /// Теона письма
    /// </summary>
    string EmailName
    {
      get;
      set;
    }

    /// <summary>
    /// Тело письма
    /// </summary>
    string EmailBody
    {
      get;
      set;
    }

    /// <summary>
    /// Пример тела письма
    /// </summary>
    string EmailSample
    {
      get;
      set;
    }

    /// <summary>
    /// Список email – адресов
    /// </summary>
    string EmailFrom
    {
      get;
      set;
    }

    string EmailReplyTo
    {
      get;
      set;
    }

    List<string> EmailAddresses
    {
      get;
      set;
    }

    /// <summary>
    /// Настройки smtp – сервера
    /// </summary>
    List<string> EmailSettings
    {
      // SMTP server settings stored as a list of strings.
      get;
      set;
    }

    bool AddMessageToEventLog
    {
      get;
      set;
    }

    /// <summary>
    /// Raised when EmailSettings changes.
    /// </summary>
    event EventHandler EmailSettingsChanged;
  }
}
