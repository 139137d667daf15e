using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Сервис привязки свойств комбинированных условий
  /// </summary>
  public interface ICombinedConditionBindService
  {
    /// <summary>
    /// Регистрация привязчика комбинированных условий с указанием обрабатываемого свойства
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
