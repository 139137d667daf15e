using System;
using System.Diagnostics;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.ObjectModel.Resources;
using System.Threading;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Сервис предназначен для обеспечения функционирования на подчиненной станции режима резервирования проекта. При активизации сервиса Slave режим (StartSlaveWorking метод) на мастер станции из БД запрашиваются текущие параметры валидности источников данных объекторв.
    /// При обнаружении изменений параметров и обновляется соотвествующий обьект локального режима объекта.
    /// </summary>
    public sealed class ReservationDataSourcesParametersService : IReservationDataSourcesParameters
    {
        /// <summary>
        /// Project that owns this service; every check of reservation support and server role goes
        /// through it.
        /// </summary>
        private readonly Project m_owner;

        /// <summary>
        /// 1 while slave mode is running, 0 otherwise. Held as Int64 so Interlocked.Exchange and
        /// Interlocked.Read can be used on it.
        /// </summary>
        private Int64 m_isWorked;

        /// <summary>
        /// Both the timer period and the minimum gap between two checks, in seconds; 15 gives a
        /// 15000 ms timer.
        /// </summary>
        private const Int32 TimerPeriod = 15; // sec
        private readonly Object m_syncObject;

        private TimerThread m_watchTimer;
        /// <summary>
        /// UTC time of the last start; the tick handler skips its work until TimerPeriod seconds
        /// have passed since this time.
        /// </summary>
        private DateTime m_lastCheckDataSourcesParameters = DateTime.MinValue;

        /// <summary>
        /// Конструктор класса ReservationDataSourcesParametersService.
        /// </summary>
        /// <param name="owner">Проект-владелец.</param>
        public ReservationDataSourcesParametersService(Project owner)
        {
            m_owner = owner;
            m_syncObject = new Object();
        }

        /// <summary>
        /// Метод запускает сервис в режиме Slave.
        /// Запускает таймер мониторинга.
        /// Для запуска сервиса необходимо вызвать метод StartSlaveWorking()
        /// </summary>
        public void StartSlaveWorking()
        {
            // When the host runs without UI, the service never starts; StopSlaveWorking returns
            // early under the same condition, so the two stay symmetric.
            if (!HostConfiguration.Instance.IsUIEnabled)
            {
                return;
            }

            // The atomic swap makes repeated or concurrent start calls create only one timer; only
            // the call that changes 0 to 1 goes on.
            if (Interlocked.Exchange(ref m_isWorked, 1) == 1)
            {
                return;
            }

            StartTimer();
        }

        /// <summary>
        /// Метод останавливает работы компонента 
        /// Останавливает таймер мониторинга
        /// </summary>
        public void StopSlaveWorking()
        {
            if (!HostConfiguration.Instance.IsUIEnabled)
            {
                return;
            }

            // Only the call that changes the flag from 1 to 0 stops the timer, so a second stop,
            // or a stop without a start, does nothing.
            if (Interlocked.Exchange(ref m_isWorked, 0) == 0)
            {
                return;
            }

            StopTimer();
        }

        /// <summary>
        /// Метод выполняет остановку таймера мониторинга.
        /// </summary>
        private void StopTimer()
        {
            // The atomic swap clears the field before disposal, so a later StartTimer sees null
            // and builds a new timer.
            TimerThread watchTimer;
            lock (m_syncObject)
            {
                watchTimer = Interlocked.Exchange(ref m_watchTimer, null);
            }
            if (watchTimer != null)
            {
                watchTimer.Stop();
                watchTimer.Dispose();
            }

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchDataSourcesParametersTimerStopped);
        }

        /// <summary>
        /// Метод запускает таймер мониторинга.
        /// </summary>
        private void StartTimer()
        {
            // Double-checked creation: the outer test avoids the lock in the common case, and the
            // inner test under the lock makes sure only one timer is built.
            if (m_watchTimer == null)
            {
                lock (m_syncObject)
                {
                    if (m_watchTimer == null && Interlocked.Read(ref m_isWorked) == 1)
                    {
                        m_lastCheckDataSourcesParameters = DateTime.MinValue;

                        // First argument 0 and period TimerPeriod * 1000 ms, for example 15 * 1000
                        // = 15000. The thread name carries the namespace and project name so it
                        // can be told apart in diagnostics.
                        m_watchTimer = new TimerThread(0, TimerPeriod * 1000, String.Format("{0}.DataSourcesParametersThread[{1}]", GetType().Namespace, m_owner.Name));
                        // Subscribe before Start so the first tick is not lost.
                        m_watchTimer.Tick += OnWatchDataSourcesParametersTimerTick;
                        m_watchTimer.Start();
                    }
                }
            }

            // Set after the timer exists, so the first ticks within TimerPeriod seconds of a start
            // do nothing. This gives the primary time to settle before the first pull.
            m_lastCheckDataSourcesParameters = DateTime.UtcNow;

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchDataSourcesParametersTimerCreated);
        }

        /// <summary>
        /// Метод вызывается при таймауте таймера мониторинга.
        /// </summary>
        /// <param name="state">Ожидаемый аргумент.</param>
        /// <param name="eventArgs">Аргументы метода.</param>
        private void OnWatchDataSourcesParametersTimerTick(Object state, EventArgs eventArgs)
        {
            // Ticks that arrive after StopSlaveWorking has cleared the flag, but before the timer
            // is disposed, exit here.
            Boolean isWorked = Interlocked.Read(ref m_isWorked) == 1;
            if (!isWorked)
            {
                return;
            }

            try
            {
                DateTime now = DateTime.UtcNow;
                // Math.Abs also lets the check pass if the clock has moved backwards. The role is
                // checked on every tick because the server can change between primary and backup
                // while the timer runs.
                if ((Math.Abs((now - m_lastCheckDataSourcesParameters).TotalSeconds) >= TimerPeriod) && (m_owner.IsServerStatusSlave()))
                {
                    Dictionary<Guid, ReservationManager> reservationManagers = ReservationUtilities.GetReservationManagers(m_owner);
                    foreach (KeyValuePair<Guid, ReservationManager> keyValuePair in reservationManagers)
                    {
                        ReservationManager reservationManager = keyValuePair.Value;
                        Guid projectItemId = keyValuePair.Key;

                        DateTime lastLocalChangeTime = reservationManager.GetLastChangeDataSourcesParametersSlaveTime();
                        DateTime lastMasterChangeTime;
                        GetLastChangeDataSourcesParametersMasterTime(projectItemId, out lastMasterChangeTime);

                        // Parameters are fetched only when the primary reports a strictly later
                        // change than the local copy. Equal times or a MinValue from the primary
                        // mean there is nothing to do.
                        if (lastLocalChangeTime < lastMasterChangeTime)
                        {
                            List<DataSourcesParametersItem> lastAlarmLogValues;
                            // The primary's change time is passed as the reference point for which
                            // parameter changes to return.
                            GetLastDataSourcesParametersValues(projectItemId, lastMasterChangeTime, out lastAlarmLogValues);

                            // A null list (not backup, or reservation off) and an empty list both
                            // leave the local state untouched.
                            if (lastAlarmLogValues != null && lastAlarmLogValues.Count > 0)
                            {
                                ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, String.Format(Strings.GetLastDataSourcesParametersValues, lastAlarmLogValues.Count));
                                reservationManager.UpdateDataSourcesParametersValues(lastAlarmLogValues);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }
        }

        /// <summary>
        /// Возвращает резервирумые параметры источников данных начиная с указанного времени у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения у мастера</param>
        /// <param name="lastDataSourcesParametersValues">Список резервирумых параметров источников данных</param>
        private void GetLastDataSourcesParametersValues(Guid projItemId, DateTime lastMasterChangeTime, out List<DataSourcesParametersItem> lastDataSourcesParametersValues)
        {
            // Reservation support and backup role are checked again here because they may have
            // changed since the tick started.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper slaveModeHelper = m_owner.SlaveModeDataHelper;
                slaveModeHelper.GetLastDataSourcesParametersValues(projItemId, lastMasterChangeTime, out lastDataSourcesParametersValues);
            }
            else
            {
                // The out parameter must be assigned on every path; null tells the caller nothing
                // was fetched.
                lastDataSourcesParametersValues = null;
            }
        }

        /// <summary>
        /// Возвращает время последнего изменения параметров источников данных у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения у мастера</param>
        private void GetLastChangeDataSourcesParametersMasterTime(Guid projItemId, out DateTime lastMasterChangeTime)
        {
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper slaveModeHelper = m_owner.SlaveModeDataHelper;
                slaveModeHelper.GetLastDataSourcesParametersChangesTime(projItemId, out lastMasterChangeTime);
            }
            else
            {
                // MinValue makes the caller's "local earlier than primary" test false, so nothing
                // is fetched.
                lastMasterChangeTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Возвращает время последнего изменения резервирумых параметров источников данных у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <returns>Время последнего изменения резервирумых параметров источников данных</returns>
        public DateTime GetLastDataSourcesParametersChangesTimeFromMaster(Guid projItemId)
        {
            // Only the primary answers with a real time; on a backup, or when reservation is off,
            // this reports MinValue.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager reservationManager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                // An unknown project item id yields MinValue instead of an error.
                if (reservationManager != null)
                {
                    DateTime result = reservationManager.GetLastChangeDataSourcesParametersMasterTime();
                    return result;
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Возвращает резервирумые параметры источников данных, начиная с указанного времени у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения</param>
        /// <param name="dataSourcesParametersValues">Список резервирумых параметров источников данных</param>
        public void GetLastDataSourcesParametersFromMaster(Guid projItemId, DateTime lastMasterChangeTime, out List<DataSourcesParametersItem> dataSourcesParametersValues)
        {
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager reservationManager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (reservationManager != null)
                {
                    dataSourcesParametersValues = reservationManager.GetLastChangeDataSourcesParametersValues(lastMasterChangeTime);
                    return;
                }
            }

            // Null rather than an empty list marks "not primary or no such item".
            dataSourcesParametersValues = null;
        }
    }
}
