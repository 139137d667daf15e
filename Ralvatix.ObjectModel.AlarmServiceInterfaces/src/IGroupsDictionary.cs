using System;
using System.Collections.Generic;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces
{
    /// <summary>
    /// Справочник групп событий
    /// </summary>
    public interface IGroupsDictionary: ICloneable
    {
        /// <summary>
        /// Количество групп событий
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Многие группы событий
        /// </summary>
        Dictionary<int, DictionaryEventGroup> EventGroups { get; }

        /// <summary>
        /// Добавляет группу событий, указанную как параметры
        /// </summary>
        /// <param name="groupId">Идентификатор группы событий</param>
        /// <param name="name">Наименование группы событий</param>
        /// <param name="eventType">Типы событий входящих в группу</param>
        bool Add(int groupId, string name, int eventType);

        /// <summary>
        /// Добавляет группу событий в справочник
        /// </summary>
        /// <param name="groupId">Идентификатор группы событий</param>
        /// <param name="eventGroup">Группа событий</param>
        bool Add(int groupId, DictionaryEventGroup eventGroup);

        /// <summary>
        /// Очищает словарь
        /// </summary>
        void Clear();

        /// <summary>
        /// Удаляет группу событий
        /// </summary>
        /// <param name="groupId">Идентификатор группы событий</param>
        void Remove(int groupId);

        /// <summary>
        /// Получает группу событий из справочника
        /// </summary>
        /// <param name="groupId">Идентификатор группы событий</param>
        /// <returns>Группа событий</returns>
        DictionaryEventGroup GetEventGroup(int groupId);

        /// <summary>
        /// Возвращает описание справочника групп событий
        /// </summary>
        /// <returns>Название справочника групп событий</returns>
        string ToString();
    }
}
