using System;
using Ralvatix.ObjectModel.Trees;
namespace Ralvatix.ObjectModel.ScheduleServiceInterfaces
{
    /// <summary>
    /// Провайдер синхронизированного времени (выполнения расписания).
    /// </summary>
    public interface IScheduleManager
    {
        /// <summary>
        /// Пересчет схемы.
        /// </summary>
        /// <param name="scheduleID">Идентификатор расписания.</param>
        /// <param name="callbackDelegate">Обработчик пересчета схемы.</param>
        /// <returns>
        /// true Если зарегистрирован обработчик пересчета схемы.
        /// </returns>
        Boolean Advise(Guid scheduleID, EventHandler callbackDelegate);

        /// <summary>
        /// Пересчет схемы.
        /// </summary>
        /// <param name="scheduleID">Идентификатор расписания.</param>
        /// <param name="callbackDelegate">Обработчик пересчета схемы.</param>
        void Unadvise(Guid scheduleID, EventHandler callbackDelegate);

        /// <summary>
        /// Получить объект проекта, реализующий расписание.
        /// </summary>
        /// <param name="scheduleID">Идентификатор расписания.</param>
        /// <returns>Узел дерева, описывающий расписание.</returns>
        ObjectTreeNode GetScheduleTreeNode(Guid scheduleID);
    }
}
