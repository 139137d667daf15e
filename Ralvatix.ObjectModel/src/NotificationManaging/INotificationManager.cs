using System.ComponentModel;

namespace Ralvatix.ObjectModel.NotificationManaging
{
  /// <summary>
  /// Менеджер уведомлений, хранит коллекцию уведомлений
  /// </summary>
  public interface INotificationManager
  {
    /// <summary>
    /// Raised when notifications are added to or removed from the collection.
    /// </summary>
    event CollectionChangeEventHandler NotificationsChanged;
    NotificationCollection Notifications { get; }

  }
}
