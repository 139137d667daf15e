/*
 * Keeps a slave server's acknowledgment data in step with the master by polling. StartSlaveWorking
 * and StopSlaveWorking flip the shared m_isWorked flag atomically and create or dispose one timer,
 * guarded by m_syncObject. On each tick while the project is a slave, the code compares each
 * reservation manager's local last acknowledgment change time with the master's, read through
 * SlaveModeDataHelper. Where the master is newer, it notifies UpdateConditionsAndAlarmLog
 * subscribers, then fetches the newer acknowledgment and condition values and applies them to that
 * manager. The two FromMaster methods answer the same questions when this project is the master.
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
    public sealed class ReservationAckService : IReservationAck
    {
        /// <summary>
        /// StartTimer sets this to the start time, and the tick never moves it forward. Ticks less
        /// than 15 seconds after a start do nothing, and every later tick passes the gap test.
        /// </summary>
        private DateTime m_lastCheckAck = DateTime.MinValue;
        /// <summary>
        /// Poll period in seconds. It is multiplied by 1000 for the timer (15 * 1000 = 15000) and
        /// used as it is for the gap the tick compares against.
        /// </summary>
        private const int TimerPeriod = 15;

        private readonly Project m_owner;
        /// <summary>
        /// Holds 1 while slave polling is on and 0 otherwise. It is read and written only through
        /// Interlocked, so the start, stop and tick threads all see one value.
        /// </summary>
        private long m_isWorked;
        private readonly object m_syncObject;

        private TimerThread m_watchAckTimer;

        public ReservationAckService(Project owner)
        {
            m_owner = owner;
            m_syncObject = new object();

        }
        //Слэйв начинает производить проверку изменений на Мастере
        public void StartSlaveWorking()
        {
            // Does nothing when the host has no UI. Exchange sets the flag and returns its old
            // value, so a repeated start returns here and only the first caller goes on to create
            // the timer.
            if ((!(HostConfiguration.Instance.IsUIEnabled)) ||
                (Interlocked.Exchange(ref m_isWorked, 1) == 1))
                return;

            StartTimer();
        }

        //Слэйв закочивает производить проверку изменений на Мастере
        public void StopSlaveWorking()
        {
            // Mirrors the start test: only the call that moves the flag from 1 to 0 goes on to
            // stop the timer.
            if ((!(HostConfiguration.Instance.IsUIEnabled)) ||
                (Interlocked.Exchange(ref m_isWorked, 0) == 0))
                return;

            StopTimer();
        }

        private void StopTimer()
        {
            TimerThread timer;
            // The field is swapped to null under the same lock that StartTimer uses, so creation
            // sees either the old timer or none. The swapped-out timer is stopped and disposed
            // outside the lock.
            lock (m_syncObject)
                timer = Interlocked.Exchange(ref m_watchAckTimer, null);
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
            }

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchAckTimerStopped);
        }

        private void StartTimer()
        {
            // Double-checked creation. The unlocked test skips the lock when a timer exists. The
            // locked test also requires the flag to still be 1, so a start that races a stop
            // cannot leave a new timer running after the flag was cleared.
            if (m_watchAckTimer == null)
            {
                lock (m_syncObject)
                {
                    if (m_watchAckTimer == null && Interlocked.Read(ref m_isWorked) == 1)
                    {
                        m_lastCheckAck = DateTime.MinValue;
                        string threadName = string.Format("Ralvatix.ObjectModel.ReservationManaging.AckServiceThread[{0}]", m_owner.Name);

                        m_watchAckTimer = new TimerThread(0, TimerPeriod * 1000, threadName);
                        m_watchAckTimer.Tick += OnWatchAckTimerTick;
                        m_watchAckTimer.Start();
                    }
                }
            }

            // Runs whether or not a timer was created in this call, and restarts the 15-second gap
            // that the tick waits for.
            m_lastCheckAck = DateTime.UtcNow;

            ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, Strings.WatchAckTimerCreated);
        }
        private void OnWatchAckTimerTick(object state, EventArgs eventArgs)
        {
            // A tick that fires after StopSlaveWorking cleared the flag, but before the timer is
            // disposed, returns here.
            bool isTimerRun = (Interlocked.Read(ref m_isWorked) == 1);

            if (!isTimerRun)
                return;

            // One try covers the whole loop. An exception for one manager is logged, and the
            // managers after it wait for the next tick.
            try
            {
                DateTime currTime = DateTime.UtcNow;
                // Math.Abs lets a backward clock step count as a gap. The slave test makes ticks
                // idle once this project is no longer a slave, even though the timer keeps
                // running.
                if ((Math.Abs((currTime - m_lastCheckAck).TotalSeconds) >= TimerPeriod) &&
                    (m_owner.IsServerStatusSlave()))
                {
                    Dictionary<Guid, ReservationManager> reservationManagers = ReservationUtilities.GetReservationManagers(m_owner);
                    foreach (var reservationManager in reservationManagers)
                    {
                        ReservationManager resManager = reservationManager.Value;
                        Guid projItemId = reservationManager.Key;

                        DateTime lastSlaveAckChangeTime = resManager.GetLastChangeAckValuesSlaveTime();

                        DateTime lastMasterAckChangeTime;
                        // Yields DateTime.MinValue when reservation is unsupported, the project is
                        // not a slave or the helper is null. No slave time is below MinValue, so
                        // that manager is skipped.
                        GetLastChangeAckValuesMasterTime(projItemId, out lastMasterAckChangeTime);

                        // Subscribers are notified before the changed values are fetched and
                        // applied.
                        if (lastSlaveAckChangeTime < lastMasterAckChangeTime)
                        {
                            //Отправлем сигнал плюгину Alarm лога - что можно обновить Условия и Аларм-Лог для данного документа
                            SendEventForUpdateConditionsAndAlarmLog();

                            List<AcknowledgmentValue> ackValues;
                            List<AckConditionValue> ackConditions;
                            // Passes the master's latest change time, not the slave's, as the time
                            // bound for the changes to fetch.
                            GetLastAckValues(projItemId, lastMasterAckChangeTime, out ackValues, out ackConditions);

                            if (ackValues != null && ackValues.Count>0)
                            {
                                ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Resources.Strings.GetLastAckValues, ackValues.Count));

                                resManager.UpdateAcknowledgmentValues(ackValues);

                                // The newest AckServerTime is computed only for the trace line
                                // below. It affects neither m_lastCheckAck nor the next
                                // comparison.
                                DateTime maxChangeTime = DateTime.MinValue;
                                foreach (var v in ackValues)
                                {
                                    if (maxChangeTime < v.AckServerTime)
                                        maxChangeTime = v.AckServerTime;
                                }

                                if(maxChangeTime != DateTime.MinValue)
                                    ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("Last AcknowledgmentValues MasterServer Time{0}", maxChangeTime));
                            }
                            if (ackConditions != null && ackConditions.Count > 0)
                            {
                                ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format(Resources.Strings.GetLastInputUserValues, ackConditions.Count));

                                resManager.UpdateAckСonditionsValues(ackConditions);

                                DateTime maxChangeTime = DateTime.MinValue;
                                foreach (var v in ackConditions)
                                {
                                    if (maxChangeTime < v.AckServerTime)
                                        maxChangeTime = v.AckServerTime;
                                }

                                if (maxChangeTime != DateTime.MinValue)
                                    ReservationSlaveLog.Trace.TraceData(TraceEventType.Information, 0, string.Format("Last AckСonditions MasterServer Time{0}", maxChangeTime));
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

        private void SendEventForUpdateConditionsAndAlarmLog()
        {
            try
            {
                // Copying the delegate to a local means that an unsubscribe on another thread
                // between the null test and the call cannot leave a null to invoke. Exceptions
                // from subscribers are swallowed, so the tick still goes on to fetch the values.
                EventHandler handler = UpdateConditionsAndAlarmLog;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
            catch(Exception )
            {}
        }

        
        public event System.EventHandler UpdateConditionsAndAlarmLog;

        //передаем время последних изменений изменения таблиц ACKNOWLEDGMENTVALUE и ACKCONDITIONVALUE на сервере
        public DateTime GetLastAckValuesChangesTimeFromMaster(Guid projItemId)
        {
            // Master side. It answers only when reservation is supported, this project is the
            // master and a manager exists for the item. Otherwise it returns MinValue, which the
            // slave-side comparison treats as nothing newer.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager manager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (manager != null)
                {
                    DateTime dt = manager.GetLastChangeAckValuesMasterTime();
                    return dt;
                }
            }
            return DateTime.MinValue;
        }

        //передаем изменения таблиц ACKNOWLEDGMENTVALUE и ACKCONDITIONVALUE на сервере
        public void GetLastAckValuesFromMaster(Guid projItemId, DateTime lastMasterChangeTime, out List<AcknowledgmentValue> acknowledgmentValues, out List<AckConditionValue> ackConditionValues)
        {
            // Same gate as the time query. On any miss, both out lists are null rather than empty.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusMaster()))
            {
                ReservationManager manager = ReservationUtilities.GetReservationManager(m_owner, projItemId);
                if (manager != null)
                {
                    acknowledgmentValues = manager.GetLastChangeAckValues(lastMasterChangeTime);
                    ackConditionValues = manager.GetLastChangeAckСonditionsValues(lastMasterChangeTime);
                    return;
                }
            }
            acknowledgmentValues = null;
            ackConditionValues = null;
        }


        //Передает время последних изменений изменения таблиц ACKNOWLEDGMENTVALUE и ACKCONDITIONVALUE на текущем сервере
        public void GetLastChangeAckValuesMasterTime(Guid projItemId, out DateTime lastMasterChangeTime)
        {
            // Slave side. It reads the master's time through SlaveModeDataHelper, and a null
            // helper or a non-slave project gives MinValue.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper helper = m_owner.SlaveModeDataHelper;
                if (helper != null)
                {
                    helper.GetLastAckValuesChangesTime(projItemId, out lastMasterChangeTime);
                    return;
                }
            }
            lastMasterChangeTime = DateTime.MinValue;
        }

        //Передает изменения таблиц ACKNOWLEDGMENTVALUE и ACKCONDITIONVALUE текущем сервере
        public void GetLastAckValues(Guid projItemId, DateTime lastMasterChangeTime, out List<AcknowledgmentValue> lastAckValues, out List<AckConditionValue> lastAckConditionsValues)
        {
            // Same gate and helper test as the time query. Both lists come back null on a miss,
            // which the tick's null tests handle.
            if ((m_owner.IsReservationSupport) && (m_owner.IsServerStatusSlave()))
            {
                SlaveModeHelper helper = m_owner.SlaveModeDataHelper;
                if (helper != null)
                {
                    helper.GetLastAckValues(projItemId, lastMasterChangeTime, out lastAckValues, out lastAckConditionsValues);
                    return;
                }
            }
            lastAckValues = null;
            lastAckConditionsValues = null;
        }
    }
}
