using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ralvatix.Tools.Utilities;
using DataBase.Tools.Exceptions;


namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Работа с контейнерами тэгов
    /// </summary>
    public class WTTagsContainersManager : IWTTagsContainersManager
    {
        #region Fields

        /// <summary>
        /// The connection string and container manager are set only by GetRootContainer or
        /// GetTagIdByTagNameInDB. The other members throw NeedInicialization until one of them has
        /// been called.
        /// </summary>
        private string m_connectionString = string.Empty;
        private CommonContainerManager m_commonContainerManager;
        private WTTagsContainer m_rootContainer;

        #endregion
        #region IWTTagsContainersManager Members

        /// <summary>
        /// Возвращает тип читателя в зависмости от строки подключения
        /// </summary>
        /// <param name="connectionString">Строка подключения</param>
        /// <returns>интерфейс читателя хранящегося в переданной строке подключения</returns>
        public static IWTReadContainer GetIWTReadContainer(string connectionString)
        {
            // The storage schema version decides which reader is built; a missing or unrecognised
            // version throws NoValidSchemaStorage.
            CommonContainerManager.TestConnectionString(connectionString);
            MSSQLWTFactory factory = new MSSQLWTFactory();
            IWTStorageVersion verStorage = factory.CheckWTStorageVersion(connectionString);
            if (verStorage == null)
            {
                throw new ApplicationException(MSSQL.Strings.NoValidSchemaStorage);
            }
            switch (verStorage.StorageNumber)
            {
                case "StorageEnergyCity":
                    {
                        return new StrorageEnergyCity.EnergyCityReadContainer() { ConnectionString = connectionString };
                    }
                case "MSSQLWT12":
                    {
                        return new StorageVersion12.WT12ReadContainer() { ConnectionString = connectionString };
                    }
                case "MSSQLWT11":
                    {
                        return new StrorageVersion11.WT11ReadContainer() { ConnectionString = connectionString };
                    }
                default:
                    {
                        throw new ApplicationException(MSSQL.Strings.NoValidSchemaStorage);
                    }
            }
        }

        /// <summary>
        /// Получить родительский контейнер
        /// </summary>
        /// <param name="connectionString">строка подключения</param>
        /// <returns>Корневой .контейнер</returns>
        public WTTagsContainer GetRootContainer(string connectionString)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
            // A connection string without a database name is rejected, because that name becomes
            // the name of the root container.
            Constraints.CheckNotNullOrEmpty(builder.InitialCatalog, "connectionString");
            m_connectionString = connectionString;
            m_commonContainerManager = CommonContainerManager.CreateContainerManager(connectionString);
            // The children are copied before parent links are set, so the root keeps its own list.
            List<WTTagsContainer> childrens = new List<WTTagsContainer>(m_commonContainerManager.GetGroupsOfTagsOrSqlKeepers(connectionString));
            WTTagsContainer container = new WTTagsContainer(
                0,
                builder.InitialCatalog,
                null,
                childrens);
            // The child containers come back without a parent, so each one is pointed at the new
            // root here.
            childrens.ForEach(child =>
            {
                child.Parent = container;
            });
            // The root is cached so GetWTTag and GetWTTags can search the whole tree later.
            m_rootContainer = container;
            return container;
        }

        /// <summary>
        /// Отобразить теги группы.
        /// </summary>
        /// <param name="container">контейнер</param>
        /// <param name="searchInSubContainers">true - поиск тегов в подкатегориях; иначе - false</param>
        /// <param name="startIndex">стартовый индекс</param>
        /// <param name="size">размер</param>
        /// <returns>Теги в контейнере</returns>
        public List<WTTag> GetTags(WTTagsContainer container, bool searchInSubContainers, int startIndex, int size)
        {
            return this.GetTagsInContainerByMask("*", container, searchInSubContainers, startIndex, size);
        }

        /// <summary>
        /// Получить теги с парой
        /// </summary>
        /// <param name="container">тег</param>
        /// <param name="searchInSubContainers">Искать в подконтейнерах</param>
        /// <param name="startIndex">Стартовый элемент</param>
        /// <param name="size">Размер</param>
        /// <returns>Список тегов и групп</returns>
        public List<KeyValuePair<WTTag, string>> GetTagsBySequenceIndex(WTTagsContainer container, bool searchInSubContainers, int startIndex, int size)
        {
            return this.GetTagsInContainerByMaskWithIndex("*", container, searchInSubContainers, startIndex, size);
        }

        /// <summary>
        /// Возвращает колекцию тегов соответствующих маске и парой в указанном контейнере
        /// </summary>
        /// <param name="maska">Маска поиска</param>
        /// <param name="container">контейнер поиска</param>
        /// <param name="searchInSubContainers">Признак поиска в суб контейнерах</param>
        /// <param name="startIndex">Стартовый индекс</param>
        /// <param name="size">Размер колекции</param>
        /// <returns>Возвращает колекцию тегов с парой</returns>
        public List<KeyValuePair<WTTag, string>> GetTagsByMaskBySequenceIndex(string maska, WTTagsContainer container, bool searchInSubContainers, int startIndex, int size)
        {
            return this.GetTagsInContainerByMaskWithIndex(maska, container, searchInSubContainers, startIndex, size);
        }

        /// <summary>
        /// Получить теги парой.
        /// </summary>
        /// <param name="container">тег</param>
        /// <param name="searchInSubContainers">Искать в подконтейнерах</param>
        /// <returns>Список тегов и групп</returns>
        public List<KeyValuePair<WTTag, string>> GetTags(WTTagsContainer container, bool searchInSubContainers)
        {
            // A size of int.MaxValue acts as "no limit".
            return this.GetTagAndContainerNameInContainerByMask("*", container, searchInSubContainers, 0, int.MaxValue);
        }

        /// <summary>
        /// Возвращает список тегов соответствующих маске в указанном контейнере
        /// </summary>
        /// <param name="mask">Маска поиска</param>
        /// <param name="container">контейнер поиска</param>
        /// <param name="searchInSubContainers">Признак поиска в суб контейнерах</param>        
        /// <param name="startIndex">Стартовый индекс</param>
        /// <param name="size">Размер колекции</param>
        /// <returns>Список тегов соответствующих маске и расположенных в укзанном контейнере</returns>
        public List<WTTag> GetTagsByMask(string mask, WTTagsContainer container, bool searchInSubContainers, int startIndex, int size)
        {
            return this.GetTagsInContainerByMask(mask, container, searchInSubContainers, startIndex, size);
        }

        /// <summary>
        /// Возвращает список тегов соответствующих маске с контейнером в указанном контейнере
        /// </summary>
        /// <param name="mask">Маска поиска</param>
        /// <param name="container">контейнер поиска</param>
        /// <param name="searchInSubContainers">Признак поиска в суб контейнерах</param>        
        /// <returns>Пару тег и группа</returns>
        public List<KeyValuePair<WTTag, string>> GetTagsByMask(string mask, WTTagsContainer container, bool searchInSubContainers)
        {
            return this.GetTagAndContainerNameInContainerByMask(mask, container, searchInSubContainers, 0, int.MaxValue);
        }

        /// <summary>
        /// Проверка на существование тегов в его соответствующих базах данных.
        /// Проверка тегов на наличие и удалении несуществующих или уже удаленых тегов.
        /// Проверка количество тегов в группах и удаление несуществующих групп
        /// </summary>
        /// <param name="tagsCollection">список тегов</param>
        /// <returns>Список ошибок по тегам</returns>
        public List<WTTagError> VerifyTags(Dictionary<int, string> tagsCollection)
        {
            if (this.m_commonContainerManager == null)
            {
                throw new ApplicationException(MSSQL.Strings.NeedInicialization);
            }
            if (tagsCollection == null)
            {
                // A null collection counts as nothing to check and returns an empty list instead
                // of throwing.
                return new List<WTTagError>();
            }
            MsSqlDbHelper helper = new MsSqlDbHelper();
            helper.Initialize(this.m_connectionString);
            List<WTTagError> badIdTags = m_commonContainerManager.VerifyTag(tagsCollection, m_connectionString);
            return badIdTags;
        }

        /// <summary>
        /// Получить тег по его ИД и имя контейнера,
        /// к которому он относится.
        /// </summary>
        public WTTag GetWTTag(int id,
                              out string containerName)
        {
            containerName = string.Empty;
            if (this.m_commonContainerManager == null)
            {
                throw new ApplicationException(MSSQL.Strings.NeedInicialization);
            }
            // If no tag matches, a default WTTag with Id 0 is returned, so the caller cannot tell
            // it apart from a real tag with id 0 by the Id alone.
            WTTag findTag = new WTTag();
            if (this.m_rootContainer == null)
            {
                this.GetRootContainer(this.m_connectionString);
            }
            foreach (WTTag innerTag in m_commonContainerManager.GetTagsAtAnyNodeHierarchy(this.m_rootContainer, true, this.m_connectionString, "*"))
            {
                if (innerTag.Id.Equals(id))
                {
                    findTag = innerTag;
                    containerName = m_commonContainerManager.CurrentContainerName;
                    return findTag;
                }
            }
            // If no tag was found above, this matches the tag id against the ids of second-level containers and then takes
            // the parent's name. The name is found only when such a container id equals the tag
            // id; otherwise containerName stays empty.
            foreach (WTTagsContainer child in this.m_rootContainer.Children)
            {
                foreach (WTTagsContainer subChild in child.Children)
                {
                    if (subChild.Id.Equals(id))
                    {
                        // This return happens only after the search above has finished.
                        containerName = subChild.Parent.Name;
                        return findTag;
                    }
                }
            }
            return findTag;
        }

        /// <summary>
        /// Получить теги по списку из ИД
        /// </summary>
        /// <param name="ids">Идентификаторы тегов</param>
        /// <param name="containerNames">имена контейнеров для искомых тегов</param>
        /// <returns>Список найденных тегов</returns>
        public List<WTTag> GetWTTags(List<int> ids,
                                     out List<KeyValuePair<int, string>> containerNames)
        {
            containerNames = new List<KeyValuePair<int, string>>();
            List<WTTag> tags = new List<WTTag>();
            if (this.m_commonContainerManager == null)
            {
                throw new ApplicationException(MSSQL.Strings.NeedInicialization);
            }
            // A null ids list throws here.
            int count = ids.Count;
            if (count.Equals(0))
            {
                return tags;
            }
            // The set removes duplicate ids; each id is removed once found, so a tag is added at
            // most once and the scan stops early when every id has been found.
            HashSet<int> idsForSearh = new HashSet<int>(ids);
            IEnumerable<WTTag> tagsInDB = m_commonContainerManager.GetTagsAtAnyNodeHierarchy(this.m_rootContainer, true, this.m_connectionString, "*");
            foreach (WTTag innerTag in tagsInDB)
            {
                if (idsForSearh.Contains(innerTag.Id))
                {
                    idsForSearh.Remove(innerTag.Id);
                    tags.Add(innerTag);
                    // CurrentContainerName is read during enumeration, so it is assumed to name
                    // the container of the tag just returned.
                    KeyValuePair<int, string> tagContainerPair = new KeyValuePair<int, string>(innerTag.Id, m_commonContainerManager.CurrentContainerName);
                    containerNames.Add(tagContainerPair);
                    if (idsForSearh.Count.Equals(0))
                    {
                        break;
                    }
                }
            }
            return tags;
        }


        /// <summary>
        /// Возвращает количество тегов в указанном контейнере
        /// </summary>
        /// <param name="container">контейнер поиска</param>
        /// <param name="searchInSubContainers">Признак поиска в суб контейнерах</param>
        /// <returns>Количество тегов в укзанном контейнере</returns>
        public int GetTagsCount(WTTagsContainer container, bool searchInSubContainers)
        {
            return GetCountTagsByMask("*", container, searchInSubContainers);
        }

        /// <summary>
        /// Возвращает количество тегов в указанном контейнере и соответствующих маске
        /// </summary>
        /// <param name="mask">Маска поиска</param>
        /// <param name="container">контейнер поиска</param>
        /// <param name="searchInSubContainers">Признак поиска в суб контейнерах</param>
        /// <returns>Количество тегов в укзанном контейнере</returns>
        public int GetTagsByMaskCount(string mask, WTTagsContainer container, bool searchInSubContainers)
        {
            return GetCountTagsByMask(mask, container, searchInSubContainers);
        }

        /// <summary>
        /// возвращает id тега по имени тега
        /// </summary>
        /// <param name="connectionString">строка подключения</param>
        /// <param name="tagName">имя тега</param>
        /// <param name="storageVersion">версия структуры БД</param>
        /// <returns>id тега или -1 в случае ошибки</returns>
        public int GetTagIdByTagNameInDB(string connectionString, string tagName,
                                DataBase.Tools.WT.TagMap.SQLKeeperDescription storageVersion)
        {
            Constraints.CheckNotNullOrEmpty(connectionString, "connectionString");

            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString);
            Constraints.CheckNotNullOrEmpty(builder.InitialCatalog, "connectionString");
            this.m_connectionString = connectionString;
            // Unlike GetRootContainer, the manager here is chosen by storageVersion.StorageType
            // and not by the connection string. This call also replaces the manager that
            // GetRootContainer set up.
            this.m_commonContainerManager = CommonContainerManager.CreateContainerManager(storageVersion.StorageType);
            return m_commonContainerManager.GetTagId(connectionString, tagName, storageVersion);
        }

        #endregion

        #region work with tags of container

        /// <summary>
        /// Возвращает количество тегов в указанном контейнере и соответствующих маске
        /// </summary>
        /// <param name="mask">Маска поиска</param>
        /// <param name="container">контейнер поиска</param>
        /// <param name="searchInSubContainers">Признак поиска в суб контейнерах</param>
        /// <returns>Количество тегов в укзанном контейнере</returns>
        private int GetCountTagsByMask(string mask, WTTagsContainer container, bool searchInSubContainers)
        {
            int result = 0;
            if (this.m_commonContainerManager == null)
            {
                throw new ApplicationException(MSSQL.Strings.NeedInicialization);
            }
            if (container == null)
            {
                return result;
            }
            IEnumerable<int> countByContainerName = m_commonContainerManager.GetTagsCountAtAnyNodeHierarchy(
                container,
                searchInSubContainers,
                this.m_connectionString,
                mask);
            // The count is summed over every node the manager returns, including subcontainers
            // when searchInSubContainers is set.
            foreach (int count in countByContainerName)
            {
                result += count;
            }
            return result;
        }

        /// <summary>
        /// Отобразить теги группы
        /// </summary>
        /// <param name="container">тег</param>
        /// <param name="searchInSubContainers">Искать в подконтейнерах</param>
        /// <param name="startIndex">Стартовый индекс</param>
        /// <param name="size">размер</param>
        /// <returns>Список тегов</returns>
        private List<WTTag> GetTagsInContainerByMask(string mask, WTTagsContainer container, bool searchInSubContainers, int startIndex, int size)
        {
            if (this.m_commonContainerManager == null)
            {
                throw new ApplicationException(MSSQL.Strings.NeedInicialization);
            }
            if (container == null)
            {
                return new List<WTTag>();
            }
            int counter = 0;
            List<WTTag> resultOfserch = new List<WTTag>();
            IEnumerable<WTTag> tags = m_commonContainerManager.GetTagsAtAnyNodeHierarchy(
                container,
                searchInSubContainers,
                this.m_connectionString,
                mask);
            foreach (WTTag tag in tags)
            {
                // Size is checked before each add, so a size of 0 returns an empty list and a
                // negative size puts no limit on the results.
                if (counter.Equals(size))
                {
                    break;
                }
                // Here startIndex filters on the tag Id, not on position. Example: startIndex 100
                // and size 10 give the first 10 tags with Id 100 or more, in the order they are
                // enumerated.
                if (tag.Id >= startIndex)
                {
                    resultOfserch.Add(tag);
                    counter++;
                }
            }
            return resultOfserch;
        }

        /// <summary>
        /// Отобразить теги группы с именем категории
        /// </summary>
        /// <param name="container">тег</param>
        /// <param name="searchInSubContainers">Искать в подконтейнерах</param>
        /// <param name="startIndex">Стартовый индекс</param>
        /// <param name="size">размер</param>
        /// <returns>Список тегов и категорию в которой они расположены</returns>
        private List<KeyValuePair<WTTag, string>> GetTagAndContainerNameInContainerByMask(string mask, WTTagsContainer container, bool searchInSubContainers, int startIndex, int size)
        {
            if (this.m_commonContainerManager == null)
            {
                throw new ApplicationException(MSSQL.Strings.NeedInicialization);
            }
            if (container == null)
            {
                return new List<KeyValuePair<WTTag, string>>();
            }
            int counter = 0;
            List<KeyValuePair<WTTag, string>> resultOfserch = new List<KeyValuePair<WTTag, string>>();
            IEnumerable<WTTag> tags = m_commonContainerManager.GetTagsAtAnyNodeHierarchy(
              container,
              searchInSubContainers,
                this.m_connectionString,
                mask);
            foreach (WTTag tag in tags)
            {
                if (counter.Equals(size))
                {
                    break;
                }
                if (tag.Id >= startIndex)
                {
                    // The name is read at the moment of the add, so it must reflect the container
                    // the enumerator is currently in.
                    resultOfserch.Add(new KeyValuePair<WTTag, string>(tag, m_commonContainerManager.CurrentContainerName));
                    counter++;
                }
            }
            return resultOfserch;
        }

        /// <summary>
        /// Получить список тегов из указанного контейнера вместе с индексами
        /// </summary>
        /// <param name="mask">Маска</param>
        /// <param name="container">тег</param>
        /// <param name="searchInSubContainers">Искать в подконтейнерах</param>
        /// <param name="startIndex">стартовый индекс</param>
        /// <param name="size">размер выборки</param>
        /// <returns>Список тегов</returns>
        private List<KeyValuePair<WTTag, string>> GetTagsInContainerByMaskWithIndex(string mask, WTTagsContainer container, bool searchInSubContainers, int startIndex, int size)
        {
            if (this.m_commonContainerManager == null)
            {
                throw new ApplicationException(MSSQL.Strings.NeedInicialization);
            }
            if (container == null)
            {
                return new List<KeyValuePair<WTTag, string>>();
            }
            int counter = 0;
            List<KeyValuePair<WTTag, string>> resultOfserch = new List<KeyValuePair<WTTag, string>>();
            IEnumerable<WTTag> tags = m_commonContainerManager.GetTagsAtAnyNodeHierarchy(
          container,
          searchInSubContainers,
          this.m_connectionString,
          mask);
            int indexCounter = 0;
            foreach (WTTag tag in tags)
            {
                // Unlike the Id-based methods, startIndex here is a position. Example: startIndex
                // 20 and size 10 return the 21st to 30th tags enumerated.
                if (indexCounter < startIndex)
                {
                    indexCounter++;
                    continue;
                }
                else
                {
                    // Counter is checked before the add, so a size of 0 returns no tags.
                    if (counter.Equals(size))
                    {
                        break;
                    }
                    indexCounter++;
                    resultOfserch.Add(new KeyValuePair<WTTag, string>(tag, m_commonContainerManager.CurrentContainerName));
                    counter++;
                }
            }
            return resultOfserch;
        }

        #endregion
    }
}
