using System;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ProjectManaging;
namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces
{
    /// <summary>
    /// Класса выполнения расписания. Используется для привязки к Locator-у.
    /// </summary>
    [Serializable]
    public abstract class ScheduleDescriptorBase : ProjectItemBoundObject
    {
        #region Конструкторы
        /// <summary>
        /// Конструктор по умолчанию для сериализации
        /// </summary>
        public ScheduleDescriptorBase()
        {
        }
        /// <summary>
        /// Конструктор для сериализации
        /// </summary>       
        /// <param name="info">Информация для сериализации</param>
        /// <param name="context">Контекст сериализации.</param>
        protected ScheduleDescriptorBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        #endregion
    }
}
