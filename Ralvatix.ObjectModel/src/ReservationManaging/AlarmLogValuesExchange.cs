/*
 * Server object that can be called remotely, through which a client fetches alarm log changes from
 * the master. Each method looks up the current Project, asks it for the IReservationAlarmLog
 * service and forwards the call. When that service is absent, the time method returns
 * DateTime.MinValue and the log method sets its out list to null.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Класс для передачи лога тревоги с сервера на клиент
    /// </summary>
    public class AlarmLogValuesExchange : MarshalByRefObject
    {
        public const int Version = 1;

        #region Время жизни объекта

        /// <summary>
        /// Returning null gives the remoting object an unlimited lease, so it is not released when
        /// a lease would expire.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.Infrastructure)]
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        #endregion Время жизни объекта

        /// <summary>
        /// Текущий проект
        /// </summary>
        public static Project Project
        {
            // Throws ObjectModelServerException instead of returning null when no project is
            // loaded, so both methods fail the same way in that case.
            get
            {
                Project prj = Project.Instance;
                if (prj == null)
                {
                    throw new ObjectModelServerException(Strings.ServerProjectNotLoaded);
                }
                return prj;
            }
        }

        #region Методы удаленного обращения для получения лога

        /// <summary>
        /// Возвращает время последнего изменения лога тревог на мастере
        /// </summary>
        /// <param name="projItemId"></param>
        /// <returns></returns>
        public DateTime GetLastAlarmLogValuesChanges(Guid projItemId)
        {
            Project project = Project;

            IReservationAlarmLog alarmLogging = ((IReservationAlarmLog)project.GetService(typeof(IReservationAlarmLog)));
            // DateTime.MinValue is returned when no alarm log service is registered.
            if (alarmLogging != null)
            {
                DateTime lastLogTime = alarmLogging.GetLastAlarmLogChangesTimeFromMaster(projItemId);
                return lastLogTime;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Возвращает лог тревог, измененный на мастере (вызывается с клиента)
        /// </summary>
        /// <param name="lastAlarmLogValues"></param>
        public void GetLastAlarmLogValues(Guid projItemId, DateTime lastMasterChangeTime, out List<IAlarmLogItem> lastAlarmLogValues)
        {
            Project project = Project;

            IReservationAlarmLog alarmLogging = ((IReservationAlarmLog)project.GetService(typeof(IReservationAlarmLog)));
            if (alarmLogging != null)
            {
                // The service fills the out list; without the service the caller receives null,
                // not an empty list.
                alarmLogging.GetLastAlarmLogFromMaster(projItemId, lastMasterChangeTime, out lastAlarmLogValues);
            }
            else
            {
                lastAlarmLogValues = null;
            }
        }

        #endregion // Методы удаленного обращения для получения лога
    }
}
