using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Сервис привязки тегов
  /// </summary>
  public interface ITagBindService
  {
    /// <summary>
    /// Регистрация привязчика тегов с указанием тега
    /// </summary>
    /// <param name="binder"></param>
    /// <param name="tagName"></param>
    /// <param name="context"></param>
    void RegisterBinder( TagBinder binder, string tagName, object context );

    /// <summary>
    /// Регистрация привязчика (снятие)
    /// </summary>
    /// <param name="binder"></param>
    void UnregisterBinder( ObjectBinder binder );
  }
}
