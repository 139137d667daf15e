using System;

namespace Ralvatix.ObjectModel.NotificationManaging
{
  #region INotificationControl

  /// <summary>
  /// Интерфейс для контрола, который открывает завершённые уведомления определённого типа (e-mail, SMS, звук)
  /// </summary>
  public interface INotificationControl : IDisposable
  {
    /// <summary>
    /// Открывшееся уведомление
    /// </summary>
    INotification OpenedNotification
    {
      // The notification shown by this control.
      get;
    }

    /// <summary>
    /// Открыть уведомление определённого типа
    /// </summary>
    /// <param name="openingNotification">Открывшееся уведомление</param>
    void OpenNotification( INotification openingNotification );
  }
  #endregion
}
