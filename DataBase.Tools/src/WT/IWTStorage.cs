using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using DataBase.Tools.WT.Data;
namespace DataBase.Tools.WT
{
    /// <summary>
    /// Делегат, используемый для событий, вызываемых при изменении в данных хранилища.
    /// </summary>
    public delegate void DataChange();
    
    /// <summary>
    /// Интерфейс взаимодействия с хранилищем.
    /// </summary>
    public interface IWTStorage
    {
        /// <summary>
        /// Строка подключения к БД SQL Server.
        /// </summary>
        string ConnectionString { set; get; }
        /// <summary>
        /// Инициализировать хранилище.
        /// </summary>
        /// <param name="connectionString">Строка подключения к SQL Server</param>
        /// <param name="settings">Настройки хранилища</param>
        void Initialize(string connectionString, string settings);

        /// <summary>
        /// Инициализировать хранилище с настройками по умолчанию/сохраненными.
        /// </summary>
        /// <param name="connectionString">Строка подключения к SQL Server</param>
        void Initialize(string connectionString);

        /// <summary>
        /// Создать базу данных SQL Server.
        /// </summary>
        void CreateDB();

        /// <summary>
        /// Проверить корректность базы данных.
        /// </summary>
        /// <param name="canCreate">Возможно ли создание БД... заглушка, не реализовано!</param>
        /// <returns>Корректность БД.</returns>
        bool CheckDB(out bool canCreate);
        
        /// <summary>
        /// Очистить базу данных от всех данных хранилища.
        /// </summary>
        void CleanDB();

        /// <summary>
        /// Регистрация хранителя в базе данных.
        /// </summary>
        /// <param name="keeperId">Уникальный GUID хранителя.</param>
        void RegisterDataKeeper(Guid keeperId);

        /// <summary>
        /// Получить информацию о хранителе по ИД.
        /// </summary>
        /// <param name="keeperId">Уникальный GUID хранителя.</param>
        /// <returns>Идентификатор хранителя. Если хранитель не найден, будет возвращен 0.</returns>
        int GetKeeper(Guid keeperId);

        /// <summary>
        /// Получить список хранителей из БД SQL Server.
        /// </summary>
        /// <returns>Список KeyValuePair - пары ИД-имя хранителя.</returns>
        IDictionary<Guid, int> GetKeeperList();
        
        /// <summary>
        /// Подготовка хранилищем к добавлению новых тегов. 
        /// Этот метод необходимо вызывать перед добавлением новых списков тегов, дабы подготовить необходимые механизмы хранилища.
        /// </summary>
        void PrepareForInsertTags();
        
        /// <summary>
        /// Запись тега в хранилище.
        /// </summary>
        /// <param name="savedTag">тег для вставки в хранилище</param>
        /// <returns>Была ли выполнена операция.</returns>
        bool InsertTag(KeeperTag savedTag);

        /// <summary>
        /// Получить перечислиемый список из всех тэгов в хранилище.
        /// </summary>
        /// <returns>Перечисляемый список тегов</returns>
        IEnumerable<KeeperTag> GetTagsEnumerator();

        /// <summary>
        /// Получить перечислиемый список из всех тэгов хранителя.
        /// </summary>
        /// <param name="keeperId">Идентификатор хранителя.</param>
        /// <returns>Перечисляемый список тегов</returns>
        IEnumerable<KeeperTag> GetTagsEnumerator(int keeperId);
        
        /// <summary>
        /// Найти тэги на маске.
        /// </summary>
        List<KeeperTag> GetTagsOnMask(string mask);

        /// <summary>
        /// Найти тэг на id
        /// </summary>
        /// <param name="id">id тэга</param>
        /// <returns>тэг</returns>
        KeeperTag GetTagOnId(int id);

        /// <summary>
        /// Получить список тегов.
        /// </summary>
        /// <param name="index">индекс появления тэга в таблице</param>
        /// <param name="size">колличество тэгов</param>
        /// <returns>список тэгов.</returns>
        List<KeeperTag> GetFixedSizeListTagsFromIndex(int index, int size);

        /// <summary>
        /// Получить полное число тэгов.
        /// </summary>
        /// <returns>число тэгов</returns>
        int GetCountTagsInStorage();
        /// <summary>
        /// Запись точки данных в хранилище.
        /// </summary>
        /// <param name="points">точки данных для вставки в хранилище</param>
        WriteResult WritePoint(List<StorageSavedData> points);

        /// <summary>
        /// Чтение списка точек из хранилища. Синхронизация.
        /// </summary>
        /// <param name="tagId">Ид тэга</param>
        /// <param name="beginTime">Время начала чтения точек.</param>
        /// <returns>Лист точек тэга</returns>
        IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime);

        /// <summary>
        /// Чтение списка точек из хранилища. Синхронизация.
        /// </summary>
        /// <param name="tagId">Ид тэга</param>
        /// <param name="beginTime">Время начала чтения точек.</param>
        /// <param name="endTime">Время окончания чтения точек.</param>
        /// <returns>Лист точек тэга</returns>
        IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime);

        /// <summary>
        /// Чтение списка точек из хранилища. Асинхронизация.
        /// </summary>
        /// <param name="tagId">Ид тэга</param>
        /// <param name="beginTime">Время начала чтения точек.</param>
        /// <param name="count">Количество точек.</param>
        /// <returns>Лист точек тэга</returns>
        IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, int count);

        /// <summary>
        /// Чтение списка точек из хранилища. Асинхронизация.
        /// </summary>
        /// <param name="tagId">Ид тэга</param>
        /// <param name="beginTime">Время начала чтения точек.</param>
        /// <param name="endTime">Время окончания чтения точек.</param>
        /// <param name="count">Количество точек.</param>
        /// <returns>Лист точек тэга</returns>
        IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count);

        /// <summary>
        /// Чтение списка точек из хранилища. Асинхронизация.
        /// </summary>
        /// <param name="tagId">Ид тэга</param>
        /// <param name="beginTime">Время начала чтения точек.</param>
        /// <param name="endTime">Время окончания чтения.</param>
        /// <param name="count">Количество точек.</param>
        /// <param name="order">Указывает последовательность сортировки, применяемую к возвращаемым данным (неупорядоченно по умолчанию, по возрастанию или по убыванию).</param>
        /// <returns>Лист точек тэга</returns>
        IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, SortOrder order);

        /// <summary>
        /// Чтение списка точек из хранилища. Асинхронизация.
        /// </summary>
        /// <param name="tagId">Ид тэга</param>
        /// <param name="beginTime">Время начала чтения точек.</param>
        /// <param name="endTime">Время окончания чтения.</param>
        /// <param name="count">Количество точек.</param>
        /// <param name="order">Указывает последовательность сортировки, применяемую к возвращаемым данным (неупорядоченно по умолчанию, по возрастанию или по убыванию).</param>
        /// <param name="captureBorder">Захватить точки из вне ограниченного диапазона.</param>
        /// <returns>Лист точек тэга</returns>
        IEnumerable<StorageSavedPoint> ReadPoints(int tagId, DateTime beginTime, DateTime endTime, int count, SortOrder order, bool captureBorder);

        /// <summary>
        /// Получить последнею сохраненную точку.
        /// </summary>
        /// <param name="tagId">Ид тэга</param>
        /// <returns>Последняя сохраненные точки.</returns>
        StorageSavedPoint ReadLastPoint(int tagId);

        /// <summary>
        /// Получить последнию сохраненную точку.
        /// </summary>
        /// <param name="tagIds">Коллекция ид тэгов.</param>
        /// <returns>Коллекция последних сохраненных точек.</returns>
        IEnumerable<StorageSavedPoint> ReadLastPoint(ICollection<int> tagIds);

        /// <summary>
        /// Запись точки на диск.
        /// </summary>
        /// <param name="point">точка для вставки в хранилище</param>
        /// <returns>Был ли измнен статус точки.</returns>
        bool ModifyPoint(StorageSavedPoint point);

        /// <summary>
        /// Запись точки на диск.
        /// </summary>
        /// <param name="points">коллекция точек для вставки в хранилище</param>
        /// <returns>Был ли измнен статус точек.</returns>
        bool ModifyPoints(ICollection<StorageSavedPoint> points);
        /// <summary>
        /// Запись свойств хранителя в БД
        /// </summary>
        void WriteKeeperProperties(IDictionary<string, string> options);
        /// <summary>
        /// Чтение свойств хранителя
        /// </summary>
        /// <param name="propertiesName">Список свойств для чтения</param>
        IDictionary<string, string> ReadKeeperProperties(ICollection<string> propertiesName);
        /// <summary>
        /// Чтение свойств хранителя
        /// </summary>
        /// <param name="propertiesName">Список свойств для чтения</param>
        IDictionary<string, string> ReadKeeperProperties(int keeperId, ICollection<string> propertiesName);

        /// <summary>
        /// Получить время следующего запуска процедуры очистки базы данных.
        /// </summary>
        DateTime GetDateTimeNextStartCleanDb();

        /// <summary>
        /// Получить версию "БД только для чтения".
        /// </summary>
        string ReadonlyKeeperVersion { get; }
    }
}
