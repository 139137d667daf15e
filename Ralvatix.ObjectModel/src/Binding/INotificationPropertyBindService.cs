using Ralvatix.Tools.TreeWalking;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Alarms;

using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Сервис привязки уведомлений уровня проекта
  /// </summary>
  public interface INotificationPropertyBindService
  {
    /// <summary>
    /// Регистрация привязчика уведомлений с указанием обрабатываемого свойства
    /// </summary>
    /// <param name="binder"></param>
    /// <param name="context"></param>
    /// <param name="property"></param>
    /// <returns></returns>
    BoundValue RegisterBinder( Tools.Binding.ObjectBinder binder, object context, string property );

    /// <summary>
    /// Регистрация привязчика (снятие)
    /// </summary>
    /// <param name="binder"></param>
    void UnregisterBinder( Tools.Binding.ObjectBinder binder );
  }
}
