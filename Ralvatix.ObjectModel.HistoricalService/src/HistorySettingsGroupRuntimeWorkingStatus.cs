/*
 * Computes the group's working status on a 15 second timer. The status is Operability only when
 * the flushing flag, the loading flag and the last storage check are all true, and EndWorking
 * otherwise. The flushing and loading flags are set by the flush and loading ticks in the main
 * part. The storage is checked when the timer starts and again whenever m_checkStoragePeriodCount
 * wraps to 0, which happens on every 13th tick. ChangeWorkingState is raised after every
 * calculation, not only when the value changes.
 */
using System;
using System.Diagnostics;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.HistoricalService
{
   public partial class HistorySettingsGroupRuntime : IWorkingStatus
   {
      #region Поля

      /// <summary>
      /// Текущее рабочее состояние
      /// </summary>
      private WorkingStatus m_currentStatus = new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Undefined);
      /// <summary>
      /// Таймер определения рабочего состояния
      /// </summary>
      private TimerThread m_workingStatusTimerThread;
      /// <summary>
      /// время последней считывания рабочего состояния из драйвера
      /// </summary>
      private DateTime m_lastStatusTime;
      /// <summary>
      /// время последней докачки
      /// </summary>
      private DateTime m_lastLoadingTime = DateTime.UtcNow;
      /// <summary>
      /// время последней докачки при ошибке
      /// </summary>
      private DateTime m_lastLoadingIfFailedTime = DateTime.UtcNow;

      /// <summary>
      /// Объект синхронизации сработки таймера опроса
      /// </summary>
      private readonly object m_workingStatusSyncObject;
      /// <summary>
      /// интервал сработки таймера статуса в секундах
      /// </summary>
      private int m_workingStatusPeriod;

      /// <summary>
      /// Updated by FlushTimerTick and passed to the free-space helper on the next flush tick.
      /// </summary>
      private bool m_lastShowErrorInEventLog = true;

      /// <summary>
      /// Cached result of CheckStorageState, refreshed only when the counter below is 0.
      /// </summary>
      private bool m_lastStorageState;
      /// <summary>
      /// Cycles 0 through 12. Starting from 0, ticks 1 to 12 raise it to 12 and tick 13 wraps it to
      /// 0, which triggers a storage check.
      /// </summary>
      private int m_checkStoragePeriodCount;

      /// <summary>
      /// Set by FlushTimerTick: false when the main storage lacks free space.
      /// </summary>
      private bool m_flushingStatus;

      private bool m_loadingStatus;
      
      /// <summary>
      /// Starts true so that IsFreeSpace reports free space before the first flush tick.
      /// </summary>
      private bool m_isFreeSpace = true;
      private bool m_isFreeSpaceReserve = true;

      /// <summary>
      /// Used by the loading tick for the project item state and by the flush tick for the
      /// free-space helper.
      /// </summary>
      private readonly HistoricalManager m_manager;
      

      #endregion
      #region Таймер
      /// <summary>
      /// Метод создания и запуска таймера
      /// </summary>
      private void InitWorkingStatusTimer()
      {
         // The period is in seconds; it is multiplied by 1000 for the timer and compared directly
         // in the elapsed check.
         m_workingStatusPeriod = 15;

         lock (m_workingStatusSyncObject)
         {
            if (m_workingStatusTimerThread == null)
            {
               m_lastStatusTime = DateTime.MinValue;
               // Both flags start healthy, so the status stays Operability until a flush tick or a
               // storage check says otherwise.
               m_loadingStatus = true;
               m_flushingStatus = true;
               string troubleMessage = string.Empty;
               // The first storage check happens here. The first tick moves the counter from 0 to
               // 1, so the next check waits until the counter wraps.
               m_lastStorageState = HistorySettingsGroupStorage.CheckStorageState(Name, Id, out troubleMessage);
               m_workingStatusTimerThread = new TimerThread(0, 1000 * m_workingStatusPeriod, string.Format("Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupRuntimeWorkingStatus[{0}]", Name));
               m_workingStatusTimerThread.Tick += OnWorkingStatusTimerThreadTick;
               m_workingStatusTimerThread.Start();
            }
         }

         // The tick handler never updates m_lastStatusTime. The first calculation therefore waits
         // 15 seconds, and after that every tick passes the elapsed check.
         m_lastStatusTime = DateTime.UtcNow;
      }

      private void OnWorkingStatusTimerThreadTick(object sender, EventArgs e)
      {
         try
         {
            if (Math.Abs((DateTime.UtcNow - m_lastStatusTime).TotalSeconds) >=m_workingStatusPeriod)
            {
                  if (m_checkStoragePeriodCount == 12)
                  {
                     m_checkStoragePeriodCount = 0;
                  }
                  else
                  {
                     m_checkStoragePeriodCount++;
                  }
               // The result is stored and then the event is raised on every qualifying tick,
               // whether or not the value changed.
               m_currentStatus = CalculateWorkingStatus();
               OnWorkingStatusChanged();
            }
         }
         catch (Exception exception)
         {
            HistoricalServiceLog.Trace.TraceData(TraceEventType.Error, 0, exception);
         }

      }

      #endregion
      #region IWorkingStatus Members

      /// <summary>
      /// Событие смены рабочего статуса
      /// </summary>
      public event WorkingStatusChangedEventHandler ChangeWorkingState;

      /// <summary>
      /// метод, вычисляет рабочий статус
      /// </summary>
      /// <returns>возвращает рабочий стастус</returns>
      public WorkingStatus CalculateWorkingStatus()
      {
         // A public call made while the counter is 0 also triggers a fresh storage check.
         if (m_checkStoragePeriodCount == 0)
         {
            string trouble = string.Empty;
            m_lastStorageState = HistorySettingsGroupStorage.CheckStorageState(Name, Id, out trouble);
         }

         if (m_flushingStatus && m_loadingStatus && m_lastStorageState)
         {
            return new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.Operability);
         }
         return new WorkingStatus(DateTime.UtcNow, WorkingStatusEnum.EndWorking);
        

      }

      #endregion

      /// <summary>
      /// Обработчик события смены статуса
      /// </summary>
      private void OnWorkingStatusChanged()
      {
         if (ChangeWorkingState != null)
         {
            ChangeWorkingState(this, new WorkingStatusEventArgs(m_currentStatus));
         }
          // Only EndWorking is logged, and it is logged again on every tick while the status
          // persists.
          if (m_currentStatus.Value == WorkingStatusEnum.EndWorking)
          {
                string errorMessage =
                    string.Format(Strings.ChangeGroupSettingsStatus,
                                  Name, m_currentStatus.Value);
                HistoricalServiceLog.Trace.TraceData(TraceEventType.Information, 0, errorMessage);
          }
      }

      /// <summary>
      /// Метод, уничтожающий таймер опроса.
      /// </summary>
      private void DisposeWorkingStatusTimer()
      {
         if (m_workingStatusTimerThread != null)
         {
            // Cleared so that InitWorkingStatusTimer can create a new timer after StopTimers.
            m_workingStatusTimerThread.Dispose();
            m_workingStatusTimerThread = null;
         }
      }

   }
}
