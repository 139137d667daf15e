using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Справочник делений шкалы важностей
    /// </summary>
    public interface ISeverityDictionary: ICloneable
    {
        /// <summary>
        /// Количество
        /// </summary>
        int Count { get; }
        
        /// <summary>
        /// Многие важности событий
        /// </summary>
        Dictionary<int, IEventSeverity> Severites { get; }

        /// <summary>
        /// Добавляет в справочник важность события
        /// </summary>
        /// <param name="Id">Уникальный номер важности</param>
        /// <param name="name">Строковое представление важности</param>
        /// <param name="severityLevel">Целочисленное представление важности</param>
        bool Add(int Id, string name, int severityLevel);
        /// <summary>
        /// Добавляет в справочник важность события
        /// </summary>
        /// <param name="Id">Уникальный номер важности</param>
        /// <param name="severity">Важность</param>
        bool Add(int Id, IEventSeverity severity);
        
        /// <summary>
        /// Удаляет важность события
        /// </summary>
        /// <param name="Id">Уникальный номер важности</param>
        void Remove(int Id);
        /// <summary>
        /// Получает важность события из справочника
        /// </summary>
        /// <param name="Id">Идентификатор важности события</param>
        /// <returns>Одно из значений шкалы важностей</returns>
        IEventSeverity GetSeverity(int Id);
     
        /// <summary>
        /// Отчищает словарь
        /// </summary>
        void Clear();

        /// <summary>
        /// Возвращает описание справочника
        /// </summary>
        /// <returns>Название справочника шкалы важностей</returns>
        string ToString();
    }
}
