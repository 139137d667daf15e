using System;
using Ralvatix.Tools.Alarms;

namespace Ralvatix.ObjectModel.AlarmServiceInterfaces.Filters
{
    /// <summary>
    /// Базовый класс фильтров для фильтрации событий для пользователя.
    /// </summary>
    [Serializable]
    public abstract class EventFilter : IEventNotificationFilter
    {
        #region IEventNotificationFilter Members
        /// <summary>
        /// Фильтр по событию из пользовательских событий.
        /// </summary>
        /// <param name="userEvent">Пользовательские событие.</param>
        /// <returns>Результат фильтрации.</returns>
        public abstract bool Filter(UserEvent userEvent);

        /// <summary>
        /// Фильтр по событию.
        /// </summary>
        /// <param name="eventNotification">Событие.</param>
        /// <returns>Результат фильтрации.</returns>
        public abstract bool Filter(IEventNotification eventNotification);
        #endregion
    }
}
