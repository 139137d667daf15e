using System.Collections.Generic;
using Ralvatix.TDS.Tools.Schedule;

namespace Ralvatix.ControlService.DBSettingsInterfaces
{
    /// <summary>
    /// Интерфейс для управления расписанием запуска проектов
    /// </summary>
    public interface IScheduleDBManager
    {        

        /// <summary>
        /// Добавляет расписание
        /// </summary>
        /// <param name="scheduleName">имя нового расписания</param>
        /// <returns>выделенный уникальный идентификатор</returns>
        int AddSchedule(string scheduleName);

        /// <summary>
        /// Заполняет информацию о расписании
        /// </summary>
        /// <param name="scheduleInfo">информация о расписании</param>
        /// <param name="projectName">массив имен проектов</param>
        void SetScheduleInfo(ScheduleInfo scheduleInfo,string[] projectName);

        /// <summary>
        /// Устанавливает информацию о параметрах расписания
        /// </summary>
        /// <param name="scheduleInfo"></param>
        void SetScheduleInfo(ScheduleInfo scheduleInfo);

        /// <summary>
        /// Возвращает информацию о параметрах расписания
        /// </summary>
        /// <param name="ID">идентификатор расписания</param>
        /// <param name="scheduleInfo">информация о расписании</param>
        /// <param name="projectName">имена включенных в расписание проектов</param>
        void GetScheduleInfo(int ID, out ScheduleInfo scheduleInfo, out string[] projectName);

        /// <summary>
        /// Вощвращает список расписаний
        /// </summary>
        /// <returns>список расписаний</returns>
        List<ScheduleInfo> GetScheduleList();

        /// <summary>
        /// Возвращает список включенных в расписание открытых(user) проектов
        /// </summary>
        /// <param name="ID">идентификатор расписания</param>
        /// <returns>список имен проектов</returns>
        List<string> GetScheduleProjects(int ID);

        /// <summary>
        /// Возвращает список открытых(system) проектов
        /// </summary>
        /// <param name="ID">идентификатор расписания</param>
        /// <returns>список имен проектов</returns>
        List<string> GetScheduleSystemProject(int ID);

        /// <summary>
        /// Возвращает список всех открытых(user) проектов
        /// </summary>
        /// <returns>список имен проектов</returns>
        List<string> GetAllProjectList();

        /// <summary>
        /// удаляет расписание
        /// </summary>
        /// <param name="scheduleID">id расписания</param>
        void RemoveSchedule(int scheduleID);

        /// <summary>
        /// Проверяет уникальность имени расписания
        /// </summary>
        /// <param name="newName">проверяемое имя</param>
        /// <returns>флаг уникальности имени</returns>
        bool IsUniqueName(string newName);

        /// <summary>
        /// Меняет состояние включения расписания
        /// </summary>
        /// <param name="scheduleID">id расписания</param>
        /// <param name="newStatus">новое состояние(вкл/выкл)</param>
        void ChangeEnable(int scheduleID, bool newStatus);

        /// <summary>
        /// Правит информацию об обработки расписания
        /// </summary>
        /// <param name="scheduleID">id расписаниия</param>
        /// <param name="isStarted">обработано или нет</param>
        void ChangeStarted(int scheduleID, bool isStarted);
    }

    
}
