namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Marks the binders of notifications.
  /// </summary>
  public interface INotificationBinder
  {
  }
}
