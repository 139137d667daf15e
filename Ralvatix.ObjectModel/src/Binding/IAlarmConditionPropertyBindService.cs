using Ralvatix.Tools.TreeWalking;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Alarms;

using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Сервис привязки свойств условий тегов
  /// </summary>
  public interface IAlarmConditionPropertyBindService : IAlarmConditionBindService, IAttributeBindService
  {
    /// <summary>
    /// Регистрация привязчика автомата условий с указанием обрабатываемого свойства
    /// </summary>
    /// <param name="binder"></param>
    /// <param name="context"></param>
    /// <param name="property"></param>
    /// <returns></returns>
    BoundValue RegisterBinder( ObjectBinder binder, object context, string property );
  }
}
