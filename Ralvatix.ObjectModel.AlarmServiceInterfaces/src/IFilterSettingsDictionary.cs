using System.Collections.Generic;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Опции итерфейса для организации фильтра вывода событий
    /// </summary>
    public interface IFilterSettingsDictionary
    {
        /// <summary>
        /// Колиество фильтров
        /// </summary>
        int Count { get; }
        /// <summary>
        /// Возвращает массив с названиями всех фильтров
        /// </summary>
        /// <returns>Массив с именами всех фильтров</returns>
        string[] GetNames();
        /// <summary>
        /// Возвращает фильтр по его имени
        /// </summary>
        /// <param name="name">Имя фильтра</param>
        /// <returns>Фильтр</returns>
        IEventsProtocolFilterOptions GetSettings(string name);
        /// <summary>
        /// Возвращает все опции фильтров
        /// </summary>
        /// <returns>Список, содержащий все фильтры</returns>
        List<IEventsProtocolFilterOptions> GetAllFilterOptions();
    }
}
