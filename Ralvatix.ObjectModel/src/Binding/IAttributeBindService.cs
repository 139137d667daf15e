using Ralvatix.Tools.Binding;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Сервис привязки атрибутов
  /// </summary>
  public interface IAttributeBindService
  {
    /// <summary>
    /// Регистрация привязчика атрибутов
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
