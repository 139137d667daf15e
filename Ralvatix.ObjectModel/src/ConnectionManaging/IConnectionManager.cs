using System;
using System.Collections.Generic;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.ConnectionManaging
{
  public interface IConnectionManager
  {
    IStorageConnectionCollection Connections
    {
      get;
    }
  }

  /// <summary>
  /// Starts at 1, so a default of 0 matches no provider.
  /// </summary>
  public enum ProviderType
  {
    PostgreSql = 1,
    MsSql = 2,
    MySql = 3
  }

  /// <summary>
  /// Интерфейс для создания и проверки хранилища базы данных
  /// </summary>
  public interface IStorageFactory
  {
    /// <summary>
    /// Выполняет проверку соответствия хранилищу базы данных
    /// </summary>
    /// <param name="connection">Указывает свойства подключения к базы данных</param>
    /// <param name="projectItemId">Идентификатор модуля проекта</param>
    /// <returns>Возвращает пусто, если проверка базы данных успешна, в противном случае строку с ошибкой</returns>
    string Check( StorageConnection connection, Guid projectItemId );

    /// <summary>
    /// Выполняет создание иили обновление хранилища базы данных
    /// </summary>
    /// <param name="connection">Указывает свойства подключения к базы данных</param>
    /// <param name="superUserLoginPsw">Пара значений : логин и пароль супер пользователя (необходимо для работы с ролевой моделью)</param>
    /// <param name="projectItemId">Идентификатор модуля проекта</param>
    /// <returns>Возвращает пусто, если создание иили обновление хранилища базы данных успешно, в противном случае строку с ошибкой</returns>
    string Create( StorageConnection connection, KeyValuePair<string, string> superUserLoginPsw, Guid projectItemId );

    /// <summary>
    /// Идентификатор фабрики хранилища
    /// </summary>
    Guid Id{ get; }
  }
}
