using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DataBase.Tools.WT.MSSQL.StrorageVersion11;
using DataBase.Tools.WT.MSSQL.StorageVersion12;
using DataBase.Tools.WT.MSSQL.StrorageEnergyCity;
using DataBase.Tools.WT.TagMap;
using DataBase.Tools.Resources;


namespace DataBase.Tools.WT.MSSQL
{
  /// <summary>
  ///   МенЅджер контейнерів тегів
  /// </summary>
  /// <remarks>
  /// Cодержит реализации общих запросов для всех структур бд.
  /// Методы для каждой структуры следует выносить к отдельную библиотеку
  /// </remarks>
  public abstract class CommonContainerManager
  {
    /// <summary>
    /// Name of the attribute that holds the tag value.
    /// </summary>
    public const string GeneralAttributeName = "Item Value";
    /// <summary>
    ///   Имя текущего контейнера - используется для бвстрого возврата результатов поиска как между контейнерами, так и для остановки поиска
    /// </summary>
    public string CurrentContainerName;


    #region [.инициализация(service).]

    /// <summary>
    ///   Тестирует строку подключения к удаленному серверу
    /// </summary>
    /// <param name="connectionString"> строка подключения к удаленному серверу </param>
    internal static void TestConnectionString(string connectionString)
    {
      try
      {
        using (var con = new SqlConnection(connectionString))
        {
          con.Open();
          using (SqlCommand sqlCommand = con.CreateCommand())
          {
            // The database name is bracketed, with "]" doubled to "]]", so a name holding "]"
            // still forms one identifier. This USE checks that the login can enter the target
            // database, not just open the connection.
            sqlCommand.CommandText = string.Format("USE [{0}]", con.Database.Replace("]", "]]"));
            sqlCommand.ExecuteNonQuery();
          }
          con.Close();
        }
      }
      catch (Exception e)
      {
        // Every failure is rewrapped with the connection string, its password masked, in the
        // message; the original error stays as the inner exception.
        throw new Exception(string.Format(Resources.Strings.IDMSTools_VerifyConnectionString_Error, MSSQLDBHelper.HidePassword(connectionString)), e);
      }
    }

    /// <summary>
    ///   Создает реализацию менеджера контейнеров тегов в зависмости от структуры хранения.
    /// </summary>
    /// <param name="connectionString"> строка подключения к удаленному серверу </param>
    /// <returns> реализация менеджера контейнеров тегов </returns>
    public static CommonContainerManager CreateContainerManager(string connectionString)
    {
      // The connection is checked first, so a bad string fails with the connection message rather
      // than a schema-detection error.
      TestConnectionString(connectionString);
      var facroty = new MSSQLWTFactory();
      IWTStorageVersion stotageVersion = facroty.CheckWTStorageVersion(connectionString);

      // A null version means no known schema was found; this throws the same error as an unknown
      // version name.
      if (stotageVersion == null)
      {
        throw new ApplicationException(Strings.NoValidSchemaStorage);
      }
      // These names must match the StorageNumber values reported by the factory; a name not listed
      // here throws.
      switch (stotageVersion.StorageNumber)
      {
        case "StorageEnergyCity":
          return new EnergyCityContainerManager();
        case "MSSQLWT11":
          return new WTStorage11ContainerManager();
        case "MSSQLWT12":
          return new WTStorage12ContainerManager();
        default:
          throw new ApplicationException(Strings.NoValidSchemaStorage);
      }
    }

    /// <summary>
    ///   Создает реализацию менеджера контейнеров тегов в зависмости от структуры хранения.
    /// </summary>
    /// <param name="storageType"> структура хранения </param>
    /// <returns> реализация менеджера контейнеров тегов </returns>
    public static CommonContainerManager CreateContainerManager(StorageTypes storageType)
    {
      // Picks a manager from a known storage type without touching the database.
      switch (storageType)
      {
        case StorageTypes.EnergyCityStorage:
          return new EnergyCityContainerManager();
        case StorageTypes.WT11Storage:
          return new WTStorage11ContainerManager();
        case StorageTypes.WT12Storage:
          return new WTStorage12ContainerManager();
        default:
          throw new ApplicationException(Strings.NoValidSchemaStorage);
      }
    }
    #endregion
    #region [.методы поиска тегов.]
    /// <summary>
    /// Получает все теги в иерархии
    /// </summary>
    /// <param name="container">Контейнер с которого начинаем поиск</param>
    /// <param name="searchInSubContainers">Искать ли в подконтэйнерах</param>
    /// <param name="connectionString">Строка подключения</param>
    /// <param name="maska">Маска</param>
    /// <returns></returns>
    internal virtual IEnumerable<WTTag> GetTagsAtAnyNodeHierarchy(WTTagsContainer container, bool searchInSubContainers, string connectionString, string maska)
    {
      // Tree depth decides the work: a root (no parent) is the database level whose children are
      // groups, a container one below the root is a group whose children are tags, and anything
      // deeper has nothing to list.
      if (container.Parent == null)
      {//Обрабатываем left Join
        // The groups are copied into a list and re-parented to this root, so the depth test above
        // sees them as groups on a later call.
        var listgroup = new List<WTTagsContainer>(GetGroupsOfTagsOrSqlKeepers(connectionString));
        listgroup.ForEach(child => child.Parent = container);
        container.Children = listgroup;

        // When searchInSubContainers is false, only the group level is filled and nothing is
        // yielded.
        if (searchInSubContainers)
        {
          foreach (WTTagsContainer keeper in listgroup)
          {
            // Each group's children are replaced, not appended, so walking the same tree again
            // rebuilds it without duplicates.
            keeper.Children = new List<WTTagsContainer>();

            foreach (WTTag tag in GetListTagsByGroup(keeper, connectionString, maska))
            {
              keeper.Children.Add(new WTTagsContainer(tag.Id, tag.Name, keeper));

              // CurrentContainerName is set before each yield, so a caller that stops the
              // enumeration knows which group the last tag came from.
              CurrentContainerName = keeper.Name;

              // This is an iterator, so groups and tags are queried only as the caller enumerates;
              // if enumeration stops early, the remaining groups keep their old children.
              yield return tag;
            }
          }
        }
      }
      else if (container.Parent.Parent == null)
      {//Обрабатываем самый нижний уровень
        container.Children = new List<WTTagsContainer>();
        foreach (WTTag tag in GetListTagsByGroup(container, connectionString, maska))
        {
          container.Children.Add(new WTTagsContainer(tag.Id, tag.Name, container));

          CurrentContainerName = container.Name;

          yield return tag;
        }
      }
      else
      {
        // Below tag level the children are cleared and an empty sequence is returned.
        container.Children = new List<WTTagsContainer>();
      }
    }
    /// <summary>
    /// Возвращает кол-во тегов в иерархии
    /// </summary>
    /// <param name="container">Начальный контейнер</param>
    /// <param name="searchInSubContainers">Искать ли в подконтэйнерах</param>
    /// <param name="connectionString">Строка подключения</param>
    /// <param name="maska">Маска</param>
    /// <returns></returns>
    internal virtual IEnumerable<int> GetTagsCountAtAnyNodeHierarchy(WTTagsContainer container, bool searchInSubContainers, string connectionString, string maska)
    {
      // Same depth rules as the tag listing, but one count is yielded per group and the groups'
      // children are left untouched.
      if (container.Parent == null)
      {//Обрабатываем left Join
        var listgroup = new List<WTTagsContainer>(GetGroupsOfTagsOrSqlKeepers(connectionString));
        listgroup.ForEach(child => child.Parent = container);
        container.Children = listgroup;

        if (searchInSubContainers)
        {
          foreach (WTTagsContainer keeper in listgroup)
          {
            int tagsInGroup = GetCountTagsInGroup(keeper, connectionString, maska);

            yield return tagsInGroup;
          }
        }
      }
      else if (container.Parent.Parent == null)
      {//Обрабатываем самый нижний уровень
        // For a single group, exactly one count is yielded; deeper containers yield nothing.
        int tagsInGroup = GetCountTagsInGroup(container, connectionString, maska);

        yield return tagsInGroup;
      }
    }
    #endregion
    #region [.методы опредлеенныеввиртуальномклассе.]
    /// <summary>
    ///   Получает значение идентификатора тега по его имени
    /// </summary>
    /// <param name="connectionString"> строка подключения </param>
    /// <param name="tagName"> имя тега </param>
    /// <param name="storageVersion">Версия структуры хранения</param>
    /// <returns> значение идентификатора тега </returns>
    internal abstract int GetTagId(string connectionString, string tagName, SQLKeeperDescription storageVersion);

    /// <summary>
    ///   Получает коллекцию кипперов WinTech из БД
    /// </summary>
    /// <param name="connectionString"> строка подключения к удаленному серверу </param>
    /// <returns> коллекция тегов </returns>
    public abstract IEnumerable<WTTagsContainer> GetGroupsOfTagsOrSqlKeepers(string connectionString);

    /// <summary>
    ///   Проверяет тег
    /// </summary>
    /// <param name="tagsCollection"> коллекция тегов </param>
    /// <param name="connectionString"> строка подключения гк удаленному серверу </param>
    /// <returns> коллекция ошибок подключения </returns>
    internal abstract List<WTTagError> VerifyTag(Dictionary<int, string> tagsCollection, string connectionString);

    /// <summary>
    ///   Получает коллекцию тегов из менеджера контейнеров тегов по имени группы
    /// </summary>
    /// <param name="group"> контейнер тегов </param>
    /// <param name="connectionString"> строка подключения к удаленному серверу </param>
    /// <param name="maska"> шаблон имени тега </param>
    /// <returns> коллекция тегов </returns>
    public abstract IEnumerable<WTTag> GetListTagsByGroup(WTTagsContainer group, string connectionString, string maska);

    /// <summary>
    ///   Получает колчество тегов в маске
    /// </summary>
    /// <param name="group"> контейнер тегов </param>
    /// <param name="connectionString"> строка подключения к удаленному серверу </param>
    /// <param name="maska"> шаблон имени тега </param>
    /// <returns> кол-во тегов </returns>
    internal abstract int GetCountTagsInGroup(WTTagsContainer group, string connectionString, string maska);
    #endregion
    #region [.методы необходимые в последующем для полнофункционального сбора данных.]
    /// <summary>
    /// Получает атрибуты тега
    /// </summary>
    /// <param name="idTag">Идентификатор тега</param>
    /// <param name="connectionString">Строка подключения</param>
    /// <returns>Колеекция атрибутов и ошибок</returns>
    internal virtual List<WTTagAttribute> GetAttribites(int idTag, string connectionString)
    {
      // By default a tag has no attributes; storage versions that have them override this.
      return new List<WTTagAttribute>();
    }
    #endregion
  }
}
