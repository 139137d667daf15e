/*
 * Keeps a slave server's user-entered values in step with the master by polling every 5 seconds.
 * Start and stop flip the atomic m_isWorked flag and create or dispose one timer under
 * m_syncObject. Each tick while the project is a slave compares every reservation manager's local
 * change time for user values with the master's, read through SlaveModeDataHelper. When the master
 * is newer, the tick fetches the changed values and hands them to that manager. The two FromMaster
 * methods serve the same data when this project is the master.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Reservation;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;



namespace Ralvatix.ObjectModel.ReservationManaging
{
    public sealed class ReservationInputUserValuesService : IReservationInputUserValues
    {
        /// <summary>
        /// Set to the start time and never advanced by the tick. Only ticks within 5 seconds of a
        /// start are skipped by the gap test.
        /// </summary>
        private DateTime m_lastCheckInputUserValues = DateTime.MinValue;
        /// <summary>
        /// Seconds between polls: 5 * 1000 = 5000 for the timer, and 5 as the minimum gap since the
        /// start.
        /// </summary>
        private const int TimerPeriod = 5;

        private readonly Project m_owner;
        /// <summary>
        /// Holds 1 while polling is on and 0 when off. It is touched only through Interlocked by
        /// the start, stop and tick paths.
        /// </summary>
        private long m_isWorked;
        private readonly object m_syncObject;
        
        private TimerThread m_watchInputUserValuesTimer;

        public ReservationInputUserValuesService(Project owner)
        {
            m_owner = owner;
            m_syncObject = new object();

        }
        //Слэйв начинает производить проверку изменений на Мастере
        public void StartSlaveWorking()
        {
            // Skipped without a UI. Exchange returns the previous flag, so only the call that
            // moves it from 0 to 1 creates the timer.
            if ((!(HostConfiguration.Instance.IsUIEnabled)) ||
                (Interlocked.Exchange(ref m_isWorked, 1) == 1))
                return;


            StartTimer();
        }

        //Слэйв закочивает производить проверку изменений на Мастере
        public void StopSlaveWorking()
        {
            // Only the call that moves the flag from 1 to 0 disposes the timer, so repeated stops
            // are harmless.
            if ((!(HostConfiguration.Instance.IsUIEnabled)) ||
                (Interlocked.Exchange(ref m_isWorked, 0) == 0))
                return;

            StopTimer();
        }

        private void StopTimer()
        {
            TimerThread timer;
            // The timer reference is taken out under the lock that guards creation. The stop and
            // dispose then happen outside it.
            lock (m_syncObject)
                timer = Interlocked.Exchange(ref m_watchInputUserValuesTimer, null);
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchInputUserValuesTimerStopped);
        }

        private void StartTimer()
        {
            // The locked re-test, together with the flag check, stops a start that loses a race
            // with a stop from creating an orphan timer.
            if (m_watchInputUserValuesTimer == null)
            {
                lock (m_syncObject)
                {
                    if (m_watchInputUserValuesTimer == null && Interlocked.Read(ref m_isWorked) == 1)
                    {
                        m_lastCheckInputUserValues = DateTime.MinValue;
                        string threadName = string.Format("Ralvatix.ObjectModel.ReservationManaging.InputUserValuesServiceThread[{0}]", m_owner.Name);

                        m_watchInputUserValuesTimer = new TimerThread(0, TimerPeriod * 1000, threadName);
                        m_watchInputUserValuesTimer.Tick += OnWatchInputUserValuesTimerTick;
                        m_watchInputUserValuesTimer.Start();
                    }
                }
            }

            // Restarts the 5-second gap on every call, including when the timer already existed.
            m_lastCheckInputUserValues = DateTime.UtcNow;

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchInputUserValuesTimerCreated);
        }
        private void OnWatchInputUserValuesTimerTick(object state, EventArgs eventArgs)
        {
            // Ticks that arrive after a stop cleared the flag do nothing.
            bool isTimerRun = (Interlocked.Read(ref m_isWorked) == 1);

            if (!isTimerRun)
                return;

            // An exception from any manager ends this tick's loop and is logged, and the remaining
            // managers are handled next tick.
            try
            {
                DateTime currTime = DateTime.UtcNow;
                // The absolute difference tolerates clock steps backward. Ticks idle once this
                // project stops being a slave.
                if ((Math.Abs((currTime - m_lastCheckInputUserValues).TotalSeconds) >= TimerPeriod) &&
                    (m_owner.IsServerStatusSlave()))
                {
                    Dictionary<Guid, ReservationManager> reservationManagers = ReservationUtilities.GetReservationManagers(m_owner);
                    foreach (var reservationManager in reservationManagers)
                    {
                        ReservationManager resManager = reservationManager.Value;
                        Guid projItemId = reservationManager.Key;

                        DateTime lastSlaveIputUserValueChangeTime = resManager.GetLastChangeInputUserValuesSlaveTime();

                        DateTime lastMasterIputUserValueChangeTime;
                        // MinValue comes back when not a slave or without reservation support, and
                        // then the comparison below is false for every slave time.
                        GetLastInputUserValuesChanges(projItemId, out lastMasterIputUserValueChangeTime);

                        //Требуется синхронизация значений пользователя
                        if (lastSlaveIputUserValueChangeTime < lastMasterIputUserValueChangeTime)
                        {
                            //запрашиваем изменения в таблице INPUTUSERVALUE
                            List<InputUserValue> acknowledgmentValues;
                            // The bound passed is the master's latest change time.
                            GetLastInputUserValues(projItemId, lastMasterIputUserValueChangeTime, out acknowledgmentValues);

                            if (acknowledgmentValues != null && acknowledgmentValues.Count > 0)
                            {
                                ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Resources.Strings.GetLastInputUserValues, acknowledgmentValues.Count));

                                resManager.UpdateInputUserValues(acknowledgmentValues);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                ReservationSlaveLog.Trace.TraceData(TraceEventType.Error, 0, exc);
            }
        }

        //передаем изменения таблиц значения пользователя INPUTUSERVALUE на сервере
        public List<InputUserValue> GetLastInputUserValuesFromMaster(Guid projItemId, DateTime lastMasterChangeTime)
        {
            // Returns null unless reservation is supported, this project is the master and the
            // item has a manager.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager manager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (manager != null)
                {
                    List<InputUserValue> values = manager.GetLastChangeInputUserValues(lastMasterChangeTime);
                    return values;
                }
            }
            return null;
        }

        //передаем время последних изменений в таблице значения пользователя INPUTUSERVALUE на текущем сервере
        public DateTime GetLastInputUserValuesChangesFromMaster(Guid projItemId)
        {
            // Returns MinValue on any miss, which a slave reads as having nothing newer to fetch.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager manager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (manager != null)
                {
                    DateTime dt = manager.GetLastChangeInputUserValuesMasterTime();
                    return dt;
                }
            }
            return DateTime.MinValue;
        }


        //Передает время последних изменений в таблице значения пользователя INPUTUSERVALUE  на текущем сервере
        public void GetLastInputUserValuesChanges(Guid projItemId, out DateTime lastMasterChangeTime)
        {
            // Reads SlaveModeDataHelper without a null test, so it must be set whenever
            // reservation is supported and the project is a slave. From the tick, a failure here
            // lands in the tick's catch and is logged.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper helper = m_owner.SlaveModeDataHelper;
                helper.GetLastInputUserValuesChanges(projItemId, out lastMasterChangeTime);
                return;
            }
            lastMasterChangeTime = DateTime.MinValue;
        }

        //Передает изменения в таблице значения пользователя INPUTUSERVALUE  на текущем сервере
        public void GetLastInputUserValues(Guid projItemId, DateTime lastMasterChangeTime, out List<InputUserValue> values)
        {
            // Same precondition on the helper. The values are null when the gate fails.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper helper = m_owner.SlaveModeDataHelper;
                helper.GetLastInputUserValues(projItemId, lastMasterChangeTime, out values);
                return;
            }
            values = null;
        }

    }
}
