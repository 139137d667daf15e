using Ralvatix.Tools.TreeWalking;

using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Alarms;

using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Интерфейс сервиса привязки комбинированных условий (внутренний)
  /// </summary>
  internal interface ICombinedConditionBindServiceBase
  {
    /// <summary>
    /// Регистрация привязчика комбинированных условия с указанием обрабатываемого свойства
    /// </summary>
    /// <param name="binder"></param>
    /// <param name="context"></param>
    /// <param name="property"></param>
    /// <returns></returns>
    BoundValue RegisterBinder( CombinedConditionBinder binder, object context, string property );

    /// <summary>
    /// Регистрация привязчика (снятие)
    /// </summary>
    /// <param name="binder"></param>
    void UnregisterBinder( ObjectBinder binder );
  }
}
