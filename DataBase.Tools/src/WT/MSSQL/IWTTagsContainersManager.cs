using System.Collections.Generic;
using DataBase.Tools.WT.TagMap;

namespace DataBase.Tools.WT.MSSQL
{
    /// <summary>
    /// Searches and counts tags within groups of a WatchTower database, starting from the root
    /// group.
    /// </summary>
    public interface IWTTagsContainersManager
    {
        /// <summary>
        /// Ищет корневую группу
        /// </summary>
        /// <param name="connectionString">строка подключения к БД</param>
        /// <returns>корневая группа, которая в дальнейшем используется для реализации различных алгоритмов поиска</returns>
        WTTagsContainer GetRootContainer(string connectionString);

        /// <summary>
        /// Возвращает все теги
        /// </summary>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <param name="startIndex">индекс с которого ищем</param>
        /// <param name="size">сколько ищем</param>
        /// <returns>набор тегов, найденный по заведомо известным допустимым данным</returns>
        List<WTTag> GetTags(WTTagsContainer container, bool searchInSubContainers, int startIndex, int size);

        /// <summary>
        /// Возвращает все теги
        /// </summary>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <param name="startIndex">индекс с которого ищем</param>
        /// <param name="size">сколько ищем</param>
        /// <returns>набор тегов вместе с названиями групп</returns>
        List<KeyValuePair<WTTag, string>> GetTagsBySequenceIndex(WTTagsContainer container, bool searchInSubContainers, int startIndex, int size);

        /// <summary>
        /// Поиск тегов по маске с нумерацией результатов поиска
        /// </summary>
        /// <param name="maska">Маска по которой ищем</param>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <param name="startIndex">индекс с которого ищем</param>
        /// <param name="size">сколько ищем</param>
        /// <returns>набор тегов вместе с названиями групп, отсортированы согласно полю "id" таблицы "Tag", по возрастанию</returns>
        List<KeyValuePair<WTTag, string>> GetTagsByMaskBySequenceIndex(string maska, WTTagsContainer container, bool searchInSubContainers, int startIndex, int size);
               
        /// <summary>
        /// Возвращает все теги
        /// </summary>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <returns>набор тегов вместе с названиями групп</returns>
        List<KeyValuePair<WTTag, string>> GetTags(WTTagsContainer container, bool searchInSubContainers);

        /// <summary>
        /// Ищет тэги в корневой группе
        /// </summary>
        /// <param name="mask">маска</param>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <returns>набор тегов (с названиями групп и без)</returns>
        List<KeyValuePair<WTTag, string>> GetTagsByMask(string mask, WTTagsContainer container, bool searchInSubContainers);

        /// <summary>
        /// Ищет тэги в корневой группе
        /// </summary>
        /// <param name="mask">маска</param>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <param name="startIndex">индекс с которого ищем</param>
        /// <param name="size">сколько ищем</param>
        /// <returns>набор тегов</returns>
        List<WTTag> GetTagsByMask(string mask, WTTagsContainer container, bool searchInSubContainers, int startIndex, int size);

        /// <summary>
        /// Проверяет корректность созданных тегов, согласно алгоритма
        /// </summary>
        /// <param name="tagsCollection">коллекция id - name тегов</param>
        /// <returns>список объектов "Ошибка тега" с одной записью - Null - если ошибок нет</returns>
        List<WTTagError> VerifyTags(Dictionary<int, string> tagsCollection);

        /// <summary>
        /// Поиск определенного тега по его id в базе данных
        /// </summary>
        /// <param name="id"> id тега</param>
        /// <param name="containerName">имя группы тегов</param>
        /// <returns>тег</returns>
        WTTag GetWTTag(int id, out string containerName);

        /// <summary>
        /// Выборка тегов
        /// </summary>
        /// <param name="ids"> id тегов для выборки</param>
        /// <param name="containerNames">Имена групп для каждого тега</param>
        /// <returns>Список тегов</returns>
        List<WTTag> GetWTTags(List<int> ids, out List<KeyValuePair<int, string>> containerNames);

        /// <summary>
        /// Возвращает число тегов в группах без учета подгрупп
        /// </summary>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <returns>число тэгов</returns>
        int GetTagsCount(WTTagsContainer container, bool searchInSubContainers);

        /// <summary>
        /// Возвращает число тегов с именем соответствующим маске
        /// </summary>
        /// <param name="mask">имя тега или его часть</param>
        /// <param name="container">группа в которой производится поиск</param>
        /// <param name="searchInSubContainers">искать ли в подгруппах</param>
        /// <returns>число тегов с именем соответствующим маске в группах без учета подгрупп</returns>
        int GetTagsByMaskCount(string mask, WTTagsContainer container, bool searchInSubContainers);

        /// <summary>
        /// Получить id тэга по имени тэга в БД
        /// </summary>
        /// <param name="connectionString">строка подключения к БД</param>
        /// <param name="tagName">имя тега в БД</param>
        /// <param name="storageVersion">описание хранителя</param>
        /// <returns>id тэга</returns>
        int GetTagIdByTagNameInDB(string connectionString, string tagName, SQLKeeperDescription storageVersion);
    }

    /// <summary>
    /// Ошибка в описании тега
    /// </summary>
    public struct WTTagError
    {
        /// <summary>
        /// Identifies the tag that failed verification; ErrorCode and ErrorDescription hold the
        /// reason for it.
        /// </summary>
        public int TagId;
        public string TagName;
        public int ErrorCode;
        public string ErrorDescription;
    }

}
