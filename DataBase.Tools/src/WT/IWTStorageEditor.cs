using System.Collections.Generic;
using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Редактор хранилища WatchTower.
    /// </summary>
    public interface IWTStorageEditor
    {
        /// <summary>
        /// Строка подключения к БД SQL Server.
        /// </summary>
        string ConnectionString { set; get; }

        /// <summary>
        /// Добавить хранителя информации.
        /// </summary>
        /// <param name="keeperId">Уникальный ИД хранителя.</param>
        /// <param name="keeperName">Имя хранителя.</param>
        /// <returns>Идентификатор хранителя.</returns>
        int AddStorageKeeper(System.Guid keeperId, string keeperName);

        /// <summary>
        /// Получить список хранителей информации.
        /// </summary>
        IList<StorageKeeper> GetKeeperList();

        /// <summary>
        /// Обновить информацию о хранителе.
        /// </summary>
        /// <param name="keeper">Экземпляр хранителя с актуальными данными.</param>
        void UpdateKeeper(StorageKeeper keeper);

        /// <summary>
        /// Удалить хранителя.
        /// </summary>
        /// <param name="keeperId">Идентификатор хранителя в базе данных.</param>
        /// <param name="isDelData">Удалить боты, или нет.</param>
        /// <param name="timeout">Таймаут выполения SQL команды.</param>
        void DeleteKeeper(int keeperId, bool isDelData, int timeout);
       
        /// <summary>
        /// Добавить тэг в список тэгов хранителя.
        /// </summary>
        /// <param name="keeperId">Идентификатор хранителя.</param>
        /// <param name="tag">Добавляемый тэг.</param>
        void AddTag(int keeperId, KeeperTag tag);

        /// <summary>
        /// Получить список тэгов хранителя.
        /// </summary>
        /// <param name="keeperId">Идентификатор хранителя.</param>
        /// <returns>Список тэгов хранителя.</returns>
        IList<KeeperTag> GetKeeperTags(int keeperId);

        /// <summary>
        /// Обновить параметры тэга.
        /// </summary>
        /// <param name="tag">Обновлённый тэг.</param>
        void UpdateTag(KeeperTag tag);

        /// <summary>
        /// Удалить тэг.
        /// </summary>
        /// <param name="tagId">Идентификатор удаляемого тэга.</param>
        /// <param name="timeout">Таймаут выполения SQL команды.</param>
        void DeleteTag(int tagId, int timeout);

        /// <summary>
        /// Удалить точки тэга.
        /// </summary>
        /// <param name="tagId">Идентификатор удаляемого тэга.</param>
        /// <param name="timeout">Таймаут выполения SQL команды.</param>
        void DeletePoints(int tagId, int timeout);

        /// <summary>
        /// Создание необходимых хранимых процедур в БД.
        /// </summary>
        void CreateStorageProcedure();

        /// <summary>
        /// Проверяет существование тега с таким именем в хранителе.
        /// </summary>
        /// <param name="keeperId">идентификатор хранителя</param>
        /// <param name="newName">имя нового тега</param>
        /// <returns>наличие нового тега в хранителе</returns>
        bool TagNameExists(int keeperId, string newName);

        /// <summary>
        /// Проверяет существование нового хранителя.
        /// </summary>
        /// <param name="name">Имя проверяемого хранителя</param>
        /// <returns>проверяет существование нового хранителя</returns>
        bool KeeperNameExists(string name);
    }
}
