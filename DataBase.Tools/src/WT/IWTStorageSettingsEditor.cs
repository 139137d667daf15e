using DataBase.Tools.WT.Data;

namespace DataBase.Tools.WT
{
    /// <summary>
    /// Интерфейс для взаимодействия с редактором настроек ИД WatchTower.
    /// </summary>
    public interface IWTStorageSettingsEditor
    {
        /// <summary>
        /// Вызывается при нажатии на кнопку "Ok" в конструкторе строк подключения.
        /// </summary>
        bool OnOk();

        /// <summary>
        /// Загрузить настройки редактора настроек.
        /// </summary>
        /// <param name="settings">Последние сохраненные настройки.</param>
        void LoadSettings(string settings);

        /// <summary>
        /// Сохранить настройки ИД.
        /// </summary>
        /// <returns>Настройки ИД, представленные в виде строки.</returns>
        string SaveSettings();

        /// <summary>
        /// Событие, сигнализирующее об изменениях в данных.
        /// </summary>
        event DataChange OnDataChanged;
    }
}
