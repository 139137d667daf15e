using System;
using System.Diagnostics;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.Properties;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Server;
using Ralvatix.ObjectModel.Resources;
using System.Threading;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Сервис предназначен для обеспечения функционирования на подчиненной станции режима резервирования проекта. При активизации сервиса Slave режим (StartSlaveWorking метод) у мастер станции запрашиваются записи журнала аварий.
    /// При обнаружении изменений обновляется локальный журнал аварий.
    /// </summary>
    public sealed class ReservationAlarmLogService : IReservationAlarmLog
    {
        /// <summary>
        /// Project that owns this service; the role and reservation-support checks go through it.
        /// </summary>
        private readonly Project m_owner;

        /// <summary>
        /// 1 while slave mode runs, 0 otherwise. Held as Int64 for Interlocked.Exchange and
        /// Interlocked.Read.
        /// </summary>
        private Int64 m_isWorked;

        /// <summary>
        /// Timer period and minimum gap between checks, in seconds; 30 gives a 30000 ms timer.
        /// </summary>
        private const Int32 TimerPeriod = 30; // sec
        private readonly Object m_syncObject;

        private TimerThread m_watchTimer;
        /// <summary>
        /// UTC time of the last start; ticks within TimerPeriod seconds of it do nothing.
        /// </summary>
        private DateTime m_lastCheckAlarmLog = DateTime.MinValue;

        /// <summary>
        /// Конструктор класса ReservationAlarmLogService.
        /// </summary>
        /// <param name="owner">Проект-владелец.</param>
        public ReservationAlarmLogService(Project owner)
        {
            m_owner = owner;
            m_syncObject = new Object();

            // The constructor depends on the acknowledgment service already being registered in
            // the project and being a ReservationAckService; otherwise the cast or the
            // subscription fails.
            ReservationAckService reservationAckService = (ReservationAckService)m_owner.GetService(typeof(IReservationAck));
            // An acknowledgment or condition update on the backup triggers an immediate alarm log
            // pull, without waiting for the next tick.
            reservationAckService.UpdateConditionsAndAlarmLog += UpdateAlarmLogOnReserve;
        }

        /// <summary>
        /// Метод запускает сервис в режиме Slave.
        /// Запускает таймер мониторинга.
        /// Для запуска сервиса необходимо вызвать метод StartSlaveWorking()
        /// </summary>
        public void StartSlaveWorking()
        {
            // When the host has no UI, neither start nor stop does anything, so the two stay
            // symmetric.
            if (!HostConfiguration.Instance.IsUIEnabled)
            {
                return;
            }

            // Only the call that changes the flag from 0 to 1 starts the timer, so repeated starts
            // create one timer.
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

            // Only the call that changes the flag from 1 to 0 stops the timer; extra stops do
            // nothing.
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
            // The atomic swap clears the field before disposal, so a later StartTimer builds a
            // fresh timer.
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

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchAlarmLogTimerStopped);
        }

        /// <summary>
        /// Метод запускает таймер мониторинга.
        /// </summary>
        private void StartTimer()
        {
            // Double-checked creation under m_syncObject, so concurrent starts build only one
            // timer.
            if (m_watchTimer == null)
            {
                lock (m_syncObject)
                {
                    if (m_watchTimer == null && Interlocked.Read(ref m_isWorked) == 1)
                    {
                        m_lastCheckAlarmLog = DateTime.MinValue;

                        // First argument 0 and period TimerPeriod * 1000 ms, for example 30 * 1000
                        // = 30000. The thread is named after the namespace and project.
                        m_watchTimer = new TimerThread(0, TimerPeriod * 1000, String.Format("{0}.AlarmLogThread[{1}]", GetType().Namespace, m_owner.Name));
                        // Subscribe before Start so the first tick is handled.
                        m_watchTimer.Tick += OnWatchAlarmLogTimerTick;
                        m_watchTimer.Start();
                    }
                }
            }

            // Set after the timer exists, so the first pull waits at least TimerPeriod seconds
            // after a start.
            m_lastCheckAlarmLog = DateTime.UtcNow;

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchAlarmLogTimerCreated);
        }

        /// <summary>
        /// Метод вызывается при таймауте таймера мониторинга.
        /// </summary>
        /// <param name="state">Ожидаемый аргумент.</param>
        /// <param name="eventArgs">Аргументы метода.</param>
        private void OnWatchAlarmLogTimerTick(Object state, EventArgs eventArgs)
        {
            // A tick that arrives after stop has cleared the flag exits without pulling anything.
            Boolean isWorked = Interlocked.Read(ref m_isWorked) == 1;
            if (!isWorked)
            {
                return;
            }

            try
            {
                DateTime now = DateTime.UtcNow;
                // Math.Abs also lets the check pass after the clock moves backwards. The backup
                // role itself is checked inside UpdateAlarmLogData.
                if ((Math.Abs((now - m_lastCheckAlarmLog).TotalSeconds) >= TimerPeriod))
                {
                    UpdateAlarmLogData();
                }
            }
            catch (Exception e)
            {
                ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, e);
            }
        }

        /// <summary>
        /// Синхронизация журнала аварий (если он есть в проекте).
        /// </summary>
        private void UpdateAlarmLogData()
        {
            // Runs both from the timer and from the acknowledgment event, so the role check must
            // live here and not only in the tick handler.
            if (m_owner.IsServerStatusSlave())
            {
                Dictionary<Guid, ReservationManager> reservationManagers = ReservationUtilities.GetReservationManagers(m_owner);
                foreach (KeyValuePair<Guid, ReservationManager> keyValuePair in reservationManagers)
                {
                    ReservationManager reservationManager = keyValuePair.Value;
                    Guid projectItemId = keyValuePair.Key;

                    DateTime lastLocalChangeTime = reservationManager.GetLastChangeAlarmLogSlaveTime();
                    DateTime lastMasterChangeTime;
                    GetLastChangeAlarmLogMasterTime(projectItemId, out lastMasterChangeTime);

                    // Pull only when the primary's alarm log changed strictly later than the local
                    // copy. A MinValue from the primary never triggers a pull.
                    if (lastLocalChangeTime < lastMasterChangeTime)
                    {
                        List<IAlarmLogItem> lastAlarmLogValues;
                        GetLastAlarmLogValues(projectItemId, lastMasterChangeTime, out lastAlarmLogValues);

                        // A null or empty answer leaves the local alarm log unchanged.
                        if (lastAlarmLogValues != null && lastAlarmLogValues.Count > 0)
                        {
                            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, String.Format(Strings.GetLastAlarmLogValues, lastAlarmLogValues.Count));
                            reservationManager.UpdateAlarmLogValues(lastAlarmLogValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обновление журнала аварий при подтверждении или условии
        /// </summary>
        private void UpdateAlarmLogOnReserve(object sender, System.EventArgs e)
        {
            // Runs on the event raiser's thread, not the timer thread, and without the tick's
            // try/catch, so exceptions reach the raiser.
            UpdateAlarmLogData();
        }

        /// <summary>
        /// Возвращает время последнего изменения журнала аварий у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <returns>Время последнего изменения журнала аварий у мастера</returns>
        public DateTime GetLastAlarmLogChangesTimeFromMaster(Guid projItemId)
        {
            // Only the primary reports a real change time; a backup or a non-reservation project
            // reports MinValue.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager reservationManager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (reservationManager != null)
                {
                    DateTime result = reservationManager.GetLastChangeAlarmLogMasterTime();
                    return result;
                }
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Возвращает записи журнала аварий начиная с указанного времени у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения журнала аварий у мастера</param>
        /// <param name="alarmLogValues">Записи журнала аварий</param>
        public void GetLastAlarmLogFromMaster(Guid projItemId, DateTime lastMasterChangeTime, out List<IAlarmLogItem> alarmLogValues)
        {
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager reservationManager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (reservationManager != null)
                {
                    alarmLogValues = reservationManager.GetLastChangeAlarmLogValues(lastMasterChangeTime);
                    return;
                }
            }

            // Null marks "not primary or unknown item", so callers must check for null.
            alarmLogValues = null;
        }

        /// <summary>
        /// Возвращает время последнего изменения журнала аварий у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения журнала аварий у мастера</param>
        public void GetLastChangeAlarmLogMasterTime(Guid projItemId, out DateTime lastMasterChangeTime)
        {
            // Only a backup with reservation support asks the primary; otherwise MinValue prevents
            // any fetch.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper slaveModeHelper = m_owner.SlaveModeDataHelper;
                slaveModeHelper.GetLastAlarmLogChangesTime(projItemId, out lastMasterChangeTime);
            }
            else
            {
                lastMasterChangeTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Возвращает записи журнала аварий начиная с указанного времени у мастера
        /// </summary>
        /// <param name="projItemId">Идентификатор компонента в проекте</param>
        /// <param name="lastMasterChangeTime">Время последнего изменения журнала аварий у мастера</param>
        /// <param name="lastAlarmLogValues">Записи журнала аварий</param>
        public void GetLastAlarmLogValues(Guid projItemId, DateTime lastMasterChangeTime, out List<IAlarmLogItem> lastAlarmLogValues)
        {
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper slaveModeHelper = m_owner.SlaveModeDataHelper;
                slaveModeHelper.GetLastAlarmLogValues(projItemId, lastMasterChangeTime, out lastAlarmLogValues);
            }
            else
            {
                // The out parameter must be assigned on every path; null means nothing was
                // fetched.
                lastAlarmLogValues = null;
            }
        }
    }
}
