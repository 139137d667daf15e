using System;
using System.Collections.Generic;
using System.Drawing;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Справочник типов событий
    /// </summary>
    public interface ITypesDictionary: ICloneable
    {
        /// <summary>
        /// Количество типов событий
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Многие типы событий
        /// </summary>
        Dictionary<int, EventType> Types { get; }

        /// <summary>
        /// Добавляет тип события указатель как параметры
        /// </summary>
        /// <param name="typeId">Идентификатор типа события</param>
        /// <param name="name">Название типа события в справочнике</param>
        /// <param name="textColor">Цвет ткста события</param>
        /// <param name="backColor">Цвет фона события</param>
        bool Add(int typeId, string name, Color textColor, Color backColor);

        /// <summary>
        /// Добавляет тип события в справочник
        /// </summary>
        /// <param name="typeId">Идентификатор типа события</param>
        /// <param name="eventType">Тип события</param>
        bool Add(int typeId, EventType eventType);

        /// <summary>
        /// Удаляет тип события
        /// </summary>
        /// <param name="typeId">Идентификатор типа события</param>
        void Remove(int typeId);

        /// <summary>
        /// Получает значение типа события из справочника
        /// </summary>
        /// <param name="typeId">Идентификатор типа события</param>
        /// <returns>ТИп события</returns>
        EventType GetType(int typeId);

        /// <summary>
        /// Очищает словарь
        /// </summary>
        void Clear();
        /// <summary>
        /// Возвращает описание справочника типов событий
        /// </summary>
        /// <returns>Название справочника типов событий</returns>
        string ToString();
    }
}
