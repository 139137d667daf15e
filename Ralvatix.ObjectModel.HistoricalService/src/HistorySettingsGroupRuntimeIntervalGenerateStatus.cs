/*
 * Drives interval generation for the registered sources. The timer is created with
 * IntervalGeneratePeriod, which the loading timer also uses as its period. On each tick, once at
 * least 10000 ms have passed since the last generation, OnIntervalGenerateTimer is called on a
 * snapshot of the sources outside the list lock. Exceptions are logged rather than rethrown.
 */
using System;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.ObjectModel.HistoricalService
{
   public partial class HistorySettingsGroupRuntime
   {
      /// <summary>
      /// Интериал время, через которое срабатывает таймер.
      /// </summary>
      private const int IntervalGeneratePeriod = 10000;

      private TimerThread m_intervalGenerateTimerThread;
      private readonly object m_intervalGenerateSyncObject;

      private DateTime m_lastGenerateTime;


      private void InitIntervalGenerateTimer()
      {
         lock (m_intervalGenerateSyncObject)
         {
            if (m_intervalGenerateTimerThread == null)
            {
               // MinValue is set only when the timer is first created. The UtcNow assignment below
               // then overrides it, so the first generation waits a full period.
               m_lastGenerateTime = DateTime.MinValue;
               m_intervalGenerateTimerThread = new TimerThread(0, IntervalGeneratePeriod, string.Format("Ralvatix.ObjectModel.HistoricalService.HistorySettingsGroupRuntimeIntervalGenerateStatus[{0}]", Name));
               m_intervalGenerateTimerThread.Tick += OnIntervalGenerateTimerThreadTick;
               m_intervalGenerateTimerThread.Start();
            }
         }

         m_lastGenerateTime = DateTime.UtcNow;
      }

      private void OnIntervalGenerateTimerThreadTick(object sender, EventArgs e)
      {
         try
         {
            if (Math.Abs((DateTime.UtcNow - m_lastGenerateTime).TotalMilliseconds) >= IntervalGeneratePeriod)
            {
               HistorySourceRuntime[] sources;
               lock (m_intervalGeneratingSources)
               {
                  sources = m_intervalGeneratingSources.ToArray();
               }

               foreach (var source in sources)
               {
                  source.OnIntervalGenerateTimer();
               }

               // The time is taken after all sources finish, so a slow pass pushes the next one
               // later.
               m_lastGenerateTime = DateTime.UtcNow;
            }
         }
         catch (Exception exception)
         {
            // Catches failures from any source so that one failing source does not escape the tick
            // handler.
            HistoricalServiceLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exception);
         }
      }
   }
}
