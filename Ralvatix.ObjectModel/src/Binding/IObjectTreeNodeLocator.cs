using System;

namespace Ralvatix.ObjectModel.Binding
{
  /// <summary>
  /// Интерфейс локатора, дополненный методом определения уникального идентификатора элемента
  /// </summary>
  public interface IObjectTreeNodeLocator
  {
    /// <summary>
    /// The underlying locator that this interface wraps.
    /// </summary>
    ObjectTreeNodeLocator BaseLocator { get; }
    /// <summary>
    /// Определение уникального идентификатора элемента
    /// </summary>
    /// <param name="id"></param>
    IObjectTreeNodeLocator SetProjectItemId( Guid id );
  }
}
