using Ralvatix.Tools.TreeWalking;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Alarms;

using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Сервис привязки уведомлений уровня проекта (не обрабатывает изменение свойств, только Refresh)
  /// </summary>
  public interface INotificationBindService
  {
    /// <summary>
    /// Регистрация привязчика уведомлений с указанием уведомления
    /// </summary>
    /// <param name="binder"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    BoundValue RegisterBinder( ObjectBinder binder, object context );

    /// <summary>
    /// Регистрация привязчика (снятие)
    /// </summary>
    /// <param name="binder"></param>
    void UnregisterBinder( ObjectBinder binder );
  }
}
