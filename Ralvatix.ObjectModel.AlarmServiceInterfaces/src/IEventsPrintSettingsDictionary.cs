namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Настройки печати и экспорта в файл журнала
    /// </summary>
    public interface IEventsPrintSettingsDictionary
    {
        /// <summary>
        /// Количество наборов настроек печати
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Возвращает названия всех наборов настроек печати
        /// </summary>
        /// <returns>Массив с названиями всех наборов настроек печати</returns>
        string[] Names();
        /// <summary>
        /// Возвращает набор настроек печати по его имени
        /// </summary>
        /// <param name="name">Название набора настроек печати</param>
        /// <returns>Набор настроек печати</returns>
        IEventsProtocolPrintOptions GetSettings(string name);
    }
}
