using System;
using System.Collections.Generic;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HistoryDataStorage;
using Ralvatix.ObjectModel;

namespace Ralvatix.ObjectModel.AlarmService
{
    /// <summary>
    /// Класс, описывающий уведомление о событии.
    /// </summary>
    [Serializable]
    internal sealed class EventNotification : IEventNotification, ICloneable, ITimed
    {
        /// <summary>
        /// Defaults give a freshly built notification a UTC receive time, the Simple event type and
        /// quality 192; every other field stays at its type default until the sender fills it.
        /// </summary>
        public EventNotification()
        {
            // UTC, not local time, so the stamp stays comparable across machines; convert only
            // when displaying.
            TimeStamp = DateTime.UtcNow;
            EventType = EventType.Simple;
            Quality = 192;
        }

        #region ICloneable Members

        /// <summary>
        /// Shallow copy: the clone shares the same Attributes list, ChangeMask and ClientHandle
        /// instances, so changing the list through one copy is seen through the other.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region IEventNotification Members

        /// <summary>
        /// Время, когда событие поступило в сеть реального времени.
        /// </summary>
        public DateTime TimeStamp
        {
            get;
            set;
        }

        /// <summary>
        /// Дескриптор клиента, связанного с обработкой уведомления.
        /// </summary>
        public object ClientHandle
        {
            get;
            set;
        }

        /// <summary>
        /// Идентификатор источника события.
        /// </summary>
        public string SourceID
        {
            get;
            set;
        }

        /// <summary>
        /// Время возникновения события.
        /// </summary>
        public DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// Сообщение события.
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Тип события.
        /// </summary>
        public EventType EventType
        {
            get;
            set;
        }

        /// <summary>
        /// Категория события. Уникальное целое, назначенное категории источника.
        /// </summary>
        public int EventCategory
        {
            get;
            set;
        }

        /// <summary>
        /// Человеколюбимое описание категории.
        /// </summary>
        public string EventCategoryName
        {
            get;
            set;
        }

        /// <summary>
        /// Степень важности события. Это целое число лежит в пределах от 1 до 1000,
        /// где 1 указывает наиболее срочное событие.
        /// </summary>
        public int Severity
        {
            get;
            set;
        }

        /// <summary>
        /// Человеколюбимое описание условия сообщения.
        /// </summary>
        public string ConditionName
        {
            get;
            set;
        }

        /// <summary>
        /// Человеколюбимое описание подусловия сообщения.
        /// </summary>
        public string SubConditionName
        {
            get;
            set;
        }

        /// <summary>
        /// Набор атрибутов событий, которые были изменены.
        /// </summary>
        public List<EventAttribute> Attributes
        {
            get;
            set;
        }

        /// <summary>
        /// Маска изменений сообщения измененных атрибутов определена только для нетривиальных событий.
        /// </summary>
        public ChangeMask ChangeMask
        {
            get;
            set;
        }

        /// <summary>
        /// Новое состояние.
        /// </summary>
        public NewState NewState
        {
            get;
            set;
        }

        /// <summary>
        /// Качество локального источника(задающего объекта).
        /// </summary>
        public int Quality
        {
            get;
            set;
        }

        /// <summary>
        /// Требуется ли квитирование события.
        /// </summary>
        public bool AckRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Время активизации события.
        /// </summary>
        public DateTime ActiveTime
        {
            get;
            set;
        }

        /// <summary>
        /// Уникальный идентификатор события.
        /// </summary>
        public int Cookie
        {
            get;
            set;
        }

        /// <summary>
        /// Человеколюбимое описание пользователя квитирования.
        /// </summary>
        public string ActorID
        {
            get;
            set;
        }

        /// <summary>
        /// Группа события.
        /// </summary>
        public int EventGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Text form comes from EventNotificationHelper, so log output changes with that helper,
        /// not with this class.
        /// </summary>
        public override string ToString()
        {
            return EventNotificationHelper.ConvertToString(this);
        }

        #endregion    
    }
}
