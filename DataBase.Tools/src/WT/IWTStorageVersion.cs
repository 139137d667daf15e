using System.Windows.Forms;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Интерфейс работы с версией редактора хранилища.
    /// </summary>
    public interface IWTStorageVersion
    {
        /// <summary>
        /// Получить номер версии хранилища.
        /// </summary>
        string StorageNumber { get; }

        /// <summary>
        /// Получить имя/идентификатор версии хранилища.
        /// </summary>
        string StorageVersionName { get; }

        /// <summary>
        /// Поддерживается ли данной версией редактор хранилищ.
        /// </summary>
        bool SupportStorageEditor { get; }

        /// <summary>
        /// Поддерживается ли sql connector.
        /// </summary>
        bool SupportSqlConnector { get; }

        /// <summary>
        /// Проверить версию хранилища.
        /// </summary>
        /// <param name="connectionString">Строка подключения к хранилищу.</param>
        /// <returns>Совместима ли версия хранилища с текущим драйвером.</returns>
        bool CheckStructure(string connectionString);

        /// <summary>
        /// Получить основной объект для работы с хранилищем.
        /// </summary>
        /// <returns>Объект, реализующий интерфейс IWTStorage.</returns>
        IWTStorage GetStorage();

        /// <summary>
        /// Получить редактор хранилища,
        /// </summary>
        /// <returns>Объект, реализующий интерфейс IWTStorageEditor.</returns>
        IWTStorageEditor GetWTStorageEditor();   

        /// <summary>
        /// Получить визуальную форму настроек ИД драйвера.
        /// </summary>
        /// <returns>Визуальную форму настроек ИД драйвера.</returns>
        Control GetSettingsControl();
    }

    /// <summary>
    /// Роды хранилищ.
    /// </summary>
    public enum StorageTypes
    {
        /// <summary>
        /// Хранилище не определенно.
        /// </summary>
        UnknownStorage,

        /// <summary>
        /// Хранилище типа WatchTower 11.
        /// </summary>
        WT11Storage,

        /// <summary>
        /// Хранилище типа WatchTower 12.
        /// </summary>
        WT12Storage,

        /// <summary>
        /// Хранилище типа WatchTower 13 "EnergyCiy Storage". (точно не известно, будут ли изменения по сравнению с ранней версией) 
        /// </summary>  
        EnergyCityStorage
    }
}
