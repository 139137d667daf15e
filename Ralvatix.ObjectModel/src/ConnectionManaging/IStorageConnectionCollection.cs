using System.Collections.Generic;

using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
  /// <summary>
  /// Коллекция подключений к хранилищам базы данных элемента проекта.
  /// </summary>
  public interface IStorageConnectionCollection : IList<StorageConnection>, IDirtyState
  {
  }
}
