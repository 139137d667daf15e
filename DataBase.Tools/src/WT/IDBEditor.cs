using Ralvatix.TDS.Tools.CSManager;
using Ralvatix.TDS.Tools.DataKeeper;
namespace DataBase.Tools.WT
{
    /// <summary>
    /// Описывает интерфейс работы с БД содержащей тренды, события и т.п.
    /// </summary>
    public interface IDBEditor
    {
        /// <summary>
        /// Строка подключения к базе данных
        /// </summary>
        string ConnectionString { get; set; }
        /// <summary>
        /// Делегат функции вывода сообщений о выполнении работ
        /// </summary>
        SendMessageDelegate SendMessageFunction { get; set; }
        /// <summary>
        /// Создает базу данных с заданным именем и определенными таблицами
        /// </summary>
        /// <returns>Признак успешного выполнения метода</returns>
        WorkResult CreateDB();
        /// <summary>
        /// База Данных: создать таблицы (если их не существует)
        /// </summary>
        /// <returns>Есть/Не Есть</returns>
        WorkResult CheckDB(bool restoreDB);
        /// <summary>
        /// Удаляет созданную ранее базу данных
        /// </summary>
        WorkResult DeleteDB();
        /// <summary>
        /// Удаляет данные в таблицах созданной ранее базы данных
        /// </summary>
        WorkResult ClearDB();
    }
    /// <summary>
    /// Описывает характеристики хранилища
    /// </summary>
    public struct WTStorageInfo
    {
        /// <summary>
        /// Режим работы устройств записи
        /// </summary>
        public KeeperWorkMode WorkMode;
        /// <summary>
        /// Количество источников
        /// </summary>
        public int KeeperCount;
        /// <summary>
        /// Количество тегов
        /// </summary>
        public int TagCount;
        /// <summary>
        /// Количество атрибутов
        /// </summary>
        public int AttributeCount;
        /// <summary>
        /// Общее количество записей трендов в бд
        /// </summary>
        public long PointCount;
    };
    /// <summary>
    /// Описывает результат выполнения метода
    /// </summary>
    public enum WorkResult
    {
        /// <summary>
        /// Ошибка
        /// </summary>
        Error = 0,
        /// <summary>
        /// Работа выполнена
        /// </summary>
        Complete = 1,
        /// <summary>
        /// Объект не существует
        /// </summary>
        NotExists = 2,
        /// <summary>
        /// Объект существует
        /// </summary>
        Exists = 3,
    };
}
